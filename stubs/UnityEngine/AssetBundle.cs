// Stand-in for Unity's UnityEngine.AssetBundle (the engine is not here); only what src/ calls.
// A bundle file here is a zip archive with one entry per asset (e.g. "s001.txt"), read when the file is opened
// (LoadFromFile) or downloaded (WWW.assetBundle). A TextAsset gets the text of its entry, found as Unity finds an asset:
// by the entry's name or that name without its extension, in any case. Every other asset is a blank placeholder by
// name (music, named "bgm...", a blank sound: see Placeholder in Resources.cs). Data that is not such an archive gives
// no bundle (null), as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        Dictionary<string, string> m_Texts;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Read(Path.GetFileName(path), File.ReadAllBytes(path));
        }

        internal static AssetBundle Read(string name, byte[] file)
        {
            var texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(file), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                        using (var reader = new StreamReader(entry.Open(), Encoding.UTF8))
                            texts[entry.FullName] = texts[Path.GetFileNameWithoutExtension(entry.FullName)] = reader.ReadToEnd();
            }
            catch (InvalidDataException) { return null; }
            return new AssetBundle { name = name, m_Texts = texts };
        }

        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string key = type.FullName + ":" + name;
            Object o;
            string text;
            if (!m_Assets.TryGetValue(key, out o) || !o)
                m_Assets[key] = o = type == typeof(TextAsset) && m_Texts.TryGetValue(name, out text)
                    ? new TextAsset(text) { name = Path.GetFileNameWithoutExtension(name) }
                    : Placeholder.Create(type, Path.GetFileNameWithoutExtension(name), name);
            return o;
        }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { Object o = LoadAsset(name, type); return o != null ? new[] { o } : new Object[0]; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Assets.Values) DestroyImmediate(o);
            m_Assets.Clear();
            DestroyImmediate(this);
        }
    }
}
