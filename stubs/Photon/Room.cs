// Stand-in for Photon PUN classic's RoomInfo, Room, RoomOptions and TypedLobby (the Photon service is not here);
// only what src/ calls. Rooms live in this process (see PhotonNetwork).
using System.Collections.Generic;
using ExitGames.Client.Photon;

// A room as the lobby lists it: a copy, with only the custom properties the room lists for the lobby.
public class RoomInfo
{
    protected bool m_IsOpen = true;
    protected bool m_IsVisible = true;
    protected byte m_MaxPlayers;
    protected int m_PlayerCount;

    internal RoomInfo(string name) { Name = name; CustomProperties = new Hashtable(); }

    internal void SetListed(bool isOpen, bool isVisible, byte maxPlayers, int playerCount)
    {
        m_IsOpen = isOpen; m_IsVisible = isVisible; m_MaxPlayers = maxPlayers; m_PlayerCount = playerCount;
    }

    public string Name { get; private set; }
    public Hashtable CustomProperties { get; protected set; }
    public bool IsOpen { get { return m_IsOpen; } }
    public bool IsVisible { get { return m_IsVisible; } }
    public byte MaxPlayers { get { return m_MaxPlayers; } }
    public virtual int PlayerCount { get { return m_PlayerCount; } }
}

// The room the local player is in.
public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> m_Players = new List<PhotonPlayer>();
    internal PhotonPlayer m_MasterClient;
    internal string[] m_PropertiesListedInLobby = new string[0];
    internal int m_LastActorNumber;

    internal Room(string name, RoomOptions options) : base(name)
    {
        if (options == null) return;
        m_IsOpen = options.IsOpen;
        m_IsVisible = options.IsVisible;
        m_MaxPlayers = options.MaxPlayers;
        CustomProperties.MergeStringKeys(options.CustomRoomProperties);
        if (options.CustomRoomPropertiesForLobby != null) m_PropertiesListedInLobby = options.CustomRoomPropertiesForLobby;
    }

    public new bool IsOpen { get { return m_IsOpen; } set { m_IsOpen = value; } }
    public new bool IsVisible { get { return m_IsVisible; } set { m_IsVisible = value; } }
    public override int PlayerCount { get { return m_Players.Count; } }

    // Sets the properties at once; the service then reports them with OnPhotonCustomRoomPropertiesChanged(changes).
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable changes = Hashtable.StringKeys(propertiesToSet);
        CustomProperties.MergeStringKeys(changes);
        if (PhotonNetwork.room == this) PhotonNetwork.SendLater("OnPhotonCustomRoomPropertiesChanged", changes);
    }

    internal RoomInfo ListedCopy()
    {
        var info = new RoomInfo(Name);
        info.SetListed(m_IsOpen, m_IsVisible, m_MaxPlayers, m_Players.Count);
        foreach (string key in m_PropertiesListedInLobby)
            if (CustomProperties.ContainsKey(key)) info.CustomProperties[key] = CustomProperties[key];
        return info;
    }
}

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}
