/// <summary>
/// 方面 (UserData.Basic.AreaType, cSystem.m_AreaType), as cUserDataInfo.AreaType gives it:
/// 0:東京 (east, the default) 1:大阪 (west).
/// </summary>
public static class cnEast_West
{
    public enum cnEast_West_Define
    {
        EAST = 0,
        WEST = 1,
    }
}
