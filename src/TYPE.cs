/// <summary>
/// 種別の定義.
/// </summary>
public static class TYPE
{
    /// <summary>所持アイテムの item_type (3: スタミナ回復アイテム, as cSceneMonetize reads it).</summary>
    public enum ITEM
    {
        STAMINA = 3,
    }
}
