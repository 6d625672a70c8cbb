/// <summary>
/// 小ポップアップの定義.
/// </summary>
public partial class cTinyPopup
{
    /// <summary>機能の種類 (m_StateFlag), in the order Initialize tests them.</summary>
    private enum FLAG
    {
        TRAIN_INFO,
        RETURE_TRAIN,
        FRAME_AI,
        TRAIN_CARD,
    }

    /// <summary>車両の動力 (dmu_flag): 0 is electric (ecost, 電力), any other value oil (fcost).</summary>
    private enum eDmuFlag
    {
        Ecar = 0,
    }
}
