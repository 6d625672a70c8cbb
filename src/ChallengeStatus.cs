/// <summary>
/// チャレンジミッション達成状況 (challenge_mission_status: 0 挑戦可能, 1 挑戦中, 2 達成済み).
/// </summary>
public enum ChallengeStatus
{
    Initial     = 0,
    Challenge   = 1,
    Clear       = 2,
}
