/// <summary>
/// FSMへ送るイベント名.
/// </summary>
public static class cFsmParam
{
    public const string TRANSITION = "TRANSITION";
}
