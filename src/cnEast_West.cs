/// <summary>
/// 方面 (UserData.Basic.AreaType, cSystem.m_AreaType): 0 and 1 as chosen at the title; area 1
/// (EAST) has its own tutorial (TutorialArea2), as cSceneMain, cSceneLobby and cSceneChallengeList read it.
/// </summary>
public static class cnEast_West
{
    public enum cnEast_West_Define
    {
        WEST = 0,
        EAST = 1,
    }
}
