/*
 * Computes the main game's card-usability checks and its station distances and routes.
 * CheckUseSkill, SetUseTrainMask and CheckPower decide which train-card slots are shown, enabled
 * or affordable. IsNextStation and Get路線内距離 count steps along a single route, and a closed segment
 * can cut the count short. Get目的地距離 builds a station graph from m_TransferNode plus extra nodes,
 * runs Dijkstra's algorithm over it, and can store the resulting table in m_TransferNodeP.
 * Get目的地経路 then walks that stored table backwards, so it needs an earlier Get目的地距離 call with
 * set_flag true.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインゲーム画面.
/// </summary>
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// スキル発動可否.
	/// </summary>
	public void CheckUseSkill(int idxPlayer, bool effect_flag = true)
	{
		// These four arrays run in parallel, and entry i in each one addresses card slot i. The
		// loop below therefore needs TrainCard.Length to be at most five.
		cMaingameUI.eUIType[] MaskNo = {
			cMaingameUI.eUIType.Button_Train1_Mask,
			cMaingameUI.eUIType.Button_Train2_Mask,
			cMaingameUI.eUIType.Button_Train3_Mask,
			cMaingameUI.eUIType.Button_Train4_Mask,
			cMaingameUI.eUIType.Button_Train5_Mask,
		};

		cMaingameUI.eUIType[] TrainNo = {
			cMaingameUI.eUIType.Button_Train1_Button,
			cMaingameUI.eUIType.Button_Train2_Button,
			cMaingameUI.eUIType.Button_Train3_Button,
			cMaingameUI.eUIType.Button_Train4_Button,
			cMaingameUI.eUIType.Button_Train5_Button,
		};

		cMaingameUI.eUIType[] TextSkillNo = {
			cMaingameUI.eUIType.Button_Train1_TextSkill,
			cMaingameUI.eUIType.Button_Train2_TextSkill,
			cMaingameUI.eUIType.Button_Train3_TextSkill,
			cMaingameUI.eUIType.Button_Train4_TextSkill,
			cMaingameUI.eUIType.Button_Train5_TextSkill,
		};

		cMaingameUI.eUIType[] SkillCountDownNo = {
			cMaingameUI.eUIType.Button_Train1_SkillCountDown,
			cMaingameUI.eUIType.Button_Train2_SkillCountDown,
			cMaingameUI.eUIType.Button_Train3_SkillCountDown,
			cMaingameUI.eUIType.Button_Train4_SkillCountDown,
			cMaingameUI.eUIType.Button_Train5_SkillCountDown,
		};

		// スキル.
		for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard.Length; i++)
		{
			GameObject skill_image = pMaingameUI.go(TextSkillNo[i]);
			GameObject skill_countdown_image = pMaingameUI.go(SkillCountDownNo[i]);
			if (null != skill_image)
			{
				// A standby count of zero means the slot's skill is ready. Its label is shown and,
				// when effect_flag is true, pulses to 1.5x and back every 0.5s in an endless
				// ping-pong. Passing false refreshes visibility without adding a tween.
				if (m_SkillStandbyTurn[i] == 0)
				{
					cExtensions.SafeSetActivate(skill_image, true);

					if (effect_flag == true) {
						iTween.ScaleTo(skill_image, iTween.Hash(
							"x", 1.5f,
							"y", 1.5f,
							"z", 1.5f,
							"time", 0.5f,
							"looptype", iTween.LoopType.pingPong));
					}

					// The button is re-enabled and its mask hidden only when no unusable count
					// remains for the slot. A positive count leaves the button as it was, which
					// may be disabled by SetUseTrainMask.
					if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.unusableDeckCard[i] <= 0)
					{
						Button button = pMaingameUI.go(TrainNo[i]).transform.GetComponent<Button>();
						button.interactable = true;

						GameObject mask_image = pMaingameUI.go(MaskNo[i]);
						if (null != mask_image)
						{
							cExtensions.SafeSetActivate(mask_image, false);
						}
					}
				}
				else
				{
					// While standby turns remain, the ready label is hidden and the countdown
					// below takes its place.
					cExtensions.SafeSetActivate(skill_image, false);
				}
			}
			
			if (null != skill_countdown_image)
			{
				// The countdown sprite name comes from the remaining turns padded to two digits,
				// so 3 turns selects "count_down_03".
				int skillStandby = m_SkillStandbyTurn[i];
				if (skillStandby > 0)
				{
					cExtensions.SafeSetActivate(skill_countdown_image, true);
					Sprite spriteSkillStandby = GetSprite("Texture/UI/atlas/MainGameUI", "count_down_" + string.Format("{0:00}", skillStandby));
					var skilStandbyComponent = skill_countdown_image.transform.GetComponent<Image>();

					skilStandbyComponent.sprite = spriteSkillStandby;

					if (effect_flag == true) {
						// The second tween is delayed by the first one's 0.2s duration. The image
						// grows to 2x and only then shrinks back, giving one pop per refresh.
						iTween.ScaleTo(skill_countdown_image, iTween.Hash(
							"x", 2f,
							"y", 2f,
							"z", 2f,
							"time", 0.2f));
						iTween.ScaleTo(skill_countdown_image, iTween.Hash(
							"x", 1f,
							"y", 1f,
							"z", 1f,
							"time", 0.2f,
							"delay", 0.2f));
					}
				}
				else
				{
					// A standby count of zero or below hides the countdown image.
					cExtensions.SafeSetActivate (skill_countdown_image, false);
				}
			}
		}
	}

	/// <summary>
	/// 下車設定.
	/// </summary>
	public void CheckAlighting(int idxPlayer,int id駅)
	{
		// Only caches the player's answer for station id駅 in m_IsAlighting. Nothing else is
		// changed here.
		m_IsAlighting = cSystem.CharacterMgr.Player(idxPlayer).can降車(id駅);
	}

	/// <summary>
	/// パワー判定.
	/// </summary>
	public bool CheckPower(int idxPlayer, cServerConnectManager.cTrainCardData mstTrainCard)
	{
		// Checks run in priority order. A positive NoPower, Skill_NoPowerFlag or UseBoost 9 each
		// allow the card without looking at its cost. Only otherwise is the card's cost compared
		// with the player's stock.
		bool fuel_flag = false;

		if (0 < cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.NoPower)
		{
			fuel_flag = true;
		}
		else if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Skill_NoPowerFlag == true)
		{
			fuel_flag = true;
		}
		else if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseBoost == 9) // ターミネーターT1000 無限移動加速.
		{
			fuel_flag = true;
		}
		else if (mstTrainCard.dmu_flag == 0)
		{
			// A dmu_flag of 0 selects the electric path, tested against ElectricPower. Any other
			// value uses fcost against FuelPower.
			int ecost = mstTrainCard.ecost;
			if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseItem == 3) // 高性能バーナー 消費合計が1/4になる.
			{
				// Ceiling division keeps any nonzero cost at 1 or more. For example, ecost 10
				// becomes ceil(2.5) = 3 with UseItem 3, and ceil(1.0) = 1 with UseItem 4. Because
				// of else-if, only one reduction applies.
				ecost = (int)System.Math.Ceiling(mstTrainCard.ecost / 4f);
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseItem == 4) // 轟炎バーナーR 消費合計が1/10になる.
			{
				ecost = (int)System.Math.Ceiling(mstTrainCard.ecost / 10f);
			}
			if (ecost <= cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.ElectricPower)
			{
				fuel_flag = true;
			}
		}
		else
		{
			// This is the same reduction as the electric path, applied to the fuel cost.
			int fcost = mstTrainCard.fcost;
			if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseItem == 3) // 高性能バーナー 消費合計が1/4になる.
			{
				fcost = (int)System.Math.Ceiling(mstTrainCard.fcost / 4f);
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseItem == 4) // 轟炎バーナーR 消費合計が1/10になる.
			{
				fcost = (int)System.Math.Ceiling(mstTrainCard.fcost / 10f);
			}
			if (fcost <= cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.FuelPower)
			{
				fuel_flag = true;
			}
		}

		// True means the card's move can be paid for, or needs no payment.
		return fuel_flag;
	}

	/// <summary>
	/// カードの移動ステップ内で目的地があるか確認.
	/// このトレインカードで移動できる駅と移動経路を得る.
	/// </summary>
	/// <returns>ゴールまでの残りの歩数.</returns>
	public int IsNextStation(int station_id, int target_station, int prev_station, int route, int count = 0)
	{
		// Standing on the target returns count + 1. A target found by scanning returns distance +
		// count instead.
		if (station_id == target_station)
		{
			return count + 1; // インデックスを満たしたときにカウントする.
		}

		// An unknown route skips every scan and ends at -9999.
		cServerConnectManager.cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(route);
		if (null != route_data)
		{
			int[] stop_station_ids = route_data.Stop_station_ids();
			// Every occurrence of station_id in the stop list is tried. The first occurrence that
			// reaches the target in an allowed direction returns.
			for (int i = 0; i < stop_station_ids.Length; i++)
			{
				int to_forward = -1;
				int to_back = -1;
				if (stop_station_ids[i] == station_id)
				{
					// 今いる駅の配列インデックスから後ろにカウントして、マッチしたところまでのカウント数を得る.
					if (i > 0 && prev_station != stop_station_ids[i - 1])
					{
						// The backward scan is skipped when prev_station is the entry just before
						// i, which forbids turning back the way the player came. For example, with
						// stops [A,B,C,D,E], standing at C (i = 2), arriving from D and targeting
						// A, this scan gives to_forward = 2 and the forward scan is skipped.
						for (int index = i - 1; index >= 0; index--)
						{
							// With m_RoadClosedCeckFlag set, a scan stops at the first segment
							// GetNextStationCourse cannot connect. Stations beyond a closed
							// section are then not counted.
							if (m_RoadClosedCeckFlag == true)
							{
								if (GetNextStationCourse(stop_station_ids[index + 1], stop_station_ids[index]) < 0)
								{
									break;
								}
							}
							if (stop_station_ids[index] == target_station)
							{
								to_forward = i - index;
								break;
							}
						}
						// On the loop line, a failed backward scan wraps around from the last
						// index down to i + 1. For length 5, i = 1 and the target at index 4, the
						// result is 1 + (5 - 4) = 2.
						if (to_forward == -1 && route == LOOP_LINE_NO) // 逆順前後
						{
							for (int index = stop_station_ids.Length - 1; index > i; index--)
							{
								if (m_RoadClosedCeckFlag == true)
								{
									if (index == (stop_station_ids.Length - 1))
									{
										// The wrap starts with the segment joining the first entry
										// to the last one, which closes the ring.
										if (GetNextStationCourse(stop_station_ids[0], stop_station_ids[index]) < 0)
										{
											break;
										}
									}
									else
									{
										if (GetNextStationCourse(stop_station_ids[index + 1], stop_station_ids[index]) < 0)
										{
											break;
										}
									}
								}
								if (stop_station_ids[index] == target_station)
								{
									to_forward = i; // 現在の駅の順番に、逆順の残りの距離を足す.
									to_forward += (stop_station_ids.Length - index);
									break;
								}
							}
						}
					}
					// 今いる駅の配列インデックスから前にカウントして、マッチしたところまでのカウント数を得る.
					if (i < stop_station_ids.Length - 1 && prev_station != stop_station_ids[i + 1])
					{
						// The forward scan mirrors the backward one. It is skipped when
						// prev_station is the entry just after i.
						for (int index = i + 1; index < stop_station_ids.Length; index++)
						{
							if (m_RoadClosedCeckFlag == true)
							{
								if (GetNextStationCourse(stop_station_ids[index - 1], stop_station_ids[index]) < 0)
								{
									break;
								}
							}
							if (stop_station_ids[index] == target_station)
							{
								to_back = index - i;
								break;
							}
						}
						if (to_back == -1 && route == LOOP_LINE_NO) // 逆順前後
						{
							// The forward wrap continues from index 0 up to i - 1. For length 5, i
							// = 3 and the target at index 0, the result is (5 - 3) + 0 = 2.
							for (int index = 0; index < i; index++)
							{
								if (m_RoadClosedCeckFlag == true)
								{
									if (index == 0)
									{
										// This segment joins the last entry back to the first,
										// closing the ring in this direction.
										if (GetNextStationCourse(stop_station_ids[stop_station_ids.Length - 1], stop_station_ids[index]) < 0)
										{
											break;
										}
									}
									else
									{
										if (GetNextStationCourse(stop_station_ids[index - 1], stop_station_ids[index]) < 0)
										{
											break;
										}
									}
								}
								if (stop_station_ids[index] == target_station)
								{
									to_back = stop_station_ids.Length - i; // 現在の駅の順番に、逆順の残りの距離を足す.
									to_back += index;
									break;
								}
							}
						}
					}

					// 経路上に目的地があるか.
					if (to_forward >= 0 && to_back >= 0)
					{
						// The shorter direction wins. A tie returns to_back.
						if (to_forward < to_back)
						{
							return to_forward + count;
						}
						else
						{
							return to_back + count;
						}
					}
					else if (to_forward >= 0)
					{
						return to_forward + count;
					}
					else if (to_back >= 0)
					{
						return to_back + count;
					}
				}
			}
		}

		// -9999 means the target was not reached from station_id in any allowed direction on this
		// route.
		return -9999;
	}

	/// <summary>
	/// 使用するカードに該当する方向.
	/// </summary>
	public int GetUseCardNextStation(int station_id, int target_station, cServerConnectManager.cTrainCardData use_train_card)
	{
		// The operating player is always used; no player index is passed in.
		int idxPlayer = cSystem.CharacterMgr.OperatePlayerIndex;
		cPlayer player = cSystem.CharacterMgr.OperatePlayer();
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_pref = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		cServerConnectManager.cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(station_id);
		int[] stop_ids = use_train_card.Stop_station_ids();
		int use_card_next_station_id = 0;

		// step is used below as the player's index into the card's stop list, so it must be below
		// stop_ids.Length.
		int step = GetUseCardMoveStep(station_data, use_train_card, idxPlayer);
		int use_card_target_index = 0;

		// 移動ステップマイナスは0に、開始か途中下車のとき.
		if (step < 0)
		{
			// A negative step is clamped to 0. The exception is when NowStation equals
			// TurnPrevStation; step then becomes the first index of NowStation in the stop list,
			// or -1 if it is absent.
			step = 0;
			if (player_pref.Status.NowStation == player_pref.Status.TurnPrevStation)
			{
				// 妖怪だと事件が起きた場所の駅から動くので配列内のインデックスを取得して移動ステップとする.
				step = Array.IndexOf(use_train_card.Stop_station_ids(), player_pref.Status.NowStation);
			}
		}

		// 停車駅からの距離を調べ一番近い方向を求める.
		int card_target_id = -1;
		// The backward scan finds the nearest target occurrence at or before step. The forward
		// scan replaces it only when strictly closer, so a tie keeps the backward index.
		// use_card_target_index stays 0 when the target is absent.
		for (int i = step; i >= 0; i--)
		{
			if (stop_ids[i] == target_station)
			{
				card_target_id = step - i;
				use_card_target_index = i;
				break;
			}
		}
		
		for (int i = step; i < stop_ids.Length; i++)
		{
			if (stop_ids[i] == target_station)
			{
				if (card_target_id > i - step || card_target_id == -1)
				{
					card_target_id = i - step;
					use_card_target_index = i;
				}
				break;
			}
		}

		// 通過する駅の数をカウント
		int[] via_ids = use_train_card.Via_station_ids();
		// This counts the occurrences of station_id in stop_ids up to and including step. A
		// station the card visits twice is then matched to the correct occurrence in via_ids.
		int station_count = 0;
		for(int i = 0; i <= step; i++)
		{
			if(stop_ids[i] == station_id)
			{
				station_count += 1;
			}
		}

		int via_count = 0;
		for(int i = 0; i < via_ids.Length; i++)
		{
			if(via_ids[i] == station_id)
			{
				via_count += 1;
				// On the matching occurrence, the preceding via entry is chosen when the target
				// lies behind step, and the following entry otherwise. If no occurrence matches,
				// use_card_next_station_id stays 0.
				if(station_count == via_count)
				{
					// 経由駅は配列の前後のどちらの駅に送るかステップの前後から判断する
					if(step > use_card_target_index)
					{
						// 停車駅IDへ
						use_card_next_station_id = via_ids[i - 1];
					}
					else
					{
						// 通過駅IDへ
						use_card_next_station_id = via_ids[i + 1];
					}
					break;
				}
			}
		}

		// Each of the four direction slots lists candidate neighbours, which are corrected before
		// comparison. The first direction index 0–3 leading to the chosen neighbour is returned,
		// or -1 if none does.
		for (int i = 0; i < 4; i++)
		{
			int[] results_ids = cServerConnectManagerExt.Next_station_id (station_data, i);
			for (int k = 0; k < results_ids.Length; k++)
			{
				// Station 101 always uses correction flag 2. Other stations use flag 2 only for an
				// S_Exp card, or a card whose relay types include S_Exp.
				if (station_id == 101)
				{
					results_ids[k] = CheckStationIdCorrection(idxPlayer, results_ids[k], i, 2);
				}
				else
				{
					bool relayFlag = false;

					int [] sp_list = SplitStation(use_train_card.relay_card_types);

					if (Array.IndexOf (sp_list, (int)TRAIN.CardType.S_Exp) >= 0) {
						relayFlag = true;
					}

					if (use_train_card.card_type == (int)TRAIN.CardType.S_Exp || relayFlag == true)
					{
						results_ids[k] = CheckStationIdCorrection(idxPlayer, results_ids[k], i, 2);
					}
					else
					{
						results_ids[k] = CheckStationIdCorrection(idxPlayer, results_ids[k], i);
					}
				}

				if (results_ids[k] == use_card_next_station_id)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// 路線上の距離.
	/// </summary>
	public int Get路線内距離(int station_id1, int station_id2, int route)
	{
		// 9999 is the unreachable distance, the same value Get目的地距離 reports for unreached targets.
		int ret_count = 0;
		cServerConnectManager.cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(route);
		if (null == route_data)
		{
			Debug.LogWarning("現在の路線情報が見つかりません。 NowRoute:" + route);
			return 9999;
		}

		int[] stop_station_array = cServerConnectManagerExt.Stop_station_ids(route_data);
		if (null == stop_station_array)
		{
			Debug.LogWarning("現在の路線情報の駅が見つかりません。 stop_station_ids:" + route_data.stop_station_ids);
			return 9999;
		}

		// ループ線だけは、北大曲まで行ったら南大曲まで飛んでしまうので、回避。
		if (route == LOOP_LINE_NO)
		{
			/// 駅が２駅ごとに登録途なので、一時リストに格納
			List<int> stop_id_list = new List<int>();
			// The loop line's stop list is deduplicated in first-appearance order, so each station
			// has one ring index.
			foreach (int i in stop_station_array)
			{
				if (!stop_id_list.Contains(i)) // 格納駅に含まれていなかったら格納
				{
					stop_id_list.Add(i);
				}
			}
			/// C#標準の配列に格納しなおす
			int[] loop_stop_station_array = stop_id_list.ToArray();

			int s1_idx = Array.IndexOf(loop_stop_station_array, station_id1);
			int s2_idx = Array.IndexOf(loop_stop_station_array, station_id2);
			// The result is the shorter of the two ways around the ring. With 6 stations, s1 = 5
			// and s2 = 1, going directly is 4 and going around is 1 + 6 - 5 = 2, so 2 is returned.
			// Equal indices leave 0.
			if (s1_idx > s2_idx)
			{
				if ((s1_idx - s2_idx) < ((s2_idx + loop_stop_station_array.Length) - s1_idx))
				{
					ret_count = s1_idx - s2_idx;
				}
				else
				{
					ret_count = (s2_idx + loop_stop_station_array.Length) - s1_idx;
				}
			}
			if (s1_idx < s2_idx)
			{
				if ((s2_idx - s1_idx) < ((s1_idx + loop_stop_station_array.Length) - s2_idx))
				{
					ret_count = s2_idx - s1_idx;
				}
				else
				{
					ret_count = (s1_idx + loop_stop_station_array.Length) - s2_idx;
				}
			}
		}
		else
		{
			// IndexOf takes the first occurrence and returns -1 for a station not on the route.
			int s1_idx = Array.IndexOf(stop_station_array, station_id1);
			int s2_idx = Array.IndexOf(stop_station_array, station_id2);
			if (s1_idx > s2_idx)
			{
				// Within the span, the first position where stops[i] equals stops[i+2] (an
				// out-and-back pattern such as A,B,A) lowers the count by 2, once. For stops
				// [A,B,C,B,D] from D (4) to A (0), the count starts at 4, i = 1 matches B with B,
				// and the result is 2.
				ret_count = s1_idx - s2_idx;
				/// スキップ処理.
				for (int i = s2_idx; i < (s1_idx - 2); i++)
				{
					// The skip search stops when the lower index is -1 or i + 2 would leave the
					// array.
					if (s2_idx >= 0 && (i + 2) < stop_station_array.Length)
					{
						if (stop_station_array[i] == stop_station_array[i + 2])
						{
							/// イレギュラーな場合らしいので調査対象.
							ret_count -= 2;
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
			if (s1_idx < s2_idx)
			{
				// This is the same count and skip, for the case where station_id2 lies after
				// station_id1.
				ret_count = s2_idx - s1_idx;
				/// スキップ処理.
				for (int i = s1_idx; i < (s2_idx - 2); i++)
				{
					if (s1_idx >= 0 && (i + 2) < stop_station_array.Length)
					{
						if (stop_station_array[i] == stop_station_array[i + 2])
						{
							/// イレギュラーな場合らしいので調査対象.
							ret_count -= 2;
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
		}
		return ret_count;
	}

	/// <summary>
	/// 目的地までの距離を計算.
	/// </summary>	
	public int[] Get目的地距離(int now_station, int[] target_station, bool set_flag = true, int[] use_card_deck_ids = null, int[] use_card_ids = null)
	{
		// A now_station of 100 or below returns all zeros without touching m_TransferNodeP.
		int[] ret_counts = new int[target_station.Length];
		/// ノード情報のクローンを作成.
		Dictionary<int, TransferNode> tempTransfer = new Dictionary<int, TransferNode>();
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex];
		cPlayer player = cSystem.CharacterMgr.OperatePlayer();

		if (now_station <= 100)
		{
			return ret_counts;
		}

		// The working graph starts from m_TransferNode's nodes. Their reverse-edge lists are
		// cleared, so those lists hold only links added by this call.
		foreach (int key in m_TransferNode.Keys)
		{
			TransferNode temp;

			temp = new TransferNode();

			temp = m_TransferNode [key];

			tempTransfer.Add(key, temp);
			tempTransfer [key].edgesTo2.Clear (); 
			tempTransfer [key].edgesToRoute2.Clear ();
			tempTransfer [key].edgesCost2.Clear ();
		}

		int[] ryokaikan_station_id = null;
		int ryokaikan_count = 0;
		// 操作データが制御対象ではない、かつ.
		if (cSystem.CharacterMgr.IsMyOperate == false || m_RelyFlag == true)
		{
			//使用カードの停車駅を追加.
			//オフライン.
			if (cSystem.MultiPlayMgr.IsMultiMode == false || isMultiSender == true || m_OutOfConnection == true)
			{
				// The stop stations of the card in use become extra nodes, so costs to them are
				// computed too. Which flags allow this depends on operation, relay and multiplayer
				// state.
				if (player.pUseTrainCard != null)
				{
					ryokaikan_station_id = player.pUseTrainCard.Stop_station_ids();
					ryokaikan_count = ryokaikan_station_id.Length;
				}
			}
		}
		if (cSystem.CharacterMgr.IsMyOperate == true && m_RelyFlag == false)
		{
			//使用カードの停車駅を追加.
			//中継情報がない（中継送信者もここに入る）.
			if (player.pUseTrainCard != null && player.pUseTrainCard.relay_station_ids.Length == 0)
			{
				// The operating player's own card is used only when it has no relay stations.
				// Otherwise ryokaikan_station_id stays null and ryokaikan_count stays 0.
				ryokaikan_station_id = player.pUseTrainCard.Stop_station_ids();
				ryokaikan_count = ryokaikan_station_id.Length;
			}
		}
		else
		{
			//使用カードは中継受信時にセットされます.
		}

		// These ids are added as nodes only when EventPACMAN and m_MonsTargetPlayer both hold.
		int[] screen_ban = { 
			106, 101, 105, 1300, 1299, 708, 706, 707 
		};
		List<int> add_target_station = new List<int>();

		//target_station::Outline 現在のポジションからほしい目的地の距離
		foreach (int ts in target_station)
		{
			add_target_station.Add(ts);
		}
		
		for (int i = 0; i < ryokaikan_count; i++)
		{
			add_target_station.Add(ryokaikan_station_id[i]);
		}
		
		if (EventPACMAN && m_MonsTargetPlayer)
		{
			foreach (int v in screen_ban)
			{
				add_target_station.Add(v);
			}
		}
		// now_station is added last, so Dijkstra's algorithm has a source node even when it is
		// missing from the base graph.
		add_target_station.Add(now_station);

		for (int j = 0; j < add_target_station.Count; j++)
		{
			int t = add_target_station[j];
			// Stations already in the graph, including repeats earlier in this list, are skipped
			// and keep their existing edges.
			if (tempTransfer.ContainsKey(t) == true)
			{
				//すでにルート上で見つけた駅が目的地だった場合.
				continue;
			}

			// テンポラリデータベのノードを作成.
			cServerConnectManager.cStationData stationinfo = cSystem.DatabaseMgr.GetStationInfo(t);

			//data.edgesTo 寄れる駅（駅コード）
			//data.edgesToRoute 使う路線（路線コード）
			//data.edgesCost 寄れる駅までにかかるコスト
			TransferNode data2;
			// A new node starts at cost -1, which the search treats as not yet reached.
			data2 = new TransferNode();
			data2.edgesTo = new List<int>();
			data2.edgesToRoute = new List<int>();
			data2.edgesCost = new List<int>();
			data2.edgesTo2 = new List<int> ();
			data2.edgesToRoute2 = new List<int> ();
			data2.edgesCost2 = new List<int> ();

			data2.isSetNode = false;
			data2.cost = -1;    // 暫定距離.
			data2.stationId = t;    // 向かう駅のID.
			data2.preStationId = -1;    // ルートIDからやってきた駅.
			data2.preRouteId = -1; // ゴールから来た時、どの路線から来たか.
			data2.routeIds = cServerConnectManagerExt.Routes_ids(stationinfo); // その駅が持つルートID達

			// m_TransferNodeに別ルートが存在する場合の考慮.
			cServerConnectManager.cStationData ColonDataInfo = cSystem.DatabaseMgr.GetStationInfo(t);
			int[] Route_ids2 = cServerConnectManagerExt.Routes_ids(ColonDataInfo);


			// Edges are built only for the station's first route, so Routes_ids must return at
			// least one id.
			int Temp_route2 = Route_ids2[0];
			/// ここからのルーティポイントをそれぞれ設定


			foreach (int w in tempTransfer.Keys)
			{
				// The new node links to every existing node that shares that route, whatever their
				// order along it. Each link costs the in-route distance from Get路線内距離.
				if (tempTransfer[w].routeIds.Contains(Temp_route2))
				{
					// 使わない路線もあったり.
					cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo(Temp_route2);

					// On routes with route_search 0, outside the PACMAN event, a neighbour must be
					// a stop of the card in use, or of the deck or free card given for target j.
					// Extra nodes past target_station.Length skip the deck and free-card filters.
					if (route.route_search == 0 && EventPACMAN == false)
					{
						if (player.pUseTrainCard != null)
						{
							//停車駅ではない場所には移動できない.
							if (Array.IndexOf(cServerConnectManagerExt.Stop_station_ids(player.pUseTrainCard), w) < 0)
							{
								continue;
							}
						}
						else if (use_card_deck_ids != null)
						{
							//デッキ内のカードを使用時.
							if (j < target_station.Length)
							{
								// use_card_deck_ids[j] is a slot index into the player's
								// TrainCard. Both card arrays must be at least
								// target_station.Length long when passed.
								cServerConnectManager.cTrainCardData target_card = cSystem.DatabaseMgr.GetTrainInfo(player_info.TrainCard[use_card_deck_ids[j]]);

								//停車駅ではない場所には移動できない.
								if (target_card == null)
								{
									continue;
								}
								if (Array.IndexOf(cServerConnectManagerExt.Stop_station_ids(target_card), w) < 0)
								{
									continue;
								}
							}
						}
						else if (use_card_ids != null)
						{
							//フリーカードを使用時.
							if (j < target_station.Length)
							{
								cServerConnectManager.cTrainCardData target_card = cSystem.DatabaseMgr.GetTrainInfo(use_card_ids[j]);

								//停車駅ではない場所には移動できない.
								if (target_card == null)
								{
									continue;
								}
								if (Array.IndexOf(cServerConnectManagerExt.Stop_station_ids(target_card), w) < 0)
								{
									continue;
								}
							}
						}
					}

					// 路線内の移動が出来ないところは除くなど...
					int tempint = Get路線内距離(t, w, Temp_route2);

					// Routes listed in the EXCLUDE_ROUTES common value get a 999 penalty unless t
					// is a stop of the card in use. They stay reachable, but only as a last
					// resort.
					if (m_MonsTargetPlayer)
					{
						/// 経路拘束パラメータを考慮.
						string command = cSystem.DatabaseMgr.GetMstCommons("EXCLUDE_ROUTES").value;

						int[] result = SplitStation(command);
						if (Array.IndexOf(result, Temp_route2) >= 0)
						{
							if (ryokaikan_station_id != null)
							{
								if (Array.IndexOf(ryokaikan_station_id, t) < 0)
								{
									tempint += 999;
								}
							}
							else
							{
								tempint += 999;
							}
						}
					}

					data2.edgesTo.Add(w);
					data2.edgesToRoute.Add(Temp_route2);
					data2.edgesCost.Add(tempint);
				}
			}

			//相互で Graph を作る
			for (int i = 0; i < data2.edgesTo.Count; i++)
			{
				// Each neighbour gets a reverse edge back to t in its edgesTo2 list, added once
				// per t, so the search can move both ways.
				int index = data2.edgesTo[i];

				if (tempTransfer[index].edgesTo2.Contains(t) == false)
				{
					tempTransfer[index].edgesTo2.Add(t);
					tempTransfer[index].edgesToRoute2.Add(Temp_route2);
					tempTransfer[index].edgesCost2.Add(data2.edgesCost[i]);
				}
			}

			// ループ線対策も終わり#########

			// データベースに格納.
			// 複数ルートから到達した時は、最初にセットしたものが前.
			tempTransfer[t] = data2;
		}

		// ##### ここが本番です。
		// ダイクストラ法.
		// ダイクストラ法だけど、今回は2地点間の最短を求める.

		int loops = 0;
		while (true)
		{
			TransferNode node;
			node = new TransferNode();
			node.edgesTo = new List<int>();
			node.edgesToRoute = new List<int>();
			node.edgesCost = new List<int>();
			node.edgesTo2 = new List<int>();
			node.edgesToRoute2 = new List<int>();
			node.edgesCost2 = new List<int>();

			node.isSetNode = false;
			// -2 marks that no candidate has been picked yet in this scan.
			node.cost = -2;    // 暫定距離.
			node.preStationId = -1;    // ルートIDからやってきた駅.
			node.preRouteId = -1; // ゴールから来た時、どの路線から来たか.
			
			TransferNode temp;
			temp = new TransferNode();
			loops++;

			// After 40000 rounds the search logs an error and stops, leaving the remaining nodes
			// with their current costs.
			if (loops > 40000)
			{
				Debug.LogError("エラー。 ムゲンループになっている");
				break;
			}
			foreach (int key in tempTransfer.Keys)
			{
				temp = tempTransfer[key];
				// now_station is forced to cost 0 on every scan, so it is the first node
				// finalized.
				if (key == now_station)
				{
					temp.cost = 0;
				}

				// 直接つながっていない駅はなし.
				if (temp.isSetNode == true || temp.cost < 0)
				{
					continue;
				}

				// Finalized nodes and nodes still at a negative cost are skipped. The first
				// eligible node becomes the candidate, and later nodes replace it only when
				// strictly cheaper.
				if (node.cost == -2)
				{
					node = temp;
					continue;
				}

				// 最小コストを適用.
				if (temp.cost < node.cost)
				{
					node = temp;
					continue;
				}
			}
			
			// No candidate means every reachable node is finalized. Unreachable nodes keep cost
			// -1.
			if (node.cost == -2)
			{
				break;    // 値がセットされている場所がもうない, 現在地からつながっていないところを除く.
			}

			// The cheapest node is finalized and written back before its edges are relaxed.
			node.isSetNode = true;  // 確定済みノードにする.
			tempTransfer[node.stationId] = node; // データ登録.

			//ノードに隣接するノードのコストを確認
			List<int> removeList = new List<int>();
			// A neighbour is updated when unreached or when the new cost is lower. For example, a
			// node at cost 3 with an edge of 2 lowers a neighbour at 6 to 5. preStationId and
			// preRouteId record the link that Get目的地経路 later follows.
			for (int i = 0; i < node.edgesTo.Count; i++)
			{
				if (tempTransfer.ContainsKey(node.edgesTo[i]) == false)
				{
					//対象となるノードが存在しない
					Debug.LogError("エラー。 ノードが存在しない " + node.edgesTo[i]);
				}
				else
				{
					TransferNode adjacent = tempTransfer[node.edgesTo[i]];  // 隣接するノード.
					int cost = node.cost + node.edgesCost[i]; // このノードのコスト + ノード↔隣接ノードのコスト.
					bool f = (adjacent.cost < 0) || adjacent.cost > cost; // 隣接ノードのコストが 0以下 か コスト値更新の必要あり.

					if (f == true)
					{
						adjacent.cost = cost;   // コストを更新する.
						adjacent.preStationId = node.stationId;   // コストを更新しているので、やってきた駅も変わる.
						adjacent.preRouteId = node.edgesToRoute[i]; // コストを更新しているので、やってきたルートも変わる.
						tempTransfer[node.edgesTo[i]] = adjacent;   // 隣接ノードに計算値を格納。ノード情報は変わらないので、Keyはそのまま.
					}
				}
			}

			// 逆順Graph 取得も追加する
			for (int i = 0; i < node.edgesTo2.Count; i++)
			{
				// Reverse edges are relaxed the same way, so the graph behaves as undirected.
				if (tempTransfer.ContainsKey(node.edgesTo2[i]) == false)
				{
					//対象となるノードが存在しない
					Debug.LogError("エラー。 ノードが存在しない " + node.edgesTo2[i]);
				}
				else
				{
					TransferNode adjacent = tempTransfer[node.edgesTo2[i]];  // 隣接するノード.
					int cost = node.cost + node.edgesCost2[i]; // このノードのコスト + ノード↔隣接ノードのコスト.
					bool f = (adjacent.cost < 0) || adjacent.cost > cost; // 隣接ノードのコストが 0以下 か コスト値更新の必要あり.

					if (f == true)
					{
						adjacent.cost = cost;   // コストを更新する.
						adjacent.preStationId = node.stationId;   // コストを更新しているので、やってきた駅も変わる.
						adjacent.preRouteId = node.edgesToRoute2[i]; // コストを更新しているので、やってきたルートも変わる.
						tempTransfer[node.edgesTo2[i]] = adjacent;   // 隣接ノードに計算値を格納。ノード情報は変わらないので、Keyはそのまま.
					}
				}
			}
		}

		// Every target was added to tempTransfer, so this lookup finds it. Cost -1 becomes 9999.
		for (int k = 0; k < target_station.Length; k++)
		{
			if (tempTransfer[target_station[k]].cost == -1)
			{
				ret_counts[k] = 9999;
			}
			else
			{
				ret_counts[k] = tempTransfer[target_station[k]].cost;
			}
		}

		/// このタイミングでデータをグローバル化すると、全体的に保持することが可能.
		if (set_flag == true)
		{
			// The table is stored only when set_flag is true. Get目的地経路 reads the stored table.
			m_TransferNodeP = tempTransfer;
		}

		return ret_counts;
	}

	/// <summary>
	/// 移動経路取得.
	/// </summary>
	public int[] Get目的地経路(int now_station, int target_station)
	{
		// Expects m_TransferNodeP from the last Get目的地距離 call with set_flag true and the same
		// now_station.
		List<int> route_result = new List<int>();

		if (m_TransferNodeP.ContainsKey(target_station) == true)
		{
			// Follows preStationId back from the target. A chain T ← B ← N collects T then B and
			// is reversed to [B, T], so now_station is left out and the target is included. An
			// absent target yields an empty array.
			int rnode = m_TransferNodeP[target_station].stationId;
			while (true)
			{
				if (rnode == now_station)
				{
					break;
				}
				route_result.Add(rnode);
				// If the chain leaves the table, for example through an unreached node's
				// preStationId of -1, the error is logged and the partial path is returned.
				if (!m_TransferNodeP.ContainsKey(rnode))
				{
					SetErrorLog("Get目的地経路(" + now_station + "," + target_station + ")");
					SetErrorLog("★目的地の経路が途切れてる:" + rnode);
					break;
				}
				rnode = m_TransferNodeP[rnode].preStationId;
			}
		}
		route_result.Reverse();

		return route_result.ToArray();
	}

	/// <summary>
	/// 抽選番号を事件番号に変更.
	/// </summary>
	public int GetStationEventType(int event_type)
	{
		// set_val is MAP_ALL_SIZE_Y_MAX raised to m_EventTypeRand. Dividing and then taking the
		// remainder extracts that digit in base MAP_ALL_SIZE_Y_MAX, counted from the right
		// starting at 0. For base b and m_EventTypeRand 2, the result is (event_type / b²) % b. A
		// value below set_val gives 0, as the division would.
		int ret_event = 0;

		int set_val = 1;
		for (int i = 0; i < m_EventTypeRand; i++)
		{
			set_val = set_val * MAP_ALL_SIZE_Y_MAX;
		}

		if (event_type >= set_val)
		{
			ret_event = event_type / set_val;
		}
		else
		{
			ret_event = 0;
		}

		ret_event %= MAP_ALL_SIZE_Y_MAX;
		return ret_event;
	}

	/// <summary>
	/// 事件地点での抽選番号を取得.
	/// </summary>
	public int GetStationEventType(string event_type)
	{
		//注意：マジックナンバー！
		int[] splitStations;

		// Each character becomes its code minus '0', so digit characters give 0–9. The element
		// read is at m_EventTypeRand - 1, counted from the left starting at 1. For example, "352"
		// with m_EventTypeRand 2 gives 5, so m_EventTypeRand must be between 1 and the string
		// length.
		splitStations = System.Array.ConvertAll<char, int>(event_type.ToArray(), (char x) => { return x - '0'; });
		return splitStations[m_EventTypeRand - 1];
	}

	/// <summary>
	/// "_"区切りの文字列を配列に変換.
	/// </summary>
	public static int[] SplitStation(string station_txt)
	{
		// The result has one entry per '_'-separated piece, and pieces failing int.TryParse become
		// 0 instead of throwing. For example, "12_7_x" gives [12,7,0].
		int[] result = null;

		// 文字列と区切り文字を渡して分割数を指定した文字列配列.
		string[] temp = station_txt.Split(new char[] {
				'_'
		});

		result = new int[temp.Length];
		for (int i = 0; i < temp.Length; i++)
		{
			int _res;
			if( int.TryParse( temp [i], out _res) == false){
				_res = 0;
			}
			result [i] = _res;
		}

		return result;
	}


	///////////////////////////////////////
	/// 時限閉塞対応.///
	///////////////////////////////////////
	/// <summary>
	/// 進行方向.
	/// </summary>
	public int GetNextStationCourse(int from_station, int to_station, int card_type_flag = 0)
	{
		// Returns the first direction index 0–3 whose corrected neighbour list contains
		// to_station. It returns -1 when from_station is unknown or not adjacent, which
		// IsNextStation treats as a closed segment.
		cServerConnectManager.cStationData fromdata = cSystem.DatabaseMgr.GetStationInfo(from_station);
		if (null != fromdata)
		{
			for (int i = 0; i < 4; i++)
			{
				int[] results_ids = cServerConnectManagerExt.Next_station_id (fromdata, i);
				for (int k = 0; k < results_ids.Length; k++)
				{
					results_ids[k] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex, results_ids[k], i, card_type_flag);
					if (results_ids[k] == to_station)
					{
						return i;
					}
				}
			}
		}
		return -1;
	}


	public void SetUseTrainMask()
	{
		// Locks every slot: a mask is shown where the slot holds a card id above 0, arrows are
		// hidden, and buttons are disabled. CheckUseSkill re-enables ready slots.
		int idxPlayer = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		/// カードタイプのセット.

		cMaingameUI.eUIType[] MaskNo = {
			cMaingameUI.eUIType.Button_Train1_Mask,
			cMaingameUI.eUIType.Button_Train2_Mask,
			cMaingameUI.eUIType.Button_Train3_Mask,
			cMaingameUI.eUIType.Button_Train4_Mask,
			cMaingameUI.eUIType.Button_Train5_Mask,
		};

		cMaingameUI.eUIType[] TypeNo = {
			cMaingameUI.eUIType.Button_Train1_Arrow,
			cMaingameUI.eUIType.Button_Train2_Arrow,
			cMaingameUI.eUIType.Button_Train3_Arrow,
			cMaingameUI.eUIType.Button_Train4_Arrow,
			cMaingameUI.eUIType.Button_Train5_Arrow,
		};

		cMaingameUI.eUIType[] TrainNo = {
			cMaingameUI.eUIType.Button_Train1_Button,
			cMaingameUI.eUIType.Button_Train2_Button,
			cMaingameUI.eUIType.Button_Train3_Button,
			cMaingameUI.eUIType.Button_Train4_Button,
			cMaingameUI.eUIType.Button_Train5_Button,
		};

		for (int i = 0; i < player_info.TrainCard.Length; i++)
		{
			if (player_info.TrainCard[i] > 0)
			{
				cExtensions.SafeSetActivate( pMaingameUI.go(MaskNo[i]), true);
			}

			cExtensions.SafeSetActivate(pMaingameUI.go(TypeNo[i]), false);

			Button skill = pMaingameUI.go(TrainNo[i]).transform.GetComponent<Button>();
			skill.interactable = false;
		}
		cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Text_UseTrainCard), false);
	}

	/// <summary>
	/// カード使用ポップアップ.
	/// </summary>
	public void SetUsePopupTrain()
	{
		// Uses the stored m_UseTrainIndex, which must already point at the chosen slot.
		this.SetUsePopupTrain(m_UseTrainIndex);
	}
}
