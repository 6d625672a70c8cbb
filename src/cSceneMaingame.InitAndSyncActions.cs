/*
 * Sets up the main game after the map loads, then runs the per-step actions that keep game phases
 * in step over Photon. Action_InitMap runs once per map partition as a Thread Ninja coroutine. It
 * registers each station in m_StationInfo, sets its route coordinate and colour, and decrements
 * m_LoadingMapCount. Action_WaitInit polls that counter until it reaches zero, then places the
 * trains, fills the player UI and sets m_LoadWaitEnd. The bool-returning Action_ methods are
 * single steps: they either move to another step through m_Action or TransitionFSM, or return
 * false to keep waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using System.Linq;
using UnityEngine;


using Library.Common;
using ick;

/// <summary>
/// ゲームシーン
/// </summary>
public partial class cSceneMaingame : cScene
{
	// ====================================================================================
	// 関数

	/// <summary>
	/// マップ部品の初期化
	/// </summary>
	IEnumerator Action_InitMap(int idx, int max_x, int max_y, Transform model_binder_transform, Point map_partition)
	{
		// Switches to the Unity main thread, because the Transform lookups, AddComponent calls and
		// material edits below use the Unity API.
		yield return Ninja.JumpToUnity;

		// 再ロードを行っているため、配置する地形の解像度を考慮したパスを取得する。
		string name_type = string.Empty;
		// The suffix depends on the saved terrain resolution, and any other map type leaves it
		// empty. For example, idx 0 with High looks up "mapdata_01_High/station".
		switch(cSystem.PrefMgr.SaveData.MapType)
		{
		case cnxDefine.eMapType.Low:		name_type = "_Low"; break;
		case cnxDefine.eMapType.High:		name_type = "_High"; break;
		}

		// 駅情報格納
		Transform station_tf	= model_binder_transform.Find("mapdata_" + (idx + 1).ToString("00") + name_type + "/station");
		// If the partition has no station node, the count is zero and the loop is skipped, so only
		// the loading counter is decremented.
		int		station_num		= station_tf != null ? station_tf.childCount : 0;
		for(int si = 0; si < station_num; ++si)
		{
			Transform st1		= station_tf.GetChild(si);
			int st1_id = 0;
			bool is_super_express = false;
			Transform st1_info	= st1.Find("Info");
			Transform st1_chip_idx = st1_info.Find("ChipIDX");
			if (st1_chip_idx == null || st1_chip_idx.childCount <= 0) continue;	//!< idx情報が取れないので飛ばします
			// The chip index comes from the name of the first child under Info/ChipIDX. If that
			// name is not numeric, st1_id stays 0.
			Int32.TryParse(st1_chip_idx.GetChild(0).name,out st1_id);

			Transform st1_station_type = st1_info.Find("StationType");
			// A station counts as super express only when the first child of Info/StationType is
			// named exactly "SuperExpress".
			if (st1_station_type != null && st1_station_type.childCount > 0 && st1_station_type.GetChild(0).name == "SuperExpress") { is_super_express = true; }
			// 判定球作成
			GameObject longPressCollider = new GameObject("LongPressCollider");
			// Adds a trigger sphere of radius 0.3 under each station, named LongPressCollider, so
			// the station can be hit by a long-press test.
			SphereCollider sc = longPressCollider.AddComponent<SphereCollider>();
			sc.radius = 0.3f;
			sc.isTrigger = true;
			longPressCollider.SafeSetParent(st1);

			int st1_id_s = 0;
			// The station object's own name is its database id. If the name cannot be parsed, the
			// id is 0.
			Int32.TryParse(st1.name, out st1_id_s);
			cServerConnectManager.cStationData st_db = cSystem.DatabaseMgr.GetStationInfo(st1_id_s);
			cStationInfo st = null;
			// There is one cStationInfo per database id. If the same id appears again, the
			// existing entry is reused and only receives another station transform.
			if(!m_StationInfo.TryGetValue(st1_id_s, out st))
			{
				st = new cStationInfo(idx, st1_id);
				m_StationInfo[st1_id_s] = st;
			}
			if(is_super_express)
			{
				st.SetSuperExpressStation(st1);
			}
			else
			{
				st.SetNormalStation(st1);
			}

			// The partition index is split into a column (idx % MAP_ALL_SIZE_X_MAX) and a row (idx
			// / MAP_ALL_SIZE_X_MAX), each scaled by 100. The chip index adds its last two digits
			// to x and the rest to y. With a width of 4, idx 5 and chip 312 give x = 100 + 12 =
			// 112 and y = 100 + 3 = 103.
			st_db.route_coordinate_x = idx % MAP_ALL_SIZE_X_MAX * 100 + st1_id % 100;
			st_db.route_coordinate_y = idx / MAP_ALL_SIZE_X_MAX * 100 + st1_id / 100;

			// 駅の色付け---------------
			Color draw_color = Color.white;
			
			// 目的地---------------
			bool bIsDestination = cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(st_db.id);
			// A destination station is renamed Destination_<id>, so it can be found by name later.
			if (bIsDestination == true)
			{
				st1.name = "Destination_" + st_db.id;
				// Only intermediate destinations are highlighted here. The final destination goes
				// to the else branch and is coloured like an ordinary station.
				if (!cSystem.PrefMgr.GameData.QuestInfo.is最終目的駅byID(st_db.id)) //!< 目的地だけど最終目的地じゃないところ
				{
					// Outside the listed event modes, an intermediate destination is scaled by
					// 1.5, gets a root effect (created on first use) and has its point_01 marker
					// turned yellow.
					if(!EventEscape && !EventPACMAN && !EventTagmatch && !isCoinAtack)//!< 脱出イベントでない＆パックマンイベントでない＆タッグマッチイベントでない
					{
						st1.localScale = VEC3.New(1.5f);

						if (st1.Child("root_effect") == null)	{	SetRootEffect(st1); }
						st1.Child("root_effect").SafeSetActivate(true);
						SetRootEffectColor(st1);

						Transform t = st1.Child("point_01");
						Renderer r = t.GetComponent<Renderer>();
						if(r != null && r.material != null)
						{
							r.material.SetColor("_Color", Color.yellow);
						}
					}
					// only ev
					else
					{
						// In event modes the destination is not enlarged. It is coloured by event
						// type with the same mapping as ordinary stations.
						int convert_id = GetStationEventType(st_db.event_type);
						draw_color = Color.white;
						switch(convert_id)
						{
						case 4: // 電源
							draw_color = Color.cyan;
							st1.name = "Power_" + st_db.id;
							break;
						case 3: // バグモクの子孫
							draw_color = Color.red;
							break;
						case 1: // 黒獣
							draw_color = Color.yellow;
							break;
						case 2: // 黒豹
							draw_color = Color.magenta;
							break;
						}

						Transform t = st1.Child("point_01");
						Renderer r = t.GetComponent<Renderer>();
						if(r != null && r.material != null)
						{
							r.material.SetColor("_Color", draw_color);
						}
					}
				}
				else
				{
					// Clearing the flag sends the final destination through the ordinary colouring
					// below.
					bIsDestination = false;
				}
			}

			// The colour is reset to white so ordinary stations do not inherit a colour from the
			// destination branch.
			draw_color = Color.white;
			if(bIsDestination == false)
			{
				// 上下で色が変わらないように
				int convert_id = GetStationEventType(st_db.event_type);
				// Event types map to colours: 4 is cyan and renames the station Power_<id>, 3 is
				// red, 1 is yellow and 2 is magenta. Any other type stays white.
				switch(convert_id)
				{
				case 4: // 電源
					draw_color = Color.cyan;
					st1.name = "Power_" + st_db.id;
					break;
				case 3: // バグモクの子孫
					draw_color = Color.red;
					break;
				case 1: // 黒獣
					draw_color = Color.yellow;
					break;
				case 2: // 黒豹
					draw_color = Color.magenta;
					break;
				}

				Transform t = st1.Child("point_01");
				Renderer r = t.GetComponent<Renderer>();
				if(r != null && r.material != null)
				{
					r.material.SetColor("_Color", draw_color);
				}
			}
		}

		//--- [ Footer ] -----------------------------------
		m_LoadingMapCount--;
		// The counter was decremented on the main thread before this jump back. Action_WaitInit
		// waits until it drops to zero or below.
		yield return Ninja.JumpBack;
	}


	/// <summary>
	/// ロード終了待ち
	/// </summary>
	IEnumerator Action_WaitInit()
	{
		//--- [ Step 1 ] -----------------------------------
		// マップがロードされ終わるまで待つ
		while(true)
		{
			// Yields one frame per check while any partition is still loading.
			if(0 < m_LoadingMapCount)
			{
				yield return null;
				continue;
			}

			break;
		}

		// プレイヤー（電車）の位置決め用の位置情報作成
		cServerConnectManager.cStationData ss = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.QuestInfo.StartStation);

		// ss starts as the quest start station and is used for every player unless an event below
		// replaces it.
		for(int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
		{
			int st_id = cSystem.PrefMgr.GameData.QuestInfo.StartStation;
			// タッグマッチイベント・コインアタックイベント(FindGoイベントと同じ内容)---------------
			if (EventTagmatch || isCoinAtack)
			{
				// In tag match and coin attack, each player draws a separate random destination as
				// their start. ss is overwritten, so any later ghost-free player reuses the latest
				// draw only if it is drawn again.
				int[] nDestinations = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
				int nRand = GetRandomTable(nDestinations.Length, true);
				ss = cSystem.DatabaseMgr.GetStationInfo(nDestinations[nRand]);
				st_id = ss.id;
			}
			// In the PACMAN event, players whose status type is 2 are placed through
			// SetGhostStation and skip the route setup below.
			if(EventPACMAN && cSystem.PrefMgr.GameData.PlayerInfo[i].Status.type == 2)
			{
				SetGhostStation(i, GetRandomWarp(true));
			}
			else
			{
				// The train moves to the station's route coordinate. The station's first route
				// becomes the current route and is recorded as used. The previous and
				// turn-previous stations both start at the start station.
				cSystem.CharacterMgr.Player(i).ChangeTrainPos(ss.Route_coordinate());

				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation		= st_id;
				int[] rides = ss.Routes_ids();
				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowRoute	= rides[0];
				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseRoute.Add(rides[0]);
				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PrevStation	= st_id;
				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.TurnPrevStation = st_id;
			}
		}
		if (EventTagmatch || isCoinAtack)
		{
			// The quest start station is rewritten to player 0's randomly chosen station, so later
			// code sees the actual start.
			cSystem.PrefMgr.GameData.QuestInfo.StartStation = cSystem.PrefMgr.GameData.PlayerInfo[0].Status.NowStation;
		}

		// 残りターン数を更新
		pMaingameUI.UpdateLimitTurnDisp(m_TurnCount, cSystem.PrefMgr.GameData.QuestInfo.LimitTurn);

		// 電車ボタンアイコンのコンポーネントを取得
		m_cTrainCard[0] = Library.Common.cUtility.GetChild(transform, "Icon_TrainCard1").GetComponent<cIcon_TrainCard>();
		// The five train card icons are found by child name under this scene's transform.
		m_cTrainCard[1] = Library.Common.cUtility.GetChild(transform, "Icon_TrainCard2").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[2] = Library.Common.cUtility.GetChild(transform, "Icon_TrainCard3").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[3] = Library.Common.cUtility.GetChild(transform, "Icon_TrainCard4").GetComponent<cIcon_TrainCard>();
		m_cTrainCard[4] = Library.Common.cUtility.GetChild(transform, "Icon_TrainCard5").GetComponent<cIcon_TrainCard>();

		setGarageStatus();	//ゲームのステータスセット

		// 各インターフェースにプレイヤー情報をセット--------------------------
		var member_ui	= new cMaingameUI.eUIType[]
		{
			cMaingameUI.eUIType.MemberState1,
			cMaingameUI.eUIType.MemberState2,
			cMaingameUI.eUIType.MemberState3,
			cMaingameUI.eUIType.MemberState4,
		};
		var avatar_ui	= new cMaingameUI.eUIType[]
		{
			cMaingameUI.eUIType.M_Avatar1,
			cMaingameUI.eUIType.M_Avatar2,
			cMaingameUI.eUIType.M_Avatar3,
			cMaingameUI.eUIType.M_Avatar4,
		};
		var prank_ui	= new cMaingameUI.eUIType[]
		{
			cMaingameUI.eUIType.M_PRank1,
			cMaingameUI.eUIType.M_PRank2,
			cMaingameUI.eUIType.M_PRank3,
			cMaingameUI.eUIType.M_PRank4,
		};

		// There are four UI slots. Slots at or beyond m_PlayerCount have their member-state object
		// hidden.
		for(int i = 0; i < 4; i++)
		{
			if(i < m_PlayerCount)
			{
				var player_info	= cSystem.PrefMgr.GameData.PlayerInfo[i];

				// アバターアイコンの情報修正
				GameObject go_avatar = pMaingameUI.go(avatar_ui[i]);
				if(go_avatar != null)
				{
					var icon = go_avatar.GetComponent<cAvatarIcon>();
					icon.SetAvatarID(player_info.Status.Avatar);

					// The minimap entry for this player gets the avatar and name only when the
					// avatar UI object exists.
					var now_icon = m_MinimapNowItem[i].GetComponentInChild<cAvatarIcon>("Avatar");
					now_icon.SetAvatarID(player_info.Status.Avatar);
					var now_name = m_MinimapNowItem[i].GetComponentInChild<UnityEngine.UI.Text>("Name");
					now_name.text = player_info.Status.Name;
				}
				
				// Pランクフレームスプライト
				var go_prank = pMaingameUI.go(prank_ui[i]);
				if(go_prank != null)
				{
					var img = go_prank.GetComponent<UnityEngine.UI.Image>();
					// PRank indexes m_PRankFrames directly. The image is disabled when that frame
					// has no sprite.
					img.sprite = m_PRankFrames[player_info.Status.PRank];
					img.enabled = img.sprite != null;
				}
			}
			else
			{
				// プレイヤーにいないやつーって、消そう・・・
				GameObject go = pMaingameUI.go(member_ui[i]);
				if(go != null)
				{
					go.SetActive(false);
				}
			}
		}

		// キャラ名更新
		GameObject textName = pMaingameUI.go(cMaingameUI.eUIType.P_Text_Name);
		if(textName != null)
		{
			UnityEngine.UI.Text textNameData = textName.GetComponent<UnityEngine.UI.Text>();
			if(textNameData != null)
			{
				textNameData.text = cSystem.PrefMgr.UserData.Basic.Name;
			}
		}

		GameObject headerIcon = pMaingameUI.go(cMaingameUI.eUIType.HeaderIcon);
		if( headerIcon != null )
		{
			UnityEngine.UI.RawImage headerIconData = headerIcon.GetComponent<UnityEngine.UI.RawImage>();
			if( headerIconData != null )
			{
				// The header icon path uses the 1-based own index, so pMyIndex 0 loads
				// main_num_player_01.
				headerIconData.texture = Resources.Load( "Texture/UI/Graphics/Common/player_icon/main_num_player_0" + (cSystem.CharacterMgr.pMyIndex+1)) as Texture2D;
			}
		}

		// ミッションイベントの場合、ミッションポップアップの中身をいれかえて
		SetMissionPopup();
		if(EventMission)
		{
			for(int i = 0; i < 3; ++i)
			{
				// The mission event fills three popup slots. Each uses a random value from a table
				// sized at the mission count / 3 + 1, so 9 missions give a table of 4.
				SetEventMissionPopup(GetRandomTable(cSystem.DatabaseMgr.GetEventMissionsCount() / 3 + 1, false), i);
			}
		}

		m_bTimeLimitStop = true;
		// Marks loading as finished, with the time limit stopped.
		m_LoadWaitEnd = true;
	}


	// 準備開始
	private bool Action_SyncQuestSet()
	{
		// Offline play starts at once, without waiting for other players.
		if(!PhotonNetwork.inRoom)
		{
			funcStart();
			return true;
		}

		// 自分がルームの親
		if(PhotonNetwork.isMasterClient)
		{
			// 全員が準備できたか？
			bool startOK = true;
			// The master starts only when every player in the room has a "Start" custom property
			// of true.
			foreach (PhotonPlayer player in PhotonNetwork.playerList) {
				if(!((bool)((ExitGames.Client.Photon.Hashtable)player.CustomProperties)["Start"]))
				{
					startOK = false;
				}
			}

			if(startOK)
			{
				// 全員準備OKでゲーム開始
				object[] setArray = new object[6];
				// The array order is the RPC_GameQuestSet payload sent to the other clients, so
				// the receiver must read the same indices.
				setArray[0] = cSystem.CharacterMgr.pMyIndex;
				setArray[1] = cSystem.PrefMgr.GameData.QuestInfo.Destination;		// 目的地ID
				setArray[2] = cSystem.PrefMgr.GameData.QuestInfo.DestinationPoint;	// 目的地位置
				setArray[3] = cSystem.PrefMgr.GameData.QuestInfo.StartStation;		// 初期配置駅ID
				setArray[4] = cSystem.PrefMgr.GameData.QuestInfo.LimitTurn;			// 制限ターン数
				setArray[5] = m_EventTypeRand;
				m_PhotonView.RPC("RPC_GameQuestSet", PhotonTargets.Others, setArray);

				funcStart();
				return true;
			}
		}


		// Non-master clients, and a master still waiting for players, stay in this step.
		return false;
	}

	// パラメータ同期
	private bool Action_SyncParam()
	{
		// 親ならデータのやりとり
		if(PhotonNetwork.isMasterClient)
		{
			// Counts players whose receipt flag is set. Once the count reaches the Photon player
			// count, the step is cleared and RPC_GameParamSet_Next goes to all clients, including
			// this one. The flags are then reset for the next round.
			int waitCount = 0;
			for(int i = 0; i < m_PlayerCount; i++)
			{
				if(m_RPCGetChk[i] != 0)
				{
					++waitCount;
				}
			}

			if(waitCount >= PhotonNetwork.playerList.Length)
			{
				m_Action = null;
				SetErrorLog("RPC_GameParamSet_Next send", false);
				m_PhotonView.RPC("RPC_GameParamSet_Next", PhotonTargets.All, null);
				m_RPCGetChk.Fill(0);
			}
		}
		else if(!PhotonNetwork.inRoom)
		{
			// Outside a room there is nothing to exchange. The flags are cleared, the step moves
			// straight to Action_GameStart, a voice plays and the deck-wait UI is hidden.
			m_RPCGetChk.Fill(0);
			m_Action = Action_GameStart;
			PlayVoiceSe(eVoiceType.Voice_1486, 0);
			pMaingameUI.go(cMaingameUI.eUIType.MultiDeckWait).SafeSetActivate(false);
		}

		// Always false, because progress is made only by changing m_Action.
		return false;
	}

	// フェイズ終了
	private bool Action_SyncPhaseEnd()
	{
		// マルチプレイでない場合、または本体機の操作中でなければ、何もしない
		if (PhotonNetwork.isMasterClient &&	cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton)
		{
			// && binds tighter than ||. The local path is taken when this is the master and the
			// operating player is a COM, or when Photon is not in use.
			m_Action = null;
			OnCheckPhaseEnd();
			return false;
		}

		if( m_phaseEndSyncParam == null )
		{
			// Queued parameters are used oldest first. The head is copied into m_phaseEndSyncParam
			// and removed.
			if(m_phaseEndSyncParam_sub != null && m_phaseEndSyncParam_sub.Count > 0)
			{
				m_phaseEndSyncParam = new cPhaseEndSyncParam(m_phaseEndSyncParam_sub[0].train, m_phaseEndSyncParam_sub[0].modelname, m_phaseEndSyncParam_sub[0].status, m_phaseEndSyncParam_sub[0].arrowqueue, m_phaseEndSyncParam_sub[0].timelimit);
				m_phaseEndSyncParam_sub.RemoveAt(0);
			}
		}

		if(m_phaseEndSyncParam != null)
		{

			// Applies the received phase-end parameters, clears them and moves to
			// Action_CheckPhaseEnd. With nothing queued, the step keeps waiting.
			SetPhaseEndParam();

			m_phaseEndSyncParam = null;
			m_Action = Action_CheckPhaseEnd;
		}

		return false;
	}

	// スキル終了
	private bool Action_SyncSkillEnd()
	{
		// 親の場合
		if(PhotonNetwork.isMasterClient)
		{
			// 全員受け取っているのでフェイズ終了！！
			bool finish = true;
			// Only human Player slots need a receipt flag. COM slots are treated as having
			// received already.
			for(int i = 0; i < m_PlayerCount; i++)
			{
				if(cSystem.CharacterMgr.PlayerType(i) != cPlayer.eCharaType.Player) { continue; } // 即受け取ったことにする

				if(m_RPCGetChk[i] == 0)
				{
					finish = false;
					break;
				}
			}

			if(finish)
			{
				SetErrorLog("RPC_GameSkillEnd_Next Send", false);
				// Broadcasts the next skill-end step to all clients and clears the flags, so a
				// later sync starts from zero.
				m_PhotonView.RPC("RPC_GameSkillEnd_Next", PhotonTargets.All, null);
				m_RPCGetChk.Fill(0);
			}
		}
		else if(!PhotonNetwork.inRoom)
		{
			// Outside a room, the step ends once the FSM has reached SkillEnd. Otherwise the flags
			// are cleared and it waits.
			if(_PlayMakerFSM.Fsm.ActiveStateName.Equals("SkillEnd"))
			{
				TransitionFSM("TRANSITION");
				return true;
			}

			m_RPCGetChk.Fill(0);
		}

		return false;
	}

	/// <summary>
	/// 乱入同期
	/// </summary>
	private bool Action_SyncComCatch()
	{
		// State 1 means waiting. The master with a COM operator, or an offline game, applies the
		// event effect (warp or passenger, and only when Photon is used) and then moves the state
		// to 2.
		if(m_MultiComCatchWaiting == 1)
		{
			// モバイルフレンド原因なら、本体機でステータスを変更して、各々に同期させる
			if (PhotonNetwork.isMasterClient &&	cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton)
			{
				// マルチプレイの場合
				if(m_IsUsePhoton)
				{
					if(EventEscape)
					{
						SetComCatchWarp();
					}
					else if(EventPassenger)
					{
						SetPassenger(false);
					}
					else if(EventMission)
					{	
						//CPUが落とした落し物には何もすることはない
					}
				}
				m_MultiComCatchWaiting = 2;
			}

			return false;
		}

		// 正攻法的に乱入処理してきた場合は、対象者の移動により実行させる
		if(!isMultiSender)
		{
			// On a receiving device in the escape event, the catch is replayed locally: present
			// effect, counts, warp and navigator line.
			if(EventEscape)
			{
				string effect_name = string.Empty;
				// Any of the three PBox boosts on the operating player selects the Pbox_G_ALL
				// effect. Every other boost selects Pbox.
				if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == (int)cPlayer.eGarageBoost.PBox ||
					cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == (int)cPlayer.eGarageBoost.FailPBox ||
					cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseBoost == (int)cPlayer.eGarageBoost.PBoxALL )
				{
					effect_name = "Pbox_G_ALL";
				}
				else
				{
					effect_name = "Pbox";
				}
				// The clone sits under a fresh parent placed at the caught COM's model. Any
				// earlier m_Pbox_effect is destroyed, so only one exists at a time.
				GameObject effect_parent = new GameObject();
				GameObject effect_go = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", effect_name);
				if (effect_go != null)
				{
					GameObject effect_clone = Instantiate(effect_go) as GameObject;
					effect_clone.SafeSetParent(effect_parent);
					effect_clone.SafeSetActivate(true);
				}
				cPlayer target = cSystem.CharacterMgr.Player(m_CatchComId);
				effect_parent.transform.position = target.pModel.position;
				effect_parent.name = "present_effect";
				if (m_Pbox_effect != null) { Destroy(m_Pbox_effect); }
				m_Pbox_effect = effect_parent;

				// m_MultiGetPresent selects which present counter both totals increase.
				m_PresentCount[m_MultiGetPresent]++;
				m_GetPresent[m_MultiGetPresent]++;

				pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
				PlayGameMainSe("scene/s_l_init", "se_present_drop", false, (int)eSEType.SE_PresentDrop);

				string warptargetname = cSystem.PrefMgr.GameData.PlayerInfo[m_CatchComId].Status.Name;
				// 各々に同期させる
				setStatusWarp(m_CatchComId, m_MultiTargetStation, true);
				cServerConnectManager.cStationData warpst = cSystem.DatabaseMgr.GetStationInfo(m_MultiTargetStation);
				m_TutorialController.SetValueFsm("NaviSerif","はるか\n通常\n" + warptargetname + "さんは" + warpst.station_name + "にワープしました");
				setNaviSerif(3);
			}
			else if(EventPassenger)
			{
			}
			else if(EventMission)
			{	
				//CPUが落とした落し物には何もすることはない
			}
		}
	
		//受け取りが済んだらフラグを止め、同期を抜ける
		if((_PlayMakerFSM.Fsm.ActiveStateName == "ComCatchSync"))
		{
			//受け取りが済んだらTranslate→Phazeへ
			if (EventEscape)
			{
				TransitionFSM("TRANSITION");
			}
			else if (EventPassenger)
			{
				//TranslateBighunt状態に戻る
				TransitionFSM("SWITCH_1");

			}
			else if (EventMission)
			{
				//TranslateBighunt状態に戻る
				TransitionFSM("TRANSITION");
			}
			// Once the FSM is in ComCatchSync, the event-specific transition fires and the step
			// ends. Escape and mission use TRANSITION, and passenger uses SWITCH_1.
			return true;
		}
		// The step also ends when the waiting state has been reset to 0.
		if(m_MultiComCatchWaiting == 0) { return true; }

		return false;
	}

	/// <summary>
	/// ターン終了
	/// </summary>
	private bool Action_SyncTurnEnd()
	{
		// 親の場合
		if(PhotonNetwork.isMasterClient)
		{
			// 全員受け取っているのでフェイズ終了！！
			bool finish = true;
			// Same receipt rule as the skill-end sync: COM slots are skipped, and one missing
			// human flag keeps the master waiting.
			for(int i = 0; i < m_PlayerCount; i++)
			{
				if(cSystem.CharacterMgr.PlayerType(i) != cPlayer.eCharaType.Player) { continue; } // 即受け取ったことにする

				if(m_RPCGetChk[i] == 0)
				{
					finish = false;
					break;
				}
			}

			if(finish)
			{
				SetErrorLog("RPC_GameTurnEnd_Next Send", false);
				m_PhotonView.RPC("RPC_GameTurnEnd_Next", PhotonTargets.All, null);
				m_RPCGetChk.Fill(0);
			}
		}
		else if(!PhotonNetwork.inRoom)
		{
			// Outside a room, the step finishes once the FSM reaches TurnChange.
			if(_PlayMakerFSM.Fsm.ActiveStateName.Equals("TurnChange"))
			{
				TransitionFSM("TRANSITION");
				return true;
			}

			m_RPCGetChk.Fill(0);
		}

		return false;
	}

	/// <summary>
	/// 乗車券まとめ同期
	/// </summary>
	bool Action_SyncConsolidate()
	{
		// When a COM is operating, the state is read from the FSM: ConsolidatedPopupWait sets 1
		// and ConsolidatedRPopupWait sets 2.
		if(cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com)
		{
			if(_PlayMakerFSM.Fsm.ActiveStateName.Equals("ConsolidatedPopupWait")) { m_MultiConsolidate = 1; }
			else if(_PlayMakerFSM.Fsm.ActiveStateName.Equals("ConsolidatedRPopupWait")) { m_MultiConsolidate = 2; }
		}

		// 実行中
		switch(m_MultiConsolidate)
		{
		case 0:
			OnConsolidatedStart();	// 本体機のOK求められたので開く
			PlayGameMainSe("scene/s_l_init", "se6", false, (int)eSEType.SE_Renketu);
			break;
		case 1:
			TransitionFSM("TRANSITION");	// 操作機がOK押したので抜ける
			break;
		case 2:
			OnConsolidatedRStart();	// 本体機のR乗車券OK求められたので開く
			break;
		case 3:
			TransitionFSM("SWITCH_1");	// 操作機がOK押したので抜ける
			break;
		}

		// Any state from 0 to 3 is handled once, then reset to -1 and the step ends. -1 keeps
		// waiting.
		if(0 <= m_MultiConsolidate) { m_MultiConsolidate = -1; return true; }
		return false;
	}

	// ゲームスタート
	private bool Action_GameStart()
	{
		// Frame time is accumulated to time the game-start sign.
		m_MaingameCount += Time.deltaTime;

		GameObject go = pMaingameUI.go(cMaingameUI.eUIType.ef_gamestart);

		// The threshold is 2.0 / 1.2, about 1.67 seconds.
		if( 2.0f / 1.2f < m_MaingameCount ) // 1.2倍化では2秒で終了となる
		{
			TransitionFSM("SWITCH_1");//ターンフェイズ
			m_MaingameCount = 0;
			go.SafeSetActivate(false);

			// ================================================================================
			// イベント種類に合わせて変更すべきことを変更する。
			if(VELDANIA.MstEvent != null)
			{
				// For passenger-type sessions (type 5), PACMAN and one-festival, ratio adds 2 for
				// every player using a DoublePointAndCollect boost, whether successful or failed,
				// and is shared by all. value[i] sums that player's special-card values, and text
				// that fails to parse adds 0.
				if(cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == 5 || EventPACMAN || EventOneFestival)	//!< 乗客イベント Or パックマンイベントイベント Or ワンフェスイベントイベント
				{
					// バグ基地系は数を集める、数がぶっちぎらないように
					float ratio = 0.0f;
					float[] value = new float[cSystem.CharacterMgr.PlayerCount];
					value.Fill(0.0f);
					if(EventOneFestival)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.m_myIndex].Status.play_count = cSystem.m_PlayCount;

					}
					for(int i=0; i<cSystem.CharacterMgr.PlayerCount; i++)
					{
						if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.DoublePointAndCollect || cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.FailDoublePointAndCollect)
						{
							ratio += 2.0f;
						}
						for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard.Length; j++)
						{	
							cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard[j]);
							if (data != null)
							{
								cServerConnectManager.cEventSpecialCards index = cSystem.DatabaseMgr.EventSpecialCards(data.card_id);
								if (index != null)
								{
									float additional = 0;
									float.TryParse(index.value, out additional);
									value[i] += additional;
								}
							}
						}						
					}
					for(int i=0; i<cSystem.CharacterMgr.PlayerCount; i++)
					{
						// For example, two boosted players and cards worth 0.5 give 4.5. With no
						// boost and no cards, the rate is 0, which is replaced by 1.
						cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EvPointRate = ratio + value[i];
						if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EvPointRate == 0)
						{
							cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EvPointRate = 1;
						}
					}
				}
				else if(EventTagmatch)
				{
					// In tag match the rate comes only from the player's own special cards, and a
					// total of 0 stays 0.
					for(int i=0; i<cSystem.CharacterMgr.PlayerCount; i++)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EvPointRate = 0f;
						for(int j=0; j<cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard.Length; j++)
						{	
							cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard[j]);
							if (data != null)
							{
								cServerConnectManager.cEventSpecialCards index = cSystem.DatabaseMgr.EventSpecialCards(data.card_id);
								if (index != null)
								{
									float additional = 0;
									float.TryParse(index.value, out additional);
									cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EvPointRate += additional;
								}
							}
						}
					}
				}
			}

			// 乗客イベントの場合
			if(EventPassenger)
			{
				// モバイルフレンドの操作かサーバー
				if(cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex
					|| (PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton))
				{
					// 乗客実行
					SetPassenger(true);
				}
			}
			// ミッションイベントの場合
			else if(EventMission)
			{
				// モバイルフレンドの操作かサーバー
				if(cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex
					|| (PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton))
				{
					//1P操作の場合、ガレージブーストでp箱出現の状況を変更
					int present_boost = 0;
					// Each player with a PBoxX2 boost adds 2, so two such players give 4. With
					// none, the value is 1.
					for(int i=0; i<cSystem.CharacterMgr.PlayerCount; i++)
					{
						if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.PBoxX2)
						{
							present_boost += 2;
						}
					}
					if(present_boost == 0)
					{
						present_boost = 1;
					}
					//乗客イベントと同じ関数でミッションを表示する
					SetMissionEventChara(present_boost);
				}

				// 取得率変更
				float pbox_index = 0;
				// The three rates each get 2 per player using the matching PBoxGet boost, plus
				// this device's own special-card total only. Any rate that ends at 0 becomes 1.
				m_PresentRate.Fill(0.0f);
				for(int i=0; i<cSystem.CharacterMgr.PlayerCount; i++)
				{
					if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.PBoxGet)
					{
						m_PresentRate[0] += 2;
					}
					if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.PBoxGet2)
					{
						m_PresentRate[1] += 2;
					}
					if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == (int)cPlayer.eGarageBoost.PBoxGet3)
					{
						m_PresentRate[2] += 2;
					}
				}
				for(int i=0; i<cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.m_myIndex].TrainCard.Length; i++)
				{	
					cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.m_myIndex].TrainCard[i]);
					if (data != null)
					{
						cServerConnectManager.cEventSpecialCards index = cSystem.DatabaseMgr.EventSpecialCards(data.card_id);
						if (index != null)
						{
							float additional = 0;
							float.TryParse(index.value, out additional);
							pbox_index += additional;
						}
					}
				}
				for(int i=0; i<3; ++i)
				{
					m_PresentRate[i] += pbox_index;
					if(m_PresentRate[i] == 0)
					{
						m_PresentRate[i] = 1;
					}
				}
			}
			// tagmatch/findgoの場合
			else if(EventTagmatch || isCoinAtack)
			{
				// プレイヤー1かサーバー
				if(cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex
					|| (PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com || !m_IsUsePhoton))
				{
					// tagmatch/findgo実行
					SetTagmatch(true);
				}
			}
			// ---------------------------------------------------------------------------------
			// 使用されている列車をマスクする（開始時１回のみ）
			SetUseTrainMask();

			// 常時系発動スキルフラグON
			CheckUseSkill(cSystem.CharacterMgr.m_myIndex, false);

			// The start work runs once, because returning true ends this step.
			return true;
		}

		// 1/3秒後から、看板が表示される
		if(1.0f / 3.0f <= m_MaingameCount && go.GetActive() == false)
		{
			go.SafeSetActivate(true);
		}

		return false;
	}

	/// <summary>
	/// 目的場所を見る or 目的を見る（多重起動防止）
	/// </summary>
	private bool Action_WatchDestination()
	{
		// カメラの移動が終了したなら
		if(cSystem.CameraMgr.IsAxisMoveFinished == false) { return false; }

		// 目的地の数回 フラグが上がってないなら
		if(cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1 <= m_WatchDestinationCount && m_WatchDestinationCount != 0 || cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag)
		{
			// The check ends when the count has reached Destination.Length - 1 and is non-zero, or
			// when the final flag is set. With 3 destinations, the calls raise the count to 1,
			// then 2, and the third call finishes. With 1 destination, the first call raises it to
			// 1 and the second finishes. The camera then returns to the operating train over 0.5.
			cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 
			0.5f, Vector3.zero, 0.0f);

			// The final-destination flag goes to SWITCH_2. Otherwise the turn continues and each
			// player's HUD avatar is set up.
			if(cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag)
			{
				//最終目的地フェイズへ
				TransitionFSM("SWITCH_2");//ターンフェイズ

			}
			else
			{
				//ここに入れたのは、目的地を見たのち、ターンを進行するため
				TransitionFSM("TRANSITION");//ターンフェイズ

				// 参加者アイコンを挿入
				for(int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; ++i)
				{
					var player = cSystem.PrefMgr.GameData.PlayerInfo[i];
					var model = cSystem.CharacterMgr.Player(i);

					// アバターアイコンの情報修正
					var go = model.pModel.Child("HUD_avatar/Image").gameObject;
					int avatar_id = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Avatar;
					cServerConnectManager.cAvatarData info = cSystem.DatabaseMgr.GetAvatarInfo(avatar_id);
					// "face_" is inserted three characters before the end, so "av_001" becomes
					// "av_face_001".
					string path = info.avatar_filename.Insert(info.avatar_filename.Length-3,"face_");
					// face表示
					cGraphicAutoBind ab = cGraphicAutoBind.Create(go, "avatar/avatar_face_02", path);
					// Resizes the face graphic to its native size once the texture has loaded.
					ab.OnLoadFinished = () => {
						var gr = go.GetComponent<UnityEngine.UI.Graphic>();
						if(gr != null) { gr.SetNativeSize(); }
					};

					// balloon付カットインアイコン
					model.pModel.Child("HUD_avatar/Image").gameObject.SetActive(true);
					model.pModel.Child("HUD_avatar/balloon").gameObject.SetActive(true);
					int no = i+1;
					// Each balloon texture is numbered by the 1-based player index, so player 0
					// uses main_avatar_balloon_1P.
					model.pModel.Child("HUD_avatar/balloon").GetComponent<UnityEngine.UI.RawImage>().texture = Resources.Load ("Texture/UI/MainGame/fix/main_avatar_balloon_" + no + "P") as Texture2D;
				}
			}

			// 最大の数１の時、最終目的地フラグをオンに
			if(cSystem.PrefMgr.GameData.QuestInfo.Destination.Length == 1) { cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag = true; }

			// With a single destination, the final-destination flag is set before the step ends.
			return true;
		}
		else
		{
			// Advances the count and re-enters through SWITCH_1 so the next destination is viewed.
			// Returns false until finished.
			++m_WatchDestinationCount;

			// SWITCH1に流してそこでもう一度見に来る処理
			TransitionFSM("SWITCH_1");	// → 自分自としても遷移できないわけではないのでちゃんと遷移してる
		}

		return false;
	}
}
