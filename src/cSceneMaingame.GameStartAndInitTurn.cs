/*
 * Partial main-game scene class whose handlers run as the state machine enters each state. The
 * camera state zooms the main camera with a value tween, then places per-player avatar HUDs. The
 * game-start state turns on the match buttons, sends this player's parameters to every client when
 * online, and installs the next per-frame action in the shared m_Action delegate. The turn-start
 * handler resets per-turn fields, advances event and round counters, ticks road closures and skill
 * standby, and sets the station event rank. It ends on exactly one transition: the
 * final-destination reveal ("SWITCH_1"), a rush roll ("SWITCH_7"), or "TRANSITION".
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using HutongGames.PlayMaker;

/// <summary>
/// シーン クラス マインゲーム
/// </summary>
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Turns off the Animator on the formation-change UI but leaves the object active, so the
	/// animation stops without hiding it; nothing happens when the UI element is not found.
	/// </summary>
	public void StopFormationChangeAnim()
	{
		GameObject uiFormationChange = pMaingameUI.go( cMaingameUI.eUIType.FormationChange );
		if( uiFormationChange != null )
		{
			uiFormationChange.GetComponent<Animator>().enabled = false;
		}
	}

	//======================================================================================================================
	//--ステート制御
	//----------------------------------------------------------------------------------------------------------------------
	//----------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// ステート『GameStartCamera』突入時
	/// </summary>
	private void OnGameStartCamera()
	{
		// Clears whatever action an earlier state left; OnGameStart installs the next one.
		m_Action = null;

		// Event missions use their own mission button, so only one of the two buttons is shown.
		if( EventMission == false )
		{
			GameObject uiButtonMission = pMaingameUI.go( cMaingameUI.eUIType.Button_Mission );
			if( uiButtonMission != null )
			{
				uiButtonMission.SafeSetActivate( true );
			}
		}
		else
		{
			GameObject uiButtonMission = pMaingameUI.go( cMaingameUI.eUIType.Button_Ev_Mission );
			if( uiButtonMission != null )
			{
				uiButtonMission.SafeSetActivate( true );
			}
		}

		Hashtable iTweenHash;

		//--Camera (演出) の OrthoGraphic に 2で アニメーション
		//--最初にズーム
		iTweenHash = new Hashtable();
		iTweenHash.Add( "from", cSystem.CameraMgr.pCameraMain.pCamera.orthographicSize );
		iTweenHash.Add( "to", 2f );
		iTweenHash.Add( "onstarttarget", this.gameObject );
		iTweenHash.Add( "onupdatetarget", this.gameObject );
		iTweenHash.Add( "oncompletetarget", this.gameObject );
		iTweenHash.Add( "onupdate", "StartCamera_OnUpdate" );
		iTweenHash.Add( "oncomplete", "StartCamera_OnComplete" );
		iTweenHash.Add( "time", 1.5f );
		iTweenHash.Add( "easetype", iTween.EaseType.easeInOutQuad );
		// Stops any tween still running on this object first, so two value tweens cannot both
		// write the camera size.
		iTween.Stop( this.gameObject );
		iTween.ValueTo( this.gameObject, iTweenHash );

		// The start jingle plays only while the machine is still in GameStartCamera. Otherwise
		// this handler makes no sound.
		if( _PlayMakerFSM.Fsm.ActiveStateName == "GameStartCamera" )
		{
			// ゲーム開始演出SE開始
			if( EventPACMAN == true )
			{
				PlayGameMainSe( "scene/s_m_init", "jing_pacman_start", false, 11 );
			}
			else
			{
				PlayGameMainSe( "scene/s_l_init", "jing8", false, 11 );
			}
		}
	}

	/// <summary>
	/// Gets each eased value from the tween; going from 5 to 2, the halfway point is 3.5.
	/// </summary>
	private void StartCamera_OnUpdate( float value )
	{
		cSystem.CameraMgr.pCameraMain.pCamera.orthographicSize = value;
	}

	/// <summary>
	/// Runs once after the zoom ends: it fixes the camera position, far clip, zoom limit and a zoom
	/// of one third, then fills each human seat's avatar HUD.
	/// </summary>
	private void StartCamera_OnComplete()
	{
		cSystem.CameraMgr.pCameraMain.SetCameraPos( new Vector3( 1.4f, 1.2f, -1.4f ), 0f );

		//--カメラ視界

		cSystem.CameraMgr.pCameraMain.pCamera.farClipPlane = 30f;				//--深度クリッピング
		cSystem.CameraMgr.pCameraMain.zoomLimitMax = 1f;

		cSystem.CameraMgr.pCameraMain.SetCameraZoom( 1f / 3f );

		// The bound is fixed at four seats, and seats at or above m_PlayerCount are skipped, so no
		// more than four HUDs are set.
		for( int idx = 0 ; idx < 4 ; idx++ )
		{
			if( idx < m_PlayerCount )
			{
				cPlayer player = cSystem.CharacterMgr.Player( idx );

				GameObject avatarFaceImage = player.pModel.Child( "HUD_avatar/Image" ).gameObject;
				int avatarId = cSystem.PrefMgr.GameData.PlayerInfo[idx].Status.Avatar;
				cServerConnectManager.cAvatarData avatarData = cSystem.DatabaseMgr.GetAvatarInfo( avatarId );
				// Puts "face_" three characters before the end of the name, so "av_001" becomes
				// "av_face_001". A name shorter than three characters gives a negative index, and
				// String.Insert throws.
				string avatarFilename = avatarData.avatar_filename.Insert( avatarData.avatar_filename.Length - 3, "face_" );

				cGraphicAutoBind avatarFaceImageAutoBind = cGraphicAutoBind.Create( avatarFaceImage, "avatar/avatar_face_02", avatarFilename, null, true );
				// The loaded image has its own pixel size, so the graphic is resized only after
				// the load finishes. Each callback captures this iteration's own avatarFaceImage.
				avatarFaceImageAutoBind.OnLoadFinished = () => { var graphic = avatarFaceImage.GetComponent<Graphic>(); if( graphic != null ) graphic.SetNativeSize(); };

				// The balloon textures are numbered from one, so idx 0 loads
				// "main_avatar_balloon_1P".
				int index = idx + 1;
				player.pModel.Child( "HUD_avatar/Image" ).gameObject.SetActive( true );
				player.pModel.Child( "HUD_avatar/balloon" ).gameObject.SetActive( true );
				player.pModel.Child( "HUD_avatar/balloon" ).GetComponent<RawImage>().texture = Resources.Load( "Texture/UI/MainGame/fix/main_avatar_balloon_" + index + "P" ) as Texture2D;
			}
		}
	}

	/// <summary>
	/// ステート『GameStart』突入時
	/// </summary>
	private void OnGameStart()
	{
		// Turns off look-at, resets the game counter and shows the match buttons. The stamp button
		// appears only in multi or multi-solo play.
		cSystem.CameraMgr.SetLookAtEnable( false );

		m_MaingameCount = 0f;

		bool isMulti = (cSystem.MultiPlayMgr.IsMultiMode == true || cSystem.MultiPlayMgr.IsMultiSolo == true ) ? true : false;

		pMaingameUI.go( cMaingameUI.eUIType.Button_minimap ).SafeSetActivate( true );
		pMaingameUI.go( cMaingameUI.eUIType.Button_RouteView ).SafeSetActivate( true );
		pMaingameUI.go( cMaingameUI.eUIType.Button_CameraZoom ).SafeSetActivate( true );
		pMaingameUI.go( cMaingameUI.eUIType.Button_Rely ).SafeSetActivate( true );
		if( isMulti == true )
		{
			pMaingameUI.go( cMaingameUI.eUIType.Button_stamp ).SafeSetActivate( true );
		}

		// The rely button stays visible but can't be pressed in tutorials, the PACMAN event and
		// true multi mode; multi-solo keeps it usable.
		if( IsPlayingTutorial() == true || m_TutorialStage > 0 || EventPACMAN == true )
		{
			Button RelyBtn = pMaingameUI.go( cMaingameUI.eUIType.Button_Rely ).GetComponent<Button>();
			RelyBtn.interactable = false;
		}

		if( cSystem.MultiPlayMgr.IsMultiMode == true && cSystem.MultiPlayMgr.IsMultiSolo == false )
		{
			Button RelyBtn = pMaingameUI.go( cMaingameUI.eUIType.Button_Rely ).GetComponent<Button>();
			RelyBtn.interactable = false;
		}


		// Online, this player's seat, user id, rank and train card go to every client, this one
		// included. When the check against "1.1.8" returns zero or more, the six-value
		// RPC_GameParamSet2 also sends the deck id and play count. Then the sync action is
		// installed and the deck-wait panel shown instead of starting at once.
		if( m_IsUsePhoton == true )
		{
			if( cVersionCheck.CheckVersionTarget( "1.1.8", cSystem.m_serverVersion ) >= 0 )
			{
				object[] args = {  cSystem.CharacterMgr.pMyIndex,
									cSystem.PrefMgr.UserData.Basic.UserId,
									cSystem.PrefMgr.UserData.Basic.Rank,
									cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard,
									m_deckId,
									cSystem.m_PlayCount };
				m_PhotonView.RPC( "RPC_GameParamSet2", PhotonTargets.All, args );
			}
			else
			{
				object[] args = {  cSystem.CharacterMgr.pMyIndex,
									cSystem.PrefMgr.UserData.Basic.UserId,
									cSystem.PrefMgr.UserData.Basic.Rank,
									cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard };
				m_PhotonView.RPC( "RPC_GameParamSet", PhotonTargets.All, args );
			}

			m_Action = new System.Func<bool>( Action_SyncParam );
			pMaingameUI.go( cMaingameUI.eUIType.MultiDeckWait ).SafeSetActivate( true );
		}
		else
		{
			// Offline play has nothing to exchange, so the game-start action and voice begin right
			// away.
			m_Action = new System.Func<bool>( Action_GameStart );
			PlayVoiceSe( cSceneMaingame.eVoiceType.Voice_1486, 0 );
		}

		// Both the online and offline paths end here with the NPC game-start stamp and the error
		// log setup.
		SetNpcStamp( eStampUsageType.GameStart );
		SetErrorLogInit();
	}

	private void OnWatchDestination()
	{
		m_Action = Action_WatchDestination;
	}

	//--■演出改善
	private void OnEffectDestination()
	{
		// The effect count starts at zero. It starts at 19/6 (about 3.17) instead for a
		// single-destination quest or any of the escape, PACMAN, tag match and coin attack modes.
		m_Action = Action_EffectDestination;
		m_EffectCount = 0;

		if( cSystem.PrefMgr.GameData.QuestInfo.Destination.Length == 1 || EventEscape == true || EventPACMAN == true || EventTagmatch == true || isCoinAtack == true )
		{
			m_EffectCount = 19f / 6f;
		}

		// 最終目的地演出フラグがtrueか
		if( cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag == true )
		{
			// Once the final-destination flag is set, the watch count covers every destination in
			// the quest.
			m_WatchDestinationCount = cSystem.PrefMgr.GameData.QuestInfo.Destination.Length;
		}
	}

	private void OnArrivalWait()
	{
		m_Action = Action_ArrivalWait;
	}

	//----------------------------------------------------------------------------------------------------------------------
	// 各タイミングでの処理
	//----------------------------------------------------------------------------------------------------------------------
	/// <summary>
	/// ターン初期化
	/// </summary>
	private void OnInitTurn()
	{
		// 不要リソース破棄
		Resources.UnloadUnusedAssets();

		// ターンチェンジ時のキャラクター描画ソート用
		cSystem.CharacterMgr.StepSortListIndex();

		// マルチ用
		m_MultiArrowQueue.Clear();
		// Multi-play queues and wait counters start each turn empty, so nothing from the previous
		// turn is replayed.
		m_MultiArrowQueueCount = 0;

		m_MultiTrainQueue.Clear();

		m_MultiEventWaiting = 0;
		m_MultiSkillWaiting = 0;
		m_MultiSPEventCheck = false;
		m_IsTimeLimitTurn	= false;

		// プレゼント関連
		m_PresentGetList.Clear();
		// m_GetPresent is zero-filled along with clearing the present list.
		ick.Ary.Fill<int>( m_GetPresent, 0 );

		// スキル使用フラグをリセット
		m_ComUseCardTurn = false;
		// The used-train index goes back to -1 and the COM card flag to false for the new turn.
		m_UseTrainIndexID = -1;

		// 同期待ち
		m_SyncWait = false;

		// PACMAN score and fruit counters are reset at every turn start, not only during the
		// event.
		m_PACMANAddScore = 200;
		m_PACMANFruitsSetCount = 0;

		// マルチ名前サニタイズ対応
		if( VELDANIA.isEverybody == false )
		{
			// Each human name is passed through the profanity mask every turn. The local player's
			// own entry is then overwritten from user data, so this client shows its own name as
			// entered.
			for( int i = 0 ; i < m_PlayerCount ; ++i )
			{
				cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name = Switch.NGC.MaskProfanityWordsInText( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name );
			}
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.Name = cSystem.PrefMgr.UserData.Basic.Name;
		}

		// A rely button change takes effect only at turn start. A change also clears the local
		// player's target destination to 0.
		if( m_RelyFlag != m_RelyButtonFlag )
		{
			m_RelyFlag = m_RelyButtonFlag;
			cSystem.CharacterMgr.Player( cSystem.CharacterMgr.pMyIndex ).pTargetDestination = 0;
		}

		// 一応更新もしてる
		for( int i = 0 ; i < m_PlayerCount ; ++i )
		{
			pMaingameUI.UpdatePointDisp( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point, i );
		}

		// PACMANイベント
		if( EventPACMAN == true )
		{
			// m_PACMANChangePlayer steps through the operating index, then 999, then -1. If it is
			// 1 when player 1's turn starts, it becomes 999 here and is copied to every SyncParam,
			// and type-3 extra characters switch to "tra_pacmon_ijike_2". Because of the else-if,
			// the 999 branch can only run on a later turn start.
			if( m_PACMANChangePlayer == cSystem.CharacterMgr.OperatePlayerIndex )
			{
				m_PACMANChangePlayer = 999;

				for( int i = 0 ; i < m_PlayerCount ; ++i )
				{
					cSystem.PrefMgr.GameData.PlayerInfo[ i ].SyncParam = m_PACMANChangePlayer;
				}

				for( int i = m_PlayerCount ; i < cSystem.CharacterMgr.PlayerCount ; ++i )
				{
					if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.type == 3 )
					{
						cPlayer player = cSystem.CharacterMgr.Player( i );
						player.ChangeTrain( "tra_pacmon_ijike_2", false );
					}
				}
			}
			else
			if( m_PACMANChangePlayer == 999 )
			{
				// This second step stops sound slot 34 and stores -1 in every SyncParam. It clears
				// each player's PACMAN model and Avatar2 icon, turns the extra characters back to
				// type 2 with "tra_pacmon", and drops the named dropped-item objects back to y 0.
				cSystem.AudioMgr.Stop( m_SoundResult[34] );
				m_SoundResult[34] = -1;
				m_PACMANChangePlayer = -1;
				for( int i = 0 ; i < m_PlayerCount ; ++i )
				{
					cSystem.PrefMgr.GameData.PlayerInfo[ i ].SyncParam = m_PACMANChangePlayer;
				}

				m_IsTrainChange = true;

				cMaingameUI.eUIType[] memberState = { cMaingameUI.eUIType.MemberState1, cMaingameUI.eUIType.MemberState2, cMaingameUI.eUIType.MemberState3, cMaingameUI.eUIType.MemberState4 };
				for( int i = 0 ; i < m_PlayerCount ; i++ )
				{
					cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.EventChange = false;
					cPlayer player = cSystem.CharacterMgr.Player( i );
					player.pModel.Child( "PACMAN" ).SafeSetActivate( false );

					GameObject memberStateObject = pMaingameUI.go( memberState[ i ] );
					if( memberStateObject != null )
					{
						memberStateObject.transform.Find( "Avatar2" ).gameObject.SafeSetActivate( false );
					}
				}

				for( int i = m_PlayerCount ; i < cSystem.CharacterMgr.PlayerCount ; ++i )
				{
					cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.type = 2;

					cPlayer player = cSystem.CharacterMgr.Player( i );
					player.ChangeTrain( "tra_pacmon", true );
				}

				// 戻った時処理
				foreach( int itemKey in m_DroppedPresent.Keys )
				{
					// GameObject.Find only returns active objects, so inactive items keep their
					// height.
					GameObject itemModel2 = GameObject.Find( "PACMANITEM_" + itemKey );
					if( itemModel2 != null )
					{
						itemModel2.SetLocalPositionY( 0f );
					}
				}
			}

			// 痛キング化
			for( int i = m_PlayerCount ; i < cSystem.CharacterMgr.PlayerCount ; i++ )
			{
				cPlayer chrPlayer = cSystem.CharacterMgr.Player( i );
				if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.type == 2 )
				{
					if( chrPlayer.nowTrainModelName != cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.UseTrain )
					{
						chrPlayer.ChangeTrain( "tra_pacmon", true );
					}
				}
				else
				if( m_PACMANChangePlayer == 999 )
				{
					if( chrPlayer.nowTrainModelName == null ||
						chrPlayer.nowTrainModelName != "tra_pacmon_ijike_2"
						 )
					{
						chrPlayer.ChangeTrain( "tra_pacmon_ijike_2", false );
					}
				}
				else
				{
					if( chrPlayer.nowTrainModelName == null ||
						chrPlayer.nowTrainModelName != "tra_pacmon_ijike_1"
						 )
					{
						chrPlayer.ChangeTrain( "tra_pacmon_ijike_1", false );
					}
				}
			}

			//--ワープ先の決定
			for( int i = 0 ; i < cSystem.CharacterMgr.PlayerCount ; i++ )
			{
				// Every character gets a warp target each turn: human seats call
				// GetRandomWarp(false) and the rest call GetRandomWarp(true).
				if( i < m_PlayerCount )
				{
					m_WarpSet[i] = GetRandomWarp( false );
				}
				else
				{
					m_WarpSet[i] = GetRandomWarp( true );
				}
			}

			if( EventPACMAN == true )
			{
				int playerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
				// The NPC 3027 warp decision runs only for a non-local operator. In multi mode it
				// also needs isMultiSender or m_OutOfConnection.
				if( cSystem.CharacterMgr.IsMyOperate == false )
				{
					if( cSystem.MultiPlayMgr.IsMultiMode == false
						|| isMultiSender == true
						|| m_OutOfConnection == true
						)
					{
						if( cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.NPC() != null &&
							EventPACMAN == true &&
							cSystem.PrefMgr.GameData.PlayerInfo[playerIndex].Status.NPCId == 3027
							)
						{
							// prop is 0 to 99 and the card is used when prop is below
							// card_use_rate; with a rate of 40, a roll of 25 warps. prop is forced
							// to 100 if any human is under 6 away, and to 9999 for type 3. In
							// those cases only a rate above 100, or above 9999, still warps.
							int prop = UnityEngine.Random.Range( 0, 100 );
							int usegrade = cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.NPC().card_use_rate;
							int[] npcNowStation = new int[m_PlayerCount];
							for( int i = 0 ; i < m_PlayerCount ; ++i )
							{
								npcNowStation[i] = cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.NowStation;
							}
							int[] destLength = Get目的地距離( cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.NowStation, npcNowStation );
							for( int i = 0 ; i < m_PlayerCount ; ++i )
							{
								if(destLength[i] < 6)
								{
									prop = 100;
									break;
								}
							}
							if( cSystem.PrefMgr.GameData.PlayerInfo[playerIndex].Status.type == 3 )
							{
								prop = 9999;
							}

							if( prop < usegrade )
							{
								// Range excludes its upper bound, so this picks one of the human
								// seats. The warp goes only through when CheckExcludeRoutes
								// accepts that station's routes. The target is
								// GetMapMoveStation(station, 1, -1) offset by
								// MAP_STATION_START_INDEX_MAX.
								int randomPlayerIndex = UnityEngine.Random.Range( 0, m_PlayerCount );
								int randomPlayerStation = cSystem.PrefMgr.GameData.PlayerInfo[ randomPlayerIndex ].Status.NowStation;
								Dictionary<int, cServerConnectManager.cStationData> stationDic = cSystem.DatabaseMgr.GetStationDic();
								cServerConnectManager.cStationData sData = cSystem.DatabaseMgr.GetStationInfo( randomPlayerStation );
								bool allOkFlag = true;
								allOkFlag = CheckExcludeRoutes(sData.Routes_ids());
								if( allOkFlag == true )
								{
									int warpStationBefore = GetMapMoveStation( randomPlayerStation , 1, -1 );
									m_WarpSet[ playerIndex ] = warpStationBefore + MAP_STATION_START_INDEX_MAX;
								}
							}
						}
					}
				}
			}

			// Slot 34 is stopped whenever m_PACMANChangePlayer is negative. On an extra
			// character's turn the looping "se_pacman_move" is then started again. While the value
			// is 0 or more, the current sound keeps playing.
			if( cSystem.CharacterMgr.OperatePlayerIndex < m_PlayerCount )
			{
				if( m_PACMANChangePlayer < 0 )
				{
					cSystem.AudioMgr.Stop( m_SoundResult[34] );
					m_SoundResult[34] = -1;
				}
			}
			else
			{
				if( m_PACMANChangePlayer < 0 )
				{
					cSystem.AudioMgr.Stop( m_SoundResult[34] );
					m_SoundResult[34] = -1;
					PlayGameMainSe( "scene/s_m_init", "se_pacman_move", true, 34 );
				}
			}
		}
		else
		{
			// Outside PACMAN the slot is always stopped, so that sound never carries into other
			// modes.
			cSystem.AudioMgr.Stop( m_SoundResult[34] );
			m_SoundResult[34] = -1;
		}

		if(EventTagmatch == true){

			pMaingameUI.UpdateEvTagmatchCoinDisp();

		}

		if( EventOneFestival == true )
		{
			for( int i = 0 ; i < m_PlayerCount ; i++ )
			{
				SetEventPointRate( i );
			}
		}

		// The skill and support dice modifiers and the operator's skill counters are cleared for
		// the new turn.
		m_SkillAddDeme = 0;
		m_SkillDeme = 0;
		m_SupportDeme = 0;
		cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Skill_ScoreTimes = 0;
		cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Skill_DemeTimes = 0;

		// The 60-second turn limit is switched on only when the option is enabled, this client is
		// operating and rely is off. In every other case it is switched off.
		if( enblTurn時間制限 == true )
		{
			if( cSystem.CharacterMgr.IsMyOperate == true && m_RelyFlag == false )
			{
				SetTurnTimeLimitActive( true, 60f );
				m_bTimeLimitStop = true;
			}
			else
			{
				SetTurnTimeLimitActive( false, 60f );
			}
		}
		else
		{
			SetTurnTimeLimitActive( false, 60f );
		}

		// Seat 0 starting a turn marks a new round, so the round counter and round-wide work
		// happen only here.
		if( cSystem.CharacterMgr.OperatePlayerIndex == 0 )
		{
			// 順位アッピール
			if( m_TurnCount > 0 )
			{
				// ポイント順に順位スタンプを設定
				Dictionary<int, cPreferenceManager.cGameDataInfo.cPlayerInfo> playerRankList = new Dictionary<int, cPreferenceManager.cGameDataInfo.cPlayerInfo>();
				for( int i = 0; i < m_PlayerCount; i++)
				{
					playerRankList.Add( i, cSystem.PrefMgr.GameData.PlayerInfo[i] );
				}
				List<KeyValuePair<int, cPreferenceManager.cGameDataInfo.cPlayerInfo>> playerRankList2 = new List<KeyValuePair<int, cPreferenceManager.cGameDataInfo.cPlayerInfo>>(playerRankList);
				// The sort is by Point ascending and then reversed, which puts the highest score
				// first. The position in that order, i2, is added to TurnEndFirst to pick the
				// rank stamp, so the stamp enum values for each rank must be consecutive.
				playerRankList2.Sort( 
					delegate (
						KeyValuePair<int, cPreferenceManager.cGameDataInfo.cPlayerInfo> a, 
						KeyValuePair<int, cPreferenceManager.cGameDataInfo.cPlayerInfo> b) 
					{
						return a.Value.Status.Point - b.Value.Status.Point ;
					});
				playerRankList2.Reverse();

				// With points 300, 500 and 100, the player with 500 gets TurnEndFirst plus 0 and
				// the player with 100 gets plus 2. List.Sort is not stable, so the order of tied
				// players is not fixed.
				int i2 = 0;
				foreach(KeyValuePair<int,cPreferenceManager.cGameDataInfo.cPlayerInfo> pair in playerRankList2)
				{
					SetNpcStamp( pair.Key, (eStampUsageType)(( int )eStampUsageType.TurnEndFirst + i2++) );
				}
			}

			m_TurnCount++;

			pMaingameUI.UpdateLimitTurnDisp( m_TurnCount, cSystem.PrefMgr.GameData.QuestInfo.LimitTurn );

			if(EventPACMAN == true)
			{
				// On every fifth round (5, 10, …) PACMAN is placed, under the same sender
				// condition as the NPC warp.
				if( m_TurnCount % 5 == 0 )
				{
					if( cSystem.MultiPlayMgr.IsMultiMode == false
						|| isMultiSender == true
						|| m_OutOfConnection == true
						)
					{
						SetPACMAN();
					}
				}
			}

			// These tutorial steps move on only on the local player's turn in round 2 or round 3.
			if( m_TutorialController && IsPlayingTutorial() == true )
			{
				if( m_TutorialController.GetActiveStateName() == "TutorialPopup2-13start" && m_TurnCount == 2 && cSystem.CharacterMgr.IsMyOperate == true )
				{
					m_TutorialController.TransitionNext( "SWITCH_1" );
				}

				if( m_TutorialController.GetActiveStateName() == "TutorialPopup2-16" && m_TurnCount == 3 && cSystem.CharacterMgr.IsMyOperate == true )
				{
					m_TutorialController.TransitionNext( "SWITCH_1" );
				}
			}
		}

		//--道路使用不可演出
		string[] removeKey = new string[m_RoadClosedStatus.Count];
		int removeNum = 0;
		List<string> roadKeyList = new List<string>( m_RoadClosedStatus.Keys );
		foreach( string roadKey in roadKeyList)
		{
			m_RoadClosedStatus[roadKey]--;
			if( m_RoadClosedStatus[roadKey] <= 0 )
			{
				removeKey[removeNum] = roadKey;
				removeNum++;
				SetRoadClosedEffect( roadKey, false );
			}
		}
		for( int i = 0 ; i < removeNum ; i++ )
		{
			m_RoadClosedStatus.Remove( removeKey[i] );
		}

		//--カメラ連動
		m_ConsolidatedCheck = false;

		// This runs on every turn of round 1, recording each player's start station at the front
		// of their route history.
		if( m_TurnCount == 1 )
		{
			CheckRouteComplete( cSystem.CharacterMgr.OperatePlayerIndex, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation );
			cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.RouteHistoryViaStation.Insert(0, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation );
		}

		// スキル利用までのターン数を消化。
		// スキル時間停止効果はNPCなのでここで問題なし
		if( cSystem.CharacterMgr.IsMyOperate == true )
		{
			// Skill standby counts go down only on the local player's turns and stop at 0.
			for (int i = 0; i < m_SkillStandbyTurn.Length; ++i)
			{
				if (m_SkillStandbyTurn[i] > 0)
				{
					m_SkillStandbyTurn[i]--;
				}
			}
		}

		//--移動前の駅を設定。
		cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;

		// The back-track history starts each turn with one entry: the start station and its
		// mileage.
		m_BackStationCount = 0;
		m_BackStation[m_BackStationCount] = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation;
		m_BackMileage[m_BackStationCount] = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage;
		m_BackStationCount++;

		// The rank comes from integer percent of the turn limit. With LimitTurn 20, turn 5 gives
		// 25 (rank 1), turn 6 gives 30 (rank 2), turn 15 gives 75 (rank 2) and turn 16 gives 80
		// (rank 3). A LimitTurn of 0 throws DivideByZeroException.
		if( m_TurnCount * 100 / cSystem.PrefMgr.GameData.QuestInfo.LimitTurn <= 25 )
		{
			m_StationEventRank = 1;
		}
		else
		if( m_TurnCount * 100 / cSystem.PrefMgr.GameData.QuestInfo.LimitTurn <= 75 )
		{
			m_StationEventRank = 2;
		}
		else
		{
			m_StationEventRank = 3;
		}

		m_TurnStartStation = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation;

		if( m_RouteViewEnable == true )
		{
			OnClickRouteViewButton( true );
		}
		SetRankingIcon();

		#region 現在自キャラ表示切り替え
		// Only the operating player's marker is shown; cases stop at 3, so a fifth seat would get
		// no icon.
		for( int i = 0 ; i < m_PlayerCount ; ++i )
		{
			GameObject uiIcon = null;

			switch( i )
			{
				case 0:    uiIcon = pMaingameUI.go( cMaingameUI.eUIType.Icon_Operate1 );    break;
				case 1:    uiIcon = pMaingameUI.go( cMaingameUI.eUIType.Icon_Operate2 );    break;
				case 2:    uiIcon = pMaingameUI.go( cMaingameUI.eUIType.Icon_Operate3 );    break;
				case 3:    uiIcon = pMaingameUI.go( cMaingameUI.eUIType.Icon_Operate4 );    break;
			}

			if( uiIcon != null )
			{
				uiIcon.SafeSetActivate( ( i == cSystem.CharacterMgr.OperatePlayerIndex ) );
			}
		}
		#endregion


		SetErrorLogTurn();
		UpdateToDestinationMapLength();
		m_setToDestination_preStation = 0;

		// 最終表示チェック (目的地すべて回った場合)
		// ★クエストの目的地にマークが表示されます演出
		if( cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag == false &&
			EventEscape == false && EventPACMAN == false && EventTagmatch == false && isCoinAtack == false && m_StationEventRank == 3 &&
			cSystem.PrefMgr.GameData.QuestInfo.Rule != 1
			)
		{
			SetErrorLog( "★最終表示", false );

			int finalDest = cSystem.PrefMgr.GameData.QuestInfo.Destination[ cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1 ];
			if( m_StationInfo.ContainsKey( finalDest ) )
			{
				Transform focus = m_StationInfo[ finalDest ].Normal;
				if( focus == null )		focus = m_StationInfo[ finalDest ].SuperExpress;

				// 最終目的地にカメラを向ける
				if( focus != null )
					cSystem.CameraMgr.SetTarget( focus, 0.5f, new Vector3( 0f, 0f, 0f ) );
			}

			cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag = true;
			TransitionFSM( "SWITCH_1" );

			for( int i = 0 ; i < cSystem.CharacterMgr.PlayerCount ; i++ )
			{
				if( i == cSystem.CharacterMgr.pMyIndex )		continue;

				cPreferenceManager.cGameDataInfo.cPlayerInfo status = cSystem.PrefMgr.GameData.PlayerInfo[ i ];

				// NPCのスキル未使用時、目的地を設定
				if( ( cSystem.CharacterMgr.PlayerType( i ) == cPlayer.eCharaType.Com &&
						status.Status.NPC().think_level >= 3 ) &&
						cSystem.CharacterMgr.Player( i ).pUseTrainCard == null )
				{
					cSystem.CharacterMgr.Player( i ).pTargetDestination = 0;
				}
			}
			SetToDestinationMap( true );
			SetErrorLog( "最終表示End", false );

			PlayVoiceSe( cSceneMaingame.eVoiceType.Voice_1500, 0 );
			return;
		}

		SetErrorLog( "OnInitTurnEnd", false );

		// Coin attack reads per-round odds from the mission option, dropping its first value. If
		// SplitStation gives [a, 10, 20, 50], round 2 uses 20, and round 5 reuses the last value,
		// 50.
		int leastTurn = 3;
		int probability = 0;
		if(isCoinAtack == true)
		{
			leastTurn = 1;
			cServerConnectManager.cChallengeMissionData info = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum );
			int[] missionDataSplitTurn = SplitStation( info.mission_rule_option );
			int[] turnStation = new int[ missionDataSplitTurn.Length - 1 ];
			for( int i = 0; i < turnStation.Length; i++ )
			{
				turnStation[i] = missionDataSplitTurn[ i + 1 ];
			}
			if(turnStation.Length > m_TurnCount - 1)
			{
				probability = turnStation[m_TurnCount - 1];
			}
			else if(turnStation.Length > 0)
			{
				probability = turnStation[turnStation.Length - 1];
			}
		}
		else if(EventTagmatch == true)
		{
			// If the turn setting fails to parse, TryParse stores 0. Odds are indexed from
			// leastTurn: with 3 and [10, 30], round 3 uses 10 and rounds 4 onward use 30.
			int.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_TAG_RUSH_TURN").value, out leastTurn);
			int[] probabilityList = SplitStation( cSystem.DatabaseMgr.GetMstCommons("EVENT_TAG_RUSH_PROBABILITY").value );
			if( probabilityList.Length > m_TurnCount - leastTurn && m_TurnCount - leastTurn >= 0 )
			{
				probability = probabilityList[m_TurnCount - leastTurn];
			}
			else if(probabilityList.Length > 0)
			{
				probability = probabilityList[probabilityList.Length - 1];
			}
		}
		if( isCoinAtack == true || EventTagmatch == true)
		{
			// The rush roll happens only on seat 0's turn once leastTurn is reached. On success,
			// every human without a train card has its target cleared before "SWITCH_7".
			if( cSystem.CharacterMgr.OperatePlayerIndex == 0 && m_TurnCount >= leastTurn && GetRandomTable( 100, true ) < ( probability ) )
			{

				TransitionFSM( "SWITCH_7" );
				for( int i = 0 ; i < m_PlayerCount; i++ )
				{
					if(cSystem.CharacterMgr.Player( i ).pUseTrainCard == null )
					{
						cSystem.CharacterMgr.Player( i ).pTargetDestination = 0;
					}
				}
			}
			else
			{
				TransitionFSM( "TRANSITION" );
			}
		}
		else
		{
			TransitionFSM( "TRANSITION" );
		}
	}

	/// <summary>
	/// スキル終了のキックがバトン止まるため
	/// </summary>
	private void OnSkillEnd()
	{
		// Moves the state machine on after a skill finishes.
		TransitionFSM( "TRANSITION" );
	}
}
