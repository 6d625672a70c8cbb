/*
 * Checks master data for dangling references and returns every problem found as one string, which
 * is empty when all references resolve. A first pass walks each train's stop and via station ID
 * lists and looks each ID up as a station; a second pass walks every station's route IDs and looks
 * each up as a route. Any lookup returning null appends a formatted entry naming the source record
 * and the missing ID.
 */
using UnityEngine;

using cData = cServerConnectManager;
using cCard = cServerConnectManager.cTrainCardData;
using cStation = cServerConnectManager.cStationData;

public static class MstCheck {
    public static string Proc() {
        string error_log = string.Empty;

        var data = cSystem.DatabaseMgr.GetTrainInfoList();
        for (int i = 0; i < data.Count; i++) {
            var info = data[i];
            int[] stop_station_ids = info.Stop_station_ids();

            // A list that is exactly {0} means no stations and is skipped; {0, 5} is checked in
            // full, so its 0 is looked up too, and an empty list passes the test but loops zero
            // times.
            if (stop_station_ids.Length != 1 || stop_station_ids[0] != 0) {
                for (int ie = 0; ie < stop_station_ids.Length; ie++) {
                    cStation station_info = cSystem.DatabaseMgr.GetStationInfo(stop_station_ids[ie]);
                    if (station_info == null) {
                        error_log += string.Format("停車 {0} | {1} | ({2})駅ID:{3}", info.card_id, info.card_name, ie, stop_station_ids[ie]);
                    }
                }
            }

            int[] via_station_ids = info.Via_station_ids();
            if (via_station_ids.Length != 1 || via_station_ids[0] != 0) {
                for (int ie = 0; ie < via_station_ids.Length; ie++) {
                    cStation station_info = cSystem.DatabaseMgr.GetStationInfo(via_station_ids[ie]);
                    if (station_info == null) {
                        error_log += string.Format("経由 {0} | {1} | ({2})駅ID:{3}", info.card_id, info.card_name, ie, via_station_ids[ie]);
                    }
                }
            }
        }

        var data2 = cSystem.DatabaseMgr.GetStationDic();

        foreach (var data2e in data2.Values) {
            var roots = data2e.Routes_ids();
            foreach (var rooted in roots) {
                var info = cSystem.DatabaseMgr.GetRouteInfo(rooted);
                // Route lists get no {0} exception, so a route ID of 0 is reported whenever
                // GetRouteInfo returns null for it.
                if (info == null) {
                    error_log += string.Format("[駅] {0} : not found 路線:{1}.", data2e.station_name, rooted);
                }
            }
        }
        return error_log;
    }
}
