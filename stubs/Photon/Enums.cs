// Stand-in for Photon PUN classic's enums and the PunRPC attribute (the Photon library is not here); only what src/ calls.
// The states are the ones this machine's stand-in service passes through (see PhotonNetwork).
public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined,
    Leaving,
    Disconnecting
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit,
    ExceptionOnConnect,
    DisconnectByServerTimeout,
    DisconnectByServerLogic,
    Exception,
    InvalidAuthentication,
    MaxCcuReached,
    InvalidRegion,
    SecurityExceptionOnConnect,
    DisconnectByClientTimeout,
    InternalReceiveException,
    AuthenticationTicketExpired
}

public enum PhotonTargets
{
    All,
    Others
}

// Marks a method that PhotonView.RPC may call.
[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}
