// Stand-in for Photon PUN classic's PhotonPlayer (the Photon service is not here); only what src/ calls.
// Only the local player exists on this machine.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    readonly bool m_IsLocal;

    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        m_IsLocal = isLocal;
        ID = id;
        NickName = name;
        CustomProperties = new Hashtable();
    }

    // The actor number in the room; -1 while not in a room.
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public Hashtable CustomProperties { get; internal set; }
    public bool IsLocal { get { return m_IsLocal; } }
    public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.m_MasterClient == this; } }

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
