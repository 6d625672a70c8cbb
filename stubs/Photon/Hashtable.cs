// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (the Photon library is not here); only what src/ calls.
// A System.Collections.Hashtable, so a missing key reads as null and callers may cast it to the base type.
namespace ExitGames.Client.Photon
{
    public class Hashtable : System.Collections.Hashtable
    {
        public Hashtable() { }

        // The entries with string keys (what Photon sends as custom properties), null values included.
        internal static Hashtable StringKeys(System.Collections.IDictionary source)
        {
            var result = new Hashtable();
            foreach (System.Collections.DictionaryEntry e in source)
                if (e.Key is string) result[e.Key] = e.Value;
            return result;
        }

        // Copies the entries with string keys (what Photon sends as custom properties) into this table;
        // an entry whose value is null removes that key, as a property update does.
        internal void MergeStringKeys(System.Collections.IDictionary changes)
        {
            if (changes == null) return;
            foreach (System.Collections.DictionaryEntry e in changes)
            {
                if (!(e.Key is string)) continue;
                if (e.Value == null) Remove(e.Key);
                else this[e.Key] = e.Value;
            }
        }
    }
}
