/// <summary>
/// ガレージシーンのFSMへ送る遷移イベント名 (ToString() is the event name).
/// </summary>
public enum eGarageTransitionFSMEvent
{
    TRANSITION,
}
