/*
 * Applies multiplayer sync data and Photon callbacks to the main game scene, and holds helpers the
 * scene uses during play. SetPhaseEndParam copies the phase-end snapshot into each player's
 * position, train model, card state, point display and stored status. The RPC handlers write
 * event, skill, computer-catch and join-selection results into scene fields and set the matching
 * waiting field to 2. The disconnect callbacks turn human players into computer players by moving
 * their user_id into origin_user_id and setting user_id to 0. The remaining helpers manage stop
 * indicators, destination-panel colours, station selection, route-list checks, logs kept in
 * PlayerPrefs, hex colour parsing, distance rounding and a one-button popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using LitJson;


/** メインゲームシーン */
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Reads m_phaseEndSyncParam, whose status JSON, train and modelname arrays are indexed by
	/// player slot and need at least PlayerCount entries or the loop throws. Each player is updated
	/// from the snapshot, then the PACMAN avatar swap is checked, and last the local player's power
	/// gauges are refreshed.
	/// </summary>
	public void SetPhaseEndParam()
	{
		m_MultiArrowQueueCount		= m_phaseEndSyncParam.arrowqueue;
		m_IsTimeLimitTurn			= m_phaseEndSyncParam.timelimit;
		cPreferenceManager.cGameDataInfo.cPlayerInfo[] status	= JsonMapper.ToObject<cPreferenceManager.cGameDataInfo.cPlayerInfo[]>( m_phaseEndSyncParam.status);
		for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
		{
			cPlayer pl = cSystem.CharacterMgr.Player(i);
			
			// The train is moved only when its map position differs: Angle.x is cast to int for
			// the train angle and Angle.y becomes the vertical offset, which is assigned before
			// ChangeTrainPos is called.
			if (pl.pMapPos != status[i].Pos)
			{
				SetTrainAngle( i, (int)status[i].Angle.x, true );
				
				pl.pTrainPosOffsetY		= status[i].Angle.y;
				pl.ChangeTrainPos(status[i].Pos);
			}
			if (i == cSystem.CharacterMgr.OperatePlayerIndex)
			{
				cSystem.CameraMgr.SetTarget( cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0.5f, Vector3.zero, 0.0f);
			}

			// A card id of 0 means no card. A mismatch with the synced id means this player has
			// either started or finished a card since the last sync.
			int own_card_id	= ( pl.pUseTrainCard != null ? pl.pUseTrainCard.id : 0 );
			// 電車カード
			if ( own_card_id != m_phaseEndSyncParam.train[i] )
			{
				// カードを使い終わった
				if ( m_phaseEndSyncParam.train[i] == 0 )
				{
					// カードを使い終わった場合、カード使用情報をクリアする
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseCardMoveStep = -1;
					pl.pUseTrainCard = null;
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseTrainType = 0;
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Roulette = 6;
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowRoute = status[i].Status.NowRoute;
					
					// The model changes only when the name differs, so a player already showing
					// the synced model is not rebuilt.
					if ( pl.nowTrainModelName != m_phaseEndSyncParam.modelname[i] )
					{
						pl.ChangeTrain( m_phaseEndSyncParam.modelname[i], true );
					}
				}
				else
				{
					// カードを使った
					cServerConnectManager.cTrainCardData own_card_data	= cSystem.DatabaseMgr.GetTrainInfo( m_phaseEndSyncParam.train[i] );
					// If the card id is not in the database, the model, card fields and speeds
					// stay as they were, but the mask below still runs for the local player.
					if ( own_card_data != null )
					{
						pl.ChangeTrain( own_card_data.model_name, true );
						pl.pUseTrainCard			= own_card_data;
						pl.pUseTrainCardType		= own_card_data.card_type;
						SetEventEffect_Train(pl, (TRAIN.CardType)own_card_data.card_type, false );
						// Local, Exp and L_Exp set move speed 2.0 and bend speed 3, and S_Exp sets
						// 3.0 and 2. Each also switches the BGM. Any other card type keeps the
						// player's earlier speeds.
						if ( own_card_data.card_type == (int)TRAIN.CardType.Local )
						{
							pl.pMoveSpeed = 2.0f;
							pl.pBendSpeed = 3;
							ChangeSound(cSceneMaingame.eBgmType.Game);
						}
						else if ( own_card_data.card_type == (int)TRAIN.CardType.Exp )
						{
							pl.pMoveSpeed = 2.0f;
							pl.pBendSpeed = 3;
							ChangeSound(cSceneMaingame.eBgmType.RapidExpress);
						}
						else if ( own_card_data.card_type == (int)TRAIN.CardType.L_Exp )
						{
							pl.pMoveSpeed = 2.0f;
							pl.pBendSpeed = 3;
							ChangeSound(cSceneMaingame.eBgmType.LimitedExpress);
						}
						else if ( own_card_data.card_type == (int)TRAIN.CardType.S_Exp )
						{
							pl.pMoveSpeed = 3.0f;
							pl.pBendSpeed = 2;
							ChangeSound(cSceneMaingame.eBgmType.BulletTrain);
						}

						// 最低速度保証
						if ( pl.pMoveSpeed < 2.0f )
						{
							pl.pMoveSpeed = 2.0f;
							pl.pBendSpeed = 3;
						}
					}
					// 初回はマスクを行う
					if ( i == cSystem.CharacterMgr.pMyIndex )
					{
						firstUseCard	= true;
						SetUseTrainMask();
					}
				}
			}
			else
			{
				// The card is unchanged, but the model name can still differ, so the model is
				// resynced here as well.
				if ( pl.nowTrainModelName != m_phaseEndSyncParam.modelname[i] )
				{
					pl.ChangeTrain( m_phaseEndSyncParam.modelname[i], true );
				}
			}
			
			pl.SetTrainAngleY( status[i].now_view );

			// This comparison must run before the assignment below. After the entry is replaced,
			// both sides would be the same object and the display would never update.
			if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point != status[i].Status.Point)
			{
				pMaingameUI.UpdatePointDisp(status[i].Status.Point, i);
			}

			// Replaces the whole stored entry with the deserialized object, so any Status fields
			// set above on the old entry are superseded by the snapshot.
			cSystem.PrefMgr.GameData.PlayerInfo[i] = status[i];
		}

		if (EventPACMAN)
		{
			// SyncParam is read only when the operating index is below m_PlayerCount.
			if (cSystem.CharacterMgr.OperatePlayerIndex < m_PlayerCount)
			{
				m_PACMANChangePlayer = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].SyncParam;
			}

			if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.EventChange)
			{
				cMaingameUI.eUIType[] type = new cMaingameUI.eUIType[] { cMaingameUI.eUIType.MemberState1, cMaingameUI.eUIType.MemberState2, cMaingameUI.eUIType.MemberState3, cMaingameUI.eUIType.MemberState4 };
				GameObject playerinfo = pMaingameUI.go(type[cSystem.CharacterMgr.OperatePlayerIndex]);
				if (playerinfo != null)
				{
					// Avatar2 becomes active during the swap, so this check lets the swap run only
					// once per game UI.
					if (!playerinfo.transform.Find("Avatar2").gameObject.GetActive())
					{
						//アバターの差し替え
						for (int i = 0; i < m_PlayerCount; i++)
						{
							cSystem.PrefMgr.GameData.PlayerInfo[i].Status.EventChange = true;
							cSystem.CharacterMgr.SetAvatarChangePos(i);
							
							cPlayer pl = cSystem.CharacterMgr.Player(i);
							pl.pModel.Child("PACMAN").SafeSetActivate(true);

							GameObject go = pMaingameUI.go(type[i]);
							if (go != null)
							{
								go.transform.Find("Avatar2").gameObject.SafeSetActivate(true);
							}

							// Dropped items are found by the name "PACMANITEM_" plus their station
							// key and are moved to local height 0.2.
							foreach (int d in m_DroppedPresent.Keys)
							{
								GameObject p = GameObject.Find("PACMANITEM_" + d);
								if (p != null)
								{
									p.SetLocalPositionY(0.2f);
								}
							}
						}
					}
				}
			}
		}

		//パワー更新

		pMaingameUI.UpdatePowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.ElectricPower);
		// Both gauges show the local device's player (pMyIndex), not whichever player is
		// operating.
		pMaingameUI.UpdateFuelPowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.FuelPower);
	}
	
	/**
	 * @brief  RPCの受信
	 * @param  なし
	 * @return なし
	 */
	[PunRPC]
	public void RPC_GameSyncEvent(int setEvent, int[] targetPlayerRand, int[] targetStations, int targetCard, int randNum, int[] targetScore, int[] targetClose, PhotonMessageInfo info)
	{
		SetErrorLog("RPC_GameSyncEvent: setEvent=" + setEvent);
		// An event id of -1 means no event occurred, so the event type is cleared. Both branches
		// set m_MultiEventWaiting to 2.
		if (setEvent == -1)
		{
			//イベント発生していない
			m_EventType = 0;
			m_MultiEventWaiting = 2;
		}
		else
		{
			//イベント
			m_StationEventID = setEvent;

			m_EventRand				= targetPlayerRand;
			// Target choice: if the first entry is the operating player and a second entry exists,
			// the second is used. For example, [2,0] with operator 2 gives 0, and [2] gives 2. A
			// null or empty array leaves the previous target unchanged.
			if ( m_EventRand != null && m_EventRand.Length > 0 )
			{
				if ( m_EventRand[0] == cSystem.CharacterMgr.OperatePlayerIndex && m_EventRand.Length > 1 )
				{
					m_EventTargetPlayer	= m_EventRand[1];
				}
				else
				{
					m_EventTargetPlayer	= m_EventRand[0];
				}
			}

			m_EventTargetStation	= targetStations;
			m_EventTargetCard		= targetCard;
			m_EventRandNum			= randNum;
			m_EventTargetScore		= targetScore;
			m_EventTargetClose		= targetClose;
			m_EventCount			= 0.0f;
			m_IsEffectSoundEmit = false;
			m_MultiEventWaiting = 2;
		}
	}

	/**
	 * @brief  RPCの受信
	 * @param  なし
	 * @return なし
	 */
	[PunRPC]
	public void RPC_GameSyncSkill(int setSkill, int[] targetPlayerRand, int[] targetStations, int targetCard, int randNum, int[] targetScore, int[] targetClose, PhotonMessageInfo info)
	{
		// Same shape as RPC_GameSyncEvent, but the id goes to m_CardSkillID and the flag set is
		// m_MultiSkillWaiting.
		SetErrorLog("RPC_GameSyncSkill:skil=" + setSkill);
		if (setSkill == -1)
		{
			//イベント発生していない
			m_EventType = 0;
			m_MultiSkillWaiting = 2;
		}
		else
		{
			//イベント
			m_CardSkillID = setSkill;
			
			m_EventRand				= targetPlayerRand;
			if ( m_EventRand != null && m_EventRand.Length > 0 )
			{
				if ( m_EventRand[0] == cSystem.CharacterMgr.OperatePlayerIndex && m_EventRand.Length > 1 )
				{
					m_EventTargetPlayer	= m_EventRand[1];
				}
				else
				{
					m_EventTargetPlayer	= m_EventRand[0];
				}
			}
			m_EventTargetStation	= targetStations;
			m_EventTargetCard		= targetCard;
			m_EventRandNum			= randNum;
			m_EventTargetScore		= targetScore;
			m_EventTargetClose		= targetClose;
			m_EventCount			= 0.0f;
			m_IsEffectSoundEmit = false;
			m_MultiSkillWaiting = 2;
		}
	}
		
	/**
	 * @brief  RPCの受信
	 * @param  なし
	 * @return なし
	 */
	[PunRPC]
	public void RPC_GameSyncComCatch(int target_station, int[] dropped_present_station, int[] dropped_present_rare, int get_present, int catch_com_id, PhotonMessageInfo info)
	{
		// The dropped-present map is rebuilt from two parallel arrays, stopping at the shorter
		// one, and a repeated station key keeps its later value. For example, stations [5,9] with
		// rarities [1] give {5:1}. In the Passenger, Mission, PACMAN and Tagmatch/coin branches,
		// the first call (m_MultiInitFlag false) sets the flag and returns before
		// m_MultiComCatchWaiting is set; later calls fall through and set it to 2.
		SetErrorLog("RPC_GameSyncComCatch: Recv");

		if (EventEscape)
		{
			// The escape mode stores the target station, the present obtained and the catching
			// computer id, and calls no end handler.
			m_MultiTargetStation		= target_station;
			
			m_DroppedPresent.Clear();
			for (int i = 0; i < dropped_present_station.Count() && i < dropped_present_rare.Count(); i++)
			{
				m_DroppedPresent[dropped_present_station[i]] = dropped_present_rare[i];
			}
			m_MultiGetPresent	= get_present;
			m_CatchComId 		= catch_com_id;
		}
		else if (EventPassenger || EventMission)
		{
			int index = cSystem.CharacterMgr.pMyIndex;
			cPreferenceManager.cGameDataInfo.cPlayerInfo status	= cSystem.PrefMgr.GameData.PlayerInfo[index];
			
			m_DroppedPresent.Clear();
			for (int i = 0; i < dropped_present_station.Count() && i < dropped_present_rare.Count(); i++)
			{
				m_DroppedPresent[dropped_present_station[i]] = dropped_present_rare[i];
			}

			if (EventPassenger)
			{
				if ( !m_MultiInitFlag )
				{
					OnPassengerEnd();
					m_MultiInitFlag = true;
					return;
				}
				else
				{
					OnPassengerEnd();
				}
			}
			else if (EventMission)
			{
				if (!m_MultiInitFlag)
				{
					OnMissionEventEnd();
					m_MultiInitFlag = true;
					return;
				}
				else
				{
					OnMissionEventEnd();
				}
			}
		}
		else if (EventPACMAN)
		{			
			m_DroppedPresent.Clear();
			for (int i = 0; i < dropped_present_station.Count() && i < dropped_present_rare.Count(); i++)
			{
				m_DroppedPresent[dropped_present_station[i]] = dropped_present_rare[i];
			}
			
			if (!m_MultiInitFlag)
			{
				OnPACMANEnd();
				m_MultiInitFlag = true;
				return;
			}
			else
			{
				OnPACMANEnd();
			}

			
		}
		else if (EventTagmatch || isCoinAtack)
		{
			m_DroppedPresent.Clear();
			for (int i = 0; i < dropped_present_station.Count() && i < dropped_present_rare.Count(); i++)
			{
				m_DroppedPresent[dropped_present_station[i]] = dropped_present_rare[i];
			}
			
			if (!m_MultiInitFlag)
			{
				OnComCatchEnd();
				m_MultiInitFlag = true;
				return;
			}
			else
			{
				OnComCatchEnd();
			}
		}

		m_MultiComCatchWaiting = 2;
	}

	/**
	 * @brief  RPCの受信
	 * @param  なし
	 * @return なし
	 */
	[PunRPC]
	public void RPC_GameSyncJoinSelect(int join, int sel_id, PhotonMessageInfo info)
	{
		// The selection is stored only on devices that are not the operating player's device.
		if (cSystem.CharacterMgr.OperatePlayerIndex != cSystem.CharacterMgr.pMyIndex)
		{
			SetErrorLog("RPC_GameSyncJoinSelect: join=" + join);
			m_MultiConsolidate = join;
			m_ConsolidatedId = sel_id;
		}
	}

	/**
	 * @brief  サーバに接続出来なかった
	 */
	public void OnConnectionFail(DisconnectCause cause)
	{
		Debug.Log("接続後にPhotonサーバーとの通信が失敗した場合に呼ばれます。");
		// Maps the cause to its name for the end log. A cause not listed leaves the previous
		// m_sPhotonCuttingLog, which is then appended again.
		switch (cause)
		{
		case DisconnectCause.DisconnectByServerUserLimit:
			m_sPhotonCuttingLog = "DisconnectByServerUserLimit";
			break;
		case DisconnectCause.ExceptionOnConnect:
			m_sPhotonCuttingLog = "ExceptionOnConnect";
			break;
		case DisconnectCause.DisconnectByServerTimeout:
			m_sPhotonCuttingLog = "DisconnectByServerTimeout";
			break;
		case DisconnectCause.DisconnectByServerLogic:
			m_sPhotonCuttingLog = "DisconnectByServerLogic";
			break;
		case DisconnectCause.Exception:
			m_sPhotonCuttingLog = "Exception";
			break;
		case DisconnectCause.InvalidAuthentication:
			m_sPhotonCuttingLog = "InvalidAuthentication";
			break;
		case DisconnectCause.MaxCcuReached:
			m_sPhotonCuttingLog = "MaxCcuReached";
			break;
		case DisconnectCause.InvalidRegion:
			m_sPhotonCuttingLog = "InvalidRegion";
			break;
		case DisconnectCause.SecurityExceptionOnConnect:
			m_sPhotonCuttingLog = "SecurityExceptionOnConnect";
			break;
		case DisconnectCause.DisconnectByClientTimeout:
			m_sPhotonCuttingLog = "DisconnectByClientTimeout";
			break;
		case DisconnectCause.InternalReceiveException:
			m_sPhotonCuttingLog = "InternalReceiveException";
			break;
		case DisconnectCause.AuthenticationTicketExpired:
			m_sPhotonCuttingLog = "AuthenticationTicketExpired";
			break;
		}

		SetErrorLog2(m_sPhotonCuttingLog);
	}

	/**
	 * @brief  部屋を出た
	 */
	public void OnLeftRoom()
	{
		Debug.Log("部屋を出た");
	}

	/**
	 * @brief  Photonサーバーから切断された
	 */
	public void OnDisconnectedFromPhoton()
	{                          
		Debug.Log("フォトンサーバーから切断した後に呼び出されます。");
		// Runs only in multi mode. Photon use is switched off even after the game has ended, but
		// the popup and the computer-player conversion happen only before the end.
		if (cSystem.MultiPlayMgr.IsMultiMode)
		{
			if (!m_GameEndFlag)
			{
				GameObject obj = pMaingameUI.go(cMaingameUI.eUIType.PopupDisconnected2);
				if (obj != null)
				{
					obj.SafeSetActivate(true);
				}

				for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
				{
					if (i == cSystem.CharacterMgr.pMyIndex) continue;
					
					// Zeroing user_id below means a player already converted is skipped if this
					// runs again.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id > 0)
					{
						Debug.Log("COMにする " + i.ToString() + ":" + cSystem.CharacterMgr.pMyIndex.ToString());
						cSystem.CharacterMgr.setCharacterType(i, cPlayer.eCharaType.Com);
						// The integer form of Random.Range excludes its maximum, so NPCId falls
						// between 241 and 240 + MAP_ALL_SIZE_X_MAX.
						cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NPCId = UnityEngine.Random.Range(0, MAP_ALL_SIZE_X_MAX) + 241;
						cSystem.PrefMgr.GameData.PlayerInfo[i].Status.origin_user_id = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id;
						cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id = 0;
					}
				}

				// ゲーム継続できないので通信できなくなったフラグ
				m_OutOfConnection = true;
			}
			m_IsUsePhoton = false;
		}
	}

		
	/**
	 * @brief  サーバに接続出来なかった
	 */
	public void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Debug.Log("Photonサーバーに繋げなかった場合に呼ばれます。");
	}

	/**
	 * @brief  プレイヤー退室
	 */
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log("他のプレイヤーが退室した際に呼ばれます");
		Debug.Log("player ID:" + player.ID + " Name:" + player.NickName);

		
		SetErrorLog("★退室：player ID:" + player.ID + " Name:" + player.NickName);

		SetErrorLog2("★退室：playerID:" + player.ID + " Name:" + player.NickName);
		// Before any characters exist, the leaving player is queued in m_PPlayer instead of being
		// handled now.
		if (cSystem.CharacterMgr.PlayerCount == 0)
		{
			//未生成
			m_PPlayer.Add(player);
		}
		else
		{
			//ポップアップ出す
			if (m_GameEndFlag == false)
			{
				for (int j = 0; j < cSystem.MultiPlayMgr.m_pListPlayer.Count; j++)
				{
					if (cSystem.MultiPlayMgr.m_pListPlayer[j].Player != null)
					{
						if (cSystem.MultiPlayMgr.m_pListPlayer[j].Player.ID == player.ID)
						{
							Debug.Log("COMにする " + j.ToString() + ":" + cSystem.CharacterMgr.pMyIndex.ToString());
							SetErrorLog("★COMにする :" + j.ToString());

							int index = -1;
							// Matches the leaver's "ID" custom property against each slot's
							// user_id. If no slot matches, index stays -1 and neither the
							// conversion nor the popup happens.
							for (int i = 0; i < m_PlayerCount; i++)
							{
								if ((int)cSystem.MultiPlayMgr.m_pListPlayer[j].Player.CustomProperties["ID"] == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id)
								{
									index = i;
									break;
								}
							}
							if (index >= 0)
							{

								cSystem.CharacterMgr.setCharacterType(index, cPlayer.eCharaType.Com);
								cSystem.PrefMgr.GameData.PlayerInfo[index].Status.NPCId = UnityEngine.Random.Range(0, MAP_ALL_SIZE_X_MAX) + 241;
								cSystem.PrefMgr.GameData.PlayerInfo[index].Status.origin_user_id = cSystem.PrefMgr.GameData.PlayerInfo[index].Status.user_id;
								cSystem.PrefMgr.GameData.PlayerInfo[index].Status.user_id = 0;

											
								// The popup shows the leaver's nickname and their "Avatar" custom
								// property.
								GameObject obj = pMaingameUI.go(cMaingameUI.eUIType.PopupDisconnected);
								obj.Child("Body/Message1").GetComponent<Text>().text = player.NickName + "さんが切断されました";
								obj.Child("Body/Avatar_base/Avatar").GetComponent<cAvatarIcon>().SetAvatarID((int)player.CustomProperties["Avatar"], true);
								obj.SafeSetActivate(true);
							}
						}
					}
				}

			}
		}
	}

	/// 行先表示を消す
	public void RemoveStopIndicators()
	{
		// Destroys every indicator and empties the list, which is what allows CreateStopIndicators
		// to build them again.
		foreach (GameObject go in m_StopIndicators)
		{
			Destroy(go);
		}
		m_StopIndicators.Clear();
	}
	///行先表示（カードで行けるところ）を出す
	public void CreateStopIndicators()
	{
		int myIdx = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo myInfo = cSystem.PrefMgr.GameData.PlayerInfo[myIdx];
		cServerConnectManager.cTrainCardData card = cSystem.CharacterMgr.OperatePlayer().pUseTrainCard;
		// Builds indicators only when none exist and the operating player holds a card, so
		// repeated calls do not duplicate them. To refresh, call RemoveStopIndicators first. Each
		// indicator is parented under SpriteBase at the station's grid coordinate, at height 0.
		if( m_StopIndicators.Count() == 0 && card != null)
		{
			Transform sprite_base = pMaingameUI.go(cMaingameUI.eUIType.SpriteBase).transform;
			int[] stop_ids = card.Stop_station_ids();
			for (int i=0; i<stop_ids.Length; ++i)
			{
				cServerConnectManager.cStationData sd = cSystem.DatabaseMgr.GetStationInfo(stop_ids[i]);
				// 行きたい駅
				GameObject moveStation = (GameObject)GameObject.Instantiate(m_StopIndicatorPrefab);
				moveStation.transform.parent = sprite_base;
				moveStation.transform.localPosition = VELDANIA.GridToWorld(sd.Route_coordinate(), 0.0f);
				moveStation.SetActive(true);
				m_StopIndicators.Add(moveStation);
			}
		}
	}

	//降車リストのIndicator（駅完了表示）に対する更新処理
	public void UpdateStationCompleteIndicator()
	{
		// These event modes have no destination completion display, so the method returns without
		// doing anything.
		if (EventEscape || EventPACMAN || EventTagmatch || isCoinAtack) return;

		for (int i = 0; i < m_DestinationList.Count; i++)
		{
			if( m_DestinationList[i].type == ePanelType.Destination || m_DestinationList[i].type == ePanelType.Final)
			{
				// A panel counts as done only while this device is operating and that player has
				// completed the destination. Done panels show the complete mark and get a grey
				// tint of 0.4 in place of white.
				bool done = cSystem.CharacterMgr.IsMyOperate &&
					cSystem.PrefMgr.GameData.HasCompletedDestination(cSystem.CharacterMgr.OperatePlayerIndex, m_DestinationList[i].id);
				Color c = done ? new Color(0.4f, 0.4f, 0.4f, 1):Color.white;
				GameObject item = m_DestinationList[i].item;
				item.Child("Panel/CompleteIndicator").SetActive(done);
				item.Child("Panel/Text2").SetActive(!done);
				item.GetComponentInChild<Image>("Panel/Frame").color = c;
				item.GetComponentInChild<Image>("Panel/Image2").color = c;
			}
		}
	}

	/**
	 * @brief  駅情報取得
	 * @param  なし
	 * @return なし
	 */
	public Dictionary<int, cServerConnectManager.cStationData> GetStationDataArea()
	{
		// Picks one challenge-mission area at random and returns its stations. When there are no
		// areas, or the area lookup returns null, it falls back to every station, copied into a
		// new dictionary in an order shuffled by sorting on fresh Guids and keyed by each
		// station's id.
		Dictionary<int, cServerConnectManager.cStationData> dicData = null;
	
		cServerConnectManager.cChallengeMissionAreas[]  data = cSystem.DatabaseMgr.GetChallengeMissionAreas(VELDANIA.MstMission.challenge_mission_level_id, VELDANIA.MstMission.challenge_mission_id);
		if (data.Length > 0)
		{
			//エリアからランダム
			int area = UnityEngine.Random.Range(0, data.Length);
			int[] stationIDS = SplitStation(data[area].area_ids);

			dicData = cSystem.DatabaseMgr.GetStationDicArea(stationIDS);
		}
		if (dicData == null)
		{
			dicData = cSystem.DatabaseMgr.GetStationDic();
			
			Dictionary<int, cServerConnectManager.cStationData> ovj = new Dictionary<int, cServerConnectManager.cStationData>();
			//一旦配列にコピーして、
			int[] keys = new int[dicData.Keys.Count];
			dicData.Keys.CopyTo(keys, 0);
			
			//ランダム要素で並び替えておく
			int[] randKeys = keys.OrderBy(i => Guid.NewGuid()).ToArray();
			
			//新規ディクショナリに追加
			for (int i = 0; i < randKeys.Length; i++)
			{

				ovj.Add(dicData[randKeys[i]].id, dicData[randKeys[i]]);
			}
			return ovj;
		}

		return dicData;
	}

	public bool CheckExcludeRoutes(int[] routes_ids)
	{
		// Returns false as soon as any route id appears in the EXCLUDE_ROUTES common value,
		// otherwise true. An empty input therefore returns true.
		bool ret = true;
		
		int[] stationIDS = SplitStation(cSystem.DatabaseMgr.GetMstCommons("EXCLUDE_ROUTES").value);
		for (int i = 0; i < routes_ids.Length; i++)
		{
			if (Array.IndexOf(stationIDS, routes_ids[i]) >= 0)
			{
				ret = false;
				break;
			}
		}

		return ret;
		
	}
	/// <summary>
	/// The reverse test on ELEVATED_ROUTES: returns true if any id is listed, and false for an
	/// empty input.
	/// </summary>
	public bool CheckElevatedRoutes(int[] routes_ids)
	{
		bool ret = false;
		
		int[] stationIDS = SplitStation(cSystem.DatabaseMgr.GetMstCommons("ELEVATED_ROUTES").value);
		for (int i = 0; i < routes_ids.Length; i++)
		{
			if (Array.IndexOf(stationIDS, routes_ids[i]) >= 0)
			{
				ret = true;
				break;
			}
		}

		return ret;		
	}
	/**
	 * @brief  エラーログ
	 * @param  なし
	 */
	public void SetErrorLogInit()
	{
		// Builds the session header stored in m_ErrorLog: mode, player count and each user_id in
		// multi mode, host or guest, the local name, mission ids, server version and time, and the
		// device model.
		string strtemp = string.Empty;

		if (cSystem.MultiPlayMgr.IsMultiMode)
		{
			strtemp += "マルチ" + cSystem.PrefMgr.GameData.PlayerInfo.Length.ToString() + "人,";
			for (int j = 0; j < cSystem.PrefMgr.GameData.PlayerInfo.Length; j++)
			{
				strtemp += cSystem.PrefMgr.GameData.PlayerInfo[j].Status.user_id.ToString() + ",";
			}

			if (PhotonNetwork.isMasterClient)
			{
				strtemp += "ホスト,";
			}
			else
			{
				strtemp += "ゲスト,";
			}
		}
		else
		{
			strtemp += "シングル,";
		}
		strtemp += "PNAME=" + cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.Name + ",";

		strtemp += "MLID=" + VELDANIA.MstMission.challenge_mission_level_id + ",";
		strtemp += "MID=" + VELDANIA.MstMission.challenge_mission_id + ",";
		strtemp += "ver=" + cSystem.m_serverVersion + ",";
		strtemp += "time=" + cSystem.m_pServerTime + ",";
		strtemp += "機種=" + SystemInfo.deviceModel + ",";
		
		m_ErrorLog = strtemp;
	}
	/**
	 * @brief  エラーログ
	 * @param  なし
	 */
	public void SetErrorLogTurn()
	{
		// Builds the per-turn line stored in m_ErrorLogMsg for the operating player. The turn
		// holder is shown 1-based, so slot 0 appears as 1.
		string strtemp = string.Empty;

		int pl_idx = cSystem.CharacterMgr.OperatePlayerIndex;
		cPlayer player = cSystem.CharacterMgr.Player(pl_idx);
		cPreferenceManager.cGameDataInfo.cPlayerInfo pl_stat = cSystem.PrefMgr.GameData.PlayerInfo[pl_idx];

		if (cSystem.MultiPlayMgr.IsMultiMode)
		{
			strtemp += "マルチ" + cSystem.PrefMgr.GameData.PlayerInfo.Length.ToString() + "人,";
			if (PhotonNetwork.isMasterClient)
			{
				strtemp += "ホスト,";
			}
			else
			{
				strtemp += "ゲスト,";
			}
		}

		if (cSystem.CharacterMgr.PlayerType(pl_idx) == cPlayer.eCharaType.Com)
		{
			strtemp += "COM,";
		}
		else
		{
			strtemp += "PLY,";
		}

		strtemp += "ターン数=" + m_TurnCount + ",";
		strtemp += "手番=" + (pl_idx + 1) + ",";
		strtemp += "uid=" + pl_stat.Status.user_id + ",";

		strtemp += "お任せ=" + m_RelyFlag + ",";
		strtemp += "路線表示=" + m_RouteViewEnable + ",";

		strtemp += "目的地=" + get駅名(cSystem.CharacterMgr.Player(pl_idx).pTargetDestination) + ",";
		strtemp += "現在地=" + get駅名(pl_stat.Status.NowStation) + ",";

		strtemp += "路線=" + pl_stat.Status.NowRoute + ",";
		if (player.pUseTrainCard != null)
		{
			strtemp += "カード=" + player.pUseTrainCard.id + ",";
		}

		m_ErrorLogMsg = strtemp;
	}
	
	/**
	 * @brief  エラーログ
	 * @param  なし
	 */
	public void SetErrorLog(string str,bool save_flag = false)
	{
		// Appends to the running log. Once it passes 10000 characters, only the part from index
		// 8000 is kept; for example, 10050 characters shrink to the last 2050. Every call rewrites
		// the "ErrorLog" key with all three parts, but it saves to disk only when save_flag is
		// true.
		string strtemp = m_ErrorLogNum;
		strtemp += str + ",";

		if ( strtemp.Length > 10000 )
		{
			m_ErrorLogNum = strtemp.Substring(8000);
		}
		else
		{
			m_ErrorLogNum = strtemp;
		}
		PlayerPrefsWrapper.SetString("ErrorLog", m_ErrorLog + "\n" + m_ErrorLogMsg + "\n" + m_ErrorLogNum);

		if ( save_flag )
		{
			PlayerPrefsWrapper.Save ();
		}
	}

	/**
	 * @brief  エラーログ
	 * @param  なし
	 */
	public void SetErrorLog2(string str,bool save_flag = false)
	{		
		// Appends without any length limit and rewrites the "EndLog" key. It never calls Save.
		string strtemp = m_sEndLog;
		strtemp += str + ",";
		m_sEndLog = strtemp;
		PlayerPrefsWrapper.SetString("EndLog", m_sEndLog + "\n");
	}

	/**
	 * @brief  文字列をColorにする
	 */
	public Color GetColor(string str)
	{
		// Expects at least six hex digits in RRGGBB order with no '#'; shorter text makes
		// Substring throw. A null string uses the default colour. For example, "ff8000" gives (1,
		// 0.502, 0) with alpha 1.
		if (str == null)
		{
			str = "0072ba";
		}
		int r = System.Convert.ToInt32(str.Substring(0,2),16);
		int g = System.Convert.ToInt32(str.Substring(2,2),16);
		int b = System.Convert.ToInt32(str.Substring(4,2),16);

		return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
	}

	//演算子が切り捨て演算子なので丸めるために4を足している
	public static int CalcKm(int mileage)
	{
		// For non-negative mileage this is ceiling division by 5. For example, 5 gives 1, 6 gives
		// 2 and 0 gives 0.
		return (mileage + 4) / 5;
	}

	/**
	 * @brief  オブジェクト削除
	 * @param  なし
	 * @return なし
	 */
	public void DestroyObject(GameObject go)
	{
		Destroy(go);
	}

	// ポップアップ（選択肢一つ）
	public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action)
	{
		// If creation fails, the empty result is returned unchanged. Old button handlers are
		// cleared before the new action is attached, so only the right button is visible and only
		// the new action runs. The caption is hidden when it is null or empty.
		cPopup popup = CreateGeneralPurposePopup();
		if( popup )
		{
			popup.IsManualHeightChange	= false;
			popup.PopType				= cPopup.ePopType.ScaleTV;
			popup.ActivateCaption( string.IsNullOrEmpty(caption) == false );
			if( !string.IsNullOrEmpty(caption) )
			{
				popup.SetCaptionMessage(caption);
			}
			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);
			popup.SetVisibleLeftButton(false);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();
			popup.SetRightButtonMessage(button);
			popup.SetRightButtonEvent(action);
			popup.Open();
		}
		return popup;
	}

	public void SetToTitle()
	{
		// Sends TO_RESULT to the PlayMaker FSM, and the FSM decides the next state.
		_PlayMakerFSM.SendEvent( "TO_RESULT" );
	}

	private void StopVib()
	{
	}

	void SetRootEffect(Transform tr)
	{
		// The instance is named "root_effect" so SetRootEffectColor can find it. It is parented
		// without keeping its world position, and the prefab's own local rotation is restored
		// afterwards.
		GameObject rootEffect = (GameObject)GameObject.Instantiate (m_RootEffect);
		rootEffect.name = "root_effect";
		Quaternion rot = rootEffect.transform.localRotation;
		rootEffect.transform.SetParent(tr, false);
		rootEffect.transform.localRotation = rot;
	}

	void SetRootEffectColor(Transform tr)
	{
		// Looks up the "root_effect" child, so SetRootEffect must already have run on the same
		// transform. It then swaps in the destination effect material from Resources.
		var renderer = tr.GetComponentInChild<MeshRenderer> ("root_effect");
		renderer.material = Resources.Load<Material> ("Material/Effect/destination_effect");
	}
}
