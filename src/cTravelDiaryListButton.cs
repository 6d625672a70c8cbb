using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 旅日記の駅リストの一行: the station name, the new badge (state 1) and the links to the
/// neighbouring stations (-1 at the ends of the route).
/// </summary>
[AddComponentMenu("Scripts/UI/TravelDiaryListButton")]
public class cTravelDiaryListButton : MonoBehaviour
{
    [SerializeField] private Text m_Name;
    [SerializeField] private GameObject m_New;
    [SerializeField] private GameObject m_PrevLink;
    [SerializeField] private GameObject m_NextLink;

    /// <summary>0:未発見, 1:新規, 2:発見済み</summary>
    public int State { get; private set; }
    public int StationId { get; private set; }

    public void Initialize(int state, int station_id, int prev_station_id, int next_station_id)
    {
        State = state;
        StationId = station_id;

        if (m_Name == null) { m_Name = GetComponentInChildren<Text>(); }
        if (m_Name != null)
        {
            cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo(station_id);
            m_Name.text = (station != null) ? station.station_name : string.Empty;
        }
        m_New.SafeSetActivate(state == 1);
        m_PrevLink.SafeSetActivate(prev_station_id != -1);
        m_NextLink.SafeSetActivate(next_station_id != -1);
    }
}
