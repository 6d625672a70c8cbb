/*
 * Decides whether any open event mission has been met, pays its reward and reports the progress of
 * one mission as the navigator's line. CheckEventMissionClear walks the parallel lists
 * m_EventMissionClear, m_EventMissionId and m_EventMissionChara, loads each open mission's
 * definition and splits its mission_value with SplitStation. It then compares one player's Status
 * (or all players' combined Status) against those numbers. CheckEventMissionState runs the same
 * tests for a single mission id, but it builds Japanese progress text instead of clearing
 * anything. It passes that text to m_TutorialController and calls setNaviSerif. Both methods do
 * nothing when EventMission is false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ゲームシーン管理クラス.
/// </summary>
public partial class cSceneMaingame : cScene
{
	///<summary>
	///イベントミッションクリアチェック
	///返値：クリアしたキャラ番号
	///</summary>
	public int CheckEventMissionClear()
	{
		// イベントミッション参加していない場合は終了
		if (EventMission == false){return -1;}

		// ret stays -1 until a mission is met, because the method returns as soon as one is; -1 is
		// also the result when nothing clears or the player is not in an event mission.
		int ret = -1;
		
		// Individual missions (total_type 0) read the record of the player chosen by
		// OperatePlayerIndex, whereas CheckEventMissionState reads the one at pMyIndex.
		int ownerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex];
		// Shared by the counter cases 6, 7, 10 and 11, each of which resets it to 0 before use.
		int value = 0;
		
		// The three lists are read with the same i, so they must stay the same length and order;
		// the first met mission in list order is the one rewarded when several are met at once.
		for(int i=0; i<m_EventMissionClear.Count(); i++)
		{
			// 未クリアのものについてチェック
			if (m_EventMissionClear[i] == false)
			{
				// The mission is looked up by its id, not by i.
				cServerConnectManager.cEventMissions missonInfo = cSystem.DatabaseMgr.GetEventMissions(m_EventMissionId[i]);
				// How the split numbers are used depends on mission_type: for counter missions
				// element 0 is the target, for cases 4 and 5 the whole array is the set of
				// required route or station ids, and for case 14 it holds a card index and a
				// count.
				int[] targetRoutes = SplitStation(missonInfo.mission_value);

				switch (missonInfo.mission_type)
				{
					// In total mode the Sum covers every entry of PlayerInfo, while the loop-based
					// cases below only visit the first m_PlayerCount entries.
					case 1:		// ポイント獲得数（指定値）
						int pt = 0;
						if (missonInfo.total_type == 0)
						{
							pt = info.Status.Point;
						}
						else
						{
							// 全員トータル
							pt = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.Point);
						}
						// Reaching the target exactly is enough; with a target of 500, a total of
						// 500 points clears it.
						if (pt >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 2:		// コイン獲得数（指定値）
						int coin = 0;
						if (missonInfo.total_type == 0)
						{
							coin = info.Status.Coin;
						}
						else
						{
							// 全員トータル
							coin = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.Coin);
						}
						if (coin >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 3:		// 踏破路線数（指定値）
						// For one player every RouteComplete entry is counted, repeats included.
						// In total mode a route completed by two players is added once, because of
						// the Contains check.
						List<int> routeCounter = new List<int>();
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete.Count(); j++)
							{
								routeCounter.Add(cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete[j]);
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete.Count(); j++)
								{
									if (!routeCounter.Contains(cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]))
									{
										routeCounter.Add(cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]);
									}
								}								
							}
						}
						
						if (routeCounter.Count() >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 4:		// 踏破路線指定（指定値）
						// One flag per required route. Completed routes that are not in
						// targetRoutes are ignored. With targets {3,7} and completions {7,9}, the
						// flags end as {false,true}, so the mission is not met.
						bool[] routeFlag0 = new bool[targetRoutes.Length];
						ick.Ary.Fill(routeFlag0, false);
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete.Count(); j++)
							{
								int idx = System.Array.IndexOf(targetRoutes, info.Status.RouteComplete[j]);
								if (idx > -1)
								{
									routeFlag0[idx] = true;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete.Count(); j++)
								{
									int idx = System.Array.IndexOf(targetRoutes, cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]);
									if (idx > -1)
									{
										routeFlag0[idx] = true;
									}
								}								
							}
						}
						// Met only when no flag is still false, meaning every required route was
						// completed by this player or, in total mode, by any mix of players.
						if (System.Array.IndexOf(routeFlag0, false) == -1)
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 5:		// 踏破駅指定（指定値）
						// Same scheme as case 4, matched against the StopStation entries instead
						// of completed routes.
						bool[] stationFlag = new bool[targetRoutes.Length];
						ick.Ary.Fill(stationFlag, false);
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.StopStation.Count(); j++)
							{
								int idx = System.Array.IndexOf(targetRoutes, info.Status.StopStation[j]);
								if (idx > -1)
								{
									stationFlag[idx] = true;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopStation.Count(); j++)
								{
									int idx = System.Array.IndexOf(targetRoutes, cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopStation[j]);
									if (idx > -1)
									{
										stationFlag[idx] = true;
									}
								}								
							}
						}
						if (System.Array.IndexOf(stationFlag, false) == -1)
						{
							ret = m_EventMissionChara[i];
						}
						break;
					// Cases 6, 7, 10 and 11 follow the same pattern as case 1 and differ only in
					// which Status counter they read.
					case 6:		// 停止エリア停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.PowerCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.PowerCount);
						}
						if (value >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 7:		// ギャンブル駅停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.GamblingCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.GamblingCount);
						}
						if (value >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 8:		// 連結（指定値）
						int connect = 0;
						if (missonInfo.total_type == 0)
						{
							connect = info.Status.ConsolidatedCount;
						}
						else
						{
							// 全員トータル
							connect = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.ConsolidatedCount);
						}
						if (connect >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					// Case 9 never sets ret, so a mission of this type can never clear here.
					case 9:		// 移転（指定値）
						break;
					case 10:		// イベントマス停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.EventCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.EventCount);
						}
						if (value >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 11:		// 妨害（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.JammingCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.JammingCount);
						}
						if (value >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 12:		// 踏破駅数
						// Counts the true entries of StopDestination; in total mode each player's
						// count is added, so a destination reached by two players counts twice.
						int movedStationCt = 0;
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<info.Status.StopDestination.Length; j++)
							{
								if (info.Status.StopDestination[j])
								{
									movedStationCt++;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopDestination.Length; j++)
								{
									if (cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopDestination[j])
									{
										movedStationCt++;
									}
								}
							}
						}
						if (movedStationCt >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 13:		// 移動マス数
						int moveCount = 0;
						if (missonInfo.total_type == 0)
						{
							moveCount = info.Status.MoveCount;
						}
						else
						{
							// 全員トータル
							moveCount = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.MoveCount);
						}
						if (moveCount >= targetRoutes[0])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 14:	// カード回数
						int cardCount = 0;
						if (missonInfo.total_type == 0)
						{
							// targetRoutes[0] picks a slot of UseCardCount and targetRoutes[1] is
							// the threshold; with {2,5} the mission clears once slot 2 reaches 5
							// uses.
							cardCount = info.Status.UseCardCount[targetRoutes[0]];

						}
						else
						{
							// 全員トータル
							cardCount = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.UseCardCount[targetRoutes[0]]);
						}
						if (cardCount >= targetRoutes[1])
						{
							ret = m_EventMissionChara[i];
						}
						break;
					case 15:	// 終着駅（指定）
						bool dflag = false;
						if (missonInfo.total_type == 0)
						{
							// Only the last slot of StopDestination, index
							// QuestInfo.Destination.Length-1, is checked; in total mode any one
							// player having stopped there is enough.
							if (info.Status.StopDestination[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length-1])
							{
								dflag = true;
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								if (cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopDestination[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length-1])
								{
									dflag = true;
								}
							}
						}
						if (dflag)
						{
							ret = m_EventMissionChara[i];
						}
						break;
				}
				
				// The reward is clear_point times m_PresentRate for that character, cast to int,
				// which drops the fraction: 100 × 1.5 gives 150, and 10 × 0.75 gives 7.
				if (ret >= 0)
				{
					m_PresentCount[ret] += (int)(missonInfo.clear_point * m_PresentRate[ret]);
					// The display is refreshed after m_PresentCount has been raised, so it shows
					// the new totals.
					pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
					// Called with the list position i, not the mission id.
					SetEventMissionClear(i);
				
					// m_GetPresent receives the same amount that was just added to m_PresentCount.
					m_GetPresent[ret] += (int)(missonInfo.clear_point * m_PresentRate[ret]);
					// Returning here means at most one mission clears per call; any others that
					// are already met are found on later calls.
					return ret;
				}
			
			}
			
		}
		
		return ret;
	}

	///<summary>
	///イベントミッション状況確認
	///</summary>
	public void CheckEventMissionState(int index)
	{
		// When the player is not in an event mission, the navigator line is left unchanged.
		if (EventMission == false){return;}
		
		// This placeholder is what gets shown if the id is not among the tracked missions or its
		// mission_type has no case, such as 9.
		string dispSerif = "ここに状況をセット";
		string ok = string.Empty;
		string ng = string.Empty;

		int value = -1;
		// Progress is read from the player at pMyIndex, which may differ from the operating player
		// used in CheckEventMissionClear.
		int ownerIndex = cSystem.CharacterMgr.pMyIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex];
		
		// index is a mission id; IndexOf turns it into a position in the parallel lists, or -1 if
		// the mission is not tracked.
		int flgIdx = m_EventMissionId.IndexOf(index);
		
		if (flgIdx >= 0)
		{
			if (m_EventMissionClear[flgIdx] == true)
			{
				// クリア済み
				dispSerif = "クリア済みです！";
			}
			else
			{
				cServerConnectManager.cEventMissions missonInfo = cSystem.DatabaseMgr.GetEventMissions(index);
				int[] targetRoutes = SplitStation(missonInfo.mission_value);
				
				switch (missonInfo.mission_type)
				{
					case 1:		// ポイント獲得数（指定値）
						int pt = 0;
						if (missonInfo.total_type == 0)
						{
							pt = info.Status.Point;
						}
						else
						{
							// 全員トータル
							pt = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.Point);
						}
						
						dispSerif = "現在" + pt + "ポイント獲得しています。\n";		
						// The remaining amount is clamped to 0..9999. With a target of 500 and 320
						// points it shows 180; with 600 points it shows 0, not a negative number.
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - pt, 0, 9999) + "ポイントでクリアです！";		
						break;
					case 2:		// コイン獲得数（指定値）
						int coin = 0;
						if (missonInfo.total_type == 0)
						{
							coin = info.Status.Coin;
						}
						else
						{
							// 全員トータル
							coin = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.Coin);
						}
						
						dispSerif = "現在" + coin + "コイン獲得しています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - coin, 0, 9999) + "コインでクリアです！";		
						break;
					case 3:		// 踏破路線数（指定値）
						List<int> routeCounter = new List<int>();
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete.Count(); j++)
							{
								routeCounter.Add(cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete[j]);
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete.Count(); j++)
								{
									if (!routeCounter.Contains(cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]))
									{
										routeCounter.Add(cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]);
									}
								}								
							}
						}
						
						dispSerif = "現在" + routeCounter.Count() + "路線踏破しています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - routeCounter.Count(), 0, 9999) + "路線踏破でクリアです！";		
						break;
					case 4:		// 踏破路線指定（指定値）
						bool[] routeFlag = new bool[targetRoutes.Length];
						ick.Ary.Fill(routeFlag, false);

						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.RouteComplete.Count(); j++)
							{
								int idx = System.Array.IndexOf(targetRoutes, info.Status.RouteComplete[j]);
								if (idx > -1)
								{
									routeFlag[idx] = true;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete.Count(); j++)
								{
									int idx = System.Array.IndexOf(targetRoutes, cSystem.PrefMgr.GameData.PlayerInfo[p].Status.RouteComplete[j]);
									if (idx > -1)
									{
										routeFlag[idx] = true;
									}
								}								
							}
						}

						// ok gathers the names of reached routes and ng the names of missing ones,
						// each joined with commas in targetRoutes order; GetRouteInfo is called
						// once per target.
						ok = string.Empty;
						ng = string.Empty;
						for(int j=0; j<targetRoutes.Length; j++)
						{
							if (routeFlag[j])
							{
								cServerConnectManager.cRouteData routeInfo = cSystem.DatabaseMgr.GetRouteInfo(targetRoutes[j]);
								if (ok.Length > 0) { ok += ","; }
								ok += routeInfo.route_name;
							}
							else
							{
								cServerConnectManager.cRouteData routeInfo = cSystem.DatabaseMgr.GetRouteInfo(targetRoutes[j]);
								if (ng.Length > 0) { ng += ","; }
								ng += routeInfo.route_name;
							}
						}
						// A single-target mission shows only the required name. A multi-target
						// mission shows what has been reached (or a "none yet" line), then what is
						// still missing.
						if (targetRoutes.Length == 1)
						{
							dispSerif = ng + "を踏破するとクリアです！";		
						}
						else
						{
							if (ok.Length > 0)
							{
								dispSerif = "現在" + ok + "を踏破しています。\n";		
							}
							else
							{
								dispSerif = "踏破している路線がありません。\n";		
							}
							dispSerif += "あと" + ng + "の踏破でクリアです！";		
						}
						break;
					case 5:		// 踏破駅指定（指定値）
						bool[] stationFlag = new bool[targetRoutes.Length];
						ick.Ary.Fill(stationFlag, false);
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[ownerIndex].Status.StopStation.Count(); j++)
							{
								int idx = System.Array.IndexOf(targetRoutes, info.Status.StopStation[j]);
								if (idx > -1)
								{
									stationFlag[idx] = true;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopStation.Count(); j++)
								{
									int idx = System.Array.IndexOf(targetRoutes, cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopStation[j]);
									if (idx > -1)
									{
										stationFlag[idx] = true;
									}
								}								
							}
						}
						
						// Same list-building as case 4, with station names looked up through
						// GetStationInfo.
						ok = string.Empty;
						ng = string.Empty;
						for(int j=0; j<targetRoutes.Length; j++)
						{
							if (stationFlag[j])
							{
								cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo(targetRoutes[j]);
								if (ok.Length > 0) { ok += ","; }
								ok += stationInfo.station_name;
							}
							else
							{
								cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo(targetRoutes[j]);
								if (ng.Length > 0) { ng += ","; }
								ng += stationInfo.station_name;
							}
						}
						if (targetRoutes.Length == 1)
						{
							dispSerif = ng + "駅に停まるとクリアです！";		
						}
						else
						{
							if (ok.Length > 0)
							{
								dispSerif = "現在" + ok + "の駅に停まっています。\n";		
							}
							else
							{
								dispSerif = "停車した駅がありません。\n";		
							}
							dispSerif += "あと" + ng + "の駅に停まるとクリアです！";		
						}
						break;
					case 6:		// 停止エリア停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.PowerCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.PowerCount);
						}
						
						dispSerif = "現在" + value + "回停まっています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - value, 0, 9999) + "回停まるとクリアです！";		
						break;
					case 7:		// ギャンブル駅停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.GamblingCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.GamblingCount);
						}
						
						dispSerif = "現在" + value + "回停まっています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - value, 0, 9999) + "回停まるとクリアです！";		
						break;
					case 8:		// 連結（指定値）
						int connect = 0;
						if (missonInfo.total_type == 0)
						{
							connect = info.Status.ConsolidatedCount;
						}
						else
						{
							// 全員トータル
							connect = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.ConsolidatedCount);
						}
						
						dispSerif = "現在" + connect + "回連結しています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - connect, 0, 9999) + "回連結するとクリアです！";		
						break;
					case 9:		// 移転（指定値）
						break;
					case 10:		// イベントマス停車（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.EventCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.EventCount);
						}
						
						dispSerif = "現在" + value + "回停まっています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - value, 0, 9999) + "回停まるとクリアです！";		
						break;
					case 11:		// 妨害（指定値）
						value = 0;
						if (missonInfo.total_type == 0)
						{
							value = info.Status.JammingCount;
						}
						else
						{
							// 全員トータル
							value = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.JammingCount);
						}
						
						dispSerif = "現在" + value + "回停まっています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - value, 0, 9999) + "回停まるとクリアです！";		
						break;
					case 12:		// 踏破駅数
						int movedStationCt = 0;
						if (missonInfo.total_type == 0)
						{
							for(int j=0; j<info.Status.StopDestination.Length; j++)
							{
								if (info.Status.StopDestination[j])
								{
									movedStationCt++;
								}
							}
						}
						else
						{
							for(int p=0; p<m_PlayerCount; p++)
							{
								for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopDestination.Length; j++)
								{
									if (cSystem.PrefMgr.GameData.PlayerInfo[p].Status.StopDestination[j])
									{
										movedStationCt++;
									}
								}
							}
						}
	
						// Shows the true-entry count of StopDestination, computed the same way as
						// in CheckEventMissionClear.
						dispSerif = "現在" + movedStationCt + "回停まっています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - movedStationCt, 0, 9999) + "回停まるとクリアです！";		
						break;
					case 13:		// 移動マス数
						int moveCount = 0;
						if (missonInfo.total_type == 0)
						{
							moveCount = info.Status.MoveCount;
						}
						else
						{
							// 全員トータル
							moveCount = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.MoveCount);
						}
						
						dispSerif = "現在" + moveCount + "マス移動しています。\n";		
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[0] - moveCount, 0, 9999) + "マス移動するとクリアです！";		
						break;
					case 14:	// カード回数
						int cardCount = 0;
						if (missonInfo.total_type == 0)
						{
							cardCount = info.Status.UseCardCount[targetRoutes[0]];

						}
						else
						{
							// 全員トータル
							cardCount = cSystem.PrefMgr.GameData.PlayerInfo.Sum(d => d.Status.UseCardCount[targetRoutes[0]]);
						}
						
						dispSerif = "現在" + cardCount + "回使用しています。\n";		
						// The remaining count is measured against targetRoutes[1], the threshold,
						// not against the card index in element 0.
						dispSerif += "あと" + Mathf.Clamp(targetRoutes[1] - cardCount, 0, 9999) + "回使用するとクリアです！";		
						break;
					case 15:	// 終着駅（指定）
						// No progress is checked here; the text always names the station at the
						// last position of QuestInfo.Destination.
						int endPoint = cSystem.PrefMgr.GameData.QuestInfo.Destination[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length-1];
						cServerConnectManager.cStationData endStationInfo = cSystem.DatabaseMgr.GetStationInfo(endPoint);
						dispSerif = endStationInfo.station_name + "駅に停まるとクリアです！";		
						break;
				}				
			}
		}

		// ナビゲーターの発言を変更
		// ゲーム中は通常ではないナビゲーターキャラが表示されているため、固定で変更する（通常ならキー逆転させる）
		m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + dispSerif);
		
		// Called after the NaviSerif value has been written to the FSM.
		setNaviSerif(4);
	}
}
