/*
 * Runs the player's train movement on the station graph for the main game scene. SetRoadClosed
 * closes roads in both directions, and the string-keyed turn maps stop its recursion. Two methods
 * find which stop of a used train card the player is at, SetAlighting drops the card and resets
 * train state, and GetMapMoveStation searches the graph to a given depth. The four direction
 * handlers follow one fixed order: tutorial check, wait for train models, card offer, network
 * broadcast, move, then FSM transition. The rest ends the game, changes scene, sends join choices
 * and places event markers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// 指定した駅と指定した方向道路を封鎖する(再帰処理)
	/// </summary>
	/// <param name='station_id'>
	/// Station_id.
	/// </param>
	/// <param name='course'>
	/// Course.
	/// </param>
	private void SetRoadClosed(int station_id,int course,int turn)
	{
		// Stations that are not in the database close nothing.
		cServerConnectManager.cStationData mstStation = cSystem.DatabaseMgr.GetStationInfo(station_id);
		if(mstStation == null)
			return;
                           
		// Only the pass with idxDir == course does any work, and the break at the end of the loop
		// body leaves after it. A course outside 0..3 therefore closes nothing.
		for (int idxDir = 0; idxDir < 4; idxDir++) 
		{
			if(idxDir != course)
				continue;
               	
			int[] aryNextStationId = mstStation.Next_station_id(idxDir);
                   
			for (int i = 0; i < aryNextStationId.Length; i++)
			{
				// Zero entries in a neighbour list are skipped.
				if(aryNextStationId[i] == 0)
					continue;
                       	
				// The key is "to_course_from". Closing station 10 on course 2 toward station 25
				// gives "25_2_10". The closure effect is spawned only the first time a key is
				// seen. Later calls only raise its stored turn to the newer one.
				string strStationKey = aryNextStationId[i] + "_" + course + "_" + station_id;
				if (!m_RoadClosedStatus.ContainsKey(strStationKey))
				{
					m_RoadClosedStatus[strStationKey] = turn; // this is the first path ever found after the path is getting closed. Mark it 1.
					int course2 = GetNextStationCourse(aryNextStationId[i], station_id, 0);
					SetRoadClosedEffect(aryNextStationId[i], course, station_id, course2, true);
				}
				else if (m_RoadClosedStatus[strStationKey] < turn)
				{
					m_RoadClosedStatus[strStationKey] = turn;
				}

				// Closure spreads to the neighbour's road that leads back to station_id. If the
				// neighbour is not in the database, only the one-way closure above is made.
				cServerConnectManager.cStationData nextStation = cSystem.DatabaseMgr.GetStationInfo(aryNextStationId[i]);

				if(nextStation == null)
					continue;

				bool bBreakflag = false;

				// Finds the neighbour's direction j whose list contains station_id.
				// m_SetRoadClosedStatus guards the recursion: it only goes deeper when the key is
				// new or holds an older turn. Trace A→B on course 1: "B_1_A" is set. B's back
				// direction 3 gives "B_3_A", so SetRoadClosed(B,3) runs and sets "A_3_B". That
				// call finds "A_1_B" and calls SetRoadClosed(A,1). There "B_1_A" and "B_3_A"
				// already hold this turn, so the recursion stops.
				for(int j=0;j<4;j++)
				{
					int[] back_station_id = nextStation.Next_station_id(j);
					
					for(int k=0;k<back_station_id.Length;k++)
					{
						if(station_id != back_station_id[k])
							continue;
						
						string strStationKey2 = aryNextStationId[i] + "_" + j + "_" + station_id;

						if (!m_SetRoadClosedStatus.ContainsKey(strStationKey2))
						{
							m_SetRoadClosedStatus[strStationKey2] =  turn; // this is the first path ever found after the path is getting closed. Mark it 1.
							SetRoadClosed(aryNextStationId[i],j,turn);
							bBreakflag = true;
							break;
						}
						else if (m_SetRoadClosedStatus[strStationKey2] < turn)
						{
							m_SetRoadClosedStatus[strStationKey2] = turn;
							SetRoadClosed(aryNextStationId[i],j,turn);
							bBreakflag = true;
							break;
						}
					}
					
					// After one recursion per neighbour, the remaining directions of that
					// neighbour are not scanned.
					if(bBreakflag)
					{
						break;
					}
				}
             
				
			}
			

			break;
		
		}
	}

	/// <summary>
	/// Stores in Status.UseCardMoveStep the index of the card's stop list where mstStation sits. A
	/// station can appear in the list more than once, so neighbours in the list decide which
	/// occurrence it is. If nothing matches, the stored step is left unchanged.
	/// </summary>
	public void SetUseCardMoveStep(cServerConnectManager.cStationData mstStation,int idxPlayer,int idxDir = -1)
	{

		cPreferenceManager.cGameDataInfo.cPlayerInfo infoPlayer = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		cPlayer pPlayer = cSystem.CharacterMgr.Player(idxPlayer);

		// A player with no train card in use keeps the step as it is.
		if (pPlayer.pUseTrainCard == null)
			return;

		cServerConnectManager.cTrainCardData mst列車 = pPlayer.pUseTrainCard;

		int[] aryStation = mst列車.Stop_station_ids();
		if(aryStation.Length > 0)
		{
			int[] aryVia = mst列車.Via_station_ids();
			int nStationIndex = 0;
			for(int i=0;i<aryStation.Length;i++)
			{
				if(mstStation.id != aryStation[i])
					continue;
				
				// Once a step above zero is known, only occurrences within one index of it count.
				// Step 5 accepts i = 4, 5 or 6. A step of 0 or below puts no limit on i.
				if(	infoPlayer.Status.UseCardMoveStep > 0 &&
					(i < infoPlayer.Status.UseCardMoveStep-1 ||
					 i > infoPlayer.Status.UseCardMoveStep+1 )	)
					continue;
				// Counts the occurrences looked at so far. The via list is later matched to the
				// same occurrence by its own count.
				nStationIndex++;
				
				// The occurrence whose previous or next stop is the station just left is taken as
				// the current position.
				if( i > 0 && aryStation[i-1] == infoPlayer.Status.PrevStation)
				{
					infoPlayer.Status.UseCardMoveStep = i;
					return;
				}
				else if( i < aryStation.Length-1 && aryStation[i+1] == infoPlayer.Status.PrevStation)
				{
					infoPlayer.Status.UseCardMoveStep = i;
					return;
				}
				
				// Otherwise a direction in 0..3 is needed, and the via list is checked against the
				// neighbour in that direction.
				if( idxDir < 0 || idxDir >= 4)
					continue;
				int[] aryNextStation = mstStation.Next_station_id(idxDir);
				if(aryNextStation.Length <= 0)
					continue;
				
				for(int j=0;j<aryNextStation.Length;j++)
				{
					// The correction is asked with flag 2 for S_Exp cards and 1 for any other
					// card. A corrected id of zero or below is skipped.
					int n特急フラグ;
					n特急フラグ = 1;
					if(mst列車.card_type == (int)TRAIN.CardType.S_Exp)
					{
						n特急フラグ = 2;
					}
					aryNextStation[j] = CheckStationIdCorrection(idxPlayer,aryNextStation[j],idxDir,n特急フラグ);
					if(aryNextStation[j] <= 0)
						continue;

					int nViaIndex = 0;
					// The nViaIndex-th appearance of this station in the via list is paired with
					// the nStationIndex-th stop occurrence. If the paired via entry is next to the
					// corrected neighbour, i becomes the step.
					for(int k=0;k<aryVia.Length;k++)
					{
						if(aryVia[k] != mstStation.id)
							continue;
						
						nViaIndex++;
						if(nStationIndex != nViaIndex)
							continue;
						
						if(k > 0 && aryVia[k-1] == aryNextStation[j])
						{
							infoPlayer.Status.UseCardMoveStep = i;
							return;
						}
						else if(k < aryVia.Length-1 && aryVia[k+1] == aryNextStation[j])
						{
							infoPlayer.Status.UseCardMoveStep = i;
							return;
						}
						
					}
				}
			}
		}
	}
	
	
	/* 特殊カードの使用できる駅の進行方向を取得 */
	public int GetUseCardMoveStep(cServerConnectManager.cStationData mstStation,cServerConnectManager.cTrainCardData mst列車,int idxPlayer)
	{
		// This is the read-only version of SetUseCardMoveStep. It matches against TurnPrevStation,
		// has no window around the stored step and takes no direction. It returns -1 for an empty
		// stop list or when nothing matches. Example: stops [3,7,9] at station 7 with
		// TurnPrevStation 9 returns 1.
		int nUseCardMoveStep = -1;
		cPreferenceManager.cGameDataInfo.cPlayerInfo infoPlayer = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		cPlayer pPlayer = cSystem.CharacterMgr.Player(idxPlayer);
		
		int[] aryStation = mst列車.Stop_station_ids();
		if(aryStation.Length <= 0)
			return nUseCardMoveStep;
		
		int[] aryVia = mst列車.Via_station_ids();
		int nStationIndex = 0;
		for(int i=0;i<aryStation.Length;i++)
		{
			if(mstStation.id != aryStation[i])
				continue;
			
			nStationIndex++;
			if( i > 0 && aryStation[i-1] == infoPlayer.Status.TurnPrevStation)
			{
				nUseCardMoveStep = i;
				return nUseCardMoveStep;
			}
			else if( i < aryStation.Length-1 && aryStation[i+1] == infoPlayer.Status.TurnPrevStation)
			{
				nUseCardMoveStep = i;
				return nUseCardMoveStep;
			}
			// When neither neighbouring stop matches, the paired via occurrence is checked against
			// TurnPrevStation in the same way.
			int nViaIndex = 0;
			for(int j=0;j<aryVia.Length;j++)
			{
					if(aryVia[j] != mstStation.id)
						continue;
					
					nViaIndex++;
					if(nStationIndex != nViaIndex)
						continue;
					
					if(j > 0 && aryVia[j-1] == infoPlayer.Status.TurnPrevStation)
					{
						nUseCardMoveStep = i;
						return nUseCardMoveStep;
					}
					else if(j < aryVia.Length-1 && aryVia[j+1] == infoPlayer.Status.TurnPrevStation)
					{
						nUseCardMoveStep = i;
						return nUseCardMoveStep;
					}
			}

		
		}

		return nUseCardMoveStep;
	}


	/// <summary>
	/// Sets the exit.
	/// </summary>
	/// <param name="player_id">Player_id.</param>
	public void SetAlighting( int player_id, bool  s_exp_flag = true, bool voice_cancel = false)
	{
		// Takes the player off the train card they are using. It resets the movement state and the
		// train's look and position, then refreshes event state.
		cPreferenceManager.cGameDataInfo.cPlayerInfo infoPlayer = cSystem.PrefMgr.GameData.PlayerInfo[player_id];
		cPlayer pPlayer = cSystem.CharacterMgr.Player(player_id);
		
		bool bBranchFlag = false;	//特急のときTRUE
		bool relay_flag  = false;	//乗り継ぎ時にTRUE

		cServerConnectManager.cTrainCardData mst列車 = pPlayer.pUseTrainCard;
		// 乗り継ぎかどうか
		if( mst列車 != null ){
			// A relay counts as express when any of its split relay card types is S_Exp.
			int[] types = SplitStation(mst列車.relay_card_types);
			if(System.Array.IndexOf(types,(int)TRAIN.CardType.S_Exp) >= 0){
				relay_flag = true;
			}
		}
		// 特急かどうか 
		if(mst列車 != null)
		{

			// On express or relay rides with s_exp_flag set, a player whose current card type is
			// still S_Exp returns here. Nothing is reset, so the card stays in use.
			if(mst列車.card_type == (int)TRAIN.CardType.S_Exp || relay_flag) 
			{
				bBranchFlag = true;
				if (s_exp_flag && pPlayer.pUseTrainCardType == (int)TRAIN.CardType.S_Exp)
				{
					return;
				}
			}
		}


		// The alighting voice plays only for the locally operated turn or the local player, and
		// not when voice_cancel is set.
		if (cSystem.CharacterMgr.IsMyOperate || player_id == cSystem.CharacterMgr.pMyIndex)
		{
			if (!voice_cancel) 
			{
				this.PlayVoiceSe (eVoiceType.Voice_1491);
			}
		}

		// The back-station record restarts with one entry. Comparing the server version against
		// "1.1.5" decides whether that entry is PrevStation or NowStation. The mileage at this
		// moment is saved beside it.
		m_BackStationCount = 0;	// m_BackStationの配列カウンタを初期化

		if( cVersionCheck.CheckVersionTarget( "1.1.5", cSystem.m_serverVersion ) <= 0 )
		{
			m_BackStation[m_BackStationCount] = infoPlayer.Status.PrevStation;
		}
		else
		{
			m_BackStation[m_BackStationCount] = infoPlayer.Status.NowStation;
		}


		m_BackMileage[m_BackStationCount] = infoPlayer.Status.Mileage;

		m_BackStationCount++;	// 配列カウンタを進める

		// -1 is the same value GetUseCardMoveStep returns when the player is at no stop.
		infoPlayer.Status.UseCardMoveStep = -1;
		pPlayer.pUseTrainCard = null;
		infoPlayer.Status.UseTrainType = 0;
		
		SetEventEffect_Train(pPlayer, m_EventCardFunction, false);

		ChangeLocalRouteTrain(player_id);

		infoPlayer.Status.Roulette = 6;	// サイコロを初期状態に戻す
	
		if (cSystem.CharacterMgr.IsMyOperate)
		{
			ChangeSound(eBgmType.Game);
			m_AvailableCardMoveList.Clear();
		}

		// For express or relay rides, the station where the player got off is stored per player in
		// m_TrainChangeAngleStation.
		if (bBranchFlag) 
		{
			m_TrainChangeAngleStation		[player_id] = infoPlayer.Status.NowStation;
		}

		// The vertical offset is cleared and set to 0.3 only at stations 1299 and 8454.
		// ChangeTrainPos then applies it at the current map position.
		pPlayer.pTrainPosOffsetY = 0;
		cServerConnectManager.cStationData mstNowStation = cSystem.DatabaseMgr.GetStationInfo(infoPlayer.Status.NowStation);
		if(mstNowStation != null)
		{
			if(mstNowStation.id == 1299 || mstNowStation.id == 8454)
				pPlayer.pTrainPosOffsetY = 0.3f;
		}
		pPlayer.ChangeTrainPos(pPlayer.pMapPos);

		this.RemoveStopIndicators();

		if(EventPassenger)
		{
			cSystem.CharacterMgr.SetPassengerCount(player_id,infoPlayer.Status.PassengerCount.Sum(),m_PassengerSprites);
		}
		
		// In these events an NPC picks a new destination after alighting. In the passenger event
		// this happens only when it carries no passengers.
		if(EventTagmatch || isCoinAtack || EventPACMAN || (EventPassenger && (infoPlayer.Status.PassengerCount.Sum()==0)) )
		{
			if(infoPlayer.Status.NPC() != null)
				SetTargetDestination();
		}

	}

	/// <summary>
	/// Depth-first search for the station reached after num moves from station, never stepping
	/// straight back to prev_station. m_MapMoveCount holds the current depth and is read as the
	/// starting depth, so the caller sets it first. The result is the first match in direction
	/// order 0..3 and list order, or 0 when none is found.
	/// </summary>
	private int GetMapMoveStation(int station,int num,int prev_station)
	{
		int nRet = 0;
		int nCount = m_MapMoveCount;
		cServerConnectManager.cStationData mstStation = cSystem.DatabaseMgr.GetStationInfo(station);
		if(mstStation == null)
		{
			Debug.LogWarning("駅情報が見つかりません。 ID:" + station);
		}
		else
		{
			for (int idxDir = 0; idxDir < 4; idxDir++) 
			{
               	int[] aryNextStation = mstStation.Next_station_id(idxDir);

				for(int i=0;i<aryNextStation.Length;i++)
				{
					// Ids above MAINGAME_STATION_S_EXP are not walked. The others are corrected
					// for the operating player with flag 0.
					if(aryNextStation[i] > MAINGAME_STATION_S_EXP)
						continue;

					aryNextStation[i] = CheckStationIdCorrection(cSystem.CharacterMgr.OperatePlayerIndex,aryNextStation[i],idxDir,0);

					if(aryNextStation[i] > 0 && aryNextStation[i] != prev_station ) 
					{
						// With m_MapMoveCount at 0 and num 2, a first neighbour N1 is not returned
						// (0+1 ≠ 2). The count becomes 1 and the search from N1 returns N1's first
						// valid neighbour other than station.
						if(m_MapMoveCount + 1 == num) 
						{
							return aryNextStation[i];
						}
						
						m_MapMoveCount++;
						nRet = GetMapMoveStation(aryNextStation[i],num,station);
						
						if(nRet > 0) 
						{
							return nRet;
						}
						// A failed branch puts the depth back to its value on entry, so the next
						// neighbour starts from the same depth. On success the deeper count is
						// left as it is.
						m_MapMoveCount = nCount;
					}
				}
				
			}
		}

		return nRet;
	}

	/// <summary>
	/// ▼ゲームクリアー
	/// </summary>
	private void OnGameClear()
	{
		// Hides operate icons only for player indices 0 to 3. It stops the sound in slot 34 and
		// marks the slot -1, then stores "MainGameStart" as 0.
		ConnectPresentGet();

		m_Action = Action_GameClear;
		for(int i=0; i<m_PlayerCount; ++i)	// ターゲットマーカーを非表示
		{
			switch(i)
			{
				case 0:

					pMaingameUI.go(cMaingameUI.eUIType.Icon_Operate1).SafeSetActivate(false);
					break;
				case 1:
					pMaingameUI.go(cMaingameUI.eUIType.Icon_Operate2).SafeSetActivate(false);
					break;
				case 2:
					pMaingameUI.go(cMaingameUI.eUIType.Icon_Operate3).SafeSetActivate(false);
					break;
				case 3:
					pMaingameUI.go(cMaingameUI.eUIType.Icon_Operate4).SafeSetActivate(false);
					break;

			}

		}
		m_MaingameCount = 0;
		m_GameEndFlag = true;

		cSystem.AudioMgr.Stop(m_SoundResult[34]);
		m_SoundResult[34] = -1;

		PlayerPrefsWrapper.SetInt("MainGameStart",0);
		PlayerPrefsWrapper.Save();

	}

	/// <summary>
	/// ▼終了報酬演出
	/// </summary>

	private void OnMissionEffect()
	{
		// In multi or multi-solo mode outside the PACMAN event, the result animation is skipped
		// and the FSM moves straight on.
		if(cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo)
		{
			if(!EventPACMAN)
			{
				TransitionFSM("TRANSITION");
				m_MaingameCount = 0;
				return;
			}
		}
	
		m_Action = Action_MissionEffect;
	
		// 任務成功・失敗のアニメーションを表示
		if( m_ChallengeResults == 1 && !m_MissionRetire )	// クエストクリアー
		{
			GameObject go_mission = pMaingameUI.go(cMaingameUI.eUIType.ef_mission_success);
			if( go_mission != null )
			{
				go_mission.SafeSetActivate(true);
				PlayGameMainSe("scene/s_l_init", "se45", false, LOOP_LINE_NO);		// 任務成功
			}
		}
		else																// クエスト失敗
		{
			GameObject go_mission = pMaingameUI.go(cMaingameUI.eUIType.ef_mission_failure);
			if( go_mission != null )
			{
				go_mission.SafeSetActivate(true);
				if(EventPACMAN)
				{
					PlayGameMainSe("scene/s_m_init", "jing_pacman_gameover", false, 31);	// 任務失敗SE
				}
				else
				{
					PlayGameMainSe("scene/s_m_init", "se48", false, 31);	// 任務失敗SE
				}
			}
		}
		m_MaingameCount = 0;

	}

	/// <summary>
	/// 指定したシーンへ
	/// </summary>
	/// <param name="to">指定したい遷移先シーンの名前</param>
	/// <param name="same_scene">        音楽が同じならSEをInterruptするかどうか</param>
	///
	public void toScene(string to, bool same_scene = false)
	{		
		// The 2D UI, coroutines and slot 34 sound are stopped before LoadScene starts the move to
		// the next scene.
		GameObject go = pMaingameUI.go(cMaingameUI.eUIType._2DUI);
		if (go != null) { go.SafeSetActivate(false); }
		StopAllCoroutines();
		cSystem.AudioMgr.Stop(m_SoundResult[34]);

		// 音楽とcoroutine止めて、準備させる
		cSystem.SceneCtrl.LoadScene(to,true,true,same_scene);
	}

	public void OnSceneChange()
	{
		// Unless the player gave up, a normal-end entry is logged. The stored ErrorLog and EndLog
		// texts are then sent together as one behavior log before going to Result.
		if(!m_GiveUp)
		{
			m_ErrorLog += "正常終了";

			SetErrorLog("正常終了",false);

			string strLogData = PlayerPrefsWrapper.GetString("ErrorLog", string.Empty);
			strLogData += PlayerPrefsWrapper.GetString("EndLog", string.Empty);	//最後に通った場所を追記
			
			cSystem.SetBehaviorLog((int)cBehaviorLogCtrl.eID.ERROR_CODE , strLogData);

		}//強制終了なら、ここに来ることはないけど

		toScene("Result");
	}

	public void OnSceneChangeMain()
	{
		toScene("Main");
	}

	/// <summary>
	/// The four join buttons send codes 0 (OK), 1 (cancel), 2 (R OK) and 3 (R cancel) with
	/// m_ConsolidatedId to all clients. They send only when this client is the multi sender.
	/// </summary>
	public void OnBtnJoinOK()
	{
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncJoinSelect Send: join=0",false);
			m_PhotonView.RPC("RPC_GameSyncJoinSelect", PhotonTargets.All, new object[]{0,m_ConsolidatedId} );
		}
	}
	public void OnBtnJoinCancel()
	{
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncJoinSelect Send: join=1",false);
			m_PhotonView.RPC("RPC_GameSyncJoinSelect", PhotonTargets.All, new object[]{1,m_ConsolidatedId} );
		}
	}
	
	public void OnBtnJoinROK()
	{
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncJoinSelect Send: join=2",false);
			m_PhotonView.RPC("RPC_GameSyncJoinSelect", PhotonTargets.All, new object[]{2,m_ConsolidatedId} );
		}
	}
	
	public void OnBtnJoinRCancel()
	{
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncJoinSelect Send: join=2",false);
			m_PhotonView.RPC("RPC_GameSyncJoinSelect", PhotonTargets.All, new object[]{3,m_ConsolidatedId} );
		}
	}
	public void OnConsolidatedRPopupOperate()
	{
		// When the operated player is this client and relay was already pressed, the FSM takes
		// SWITCH_2.
		if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex)	// 乗っ取られ側
		{
			if(m_RelyFlag) //予め予約カードの乗り継ぎを押していたら
			{
				TransitionFSM("SWITCH_2");
			}
		}
	}
	/// <summary>
	/// Only acts during a tutorial on the local player's own turn. index is the direction 0..3 used
	/// with m_NearDestination, and it is compared with the first quest destination. A false result
	/// means the move was refused and the FSM was already sent back.
	/// </summary>
	public bool CheckTutorialMove(int index)
	{
		if (m_TutorialController && IsPlayingTutorial() && cSystem.CharacterMgr.IsMyOperate)
		{
			// 最初のみ
			if (m_TutorialController.GetActiveStateName() == "TutorialPopup1-12start" ||
				m_TutorialController.GetActiveStateName() == "TutorialPopup1-15start" ||
				m_TutorialController.GetActiveStateName() == "TutorialPopup1-19start" ||
				m_TutorialController.GetActiveStateName() == "TutorialPopup1-22start"	)
			{
				int[] aryDestination = cSystem.PrefMgr.GameData.QuestInfo.Destination;
				if (  aryDestination[0] == m_NearDestination[index] )
				{
					m_TutorialController.TransitionNext( "SWITCH_1");
					return true;
				}
				else
				{
					m_TutorialController.TransitionNext("SWITCH_2");
					TransitionFSM("SWITCH_1");
					return false;
				}
			}

			// それ以外でも必要
			int challenge = cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum;
			// Outside those states, challenge 1 or 101 still refuses a direction that does not
			// lead to the first destination.
			if (challenge == 1 || challenge == 101)
			{
				int[] aryDestination = cSystem.PrefMgr.GameData.QuestInfo.Destination;
				if ( aryDestination[0] != m_NearDestination[index] )
				{
					TransitionFSM("SWITCH_1");
					return false;
				}
			}

		}
		return true;
	}

	public void OnTrainMoveWait()
	{
		// Starts the wait set up by a direction handler when some train model had not changed yet.
		m_NowCoroutineId = PlayCoroutine(Action_TrainMoveWait);
	}

	/// <summary>
	/// Returns false while the waiting player's model has not changed. Once it has, it sends
	/// SWITCH_1..4 for the stored direction (m_MoveWait 0 up, 1 down, 2 left, 3 right) and returns
	/// true.
	/// </summary>
	public bool Action_TrainMoveWait()
	{
		SetErrorLog("★モヤ 現在地=" + get駅名(cSystem.PrefMgr.GameData.PlayerInfo[m_MoveWaitPlayer].Status.NowStation) + ":pid=" + m_MoveWaitPlayer,false);
		if (cSystem.CharacterMgr.Player (m_MoveWaitPlayer).IsChangedTrainModel) {
			switch (m_MoveWait)
			{
				case 0:
					TransitionFSM ("SWITCH_1");
					break;
				case 1:
					TransitionFSM ("SWITCH_2");
					break;
				case 2:
					TransitionFSM ("SWITCH_3");
					break;
				case 3:
					TransitionFSM ("SWITCH_4");
					break;
			}
			SetErrorLog("モヤ終了",false);
			return true;
		}
		return false;

	}

	public void OnTrainMoveUp()
	{
		SetErrorLog("OnTrainMoveUp",false);

		// The order matters here. Each later step depends on the steps before it.
		if (!CheckTutorialMove(0))
		{
			return;
		}

		// Tap course uses 1..4 for up, down, left, right, and is not set while the branch flag is
		// on.
		if (! cSystem.CharacterMgr.OperatePlayer().IsBranchflag){
			cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 1;
		}

		// If any train model has not changed yet, the direction and that player are stored and the
		// FSM waits with MOVEWAIT. The move itself is not made now.
		for(int i=0;i<cSystem.CharacterMgr.PlayerCount;i++)
		{
			if (cSystem.CharacterMgr.Player (i).IsChangedTrainModel == false) {
				m_MoveWait = 0;
				m_MoveWaitPlayer = i;
				_PlayMakerFSM.SendEvent ("MOVEWAIT");
				return;
			}
		}
		
		m_MoveLocalIndex = 0;
		// When a card move exists this way and its flag is set, the local human player gets the
		// card icon, unless relay is pressed. Outside the tutorial, offline play, the sender or a
		// lost connection plays the card for the NPC. Either path ends the move here.
		if(m_AvailableCardMoveUp.Count > 0 && m_AvailableCardMoveFlag[0])
		{
			if(cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag)
			{

				SetUseTrainCardIcon(0);
				SetMoveButtonActive(15, false);
				return;
			}
			else if (!m_TutorialController || !IsPlayingTutorial()) {	//通常(タッチ操作！OR非チュートリアル時ならシミュレーション)
				if(!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection)
				{
					NpcTrainCard(0);
					SetMoveButtonActive(15, false);
					return;
				}
			}
		}

		// The sender broadcasts the direction index in x and the current station id in y. The
		// queue counter keeps the arrow messages in order on the other clients.
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send1: My=" + cSystem.CharacterMgr.pMyIndex,false);

			Vector2 vecData;
			vecData.x = 0f;
			vecData.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
			m_PhotonView.RPC("RPC_GameSyncMoveArrow", PhotonTargets.Others, new object[]{
				cSystem.CharacterMgr.OperatePlayerIndex,m_MultiArrowQueueCount,vecData} );
			m_MultiArrowQueueCount++;
		}

		// TrainMove takes 1..4 while CheckRouteTrain and m_MoveLocalIndex take 0..3. Stop uses
		// TrainMove(9) with local index 4.
		cSystem.CharacterMgr.TrainMove(1);	// 上
		CheckRouteTrain(0);
		TransitionFSM("TRANSITION");

		SetMoveButtonActive(15, false);
		SetErrorLog("OnTrainMoveUpEnd",false);
		
	}

	/// <summary>
	/// Follows the same steps as OnTrainMoveUp, with direction index 1 and TrainMove(2).
	/// </summary>
	public void OnTrainMoveDown()
	{
		SetErrorLog("OnTrainMoveDown",false);

		if (!CheckTutorialMove(1))
		{
			return;
		}

		if (! cSystem.CharacterMgr.OperatePlayer().IsBranchflag){
			cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 2;
		}
		for(int i=0;i<m_PlayerCount;i++)
		{
			if (cSystem.CharacterMgr.Player (i).IsChangedTrainModel == false) {
				m_MoveWait = 1;
				m_MoveWaitPlayer = i;
				_PlayMakerFSM.SendEvent ("MOVEWAIT");
				return;
			}
		}
		m_MoveLocalIndex = 1;
		if(m_AvailableCardMoveDown.Count > 0 && m_AvailableCardMoveFlag[1])
		{
			if(cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag)
			{

				SetUseTrainCardIcon(1);
				SetMoveButtonActive(15, false);
				return;
			}
			if (!m_TutorialController || !IsPlayingTutorial()) {	//通常(タッチ操作！OR非チュートリアル時ならシミュレーション)
				if(!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection)
				{
					NpcTrainCard(1);
					SetMoveButtonActive(15, false);
					return;
				}
			}
		}

		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send2: My=" + cSystem.CharacterMgr.pMyIndex,false);

			Vector2 vecData;
			vecData.x = 1f;
			vecData.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
			m_PhotonView.RPC("RPC_GameSyncMoveArrow", PhotonTargets.Others, new object[]{
				cSystem.CharacterMgr.OperatePlayerIndex,m_MultiArrowQueueCount,vecData} );
			m_MultiArrowQueueCount++;
		}

		cSystem.CharacterMgr.TrainMove(2);	// 下
		CheckRouteTrain(1);
		TransitionFSM("TRANSITION");

		SetMoveButtonActive(15, false);
		SetErrorLog("OnTrainMoveDownEnd",false);
		
	}
	
	/// <summary>
	/// Follows the same steps as OnTrainMoveUp, with direction index 2 and TrainMove(3).
	/// </summary>
	public void OnTrainMoveLeft()
	{
		SetErrorLog("OnTrainMoveLeft",false);
		if (!CheckTutorialMove(2))
		{
			return;
		}

		if (! cSystem.CharacterMgr.OperatePlayer().IsBranchflag){
			cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 3;
		}
		for(int i=0;i<m_PlayerCount;i++)
		{
			if (cSystem.CharacterMgr.Player (i).IsChangedTrainModel == false) {
				m_MoveWait = 2;
				m_MoveWaitPlayer = i;
				_PlayMakerFSM.SendEvent ("MOVEWAIT");
				return;
			}
		}
		m_MoveLocalIndex = 2;
		if(m_AvailableCardMoveLeft.Count > 0 && m_AvailableCardMoveFlag[2])
		{
			if(cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag)
			{

				SetUseTrainCardIcon(2);
				SetMoveButtonActive(15, false);
				return;
			}
			if (!m_TutorialController || !IsPlayingTutorial()) {	//通常(タッチ操作！OR非チュートリアル時ならシミュレーション)
				if(!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection)
				{
					NpcTrainCard(2);
					SetMoveButtonActive(15, false);
					return;
				}
			}
		}

		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send3: My=" + cSystem.CharacterMgr.pMyIndex,false);

			Vector2 vecData;
			vecData.x = 2;
			vecData.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
			m_PhotonView.RPC("RPC_GameSyncMoveArrow", PhotonTargets.Others, new object[]{
				cSystem.CharacterMgr.OperatePlayerIndex,m_MultiArrowQueueCount,vecData} );
			m_MultiArrowQueueCount++;
		}

		cSystem.CharacterMgr.TrainMove(3);	// 左
		CheckRouteTrain(2);
		TransitionFSM("TRANSITION");

		SetMoveButtonActive(15, false);
		SetErrorLog("OnTrainMoveLeftEnd",false);
		
	}


	/// <summary>
	/// Follows the same steps as OnTrainMoveUp, with direction index 3 and TrainMove(4).
	/// </summary>
	public void OnTrainMoveRight()
	{
		SetErrorLog("OnTrainMoveRight",false);

		if (!CheckTutorialMove(3))
		{
			return;
		}

		if (! cSystem.CharacterMgr.OperatePlayer().IsBranchflag){
			cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 4;
		}
		for(int i=0;i<m_PlayerCount;i++)
		{
			if (cSystem.CharacterMgr.Player (i).IsChangedTrainModel == false) {
				m_MoveWait = 3;
				m_MoveWaitPlayer = i;
				_PlayMakerFSM.SendEvent ("MOVEWAIT");
				return;
			}
		}
		m_MoveLocalIndex = 3;
		if(m_AvailableCardMoveRight.Count > 0 && m_AvailableCardMoveFlag[3])
		{
			if(cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag)
			{
				SetUseTrainCardIcon(3);
				SetMoveButtonActive(15, false);
				return;
			}
			if (!m_TutorialController || !IsPlayingTutorial()) {	//通常(タッチ操作！OR非チュートリアル時ならシミュレーション)
				if(!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection)
				{
					NpcTrainCard(3);
					SetMoveButtonActive(15, false);
					return;
				}
			}
		}
		
		if (isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send4: My=" + cSystem.CharacterMgr.pMyIndex,false);

			Vector2 vecData;
			vecData.x = 3;
			vecData.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
			m_PhotonView.RPC("RPC_GameSyncMoveArrow", PhotonTargets.Others, new object[]{
				cSystem.CharacterMgr.OperatePlayerIndex,m_MultiArrowQueueCount,vecData} );
			m_MultiArrowQueueCount++;
		}

		cSystem.CharacterMgr.TrainMove(4);	// 右
		CheckRouteTrain(3);
		TransitionFSM("TRANSITION");

		SetMoveButtonActive(15, false);

		SetErrorLog("OnTrainMoveRightEnd",false);
		
	}

	public void OnTrainMoveStop()	// 停止
	{
		
		SetErrorLog("OnTrainMoveStop",false);



		// In the tutorial, or at any tutorial stage above 0, stopping only takes SWITCH_1. Nothing
		// is broadcast and the train does not move.
		if(IsPlayingTutorial() || m_TutorialStage > 0)
		{
			TransitionFSM("SWITCH_1");
			return;
		}

		

		m_MoveLocalIndex = 4;
		if(isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send Stop: My=" + cSystem.CharacterMgr.pMyIndex,false);

			Vector2 vecData;
			vecData.x = 4;
			vecData.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
			m_PhotonView.RPC("RPC_GameSyncMoveArrow", PhotonTargets.Others, new object[]{
				cSystem.CharacterMgr.OperatePlayerIndex,m_MultiArrowQueueCount,vecData} );
			m_MultiArrowQueueCount++;
		}

		// Stopping ends the omake move and clears its effect before the train is set to the stop
		// speed.
		m_EventOmakeMove = false;
		SetEventOmakeEffect(0);
		cSystem.CharacterMgr.TrainMove(9);	// 停止(最も遅い速度に設定)
		TransitionFSM("TRANSITION");
		
		SetMoveButtonActive(15, false);
		
		SetErrorLog("OnTrainMoveStopEnd",false);
	}
	
	public void OnTrainMoveReset()	// 電車回転
	{
		// Passes 0.5 where SetCameraToTrain passes 0.
		cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0.5f, Vector3.zero);
		cSystem.CameraMgr.NotifyTransitionFSM("WATCH_VIEW");			// カメラの固定化を解除

		SetMoveResetActive(false);
		TransitionFSM("TRANSITION");
		
		cSystem.CameraMgr.IsResetMoveEnable = true;

	}
	
	public void SetCameraToTrain()	// カメラを電車の向いている方向に強制的に向かせる
	{
		cSystem.CameraMgr.SetTarget(cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0, Vector3.zero);
	}
	
	public void OnComCatch()
	{
		// The catch is resolved here when this client operates the turn, or when it is the master
		// client and a Com player operates, or when Photon is not in use.
		if(cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex || 
			(PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com )
			 || !m_IsUsePhoton)
		{
			if (EventEscape)
			{
				SetComCatchWarp();
				TransitionFSM("TRANSITION");
			}
			else if(EventPassenger)
			{
				SetPassenger(false);
				TransitionFSM("SWITCH_2");
			}
			else if(EventMission)
			{
				SetMissionEventChara(1);
				TransitionFSM("TRANSITION");
			}
			// 2 marks the catch as resolved here. A waiting client sets 1 only when the value is
			// still 0, so an earlier 2 is kept.
			m_MultiComCatchWaiting = 2;
		}
		else
		{
			
			TransitionFSM("SWITCH_1");

			m_Action = Action_SyncComCatch;
			if(m_MultiComCatchWaiting == 0)
			{
				m_MultiComCatchWaiting = 1;
			}
		}
	}
	//パッセンジャー（進行数）配置
	public void OnPassengerEnd()
	{
		bool bMsg = false;
		// m_DroppedPresent maps a station index to a marker value. A station with no Normal
		// transform falls back to SuperExpress.
		foreach( KeyValuePair<int, int> pair in m_DroppedPresent )
		{
			int nStationIdx = pair.Key;
			Transform tStation = m_StationInfo[nStationIdx].Normal;
			if( tStation == null )
			{
				tStation = m_StationInfo[nStationIdx].SuperExpress;
			}
			
			// Markers are built only at stations with no Coin object. The mascot message is shown
			// at most once per call, and only when m_MultiInitFlag is set.
			if( m_StationInfo[nStationIdx].Coin == null )
			{
				if(!bMsg && m_MultiInitFlag)
				{
					SetMascotMsg(0, EVENT_PASSENGER_MASCOT_MSG, 0, 1);
					bMsg = true;
				}
				
				// 進行数を新規に生成
				GameObject go_Parent = new GameObject();

				string strModelName = string.Empty;
				
				
				switch( pair.Value )
				{
				case 0:
					strModelName = "Pass_Loop";
					break;
				case 1:
					strModelName = "Pass_Loop";
					break;
				case 2:
					strModelName = "Pass_Loop";
					break;
				default:
					Debug.LogWarning("テクスチャが存在しない進行数が選択されました。");
					break;
				}
				
				// Loadオブジェクトから取得
				GameObject goPresentRes = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", strModelName);		
				
				// ゲット
				if( goPresentRes != null )
				{
					GameObject goPresent = (GameObject)Instantiate( goPresentRes);
					goPresent.SafeSetParent( go_Parent );
					goPresent.SafeSetActivate(true);
					
					goPresent.SetLocalPositionY( -0.2f );
					
					// Values 1 and above take their material from m_PassOrg at that value, and
					// value 0 keeps the model's own material.
					if( pair.Value >= 1 )
					{
                        Renderer goRenderer = goPresent.GetComponentInChild<Renderer>("Pass_B");
                        goRenderer.material = this.m_PassOrg[pair.Value].GetComponent<Renderer>().material;
					}
				}
				
				//最新表示情報更新
				go_Parent.transform.position = tStation.position;		//駅の位置から
				go_Parent.name = "Passenger_" + nStationIdx;
				// The parent is stored even when the resource was not found, so the station is not
				// rebuilt on later calls.
				m_StationInfo[nStationIdx].Coin = go_Parent;
			}
		}
	}
	
	public void OnMissionEventEnd()
	{
		foreach( KeyValuePair<int, int> pair in m_DroppedPresent )
		{
			int nStationIdx = pair.Key;
			Transform tStation = m_StationInfo[nStationIdx].Normal;
			if( tStation == null )
			{
				tStation = m_StationInfo[nStationIdx].SuperExpress;
			}
			
			if( m_StationInfo[nStationIdx].Coin == null )
			{
				// 進行数を新規に生成
				GameObject go_Parent = new GameObject();
				
				string strModelName = string.Empty;
				
				
				switch( pair.Value )
				{
				case 0:
					strModelName = "Pass_Loop";
					break;
				case 1:
					strModelName = "Pass_Loop";
					break;
				case 2:
					strModelName = "Pass_Loop";
					break;
				default:
					Debug.LogWarning("テクスチャが存在しない進行数が選択されました。");
					break;
				}

				// The model name is built from the marker value stored for this station. The
				// marker is shown at scale 0.8 and raised 0.15.
				strModelName = "ev_Valentine_chara_" + m_DroppedPresent[nStationIdx] + "_loop";
				
				// Loadオブジェクトから取得
				GameObject goPresentRes = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", strModelName);		
				
				// ゲット
				if( goPresentRes != null )
				{
					go_Parent.SetLocalScale( 0.8f );
					GameObject goPresent = (GameObject)Instantiate( goPresentRes);
                    goPresent.SafeSetParent( go_Parent );
					goPresent.SafeSetActivate(true);
					
					goPresent.SetLocalPositionY( 0.15f );
				}
				
				//最新表示情報更新
				go_Parent.transform.position = tStation.position;		//駅の位置から
				go_Parent.name = "ev_chara_" + nStationIdx;
				m_StationInfo[nStationIdx].Coin = go_Parent;
			}
		}
	}
}
