/*
 * Builds and keeps up the destination hints in the main game. It fills up to four direction slots,
 * each naming the nearest goal reached by moving that way, and a screen-space map of destination,
 * start and large-station panels pinned to world positions. Distances come from the shared
 * m_TransferNodeP table: each caller clears it and refills it with Get目的地距離 from a chosen start
 * station, then reads lengths through SetTransferStation2. SetToDestinationMap rebuilds
 * m_DestinationList, then SortToDestinationMap and UpdateToDestinationMapPos order and place the
 * panels through the main camera. UpdateToDestinationMapLength refreshes the distance labels, and
 * ClearToDestinationMap and ActivateToDestinationMap tear down or toggle entries. The escape,
 * passenger/mission, PACMAN, tag match and coin attack modes swap the goal set for dropped
 * presents or for other characters' stations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public partial class cSceneMaingame : cScene
{
    /// <summary>
    /// Shows or hides the four ToDestination slots, one per move direction in the order up, down,
    /// left, right, matching the TrainMoveButton array below. Results are cached per line id: while
    /// the operated player stays on the same id as the last recompute, the stored m_NearDestination
    /// picks are shown again without any distance search.
    /// </summary>
    public void SetToDestination(bool active)
    {
        cMaingameUI.eUIType[]		mainGameUI = new cMaingameUI.eUIType[] {
			cMaingameUI.eUIType.ToDestination1, cMaingameUI.eUIType.ToDestination2, 
			cMaingameUI.eUIType.ToDestination3, cMaingameUI.eUIType.ToDestination4, 
		};
		// 登場駅を取得
		Dictionary<int, int> target_routes = new Dictionary<int, int>();

        // 近い目的地(分岐含む）
        int[] sort_goal = new int[4];
		// sort_goal and sort_length hold, per direction slot, the chosen goal id and its distance;
		// a goal id of 0 leaves that slot hidden.
		int[] sort_length = new int[4];
		// my_station_no holds a player index, the first player of type Player, not a station;
		// own_station is that player's NowStation, or -1 when no such player exists.
		int my_station_no = 0;
		int own_station = -1;
		for (int p = 0; p < cSystem.CharacterMgr.PlayerCount; p++) {
			if (cSystem.PrefMgr.GameData.PlayerInfo[p].Status.type == (int)cPlayer.eCharaType.Player) {
				my_station_no = p;
				own_station = cSystem.PrefMgr.GameData.PlayerInfo[p].Status.NowStation;
				break;
			}
		}
		// Every slot is hidden and its length reset to 9999 before the active check, so calling
		// with false simply clears the slots, and any real length beats 9999 to claim an empty
		// slot.
		for (int i = 0; i < 4; i++) {
			sort_length[i] = 9999;
			this.pMaingameUI.go(mainGameUI[i]).SafeSetActivate(false);
        }
        if (!active) {
			return;
		}
		// 脱出中に自分が脱出済み
		if (this.EventEscape && my_station_no == cSystem.CharacterMgr.OperatePlayerIndex) {
			return;
		}
		// The event branches below only search when this id lies strictly between 100 and
		// MAP_STATION_START_INDEX_MAX.
		int current_id = this.GetNextLine(cSystem.CharacterMgr.OperatePlayer().pMapPos);
		// Same id as the previous recompute: only slots whose cached goal is above 0 are shown,
		// and m_setToDestination_preStation is left unchanged.
		if (this.m_setToDestination_preStation == current_id) {
			for (int i = 0; i < 4; i++) {
				if (this.m_NearDestination[i] > 0) {
					this.pMaingameUI.go(mainGameUI[i]).SafeSetActivate(active);
				}
			}
		} else {
			// Each event branch rebuilds the distance table from current_id to its own search set;
			// escape adds own_station and the quest destinations alongside the dropped-present
			// stations.
			if (this.EventEscape && (100 < current_id && current_id < MAP_STATION_START_INDEX_MAX)) {
				// 特殊経路
				List<int> destination = new List<int>();
				cPreferenceManager.cGameDataInfo.cQuestStartInfo quest_info = cSystem.PrefMgr.GameData.QuestInfo;
				// 拾った報酬も出さないといけない
				destination.Add(own_station);
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				for (int k = 0; k < quest_info.Destination.Length; k++) {
					destination.Add(quest_info.Destination[k]);
				}
				this.m_TransferNodeP.Clear();
				this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
			} else if ((this.EventPassenger || this.EventMission) && this.m_EventDrawSwitching && (100 < current_id && current_id < MAP_STATION_START_INDEX_MAX)) {
				List<int> destination = new List<int>();
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				cPreferenceManager.cGameDataInfo.cQuestStartInfo quest_info = cSystem.PrefMgr.GameData.QuestInfo;
				for (int k = 0; k < quest_info.Destination.Length; k++) {
					destination.Add(quest_info.Destination[k]);
				}
				this.m_TransferNodeP.Clear();
				this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
			} else if (this.EventPACMAN) {
					// パックマン時特殊経路
				List<int> destination = new List<int>();
				// When the operated player is among the first m_PlayerCount players, the targets
				// are characters m_PlayerCount and up; otherwise the targets are the first
				// m_PlayerCount players and m_MonsTargetPlayer is set for the length display
				// below. target_routes maps each target's station to its index, so two targets on
				// one station keep only the later index.
				if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
					for (int k = this.m_PlayerCount; k < cSystem.CharacterMgr.PlayerCount; k++) {
						destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation);
						target_routes[cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation] = k;
					}
				} else {
					for (int k = 0; k < this.m_PlayerCount; k++) {
						destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation);
						target_routes[cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation] = k;
					}
					this.m_MonsTargetPlayer = true;
				}
				this.m_TransferNodeP.Clear();
				this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
			} else if (this.EventTagmatch || this.isCoinAtack) {
				List<int> destination = new List<int>();
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				this.m_TransferNodeP.Clear();
				this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
			} else {
				// Default mode keeps the existing table unless current_id has an entry with
				// nonzero cost. In that case it recomputes against every m_DestinationList entry
				// that has a distance label; Start and Large panels have none. If current_id is
				// not in the table, nothing is recomputed.
				if (this.m_TransferNodeP.ContainsKey(current_id)) {
					if (this.m_TransferNodeP[current_id].cost != 0) {
						// 乗換が必要-->目的地一覧で再計算
						List<int> destination = new List<int>();
						for (int i = 0; i < this.m_DestinationList.Count; i++) {
							cDestinationItem item = this.m_DestinationList[i];
							if (item.text == null) {
								continue;
							}
							destination.Add(item.id);
						}
						this.m_TransferNodeP.Clear();
						this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
					}
				}
			}
			// goal is the list ranked below: the quest's current destinations by default, replaced
			// per event mode. Here escape goals are own_station plus dropped presents, without the
			// quest destinations used in the search above.
			int[] goal = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
			if (this.EventEscape) {
				// 特殊経路
				List<int> destination = new List<int>();
				// 拾った報酬も出さないといけない
				destination.Add(own_station);
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				goal = destination.ToArray();
			} else if ((this.EventPassenger || this.EventMission) && this.m_EventDrawSwitching) {
				List<int> destination = new List<int>();
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				goal = destination.ToArray();
			} else if (this.EventPACMAN) {
					// パックマン時用-->自分以外
					List<int> destination = new List<int>();
				if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
					for (int k = this.m_PlayerCount; k < cSystem.CharacterMgr.PlayerCount; k++) {
						destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation);
					}
				} else {
					for (int k = 0; k < this.m_PlayerCount; k++) {
						destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation);
					}
				}
				goal = destination.ToArray();
			} else if (this.EventTagmatch || this.isCoinAtack) {
				List<int> destination = new List<int>();
				foreach (int id in this.m_DroppedPresent.Keys) {
					destination.Add(id);
				}
				goal = destination.ToArray();
			}
			// 分岐を表示するかチェックする（分岐が無いと表示しない）
			bool[] is_active_move_button = new bool[4];
            cMaingameUI.eUIType[] mainGameUI2 = new cMaingameUI.eUIType[]
			{
				cMaingameUI.eUIType.TrainMoveButtonUp, cMaingameUI.eUIType.TrainMoveButtonDown,
				cMaingameUI.eUIType.TrainMoveButtonLeft, cMaingameUI.eUIType.TrainMoveButtonRight
			};
			// An active move button is taken to mean a road exists that way; only those directions
			// are scored in the branch case.
			for (int i = 0; i < 4; i++) {
				// 分岐アイテムのアクティブを元に道がるか判定する
				is_active_move_button[i] = GameObjectExtensions.GetActive(this.pMaingameUI.go(mainGameUI2[i]));
			}
            // At a branch the baseline is each goal's distance from PrevStation, and a direction
            // claims a goal only when starting from its NextStation is strictly shorter. Example:
            // a goal 8 steps from PrevStation and 6 from the right-hand NextStation goes to the
            // right slot with length 6.
            if (cSystem.CharacterMgr.WaitBranch())
            {
                // 移動ボタン押下中に次に進む駅を探索する
                List<int> destination = new List<int>();
                // 現目的地を追加
                for (int i = 0; i < goal.Length; i++)
                {
                    destination.Add(goal[i]);
                }
                // 出発駅から探索する
                destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation);
                for (int i = 0; i < 4; i++)
                {
                    if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NextStation[i] > 100)
                    {
                        destination.Add(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NextStation[i]);
                    }
                }
                this.m_TransferNodeP.Clear();
                // The search set includes the goals, PrevStation and each NextStation above 100,
                // and the same set is reused for every direction below.
                this.Get目的地距離(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation, destination.ToArray(), true, null, null);
                // サイドの向きだと、折り返し判定で前の駅が求められないため
                // 出発駅からの距離で計算
                int prevStation = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation;
                // preShortest[i] is goal i's length from PrevStation, read while the table still
                // holds the PrevStation search.
                int[] preShortest = new int[goal.Length];
                for (int i = 0; i < goal.Length; i++)
                {
                    preShortest[i] = this.SetTransferStation2(goal[i], -1, prevStation, false);
                }
                for (int i = 0; i < 4; i++)
                {
                    // 曲がり方向に距離を計算する
                    int start_station_id = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NextStation[i];
                    if (is_active_move_button[i])
                    {
                        // Rebuilding from this direction's NextStation means SetTransferStation2
                        // below measures from that station, not from current_id.
                        this.m_TransferNodeP.Clear();
                        this.Get目的地距離(start_station_id, destination.ToArray(), true, null, null);
                        for (int j = 0; j < goal.Length; j++)
                        {
                            int min_length = 0;
                            int active_push = -1;
                            min_length = this.SetTransferStation2(goal[j], -1, start_station_id, false);
                            if (min_length < preShortest[j])
                            {
                                active_push = i;		// 曲がることで距離が縮まる
                            }
                            // Lengths of 0 or less never fill a slot. With goals at 12 and then 7
                            // in one slot, 12 replaces 9999 and then 7 replaces 12. Once a slot
                            // holds own_station it is never replaced, and a goal equal to
                            // own_station takes the slot whatever its length.
                            if (active_push >= 0 && min_length > 0)
                            {
                                if (sort_goal[active_push] == own_station)
                                {
                                    continue; // 現在駅は優先度を下げる
                                }
                                if (sort_length[active_push] > min_length || own_station == goal[j])
                                {
                                    sort_length[active_push] = min_length;
                                    sort_goal[active_push] = goal[j];
                                }
                            }
                        }
                    }
                }
            } else
            {
                // そのまま前進（going through）
                for (int j = 0; j < goal.Length; j++)
                {
                    // 受取済みの報酬の場合は表示しない
                    if (!this.EventEscape && !this.EventPACMAN && !this.EventTagmatch && !this.isCoinAtack) {
						// StopDestination is indexed by goal position j. A goal already stopped at
						// is skipped, except in passenger or mission mode while
						// m_EventDrawSwitching is set.
						if (this.EventPassenger || this.EventMission) {
							if (this.m_EventDrawSwitching) {
								// 表示判定はしない
							} else if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.StopDestination[j])	{
								continue;
							}
						} else if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.StopDestination[j])	{
							continue;
						}
					}

					// Straight ahead, each goal's length comes from the table built from
					// current_id. The goal can only go to the single direction returned by
					// GetDestinationNextMoveType, and only when current_id is in the station
					// range; otherwise active_push2 stays -1 and nothing is recorded.
					int min_length2 = this.SetTransferStation2(goal[j], -1, 0, true);
					int active_push2 = -1;
					if (100 < current_id && current_id < MAP_STATION_START_INDEX_MAX) {
						active_push2 = this.GetDestinationNextMoveType(current_id);
					}
					if (active_push2 >= 0 && min_length2 > 0) {
						if (sort_goal[active_push2] == own_station) {
							continue; // 現在駅は優先度を下げる
						}
						if (sort_length[active_push2] > min_length2 || own_station == goal[j]) {
							sort_length[active_push2] = min_length2;
							sort_goal[active_push2] = goal[j];
						}
					}
				}
			}

			// m_NearDestination is rewritten for every slot. It keeps a goal id only when the slot
			// object and station data exist, and this is what the cached path re-shows.
			for (int i = 0; i < 4; i++) {
				this.m_NearDestination[i] = 0;
				if (sort_goal[i] > 0) {
					GameObject obj = this.pMaingameUI.go(mainGameUI[i]);
					if (obj != null) {
						obj.SafeSetActivate(active);
						cServerConnectManager.cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(sort_goal[i]);
						if (station_data != null) {
							int sort_length_temp = sort_length[i];
							// With m_MonsTargetPlayer set, lengths above 999 are shown modulo 999,
							// so 1005 displays as 6.
							if (this.m_MonsTargetPlayer && (sort_length_temp > 999)) {
								// モンスターは第三票の距離を近く表示する
								sort_length_temp %= 999;
							}
							obj.GetComponentInChild<Text>("Text").text = station_data.station_name;
							obj.GetComponentInChild<Text>("Text2").text = sort_length_temp.ToString();
							// Final-destination stations get the finalpoint icon and others the
							// normal point icon; the event modes below may hide it in favour of an
							// avatar or present image.
							if (cSystem.PrefMgr.GameData.QuestInfo.is最終目的駅byID(station_data.id)) {
								obj.GetComponentInChild<Image>("Image2").sprite = this.GetSprite("Texture/UI/atlas/MainGameUI", "main_icon_finalpoint");
							} else {
								obj.GetComponentInChild<Image>("Image2").sprite = this.GetSprite("Texture/UI/atlas/MainGameUI", "main_icon_point");
							}
							obj.Child("Image2").SafeSetActivate(true);

							obj.Child("Present").SafeSetActivate(false);
							obj.Child("Avatar").SafeSetActivate(false);
							if (this.EventEscape) {
								cMaingameUI.eUIType[] present_equip = new cMaingameUI.eUIType[] {
									cMaingameUI.eUIType.Present_r_obj, cMaingameUI.eUIType.Present_s_obj, cMaingameUI.eUIType.Present_g_obj
								};
								cMaingameUI.eUIType[] avatar = new cMaingameUI.eUIType[] {
									cMaingameUI.eUIType.M_Avatar1, cMaingameUI.eUIType.M_Avatar2, cMaingameUI.eUIType.M_Avatar3, cMaingameUI.eUIType.M_Avatar4
								};
								// In escape mode, the player's own station shows the avatar copied
								// from M_Avatar slot my_station_no. A dropped-present station
								// shows the present sprite chosen by its dictionary value, an
								// index 0 to 2 into present_equip.
								if (station_data.id == own_station) {
									// 現在駅につき脱出対象
									GameObject icon_type = this.pMaingameUI.go(avatar[my_station_no]);
									obj.GetComponentInChild<RawImage>("Avatar").texture = icon_type.GetComponent<RawImage>().texture;
									obj.Child("Avatar").SafeSetActivate(true);
									obj.Child("Image2").SafeSetActivate(false);
								} else if (this.m_DroppedPresent.ContainsKey(station_data.id)) {
									GameObject item_type = this.pMaingameUI.go(present_equip[this.m_DroppedPresent[station_data.id]]);
									obj.GetComponentInChild<Image>("Present").sprite = item_type.GetComponent<Image>().sprite;
									obj.Child("Present").SafeSetActivate(true);
									obj.Child("Image2").SafeSetActivate(false);
								}
							} else if ((this.EventPassenger || this.EventMission) && this.m_EventDrawSwitching) {
								cMaingameUI.eUIType[] present_equip = new cMaingameUI.eUIType[] {
									cMaingameUI.eUIType.Present_r_obj, cMaingameUI.eUIType.Present_s_obj, cMaingameUI.eUIType.Present_g_obj
								};
								if (this.m_DroppedPresent.ContainsKey(station_data.id)) {
									GameObject item_type = this.pMaingameUI.go(present_equip[this.m_DroppedPresent[station_data.id]]);
									obj.GetComponentInChild<Image>("Present").sprite = item_type.GetComponent<Image>().sprite;
									obj.Child("Present").SafeSetActivate(true);
									if (this.EventMission) {
										Image target_present = obj.GetComponentInChild<Image>("Present");
										target_present.SetNativeSize();
										target_present.SetLocalScale(0.5f);
									}
									obj.Child("Image2").SafeSetActivate(false);
								}
							} else if (this.EventPACMAN) {
								// target_id stays 0 when the station is not in target_routes, so
								// such a slot shows player 0's avatar.
								int target_id = 0;
								if (target_routes.ContainsKey(station_data.id)) {
									target_id = target_routes[station_data.id];
								}
								// Below m_PlayerCount the target is a player shown by avatar.
								// Otherwise a monster sprite is numbered from 1 after
								// m_PlayerCount, so target_id = m_PlayerCount + 1 loads
								// "pacicon_monster_02", while a Master-type target always uses
								// "pacicon_monster_05".
								if (target_id < this.m_PlayerCount) {
									cPreferenceManager.cGameDataInfo.cPlayerInfo target = cSystem.PrefMgr.GameData.PlayerInfo[target_id];
									GameObject player_icon = obj.Child("Avatar").gameObject;
									player_icon.AddComponent<cAvatarIcon>();
									cAvatarIcon avatar_icon = player_icon.GetComponent<cAvatarIcon>();
									avatar_icon.SetAvatarID(target.Status.Avatar, true);
									player_icon.SetLocalScale(0.5f);
									obj.Child("Avatar").SafeSetActivate(true);
									obj.Child("Avatar").SetLocalPositionY(35.0f);
								} else {
									cPreferenceManager.cGameDataInfo.cPlayerInfo target = cSystem.PrefMgr.GameData.PlayerInfo[target_id];
									Image monster_icon = obj.GetComponentInChild<Image>("Present");
									if (target.Status.type == (int)cPlayer.eCharaType.Master) {
										monster_icon.sprite = this.GetSprite(this.m_PACMANSprites, "pacicon_monster_05");
									} else {
										monster_icon.sprite = this.GetSprite(this.m_PACMANSprites, "pacicon_monster_" + string.Format("{0:00}", target_id - this.m_PlayerCount + 1));
									}
									// The icon is set to native size, then scaled back to its
									// previous height: an old height of 40 and a native height of
									// 80 give a scale of 0.5.
									Vector2 old_size = monster_icon.GetComponent<RectTransform>().sizeDelta;
									monster_icon.SetNativeSize();
									Vector2 new_size = monster_icon.GetComponent<RectTransform>().sizeDelta;
									if (old_size.y != new_size.y) {
                                        // 縦サイズが違うときは調整する
                                        float local_rate = old_size.y / new_size.y;
										monster_icon.SetLocalScale(local_rate);
                                    }
                                    monster_icon.SafeSetActivate(true);
									monster_icon.SetLocalPositionY(35.0f);
								}
								obj.Child("Image2").SafeSetActivate(false);
								obj.Child("Text").SafeSetActivate(false);
							} else if (this.EventTagmatch || this.isCoinAtack) {
								cMaingameUI.eUIType[] present_equip = new cMaingameUI.eUIType[] {
									cMaingameUI.eUIType.Present_r_obj, cMaingameUI.eUIType.Present_s_obj, cMaingameUI.eUIType.Present_g_obj
								};
								if (this.m_DroppedPresent.ContainsKey(station_data.id)) {
									GameObject item_type = this.pMaingameUI.go(present_equip[this.m_DroppedPresent[station_data.id]]);
									obj.GetComponentInChild<Image>("Present").sprite = item_type.GetComponent<Image>().sprite;
									obj.Child("Present").SafeSetActivate(true);
									obj.Child("Image2").SafeSetActivate(false);
								}
							}
							this.m_NearDestination[i] = sort_goal[i];
						}
					}
				}
			}
			// Stored only after a recompute, so the next call on the same id takes the cached
			// path.
			this.m_setToDestination_preStation = current_id;
		}
		// m_MonsTargetPlayer lasts only for this call and is cleared on the cached path too.
		this.m_MonsTargetPlayer = false;
		// オペレートパネルからターンしたら消す
		if (this._PlayMakerFSM.Fsm.ActiveStateName == "OperateTurn") {
			// Nop
		} else { 
			// Outside the OperateTurn state, the slots are hidden again when the operated player
			// is computer-controlled or m_RelyFlag is set, even after being shown above.
			if (cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || this.m_RelyFlag) {
				for (int i = 0; i < 4; i++) {
					this.pMaingameUI.go(mainGameUI[i]).SafeSetActivate(false);
				}
			}
		}
	}

	/// <summary>
	/// With final_flag false, clears m_DestinationList, then adds goal panels, a Start panel and
	/// one panel per Large station. With final_flag true, it only appends the final-destination
	/// panels and returns early. In PACMAN, tag match or coin attack mode no goal panels are added,
	/// and the final call adds nothing.
	/// </summary>
	public void SetToDestinationMap(bool final_flag = false)
	{
		if (!final_flag) {
			this.ClearToDestinationMap();
		} else {
			// Nop
		}
		GameObject map_canvas = this.pMaingameUI.go(cMaingameUI.eUIType.ToDestinationBase);
		GameObject item_obj = this.pMaingameUI.go(cMaingameUI.eUIType.ToDestinationItem);
		cPreferenceManager.cGameDataInfo.cQuestStartInfo quest_info = cSystem.PrefMgr.GameData.QuestInfo;
		int[] goal = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;

		int current_id = this.GetNextLine(cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex).pMapPos);
		this.m_TransferNodeP.Clear();
		// This distance table from current_id to the quest goals is what the SetTransferStation2
		// calls in the loop read for the "あと N マス" labels.
		this.Get目的地距離(current_id, goal, true, null, null);

		if (this.EventPACMAN || this.EventTagmatch || this.isCoinAtack) {
			// パックマンは最終目的地の表示を省略
			if (final_flag) {
				return;
			}
		} else {
			for (int i = 0; i < goal.Length; i++) {
				// In the normal call the start station is skipped, because it gets its own Start
				// panel below.
				if (goal[i] == quest_info.StartStation && !final_flag) {		// 出発駅は追加割愛
					continue;
				}
				if (final_flag && !quest_info.is最終目的駅(i)) {
					continue;
				}

				GameObject point_obj = null;
				GameObject minimap_point = null;
				ePanelType type = ePanelType.Destination;
				// The final destination reuses the single ToDestinationItemFinal object and
				// m_MinimapFinalDestinationItem instead of cloning; other goals get fresh clones
				// of the item and minimap templates.
				if (quest_info.is最終目的駅(i)) {
					type = ePanelType.Final;
					point_obj = pMaingameUI.go(cMaingameUI.eUIType.ToDestinationItemFinal);     // 色が変わるだけ
					minimap_point = m_MinimapFinalDestinationItem;
				} else {
					type = ePanelType.Destination;
					point_obj = UnityEngine.Object.Instantiate(item_obj) as GameObject;     // 経由地・終点
					minimap_point = UnityEngine.Object.Instantiate(m_MinimapDestinationItem) as GameObject;
				}
				point_obj.SafeSetParent(map_canvas);
				point_obj.SetActive(true);
				if (minimap_point != null)
				{
					minimap_point.SafeSetParent(m_MinimapMapBase);
                    minimap_point.SetActive(true);
                }
				cServerConnectManager.cStationData signboard = cSystem.DatabaseMgr.GetStationInfo(goal[i]);
				point_obj.GetComponentInChild<Text>("Panel/Text").text = signboard.station_name;
				if (minimap_point != null)
				{
					minimap_point.GetComponentInChild<Text>("Text").text = signboard.station_name;
				}

				Transform frame_object = point_obj.transform.Find("Panel/Frame2");
				if (frame_object != null)
				{
					frame_object.GetComponent<Image>().color = this.GetColor(signboard.signboard_color);
				}

				int dist = this.SetTransferStation2(goal[i], -1, 0, true);

				Text distText = point_obj.GetComponentInChild<Text>("Panel/Text2");
				distText.text = "あと " + dist + "マス";

				// 同配置済みreomve
				for (int c = 0; c < this.m_DestinationList.Count; c++)
				{
					// The first earlier Destination or Large entry with the same station id is
					// destroyed and removed before the new one is added; Start and Final entries
					// with that id are left in place.
					if (this.m_DestinationList[c].id != goal[i])
					{
						continue;
					}
					if (this.m_DestinationList[c].type == ePanelType.Start)
					{
						continue;
					}
					if (this.m_DestinationList[c].type == ePanelType.Final)
					{
						continue;
					}
					if (this.m_DestinationList[c].item != null)
					{
						UnityEngine.Object.Destroy(this.m_DestinationList[c].item);
					}
					if (this.m_DestinationList[c].minimapitem != null)
					{
						UnityEngine.Object.Destroy(this.m_DestinationList[c].minimapitem);
					}
					this.m_DestinationList.RemoveAt(c);
					break;
				}
				this.m_DestinationList.Add(new cDestinationItem(VELDANIA.GridToWorld(signboard.Route_coordinate(), 0.5f), point_obj, minimap_point, goal[i], distText, type));
				// Hidden panels stay in the list; when the quest marks the destination invisible
				// or in escape mode, the minimap point is moved to last sibling and hidden as
				// well.
				if (!quest_info.visible目的地(i) || this.EventEscape || this.EventPACMAN || this.EventTagmatch || this.isCoinAtack) {
					point_obj.SetActive(false);
					if (minimap_point != null) {
						minimap_point.transform.SetAsLastSibling();
						minimap_point.SetActive(false);
					}
				}
			}
			if (final_flag) {
				// The final call resets m_RouteViewID to -1 before calling
				// OnClickRouteViewButton(true), then re-sorts and repositions without adding Start
				// or Large panels.
				if (this.m_RouteViewID >= 0) {
					this.m_RouteViewID = -1;
					this.OnClickRouteViewButton(true);
				}
				this.SortToDestinationMap();
				this.UpdateToDestinationMapPos();
				return;
			}
		}
		// Tag match and coin attack get no Start panel. The Start entry's minimap item is the
		// shared m_MinimapStartItem, whose label is renamed here.
		if (!this.EventTagmatch && !this.isCoinAtack) {
            cServerConnectManager.cStationData signboard2 = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.QuestInfo.StartStation);
            GameObject start_obj = UnityEngine.Object.Instantiate(this.pMaingameUI.go(cMaingameUI.eUIType.ToDestinationItemStart)) as GameObject;
            start_obj.SafeSetParent(map_canvas.transform);
            start_obj.GetComponentInChild<Text>("Panel/Text").text = signboard2.station_name;
            start_obj.SetActive(true);
            Transform frame_object = start_obj.transform.Find("Panel/Frame2");
            if (frame_object != null)
            {
                frame_object.GetComponent<Image>().color = this.GetColor(signboard2.signboard_color);
            }
            if (m_MinimapStartItem != null)
            {
                m_MinimapStartItem.transform.Find("Text").GetComponent<Text>().text = signboard2.station_name;
            }
            // Start and Large entries carry a null text field, so UpdateToDestinationMapLength and
            // the default-mode recompute in SetToDestination ignore them.
            this.m_DestinationList.Add(new cDestinationItem(VELDANIA.GridToWorld(signboard2.Route_coordinate(), 0.3f), start_obj, this.m_MinimapStartItem, signboard2.id, null, ePanelType.Start));
        }
		// Every Large station that is neither a quest destination nor the start station gets a
		// ConstStationItem panel with no minimap item.
		Dictionary<int, cServerConnectManager.cStationData> station_all = cSystem.DatabaseMgr.GetStationDic();
		List<int> station_large = new List<int>();
		foreach(var keyvalue in station_all) {
			if (keyvalue.Value.signboard_flag == (int)cServerConnectManager.eStationType.Large) {
				station_large.Add(keyvalue.Value.id);
			}
		}
		int[] station_large_array = station_large.ToArray();
		item_obj = this.pMaingameUI.go(cMaingameUI.eUIType.ConstStationItem);
		for (int i = 0; i < station_large_array.Length; i++)
		{
			int dest_id = station_large_array[i];
			if (System.Linq.Enumerable.Contains(cSystem.PrefMgr.GameData.QuestInfo.Destination, dest_id)) {
				// 目的地は登録済み
				continue;
			}
			if (cSystem.PrefMgr.GameData.QuestInfo.StartStation == dest_id) {
				// スタートは登録済み
				continue;
			}
            cServerConnectManager.cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(dest_id);
            GameObject point_obj = UnityEngine.Object.Instantiate(item_obj) as GameObject;
            point_obj.name = item_obj.name;
            point_obj.SafeSetParent(map_canvas);
            point_obj.SetActive(true);
            point_obj.GetComponentInChild<Text>("Panel/Text").text = station_data.station_name;

            Transform frame_object = point_obj.transform.Find("Panel/Frame2");
            if (frame_object != null)
            {
                frame_object.GetComponent<Image>().color = this.GetColor(station_data.signboard_color);
            }
            this.m_DestinationList.Add(new cDestinationItem(VELDANIA.GridToWorld(station_data.Route_coordinate(), 0.3f), point_obj, null, dest_id, null, ePanelType.Large));
        }
        this.SortToDestinationMap();
        this.UpdateToDestinationMapPos();
    }

	/// <summary>
	/// Does nothing without a main camera. Each entry's sort key is its viewport y times
	/// MINI_MAP_IMAGE_X, truncated, and the list is sorted ascending. Moving each item to sibling
	/// index 0 in that order reverses it: keys 10, 50, 90 end as siblings 90, 50, 10, so panels
	/// lower on screen draw on top.
	/// </summary>
	public void SortToDestinationMap()
	{
		if (cSystem.CameraMgr.pCameraMain == null)
		{
			return;
		}
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			Vector3 vector = cSystem.CameraMgr.pCameraMain.pCamera.WorldToViewportPoint(this.m_DestinationList[i].position);
			this.m_DestinationList[i].sort = (int)(vector.y * MINI_MAP_IMAGE_X);
		}
		this.m_DestinationList.Sort((cDestinationItem a, cDestinationItem b) => { return a.sort - b.sort; });
		// Every entry is expected to have a non-null item here, since SetSiblingIndex is called on
		// each.
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			this.m_DestinationList[i].item.transform.SetSiblingIndex(0);
		}
	}

	/// <summary>
	/// Projects each entry's world position through the main camera into canvas space: viewport
	/// (0.25, 0.5) on a canvas of size 800 by 600 gives local position (200, 300). Does nothing
	/// without a main camera, and entries with a null item are skipped.
	/// </summary>
	public void UpdateToDestinationMapPos()
	{
		if (cSystem.CameraMgr.pCameraMain == null)
		{
			return;
		}
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			Vector3 vector = cSystem.CameraMgr.pCameraMain.pCamera.WorldToViewportPoint(this.m_DestinationList[i].position);
			Vector2 vector2 = new Vector2(vector.x * this.m_DestinationCanvas.sizeDelta.x, vector.y * this.m_DestinationCanvas.sizeDelta.y);
			if (m_DestinationList[i].item != null)
			{
				m_DestinationList[i].item.transform.SetLocalPosition(vector2.x, vector2.y, 0f);
            }
		}
	}

	/// <summary>
	/// Refreshes the "あと N マス" labels of entries that have a text field. The NowStation value is
	/// overwritten by GetNextLine, and when that id is 100 or less the method returns without
	/// touching any label.
	/// </summary>
	public void UpdateToDestinationMapLength()
	{
		int current_id = 0;
		current_id = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
		current_id = this.GetNextLine(cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex).pMapPos);
		if (current_id > 100) {
			List<int> destination = new List<int>();
			for (int i = 0; i < this.m_DestinationList.Count; i++) {
				cDestinationItem item = this.m_DestinationList[i];
				if (item.text == null) {
					continue;
				}
				destination.Add(item.id);
			}

			// Rebuilds the shared table from current_id to all labelled entries, so the
			// SetTransferStation2 calls below read lengths from it.
			this.m_TransferNodeP.Clear();
			int[] elapse = this.Get目的地距離(current_id, destination.ToArray(), true, null, null);
			for (int i = 0; i < elapse.Length; i++) {
				int[] goal = this.Get目的地経路(current_id, (int)destination[i]);
				string s = "目的までの経路　";
				for (int j = 0; j < goal.Length; j++) {
					s += this.get駅名(goal[j]) + ":";
				}
			}
		} else {
			return;
		}
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			cDestinationItem item = this.m_DestinationList[i];
			if (item.text == null)
			{
				continue;
			}
			int length = this.SetTransferStation2(item.id, -1, 0, true);
			// A negative length is shown as a dash.
			if (length < 0)
			{
				item.text.text = "あと -マス";
			} else {
				item.text.text = "あと " + length + "マス";
			}
		}
	}

	/// <summary>
	/// Returns the station's name, or "未設定" when GetStationInfo returns null.
	/// </summary>
	public string get駅名(int station_id)
	{
		cServerConnectManager.cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(station_id);
		if (station_data == null) return "未設定";
		return station_data.station_name;
	}

	/// <summary>
	/// Empties m_DestinationList after destroying the cloned panel objects; returns at once when
	/// the list is already empty.
	/// </summary>
	public void ClearToDestinationMap()
	{
		if (this.m_DestinationList.Count <= 0)
		{
			return;
		}
		// Final entries and the minimap item of Start entries are dropped from the list but not
		// destroyed, because their objects are shared or reused.
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			// Start entries lose only their panel; their minimap item is m_MinimapStartItem, which
			// SetToDestinationMap renames and adds again.
			if (this.m_DestinationList[i].type == ePanelType.Start)
			{
				if (this.m_DestinationList[i].item != null)
				{
					UnityEngine.Object.Destroy(this.m_DestinationList[i].item);
				}
				continue;
			}
			if (this.m_DestinationList[i].type == ePanelType.Final)
			{
				continue;
			}
			if (this.m_DestinationList[i].item != null)
			{
				UnityEngine.Object.Destroy(this.m_DestinationList[i].item);
			}
			if (this.m_DestinationList[i].minimapitem != null)
			{
				UnityEngine.Object.Destroy(this.m_DestinationList[i].minimapitem);
            }
        }
		this.m_DestinationList.Clear();
	}

	/// <summary>
	/// Shows or hides the panels of every entry of one ePanelType; minimap items and entries with a
	/// null item are left untouched.
	/// </summary>
	public void ActivateToDestinationMap(bool flag, ePanelType type)
	{
		for (int i = 0; i < this.m_DestinationList.Count; i++)
		{
			if (this.m_DestinationList[i].type == type)
			{
				if (this.m_DestinationList[i].item != null)
				{
					this.m_DestinationList[i].item.SafeSetActivate(flag);
                }
			}
		}
	}
}
