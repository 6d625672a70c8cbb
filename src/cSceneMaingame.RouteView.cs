/*
 * Keeps the main game scene's route-view UI in step with game state. It rebuilds the minimap
 * markers for dropped items, event entries, destinations, players, stations and routes, and it
 * handles the alighting, camera zoom, route-view and rely buttons. SetMiniMapPosition destroys and
 * recreates the markers held in m_pboxw on each call, so it can be called again and again. The
 * route-view toggle stores the shown route in m_RouteViewID and the signboards it created in
 * m_RouteViewDestinationList, so a later call can undo what an earlier one set up. Two coroutines
 * run alongside: one polls a pending m_Action each frame, and one waits for loading before it aims
 * the camera and fires the FSM transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using cStationData = cServerConnectManager.cStationData;
using cRouteData = cServerConnectManager.cRouteData;

/// <summary>
/// メインゲームのシーン.
/// </summary>
public partial class cSceneMaingame : cScene
{

	/// <summary>
	/// ミニマップの駅、目的地、プレイヤー位置を更新する
	/// </summary>
	public void SetMiniMapPosition()
	{
		// Suffix tables indexed by the value stored in m_DroppedPresent. The escape event builds
		// present_ names from present, and the passenger event builds pass_ names from pass, so a
		// stored 1 gives present_s or pass_s.
		string[] present = { "r", "s", "g" };
		string[] pass = { "b", "s", "g" };
		// Sprite names for the PACMAN event, indexed directly by the m_DroppedPresent value; a
		// value outside 0..6 throws IndexOutOfRangeException.
		string[] pac_evt_item_icon_table = {
			"pacicon_fruis_05",
			"pacicon_fruis_04",
			"pacicon_fruis_01",
			"pacicon_fruis_02",
			"pacicon_fruis_03",
			"pacicon_esaS",
			"pacicon_esaL"
			};
		// Ratio of the displayed minimap width to MINI_MAP_IMAGE_X. Station coordinates are
		// multiplied by it, so a 400-wide map over an 800-wide image halves every coordinate.
		float scale_factor = m_MinimapMapBase.GetComponent<RectTransform>().sizeDelta.x / MINI_MAP_IMAGE_X;

		// Remove station object.
		for (int i = 0; i < m_pboxw.Count; ++i)
		{
			// Markers from the previous call are destroyed first so that repeated calls don't
			// stack duplicates. m_pboxw only ever holds objects this method created.
			Destroy(m_pboxw[i]);
		}
		m_pboxw.Clear();

		// Instantiate station object.
		foreach (int key in m_DroppedPresent.Keys)
		{
			int station_The_Id = key;
			cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(station_The_Id);

			// The PACMAN event uses a plain sprite icon from m_PACMANSprites; every other mode
			// uses the boxed station label with an asset-bundle image.
			if ( EventPACMAN == true )
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Maingame/pPacIcon"));
                if( obj != null )
                {
				    GameObject parent = pMaingameUI.go(cMaingameUI.eUIType.Mini_Map);
				    if( parent != null )
                    {
					    obj.SafeSetParent(parent);
					    obj.SafeSetActivate(true);
					    // Placed first among its siblings so it draws beneath the other minimap
					    // children.
					    obj.transform.SetAsFirstSibling();
					    GameObject img = obj.transform.Find("Image").gameObject;
					    Image imageComp = img.GetComponent<Image>();
					    if (imageComp)
					    {
						    imageComp.sprite = GetSprite(m_PACMANSprites, pac_evt_item_icon_table[m_DroppedPresent[key]]);
						    imageComp.SetNativeSize();
					    }
					    // 地図上の座標を反映
					    RectTransform trans = obj.GetComponent<RectTransform>();
					    // Anchoring both corners at the top-left makes the anchored position an
					    // offset from the map's top-left corner. The y coordinate is negated for
					    // this reason: map y grows downward while UI y grows upward.
					    trans.anchorMin = new Vector2(0, 1);
					    trans.anchorMax = new Vector2(0, 1);
					    // The extra -9 moves the PACMAN item icon 9 image pixels below the station
					    // point before scaling.
					    obj.SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, (-station_data.map_coordinate_y - 9) * scale_factor);
					    m_pboxw.Add(obj);
				    }
                }
			}
			else
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Maingame/pboxW"));
				if (obj != null)
				{
					GameObject parent = pMaingameUI.go(cMaingameUI.eUIType.Mini_Map);
					if (parent != null)
					{
						obj.SafeSetParent(parent);
						obj.SafeSetActivate(true);
						Text txt = obj.transform.Find("Text").GetComponent<Text>();
						txt.text = station_data.station_name;
						// When no event flag is set, both names stay empty and the bind below is
						// still made with them.
						string assetName = string.Empty;
						string prefix = string.Empty;
						if (EventEscape == true)
						{
							assetName = "maingame/present_img";
							prefix = "present_" + present[m_DroppedPresent[key]];
						}
						else if (EventPassenger == true)
						{
							assetName = "maingame/pass_img";
							prefix = "pass_" + pass[m_DroppedPresent[key]];
						}
						else if (EventMission == true)
						{
							assetName = "maingame/ev_hart_img";
							prefix = "ev_hart_" + m_DroppedPresent[key];
						}
						else if (EventTagmatch == true || isCoinAtack == true)
						{
							assetName = "maingame/eventcoin_img";
							// Coin sprites are numbered from one, so a stored 0 becomes
							// eventcoin_1.
							prefix = "eventcoin_" + (m_DroppedPresent[key] + 1);
						}
						GameObject go_img = obj.transform.Find("Image").gameObject;
						cGraphicAutoBind bind_img = go_img.GetComponent<cGraphicAutoBind>();
						// An existing binder is reused only when it already points at the same
						// bundle and asset; otherwise a new one is created on the image object.
						if (!bind_img || bind_img.AssetBundleName != assetName || bind_img.AssetName != prefix)
						{
							bind_img = cGraphicAutoBind.Create(go_img, assetName, prefix);
						}
						// Native size is applied only once loading has finished, because the
						// graphic has no final image before then.
						bind_img.OnLoadFinished = () =>
						{
							Graphic comp = go_img.GetComponent<Graphic>();
							if (comp)
							{
								comp.SetNativeSize();
							}
						};
						// Heart and coin icons are shown at 60% of their native size.
						if (EventMission == true || EventTagmatch || isCoinAtack) {
							go_img.SetLocalScale(0.6f);
						}
						// 地図上の座標を反映
						RectTransform trans = obj.GetComponent<RectTransform>();
						trans.anchorMin = new Vector2(0, 1);
						trans.anchorMax = new Vector2(0, 1);
						obj.SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, -station_data.map_coordinate_y * scale_factor);
						m_pboxw.Add(obj);
					}
				}
			}
		}

		if (EventPACMAN == true)
		{
			// Entries from index m_PlayerCount up to the character manager's total get a monster
			// marker at their current station, which is read from the saved player info.
			for (int i = m_PlayerCount; i < cSystem.CharacterMgr.PlayerCount; i++)
			{
				var player_info = cSystem.PrefMgr.GameData.PlayerInfo[i];
				int station_id = player_info.Status.NowStation;
				cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(station_id);

				GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Maingame/pboxW"));
				if (obj != null)
				{
					GameObject parent = pMaingameUI.go(cMaingameUI.eUIType.Mini_Map);
					if (parent != null)
					{
						obj.SafeSetParent(parent);
						obj.SafeSetActivate(true);
						Text txt = obj.transform.Find("Text").GetComponent<Text>();
						txt.text = station_data.station_name;
						// Icon image
						GameObject img = obj.transform.Find("Image").gameObject;
						Image imageComp = img.GetComponent<Image>();
						if (imageComp)
						{
							// Type 3 always uses monster_05. Other entries are numbered by their
							// offset in two digits, so the first extra entry (i == m_PlayerCount)
							// gets pacicon_monster_01.
							if (player_info.Status.type == 3)
							{
								imageComp.sprite = GetSprite(m_PACMANSprites, "pacicon_monster_05");
							}
							else
							{
								imageComp.sprite = GetSprite(m_PACMANSprites, "pacicon_monster_" + string.Format("{0:00}", i - m_PlayerCount + 1));
							}
							imageComp.SetNativeSize();
						}
						// 地図上の座標を反映
						RectTransform trans = obj.GetComponent<RectTransform>();
						trans.anchorMin = new Vector2(0, 1);
						trans.anchorMax = new Vector2(0, 1);
						obj.SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, -station_data.map_coordinate_y * scale_factor);
						m_pboxw.Add(obj);
					}
				}
			}
		}

		// 目的地
		for (int i = 0; i < m_DestinationList.Count; i++)
		{
			cDestinationItem data = m_DestinationList[i];
			// Destinations without a minimap marker are skipped.
			if (data.minimapitem == null) continue;
			cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(data.id);
			// Completion is checked only while the local player is operating; otherwise every
			// destination stays white.
			bool isComplited = cSystem.CharacterMgr.IsMyOperate && cSystem.PrefMgr.GameData.HasCompletedDestination(cSystem.CharacterMgr.OperatePlayerIndex, m_DestinationList[i].id);
			// Completed destinations are dimmed to 40% grey at full opacity.
			Color color = isComplited ? new Color(0.4f, 0.4f, 0.4f, 1) : Color.white;
			data.minimapitem.GetComponentInChild<Image>("target").color = color;
			data.minimapitem.SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, -station_data.map_coordinate_y * scale_factor);
		}

		// プレイヤー位置（ミニマップ）
		for (int i = m_PlayerCount - 1; i >= 0; --i)
		{
			// GetNextLine turns the player's map position into a station id. Only ids above 100
			// are looked up, and otherwise the marker keeps its earlier position and visibility.
			int last_station = GetNextLine(cSystem.CharacterMgr.Player(i).pMapPos);
			if (last_station > 100)
			{
				cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(last_station);
				if (station_data != null)
				{
					m_MinimapNowItem[i].SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, -station_data.map_coordinate_y * scale_factor);
					m_MinimapNowItem[i].SetActive(true);
				}
			}
		}

		//駅ミニマップアイテム座標更新
		foreach (KeyValuePair<int, GameObject> st_item in m_MiniMapStationItems)
		{
			// Station and route minimap items are not recreated; they are only repositioned for
			// the current scale and reset to unit scale.
			cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(st_item.Key);
			st_item.Value.SetAnchoredPosition(station_data.map_coordinate_x * scale_factor, -station_data.map_coordinate_y * scale_factor);
			st_item.Value.transform.SetLocalScale(1.0f);
		}
		//路線ミニマップアイテム座標更新
		foreach (KeyValuePair<int, GameObject> rt_item in m_MiniMapRouteItems)
		{
			cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(rt_item.Key);
			rt_item.Value.SetAnchoredPosition(route_data.map_coordinate_x * scale_factor, -route_data.map_coordinate_y * scale_factor);
			rt_item.Value.transform.SetLocalScale(1.0f);
		}
	}

	/// <summary>
	/// 乗降ボタンが押された際に呼び出される
	/// </summary>
	public void OnClickAlightingButton()
	{
		// The button only acts while alighting mode is on; a press at any other time does nothing.
		if (m_IsAlighting)
		{
			// The move course is cleared before alighting mode ends. Control then goes back to the
			// operated player through the move-button change and OnOperateActor.
			cSystem.CharacterMgr.OperatePlayer().pMoveCourse = 0;
			SetAlighting(cSystem.CharacterMgr.OperatePlayerIndex, false);
			pMaingameUI.go(cMaingameUI.eUIType.Button_alighting2).SafeSetActivate(false);
			m_IsAlighting = false;
			cSystem.CharacterMgr.OperatePlayer().SetChangeMoveButton(true);
			OnOperateActor();

			// A train slower than 2 is raised to speed 2 with bend speed 3, while faster trains
			// keep their speed.
			if (cSystem.CharacterMgr.OperatePlayer().pMoveSpeed < 2.0f)
			{
				cSystem.CharacterMgr.OperatePlayer().pMoveSpeed = 2.0f;
				cSystem.CharacterMgr.OperatePlayer().pBendSpeed = 3;
			}

			if (isMultiSender == true)
			{
				SetErrorLog("GameSyncUseTrain2 Send");
				// The payload holds the operated player index, the current queue counter, the
				// current station packed into a Vector2's y, and 0. The counter is incremented
				// after sending, so each message carries its own sequence value.
				object[] send_data = new object[]{
							cSystem.CharacterMgr.OperatePlayerIndex,
							m_MultiArrowQueueCount,
							new Vector2(0, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation),
							0,
						};
				// PhotonTargets.Others delivers the RPC to the other clients in the room, not to
				// this one.
				m_PhotonView.RPC("RPC_GameSyncUseTrain", PhotonTargets.Others, send_data);
				m_MultiArrowQueueCount++;
			}
		}
	}

	/// <summary>
	/// カメラズームボタンが押された際に呼び出される
	/// </summary>
	public void OnClickCameraZoomButton()
	{
		if (cSystem.CameraMgr.pCameraMain != null)
		{
			cSystem.CameraMgr.pCameraMain.ChangeCameraZoom();
		}
	}

	// Called when the route view button is pressed
	public void OnClickRouteViewButton()
	{
		// Toggle state
		m_RouteViewEnable = !m_RouteViewEnable;
		// Flips the stored flag and passes it to the bool overload, which does all the work.
		OnClickRouteViewButton(m_RouteViewEnable);

        if (m_TutorialController && IsPlayingTutorial())
        {
            //ボタンが押されていたら先に進める
            if ( m_TutorialController.GetActiveStateName() == "TutorialPopup2-14_10_2" || m_TutorialController.GetActiveStateName() == "TutorialPopup2-14_12_2" ) { 
			    // The tutorial advances only when its active state is one of these two popups.
			    m_TutorialController.TransitionNext("SWITCH_1",true);
            }
        }
	}

	// Called when the route view button sets the state directly
	public void OnClickRouteViewButton(bool enable)
	{
		cCameraMain cameraMain = cSystem.CameraMgr.pCameraMain;
		// Each missing prerequisite (camera, current route, its stop stations, quest start
		// station) logs a warning and returns before m_RouteViewID or any signboard is touched.
		if (cameraMain == null)
		{
			Debug.LogWarning("CameraMainが見つかりません。");
			return;
		}
		cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute);
		if (route_data == null)
		{
			Debug.LogWarning("現在の路線情報が見つかりません。 NowRoute:" + cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute);
			return;
		}
		int[] stations = route_data.Stop_station_ids();
		if (stations == null)
		{
			Debug.LogWarning("現在の路線情報の駅が見つかりません。 stop_station_ids:" + route_data.stop_station_ids);
			return;
		}

		cStationData quest_station = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.QuestInfo.StartStation);
		if (quest_station == null)
		{
			Debug.LogWarning("現在の路線情報の駅が見つかりません。 stop_station_ids:" + route_data.stop_station_ids);
			return;
		}

		// 看板の点滅処理
		System.Action<GameObject, bool, bool, eRouteStatusType> RouteViewSignageFade = (obj, first_station, last_station, routeStatus) =>
		{
			if (obj == null) return;
			Transform text_panel_tramsform = obj.transform.Find("Panel");
			if (text_panel_tramsform == null) return;

			if (routeStatus != eRouteStatusType.Hidden)
			{
				if (routeStatus == eRouteStatusType.Completed)
				{
					obj.GetComponentInChild<Image>("Panel/Image3").sprite = m_RouteCompletedStartSprite;
					obj.GetComponentInChild<Image>("Panel/Image4").sprite = m_RouteCompletedEndSprite;
				}
				else if (routeStatus == eRouteStatusType.Started)
				{
					obj.GetComponentInChild<Image>("Panel/Image3").sprite = m_RouteStartedStartSprite;
					obj.GetComponentInChild<Image>("Panel/Image4").sprite = m_RouteStartedEndSprite;
				}
				else
				{
					obj.GetComponentInChild<Image>("Panel/Image3").sprite = m_RouteStartSprite;
					// A route that is neither completed nor started uses the same sprite for both
					// markers.
					obj.GetComponentInChild<Image>("Panel/Image4").sprite = m_RouteStartSprite;
				}
			}
			// 看板の点滅処理
			PlayMakerFSM routefsm = text_panel_tramsform.GetComponent<PlayMakerFSM>();
			if (routefsm != null)
			{
				// Picks the first visible image in order: Image2, then Image3 if first_station,
				// then Image4 if last_station. It sets that image's IsMove flag and stops. For
				// example, with Image2 transparent and first_station true, only IsMove_FastSattion
				// is set.
				for (int i = 0; i < 3; ++i)
				{
					text_panel_tramsform = null;
					if (i == 0)
					{
						text_panel_tramsform = obj.transform.Find("Panel/Image2");
					}
					if (i == 1 && first_station)
					{
						text_panel_tramsform = obj.transform.Find("Panel/Image3");
					}
					if (i == 2 && last_station)
					{
						text_panel_tramsform = obj.transform.Find("Panel/Image4");
					}
					if (text_panel_tramsform == null) continue;

					Image image_cmp = text_panel_tramsform.GetComponent<Image>();
					if (image_cmp == null) continue;
					float alph = image_cmp.color.a;
					if (alph <= 0) continue;
					switch (i)
					{
						case 0:
							routefsm.FsmVariables.GetFsmBool("IsMove_Default").Value = true;
							break;
						case 1:
							routefsm.FsmVariables.GetFsmBool("IsMove_FastSattion").Value = true;
							break;
						case 2:
							routefsm.FsmVariables.GetFsmBool("IsMove_LastSattion").Value = true;
							break;
					}
					// ここから先の処理は不要なのでスキップします（ループは抜ける）
					break;
				}

				// These three flags are written on every call, so a Hidden call clears route mode
				// and both end flags on the board.
				routefsm.FsmVariables.GetFsmBool("IsRouteMode").Value = (routeStatus != eRouteStatusType.Hidden);
				routefsm.FsmVariables.GetFsmBool("IsRouteFast").Value = first_station;
				routefsm.FsmVariables.GetFsmBool("IsRouteLast").Value = last_station;
			}
			else
			{
				// Without an FSM, the end markers are shown or hidden directly instead.
				obj.transform.Find("Panel/Image3").gameObject.SetActive((routeStatus != eRouteStatusType.Hidden) && first_station);
				obj.transform.Find("Panel/Image4").gameObject.SetActive((routeStatus != eRouteStatusType.Hidden) && last_station);
			}

			// In the PACMAN, tag-match and coin-attack modes the end markers are always hidden,
			// overriding everything above.
			if ( EventPACMAN || EventTagmatch || isCoinAtack ) {
				obj.transform.Find("Panel/Image3").gameObject.SetActive(false);
				obj.transform.Find("Panel/Image4").gameObject.SetActive(false);
			}
		};
        
		// 掲示物を戻す処理
		// 現在の路線の情報をもとに目的地、
		System.Action<int> RouteViewSignageReset = (route_id) =>
		{
			// Undoes a previous route view for route_id: it destroys the signboards that view
			// created, resets the end-station signboards, and turns off route effects on stations
			// that aren't current destinations. The -1 stored when the view is off makes it return
			// at once.
			if (route_id < 0)
			{
				// route_idが存在しない場合処理を行わない
				return;
			}
			cRouteData route_data_stations = cSystem.DatabaseMgr.GetRouteInfo(route_id);
			if (route_data_stations == null)
			{
				Debug.LogWarning("路線情報が見つかりません。 route_id:" + route_id);
				return;
			}
			int[] stations_route = route_data_stations.Stop_station_ids();
			if (stations_route == null)
			{
				Debug.LogWarning("現在の路線情報の駅が見つかりません。 stop_station_ids:" + route_data_stations.stop_station_ids);
				return;
			}

			// 路線表示時に生成された駅アイテムを削除
			if (m_RouteViewDestinationList.Count > 0)
			{
				for (int i = 0; i < m_RouteViewDestinationList.Count; ++i)
				{
					// Items are removed from m_DestinationList as well as destroyed, so the list
					// keeps no reference to a destroyed object.
					m_DestinationList.Remove(m_RouteViewDestinationList[i]);
					Destroy(m_RouteViewDestinationList[i].item);
				}
				m_RouteViewDestinationList.Clear();
			}

			// 発着駅UIの点滅を止める
			foreach (cDestinationItem station in m_DestinationList)
			{
				if (route_data_stations.start_station_id == station.id || route_data_stations.stop_station_id == station.id)
				{
					// Passing Hidden resets the end-station signboards that remain in
					// m_DestinationList.
					RouteViewSignageFade(station.item, route_data_stations.start_station_id == station.id, route_data_stations.stop_station_id == station.id, eRouteStatusType.Hidden);
				}
			}

			foreach (int The_Id in stations_route)
			{
				// 存在しない駅はスルー
				if (!m_StationInfo.ContainsKey(The_Id)) continue;
				cStationInfo info = m_StationInfo[The_Id];
				Transform tf = null;
				// Routes listed in the ELEVATED_ROUTES common setting use each station's
				// SuperExpress transform; all other routes use Normal.
				int[] superExpressRoutes = SplitStation(cSystem.DatabaseMgr.GetMstCommons("ELEVATED_ROUTES").value);
				if (Array.IndexOf(superExpressRoutes, route_data_stations.id) >= 0)
				{
					tf = info.SuperExpress;
				}
				else {
					tf = info.Normal;
				}
				if (tf != null && tf != null)
				{
					// The effect is created on first use so that the lookup below finds it.
					if (tf.Child("root_effect") == null)
					{
						SetRootEffect(tf);
					}

					Transform tf2 = tf.Child("root_effect");
					if (tf2 != null)
					{
						// Effects on current destination stations stay on, and all others are
						// switched off.
						if (Array.IndexOf(cSystem.PrefMgr.GameData.QuestInfo.now目的地s, The_Id) < 0)
						{
							tf2.SafeSetActivate(false);
						}
					}
				}
			}
		};

		// Three cases: turning off; turning on for a route not already shown; or turning on for
		// the route already in m_RouteViewID, which does nothing.
		if (!enable)
		{
			// 路線表示をオフにする
			if (cameraMain != null && cameraMain.pCamera != null)
			{
				// Setting bit 10 adds layer 10 back to the main camera's culling mask. Turning the
				// view on clears the same bit.
				cameraMain.pCamera.cullingMask |= (1 << 10);
			}

			if (m_RoutePanel != null)
			{
				m_RoutePanel.SafeSetActivate(false);
			}

			RouteViewSignageReset(m_RouteViewID);

			// The destination map is restored only when it isn't already being shown.
			if (!m_ShowDestination)
			{
				ActivateToDestinationMap(true, ePanelType.Large);
			}
			// 正規駅の看板を元に戻す
			cStationInfo quest_station_info = m_StationInfo[quest_station.id];
			Transform reset_tf = null;
			int[] superExpressRoutes = SplitStation(cSystem.DatabaseMgr.GetMstCommons("ELEVATED_ROUTES").value);
			if (Array.IndexOf(superExpressRoutes, route_data.id) >= 0)
			{
				reset_tf = quest_station_info.SuperExpress;
			}
			else {
				reset_tf = quest_station_info.Normal;
			}
			if (reset_tf != null)
			{
				if (reset_tf.Child("root_effect") == null)
				{
					SetRootEffect(reset_tf);
				}

				Transform te = reset_tf.Child("root_effect");
				if (te != null)
				{
					te.SafeSetActivate(true);
					SetRootEffectColor(reset_tf);
				}
			}

			// -1 marks that no route is shown, which RouteViewSignageReset treats as nothing to
			// undo.
			m_RouteViewID = -1;
		}
		else if (m_RouteViewID != route_data.id)
		{
			// 路線を表示する前にRoute_IDに入ってる路線をリセットする
			RouteViewSignageReset(m_RouteViewID);
			// Route_IDを現在の路線に更新
			m_RouteViewID = route_data.id;

			// 路線表示をオンにする
			if (cameraMain != null && cameraMain.pCamera != null)
			{
				cameraMain.pCamera.cullingMask &= ~(1 << 10);
			}

			ActivateToDestinationMap(false, ePanelType.Large);

			// 発着駅は2D看板側に、それ以外は目的地看板側に表示する
			cStationInfo quest_station_info = m_StationInfo[quest_station.id];
			Transform reset_tf = null;
			int[] superExpressRoutes = SplitStation(cSystem.DatabaseMgr.GetMstCommons("ELEVATED_ROUTES").value);
			if (Array.IndexOf(superExpressRoutes, route_data.id) >= 0)
			{
				reset_tf = quest_station_info.SuperExpress;
			}
			else {
				reset_tf = quest_station_info.Normal;
			}
			if (reset_tf != null)
			{
				if (reset_tf.Child("root_effect") == null)
				{
					SetRootEffect(reset_tf);
				}

				Transform te = reset_tf.Child("root_effect");
				if (te != null)
				{
					// The start station's effect is switched off while a route is displayed, and
					// turning the view off switches it back on.
					te.SafeSetActivate(false);
				}
			}


			GameObject to_destination_base = pMaingameUI.go(cMaingameUI.eUIType.ToDestinationBase);
			GameObject dest_item_ori = pMaingameUI.go(cMaingameUI.eUIType.ConstStationItem);

			// 路線名pop
			if (m_RoutePanel == null)
				m_RoutePanel = transform.Find("UI/2D/RouteNamePanel");
			// The route name panel is looked up once and cached in m_RoutePanel.
			if (m_RoutePanel != null)
			{
				Text text = m_RoutePanel.GetComponentInChild<Text>("Text_Route_Name");
				if (text != null)
					text.text = route_data.route_name;

				m_RoutePanel.SafeSetActivate(true);
			}

			cPreferenceManager.cGameDataInfo.cStatusInfo status = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status;
			// IndexOf gives -1 when the route isn't completed. Otherwise the index is used below
			// to read the matching entry in RouteCompleteStation.
			int index_route_completed = status.RouteComplete.IndexOf(m_RouteViewID);
			bool is_route_history = status.RouteHistory.Contains(m_RouteViewID);

			for (int i = 0; i < stations.Length; ++i)
			{
				int The_Id = stations[i];

				bool flg_now_destination = System.Array.IndexOf(cSystem.PrefMgr.GameData.QuestInfo.now目的地s, The_Id) >= 0;

				if (route_data.Is発着駅(The_Id))
				{
					// 発着駅のみ2Dの目的地看板に表示する
					cDestinationItem item = null;
					// Reuses a signboard already listed for this station and only reactivates it.
					foreach (cDestinationItem objItem in m_DestinationList)
					{
						if (objItem.id != The_Id)
						{
							continue;
						}
						item = objItem;
						// すでに生成されている場合は表示する
						objItem.item.SafeSetActivate(true);
						break;
					}

					// 目的地UIが無ければ生成する
					if (item == null)
					{
						// New signboards are cloned from the ConstStationItem template under
						// ToDestinationBase. They are recorded in m_RouteViewDestinationList so
						// the reset can destroy them later.
						GameObject obj = GameObject.Instantiate(dest_item_ori) as GameObject;
						obj.SafeSetParent(to_destination_base);
						obj.SetActive(true);
						cStationData station_data = cSystem.DatabaseMgr.GetStationInfo(The_Id);
						if (station_data != null)
						{
							obj.transform.Find("Panel/Text").GetComponent<Text>().text = station_data.station_name;

							var frame = obj.transform.Find("Panel/Frame2");
							if (frame != null)
							{
								frame.GetComponent<Image>().color = GetColor(station_data.signboard_color);
							}
							item = new cDestinationItem(
								VELDANIA.GridToWorld(cServerConnectManagerExt.Route_coordinate(station_data), 0.3f),
								obj,
								null,
								The_Id,
								null,
								ePanelType.Route
							);
							m_DestinationList.Add(item);
						}
						m_RouteViewDestinationList.Add(item);
					}

					// 発着駅の表示を切り替える
					bool first_station = false;
					bool last_station = false;
					// Completed takes priority when the route is in RouteComplete; otherwise it is
					// Started if the route is in RouteHistory, and Hidden if not.
					eRouteStatusType route_status = (index_route_completed != -1) ? eRouteStatusType.Completed : (is_route_history ? eRouteStatusType.Started : eRouteStatusType.Hidden);
					if (route_status == eRouteStatusType.Completed)
					{
						// For a completed route, the station recorded at completion is the last
						// station and any other end station is the first. Otherwise a station in
						// RouteHistoryStation is first and any other end station is last. For
						// example, a route A–B completed at B marks B as last and A as first.
						last_station = status.RouteCompleteStation[index_route_completed] == The_Id;
						first_station = !last_station && route_data.Is発着駅(The_Id);
					}
					else
					{
						first_station = status.RouteHistoryStation.Contains(The_Id);
						last_station = !first_station && route_data.Is発着駅(The_Id);
					}

					RouteViewSignageFade(item.item, first_station, last_station, route_status);
				}

				// 目的地ではない場合、2D看板も表示させる
				// パックマンモードではミニマップに掲示物を不要なので表示しない
				if (!flg_now_destination || EventPACMAN || EventTagmatch || isCoinAtack)
				{
					if (!m_StationInfo.ContainsKey(The_Id))
					{
						Debug.LogWarning("駅のオブジェクトが見つかりませんでした。 駅ID:" + The_Id);
					}
					else {
						cStationInfo info = m_StationInfo[The_Id];
						Transform tf = null;
						superExpressRoutes = SplitStation(cSystem.DatabaseMgr.GetMstCommons("ELEVATED_ROUTES").value);
						if (Array.IndexOf(superExpressRoutes, route_data.id) >= 0)
						{
							tf = info.SuperExpress;
						}
						else {
							tf = info.Normal;
						}
						if (tf != null)
						{
							if (tf.Child("root_effect") == null)
							{
								SetRootEffect(tf);
							}

							Transform tf2 = tf.Child("root_effect");
							if (tf2 != null)
							{
								tf2.SafeSetActivate(true);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 2Dリロボタンが押された際に呼び出される
	/// </summary>
	public void OnClickRelyButton()
	{
		// Flips the flag and swaps the button sprite to match: on for true, off for false.
		m_RelyButtonFlag = !m_RelyButtonFlag;

		GameObject uiObj = pMaingameUI.go(cMaingameUI.eUIType.Button_Rely);
		if (m_RelyButtonFlag)
		{
			Sprite buttonSprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_btn_rely_on");
			uiObj.GetComponent<Image>().sprite = buttonSprite;
		}
		else
		{
			Sprite buttonSprite = GetSprite("Texture/UI/atlas/MainGameUI", "main_btn_rely_off");
			uiObj.GetComponent<Image>().sprite = buttonSprite;
		}
	}

	/// <summary>
	/// Calls m_Action once per frame for as long as the coroutine runs. The action is cleared only
	/// when it returns true, so a false return makes it run again on the next frame.
	/// </summary>
	private IEnumerator Action_Scheduler()
	{
		while (true)
		{
			// Yields before checking, so an action set during this frame first runs on the next
			// one.
			yield return null;
			if (m_Action != null)
			{
				if (m_Action())
				{
					m_Action = null;
				}
			}
		}
	}

	//7/5はメインゲームのロードが終わるまで待機する関数
	private IEnumerator Action_LoadWait()
	{
		// ロードが終わるまでまつ
		while (!m_LoadWaitEnd)
		{
			// Polls once per frame until loading ends, then until the operated player has a train
			// transform.
			yield return null;
		}
		// playerのtrainCenterTransformが生成されていないときは生成するまでまつ
		while (!cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform)
		{
			yield return null;
		}

		// カメラで追従しているものも初期化しておく
		yield return Ninja.JumpToUnity;
		// Runs after Ninja.JumpToUnity, so the camera, station and FSM calls happen on Unity's
		// main thread; JumpBack afterwards returns to the background thread.
		cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0, Vector3.zero, 0);
		
		for	(int i = 0;i < m_PlayerCount;i++) {
			// Records each player's current station as the starting value in
			// m_TrainChangeAngleStation.
			m_TrainChangeAngleStation[i] = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation; 
		}
		// The transition fires only after the camera target and station records are set.
		TransitionFSM("TRANSITION");
		yield return Ninja.JumpBack;
		yield return null;
	}

}
