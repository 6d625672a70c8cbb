/*
 * Drives several main-game actions: a long-press label for the station nearest a pressed map
 * point, direction-button labels for the next station together with the next station and route
 * stored for the operating player, correction of station ids by numeric offsets and road-closure
 * lookups, and the end-of-game and sub-mission checks. SetNextStationText fills the button texts
 * and, when asked, calls SetNextStation to write NextStation and NextRoute into the operating
 * player's saved status. CheckStationIdCorrection reads m_RoadClosedStatus, keyed by strings built
 * from station, course and neighbouring station ids. CheckGameEnd decides from the mode, quest
 * rule, turn count and challenge data whether play ends, and records the outcome in
 * m_ChallengeResults. CheckSubmission writes one pass or fail flag per sub-condition into
 * m_SubmissionClear.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using ick;
using ExitGames.Client.Photon;
using veldania;

/// <summary>
/// メイン画面（ゲーム本編）でのユーザーアクションをハンドリングする
/// </summary>
public partial class cSceneMaingame : cScene

{
    //---------------------------------------------------------------
    public void DisActiveToDestinationMap_Large()
	{
		// Parameterless wrapper that forwards a false flag and ePanelType.Large to
		// ActivateToDestinationMap.
		ActivateToDestinationMap(false, ePanelType.Large);
	}
    
    //--------------------------------------------------------
    // 表示
    //--------------------------------------------------------
    /// <summary>
    /// 駅名長押しでパネル表示
    /// </summary>
    public void SetStationLongPressPanel(Vector2 pointer)
    {
        RaycastHit hit;
        // The pointer is a viewport coordinate (0 to 1 on each axis), which is why
        // ViewportPointToRay is used rather than ScreenPointToRay.
        Ray ray = cSystem.CameraMgr.pCameraMain.pCamera.ViewportPointToRay(pointer);
        // If the ray hits no collider, the method returns and no panel is shown.
        if (Physics.Raycast(ray, out hit))
        {
            Debug.Log("LongPress : " + hit.point);
            // Converts the world hit point to grid units by dividing by 0.375, with z negated so
            // that grid y grows as world z falls; for example a hit at (1.5, 0, -3.0) gives pos
            // (4, 8).
            Vector2 pos = new Vector2(hit.point.x / 0.375f, hit.point.z / -0.375f);

            // 周囲の駅をチェック
            int id = 0;
            // Scans the 3x3 block of cells around the rounded position. Adding 0.5 before the int
            // cast rounds non-negative coordinates to the nearest cell, so pos (4.3, 7.8) gives
            // centre (4, 8) and checks x 3..5 and y 7..9, column by column from (x-1, y-1). The
            // first cell whose GetNextLine value exceeds 100 wins.
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    id = (int)GetNextLine((int)(pos.x + 0.5f) + x, (int)(pos.y + 0.5f) + y);
                    if (id > 100)
                        break;
                }
                // The inner break leaves only the y loop, so the same test is needed here to leave
                // the x loop; without it later cells would overwrite the found id.
                if (id > 100)
                    break;
            }
            // If no cell gave a value above 100, id holds the last cell's value and nothing is
            // shown.
            if (id > 100)
            {
                // 次の駅を見つけたが、既表示の場合には何もしない
                for (int idx = 0; idx < m_DestinationList.Count; idx++)
                {
                    // A destination marker with the same id that is already active blocks the
                    // long-press label, so the station is not labelled twice.
                    if (id == m_DestinationList[idx].id)
                    {
                        if (m_DestinationList[idx].item.GetActive())
                        {
                            return;
                        }
                    }
                }

                // An unknown id leaves the panel unchanged.
                var station = cSystem.DatabaseMgr.GetStationInfo(id);
                if (station != null)
                {
                    m_StationLongpressText.text = station.station_name;
                    // Projects the station's grid position at height 0.3 back into viewport space,
                    // then scales by the canvas size to get a local position; for example vp (0.5,
                    // 0.25) on a 1280x720 canvas puts the panel at (640, 180).
                    var vp = cSystem.CameraMgr.pCameraMain.pCamera.WorldToViewportPoint(
                        VELDANIA.GridToWorld(station.Route_coordinate(), 0.3f));
                    var pos2 = new Vector2(vp.x * m_DestinationCanvas.sizeDelta.x, vp.y * m_DestinationCanvas.sizeDelta.y);
                    m_StationLongPressPanel.transform.SetLocalPosition(pos2.x, pos2.y, 0);

                    // Moving the panel to last sibling draws it above the other children of the
                    // same parent.
                    m_StationLongPressPanel.transform.SetAsLastSibling();
                    m_StationLongPressPanel.SetActive(true);
                }
            }
        }
    }
    // パネル非表示
    public void ClearStationLongPressPanel()
    {
        m_StationLongPressPanel.SetActive(false);
    }
    
    //------------------------------------------------
    // 次駅タグを押して表示
    //------------------------------------------------
    /// <summary>
    /// 次駅タグに現在駅名を表示（次駅の路線ベース）
    /// </summary>
    public void SetNextStationText(cServerConnectManager.cStationData station_master, int index, bool next_set, bool tokusyu = false)
    {

        // The null guard runs before any arrays are built, so a missing station leaves all button
        // texts as they were.
        if (station_master == null)
        {
            Debug.LogWarning("[SetNextStationText] 次の駅の情報がnullの為、進行方向の駅名をセット出来ませんでした。");
            return;
        }

        // aut holds the station-name texts and aus the route-name texts, both indexed by direction
        // 0..3 (up, down, left, right). An index outside 0..3 throws, and the route-name slot
        // passed on is index + 4.
        cMaingameUI.eUIType[] aut = new cMaingameUI.eUIType[] {
            cMaingameUI.eUIType.TrainMoveButtonUpText,
            cMaingameUI.eUIType.TrainMoveButtonDownText,
            cMaingameUI.eUIType.TrainMoveButtonLeftText,
            cMaingameUI.eUIType.TrainMoveButtonRightText
        };
        cMaingameUI.eUIType[] aus = new cMaingameUI.eUIType[] {
            cMaingameUI.eUIType.TrainMoveButtonUpText2,
            cMaingameUI.eUIType.TrainMoveButtonDownText2,
            cMaingameUI.eUIType.TrainMoveButtonLeftText2,
            cMaingameUI.eUIType.TrainMoveButtonRightText2
        };

        // Both branches below read route_ids[0] or its last element, so the station must have at
        // least one route.
        int[] route_ids = station_master.Routes_ids();
        int rid;
        // Special movement always uses the station's last route, which SetNextStation also stores
        // in the same case.
        if (tokusyu)
        {
            rid = route_ids[route_ids.Length-1];
        }
        else
        {
            // 現在路線が次駅に含まれていればそちらを選択し、含まれていなければ0に
            rid = route_ids[0];
            // Prefers the operating player's current route when this station has it, and otherwise
            // keeps the first route. For example, with route_ids {12, 30, 45}, NowRoute 30 gives
            // rid 30 and NowRoute 7 gives rid 12.
            for (int i = 0; i < route_ids.Length; i++)
            {
                if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute == route_ids[i])
                {
                    rid = route_ids[i];
                    break;
                }
            }
        }
        if (tokusyu)
        {
            // One-slot arrays show only the chosen route; nsi is left at 0 in this branch rather
            // than holding the station id.
            var nsts = new string[1];
            var nsrs = new string[1];
            int[] nsi = new int[1];
            var route_master = cSystem.DatabaseMgr.GetRouteInfo(rid);
            // If the route lookup fails, both name slots stay null but the update calls still run.
            if (route_master != null)
            {
                nsts[0] = station_master.station_name;
                nsrs[0] = route_master.route_name;
            }

            // 次駅名を路線ベースで更新
            pMaingameUI.UpdateNextStationNameDisp(nsts, nsi, route_ids, aut[index], index);		// 駅名
            // The name arrays and the unchanged route_ids array are passed together to both
            // updates.
            pMaingameUI.UpdateNextStationNameDisp(nsrs, nsi, route_ids, aus[index], index + 4);	// 路線名
        }
        else
        {
            // ------------------------------
            // デフォルトで次駅表示
            // ------------------------------
            var nsts = new string[route_ids.Length];
            // Slot 0 holds rid's route and the remaining slots follow in station order with rid
            // skipped; with {12, 30, 45} and rid 30 the order is 30, 12, 45. Every slot repeats
            // the same station name and id.
            var nsrs = new string[route_ids.Length];
            int[] nsi = new int[route_ids.Length];
            // If rid's route lookup fails, slot 0 stays empty while the other routes still fill
            // from slot 1.
            var route_master = cSystem.DatabaseMgr.GetRouteInfo(rid);
            if (route_master != null)
            {
                nsts[0] = station_master.station_name;
                nsrs[0] = route_master.route_name;
                nsi[0] = station_master.id;
            }


            // nexcnt starts at 1 because slot 0 is reserved for rid. Routes whose lookup fails are
            // skipped without taking a slot, so trailing slots stay null and 0.
            int nexcnt = 1;
            for (int f = 0; f < route_ids.Length; f++)
            {
                if (rid == route_ids[f])
                    continue;

                var ro_master = cSystem.DatabaseMgr.GetRouteInfo(route_ids[f]);
                if (ro_master != null)
                {
                    nsts[nexcnt] = station_master.station_name;
                    nsrs[nexcnt] = ro_master.route_name;
                    nsi[nexcnt] = station_master.id;
                    nexcnt++;
                }
            }

            // 次駅名を路線ベースで更新
            pMaingameUI.UpdateNextStationNameDisp(nsts, nsi, route_ids, aut[index], index);		// 駅名
            // route_ids keeps the station's original order while the name arrays put rid first.
            pMaingameUI.UpdateNextStationNameDisp(nsrs, nsi, route_ids, aus[index], index + 4);	// 路線名
        }
        // 路線ベースで『ターン外にポイント進行する可能性』のある"次の駅"を設定
        if (next_set)
        {
            // Only when next_set is true is the choice written to the player's status; otherwise
            // this call updates labels alone.
            SetNextStation(station_master.id, route_ids, index, tokusyu);
        }
    }

    /// <summary>
    /// 次駅の路線ベース設定
    /// </summary>
    public void SetNextStation(int station_id, int[] route_ids, int index, bool tokusyu=false)
    {
        // Writes go to the operating player's status, at slot index of NextStation and NextRoute.
        int idxOp = cSystem.CharacterMgr.OperatePlayerIndex;

        // ---------------------------------
        // 特殊移動
        // ---------------------------------
        if (tokusyu)
        {
            // Special movement stores the last route, matching the label chosen in
            // SetNextStationText.
            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextStation[index] = station_id;
            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextRoute[index] = route_ids[route_ids.Length - 1];
        }
        else
        {
            // ---------------------------------
            // 通常移動
            // ---------------------------------
            for (int i = 0; i < route_ids.Length; i++)
            {
                // 現在路線と一致する路線が列車停車駅に含まれている場合、現在路線ベースでの到着駅に
                if (cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NowRoute == route_ids[i])
                {
                    // The first priority is the player's current route when it is in route_ids;
                    // the method stores it and returns at once.
                    cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextStation[index] = station_id;
                    cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextRoute[index] = route_ids[i];
                    return;
                }
            }

            // As a fallback, the station's own route list is looked up and the first of its routes
            // that also appears in route_ids is chosen. The outer loop runs over the station's
            // routes, so their order decides: station routes {5, 9} against route_ids {9, 5} pick
            // 5.
            cServerConnectManager.cStationData station_master = cSystem.DatabaseMgr.GetStationInfo(station_id);

            if (station_master == null)
            {
                // A missing station is only logged, and control falls through to the default
                // assignment below.
                Debug.LogWarning("駅情報が見つかりません。 ID:"+station_id);
            }
            else
            {
                int[] now_route_ids = station_master.Routes_ids();

                // 現在走ってる路線と一致する路線に始点駅として駅情報登録
                for (int k = 0; k < now_route_ids.Length; k++)
                {
                    for (int t = 0; t < route_ids.Length; t++)
                    {
                        if (now_route_ids[k] == route_ids[t])
                        {
                            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextStation[index] = station_id;
                            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextRoute[index] = now_route_ids[k];
                            return;
                        }
                    }
                }  
            }
            // ------------------------------
            // 駅に最終設定
            // ------------------------------
            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextStation[index] = station_id;
            // Reached when no route matched or the station was not found; route_ids[0] is used, so
            // an empty array throws here.
            cSystem.PrefMgr.GameData.PlayerInfo[idxOp].Status.NextRoute[index] = route_ids[0];
        }
    }

    /// <summary>
    /// 駅IDを補正する（通行止めの場合は0）
    /// </summary>
    public int CheckStationIdCorrection(int idxPlayer, int station_id, int course, int flag = 0)
    {
		// The live player object supplies the train card and via-station arrays, and the saved
		// player info supplies NowStation.
		cPlayer player 	= cSystem.CharacterMgr.Player(idxPlayer);
		cPreferenceManager.cGameDataInfo.cPlayerInfo playerInfo 	= cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];

		// 高速走行モード
		int tmpNumber = station_id;

        // Flag 2 strips the 100000 offset regardless of any card. Otherwise the offset is stripped
        // only when the train card in use is S_Exp or lists S_Exp among its relay types. For
        // example, 100345 becomes 345, while 200345 lies outside the open range 100000..200000 and
        // is left alone.
        if(flag == 2 )
        {
		    if(tmpNumber > 100000 && tmpNumber < 200000)
		    {
			    tmpNumber -= 100000;
            }
		}
        else
        {
		    if(player.pUseTrainCard != null)
            {
				bool relaycheck = false;
				if(player.pUseTrainCard != null)
				{
					// The relay card types are turned into ints by SplitStation and searched for
					// the S_Exp value.
					int[] relayTypes = SplitStation(player.pUseTrainCard.relay_card_types);
					if(System.Array.IndexOf<int>(relayTypes, (int)TRAIN.CardType.S_Exp) >= 0)
						relaycheck = true;
				}

				if ( player.pUseTrainCard.card_type == (int)TRAIN.CardType.S_Exp ||  relaycheck)
				{
					if(tmpNumber > 100000 && tmpNumber < 200000)
					{
						tmpNumber -= 100000;
					}
				}
			}
		}

        // Any positive flag, including 2, strips the 200000 offset; flag 0 strips it only while a
        // train card is in use. For example, 200345 becomes 345 and 300345 becomes 100345, since
        // only one subtraction happens. An id of exactly 200000 is unchanged because the test is
        // strict.
        if(flag>0)
        {
            if(tmpNumber > 200000)
            {
                tmpNumber -= 200000;
            }
        }
        else
        {
	        if (player.pUseTrainCard != null)
	        {
                if(tmpNumber > 200000)
                {
                    tmpNumber -= 200000;
                }
            }
        }

		// Road-closure checks run only while m_RoadClosedCeckFlag is set. Keys are built from the
		// original station_id, not the corrected number, as "station_course_other"; station 345,
		// course 2 and neighbour 120 give "345_2_120". Any key present forces the result to 0.
		if( m_RoadClosedCeckFlag ){
	        if(player.pUseTrainCard != null)
        	{
				// pViaStationPrev is tested first, and pViaStationNext only when the station is
				// not in the previous list, so one array at most is scanned.
				if( System.Array.IndexOf(player.pViaStationPrev, station_id) >= 0 ){
					for(int i = 0; i < player.pViaStationPrev.Length; i++)
					{
						string key = station_id+"_"+course + "_" + player.pViaStationPrev[i];
						if( m_RoadClosedStatus.ContainsKey( key ) ){
							tmpNumber = 0;
							break;
						}
					}
				}else if( System.Array.IndexOf(player.pViaStationNext, station_id) >= 0 ){
					for(int i = 0; i < player.pViaStationNext.Length; i++)
					{
						string key = station_id+"_"+course + "_" + player.pViaStationNext[i];
						if( m_RoadClosedStatus.ContainsKey( key ) ){
							tmpNumber = 0;
							break;
						}
					}
				}
			}
			{
				// This check runs whenever the closure flag is set, with or without a train card,
				// and pairs the station with the player's current NowStation.
				string key = station_id+"_"+course + "_" + playerInfo.Status.NowStation;
				if( m_RoadClosedStatus.ContainsKey( key ) ){
					tmpNumber = 0;
				}
			}

		}
		// Returns 0 for a closed road, otherwise the offset-corrected id.
		return tmpNumber;
    }
    
    //-------------------------------------------------------
    /// <summary>
    /// ゲーム終了
    /// </summary>
    public bool CheckGameEnd(bool Achieve_flg = false)
	{
		// retflag means the game ends. ChallengeFailure starts true and most condition branches
		// below clear it. m_ChallengeResults is reset on every call and set to 1 only on certain
		// paths.
		bool retflag = false;
		bool ChallengeFailure = true;
		m_ChallengeResults = 0;

        // The single-player path is taken only when neither multi flag nor VELDANIA.isEverybody is
        // set.
        if (!cSystem.MultiPlayMgr.IsMultiMode && !cSystem.MultiPlayMgr.IsMultiSolo && !VELDANIA.isEverybody)
		{
			// マルチモード以外
			// チャレンジの場合はクリア条件を達成
			cServerConnectManager.cChallengeMissionData	challenge_data = cSystem.DatabaseMgr.GetChallengeInfo(
				cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel,
				cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum
				);
			
            // Without challenge data, only the turn-limit test at the else-if below can end the
            // game.
            if (challenge_data != null)
            {
				int			idxMy	= cSystem.CharacterMgr.pMyIndex;
				cPreferenceManager.cGameDataInfo.cPlayerInfo player 		= cSystem.PrefMgr.GameData.PlayerInfo[idxMy];
				// As used here, aclc_value[0] chooses between turn-limit and mission endings, [1]
				// is compared with the rank, [2] is a threshold or list length, and [3] onward is
				// a list of [2] ids. Too short an array throws.
				int[] aclc_value = challenge_data.Clear_condition_value();


                // The loop only locates idxMy; if idxMy is not below m_PlayerCount, no rank test
                // is made.
                for (int i = 0; i < m_PlayerCount; i++)
                {
                    if (i == idxMy)
                    {
                        // A rank at or above aclc_value[1] clears ChallengeFailure; ranks here
                        // start at 0 for first place, as the type 33 branch reads them.
                        if (m_PlayerRank[i] >= aclc_value[1])
                        {
                            ChallengeFailure = false;
                        }
                        break;
                    }
                }
                // With Achieve_flg, the rank result is discarded, so only the type-specific checks
                // below decide.
                if (Achieve_flg)
                {
                    ChallengeFailure = true;
                }
                
                // とりあえず条件ベタ置き
                if (challenge_data.clear_condition_type == 1)
                {
                    // 一着
                }
                else if (challenge_data.clear_condition_type == 2)
                {
					// Type 2 clears when MoveCount exceeds [2], and type 3 when MoveCount is below
					// it.
					if (player.Status.MoveCount > aclc_value[2])
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 3)
                {
					if (player.Status.MoveCount < aclc_value[2])
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 4)
                {
                    // Type 4 clears when fewer destinations are flagged as stopped than the quest
                    // has; for example, 5 destinations with 3 stopped clears it.
                    int length = cSystem.PrefMgr.GameData.QuestInfo.Destination.Length;
                    int count = player.Status.StopDestination.Count(x => x == true);

                    // 全ての目的地点
                    if (length > count)
                    {

                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 5)
                {
                    // Type 5 clears when the number of stopped destinations is below [2].
                    int length = player.Status.StopDestination.Count(x => x == true);
					if (length < aclc_value[2])
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 6)
                {
                    int count = 0;
                    // Type 6 counts quest destinations that appear in the list at [3..3+[2]) and
                    // are flagged as stopped, with the inner break ending at the first match. For
                    // example, [2]=2 with ids {101, 205} and destinations {101, 150, 205} where
                    // only 101 is stopped gives count 1, which clears.
                    for (int i = 0; i < cSystem.PrefMgr.GameData.QuestInfo.Destination.Length; i++)
                    {
						for (int j = 0; j < aclc_value[2]; j++)
						{
							if( cSystem.PrefMgr.GameData.QuestInfo.Destination[i] == aclc_value[3 + j])
							{
								if (player.Status.StopDestination[i])
								{
									count++;
								}
								break;
							}
						}
                    }

                    // 全ての目的地点
                    if (count < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
				else if (challenge_data.clear_condition_type == 7)
				{
					// Type 7 compares how many routes are complete with [2]; type 8 counts how
					// many listed route ids are complete.
					if (player.Status.RouteComplete.Count < aclc_value[2])
					{
						ChallengeFailure = false;
					}
				}
				else if (challenge_data.clear_condition_type == 8)
				{
                    int count = 0;
					for (int j = 0; j < aclc_value[2]; j++)
					{
						if( player.Status.RouteComplete.Contains(aclc_value[3 + j]) ){
							count++;
						}
					}
					if (count < aclc_value[2])
					{
						ChallengeFailure = false;
					}
				}
				else if (challenge_data.clear_condition_type == 9)
				{
                    int count = 0;
					for (int j = 0; j < aclc_value[2]; j++)
					{
						// Type 9 clears as soon as any listed route is found in UseRoute.
						if( player.Status.UseRoute.Contains(aclc_value[3 + j]) ){
							count++;
						}
					}
					if (count > 0)
					{
						ChallengeFailure = false;
					}
				}
				else if (challenge_data.clear_condition_type == 10)
				{
					// Type 10 clears if any ConsolidatedUser flag is set.
					for (int i = 0; i < player.Status.ConsolidatedUser.Length; i++)
					{
						if (player.Status.ConsolidatedUser[i])
						{
							ChallengeFailure = false;
							break;
						}
					}
				}
                else if (challenge_data.clear_condition_type == 11)
                {
                    int count = 0;
                    for (int i = 0; i < player.Status.ConsolidatedUser.Length; i++)
                    {
                        if (player.Status.ConsolidatedUser[i])
                        {
                            count++;
                        }
                    }
                    // At most three others can join, so a larger target asks for all three.
                    int value = aclc_value[2];
                    // For example, a target of 5 becomes 3, so two joined users clear the check
                    // and three do not.
                    if (value > 3)
                    {
                        value = 3;
                    }
					if (count < value)
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 12)
                {
					// Type 12 clears only when Consolidated is -1.
					if (player.Status.Consolidated == -1)
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 13)
                {
					// btsUseTrainType is a bitmask, and the shift binds tighter than &, so the
					// test is mask & (1 << n). Type 13 with [2]=0 clears on any bit set; otherwise
					// it clears when bit [2] is set, for example [2]=3 tests the value 8.
					if(aclc_value[2] == 0)
					{
                    	if (player.Status.btsUseTrainType != 0) {
	                        ChallengeFailure = false;
                    	}
					}
					else if ( (player.Status.btsUseTrainType & 1 << aclc_value[2]) != 0)
					{
                        ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 14)
                {
                	// Type 14 clears if any of bits 0..4 other than bit [2] is set.
                	for(int i = 0; i < 5; i++){
						if (aclc_value[2] == i )
						{
							continue;
						}
						if ( (player.Status.btsUseTrainType & 1 << i) != 0)
						{
                       		ChallengeFailure = false;
							break;
						}
					}
                }

                else if (challenge_data.clear_condition_type == 15)
                {
					// Type 15 with [2]=0 clears when any of bits 0..4 is clear; otherwise it
					// clears when bit [2] is clear.
					if (aclc_value[2] == 0 ) 
					{
						for(int i = 0; i < 5; i++){
							if ( (player.Status.btsUseTrainType & 1 << i) == 0 )
							{
		                        ChallengeFailure = false;
								break;
							}
						}
						
					}
					else if ( (player.Status.btsUseTrainType & 1 << aclc_value[2] ) == 0)
					{
		                ChallengeFailure = false;
					}
				}

                else if (challenge_data.clear_condition_type == 16)
                {             
                    // In types 16 to 25, the even types clear on a count above 0 (power, event,
                    // jamming, gambling, rest), and the odd type after each clears when the same
                    // count is below [2].
                    if (player.Status.PowerCount > 0)
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 17)
                {
                    if (player.Status.PowerCount < aclc_value[2] )
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 18)
                {
                    if (player.Status.EventCount > 0)
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 19)
                {
                    if (player.Status.EventCount < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 20)
                {
                    if (player.Status.JammingCount > 0)
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 21)
                {
                    if (player.Status.JammingCount < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 22)
                {
                    if (player.Status.GamblingCount > 0)
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 23)
                {
                    if (player.Status.GamblingCount < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 24)
                {
                    if (player.Status.RestCount > 0)
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 25)
                {
                    if (player.Status.RestCount < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 26)
                {
                    // Types 26 and 27 clear when Coin or Point is below [2].
                    if (player.Status.Coin < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 27)
                {
                    if (player.Status.Point < aclc_value[2])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 28)
                {
					for (int i = 0; i < 5; i++)
					{
                        // Type 28 scans the first five TrainCard slots, so the array needs at
                        // least five entries. Ids of 0 or less are skipped, and a card whose
                        // str_step is below [2] clears the check.
                        int cardId = player.TrainCard[i];
						if (cardId <= 0)
						{
							continue;
						}
						var card = cSystem.DatabaseMgr.GetTrainInfo(cardId);
						if (card.str_step < aclc_value[2])
						{
                            ChallengeFailure = false;
							break;
						}
					}
				}
                else if (challenge_data.clear_condition_type == 29)
                {
                    // 本社ビル
                    int last_destination = cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1;

                    // Type 29 reads the last destination, so Destination must not be empty; the
                    // check clears if that destination was not stopped at.
                    if (!player.Status.StopDestination[last_destination])
                    {
                        ChallengeFailure = false;
                    }
                }
                else if (challenge_data.clear_condition_type == 30)
                {
					// 環状線
					if (player.Status.ConsolidatedCount < aclc_value[2])
					{
						// Type 30 clears when ConsolidatedCount is below [2]; type 31 clears when
						// NoneCount is above 0, and type 32 when it is below [2].
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 31)
                {
					// 使用路線
					if (player.Status.NoneCount > 0 )
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 32)
                {
					// 使用路線
					if (player.Status.NoneCount < aclc_value[2] )
					{
						ChallengeFailure = false;
					}
				}
                else if (challenge_data.clear_condition_type == 33)
                {
					// 点差
					int firstPoint = 0;
					int secondPoint = 0;
					int firstPlaceCount = 0;

					// Type 33 takes the points of rank 0 and rank 1 and clears when the lead is
					// below [2] or more than one player holds rank 0. For example, 500 against 380
					// with [2]=150 gives 350 < 380, which clears.
					for(int j = 0; j < m_PlayerCount; j++)
					{
						if(m_PlayerRank[j] == 0 )
						{
							firstPoint = cSystem.PrefMgr.GameData.PlayerInfo[j].Status.Point;
							firstPlaceCount++;
						}
						else if(m_PlayerRank[j] == 1)
						{
							secondPoint = cSystem.PrefMgr.GameData.PlayerInfo[j].Status.Point;
						}
					}

					if (( firstPoint - aclc_value[2] ) < secondPoint || firstPlaceCount >1 )
					{
						ChallengeFailure = false;
					}
				}

                if (Achieve_flg)
                {
                    // With Achieve_flg, the method returns here: the listed types return
                    // ChallengeFailure and all others return false. The rule and turn tests are
                    // skipped and m_ChallengeResults stays 0.
                    if (
                        challenge_data.clear_condition_type == 3 ||
                        challenge_data.clear_condition_type == 4 ||
                        challenge_data.clear_condition_type == 5 ||
                        challenge_data.clear_condition_type == 6 ||
                        challenge_data.clear_condition_type == 7 ||
                        challenge_data.clear_condition_type == 8 ||
                        challenge_data.clear_condition_type == 11 ||
                        challenge_data.clear_condition_type == 15 ||
                        challenge_data.clear_condition_type == 17 ||
                        challenge_data.clear_condition_type == 19 ||
                        challenge_data.clear_condition_type == 21 ||
                        challenge_data.clear_condition_type == 23 ||
                        challenge_data.clear_condition_type == 25 ||
                        challenge_data.clear_condition_type == 26 ||
                        challenge_data.clear_condition_type == 27 ||
                        challenge_data.clear_condition_type == 28 ||
                        challenge_data.clear_condition_type == 29 ||
                        challenge_data.clear_condition_type == 30 ||
                        challenge_data.clear_condition_type == 32
                    )
                    {
                        return ChallengeFailure;
                    }
                    else
                        return false;
                }


                // Rule 1 ends the game when any player's Count目的駅済 equals ClearPoint exactly; rule
                // 2 ends it once m_DroppedPresent is empty.
                if (cSystem.PrefMgr.GameData.QuestInfo.Rule == 1)
                {
                    // ポイント制
                    for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++)
                    {
                        cPreferenceManager.cGameDataInfo.cPlayerInfo no = cSystem.PrefMgr.GameData.PlayerInfo[i];
                        int point = veldania.Veldania.Count目的駅済( no.Status );
                        if (cSystem.PrefMgr.GameData.QuestInfo.ClearPoint == point)
                        {
                            retflag = true;
                        }
                    }
                }
                else if (cSystem.PrefMgr.GameData.QuestInfo.Rule == 2)
                {
                    // プレゼント制
                    if (m_DroppedPresent.Count == 0)
                    {
                        retflag = true;
                    }
                }
                // クリア条件
                if (aclc_value[0] == 0)
                {
                    // ターン制限の場合
					if( m_TurnCount == cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
						cSystem.CharacterMgr.OperatePlayerIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
					{
                        // With aclc_value[0] equal to 0, the game ends only when m_TurnCount
                        // equals LimitTurn and the operating player is the last in order. The test
                        // is equality, unlike the >= used in multi mode.
                        retflag = true;
                    }
				}
                else
                {
                    // ミッション
					if( ChallengeFailure ){
						// In mission mode, a ChallengeFailure still true at this point ends the
						// game at once.
						retflag = true;
					}
					
					if( m_TurnCount == cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
						cSystem.CharacterMgr.OperatePlayerIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
					{
						retflag = true;
					}
				}
            }
            else if (m_TurnCount == cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
				cSystem.CharacterMgr.OperatePlayerIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
			{
                // Without challenge data, only the turn limit on the last player's turn ends
                // single play.
                retflag = true;
            }
            
            // A result of 1 needs the game to end, ChallengeFailure still true and no retire.
            if (retflag && ChallengeFailure && !m_MissionRetire)
            {
                m_ChallengeResults = 1;
            }
        }
        else
        {
			// マルチモード
			int idxOperateIndex	= cSystem.CharacterMgr.OperatePlayerIndex;
			// This path covers multi mode, multi-solo and VELDANIA.isEverybody; idxOperateIndex is
			// the player whose turn it is.
			if(EventPACMAN)
			{

				
				// パックマンイベントの場合、不正解プレゼントがなくなったらクリア
				int[] pres = new int[m_DroppedPresent.Count];
				// The game ends when no dropped present holds the value 5 or 6 and the operating
				// index is the last of m_PlayerCount.
				m_DroppedPresent.Values.CopyTo(pres, 0);
				if(	!pres.Contains(5) && !pres.Contains(6) && idxOperateIndex+1 == m_PlayerCount)
				{
					retflag = true;
				}
				if( m_TurnCount >= cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
					cSystem.CharacterMgr.OperatePlayerIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
				{
					retflag = true;
				}
				// クリアならフラグ設定
				if(retflag && !m_MissionRetire)
				{
					// スピードクリアか？
					if(m_TurnCount < cSystem.PrefMgr.GameData.QuestInfo.LimitTurn)
					{
						// The bonus is 100 per turn left; for example, limit 20 ended on turn 15
						// gives 500.
						VELDANIA.SpeedClearBonus = (cSystem.PrefMgr.GameData.QuestInfo.LimitTurn - m_TurnCount)*100;
					}
                    m_ChallengeResults = 1;
                }
			}
            else if (EventTagmatch || isCoinAtack)
			{
                // Tag match and coin attack end when no presents remain or the turn limit is
                // reached on the last player's turn.
                if (m_DroppedPresent.Count == 0)
                {
                    retflag = true;
                }
                if (m_TurnCount >= cSystem.PrefMgr.GameData.QuestInfo.LimitTurn &&
                    cSystem.CharacterMgr.OperatePlayerIndex + 1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
                {
                    retflag = true;
                }

                if (retflag)
                {
                    // Players 0 and 1 form one team and the rest the other. Each player's Point is
                    // overwritten with the team's coin total before SetRanking, so coins 30, 20,
                    // 10 and 50 give points 50, 50, 60 and 60.
                    int team1 = 0;
                    int team2 = 0;
                    for (int i = 0; i < m_PlayerCount; i++)
                    {
                        if (i < 2)
                        {
                            team1 += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Coin;
                        }
                        else
                        {
                            team2 += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Coin;
                        }
                    }
                    for (int i = 0; i < m_PlayerCount; i++)
                    {
                        if (i < 2)
                        {
                            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point = team1;
                        }
                        else
                        {
                            cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point = team2;
                        }
                    }
                    SetRanking();
                }

                // クリアならフラグ設定
                if (retflag && !m_MissionRetire)
                {
                    // Here the result is 1 on any end without retire, whatever ChallengeFailure
                    // holds.
                    m_ChallengeResults = 1;
                }

            }

            else
			{
				// Rule 0 ends only on the turn limit, and rule 1 on an exact point match or the
				// turn limit. Other rules leave retflag false, and this branch never sets
				// m_ChallengeResults.
				switch(cSystem.PrefMgr.GameData.QuestInfo.Rule)
				{
                    case 0:		// ターン制
					{
						if( m_TurnCount >= cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
							idxOperateIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
						{
							retflag = true;
						}
					}
					break;
					case 1:		// ポイント制
					{
						for(int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++)
						{
							cPreferenceManager.cGameDataInfo.cPlayerInfo no = cSystem.PrefMgr.GameData.PlayerInfo[i];
							int point = veldania.Veldania.Count目的駅済( no.Status );
							if(cSystem.PrefMgr.GameData.QuestInfo.ClearPoint == point)
							{
								retflag = true;
							}
						}
						if( m_TurnCount >= cSystem.PrefMgr.GameData.QuestInfo.LimitTurn && 
							idxOperateIndex+1 == cSystem.CharacterMgr.PlayerCount)  // 最後の人がゴールしたら
						{
							retflag = true;
						}
					}
					break;

				}
			}
		}

		// The return value is only whether play ends; the challenge outcome is read from
		// m_ChallengeResults.
		return retflag;
	}

	/// <summary>
	/// Evaluates the three sub-conditions for the local player (pMyIndex) into m_SubmissionClear,
	/// after first clearing every slot to 0. Each slot becomes 1 when its condition holds.
	/// </summary>
	void CheckSubmission()
	{
		int 		idxMy	= cSystem.CharacterMgr.pMyIndex;
        cPreferenceManager.cGameDataInfo.cPlayerInfo player		= cSystem.PrefMgr.GameData.PlayerInfo[idxMy];

		// 成否をクリア
		m_SubmissionClear.Fill(0);

		// Without challenge data, every slot stays 0.
		cServerConnectManager.cChallengeMissionData	challenge_data = cSystem.DatabaseMgr.GetChallengeInfo(
				cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel,
				cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum
				);
		if (challenge_data != null)
		{

			// クリア条件
			int[] clear_condition_value	= new int[3]{	challenge_data.sub_clear_condition_type_1,
														challenge_data.sub_clear_condition_type_2,
														challenge_data.sub_clear_condition_type_3
														};	// 条件
			int[] value	= new int[3]{	challenge_data.sub_clear_condition_value_1,
										challenge_data.sub_clear_condition_value_2,
										challenge_data.sub_clear_condition_value_3
                                        };  // 条件値

            // The checks below read their numbers from these strings via SplitStation;
            // clear_condition_value holds the condition types.
            string[] strValue = new string[3] { challenge_data.sub_clear_condition_value_1_str,
										challenge_data.sub_clear_condition_value_2_str,
										challenge_data.sub_clear_condition_value_3_str
                                        };
            
            for (int idx = 0; idx < 3; idx++)
			{
                // intValue[0] is the threshold or list length, and types 18 and 19 read a list
                // from intValue[1] onward. Types that read intValue need at least one element.
                int[] intValue = SplitStation(strValue[idx]);
				// ゴールの駅にいるか
				if (clear_condition_value[idx] == 1)
				{
					int last_destination = cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1;

					// Type 1 passes when the last destination is flagged as stopped; type 2 passes
					// when 順位.ByIndex gives 0 for the local player.
					if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.StopDestination[last_destination])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// 1番早く到着したか
				else if (clear_condition_value[idx] == 2)
				{
					if (veldania.順位.ByIndex(cSystem.CharacterMgr.pMyIndex) == 0)
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// すべての目的地点を訪れたか
				else if (clear_condition_value[idx] == 3)
				{
					int length	= cSystem.PrefMgr.GameData.QuestInfo.Destination.Length;
                    int count	= player.Status.StopDestination.Count(x => x == true);

					// Type 3 needs every destination to be stopped at.
					if (length <= count)
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// ~駅のどれか訪れたか
				else if (clear_condition_value[idx] == 4)
				{
					int count	= player.Status.StopDestination.Count(x => x == true);

					// Type 4 applies the same test as type 13: the count of stopped destinations
					// must reach intValue[0].
					if (count >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// ~路線のどれか使用したか
				else if (clear_condition_value[idx] == 5)
				{
					// Type 5 applies the same test as type 14: the number of completed routes must
					// reach intValue[0].
					if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.RouteComplete.Count >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// 他のプレイヤーに~P差を付けているか
				else if (clear_condition_value[idx] == 11)
				{
					int firstPoint = 0;
					int secondPoint = 0;
					int firstPlaceCount = 0;

					for(int i = 0; i < m_PlayerCount; i++)
					{
						if(m_PlayerRank[i] == 0 )
						{
							firstPoint = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point;
							firstPlaceCount++;
						}
						else if(m_PlayerRank[i] == 1)
						{
							secondPoint = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point;
						}
					}

					// Type 11 needs exactly one player at rank 0 and a lead of at least
					// intValue[0]; for example, 500 against 380 with a threshold of 100 passes
					// because 400 >= 380.
					if (( firstPoint - intValue[0] ) >= secondPoint && firstPlaceCount == 1 )
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// キロ数以上使用か
				else if (clear_condition_value[idx] == 12)
				{
					// Type 12 compares the result of CalcKm on Mileage with intValue[0].
					if (CalcKm(player.Status.Mileage) >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// 何駅以上訪れたか
				else if (clear_condition_value[idx] == 13)
				{
					int count	= player.Status.StopDestination.Count(x => x == true);

					if (count >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// 何回以上の路線使用か
				else if (clear_condition_value[idx] == 14)
				{
					if (player.Status.RouteComplete.Count >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// ~を使用しなかったか
				else if (clear_condition_value[idx] == 15)
				{
					// Type 15 reads each decimal digit of intValue[0] as a bit index into
					// btsUseTrainType. The slot starts as passed and drops to 0 if any listed bit
					// is set; for example, 13 checks bits 1 and 3, values 2 and 8.
					string	txt	= intValue[0].ToString();
					char[] moji = txt.ToArray();
                    int[] arydSyubetu = Array.ConvertAll<char, int>(moji, x => x - '0');

					m_SubmissionClear[idx] = 1;

					for(int i = 0; i < arydSyubetu.Length; i++){
						if ((player.Status.btsUseTrainType & 1 << arydSyubetu[i]) != 0)
						{	
							m_SubmissionClear[idx] = 0;
						}
					}
				}
				// コイン~枚以上
				else if (clear_condition_value[idx] == 16)
				{
					// Type 16 compares Coin minus QuestInfo.numCoin with intValue[0]; for example,
					// 180 - 100 = 80 passes a threshold of 50.
					if (player.Status.Coin - cSystem.PrefMgr.GameData.QuestInfo.numCoin >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// ~P以上
				else if (clear_condition_value[idx] == 17)
				{
					// Type 17 passes when Point reaches intValue[0].
					if (player.Status.Point >= intValue[0])
					{
						m_SubmissionClear[idx] = 1;
					}
				}
				// ~駅を訪れたか
				else if (clear_condition_value[idx] == 18)
				{
                    // Type 18 counts in the same way as type 6 of CheckGameEnd, but the list
                    // starts at intValue[1] and the check needs the count to reach intValue[0].
                    int count = 0;
                    for (int i = 0; i < cSystem.PrefMgr.GameData.QuestInfo.Destination.Length; i++)
                    {
						for (int j = 0; j < intValue[0]; j++)
						{
							if( cSystem.PrefMgr.GameData.QuestInfo.Destination[i] == intValue[1 + j])
							{
								if (player.Status.StopDestination[i])
								{
									count++;
								}
								break;
							}
						}
                    }

                    // 全ての目的地点
                    if (count >= intValue[0])
                    {
                        m_SubmissionClear[idx] = 1;
                    }
				}
				// ~回以上の路線使用か
				else if (clear_condition_value[idx] == 19)
                {

                    // Type 19 counts how many listed routes are complete and passes only when
                    // every one of the intValue[0] routes is found.
                    int count = 0;
                    for (int j = 0; j < intValue[0]; j++)
                    {
                        if (player.Status.RouteComplete.Contains(intValue[1 + j]))
                        {
                            count++;
                        }
                    }
                    if (count >= intValue[0])
                    {
                        m_SubmissionClear[idx] = 1;
                    }
                }
			}
		}
	}
}
