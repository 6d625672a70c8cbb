// Stand-in for Unity's UnityEngine enums (the engine is not here); only the ones and the members src/ names, with Unity's numbers.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Home = 278,
        Menu = 319,
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
        Unknown = 42,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
        Canceled = 4,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        MiddleCenter = 4,
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
    }

    public enum Space
    {
        World = 0,
        Self = 1,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
    }

    public enum LocationServiceStatus
    {
        Stopped = 0,
        Initializing = 1,
        Running = 2,
        Failed = 3,
    }
}
