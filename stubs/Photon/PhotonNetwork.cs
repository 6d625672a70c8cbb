// Stand-in for Photon PUN classic's PhotonNetwork (the Photon cloud is not here); only what src/ calls.
// The multiplayer service stands in on this machine: connecting, the lobby, and rooms that this process creates,
// with the one local player as master client. Each request is checked when it is made and answered on the
// following frame, as the service's reply would arrive: the state changes then, and the callbacks (OnJoinedLobby,
// OnJoinedRoom, ...) go, as PUN sends them, by SendMessage to every active MonoBehaviour's GameObject.
// As PUN does by default (autoJoinLobby), the client joins the lobby after connecting and after leaving a room.
// After a disconnect the client is back in state PeerCreated, as before its first connect (the lobby connects
// again from that state). No other player ever joins, so a room is gone when the local player leaves it.
// The connection lives with its handler object: when that is unloaded (a fresh start), the service forgets this client.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static ClientState s_State = ClientState.PeerCreated;
    static Room s_Room;
    static readonly PhotonPlayer s_Player = new PhotonPlayer(-1, "");
    static readonly Dictionary<string, Room> s_Rooms = new Dictionary<string, Room>();
    static readonly List<Action> s_Pending = new List<Action>();
    static PhotonHandler s_Handler;

    public static bool CrcCheckEnabled { get; set; }

    public static ClientState connectionStateDetailed { get { return s_State; } }

    public static ConnectionState connectionState
    {
        get
        {
            switch (s_State)
            {
                case ClientState.PeerCreated: return ConnectionState.Disconnected;
                case ClientState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case ClientState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }

    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static bool insideLobby { get { return s_State == ClientState.JoinedLobby; } }
    public static bool inRoom { get { return s_State == ClientState.Joined; } }
    public static Room room { get { return inRoom ? s_Room : null; } }
    public static PhotonPlayer player { get { return s_Player; } }
    public static string playerName { get { return s_Player.NickName; } set { s_Player.NickName = value; } }
    public static bool isMasterClient { get { return inRoom && s_Room.m_MasterClient == s_Player; } }

    // The players in the current room by actor number; none outside a room.
    public static PhotonPlayer[] playerList
    {
        get
        {
            if (!inRoom) return new PhotonPlayer[0];
            var list = new List<PhotonPlayer>(s_Room.m_Players);
            list.Sort((a, b) => a.ID.CompareTo(b.ID));
            return list.ToArray();
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (s_State != ClientState.PeerCreated)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + s_State);
            return false;
        }
        s_State = ClientState.ConnectingToMasterserver;
        Later(() =>
        {
            if (s_State != ClientState.ConnectingToMasterserver) return;
            s_State = ClientState.ConnectedToMaster;
            Send("OnConnectedToPhoton");
            EnterLobby();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (s_State == ClientState.PeerCreated) return;
        s_State = ClientState.Disconnecting;
        Later(() =>
        {
            LeaveCurrentRoom();
            s_State = ClientState.PeerCreated;
            Send("OnDisconnectedFromPhoton");
        });
    }

    public static bool JoinLobby()
    {
        if (s_State != ClientState.ConnectedToMaster && s_State != ClientState.JoinedLobby)
        {
            Debug.LogError("JoinLobby() failed. Can only join the lobby on the master server. Current state: " + s_State);
            return false;
        }
        Later(() => { if (s_State == ClientState.ConnectedToMaster || s_State == ClientState.JoinedLobby) EnterLobby(); });
        return true;
    }

    public static bool LeaveLobby()
    {
        if (s_State != ClientState.JoinedLobby) return false;
        Later(() =>
        {
            if (s_State != ClientState.JoinedLobby) return;
            s_State = ClientState.ConnectedToMaster;
            Send("OnLeftLobby");
        });
        return true;
    }

    // The visible rooms this process has open, as the lobby lists them.
    public static RoomInfo[] GetRoomList()
    {
        var list = new List<RoomInfo>();
        foreach (Room r in s_Rooms.Values)
            if (r.IsVisible && r.m_Players.Count > 0) list.Add(r.ListedCopy());
        return list.ToArray();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
        s_State = ClientState.Joining;
        Later(() =>
        {
            if (s_State != ClientState.Joining) return;
            if (s_Rooms.ContainsKey(roomName))
            {
                EnterLobby();
                Send("OnPhotonCreateRoomFailed", (short)32766, "A game with the specified id already exist.");
                return;
            }
            var created = new Room(roomName, roomOptions);
            s_Rooms[roomName] = created;
            Enter(created);
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanEnterRoom("JoinRoom")) return false;
        s_State = ClientState.Joining;
        Later(() =>
        {
            if (s_State != ClientState.Joining) return;
            Room target;
            string error = null;
            if (roomName == null || !s_Rooms.TryGetValue(roomName, out target)) { target = null; error = "Game does not exist"; }
            else if (!target.IsOpen) error = "Game closed";
            else if (target.MaxPlayers > 0 && target.m_Players.Count >= target.MaxPlayers) error = "Game full";
            if (error != null)
            {
                EnterLobby();
                Send("OnPhotonJoinRoomFailed", (short)32758, error);
                return;
            }
            Enter(target);
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room.");
            return false;
        }
        s_State = ClientState.Leaving;
        Later(() =>
        {
            if (s_State != ClientState.Leaving) return;
            LeaveCurrentRoom();
            s_State = ClientState.ConnectedToMaster;
            Send("OnLeftRoom");
            EnterLobby();
        });
        return true;
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        s_Player.SetCustomProperties(customProperties);
    }

    static bool CanEnterRoom(string what)
    {
        if (s_State == ClientState.ConnectedToMaster || s_State == ClientState.JoinedLobby) return true;
        Debug.LogError(what + " failed. Client is not on the master server or not yet ready to call operations. Current state: " + s_State);
        return false;
    }

    static void EnterLobby()
    {
        s_State = ClientState.JoinedLobby;
        Send("OnJoinedLobby");
        Send("OnReceivedRoomListUpdate");
    }

    static void Enter(Room target)
    {
        s_Player.ID = ++target.m_LastActorNumber;
        target.m_Players.Add(s_Player);
        if (target.m_MasterClient == null) target.m_MasterClient = s_Player;
        s_Room = target;
        s_State = ClientState.Joined;
    }

    static void LeaveCurrentRoom()
    {
        if (s_Room == null) return;
        s_Room.m_Players.Remove(s_Player);
        if (s_Room.m_MasterClient == s_Player) s_Room.m_MasterClient = s_Room.m_Players.Count > 0 ? s_Room.m_Players[0] : null;
        if (s_Room.m_Players.Count == 0) s_Rooms.Remove(s_Room.Name);
        s_Room = null;
        s_Player.ID = -1;
    }

    // ---- delivery ----
    internal static void SendLater(string methodName, params object[] parameters)
    {
        Later(() => Send(methodName, parameters));
    }

    static void Later(Action reply)
    {
        s_Pending.Add(reply);
        if (s_Handler == null)
        {
            var go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Handler = go.AddComponent<PhotonHandler>();
        }
    }

    internal static void Forget()
    {
        s_Pending.Clear();
        s_Rooms.Clear();
        s_Room = null;
        s_Player.ID = -1;
        s_Player.CustomProperties = new Hashtable();
        s_State = ClientState.PeerCreated;
    }

    internal static void DispatchPending()
    {
        Action[] replies = s_Pending.ToArray();
        s_Pending.Clear();
        foreach (Action reply in replies) reply();
    }

    // As PUN: every GameObject with an active MonoBehaviour gets the message once; one parameter is passed as is,
    // several as one object[].
    static void Send(string methodName, params object[] parameters)
    {
        object value = parameters == null || parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : (object)parameters;
        var sent = new HashSet<GameObject>();
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            GameObject go = mb.gameObject;
            if (go != null && sent.Add(go)) go.SendMessage(methodName, value);
        }
    }
}

// Delivers the service's replies in its Update, once per frame (PUN has a PhotonHandler for this).
internal class PhotonHandler : MonoBehaviour
{
    void Update() { PhotonNetwork.DispatchPending(); }
    void OnDestroy() { PhotonNetwork.Forget(); }
}
