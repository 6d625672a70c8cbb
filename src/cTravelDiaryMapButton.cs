using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 旅日記の地図 (都道府県ボタン). Prefecture ids are the national codes, 1 北海道 to 47 沖縄;
/// 0 is the whole map. A prefecture's routes are those of its stations in the master data.
/// </summary>
[AddComponentMenu("Scripts/UI/TravelDiaryMapButton")]
public class cTravelDiaryMapButton : MonoBehaviour
{
    public enum ePREFECTURE
    {
        ALL, HOKKAIDO, AOMORI, IWATE, MIYAGI, AKITA, YAMAGATA, FUKUSHIMA, IBARAKI, TOCHIGI, GUNMA,
        SAITAMA, CHIBA, TOKYO, KANAGAWA, NIIGATA, TOYAMA, ISHIKAWA, FUKUI, YAMANASHI, NAGANO,
        GIFU, SHIZUOKA, AICHI, MIE, SHIGA, KYOTO, OSAKA, HYOGO, NARA, WAKAYAMA,
        TOTTORI, SHIMANE, OKAYAMA, HIROSHIMA, YAMAGUCHI, TOKUSHIMA, KAGAWA, EHIME, KOCHI, FUKUOKA,
        SAGA, NAGASAKI, KUMAMOTO, OITA, MIYAZAKI, KAGOSHIMA, OKINAWA,
    }

    private static readonly string[] PREFECTURE_NAME =
    {
        "全国", "北海道", "青森県", "岩手県", "宮城県", "秋田県", "山形県", "福島県", "茨城県", "栃木県", "群馬県",
        "埼玉県", "千葉県", "東京都", "神奈川県", "新潟県", "富山県", "石川県", "福井県", "山梨県", "長野県",
        "岐阜県", "静岡県", "愛知県", "三重県", "滋賀県", "京都府", "大阪府", "兵庫県", "奈良県", "和歌山県",
        "鳥取県", "島根県", "岡山県", "広島県", "山口県", "徳島県", "香川県", "愛媛県", "高知県", "福岡県",
        "佐賀県", "長崎県", "熊本県", "大分県", "宮崎県", "鹿児島県", "沖縄県",
    };

    /// <summary>都道府県ごとの新着表示 (indexed by prefecture id).</summary>
    [SerializeField]
    private GameObject[] m_NewDisp = new GameObject[0];

    /// <summary>新着表示の切り替え.</summary>
    public void EnableNewDisp(int prefecture_id, bool enable)
    {
        if (prefecture_id < 0 || prefecture_id >= m_NewDisp.Length) { return; }
        m_NewDisp[prefecture_id].SafeSetActivate(enable);
    }

    public static string GetPrefectureName(int prefecture_id)
    {
        return (prefecture_id >= 0 && prefecture_id < PREFECTURE_NAME.Length) ? PREFECTURE_NAME[prefecture_id] : string.Empty;
    }

    /// <summary>
    /// 県の路線: the routes listed for the whole map (GetRouteId2) that have a station in the
    /// prefecture, in that order.
    /// </summary>
    public static int[] GetRoutesTable(int prefecture_id)
    {
        HashSet<int> in_prefecture = new HashSet<int>();
        foreach (cServerConnectManager.cStationData station in cSystem.DatabaseMgr.GetStationDic().Values)
        {
            if (station.prefecture_id != prefecture_id || string.IsNullOrEmpty(station.routes_ids)) { continue; }
            foreach (int route_id in station.Routes_ids())
            {
                in_prefecture.Add(route_id);
            }
        }
        List<int> routes = new List<int>();
        foreach (int route_id in cSystem.DatabaseMgr.GetRouteId2())
        {
            if (in_prefecture.Contains(route_id)) { routes.Add(route_id); }
        }
        return routes.ToArray();
    }

    /// <summary>次の県 (with routes; wraps round). The same id when no other has routes.</summary>
    public static int GetNextPrefecture(int prefecture_id)
    {
        return StepPrefecture(prefecture_id, 1);
    }

    /// <summary>前の県 (with routes; wraps round).</summary>
    public static int GetPrevPrefecture(int prefecture_id)
    {
        return StepPrefecture(prefecture_id, -1);
    }

    private static int StepPrefecture(int prefecture_id, int step)
    {
        int count = PREFECTURE_NAME.Length - 1;
        int id = prefecture_id;
        for (int i = 0; i < count; ++i)
        {
            id = ((id - 1 + step) % count + count) % count + 1;
            if (GetRoutesTable(id).Length > 0) { return id; }
        }
        return prefecture_id;
    }
}
