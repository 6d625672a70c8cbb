using System.Linq;

namespace veldania
{
    /// <summary>
    /// プレイヤー状態の集計.
    /// </summary>
    public static class Veldania
    {
        /// <summary>
        /// 停車済みの目的駅の数 (StopDestination の true の数).
        /// </summary>
        public static int Count目的駅済(this cPreferenceManager.cGameDataInfo.cStatusInfo status)
        {
            if (status == null || status.StopDestination == null) { return 0; }
            return status.StopDestination.Count(x => x);
        }
    }
}
