/// <summary>
/// cPreferenceManager の cStatusInfo.type: 0 通常, 2 パックマン (tra_pacmon), 3 いじけ (tra_pacmon_ijike).
/// The order matters: SP and after count as special (cHitSphere).
/// </summary>
public enum PrefType
{
    normal  = 0,
    SP      = 2,
    e_SP    = 3,
}
