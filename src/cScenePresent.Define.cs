/// <summary>
/// プレゼントシーンの定義.
/// </summary>
public partial class cScenePresent
{
    /// <summary>
    /// 行動ログのID. The numbers follow the scheme of the other logs (2xxxxx for the home menus:
    /// 210 news, 22x friends, 230 daily, 240 repair); 250 is taken for the presents.
    /// </summary>
    private enum eBehaviorLog
    {
        PRESENT_CHANGE      = 250001,   // プレゼント：遷移
        PRESENT_RECEIVE     = 250002,   // プレゼント受取
        PRESENT_BULKRECEIVE = 250003,   // プレゼント一括受取
    }

    /// <summary>
    /// 固定のアイテムID: type 6 is named and drawn by item 14, type 7 (layout parts) by item 15's
    /// icon (as cSceneSonar does).
    /// </summary>
    private enum eItemId
    {
        itemANDON       = 14,
        itemLAYOUTPARTS = 15,
    }

    /// <summary>
    /// 固定のアイコン (Texture/Item/item_N): the gacha ticket (item 1) and the coin (item_2, as the
    /// coin shortage popup shows).
    /// </summary>
    private enum eItemIconId
    {
        GachaTicket_03  = 1,
        CoinL           = 2,
    }
}
