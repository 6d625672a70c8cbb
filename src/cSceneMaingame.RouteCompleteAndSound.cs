/*
 * Handles what happens when a player reaches a station in the main game scene. CheckRouteComplete
 * decides whether the arrival completes any route through that station. It awards points through
 * AddRouteCompleteScore to the player and to every player whose Consolidated value points at them,
 * and it rebuilds the player's per-route boarding history. setStatusWarp places a player directly
 * on a station, runs that same check and then resets the movement history. setNaviSerif builds a
 * navigator line from rank, distance and position data and hands it to the tutorial state machine,
 * and setStatusIcon chooses each player's status icon texture. The remaining methods play effects
 * and voices through m_SoundResult slots, where starting a sound stops the one in its slot, and
 * schedule BGM fades.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
 * メインゲームクラス
 */
public partial class cSceneMaingame : cScene
{
    #region パブリック関数
    /*
     * 路線制覇をチェックする
     */
    public bool CheckRouteComplete(int player_index, int station_id)
    {
        // Returns false without touching any history when the station is unknown, during the
        // PACMAN, tag match or coin attack events, or when the player index is at or above
        // m_PlayerCount.
        cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo(station_id);
        if (station == null)
        {
            return false;
        }

        if (EventPACMAN || EventTagmatch || isCoinAtack)
        {
            return false;
        }

        if (player_index >= m_PlayerCount)
        {
            return false;
        }

        // Becomes true only for a route the player had not completed before, so the return value
        // reports new completions, not repeats.
        bool is_complete = false;

        // 引き継ぐ乗車履歴
        int[] history_routes = new int[LOOP_LINE_NO];
        // history_routes and history_stations are filled in parallel and replace RouteHistory and
        // RouteHistoryStation at the end. Each pair is a route and the station where the player
        // boarded it.
        int[] history_stations = new int[LOOP_LINE_NO];
        int history_count = 0;

        cPreferenceManager.cGameDataInfo.cStatusInfo status = cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status;
        // Each route through the arriving station is handled in turn: whether this station is one
        // of its terminals, whether this arrival completes it, and which boarding records survive.
        int[] routes_ids = cServerConnectManagerExt.Routes_ids(station);

        for (int i = 0; i < routes_ids.Length; i++)
        {
            cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(routes_ids[i]);
            bool is_route_complete = false;
            // Stays true in the loop, start and end branches even when no history matches.
            // Arriving at a terminal therefore records a fresh boarding there unless the route was
            // just completed.
            bool is_terminal = true;

            // A route whose start and stop are both this station is a loop, and it needs a
            // boarding record made at this same station.
            if (route.start_station_id == station_id && route.start_station_id == route.stop_station_id)
            {
                // 始点と終点が同じ路線
                for (int j = 0; j < status.RouteHistory.Count; j++)
                {
                    if (status.RouteHistory[j] == routes_ids[i] && status.RouteHistoryStation[j] == route.stop_station_id)
                    {
                        // 経由駅の履歴からこの駅を通過した最後の2回の位置を探す
                        int first_pos = -1;
                        int last_pos = -1;
                        int found = 0;
                        // Scans the via-station history from the newest entry backward. The first
                        // hit is the current arrival (last_pos) and the second is the previous
                        // visit (first_pos), where the lap began.
                        for (int k = status.RouteHistoryViaStation.Count - 1; k >= 0; k--)
                        {
                            if (status.RouteHistoryViaStation[k] == station_id)
                            {
                                if (found == 0)
                                {
                                    last_pos = k;
                                }
                                else
                                {
                                    first_pos = k;
                                }
                                found++;
                            }

                            if (found == 2)
                            {
                                break;
                            }
                        }

                        if (first_pos >= 0)
                        {
                            int[] stop_station_ids = cServerConnectManagerExt.Stop_station_ids(route);
                            // Example: for stops A,B,C,D,A and a via history of A,B,C,D,A,
                            // first_pos is 0 and last_pos is 4. after_start is B, the second stop,
                            // and before_end is D, the second-to-last stop, so the lap counts. A
                            // run of A,D,C,B,A passes the reversed test.
                            if (stop_station_ids.Length > 1 && first_pos + 1 < status.RouteHistoryViaStation.Count && last_pos - 1 >= 0)
                            {
                                int after_start = status.RouteHistoryViaStation[first_pos + 1];
                                int before_end = status.RouteHistoryViaStation[last_pos - 1];
                                int second_station = stop_station_ids[1];
                                int second_last_station = stop_station_ids[stop_station_ids.Length - 2];

                                // どちら周りでも一周していれば制覇
                                if ((after_start == second_station && before_end == second_last_station)
                                    || (before_end == second_station && after_start == second_last_station))
                                {
                                    is_route_complete = true;
                                }
                            }
                        }
                        // Only the first boarding record for this route is examined, whether or
                        // not it led to completion.
                        break;
                    }
                }
            }
            else if (route.start_station_id == station_id)
            {
                // 始点に到着
                for (int j = 0; j < status.RouteHistory.Count; j++)
                {
                    // Reaching the start station counts only with a boarding record made at the
                    // route's stop station, that is, at the opposite terminal.
                    if (status.RouteHistory[j] == routes_ids[i] && status.RouteHistoryStation[j] == route.stop_station_id)
                    {
                        int last_station_id = 0;
                        // The via history ends with this station itself (the train records each
                        // station it reaches), so the newest other entry is the station the player
                        // came from.
                        for (int k = status.RouteHistoryViaStation.Count - 1; k >= 0; k--)
                        {
                            if (status.RouteHistoryViaStation[k] != 0 && status.RouteHistoryViaStation[k] != station_id)
                            {
                                last_station_id = status.RouteHistoryViaStation[k];
                                break;
                            }
                        }

                        cServerConnectManager.cStationData last_station = cSystem.DatabaseMgr.GetStationInfo(last_station_id);
                        if (last_station != null)
                        {
                            int[] last_routes_ids = cServerConnectManagerExt.Routes_ids(last_station);
                            if (Array.IndexOf(last_routes_ids, status.RouteHistory[j]) >= 0)
                            {
                                is_route_complete = true;
                            }
                        }
                        break;
                    }
                }
            }
            else if (route.stop_station_id == station_id)
            {
                // 終点に到着
                for (int j = 0; j < status.RouteHistory.Count; j++)
                {
                    // Mirrors the start-station case: the boarding record must have been made at
                    // the route's start station.
                    if (status.RouteHistory[j] == routes_ids[i] && status.RouteHistoryStation[j] == route.start_station_id)
                    {
                        int last_station_id = 0;
                        for (int k = status.RouteHistoryViaStation.Count - 1; k >= 0; k--)
                        {
                            if (status.RouteHistoryViaStation[k] != 0 && status.RouteHistoryViaStation[k] != station_id)
                            {
                                last_station_id = status.RouteHistoryViaStation[k];
                                break;
                            }
                        }

                        cServerConnectManager.cStationData last_station = cSystem.DatabaseMgr.GetStationInfo(last_station_id);
                        if (last_station != null)
                        {
                            // As at the start station: the player must have arrived from a
                            // station on this route.
                            int[] last_routes_ids = cServerConnectManagerExt.Routes_ids(last_station);
                            if (Array.IndexOf(last_routes_ids, status.RouteHistory[j]) >= 0)
                            {
                                is_route_complete = true;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                // The station lies mid-route, so no new boarding is recorded for this route; only
                // its existing record is carried over below.
                is_terminal = false;
            }

            // 制覇していなければこの駅から乗車したことを記録する
            if (is_terminal && !is_route_complete)
            {
                // Recording the boarding here lets a later arrival at the opposite terminal, or a
                // full lap of a loop, complete the route.
                history_routes[history_count] = routes_ids[i];
                history_stations[history_count] = station_id;
                history_count++;
            }

            if (is_route_complete)
            {
                // complete_score is the base value, and AddRouteCompleteScore scales it by the
                // skill rate and boost of each receiving player.
                int score = route.complete_score;

                // A route already in RouteComplete earns nothing again and plays no jingle or name
                // display for this player. Linked players below can still receive it.
                if (!status.RouteComplete.Contains(routes_ids[i]))
                {
                    AddRouteCompleteScore(status, player_index, routes_ids[i], station_id, score);

                    PlayGameMainSe("scene/s_l_init", "jing4", false, 6);
                    pMaingameUI.UpdateRouteCompleteNameDisp(route.route_name);
                    GameObject go = pMaingameUI.go(cMaingameUI.eUIType.RouteCompleteName);
                    if (go != null)
                    {
                        // Resetting the counter and raising the flag restarts the timing of the
                        // route name display, but only when its UI object exists.
                        m_RouteCompleteNameCount = 0.0f;
                        m_RouteCompleteNameFlag = true;
                    }
                    is_complete = true;
                }

                // 連結しているプレイヤーも制覇
                for (int j = 0; j < m_PlayerCount; j++)
                {
                    // Players whose Consolidated value equals this player's index share the
                    // completion and its points, without the jingle or name display.
                    if (cSystem.PrefMgr.GameData.PlayerInfo[j].Status.Consolidated == player_index)
                    {
                        cPreferenceManager.cGameDataInfo.cStatusInfo consolidated_status = cSystem.PrefMgr.GameData.PlayerInfo[j].Status;
                        if (!consolidated_status.RouteComplete.Contains(routes_ids[i]))
                        {
                            AddRouteCompleteScore(consolidated_status, j, routes_ids[i], station_id, score);
                        }
                    }
                }
            }

            // この路線の既存の乗車履歴を引き継ぐ
            for (int j = 0; j < status.RouteHistory.Count; j++)
            {
                if (status.RouteHistory[j] == routes_ids[i])
                {
                    bool exists = false;
                    for (int k = 0; k < history_count; k++)
                    {
                        if (history_routes[k] == status.RouteHistory[j] && history_stations[k] == status.RouteHistoryStation[j])
                        {
                            exists = true;
                            break;
                        }
                    }

                    if (!exists)
                    {
                        history_routes[history_count] = status.RouteHistory[j];
                        history_stations[history_count] = status.RouteHistoryStation[j];
                        history_count++;
                    }
                    break;
                }
            }
        }

        // RouteHistory is replaced wholesale, so records for routes that do not pass through this
        // station are dropped.
        status.RouteHistory.Clear();
        status.RouteHistoryStation.Clear();
        for (int i = 0; i < history_count; i++)
        {
            status.RouteHistory.Add(history_routes[i]);
            status.RouteHistoryStation.Add(history_stations[i]);
        }

        // ルート表示中なら表示を更新する
        if (m_RouteViewEnable)
        {
            // The route view is refreshed only when a new completion happened or at least one
            // boarding record remains.
            if (is_complete || history_count > 0)
            {
                OnClickRouteViewButton(true);
                m_RouteViewID = -1;
                OnClickRouteViewButton(true);
            }
        }

        return is_complete;
    }

    /*
	 * 目的地までの距離をはるかナビに設定する
	 */
    public void setNaviSerif(int index)
    {
        // No navigator message is shown during the tutorial or when the game has only one player.
        if (IsPlayingTutorial() || m_PlayerCount == 1)
        {
            // チュートリアルとCPU戦は表示しない
            return;
        }

        // While m_NaviSerifNo is 4, that message is kept unless the tutorial state machine is in
        // its NaviWait state.
        if (m_NaviSerifNo == 4 && !m_TutorialController.GetActiveStateName().Equals("NaviWait"))
        {
            // 制覇メッセージを優先して表示させる
            return;
        }

        string serif = string.Empty;

        // Only index 0 or 1 builds a new message. Any other index skips straight to recording
        // m_NaviSerifNo and advancing the state machine.
        if (index == 0 || index == 1)                       // 制覇メッセージが更新された場合
        {
            // 自分のターン以外呼ばれない
            if (!cSystem.CharacterMgr.IsMyOperate)
            {
                return;
            }

            // ランダムで表示
            int rand = UnityEngine.Random.Range(1, 3);
            if (rand == 0)
            {
                bool isTurn = false;
                if (cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo)
                {
                    if (cSystem.PrefMgr.GameData.QuestInfo.Rule == 0)
                    {
                        isTurn = true;
                    }
                }
                else
                {
                    cServerConnectManager.cChallengeMissionData card = cSystem.DatabaseMgr.GetChallengeInfo(cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);
                    if (card != null)
                    {
                        int[] condition_value = cServerConnectManagerExt.Clear_condition_value(card);
                        if (m_PlayerCount > condition_value[1])
                        {
                            isTurn = true;
                        }
                    }
                }

                if (isTurn)
                {
                    serif = string.Format("{0}ターンが終わって、スコアは\n", m_TurnCount);

                    // 上位３人を表示
                    for (int i = 0; i < m_PlayerCount; i++)
                    {
                        // Walks players in rank order through ByRank and stops at the first whose
                        // one-based rank from ByIndex exceeds 3.
                        int index2 = veldania.順位.ByRank(i);
                        int rank = veldania.順位.ByIndex(index2) + 1;

                        // ３位表示したらループを抜ける
                        if (rank > 3)
                        {
                            break;
                        }

                        serif += string.Format("{0}さん、", cSystem.PrefMgr.GameData.PlayerInfo[index2].Status.Name);
                        serif += string.Format("{0}ポイントで{1}位！", cSystem.PrefMgr.GameData.PlayerInfo[index2].Status.Point, rank);
                        serif += "\n";
                    }

                    // The value passed to the state machine has three newline-separated parts: a
                    // speaker line, an expression line (通常 or 笑顔 in this method) and the message
                    // itself.
                    m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                }
                else
                {
                    rand = UnityEngine.Random.Range(1, 5);
                }
            }
            if (rand == 1)
            {
                // 目的地までの距離
                int player_index = cSystem.CharacterMgr.pMyIndex;

                // 共有プレイ時はTurn中のプレイヤーの情報をだす
                if (VELDANIA.isEverybody)
                {
                    player_index = cSystem.CharacterMgr.OperatePlayerIndex;
                }

                // When the count of reached destinations equals the destination count, the
                // all-destinations message replaces the distance report.
                if (veldania.Veldania.Count目的駅済(cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status) == cSystem.PrefMgr.GameData.QuestInfo.Destination.Length)
                {
                    serif = "全目的地制覇！";
                    // In escape, PACMAN, tag match or coin attack events the method returns here.
                    // m_NaviSerifNo is left unchanged and the state machine is not advanced, and
                    // the later event checks behave the same way.
                    if (this.EventEscape || this.EventPACMAN || this.EventTagmatch || this.isCoinAtack)
                    {
                        return;
                    }
                    m_TutorialController.SetValueFsm("NaviSerif", "はるか\n笑顔\n" + serif);
                }
                else
                {
                    int[] destination = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
                    int[] distances = new int[destination.Length];

                    ick.Ary.Fill(distances, 999);

                    for (int i = 0; i < destination.Length; i++)
                    {
                        // SetTransferStation2 gives the step count to each current destination. A
                        // negative result is stored as 999, so that destination loses every
                        // nearest comparison.
                        distances[i] = SetTransferStation2(destination[i], player_index, 0, true);
                        if (distances[i] < 0)
                        {
                            distances[i] = 999;
                        }
                    }

                    // 距離的に一番近い要素を見つける
                    // (同じ距離の場合は値が小さいインデックスとする)
                    int nearest = 0;
                    // Example: distances 7, 3, 3 with no destination stopped at give nearest = 1,
                    // because the strict greater-than keeps the first of equal values.
                    for (int i = 1; i < distances.Length; i++)
                    {
                        // 目的地に停車している場合は対象外
                        if ((distances[nearest] > distances[i]) && distances[i] >= 0 && (!cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.StopDestination[i]))
                        {
                            nearest = i;
                        }
                    }

                    // A distance of 0 at the chosen destination switches the message to the
                    // stopped-at-destination line instead of naming the station and the remaining
                    // steps.
                    cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo(destination[nearest]);

                    // 目的地に到着済みの場合は到着メッセージを表示する
                    if (distances[nearest] == 0)
                    {
                        serif = "目的地停車中！";
                    }
                    else
                    {
                        serif = string.Format("{0}さん{1}まで\n", cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.Name, station.station_name);
                        serif += string.Format("あと{0}マスです！", distances[nearest]);
                    }

                    if (!this.EventEscape && !this.EventPACMAN && !this.EventTagmatch && !isCoinAtack)
                    {
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else if (rand == 2)
            {
                // 目的地までの距離
                serif = "目的地までのこり";
                // Lists every player except the one the message is about (the turn player in
                // shared play, otherwise this device's player), CPU players included.
                for (int i = 0; i < m_PlayerCount; i++)          // CPUも含めて残りマス表示
                {
                    if (VELDANIA.isEverybody)
                    {
                        if (i == cSystem.CharacterMgr.OperatePlayerIndex)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (i == cSystem.CharacterMgr.pMyIndex)
                        {
                            continue;
                        }
                    }

                    serif += "\n";
                    if (cSystem.CharacterMgr.Player(i).pTargetDestination == 0)     // 考え中
                    {
                        serif += string.Format("{0}さん 考え中！", cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name);
                    }
                    else
                    {
                        // The step count to each player's pTargetDestination picks the line: 0
                        // means stopped there, a negative count shows a dash, and anything else
                        // shows the count. A target of 0 skips the lookup and shows the thinking
                        // line.
                        int iPowStep = SetTransferStation2(cSystem.CharacterMgr.Player(i).pTargetDestination, i, 0, true);
                        if (iPowStep == 0)
                        {
                            serif += string.Format("{0}さん 目的地停車中！", cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name);
                        }
                        else if (iPowStep < 0)
                        {
                            serif += string.Format("{0}さん -マス！", cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name);
                        }
                        else
                        {
                            serif += string.Format("{0}さん{1}マス！", cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name, iPowStep);
                        }
                    }
                }

                if (!this.EventEscape && !this.EventPACMAN && !this.EventTagmatch && !isCoinAtack)
                {
                    m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                }
                else
                {
                    return;
                }
            }
            else if (rand == 3)
            {
                // 他プレイヤーの現在駅
                int cnt = 0;
                for (int i = 0; i < m_PlayerCount; i++)
                {
                    if (VELDANIA.isEverybody)
                    {
                        if (i == cSystem.CharacterMgr.OperatePlayerIndex)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (i == cSystem.CharacterMgr.pMyIndex)
                        {
                            continue;
                        }
                    }

                    // cnt counts listed players so that a newline separates entries. A player on
                    // an unknown station still counts but adds no text.
                    if (cnt > 0)
                    {
                        serif += "\n";
                    }
                    cServerConnectManager.cStationData sta = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation);
                    if (sta != null)
                    {
                        serif += string.Format("{0}さん現在{1}", cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name, sta.station_name);
                    }

                    cnt++;
                }
                m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);

            }
            else if (rand == 4)
            {
                // 自分の順位と点数
                if (cSystem.CharacterMgr.IsMyOperate)
                {
                    int player_index = cSystem.CharacterMgr.OperatePlayerIndex;
                    // ByIndex gives a zero-based rank, which is shown plus one. A rank of 4 or
                    // more sends no text, but the method still records index and advances the
                    // state machine at the end.
                    int rank = veldania.順位.ByIndex(player_index);

                    serif = string.Format("{0}さん！スコア{1}で\n", cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.Name, cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.Point);
                    serif += string.Format("現在{0}位です！\n", rank + 1);
                    if (rank == 0)
                    {
                        // 一位
                        serif += "このまま1位キープしましょう！";
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n笑顔\n" + serif);
                    }
                    else if (rank == 1)
                    {
                        // 二位
                        int rank1Index = veldania.順位.ByRank(0);
                        // Example: a leader with 1200 points and this player with 900 gives a gap
                        // of 300.
                        int val = cSystem.PrefMgr.GameData.PlayerInfo[rank1Index].Status.Point - cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.Point;
                        serif += string.Format("1位との差は{0}ポイント！", val);
                        serif += "目的地まで急ぎましょう！";
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                    }
                    else if (rank == 2)
                    {
                        // 三位
                        serif += "紫色の妨害マスにとまって\n";
                        serif += "相手の妨害しましょう！";
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                    }
                    else if (rank == 3)
                    {
                        // 四位
                        serif += "赤色のギャンブルマスにとまって\n";
                        serif += "一発逆転を狙っちゃいましょう！";
                        m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + serif);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        // Recording index lets the guard at the top hold a message numbered 4. The transition then
        // moves the state machine on to display.
        m_NaviSerifNo = index;
        m_TutorialController.TransitionNext("SWITCH_1", false);
    }

    /*
     * プレイヤー位置設定
     */
    public void setStatusWarp(int player_id, int station_id, bool is_alighting = true)
    {
        SetErrorLog("★setStatusWarp(" + player_id + "," + station_id + "," + is_alighting + ")", false);

        // 駅ID修正
        if (station_id > MAINGAME_STATION_S_EXP)
        {
            // An id above MAINGAME_STATION_S_EXP is folded back to its remainder, so
            // MAINGAME_STATION_S_EXP + 5 becomes 5.
            station_id = station_id % MAINGAME_STATION_S_EXP;
        }

        cServerConnectManager.cStationData data = cSystem.DatabaseMgr.GetStationInfo(station_id);
        cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[player_id];

        // Station ids above 100 and start spots 1 to 4 pass different values and flags to
        // SetTrainAngle. Ids 5 to 100 leave the angle as it was.
        if (data.id > 100)          // 駅IDが大きい場合は線路に乗っている
        {
            SetTrainAngle(player_id, data.id, false);
        }
        else if (data.id <= 4)    // 出発スポットは1～4
        {
            SetTrainAngle(player_id, (data.id - 1), true);
        }

        // Every player's train is moved to the station's route coordinate. The map position and
        // station fields are overwritten below only for players who are not operating.
        cSystem.CharacterMgr.Player(player_id).ChangeTrainPos(cServerConnectManagerExt.Route_coordinate(data));

        int[] routes_ids = cServerConnectManagerExt.Routes_ids(data);
        // For players other than the one operating, the previous-station fields are also set to
        // the new station, so their next move starts fresh from here.
        if (data != null && player_id != cSystem.CharacterMgr.OperatePlayerIndex)
        {
            cSystem.CharacterMgr.Player(player_id).pMapPos = cServerConnectManagerExt.Route_coordinate(data);
            cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowStation = data.id;
            // Only the first route listed for the station is used, both as NowRoute and for the
            // UseRoute entry below.
            cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowRoute = routes_ids[0];
            cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PrevStation = data.id;
            cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.TurnPrevStation = data.id;
        }

        player_info.Status.NowStation = data.id;

        if (is_alighting)
        {
            SetAlighting(player_id, false, false);
        }

        // 使用レールに含まれていなければ追加
        if (!player_info.Status.UseRoute.Contains(routes_ids[0]))
        {
            player_info.Status.UseRoute.Add(routes_ids[0]);
        }

        // The completion check runs before the movement history is reset below, so it still sees
        // the trip that led here.
        CheckRouteComplete(player_id, station_id);

        //プレイヤーの位置からCPUの配置を変える
        for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
        {
            if (i == player_id)
            {
                continue;
            }

            // Players consolidated with the warped player move to the same map position and take
            // its current facing.
            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == player_id)
            {
                cSystem.CharacterMgr.Player(i).ChangeTrainPos(cSystem.CharacterMgr.Player(player_id).pMapPos);
                SetTrainAngle(i, (int)cSystem.CharacterMgr.Player(player_id).now_view, true);
            }
        }

        // 移動履歴クリア
        player_info.Status.RouteHistoryViaStation.Clear();
        player_info.Status.RouteHistoryViaStation.Add(station_id);
        player_info.Status.RouteHistory.Clear();
        SetErrorLog("setStatusWarpEnd", false);
    }

    /*
	 * 状態アイコンを設定する
	 */
    public void setStatusIcon()
    {
        // Icon slots are indexed by player index, so this array covers player indexes 0 to 3.
        cMaingameUI.eUIType[] icon_ui = new cMaingameUI.eUIType[]
        {
            cMaingameUI.eUIType.Icon_state1, cMaingameUI.eUIType.Icon_state2, cMaingameUI.eUIType.Icon_state3, cMaingameUI.eUIType.Icon_state4,
        };

        for (int i = 0; i < m_PlayerCount; i++)
        {
            GameObject iconObj = pMaingameUI.go(icon_ui[i]);
            if (iconObj == null)
            {
                continue;
            }

            bool is_using = false;
            string tex_path = "Texture/UI/MainGame/fix/";

            // The first matching state wins, in this order: rest, rare station skill effect,
            // only1turn, then change123turn.
            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PlayerRest > 0)               // 休憩中状態
            {
                // The rest count is appended to the texture name, so a PlayerRest of 2 gives
                // mark_turn_rest_02.
                tex_path += "mark_turn_rest_0" + cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PlayerRest;
                is_using = true;
            }
            else if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Effectiveness[0] > 0)    // レア駅スキル効果発動中
            {
                if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Effectiveness[0] == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Effectiveness[1])
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Effectiveness[0] == 1)            // ターン進まない
                    {
                        tex_path += "mark_until_stop_01";
                    }
                    else                                                                            // 残り２ターンターン進まない
                    {
                        tex_path += "mark_until_stop_03";
                    }
                }
                else                                                                                // ターンストップの一時停止
                {
                    tex_path += "mark_until_stop_02";
                }
                is_using = true;
            }
            else if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.only1turn > 0)           // ターン進まない
            {
                tex_path += "mark_until_stop_01";
                is_using = true;
            }
            else if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.change123turn > 0)          // 残り２ターンターン進まない
            {
                tex_path += "mark_turn_num_change_0" + cSystem.PrefMgr.GameData.PlayerInfo[i].Status.change123turn;
                is_using = true;
            }

            // 1ターンに1.67秒+α ごと表示を切り替える
            if (this.m_DrawStateCount > (5.0 / 3.0) || is_using == false)
            {
                // カード使用禁止のターンが一番長いのを拾う
                int value = 0;  // 表示する値
                // If no other icon is set, the card-prohibition check runs on every call. If
                // another icon is set, it runs only once m_DrawStateCount passes 5/3, and it then
                // takes over the icon.
                for (int j = 0; j < 5; ++j)
                {
                    value = Mathf.Max(value, cSystem.PrefMgr.GameData.PlayerInfo[i].Status.unusableDeckCard[j]);
                }
                // Example: unusableDeckCard values 0, 2, 5, 0, 1 give a maximum of 5, which is
                // clamped to 3, so mark_card_usage_prohibited_03 is used. All zeros leave the
                // earlier choice in place.
                value = Mathf.Clamp(value, 0, 3);   // 0～3ターンまで表示する為

                // もしターンが0ではなかったらアイコンを表示する
                if (0 < value && value <= 3)
                {
                    // The whole path is rebuilt from the folder, which replaces any texture name
                    // chosen above.
                    tex_path = "Texture/UI/MainGame/fix/mark_card_usage_prohibited_0" + value;  // アイコンを表示する
                    is_using = true;
                }
            }

            if (is_using == true)
            {
                // The texture is loaded from Resources on each call, and the icon is hidden when
                // no state applies.
                iconObj.GetComponent<RawImage>().texture = Resources.Load(tex_path) as Texture2D;
                iconObj.SafeSetActivate(true);
            }
            else
            {
                iconObj.SafeSetActivate(false);
            }
        }
    }
    #endregion

    #region プライベート関数
    /*
     * 路線制覇のポイントを加算し、制覇済みに登録する
     */
    private void AddRouteCompleteScore(cPreferenceManager.cGameDataInfo.cStatusInfo status, int player_index, int route_id, int station_id, int score)
    {
        // In the escape, PACMAN, tag match or coin attack events no points are added, but the
        // route is still registered as completed below.
        if (!EventEscape && !EventPACMAN && !EventTagmatch && !isCoinAtack)
        {
            // Rates add up, and 1 is used only when neither applies. Example: Skill_ScoreTimes 1.5
            // with UseBoost 12 gives 3.5, so a score of 100 adds 350. Skill 1.5 alone gives 150,
            // and neither gives 100. The int cast truncates, so 75 × 1.5 adds 112.
            float rate = 0.0f;
            if (status.Skill_ScoreTimes > 0.0f)
            {
                rate += status.Skill_ScoreTimes;
            }

            if (status.UseBoost == 12)
            {
                rate += 2.0f;
            }

            if (rate <= 0.0f)
            {
                rate = 1.0f;
            }

            status.Point += (int)(score * rate);
            SetEffectAnime(eEffectAnimeType.PointUp, player_index);
        }

        // RouteComplete and RouteCompleteStation grow in step, pairing each route with the station
        // where it was completed.
        status.RouteComplete.Add(route_id);
        status.RouteCompleteStation.Add(station_id);

        if (EventOneFestival)
        {
            SetEventPointRate(player_index);
        }
    }

    /*
     * イベントが良い効果かどうか判定する
     */
    static private bool CheckEventGood(int event_id)
    {
        // Classifies by event_effect_type. An unknown event id, or a type not listed as good,
        // returns false.
        bool good = false;

        cServerConnectManager.cEventData card = cSystem.DatabaseMgr.GetStationEventInfo(event_id);
        if (card != null)
        {
            switch (card.event_effect_type)
            {
                case 2:
                case 3:
                case 4:
                    {
                        // Types 2 to 4 count as good only when event_effect_value2 is 1. Types 29
                        // and 34 need event_effect_value1 of 3 or less, and type 31 needs 1 or
                        // less.
                        if (card.event_effect_value2 == 1)
                        {
                            good = true;
                        }
                    }
                    break;
                case 6:
                case 11:
                case 12:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 25:
                case 26:
                case 27:
                case 28:
                case 30:
                case 32:
                case 33:
                case 36:
                case 37:
                case 38:
                    good = true;
                    break;
                case 29:
                case 34:
                    if (card.event_effect_value1 <= 3)
                    {
                        good = true;
                    }
                    break;
                case 31:
                    if (card.event_effect_value1 <= 1)
                    {
                        good = true;
                    }
                    break;
                // These types are listed explicitly but leave good false.
                case 1:
                case 5:
                case 7:
                case 8:
                case 9:
                case 10:
                case 13:
                case 22:
                case 23:
                case 24:
                case 35:
                case 39:
                    break;
            }
        }

        return good;
    }

    /*
     * 駅名パネルの表記を変更する
     */
    private void SetStationNamePanel(int station_id, float pos_y)
    {
        cServerConnectManager.cStationData data = cSystem.DatabaseMgr.GetStationInfo(station_id);
        if (data == null)
        {
            Debug.LogWarning("駅情報が見つかりません。 ID:" + station_id);
            return;
        }

        // 駅パネルに表示する前後駅の取得
        int prev_station_id = 0;
        int next_station_id = 0;

        // Neighbouring stops come from the operating player's NowRoute, not from the station's own
        // routes. Example: stops A,B,C on that route give B the neighbours A and C, while A gets 0
        // as its previous stop. Both stay 0 when the station is not on that route.
        cServerConnectManager.cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute);
        if (route_data != null)
        {
            int[] stop_station_ids = cServerConnectManagerExt.Stop_station_ids(route_data);

            for (int i = 0; i < stop_station_ids.Length; i++)
            {
                if (stop_station_ids[i] == data.id)
                {
                    if (i > 0)
                    {
                        prev_station_id = stop_station_ids[i - 1];
                    }

                    if (i < stop_station_ids.Length - 1)
                    {
                        next_station_id = stop_station_ids[i + 1];
                    }

                    break;
                }
            }
        }

        pMaingameUI.UpdateStationNameDisp(data.id, prev_station_id, next_station_id);
        GameObject go = pMaingameUI.go(cMaingameUI.eUIType.StationNamePanel);
        if (go != null)
        {
            go.SetLocalPositionY(pos_y);
            go.SafeSetActivate(true);
            // The panel is placed at pos_y and activated at zero scale. Its counter and flag are
            // reset on every call, so each call restarts the panel state.
            go.transform.localScale = Vector3.zero;

            m_StationNameCount = 0;
            m_StationNameFlag = 1;

            Transform tr = go.transform.Find("Frame2");
            if (tr != null)
            {
                // The Frame2 child, when present, is tinted with the station's signboard colour.
                tr.GetComponent<Image>().color = GetColor(data.signboard_color);
            }
        }
    }

    /*
     * ゲームメインのSEを再生する
     */
    private void PlayGameMainSe(string asset_bundle_name, string asset_name, bool loop, int index)
    {
        // Volume is chosen by slot index or by asset name, with 0.3 as the default.
        float volume = 0.3f;

        if (index == 15)
        {
            volume = 0.4f;
        }
        else if (index == ROULETTE_DEME_MAX || index == 18 || index == 11)
        {
            volume = 0.5f;
        }
        else if (index == 21 || asset_name.Equals("se_pacman_move") || asset_name.Equals("se_pacman_powerupmove"))  // 妨害マスの効果ＳＥは小さく
        {
            volume = 0.15f;
        }
        else if (index == 47)
        {
            volume = 0.8f;
        }

        // Each index is a channel in m_SoundResult. A sound still registered there is stopped
        // before the new one starts, and -1 marks the slot empty until the play callback stores
        // the new id.
        if (m_SoundResult[index] != -1)
        {
            cSystem.AudioMgr.Stop(m_SoundResult[index]);
        }

        m_SoundResult[index] = -1;
        GameObject game_object = new GameObject("Sound");
        cPlaySound play_sound = game_object.AddComponent<cPlaySound>();

        play_sound.AssetBundleName = asset_bundle_name;
        play_sound.SoundName = asset_name;
        play_sound.RegisterPitch = 1.0f;
        play_sound.IsRegisterLoop = loop;
        play_sound.IsFinishedDestroy = true;
        play_sound.RegisterVolume = volume;
        play_sound.Delay = 0.0f;

        // The delegate captures index, so the id lands in the slot this sound was started for.
        play_sound.AddPlayEvent(delegate (int id)
        {
            m_SoundResult[index] = id;
        });
        play_sound.Play();
    }
    /*
    * ゲームメインのボイスを再生する
    */
    private void PlayGameMainVoice(string asset_bundle_name, string asset_name, bool loop, int index)
    {
        float volume = 0.3f;

        // During the tutorial, voices play at 0.3 except for the six named assets. Those six, like
        // every voice outside the tutorial, play at 0.5.
        if (m_TutorialController && IsPlayingTutorial() && asset_name != "voice_1486" && asset_name != "voice_1502" && asset_name != "voice_1503" 
            && asset_name != "voice_3028" && asset_name != "voice_3044" && asset_name != "voice_3045")
        {
            volume = 0.3f;
        }
        else
        {
            volume = 0.5f;
        }

        // Shares m_SoundResult slots with PlayGameMainSe, so a voice and an effect on the same
        // index stop each other.
        if (m_SoundResult[index] != -1)
        {
            cSystem.AudioMgr.Stop(m_SoundResult[index]);
        }

        m_SoundResult[index] = -1;
        GameObject game_object = new GameObject("Sound_Voice");
        cPlaySound play_sound = game_object.AddComponent<cPlaySound>();

        play_sound.AssetBundleName = asset_bundle_name;
        play_sound.SoundName = asset_name;
        play_sound.RegisterPitch = 1.0f;
        play_sound.IsRegisterLoop = loop;
        play_sound.IsFinishedDestroy = true;
        play_sound.RegisterVolume = volume;
        play_sound.Delay = 0.0f;

        play_sound.AddPlayEvent(delegate (int id)
        {
            m_SoundResult[index] = id;
        });
        play_sound.Play();
    }

    /*
	 * 上記selectの決定音を鳴らす（プレハブ失念中）
	 */
    void PlayOkSe()
    {
        // Does nothing when no prefab is assigned. Otherwise it instantiates a copy and plays that
        // copy's AudioSource through the audio manager with no delay.
        if (m_OkSE == null)
        {
            return;
        }

        GameObject game_object = Instantiate(m_OkSE);
        AudioSource source = game_object.GetComponent<AudioSource>();

        cSystem.AudioMgr.Play(source, 0.0f);
    }

    /*
	 * 上記selectのキャンセル音を鳴らす（プレハブ失念中）
	 */
    void PlayNgSe()
    {
        // Works like PlayOkSe, but uses the m_NgSE prefab.
        if (m_NgSE == null)
        {
            return;
        }

        GameObject game_object = Instantiate(m_NgSE);
        AudioSource source = game_object.GetComponent<AudioSource>();

        cSystem.AudioMgr.Play(source, 0.0f);
    }

    void PlayArrowSe()
    {
        // Slot 47 gets volume 0.8 in PlayGameMainSe, and a new arrow sound stops the previous one
        // still in that slot.
        PlayGameMainSe("scene/s_l_init", "se_arrow", false, 47);
    }

    /*
     *  BGMをフェードする
     */
    public void FadeBGM(float time, float volume)
    {
        cSystem.AudioMgr.FadeBGM(time, volume);
    }

    /*
     *  BGMをフェードする(デリゲート用)
     */
    void delayBGM()
    {
        // Fades the BGM back to full volume over half a second.
        cSystem.AudioMgr.FadeBGM(0.5f, 1.0f);
    }

    /*
     *  BGMをフェードする为に待つ
     */
    public void DelayFadeBGM(float delay)
    {
        // Invoke finds the method by its name string, so renaming delayBGM breaks the delayed fade
        // without any compile error.
        Invoke("delayBGM", delay);
    }

    /*
    * ボイスカウンタ更新
    */
    void VoiceUpdate()
    {
        // Counts down once per call, and the pending voice plays on the call that reaches zero
        // unless it is Voice_None. Example: a counter of 3 plays on the third call, and a counter
        // of 0 does nothing.
        if (m_changeVoice_counter > 0)
        {
            m_changeVoice_counter--;

            if (m_changeVoice_counter == 0)
            {
                if (m_changeVoice_ID != eVoiceType.Voice_None)
                    PlayVoiceSe(m_changeVoice_ID, 0);
            }
        }
    }
    #endregion
}
