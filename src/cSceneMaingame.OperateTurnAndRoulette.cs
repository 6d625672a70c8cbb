/*
 * Runs the operating player's turn in the main game scene. It picks a target station among the
 * dropped presents and sets up the turn UI, present pickup, ghost contact and alighting. It also
 * drives the roulette through its start, watch and stop phases. Each handler is an FSM state
 * entry: it updates shared scene fields such as m_Action, m_RouletteAng, m_fTargetChangeTime,
 * m_RouletteSuberi and m_RouletteCnt, and may move the FSM on with TransitionFSM. In multiplayer,
 * the sending client mirrors roulette and alighting events to other clients with Photon RPCs.
 * SetRouletteEffect loads the digit sprites for a roulette result, and UpDateRouletteEffect later
 * shows those digits and copies their colors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Chooses player.pTargetDestination for the operating player. It starts at the player's
	/// current station, then takes the nearest station with a dropped present. It may then switch
	/// to an end stop of an available train card whose route holds the densest run of presents.
	/// Density is the number of presents counted along the card's via list from the target onward,
	/// divided by the number of stops from the start to that end of the card. Example: the nearest
	/// present is 6 away and the best card finds 2 presents over 4 stops, a density of 0.5. Since 6
	/// &gt; 1/0.5 = 2, the card's end stop becomes the target.
	/// </summary>
	private void SetTargetDestination()
	{
		int index = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[index];
		cPlayer player	= cSystem.CharacterMgr.Player(index);

		List<int[]>	targets = new List<int[]>();

		int[] DroppedPresents = m_DroppedPresent.Keys.ToArray();
		// distance[i] belongs to DroppedPresents[i], because both come from the same key array.
		int[] distance = Get目的地距離(info.Status.NowStation, DroppedPresents);
		int startStation = cSystem.PrefMgr.GameData.PlayerInfo[index].Status.NowStation;
		// This is set before the empty check, so with no presents on the map the target stays at
		// the player's own station.
		player.pTargetDestination = startStation;

		if( m_DroppedPresent.Count == 0 ) return ;
		for( int i = 0; i < DroppedPresents.Length; i++ )
		{
			targets.Add( new int[]{ DroppedPresents[i], distance[i] } );
		}

		if ( targets.Count > 0 )
		{
			// Sorts ascending by distance, so targets[0] is the nearest present station.
			targets.Sort((int[] a, int[] b) => { return a[1] - b[1]; });
			player.pTargetDestination = targets[0][0];

			//最大密度路線を検査する.
			float maxDensity = 0;
			int maxStation = 0;
			int[] cards = GetAvailableCardList(startStation);
			if( cards != null && cards.Length > 0 )
			{
				for( int i = 0; i < cards.Length; i++ )
				{
					int ok = 0;
					cServerConnectManager.cTrainCardData card = cSystem.DatabaseMgr.GetTrainInfo(cards[i]);

					// num and line are positions in the card's via list, and both must be found
					// for the card to link the start and the target. When num < line, presents are
					// counted from the target back to index 0 and stop[0] is the candidate.
					// Otherwise they are counted from the target to the end, and the last stop is
					// the candidate.
					int num = System.Array.IndexOf(card.Via_station_ids(), player.pTargetDestination);
					int line = System.Array.IndexOf(card.Via_station_ids(), startStation);
					if( num >= 0 && line >= 0 )
					{
						int[] via = card.Via_station_ids();
						int[] stop = card.Stop_station_ids();
						if( num < line )
						{
							for( int j = num; j >= 0; j-- )
							{
								if( m_DroppedPresent.ContainsKey(via[j]) ) ok++;
							
							}
							if( ok > 0 )
							{
								// line is reused as the start's index in the stop list, which is
								// the number of stops between the start and stop[0].
								line = System.Array.IndexOf(stop, startStation);
								float density = (float)ok / line;
								if( density > maxDensity )
								{
									maxStation = stop[0];
									maxDensity = density;
								}
							}
						}
						else
						{
							for( int j = num; j < via.Length; j++ )
							{
								if( m_DroppedPresent.ContainsKey(via[j]) ) ok++;
							
							}
							if( ok > 0 )
							{
								line = System.Array.IndexOf(stop, startStation);
								// The divisor is the number of stops after the start up to the
								// last one. Example: 8 stops with the start at index 3 gives 8 - 3
								// - 1 = 4.
								float density = (float)ok / (stop.Length - line - 1);
								if( density  > maxDensity )
								{
									maxStation = stop[stop.Length-1];
									maxDensity = density;
								}
							}
						}
					}
				}
			}

			// The switch happens only when some card scored and the nearest present is farther
			// than 1/maxDensity, the best card's stops per present.
			if( maxStation > 0 && targets[0][1] > ( 1 / maxDensity)  ) { player.pTargetDestination = maxStation; }
		}
	}

	// -------------------------------------------
	private void OnDebug1()
	{
		// 体力増加
		cSystem.PrefMgr.GameData.PlayerInfo[0].Status.ElectricPower += MAP_ALL_SIZE_Y_MAX;
		// エフェクト再生
		SetEffectAnime(eEffectAnimeType.StaminaUp, cSystem.CharacterMgr.pMyIndex);
		// Adds power to player 0 and plays the stamina effect for pMyIndex, then forces TRANSITION
		// so the roulette can be run.
		PlayGameMainSe("scene/s_l_init", "se8", false, 21);

		// ルーレットの動作確認
		TransitionFSM ("TRANSITION");
	}

	// -------------------------------------------
	private void OnOperateTurn()
	{
		// Entry for the operating player's turn. It hides the event background, resolves present
		// pickup and ghost contact, and shows turn controls to the local operator. The block
		// guarded by m_ConsolidatedCheck runs once until that flag is cleared elsewhere. A human
		// player in the R state returns early after switching state, which skips the indicators,
		// the station display and setting Action_OperateTurn.
		SetErrorLog("OnOperateTurn");
		int player_index = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[player_index];
		cPlayer player	= cSystem.CharacterMgr.Player( player_index );

		// 動作中のプレイヤーの現在地を取得
		int station_id = this.GetNextLine(player.pMapPos);

		// station is null when the id has no station data; the later uses check for that.
		cServerConnectManager.cStationData	station = cSystem.DatabaseMgr.GetStationInfo(station_id);

		// 통상이벤트 UI OFF
        GameObject go_node = this.pMaingameUI.go(cMaingameUI.eUIType.BackGround);
		if (go_node != null)
		{
			go_node.SafeSetActivate(false);
		}

		if(this.EventMission == false)
		{
			//Pac-Man 이벤트.
			if( station != null ) CheckPresentGet( station.id );

			// Players occupy indices below m_PlayerCount and ghosts occupy the rest. When the
			// operator is a player, every ghost on the same station goes through AttackGhost, and
			// a player riding a train is first set alighting. When the operator is a ghost, every
			// player on its station is checked instead. Any successful attack moves the FSM to
			// WARP_WAIT.
			if( EventPACMAN == true )
			{
				bool attack = false;
				if( player_index < m_PlayerCount ){
					for(int ghost_index = m_PlayerCount; ghost_index < cSystem.CharacterMgr.PlayerCount; ghost_index++ ){
						if(station_id == cSystem.PrefMgr.GameData.PlayerInfo[ghost_index].Status.NowStation){
							if(cSystem.CharacterMgr.Player(player_index).pUseTrainCard != null){
								this.SetAlighting(player_index, true, false);
							}
							if(this.AttackGhost(player_index, ghost_index)){
								attack = true;
							}
						}
					}
				}else{
					for(int player_index2 = 0; player_index2 < m_PlayerCount; player_index2++ ){
						if(station_id == cSystem.PrefMgr.GameData.PlayerInfo[player_index2].Status.NowStation){
							if(this.AttackGhost(player_index2, player_index)){
								attack = true;
							}
						}
					}
				}
				if(attack == true){
					TransitionFSM("WARP_WAIT");
				}
			}
		}

		// チュートリアル中の進行
		if( cSystem.CharacterMgr.IsMyOperate && m_TutorialController && IsPlayingTutorial() )
		{
			// Challenge numbers 1 and 101 mark the tutorial quest; the tutorial moves on only from
			// the named popup state.
			if( cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101 ) // チュート中
			{
				if( m_TutorialController.GetActiveStateName() == "TutorialPopup1-15start" )
				{
					m_TutorialController.TransitionNext("SWITCH_4", true);
				}
			}
		}

		// 操作UI表示
		if( cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag )
		{
			if( !VELDANIA.isEverybody )
			{
				this.pMaingameUI.go(cMaingameUI.eUIType.Text_OperationPlayer).SafeSetActivate(true);
			}
			// A negative Consolidated value is the case that offers the roulette button. Range(0,
			// 2) returns 0 or 1, which picks one of the two voice lines.
			if( player_info.Status.Consolidated < 0 )
			{
				this.pMaingameUI.go(cMaingameUI.eUIType.Button_roulette).SafeSetActivate(true);
				this.pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn).SafeSetActivate(true);
				int voice = UnityEngine.Random.Range(0, 2);
				if( voice == 0 )
				{
					PlayVoiceSe(eVoiceType.Voice_1488, 0);
				}
				else
				{
					PlayVoiceSe(eVoiceType.Voice_1489, 0);
				}
				m_gogoVoice = 0;
			}
		}
		else if( cSystem.CharacterMgr.OperatePlayerIndex < m_PlayerCount && cSystem.MultiPlayMgr.IsMultiMode && !isMultiSender )
		{
			// Other clients in a multiplayer game show only the current-turn banner for a player's
			// turn.
			this.pMaingameUI.go(cMaingameUI.eUIType.CurrentTurn).SafeSetActivate(true);
		}

		// The turn time limit resumes only on the local operator's turn.
		if (this.enblTurn時間制限 && cSystem.CharacterMgr.IsMyOperate) { m_bTimeLimitStop = false; }

		// 移動処理
		if( cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex).pUseTrainCard == null )
		{
			// Train cards are offered only when none is in use and the turn is local and not
			// relayed.
			if( cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag ) CheckUseTrain( cSystem.CharacterMgr.OperatePlayerIndex);
		}

		// 印象ボーナス
		if( !m_ConsolidatedCheck )
		{
			// エフェクト昇ってく演出停止のため消して再度表示
			GameObject ef_coin_fall = this.pMaingameUI.go(cMaingameUI.eUIType.ef_coin_fall);
			if( ef_coin_fall != null ) ef_coin_fall.SafeSetActivate(false);

			// Marks the once-per-turn block as done. Later entries in the same turn take the else
			// branch and call CheckUseSkill with false.
			m_ConsolidatedCheck = true;

			if( cSystem.CharacterMgr.IsMyOperate )
			{
				this.CheckUseSkill(cSystem.CharacterMgr.OperatePlayerIndex, true);
			}

			//R判定
			if(player_info.Status.Consolidated >= 0 )
			{
				// A Consolidated value of zero or more is the R state. Computer players only get
				// the icons set and then continue with the normal turn setup.
				if( player.pType == cPlayer.eCharaType.Com )
				{
					this.SetConsolidatedRIcons( cSystem.CharacterMgr.OperatePlayerIndex );
				}
				else
				{
					this.OnInitPopupConsolidatedR();
					// The local operator, or every client when VELDANIA.isEverybody is set, takes
					// SWITCH_7 with m_Action cleared. An online human opponent's client takes
					// SWITCH_9 with Action_SyncConsolidate.
					if( ( cSystem.CharacterMgr.pMyIndex == cSystem.CharacterMgr.OperatePlayerIndex || VELDANIA.isEverybody ) )
					{
						this.SetUseTrainMask();
						m_Action = null;
						TransitionFSM( "SWITCH_7" );
					}
					else if( m_IsUsePhoton && player.pType == cPlayer.eCharaType.Player )
					{
						m_Action = Action_SyncConsolidate;
						TransitionFSM( "SWITCH_9" );
					}

					return ;
				}
			}

			// 降車
			if( !cSystem.CharacterMgr.IsMyOperate || m_RelyFlag )
			{
				this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting).SafeSetActivate(false);
			}
			else
			{
				// CheckAlighting runs first, so pUseTrainCard below reflects its result before the
				// button is shown.
				this.CheckAlighting( cSystem.CharacterMgr.OperatePlayerIndex, station_id );
				if( player.pUseTrainCard != null )
				{
					GameObject	obj_alighting = this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting);
					obj_alighting.SafeSetActivate(true);

					// 特急で経由路線が合った場合
					if( player.pUseTrainCardType == (int)TRAIN.CardType.S_Exp && station != null && station.Routes_ids().Length == 1 )
					{
						// A super express at a station with a single route hides the alighting
						// button if that route is listed in the S_EXP_ROUTES common value.
						int[] a = SplitStation( cSystem.DatabaseMgr.GetMstCommons( "S_EXP_ROUTES" ).value );
						if( System.Array.IndexOf(a, station.Routes_ids().ElementAt(0)) >= 0 )
						{
							obj_alighting.SafeSetActivate(false);
						}
					}
				}
			}

			// 駅ボーナスがある場合ポップアップを出す
			if( station_id > 100 )
			{
				// Setting m_StationNameFlag to 2 marks the name panel as shown; OnStartRoulette
				// lowers it to 1.
				this.SetStationNamePanel(station_id, 383.2f);
				m_StationNameFlag = 2;
			}


			// The turn-change navigator line is skipped on the first turn.
			if( m_TurnCount > 1 ) setNaviSerif(eNAVISERIF.TURN_CHANGE);
		}
		else if( cSystem.CharacterMgr.IsMyOperate )
		{
			this.CheckUseSkill(cSystem.CharacterMgr.OperatePlayerIndex, false);
		}

		this.CreateStopIndicators();

		this.UpdateStationCompleteIndicator();

		m_Action = Action_OperateTurn;

		if( station_id > 100 && station != null )
		{
			// Finds the current station's neighbours on the player's route. A side missing at
			// either end of the stop list stays 0. Example: stops {11, 12, 13} at station 11 give
			// previous 0 and next 12.
			int pre_station_id = 0;
			int next_station_id = 0;
			cServerConnectManager.cRouteData route = cSystem.DatabaseMgr.GetRouteInfo( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowRoute );
			if( route != null )
			{
				int[] stops = route.Stop_station_ids();
				for( int i = 0; i < stops.Length; i++ )
				{
					if( stops[i] == station.id )
					{
						if( i > 0 ) pre_station_id = stops[i-1];
						if( i < stops.Length-1 ) next_station_id = stops[i+1];
						break;
					}
				}
			}
			this.pMaingameUI.UpdateStationNameDisp( station.id, pre_station_id, next_station_id );
		}

		// The destination distance is refreshed unless the character manager waits on a branch
		// choice during a non-local turn.
		if( !cSystem.CharacterMgr.WaitBranch() || cSystem.CharacterMgr.IsMyOperate )
		{
			UpdateToDestinationMapLength();
			SetToDestination(true);
		}

		SetErrorLog("OnOperateTurnEnd");
	}

	// -------------------------------------------
	private void OnCheckEventMission()
	{
		// Event missions take SWITCH_2; all other turns take SWITCH_1.
		if (this.EventMission)
		{
			TransitionFSM("SWITCH_2");
		}
		else
		{
			TransitionFSM("SWITCH_1");
		}
	}

	// -------------------------------------------
	private void OnEventSkip()
	{
		// 操作プレイヤーの取得
		int player_index = cSystem.CharacterMgr.OperatePlayerIndex;

		// Computer turns, online games and relayed turns skip the event with SWITCH_2. A local
		// human stays in the current state.
		if (cSystem.CharacterMgr.PlayerType(player_index) == cPlayer.eCharaType.Com || m_IsUsePhoton || m_RelyFlag)
		{
            TransitionFSM("SWITCH_2");
		}
	}

	private void OnEventSkipTransition()
	{
		// Acts only while the FSM is still in EventSkipWait, so a call arriving in another state
		// does nothing.
		if (this._PlayMakerFSM.ActiveStateName == "EventSkipWait")
		{
			// イベント停止
			this.TransitionFSM( "TRANSITION" );
		}
	}

	private void OnEventClose()
	{
        GameObject go_popup = this.pMaingameUI.go(cMaingameUI.eUIType.Popup);
		// Presses the right button of whichever popup CheckEventGood selects for the current
		// station event.
		if( CheckEventGood(m_StationEventID) )
		{
			go_popup.GetComponentInChild<cSelnoriaPopup>("PopupEventGood").OnClickButtonRight();
		}
		else
		{
			go_popup.GetComponentInChild<cSelnoriaPopup>("PopupEventBad").OnClickButtonRight();
		}
	}

	// -------------------------------------------
	private void OnSkillSkip()
	{
		// 操作プレイヤーの取得
		int player_index = cSystem.CharacterMgr.OperatePlayerIndex;

		// Same as OnEventSkip, except that relay mode alone does not force the skip.
		if (cSystem.CharacterMgr.PlayerType(player_index) == cPlayer.eCharaType.Com || m_IsUsePhoton)
		{
			TransitionFSM("SWITCH_2");
		}
	}

	private void OnSkillSkipTransition()
	{
		// Acts only while the FSM is in SkillSkipWait.
		if (this._PlayMakerFSM.ActiveStateName == "SkillSkipWait")
		{
			this.TransitionFSM( "TRANSITION" );
		}
	}

	private void OnSkillClose()
	{
        GameObject go_popup = this.pMaingameUI.go(cMaingameUI.eUIType.Popup);
		go_popup.GetComponentInChild<cSelnoriaPopup>("PopupSkill").OnClickButtonRight();
	}

	/// <summary>
	/// Stores the chosen train slot. OnUseTrain1 through OnUseTrain5 instead open the use popup for
	/// slots 0 to 4.
	/// </summary>
	public void OnUseTrain( int value )
	{
		m_UseTrainIndex = value;
	}
	public void OnUseTrain1() 
	{
		SetUsePopupTrain(0);
	}
	public void OnUseTrain2() 
	{
		SetUsePopupTrain(1);
	}
	public void OnUseTrain3() 
	{
		SetUsePopupTrain(2);
	}
	public void OnUseTrain4() 
	{
		SetUsePopupTrain(3);
	}
	public void OnUseTrain5() 
	{
		SetUsePopupTrain(4);
	}
	public void OnAlightingEvent()
	{
		SetErrorLog("OnAlightingEvent");
		// m_IsAlighting gates every step except the final TRANSITION, which runs either way.
		if (m_IsAlighting)
		{
			SetErrorLog("降りれる場合");

			cSystem.CharacterMgr.OperatePlayer().pMoveCourse = 0;
			SetAlighting(cSystem.CharacterMgr.OperatePlayerIndex, false, false);
			GameObject	obj_alighting = this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting);
			if( obj_alighting != null ){ obj_alighting.SafeSetActivate(false); }

			if(isMultiSender)
			{
				// The sync packet holds x = -1 with the current station in y, and goes out with
				// the operator index and two zeros as RPC_GameSyncUseTrain.
				Vector2 stationCD = new Vector2();
				stationCD.x = -1;
				stationCD.y = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;
				SetErrorLog( "GameSyncUseTrain1 Send" );
				object[] syncEvt = new object[] { cSystem.CharacterMgr.OperatePlayerIndex, 0, stationCD, 0};
				m_PhotonView.RPC("RPC_GameSyncUseTrain", PhotonTargets.Others, syncEvt);
			}
		}
		TransitionFSM ("TRANSITION");
		SetErrorLog("OnAlightingEventEnd");
	}

	private	void	OnStartRoulette()
	{
		// Stops the turn time limit while the roulette runs.
		m_bTimeLimitStop = true;

		// シーケンサでプレイヤーに応じて同期制御するためシーケンサにて送信する
		if (isMultiSender)
		{
			SetErrorLog( "RPC_GameSyncRouletteShow Send: My=" + cSystem.CharacterMgr.pMyIndex );
			m_PhotonView.RPC("RPC_GameSyncRouletteShow", PhotonTargets.Others, cSystem.CharacterMgr.pMyIndex );
		}

		// ターン_UI非表示.
		this.pMaingameUI.go(cMaingameUI.eUIType.CurrentTurn).SafeSetActivate(false);

		// 降車UI非表示.
		this.pMaingameUI.go(cMaingameUI.eUIType.Button_alighting).SafeSetActivate(false);

		// ルーレット開始ボタンを押し込んだ状態.
		GameObject goRollBtn = pMaingameUI.go(cMaingameUI.eUIType.Button_roulette);
		// The scale is reset before hiding, so the button returns at normal size.
		goRollBtn.transform.localScale = new Vector3(1, 1, 1);
		goRollBtn.SafeSetActivate(false);
		this.pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn).SafeSetActivate(false);
		this.pMaingameUI.go(cMaingameUI.eUIType.Text_OperationPlayer).SafeSetActivate(false);

		// ルーレットのスケールを0にする
		this.pMaingameUI.go( cMaingameUI.eUIType.Roulette ).transform.localScale = Vector3.zero;
		this.pMaingameUI.go( cMaingameUI.eUIType.Roulette3D ).transform.localScale = Vector3.zero;

		// 駅名ポップアップを消す
		if( m_StationNameFlag > 1 ) m_StationNameFlag = 1;

		// 使用する列車ガードを表示
		SetUseTrainMask();

		// ルーレット開始
		m_RouletteStartCount = 0;
		m_RouletteCnt		 = 0;

		// The random start angle is snapped down to a multiple of 60, giving one of six positions;
		// for example, 137 becomes 120. A positive only1turn fixes the angle at 180.
		m_RouletteAng = UnityEngine.Random.Range(0, 360);
		m_RouletteAng -= m_RouletteAng % 60;

		if(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.only1turn > 0)
		{
			m_RouletteAng = 180;
		}
		// The 3D board is rotated by the negative of the angle.
		this.pMaingameUI.go(cMaingameUI.eUIType.RouletteBoard3D).transform.SetLocalAngleY( -m_RouletteAng );

		PlayGameMainSe("scene/s_l_init", "se_roulet", false, 14);

		m_Action = Action_StartRoulette;

		// Called directly rather than through the FSM, so the spin timing fields are set in this
		// same call.
		this.OnOperateRoulette();

		this.SetNpcStamp(cSystem.CharacterMgr.OperatePlayerIndex, eStampUsageType.StartRoulette);
	}

	// ---------------------------
	private	void	OnOperateRoulette()
	{
		GameObject go_roulette = this.pMaingameUI.go( cMaingameUI.eUIType.Roulette );
		if( go_roulette != null ){ go_roulette.SafeSetActivate(true); }
		
		GameObject go_roulette3d = this.pMaingameUI.go( cMaingameUI.eUIType.Roulette3D );
		if( go_roulette3d != null ){ go_roulette3d.SafeSetActivate(true); }

		m_RouletteCnt = 0;

		
		// Timing depends on who controls the spin. The local operator gets 2.7, or 0.7 on tutorial
		// turn 1. A non-local spin in single play, on the sender or after a lost connection gets
		// 0.7. Any other case gets 1000, the value OnWatchrRoulette checks to leave the touch
		// blocker off.
		if( !cSystem.CharacterMgr.IsMyOperate || m_RelyFlag )
		{
			if( !cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection )
			{
				m_fTargetChangeDelayTime = 0;
				m_fTargetChangeTime = 0.7f;
				m_fTargetChangeDurationTime = 0;

				m_RouletteAddAng	= -20;
			}
			else
			{
				m_fTargetChangeDelayTime = 0;
				m_fTargetChangeTime = 1000f;
				m_fTargetChangeDurationTime = 0;

				m_RouletteAddAng	= -20;
			}
		}
		else
		{
			m_fTargetChangeDelayTime = 0;
			m_fTargetChangeTime = 2.7f;
			m_fTargetChangeDurationTime = 0;

			m_RouletteAddAng	= -20;

			// チュートリアル中で、1ターン目はストップを一瞬で行う
			if( m_TutorialController && IsPlayingTutorial() )
			{
				if( cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101 ) // チュート中
				{
					if( m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate )
					{
						m_fTargetChangeTime = 0.7f;
					}
				}
			}
		}

	}

	// -------------------------------------------
	private	void	OnWatchrRoulette()
	{
		// Detaches the roll input callbacks and disables the roll while the roulette is being
		// watched.
		if( this.pMaingameUI.pRoll != null )
		{
			this.pMaingameUI.pRoll.RollCallback = null;
			this.pMaingameUI.pRoll.PressCallback = null;
			this.pMaingameUI.pRoll.ReleaseCallback = null;
			this.pMaingameUI.pRoll.Enabled = false;
		}

		// 画面タッチを禁止する
		GameObject goTouch = this.pMaingameUI.go( cMaingameUI.eUIType.BackGroundTouch );
		// The touch blocker is turned on for every spin except those timed with 1000.
		if( goTouch != null ){ goTouch.SafeSetActivate(( m_fTargetChangeTime != 1000f ) ? true : false); }

		m_RouletteSuberi = 0;

		if( cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag )
		{
			// A local spin gets a random extra slide from 0 to MAP_ALL_SIZE_Y_MAX - 1, since the
			// integer Range excludes its maximum. Remote spins keep 0, and tutorial turn 1 forces
			// 0.
			m_RouletteSuberi = UnityEngine.Random.Range(0,MAP_ALL_SIZE_Y_MAX);

			GameObject	go_tap = this.pMaingameUI.go(cMaingameUI.eUIType.RouletteTap);
			if( go_tap != null ){ go_tap.SafeSetActivate(true); }
		}
		// チュートリアル中で、1ターン目はストップを一瞬で行う
		if( m_TutorialController && IsPlayingTutorial() )
		{
			if( cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101 ) // チュート中
			{
				if( m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate )
				{
					m_RouletteSuberi = 0;
				}
			}
		}

		m_Action = Action_WatchrRoulette;
	}

	// -------------------------------------------
	private	void	OnWatchrRouletteStop()
	{
		// 画面タッチを許可する
		GameObject goTouch = this.pMaingameUI.go( cMaingameUI.eUIType.BackGroundTouch );
		if( goTouch != null ){ goTouch.SafeSetActivate(false); }

		// ネクストボタンが出ていたら消す
		GameObject go_tap = this.pMaingameUI.go(cMaingameUI.eUIType.RouletteTap);
		if( go_tap != null ){ go_tap.SafeSetActivate(false); }

		// Resets the counter so the stop phase counts from zero.
		m_RouletteCnt = 0;

		m_Action = Action_WatchrRouletteStop;
	}

	// -------------------------------------------
	private	void	OnRouletteStop()
	{
		// Clears the timing value set by OnOperateRoulette; no other state changes here.
		m_fTargetChangeTime = 0;
	}


	/**
	 * ルーレットのエフェクトを描画する
	 * 
	 * @param	main_num	コマ数
	 * @param	sub_num	進む数
	 * @return	なし
	 */
	public	void	SetRouletteEffect( int main_num , int sub_num )
	{
		// コマ数
		GameObject go_main = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main);
		// The main image shows main_num as a zero-padded sprite name, so 5 loads roulette_num_05.
		if( go_main != null )
		{
			Sprite sprite = Resources.Load<Sprite>(
				"Texture/UI/MainGame/fix/roulette_num/roulette_num_" + string.Format( "{0:00}" , main_num )
			);
			Image image = go_main.GetComponent<Image>();
			image.sprite = sprite;
		}
		GameObject go_main2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2);
		if( go_main2 != null )
		{
			// For a sum s below MAP_ALL_SIZE_Y_MAX, main2 loads roulette_num_{s:00} and both split
			// digits are blanked. Otherwise main2 is blanked, num1 gets s % MAP_ALL_SIZE_Y_MAX and
			// num2 gets s / MAP_ALL_SIZE_Y_MAX. The split digits start hidden, and
			// UpDateRouletteEffect activates them.
			if( (main_num + sub_num) < MAP_ALL_SIZE_Y_MAX )
			{
				Sprite sprite = Resources.Load<Sprite>(
					"Texture/UI/MainGame/fix/roulette_num/roulette_num_" + string.Format( "{0:00}" , main_num + sub_num )
				);
				Image image = go_main2.GetComponent<Image>();
				image.sprite = sprite;

				GameObject go_main21 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num1);
				if( go_main21 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>("Texture/Common/kara");
					go_main21.GetComponent<Image>().sprite = sprite2;
					go_main21.SafeSetActivate(false);
				}
				GameObject go_main22 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num2);
				if( go_main22 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>("Texture/Common/kara");
					go_main22.GetComponent<Image>().sprite = sprite2;
					go_main22.SafeSetActivate(false);
				}
			}
			else
			{
				Sprite sprite = Resources.Load<Sprite>("Texture/Common/kara");
				Image image = go_main2.GetComponent<Image>();
				image.sprite = sprite;

				GameObject go_main21 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num1);
				if( go_main21 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>(
						"Texture/UI/MainGame/fix/roulette_num/roulette_num_" + string.Format( "{0:00}" , (main_num + sub_num) % MAP_ALL_SIZE_Y_MAX )
					);
					go_main21.GetComponent<Image>().sprite = sprite2;
					go_main21.SafeSetActivate(false);
				}

				GameObject go_main22 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num2);
				if( go_main22 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>(
						"Texture/UI/MainGame/fix/roulette_num/roulette_num_" + string.Format( "{0:00}" , (main_num + sub_num) / MAP_ALL_SIZE_Y_MAX )
					);
					go_main22.GetComponent<Image>().sprite = sprite2;
					go_main22.SafeSetActivate(false);
				}

			}
		}
		GameObject go_sub = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub);
		if( go_sub != null )
		{
			// A sub_num of 0 blanks the sign and both digits. A value below MAP_ALL_SIZE_Y_MAX
			// loads the plus sprite with one digit in num2. A larger value splits into a remainder
			// in num1 and a quotient in num2. Sub digit names carry no zero padding, unlike the
			// main ones.
			if( (sub_num) == 0 )
			{
				Sprite sprite = Resources.Load<Sprite>("Texture/Common/kara");
				Image image = go_sub.GetComponent<Image>();
				image.sprite = sprite;

				GameObject go_sub1 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num1);
				if( go_sub1 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>("Texture/Common/kara");
					go_sub1.GetComponent<Image>().sprite = sprite2;
				}
				GameObject go_sub2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num2);
				if( go_sub2 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>("Texture/Common/kara");
					go_sub2.GetComponent<Image>().sprite = sprite2;
				}
			}
			else if( (sub_num) < MAP_ALL_SIZE_Y_MAX )
			{
				Sprite sprite = Resources.Load<Sprite>("Texture/UI/MainGame/fix/roulette_num/roulette_num_p");
				Image image = go_sub.GetComponent<Image>();
				image.sprite = sprite;

				GameObject go_sub1 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num1);
				if( go_sub1 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>("Texture/Common/kara");
					go_sub1.GetComponent<Image>().sprite = sprite2;
				}
				GameObject go_sub2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num2);
				if( go_sub2 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>(
						"Texture/UI/MainGame/fix/roulette_num/roulette_num_p"+sub_num);
					go_sub2.GetComponent<Image>().sprite = sprite2;
				}
			}
			else
			{
				Sprite sprite = Resources.Load<Sprite>("Texture/UI/MainGame/fix/roulette_num/roulette_num_p");
				Image image = go_sub.GetComponent<Image>();
				image.sprite = sprite;

				GameObject go_sub1 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num1);
				if( go_sub1 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>(
						"Texture/UI/MainGame/fix/roulette_num/roulette_num_p" + sub_num % MAP_ALL_SIZE_Y_MAX );
					go_sub1.GetComponent<Image>().sprite = sprite2;
				}
				GameObject go_sub2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num2);
				if( go_sub2 != null )
				{
					Sprite sprite2 = Resources.Load<Sprite>(
						"Texture/UI/MainGame/fix/roulette_num/roulette_num_p" + sub_num / MAP_ALL_SIZE_Y_MAX );
					go_sub2.GetComponent<Image>().sprite = sprite2;
				}
			}
		}
	}

	/**
	 * ルーレットのエフェクトを更新する
	 * 
	 * @return	なし
	 */
	public	void	UpDateRouletteEffect()
	{
		// コマ数を表す数字の色を合わせる
		GameObject go_main = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2);
		// Copies main2's current color onto its two digit images and activates them, since
		// SetRouletteEffect left them hidden. The digits then match main2's color at the time of
		// each call.
		if( go_main != null )
		{
			Image image = go_main.GetComponent<Image>();
			Color color = image.color;

			GameObject go_sub1 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num1);
			if( go_sub1 != null )
			{
				go_sub1.SafeSetActivate(true);
				go_sub1.GetComponent<Image>().color = color;
			}
			GameObject go_sub2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_main2_num2);
			if( go_sub2 != null )
			{
				go_sub2.SafeSetActivate(true);
				go_sub2.GetComponent<Image>().color = color;
			}
		}
		GameObject go_sub = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub);
		// Sub digits only receive the sub image's color; their visibility is left as
		// SetRouletteEffect set it.
		if( go_sub != null )
		{
			Image image = go_sub.GetComponent<Image>();
			Color color = image.color;

			GameObject go_sub1 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num1);
			if( go_sub1 != null )
			{
				go_sub1.GetComponent<Image>().color = color;
			}
			GameObject go_sub2 = this.pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num_sub_num2);
			if( go_sub2 != null )
			{
				go_sub2.GetComponent<Image>().color = color;
			}
		}
	}

}
