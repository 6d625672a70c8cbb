/// <summary>
/// cMultiPlayManager.cMultiPlayer.AI の値: -1 is a player, not a computer one (cSceneLobby, cMultiParty).
/// </summary>
public static class eENEMY_STATE
{
    public const int ENEMY_NON = -1;
}
