/// <summary>
/// 固定パラメータ定義.
/// </summary>
public static class cStaticParameterDef
{
    /// <summary>
    /// パックマンイベントのNPC ID. 3026 chases a player's station and 3027 warps toward a player
    /// (cSceneMaingame), as the red and the pink one do.
    /// </summary>
    public enum NPCID_ENEMY
    {
        PACMON_AKABEI   = 3026,
        PACMON_PINKY    = 3027,
        PACMON_AOSUKE   = 3028,
        PACMON_GUZUTA   = 3029,
    }
}
