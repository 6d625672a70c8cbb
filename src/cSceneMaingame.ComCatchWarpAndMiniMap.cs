/*
 * After a computer player is caught, this code places a present effect at its train, draws and
 * counts one present rarity, and scatters more presents on free stations. It then warps the caught
 * player to a station from a master list and, under Photon, sends the result to the other clients.
 * It also links a player's train onto another's and unlinks it again, toggles free camera movement
 * along with its reset button, and centres and clamps the minimap on the operating player.
 * SetupMiniMap fills m_MiniMapStationItems and m_MiniMapRouteItems, which the name toggles then
 * show or hide.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using UnityEngine.UI;

using Photon;

using HutongGames.PlayMaker;

public partial class cSceneMaingame : cScene
{
	//========================================================
	// プレゼント
	//========================================================

	/// <summary>
	/// 特産品プレゼント
	/// </summary>
	public void SetComCatchWarp()
	{
		//プレゼント一時的に祭に追加、ワープ入れる
		Dictionary<int, cServerConnectManager.cStationData> stationmst = cSystem.DatabaseMgr.GetStationDic();
		int Load_User = cSystem.CharacterMgr.pMyIndex;

		//色違いの特産プレゼントをランダムに仕込む（変更点）
		string present_box = string.Empty;
		// These three UseBoost values pick the all-colour box visual, and the same check below
		// forces present_id to 2, so the visual and the drawn rarity match.
		if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 2 ||
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 3 ||
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 14)
		{
			present_box = "Pbox_G_ALL";
		}
		else
		{
			present_box = "Pbox";
		}

		// An empty parent anchors the effect, and only the parent is kept in m_Pbox_effect, so
		// destroying it later removes the instantiated child too; when no prefab comes back, the
		// empty parent is still positioned and stored.
		GameObject present_effect = new GameObject();

		GameObject LoadEffect;

		LoadEffect = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", present_box);

		// 残像を削除
		if (LoadEffect != null)
		{
			GameObject obj = UnityEngine.GameObject.Instantiate(LoadEffect);
			obj.SafeSetParent(present_effect);
			obj.SafeSetActivate(true);
		}

		cPlayer player = cSystem.CharacterMgr.Player(m_CatchComId);

		// プレゼントを発生させるオブジェクトとエフェクトを等しい位置に配置する
		present_effect.transform.position = player.pModel.position;
		present_effect.name = "present_effect";
		// The previous effect is destroyed first, so only one present effect exists at a time.
		if (m_Pbox_effect != null){
		    GameObject.Destroy(m_Pbox_effect);
        }

		m_Pbox_effect = present_effect;


		//色違いプレゼントの抽選
		// default 10000:4000:1000
		int[] probability = new int[3] { int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_1").value), int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_2").value), int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PRESENTBOX_PROBABILITY_3").value) };
		// The weights start from three common master values, and per-session rarity entries then
		// override them: rarity n (1 to 3) replaces weight index n-1, and any other rarity value
		// is ignored.
		cServerConnectManager.cEventRarities[] probLst = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
		if (probLst != null)
		{
			for (int idx = 0; idx < probLst.Length; ++idx)
			{
				if(probLst[idx].rarity >= 1 && probLst[idx].rarity <= 3)
					probability[probLst[idx].rarity - 1] = probLst[idx].probability;
			}
		}
		int present_id = 0;
		int rand = 0;
		if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 2 ||
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 3 ||
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 14) {
			present_id = 2;
		} else {
			// Weighted draw: rand is in [0, sum), and weights are subtracted in order until rand
			// goes negative. With 10000:4000:1000 the sum is 15000, and rand 12000 goes to 2000
			// and then to -2000, giving id 1. If every weight is 0, Range(0,0) yields 0, rand
			// never goes below 0, and the id stays 0.
			rand = UnityEngine.Random.Range(0, probability.Sum());
			for (int i = 0; i < probability.Length; ++i) {
				rand -= probability[i];
				if (rand < 0) {
					present_id = i;
					break;
				}
			}
		}
		// The caught player's rarity is saved here because present_id is reused for each scattered
		// present below; this saved value is what the RPC sends.
		int catch_present_id = present_id;
		m_PresentCount[present_id]++;
		m_GetPresent[present_id]++;
		// The UI shows m_PresentCount after the increment.
		pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
		PlayGameMainSe("scene/s_l_init", "se_present_drop", false, 35);

		// Scattered count = a random 0 to 2 + EVENT_CAPTURE_ADD_NUM + the truncated special-card
		// values of Load_User's train cards. For example, a roll of 1, a master value of 2, and
		// cards worth 1.5 and 2 give 1 + 2 + (1 + 2) = 6.
		int countTemp = UnityEngine.Random.Range(0, 3);
		int value = 0;
		for(int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo[Load_User].TrainCard.Length; ++i)
		{

			var tc = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[Load_User].TrainCard[i]);
			if(tc != null)
			{
				var card = cSystem.DatabaseMgr.EventSpecialCards(tc.card_id);
				if (card != null)
				{
					float temp = 0;
					// An unparsable card value adds 0.
					float.TryParse(card.value, out temp);
					value += (int)temp;
				}
			}
		}
		
		int tempValue = 0;
		int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_CAPTURE_ADD_NUM").value, out tempValue);
		// A zero here covers both a parse failure and an explicit 0, and both fall back to 2.
		if (tempValue == 0) tempValue = 2;
		countTemp += (tempValue + value);
		for (int i = 0; i < countTemp; ++i)
		{
			int PresentStation = 0;
			// First pass: walk the area stations in dictionary order and take the first one that
			// is not a quest destination, passes CheckExcludeRoutes, holds no present and has no
			// player on it. Because m_DroppedPresent grows on each iteration, the next present
			// lands on the next free station.
			Dictionary<int, cServerConnectManager.cStationData> area = GetStationDataArea();
			for (int j = 0; j < area.Count; ++j)
			{
				var station = area.ElementAt(j).Value;
				if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(station.id))
				{
					continue;
				}
				var routes = station.Routes_ids();
				var check = CheckExcludeRoutes(routes);
				if (!check) continue;

				//設置済みならスルー
				if (m_DroppedPresent.ContainsKey(station.id))
				{
					continue;
				}
				// 列車がいる駅ならスルー
				bool occupied = false;
				for (int k = 0; k < cSystem.CharacterMgr.PlayerCount; ++k)
				{
					if (cSystem.PrefMgr.GameData.PlayerInfo[k].Status.NowStation == station.id)
					{
						occupied = true;
						break;
					}
				}
				if (occupied)
				{
					continue;
				}

				PresentStation = station.id;
				break;
			}

			// 置ける場所が見つからなかった時はランダムで探す
			if (PresentStation == 0)
			{
				// Fallback when the area yields nothing (0 marks not found): random stations from
				// the whole master are tried with the same filters until one passes.
				while (true)
				{
					var station = stationmst.ElementAt(UnityEngine.Random.Range(0, stationmst.Count)).Value;
					if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(station.id))
					{
						continue;
					}

					var routes = station.Routes_ids();
					var check = CheckExcludeRoutes(routes);
					if (!check) continue;

					//設置済みならスルー
					if (m_DroppedPresent.ContainsKey(station.id))
					{
						continue;
					}
					// 列車がいる駅ならスルー
					bool occupied = false;
					for (int j = 0; j < cSystem.CharacterMgr.PlayerCount; ++j)
					{
						if (cSystem.PrefMgr.GameData.PlayerInfo[j].Status.NowStation == station.id)
						{
							occupied = true;
							break;
						}
					}
					if (occupied)
					{
						continue;
					}

					PresentStation = station.id;
					break;
				}
			}

			//色違いプレゼントの抽選処理はここに置いてm_DroppedPresent対応
			// default 10000:4000:1000
			present_id = 0;
			if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 2 ||
				cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 3 ||
				cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == 14) {
				present_id = 2;
			} else {
				rand = UnityEngine.Random.Range(0, probability.Sum());
				for (int idx2 = 0; idx2 < probability.Length; ++idx2) {
					rand -= probability[idx2];
					if (rand < 0) {
						present_id = idx2;
						break;
					}
				}
			}
			// Each scattered present gets its own rarity draw, stored under its station ID.
			m_DroppedPresent[PresentStation] = present_id;
		}

		//固定ワープ
		var WarpStation = 0;
		// The warp candidates come from EVENT_CAPTURE_WARP_STATION_IDS and are shuffled, then
		// entries are picked at random until one is neither a destination nor excluded by route.
		var mst = SplitStation(cSystem.DatabaseMgr.GetMstCommons("EVENT_CAPTURE_WARP_STATION_IDS").value);
		var array = mst.OrderBy(i => Guid.NewGuid()).ToArray();

		while(true)
		{
			var station = cSystem.DatabaseMgr.GetStationInfo(array[(UnityEngine.Random.Range(0, array.Length))]);
			// 引いた目的地駅ならスルー
			if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(station.id))
			{
				continue;
			}
			if (!CheckExcludeRoutes(station.Routes_ids())) continue;
			WarpStation = station.id;
			break;
		}

		// The name is read for the navigator text before setStatusWarp moves the caught player.
		string loadUser = cSystem.PrefMgr.GameData.PlayerInfo[m_CatchComId].Status.Name;
		setStatusWarp(m_CatchComId, WarpStation, true);

		//ワープ先が決定したことを知らせ
		cServerConnectManager.cStationData station1 = cSystem.DatabaseMgr.GetStationInfo(WarpStation);
		// The navigator line is built from the caught player's name and the warp station's name,
		// then shown through setNaviSerif(3).
		m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + loadUser + "さんは" + station1.station_name + "にワープしました");
		setNaviSerif(3);


		// The local state is already applied, so only other clients are sent the RPC. The
		// dictionary's Keys and Values enumerate in matching order, so the two arrays pair up by
		// index. The payload order is warp station, station keys, rarities, caught rarity, caught
		// player index.
		if (m_IsUsePhoton)
		{
			SetErrorLog("RPC_GameSyncComCatch Send", false);

			m_MultiInitFlag = true;
			int[] keys = new int[m_DroppedPresent.Count];
			m_DroppedPresent.Keys.CopyTo(keys, 0);
			int[] values = new int[m_DroppedPresent.Count];
			m_DroppedPresent.Values.CopyTo(values, 0);

			object[] obj = new object[5] { WarpStation, keys, values, catch_present_id, m_CatchComId};
			m_PhotonView.RPC("RPC_GameSyncComCatch", PhotonTargets.Others, obj);
		}

	}

	public void OnConsolidatedPopup()
	{
		// The FSM moves to SWITCH_2 only when this client operates the turn, Photon is in use and
		// the relay flag is set; otherwise nothing happens.
		if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex &&
			m_IsUsePhoton &&
			m_RelyFlag == true
			)
		{
			TransitionFSM("SWITCH_2");
		}
	}

	//========================================================
	// 連結
	//========================================================
	public void OnConsolidatedStart()
	{
		// The operating player becomes linked to m_ConsolidatedId, and its ConsolidatedCount rises
		// after the transition is requested.
		int IDX_Leader = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo leader = cSystem.PrefMgr.GameData.PlayerInfo[IDX_Leader];
		SetConsolidatedIcons(cSystem.CharacterMgr.OperatePlayerIndex, m_ConsolidatedId);		
		TransitionFSM("TRANSITION");
		leader.Status.ConsolidatedCount++;
		m_EventCheck = true;
	}

	//---------------
	public void SetConsolidatedIcons(int player_index, int target_index)
	{
		SetErrorLog("連結処理", false);
		
		//降りる処理
		if (cSystem.CharacterMgr.Player(player_index).pUseTrainCard != null)
		{
			// A player riding a train card alights before linking.
			SetAlighting(player_index, true, false);
		}
		
		// Consolidated holds the index of the player this one is linked to, while ConsolidatedUser
		// marks each target as linked; entries are only ever set to true here.
		cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.Consolidated = target_index;
		// 連結状態にする
		cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.ConsolidatedUser[target_index] = true;

		//前の連結外す処理
		for(int i = 0; i < m_PlayerCount; i++)
		{
			if (i != player_index)
			{
				// For each player currently linked to player_index, RemoveAvater is called before
				// that link is re-pointed below.
				if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == player_index)
				{

					cSystem.CharacterMgr.RemoveAvater(player_index, i, false);

				}
			}
		}
		
		// アバターを読み込む
		cSystem.CharacterMgr.SetAvatar(target_index, player_index, true);
		
		// 連結アイコン
		cMaingameUI.eUIType[] DefIcon = new cMaingameUI.eUIType[4]
		{
			cMaingameUI.eUIType.Icon_linking1,
			cMaingameUI.eUIType.Icon_linking2,
			cMaingameUI.eUIType.Icon_linking3,
			cMaingameUI.eUIType.Icon_linking4
		};
		// DefIcon has four entries, so player_index must be 0 to 3.
		GameObject go = pMaingameUI.go(DefIcon[player_index]);

		if (go != null)
		{
			go.SafeSetActivate(true);
		}

		// Followers of player_index are re-pointed to target_index so a chain collapses onto the
		// new leader. For example, if 2 is linked to 1 and 1 then links to 0, player 2 now links
		// to 0 and gets an avatar on 0.
		for (int i = 0; i < m_PlayerCount; ++i)
		{
			if (i != player_index)
			{
				// 連結元を操作していれば連結する
				if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == player_index)
				{
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated = target_index;
					// 連結状態にする
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.ConsolidatedUser[target_index] = true;
					cSystem.CharacterMgr.SetAvatar(target_index, i, false);

				}
			}
		}
		SetErrorLog("end", false);
	}

	//========================================================
	// 連結解除
	//========================================================
	public void OnConsolidatedRStart()
	{
		// This unlinks the operating player from whoever it was linked to.
		SetConsolidatedRIcons(cSystem.CharacterMgr.OperatePlayerIndex);
		TransitionFSM("TRANSITION");
	}

	public void SetConsolidatedRIcons(int idx連結従)
	{
		SetErrorLog("連結解除", false);

		cPreferenceManager.cGameDataInfo.cPlayerInfo follower = cSystem.PrefMgr.GameData.PlayerInfo[idx連結従];
		// The leader index is read before Consolidated is reset to -1 below, which marks the
		// player as unlinked.
		int idx連結元 = follower.Status.Consolidated;
		cPlayer ldr = cSystem.CharacterMgr.Player(idx連結元);
		cPlayer fur = cSystem.CharacterMgr.Player(idx連結従);

		cMaingameUI.eUIType[] DefIcon = new cMaingameUI.eUIType[4]
		{
			cMaingameUI.eUIType.Icon_linking1,
			cMaingameUI.eUIType.Icon_linking2,
			cMaingameUI.eUIType.Icon_linking3,
			cMaingameUI.eUIType.Icon_linking4
		};

		// 連結アイコン
		GameObject go = pMaingameUI.go(DefIcon[idx連結従]);
		if (go != null)
		{
			go.SafeSetActivate(false);
		}
		cSystem.CharacterMgr.RemoveAvater(idx連結元, idx連結従, true);

		follower.Status.Consolidated = -1;

		// The follower is placed at the leader's map position, and GetNextLine then resolves the
		// station it resumes from.
		fur.ChangeTrainPos(ldr.pMapPos);

		int next_line = GetNextLine(fur.pMapPos);

		cServerConnectManager.cStationData r = cSystem.DatabaseMgr.GetStationInfo(next_line);

		if (r != null)
		{
			// The current, previous and turn-previous station are all set to the same station, so
			// the follower restarts there with no earlier step.
			follower.Status.NowStation = r.id;
			follower.Status.PrevStation = r.id;
			follower.Status.TurnPrevStation = r.id;
			if (fur.pUseTrainCard != null)
			{
				follower.Status.UseCardMoveStep = -1;
				// A train card is kept only if it stops at this station; otherwise the card and
				// train type are cleared and a local route train is assigned.
				if (Array.IndexOf(fur.pUseTrainCard.Stop_station_ids(), r.id) < 0)
				{
					fur.pUseTrainCard = null;

					follower.Status.UseTrainType = 0;

				}
			}
			if (fur.pUseTrainCard == null)
			{
				ChangeLocalRouteTrain(idx連結従);
			}


			
			// The follower's angle entry stores the leader's now_view plus one.
			m_TrainChangeAngleStation[idx連結従] = (int)ldr.now_view + 1;
		}

		//--- ゴーストバック対策 ---
		if (idx連結従 == cSystem.CharacterMgr.OperatePlayerIndex)
		{
			// For the operating player, the back-station history restarts as a single entry
			// holding this station and the current mileage.
			m_BackStationCount = 0;
			m_BackStation[m_BackStationCount] = follower.Status.NowStation;
			m_BackMileage[m_BackStationCount] = follower.Status.Mileage;
			m_BackStationCount++;
		}

		if (EventPassenger)
		{
			// The passenger display is refreshed with the sum of all passenger counts.
			cSystem.CharacterMgr.SetPassengerCount(idx連結従, follower.Status.PassengerCount.Sum(), m_PassengerSprites);
		}
		
		SetErrorLog("end", false);
	}

	public void OnCameraMoveEnable(bool flg)
	{
		// MoveReset restores the normal view. It shows the destination map when route view is off,
		// re-shows the destination in OperateTurn or OperateActor, points the camera back at the
		// operating train and, in MapCheck, shows FormationChange and advances the FSM.
		Action MoveReset = () => {
			//演出終了時の処理
			if (!m_RouteViewEnable)
			{
				ActivateToDestinationMap(true, ePanelType.Large);
			}
			if (_PlayMakerFSM.ActiveStateName == "OperateTurn" || _PlayMakerFSM.ActiveStateName == "OperateActor")
			{
				SetToDestination(true);
			}
			m_ShowDestination = false;
			cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0.5f, Vector3.zero, 0f);
			cSystem.CameraMgr.NotifyTransitionFSM("WATCH_VIEW");
			SetMoveResetActive(false);
			cSystem.CameraMgr.IsResetMoveEnable = true;
			if (_PlayMakerFSM.ActiveStateName == "MapCheck")
			{
				GameObject Obj = this.pMaingameUI.go(cMaingameUI.eUIType.FormationChange);
				if (Obj != null)
				{
					Obj.SafeSetActivate(true);
				}
				//遷移処理
				TransitionFSM("TRANSITION");
			}
		};

		//リレーマルチで自分が操作可能の時は待機状態に移行していなくてもリセットボタンを押せる様する。
		if (!cSystem.CharacterMgr.IsMyOperate || m_RelyFlag)
		{
			// When it is not this client's turn, or in relay mode, enabling is allowed only in
			// these three states; anywhere else flg is forced to false.
			if (_PlayMakerFSM.ActiveStateName != "DeckSelectOperate" && _PlayMakerFSM.ActiveStateName != "MapCheck" && _PlayMakerFSM.ActiveStateName != "DeckSelectOperate 2")
			{
				flg = false;
			}
		}

		// MoveReset runs only on a true-to-false change, so disabling twice does not reset twice.
		if (m_CameraMoveEnable && flg == false)
		{
			m_CameraMoveEnable = flg;

			MoveReset();
		}
		else
		{
			m_CameraMoveEnable = flg;
		}
		if (cSystem.CameraMgr.pCameraMain != null)
		{
			cSystem.CameraMgr.pCameraMain.IsEnableTouch = m_CameraMoveEnable;
		}


		cSystem.CameraMgr.IsCameraMoveEnable = m_CameraMoveEnable;
		
		if (m_CameraMoveEnable)
		{
			cSystem.CameraMgr.NotifyTransitionFSM("TRANSITION");
		}

		GameObject resetButton = pMaingameUI.go(cMaingameUI.eUIType.TrainMoveButtonReset);
		
		if (resetButton != null)
		{
			Button button = resetButton.GetComponent<Button>();

			if (button != null)
			{
				if (m_CameraMoveEnable)
				{
					// Listeners are cleared before adding, so repeated enables do not stack
					// handlers.
					button.onClick.RemoveAllListeners();
					// A click resets the view, clears the train reset flag and, if still enabled,
					// reapplies the state, which re-registers this listener.
					button.onClick.AddListener(() =>
					{

						//カメラマッチ列車
						MoveReset();
						cSystem.m_TrainResetFlag = false;
						if (m_CameraMoveEnable)
						{
							OnCameraMoveEnable(m_CameraMoveEnable);
						}
					});
				}
				else
				{
					button.onClick.RemoveAllListeners();
				}
			}
		}
	}

	public void OnClickMiniMapButton(bool flag)
	{
		if (flag)
		{
	        this.SetMiniMapPosition();
            
            m_Minimap.SetActive(true);
            int opePlayerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
            // In the PACMAN event the operating index can be at or past the player count, and then
            // this client's own index is used.
            if (EventPACMAN && opePlayerIndex >= m_PlayerCount)
            {
                opePlayerIndex = cSystem.CharacterMgr.pMyIndex;
            }
            // Negating the marker position centres it on the canvas, and each axis is then clamped
            // to half the size difference. With a map 1000 tall, a canvas 600 tall and a marker at
            // y = -350, the offset of 350 is clamped to 200.
            Vector3 nowItemPos = -m_MinimapNowItem[opePlayerIndex].transform.localPosition;

			Vector2 canvasSize = m_DestinationCanvas.sizeDelta;
			Vector2 mapSpriteSize = m_MinimapMapBase.GetComponent<RectTransform>().sizeDelta;

			float maxDis = (mapSpriteSize.y - canvasSize.y) / 2;
			if (-maxDis > nowItemPos.y)
			{
				nowItemPos.y = -maxDis;
			}
			if (maxDis < nowItemPos.y)
			{
				nowItemPos.y = maxDis;
			}

			maxDis = (mapSpriteSize.x - canvasSize.x) / 2;
			if (-maxDis > nowItemPos.x)
			{
				nowItemPos.x = -maxDis;
			}
			if (maxDis < nowItemPos.x)
			{
				nowItemPos.x = maxDis;
			}

			m_MinimapMapAll.transform.SetLocalPosition(nowItemPos);

			// The fixed reset offsets are added after clamping, so they can shift the map past the
			// clamp.
			m_MinimapMapAll.transform.AddLocalPositionX(MINIMAP_RESET_OFFSETX);

			m_MinimapMapAll.transform.AddLocalPositionY(MINIMAP_RESET_OFFSETY);
		}
		else
		{
			m_Minimap.SetActive(false);
		}
	}

	public void OnClickMiniMapReset()
	{
		ScrollRect scrollRect = m_Minimap.GetComponentInChildren<ScrollRect>();

		// Scroll inertia is zeroed first so the map does not drift off the centred position
		// afterwards.
		scrollRect.velocity = Vector2.zero;

		int opePlayerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
        if (EventPACMAN && opePlayerIndex >= m_PlayerCount)
        {
            opePlayerIndex = cSystem.CharacterMgr.pMyIndex;
        }
        Vector3 nowItemPos = -m_MinimapNowItem[opePlayerIndex].transform.localPosition;

		Vector2 canvasSize = m_DestinationCanvas.sizeDelta;
		Vector2 mapSpriteSize = m_MinimapMapBase.GetComponent<RectTransform>().sizeDelta;

		float maxDis = (mapSpriteSize.y - canvasSize.y) / 2;
		nowItemPos.y = Mathf.Clamp(nowItemPos.y, -maxDis, maxDis);

		maxDis = (mapSpriteSize.x - canvasSize.x) / 2;
		nowItemPos.x = Mathf.Clamp(nowItemPos.x, -maxDis, maxDis);

		m_MinimapMapAll.transform.localPosition = nowItemPos;

		m_MinimapMapAll.transform.AddLocalPositionX(MINIMAP_RESET_OFFSETX);

		m_MinimapMapAll.transform.AddLocalPositionY(MINIMAP_RESET_OFFSETY);
	}
	
	public void OnClickMiniMapStationNames()
	{
		// The station and route name toggles are exclusive: pressing one flips it and hides the
		// other.
		m_MiniMapStationItemsVisible = !m_MiniMapStationItemsVisible;
		m_MiniMapRouteItemsVisible = false;
		UpdateMinimapStationRouteNames();
	}

	public void OnClickMiniMapRouteNames()
	{
		m_MiniMapRouteItemsVisible = !m_MiniMapRouteItemsVisible;
		m_MiniMapStationItemsVisible = false;
		UpdateMinimapStationRouteNames();
	}

	private void UpdateMinimapStationRouteNames() {
        foreach (GameObject item in m_MiniMapStationItems.Values)
        {
            item.SetActive(m_MiniMapStationItemsVisible);
        }

        foreach (GameObject item in m_MiniMapRouteItems.Values)
        {
            item.SetActive(m_MiniMapRouteItemsVisible);
        }

        // Each button sprite follows its flag.
        m_MinimapStationNameButtonImage.sprite = m_MiniMapStationItemsVisible ? m_MinimapSwitchOnSprite : m_MinimapSwitchOffSprite;
        m_MinimapRouteNameButtonImage.sprite = m_MiniMapRouteItemsVisible ? m_MinimapSwitchOnSprite : m_MinimapSwitchOffSprite;
    }

    public void SetupMiniMap()
	{
        // scale maps master coordinates laid out for a width of MINI_MAP_IMAGE_X onto the current
        // base width; if the base is twice that wide, a coordinate of 100 lands at 200.
        float scale = m_MinimapMapBase.GetComponent<RectTransform>().sizeDelta.x / MINI_MAP_IMAGE_X;
		Dictionary<int, cServerConnectManager.cStationData> stationMaster = cSystem.DatabaseMgr.GetStationDic();
		foreach (KeyValuePair<int, cServerConnectManager.cStationData> station in stationMaster)
		{
			// Only entries with flag 1 get a label. Dictionary.Add throws on a key already
			// present, so this runs once while the dictionaries are empty.
			if (station.Value.map_display_flag == 1)
			{
				GameObject stationNameItem = UnityEngine.Object.Instantiate(m_MinimapStationNameItem);
				stationNameItem.GetComponentInChild<UnityEngine.UI.Text>("Text").text = station.Value.station_name;
				stationNameItem.SetAnchoredPosition(station.Value.map_coordinate_x * scale, station.Value.map_coordinate_y * scale);
				stationNameItem.transform.parent = m_MinimapMapBase.transform;
                // SetAsFirstSibling puts each label first among the map base's children, behind
                // the later ones in draw order.
                stationNameItem.transform.SetAsFirstSibling();
                m_MiniMapStationItems.Add(station.Key, stationNameItem);
			}
		}

		Dictionary<int, cServerConnectManager.cRouteData> routeMaster = cSystem.DatabaseMgr.GetRouteDict();
		foreach (KeyValuePair<int, cServerConnectManager.cRouteData> route in routeMaster)
		{
			if (route.Value.map_display_flag == 1)
			{
				GameObject routeNameItem = UnityEngine.Object.Instantiate(m_MinimapRouteNameItem);
				routeNameItem.GetComponentInChild<UnityEngine.UI.Text>("Text").text = route.Value.route_name;
				// Each route label is tinted with its route's hex colour.
				routeNameItem.GetComponentInChild<UnityEngine.UI.Text>("Text").color = Library.Common.cUtility.HexToColor(route.Value.route_color);
				routeNameItem.SetAnchoredPosition(route.Value.map_coordinate_x * scale, route.Value.map_coordinate_y * scale);
				routeNameItem.transform.parent = m_MinimapMapBase.transform;
				routeNameItem.transform.SetAsFirstSibling();
				m_MiniMapRouteItems.Add(route.Key, routeNameItem);
			}
		}
	}
}
