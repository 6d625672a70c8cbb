/*
 * Places event pickups on map stations for the main game scene and runs the event production step,
 * including its multiplayer hand-off. The pickups are passenger presents, mission targets, PACMAN
 * bait and fruit, and tag-match or coin-attack coins. Each Set* method reads rarity weights,
 * chooses free stations and writes station id → rank into m_DroppedPresent. When Photon is in use
 * it broadcasts the whole dictionary, then calls a follow-up method and sets m_MultiInitFlag true.
 * OnPACMANEnd and OnComCatchEnd turn every entry whose m_StationInfo slot has no Coin yet into a
 * GameObject stored there. OnEventProduction either generates coins on this client or hands off to
 * Action_SyncEventProduction, which tracks progress in m_MultiComCatchWaiting (0, 1 or 2).
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///
/// メインゲームシーン
/// 
public partial class cSceneMaingame : cScene
{

    #region Com見つけたよ

    /// 
    /// パックマンアイテム生成
    /// 
    public void OnPACMANEnd()
    {
        // Makes the fruit mascot message appear at most once per call, however many new items this
        // call builds.
        bool flag = false;
        // Only stations whose Coin slot is still empty get an object, so a repeat call builds just
        // the entries added since the last one and leaves existing objects alone.
        foreach (int id in m_DroppedPresent.Keys)
        {
            int vid = id;

            // The holder is placed at the station's Normal transform, falling back to SuperExpress
            // when Normal is null.
            Transform trans = m_StationInfo[vid].Normal;
            if (trans == null) trans = m_StationInfo[vid].SuperExpress;

            if(m_StationInfo[vid].Coin == null)
            {
                if (!flag)
                {
                    // SetPACMAN sets m_MultiInitFlag only after it has called this method, so the
                    // message depends on an earlier placement having already finished.
                    if(m_MultiInitFlag == true)
                    {
                        SetMascotMsg(0, "どこかの駅に\nフルーツが出現しました", 0, 1);
                        flag = true;
                    }

                }

                GameObject obj = new GameObject();
                string texname = string.Empty;

                // Rank selects the prefab. Ranks 0–4 are fruits drawn by weight in SetPACMAN, 5 is
                // bait laid along routes at init, and 6 is power bait picked from those. Any other
                // rank logs a warning and leaves texname empty, but the holder is still created,
                // placed and recorded.
                switch (m_DroppedPresent[id])
                {
                    case 0: texname = "p_cherry"; break;
                    case 1: texname = "p_strawberry"; break;
                    case 2: texname = "p_orange"; break;
                    case 3: texname = "p_apple"; break;
                    case 4: texname = "p_melon"; break;
                    case 5: texname = "pacman_esa"; break;
                    case 6: texname = "pacman_power"; break;
                    default:
                        Debug.LogWarning("テクスチャが存在しない進行数が選択されました。");
                        break;
                }

                float tapesize = 0.0f;

                // Items sit at height 0.2 while m_PACMANChangePlayer is 0 or more, otherwise at 0.
                if(m_PACMANChangePlayer >= 0)
                {
                    tapesize = 0.2f;
                }

                // The pooled prefab is copied with Instantiate rather than reused, so each station
                // gets its own instance under its own holder.
                GameObject clone_obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", texname);

                if (clone_obj != null)
                {
                    var insobj = Instantiate(clone_obj);
                    insobj.SafeSetParent(obj);
                    insobj.SafeSetActivate(true, false);
                    // Lifts the visual child 0.1 above its holder.
                    insobj.SetLocalPositionY(0.1f);
                }
               
                // The world position must be set before SetLocalPositionY. The holder has no
                // parent, so its local Y is its world Y, and tapesize then replaces the station's
                // height. Reversing the two steps would discard tapesize.
                obj.transform.position = trans.position;
                obj.name = "PACMANITEM_" + vid.ToString();
                obj.SetLocalPositionY(tapesize);

                // Filling Coin marks the station as built, so later calls skip it.
                m_StationInfo[vid].Coin = obj;
            }
        }
    }

    /// 
    /// プレゼントボックスドロップ位置登録
    /// 
    public void OnComCatchEnd()
    {
        // With the escape event active, the box effect is removed before anything else.
        if (EventEscape && m_Pbox_effect != null)
        {
            Destroy(m_Pbox_effect);
        }

        // Passenger placement is finished by OnPassengerEnd. The mission event returns here, so
        // mission entries never get box or coin objects from this method.
        if (EventPassenger) OnPassengerEnd();
        if (EventMission)
            return;

        foreach (int id in m_DroppedPresent.Keys)
        {
            int vid = id;
            Transform trans = m_StationInfo[vid].Normal;
            if (trans == null) trans = m_StationInfo[vid].SuperExpress;

            if (m_StationInfo[vid].Coin == null)
            {
                GameObject obj = new GameObject();
                string texname = string.Empty;
                // Tag-match and coin-attack use ranks 0–2 for the three coin prefabs, and every
                // other event uses them for the three box prefabs. An unknown rank logs a warning
                // and still records an empty holder.
                if (EventTagmatch || isCoinAtack)
                {
                    switch (m_DroppedPresent[id])
                    {
                        case 0: texname = "coin_S_loop"; break;
                        case 1: texname = "coin_M_loop"; break;
                        case 2: texname = "coin_L_loop"; break;
                        default:
                            Debug.LogWarning("テクスチャが存在しない進行数が選択されました。");
                            break;
                    }
                }
                else
                {
                    switch (m_DroppedPresent[id])
                    {
                        case 0: texname = "Pbox_R"; break;
                        case 1: texname = "Pbox_S"; break;
                        case 2: texname = "Pbox_G"; break;
                        default:
                            Debug.LogWarning("テクスチャが存在しない進行数が選択されました。");
                            break;
                    }
                }

                GameObject clone_obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", texname);

                if (clone_obj != null)
                {
                    var insobj = Instantiate(clone_obj);
                    insobj.SafeSetParent(obj);
                    insobj.SafeSetActivate(true, false);
                }
                // Unlike PACMAN items, no height override is applied, so the holder keeps the
                // station's Y.
                obj.transform.position = trans.position;
                obj.name = "Present_" + vid.ToString();

                m_StationInfo[vid].Coin = obj;
            }
        }
    }

    #endregion

    #region パッセンジャーイベント

    /// 
    /// パッセンジャーイベント配置
    /// 
    public void SetPassenger(bool init_flag = false)
    {
        Dictionary<int, cServerConnectManager.cStationData> dicStationMst = cSystem.DatabaseMgr.GetStationDic();

        int myid = cSystem.CharacterMgr.pMyIndex;

        // Default weights for ranks 0–2 come from master data. int.Parse throws if a value is not
        // an integer.
        int[] rareR_Area = new int[]
            {
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_1").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_2").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_3").value),
            };

        // Session rarity rows override the defaults. Rarity 1–3 maps to index 0–2, other rarities
        // are ignored, and a null result keeps the master values.
        var event_ter = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
        if (event_ter != null)
        {
            for (int i = 0; i < event_ter.Length; i++)
            {
                if (event_ter[i].rarity >= 1 && event_ter[i].rarity <= 3)
                {
                    rareR_Area[event_ter[i].rarity - 1] = event_ter[i].probability;
                }
            }
        }

        int rank = 0;
        int Random = 0;

        // サウンド再生
        PlayGameMainSe("scene/s_l_init", "se_present_drop", false, 35);

        int create_present_count = 0;
        int add_create_present_count = 0;
        // Adds up a bonus from the local player's train cards that have an event special entry.
        // Each value is parsed as a float and truncated, so "2.7" adds 2, and an unparsable value
        // adds 0.
        for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo[myid].TrainCard.Length; i++)
        {
            cServerConnectManager.cTrainCardData info = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[myid].TrainCard[i]);
            if (info != null)
            {
                cServerConnectManager.cEventSpecialCards EveSpeCard = cSystem.DatabaseMgr.EventSpecialCards(info.card_id);
                if (EveSpeCard != null)
                {
                    float count = 0.0f;
                    float.TryParse(EveSpeCard.value, out count);
                    add_create_present_count += (int)count;
                }
            }
        }

        // TryParse writes 0 when it fails, so an unparsable value and a configured 0 both fall
        // back to 5. The card bonus is added only to the non-init count.
        if (init_flag)
        {
            int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PASSENGER_START_NUM").value, out create_present_count);
            if (create_present_count == 0)
            {
                create_present_count = 5;
            }
        }
        else
        {
            int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PASSENGER_ADD_NUM").value, out create_present_count);
            if (create_present_count == 0)
            {
                create_present_count = 5;
            }
            create_present_count += add_create_present_count;
        }

        // Each pass adds one new key, because chosen stations must not already be in
        // m_DroppedPresent.
        for (int i = 0; i < create_present_count; i++)
        {
            int stationID = 0;

            // First pass: take the first station in GetStationDataArea order that is not a
            // destination or the start, passes CheckExcludeRoutes for its routes, is not already
            // dropped and has no player standing on it.
            var tmp_check_route_list = GetStationDataArea();
            for (int j = 0; j < tmp_check_route_list.Count; j++)
            {
                var param = tmp_check_route_list.ElementAt(j).Value;
                if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                    continue;

                bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                if (m_DroppedPresent.ContainsKey(param.id))
                    continue;

                for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                    {
                        vanish_check = false;
                        break;
                    }
                }

                if (vanish_check == false)
                    continue;

                stationID = param.id;
                break;
            }

            // A station id of 0 means the area pass found nothing. The fallback then draws random
            // stations from the full station dictionary and repeats the same tests until one
            // passes.
            if (stationID == 0)
            {
                while (true)
                {
                    var param = dicStationMst.ElementAt(UnityEngine.Random.Range(0, dicStationMst.Count)).Value;
                    if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                        continue;

                    bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                    if (m_DroppedPresent.ContainsKey(param.id))
                        continue;

                    for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                    {
                        if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                        {
                            vanish_check = false;
                            break;
                        }
                    }

                    if (vanish_check == false)
                        continue;

                    stationID = param.id;
                    break;
                }
            }

            rank = 0;

            // When the operating player's boost is 2, 3 or 14, every box in this call gets rank 2
            // without a draw.
            int nowboost = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost;
            if (nowboost == 2 || nowboost == 3 || nowboost == 14) // レア度陣形 60秒間SR出現位置
            {
                rank = 2;
            }
            else
            {
                // Weighted draw. With weights [70,25,5], Range(0,100) may return 80: 80−70=10
                // keeps going, 10−25=−15 stops at rank 1. If all weights are 0, the value never
                // goes negative and rank stays 0.
                Random = UnityEngine.Random.Range(0, rareR_Area.Sum());
                for (int j = 0; j < rareR_Area.Length; j++)
                {
                    Random -= rareR_Area[j];
                    if (Random < 0)
                    {
                        rank = j;
                        break;
                    }
                }
            }

            // The indexer assigns the rank, so a key already present would simply be overwritten;
            // the checks above keep keys new.
            m_DroppedPresent[stationID] = rank;
        }

        // Keys and Values of one dictionary enumerate in matching order, so Keys[i] pairs with
        // Values[i]. The whole dictionary is sent, including entries from earlier placements.
        // Slots 0 and 3 are fixed at 0 and slot 4 carries m_CatchComId.
        if (m_IsUsePhoton)
        {
            SetErrorLog("RPC_GameSyncComCatch Send", false);

            int[] Keys = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Keys.CopyTo(Keys, 0);

            int[] Values = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Values.CopyTo(Values, 0);

            object[] contents = new object[5];
            contents[0] = 0;
            contents[1] = Keys;
            contents[2] = Values;
            contents[3] = 0;
            contents[4] = m_CatchComId;

            m_PhotonView.RPC("RPC_GameSyncComCatch", PhotonTargets.Others, contents);
        }

        OnPassengerEnd();

        // The flag is set after the follow-up call, which OnPACMANEnd relies on for its message.
        m_MultiInitFlag = true;
    }

    #endregion

    #region ミッションイベント

    /// 
    /// ミッションイベント
    /// 
    public void SetMissionEventChara(int boost_rate = 1)
    {
        Dictionary<int, cServerConnectManager.cStationData> dicStationMst = cSystem.DatabaseMgr.GetStationDic();

        int myid = cSystem.CharacterMgr.pMyIndex;

        // The mission event uses the same default weights and session overrides as the passenger
        // event.
        int[] rareR_Area = new int[]
            {
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_1").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_2").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_3").value),
            };

        var event_ter = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
        if (event_ter != null)
        {
            for (int i = 0; i < event_ter.Length; i++)
            {
                if (event_ter[i].rarity >= 1 && event_ter[i].rarity <= 3)
                {
                    rareR_Area[event_ter[i].rarity - 1] = event_ter[i].probability;
                }
            }
        }

        int rank = 0;
        int Random = 0;

        // Places MAP_ALL_SIZE_Y_MAX × boost_rate targets, so the default boost_rate of 1 gives
        // MAP_ALL_SIZE_Y_MAX. There is no sound and no boost override of rank.
        for (int j = 0; j < MAP_ALL_SIZE_Y_MAX * boost_rate; j++)
        {
            int stationID = 0;

            var tmp_check_route_list = GetStationDataArea();
            for (int i = 0; i < tmp_check_route_list.Count; i++)
            {
                var param = tmp_check_route_list.ElementAt(i).Value;
                if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                    continue;

                bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                if (m_DroppedPresent.ContainsKey(param.id))
                    continue;

                for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                    {
                        vanish_check = false;
                        break;
                    }
                }

                if (vanish_check == false)
                    continue;

                stationID = param.id;
                break;
            }

            if (stationID == 0)
            {
                while (true)
                {
                    var param = dicStationMst.ElementAt(UnityEngine.Random.Range(0, dicStationMst.Count)).Value;
                    if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                        continue;

                    bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                    if (m_DroppedPresent.ContainsKey(param.id))
                        continue;

                    for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
                    {
                        if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation == param.id)
                        {
                            vanish_check = false;
                            break;
                        }
                    }

                    if (vanish_check == false)
                        continue;

                    stationID = param.id;
                    break;
                }
            }

            rank = 0;

            // Same weighted draw over ranks 0–2 as in SetPassenger.
            Random = UnityEngine.Random.Range(0, rareR_Area.Sum());
            for (int i = 0; i < rareR_Area.Length; i++)
            {
                Random -= rareR_Area[i];
                if (Random < 0)
                {
                    rank = i;
                    break;
                }
            }

            m_DroppedPresent[stationID] = rank;

        }

        if (m_IsUsePhoton)
        {
            SetErrorLog("RPC_GameSyncComCatch Send", false);

            int[] Keys = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Keys.CopyTo(Keys, 0);

            int[] Values = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Values.CopyTo(Values, 0);

            object[] contents = new object[5];
            contents[0] = 0;
            contents[1] = Keys;
            contents[2] = Values;
            contents[3] = 0;
            contents[4] = m_CatchComId;

            m_PhotonView.RPC("RPC_GameSyncComCatch", PhotonTargets.Others, contents);
        }

        // OnMissionEventEnd finishes the placement; OnComCatchEnd skips mission entries.
        OnMissionEventEnd();

        m_MultiInitFlag = true;
    }

    #endregion

    #region パックマン

    /// 
    /// PACMANイベント開始
    /// 
    public void SetPACMAN(bool init_flag = false)
    {
        Dictionary<int, cServerConnectManager.cStationData> dicStationMst = cSystem.DatabaseMgr.GetStationDic();

        int myid = cSystem.CharacterMgr.pMyIndex;

        // Fruit weights for ranks 0–4 total 1000. A draw of 820 runs 820−500=320, 320−300=20,
        // 20−150<0, giving rank 2. Session rarities 1–5 override these.
        int[] rareR_Area = new int[5]
        {
            500,
            300,
            150,
            40,
            10
        };

        var event_ter = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
        if (event_ter != null)
        {
            for (int i = 0; i < event_ter.Length; i++)
            {
                if (event_ter[i].rarity >= 1 && event_ter[i].rarity <= 5)
                {
                    rareR_Area[event_ter[i].rarity - 1] = event_ter[i].probability;
                }
            }
        }

        int rank = 0;
        int Random = 0;

        // サウンド再生
        PlayGameMainSe("scene/s_l_init", "se_present_drop", false, 35);

        // Per-player bait counts are scaled by m_PlayerCount, and power bait is taken out of the
        // normal count. For example, 30 and 2 with two players give 60 and 4, leaving bait_num 56.
        var bait_num_data = cSystem.DatabaseMgr.GetEventBaits(VELDANIA.SessionID);
        int pac_bait_num = bait_num_data.bait_num;
        int pac_power_bait_num = bait_num_data.power_bait_num;

        int pac_count = 1;
        int bait_num = pac_bait_num * m_PlayerCount;
        int power_bait_num = pac_power_bait_num * m_PlayerCount;
        bait_num -= power_bait_num;

        // break_points is read at index m_PlayerCount − 1 below, so it needs at least
        // m_PlayerCount values.
        int[] break_points = SplitStation(bait_num_data.bait_route);

        for (int i = 0; i < m_PlayerCount; i++)
        {
            // Each player using boost 15 adds that boost item's value, truncated, to the power
            // bait count.
            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == 15)
            {
                var boost_data = cSystem.DatabaseMgr.GetScoreBoostItem(15);
                float power_buf_count = 0;
                float.TryParse(boost_data.value, out power_buf_count);
                power_bait_num += (int)power_buf_count;
            }
        }

        // Outside init the counts are reset so that exactly one random fruit is placed per call.
        if (init_flag)
        {
            pac_count = 0;
        }
        else
        {
            pac_count = 1;
            bait_num = 0;
            power_bait_num = 0;
        }

        // Init lays bait on whole routes instead of using the per-count loop; bait_num is not read
        // in this branch.
        if (init_flag)
        {
            var Routes_dic = cSystem.DatabaseMgr.GetRouteDict();
            int count = 0;
            int[] except_Routes = SplitStation(cSystem.DatabaseMgr.GetMstCommons("EXCLUDE_ROUTES").value);
            List<int> use_routes = new List<int>();
            int[] remove_karana_route = new int[23]
                {
                    1,2,15,18,22,25,31,36,56,61,63,64,65,78,80,81,83,110,111,112,113,114,115
                };
            // Candidate route ids run from 1 to the route count. Ids in the fixed list or in
            // EXCLUDE_ROUTES are skipped.
            for (int i = 1; i < (Routes_dic.Count + 1); i++)
            {
                if (System.Array.IndexOf(remove_karana_route, i) >= 0)
                    continue;

                if (System.Array.IndexOf(except_Routes, i) >= 0)
                    continue;
                
                use_routes.Add(i);
            }

            int[] use_routes_array = use_routes.ToArray();

            // Shuffles the candidate routes by ordering them on a fresh Guid for each element.
            int[] random_use_routes = use_routes_array.OrderBy(i => System.Guid.NewGuid()).ToArray();
            // Takes as many shuffled routes as break_points gives for this player count; with
            // three players that is the third value. It reads random_use_routes by index, so the
            // value must not exceed the number of candidates.
            for (int i = 0; i < break_points[m_PlayerCount - 1]; i++)
            {
                var route_data = cSystem.DatabaseMgr.GetRouteInfo(random_use_routes[i]);
                if (route_data != null)
                {
                    int[] station_ids = route_data.Stop_station_ids();
                    for (int j = 0; j < station_ids.Length; j++)
                    {
                        // A station shared by several routes is kept once. Entries already in the
                        // dictionary keep their rank; new stops get bait rank 5.
                        if (m_DroppedPresent.ContainsKey(station_ids[j]))
                            continue;

                        rank = 5;
                        m_DroppedPresent[station_ids[j]] = rank;
                    }
                }
            }

            // Spreads power bait evenly. With 40 entries and 4 power baits, split_point is 10. The
            // first match at index 1 resets the counter to 0 and adds 10, and later matches fall
            // at 10, 20 and 30, giving four targets. Fractions are truncated: 7.5 gives indices 1,
            // 7, 15, 22 and 30.
            float split_point = (float)m_DroppedPresent.Count / (float)power_bait_num;
            float split_point_count = 1.0f;
            if(split_point < 0)
            {
                split_point = 1.0f;
            }

            count = 0;
            // Targets are collected first and changed afterwards, because changing the dictionary
            // while enumerating its Keys can invalidate the enumerator.
            List<int> changeTargetList = new List<int>();

            foreach (int station_id in m_DroppedPresent.Keys)
            {
                if(count == (int)split_point_count)
                {
                    if(count == 1)
                    {
                        split_point_count = 0.0f;
                    }
                    split_point_count += split_point;
                    changeTargetList.Add(station_id);
                }
                count++;
            }

            for(int i = 0; i < changeTargetList.Count; i++)
            {
                m_DroppedPresent[changeTargetList[i]] = 6;
            }
        }
        else
        {
            // The non-init fruit uses only the random station search, with no area pass.
            for (int i = 0; i < pac_count + bait_num + power_bait_num; i++)
            {
                int stationID = 0;

                while (true)
                {
                    var param = dicStationMst.ElementAt(UnityEngine.Random.Range(0, dicStationMst.Count)).Value;
                    if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                        continue;

                    bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                    if (m_DroppedPresent.ContainsKey(param.id))
                        continue;

                    for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                    {
                        if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                        {
                            vanish_check = false;
                            break;
                        }
                    }

                    if (vanish_check == false)
                        continue;

                    stationID = param.id;
                    break;
                }

                rank = 0;

                Random = UnityEngine.Random.Range(0, rareR_Area.Sum());
                for (int j = 0; j < rareR_Area.Length; j++)
                {
                    Random -= rareR_Area[j];
                    if (Random < 0)
                    {
                        rank = j;
                        break;
                    }
                }

                m_DroppedPresent[stationID] = rank;
            }
        }

        // Sends the same five-slot payload as the other placement methods.
        if (m_IsUsePhoton)
        {
            SetErrorLog("RPC_GameSyncComCatch Send", false);

            int[] Keys = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Keys.CopyTo(Keys, 0);

            int[] Values = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Values.CopyTo(Values, 0);

            object[] contents = new object[5];
            contents[0] = 0;
            contents[1] = Keys;
            contents[2] = Values;
            contents[3] = 0;
            contents[4] = m_CatchComId;

            m_PhotonView.RPC("RPC_GameSyncComCatch", PhotonTargets.Others, contents);
        }

        // ミニマップに表示する為呼ぶ
        OnPACMANEnd();

        // Set after OnPACMANEnd, so the first init placement builds its items without the mascot
        // message unless the flag was already true.
        m_MultiInitFlag = true;
    }

    #endregion

    #region タグマッチコインイベント

    /// 
    /// コインタグマッチイベント開始
    /// 
    public void SetTagmatch(bool init_flag = false)
    {
        Dictionary<int, cServerConnectManager.cStationData> dicStationMst = cSystem.DatabaseMgr.GetStationDic();

        int myid = cSystem.CharacterMgr.pMyIndex;

        int[] rareR_Area = new int[]
            {
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_1").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_2").value),
                int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_3").value),
            };

        // コインアタックイベントの場合
        if (isCoinAtack)
        {

            // Coin attack reads rarity weights from the challenge's level and number instead of
            // the event session. Rarities outside 1–3 are ignored.
            var event_ter2 = cSystem.DatabaseMgr.GetTargetItemRarities(cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);

            for (int i = 0; i < event_ter2.Length; i++)
            {
                int rarity = event_ter2[i].rarity;
                if (rarity >= 1 && rarity <= 3)
                {
                    rareR_Area[rarity - 1] = event_ter2[i].probability;
                }
            }
        }
        else
        {
            var event_ter = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
            if (event_ter != null)
            {
                for (int i = 0; i < event_ter.Length; i++)
                {
                    if (event_ter[i].rarity >= 1 && event_ter[i].rarity <= 3)
                    {
                        rareR_Area[event_ter[i].rarity - 1] = event_ter[i].probability;
                    }
                }
            }
        }

        int rank = 0;
        int Random = 0;

        // サウンド再生
        PlayGameMainSe("scene/s_l_init", "se_present_drop", false, 35);

        // 位置決めCSV化
        int count = LOOP_LINE_NO;
        // TryParse writes 0 on failure, so LOOP_LINE_NO never survives this line.
        int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_TAG_COIN_START_NUM").value, out count);

        int tmp_count = count;

        // In coin attack, init uses the challenge's start_item_num, and later rounds use the first
        // value of mission_rule_option.
        if (isCoinAtack)
        {
            var param = cSystem.DatabaseMgr.GetChallengeInfo(cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);
            if (init_flag)
            {
                tmp_count = param.start_item_num;
            }
            else
            {
                var break_points = SplitStation(param.mission_rule_option);
                tmp_count = break_points[0];
            }
        }
        else
        {
            // Boost 19 values are summed over all players, not multiplied.
            float boost_parameter = 0.0f;

            var boost_data = cSystem.DatabaseMgr.GetScoreBoostItem(19);
            float boost_buf = 0;
            float.TryParse(boost_data.value, out boost_buf);

            for (int i = 0; i < m_PlayerCount; i++)
            {
                if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == 19)
                {
                    boost_parameter += boost_buf;
                }
            }

            // At init the sum is raised to at least 1 before scaling. A start count of 20 with two
            // players at 1.5 gives 3.0, so 60 coins; one player at 0.5 is raised to 1, so 20
            // coins.
            if (init_flag)
            {
                if(boost_parameter < 1.0f)
                {
                    boost_parameter = 1.0f;
                }

                tmp_count = (int)(tmp_count * boost_parameter);
            }
            else
            {
                // Later rounds replace the count with EVENT_TAG_COIN_RUSH_NUM; the 100 is
                // overwritten by TryParse in every case.
                int coinNum = 100;
                int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_TAG_COIN_RUSH_NUM").value, out coinNum);
                tmp_count = coinNum;
            }
        }

        bool isPickupStart = false;

        // Computer players are skipped, so only a human player's boost 16 forces every coin in
        // this call to rank 2.
        for (int i = 0; i < m_PlayerCount; i++)
        {
            if (cSystem.CharacterMgr.PlayerType(i) == cPlayer.eCharaType.Com)
                continue;

            if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == 16)
            {
                isPickupStart = true;
            }
        }

        // Station choice follows the same two-pass search as the other events.
        for (int i = 0; i < tmp_count; i++)
        {
            int stationID = 0;
            var tmp_check_route_list = GetStationDataArea();
            for (int j = 0; j < tmp_check_route_list.Count; j++)
            {
                var param = tmp_check_route_list.ElementAt(j).Value;
                if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                    continue;

                bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                if (m_DroppedPresent.ContainsKey(param.id))
                    continue;

                for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                    {
                        vanish_check = false;
                        break;
                    }
                }

                if (vanish_check == false)
                    continue;

                stationID = param.id;
                break;
            }

            if (stationID == 0)
            {
                while (true)
                {
                    var param = dicStationMst.ElementAt(UnityEngine.Random.Range(0, dicStationMst.Count)).Value;
                    if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(param.id) || cSystem.PrefMgr.GameData.QuestInfo.StartStation == param.id)
                        continue;

                    bool vanish_check = CheckExcludeRoutes(param.Routes_ids());

                    if (m_DroppedPresent.ContainsKey(param.id))
                        continue;

                    for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; k++)
                    {
                        if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == param.id)
                        {
                            vanish_check = false;
                            break;
                        }
                    }

                    if (vanish_check == false)
                        continue;

                    stationID = param.id;
                    break;
                }
            }

            rank = 0;

            if (isPickupStart)
            {
                rank = 2;
            }
            else
            {
                Random = UnityEngine.Random.Range(0, rareR_Area.Sum());
                for (int j = 0; j < rareR_Area.Length; j++)
                {
                    Random -= rareR_Area[j];
                    if (Random < 0)
                    {
                        rank = j;
                        break;
                    }
                }
            }

            m_DroppedPresent[stationID] = rank;
        }

        if (m_IsUsePhoton)
        {
            SetErrorLog("RPC_GameSyncComCatch Send", false);

            int[] Keys = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Keys.CopyTo(Keys, 0);

            int[] Values = new int[m_DroppedPresent.Count];
            m_DroppedPresent.Values.CopyTo(Values, 0);

            object[] contents = new object[5];
            contents[0] = 0;
            contents[1] = Keys;
            contents[2] = Values;
            contents[3] = 0;
            contents[4] = m_CatchComId;

            m_PhotonView.RPC("RPC_GameSyncComCatch", PhotonTargets.Others, contents);
        }

        // OnComCatchEnd builds coin objects for the new entries.
        OnComCatchEnd();

        m_MultiInitFlag = true;
    }

    #endregion

    /// 
    /// イベント生成制御
    /// 
    public void OnEventProduction()
    {
        // && binds tighter than ||. This branch runs when this client operates the current player,
        // when it is master and the operating player is a computer, or when Photon is off.
        if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex || PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton)
        {
            // プレゼントボックス設置制御
            if (EventTagmatch || isCoinAtack)
            {
                // Generates the coins here, then moves the FSM on and starts the coin-fall effect.
                SetTagmatch(false);

                TransitionFSM("TRANSITION");

                GameObject coin_full_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_fall);
                if (coin_full_obj != null && !coin_full_obj.GetActive())
                {
                    coin_full_obj.SafeSetActivate(true, false);
                }

                // Speed is reset to 1 every time, whether or not the effect was just activated.
                UnityEngine.Animator anim = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_fall).GetComponent<UnityEngine.Animator>();
                anim.speed = 1.0f;
            }
            // 2 records that this client has done its own generation.
            m_MultiComCatchWaiting = 2;
        }
        else
        {
            // Other clients switch the FSM and hand later frames to the sync action.
            TransitionFSM("SWITCH_1");
            m_Action = Action_SyncEventProduction;

            // Only 0 moves to 1; a value already at 1 or 2 is kept.
            if (m_MultiComCatchWaiting == 0)
                m_MultiComCatchWaiting = 1;
        }
    }

    /// 
    /// 同期処理
    /// 
    bool Action_SyncEventProduction()
    {
        // While waiting at 1, the master generates coins for a computer player's turn and moves to
        // 2. This branch always returns false.
        if (m_MultiComCatchWaiting == 1)
        {
            if (PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton)
            {
                if (m_IsUsePhoton)
                {
                    // プレゼントボックス設置制御
                    if (EventTagmatch || isCoinAtack)
                    {
                        SetTagmatch(false);
                    }
                }

                m_MultiComCatchWaiting = 2;
            }
            return false;
        }

	    // When this client is not the sender, the coin-fall effect is switched on and its speed
	    // reset on every call.
	    if(!isMultiSender)
	    {
	        // プレゼントボックス設置制御
	        if (EventTagmatch || isCoinAtack)
	        {
	            GameObject coin_full_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_fall);
	            if (coin_full_obj != null && !coin_full_obj.GetActive())
	            {
	                coin_full_obj.SafeSetActivate(true, false);
	            }

	            UnityEngine.Animator anim = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_fall).GetComponent<UnityEngine.Animator>();
	            anim.speed = 1.0f;
	        }
	    }

        // Reaching the EventProductionSync state ends the wait. For coin events the FSM advances
        // and the waiting value returns to 0; the method returns true either way.
        if (_PlayMakerFSM.Fsm.ActiveStateName == "EventProductionSync")
        {
            // プレゼントボックス設置制御
            if (EventTagmatch || isCoinAtack)
            {
                TransitionFSM("TRANSITION");

                // マルチ同期待機の解除
                m_MultiComCatchWaiting = 0;
            }
            return true;
        }

        // A waiting value of 0 also counts as finished.
        if (m_MultiComCatchWaiting == 0)
        {
            return true;
        }

        // Any other state, including 2 before the FSM reaches EventProductionSync, keeps waiting.
        return false;
    }

    /// 
    /// イベント演出終了
    /// 
    public void OnEventProductionEnd()
    {
        // Coin events hide the card skill effect before the FSM moves on.
        if (EventTagmatch || isCoinAtack)
        {
            GameObject skill_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_card_skill);
            if (skill_obj != null)
            {
                skill_obj.SafeSetActivate(false, false);
            }
        }
        TransitionFSM("TRANSITION");
    }
}
