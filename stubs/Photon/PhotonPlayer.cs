// Stand-in for Photon PUN classic's PhotonPlayer (the Photon service is not here); only what src/ calls.
// Only the local player exists on this machine.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(int id, string name)
    {
        ID = id;
        NickName = name;
        CustomProperties = new Hashtable();
    }

    // The actor number in the room; -1 while not in a room.
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; internal set; }

    // Sets the properties at once; in a room the service then reports the change to everyone in it (here: this
    // process) with OnPhotonPlayerPropertiesChanged(object[] { player, changes }).
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable changes = Hashtable.StringKeys(propertiesToSet);
        CustomProperties.MergeStringKeys(changes);
        if (PhotonNetwork.inRoom) PhotonNetwork.SendLater("OnPhotonPlayerPropertiesChanged", this, changes);
    }
}
