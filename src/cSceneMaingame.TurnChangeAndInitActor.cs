/*
 * Runs the main game scene's turn hand-off in two steps. When a turn ends, OnTurnChangeEffect
 * resets per-turn state for the player who just moved, raises achievement popups and checks for
 * game end or event-mission clear, which diverts the state machine to SWITCH_1 or SWITCH_2.
 * Otherwise it either sends a turn-end RPC through Photon and sets m_Action to Action_SyncTurnEnd,
 * or requests the TRANSITION state directly. OnInitActor then prepares the player whose turn
 * begins: it aligns a merged train with its partner and loads a computer's deck on turn 1. It also
 * picks a target destination according to the active event mode and the NPC's think settings,
 * computes the transfer route, restores the turn UI and hands control to Action_InitActor. Both
 * methods read and write the shared records in cSystem.PrefMgr.GameData.PlayerInfo, indexed by
 * cSystem.CharacterMgr.OperatePlayerIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

using Library.DesignPattern;

using static cServerConnectManager;  // サーバー通信用ネームスペース

using ExitGames.Client.Photon;

/// <summary>
/// メインゲームシーンのコンポーネント
/// </summary>
public partial class cSceneMaingame : cScene
{
	/// ターンが変わったときのイベント
	/// TARGETSTATION以外に移行
	void OnTurnChangeEffect()
	{
		//=== イベント移行で停止する場合
		if(EventMission){
			// The clear image is hidden first, so one from an earlier check does not stay on
			// screen when this check finds no clear.
			GameObject goClear = pMaingameUI.go( cMaingameUI.eUIType.EventMissionClear );
			goClear.SafeSetActivate( false );
			// A negative result means no clear. A non-negative value picks the image: for example
			// 2 loads asset "ev_clear_2" from bundle "maingame/ev_clear_img".
			int nMsgClearType = CheckEventMissionClear();
			if(nMsgClearType >= 0){
				TransitionFSM( "SWITCH_2" );	//スキップ非同期と兼用なので、シーン移行予約中であることに留意

					string img_path = "maingame/ev_clear_img";
			    	string img_name = "ev_clear_" + nMsgClearType;
					goClear.SafeSetActivate( true );
			    	var op = goClear.GetComponent<cGraphicAutoBind>();
			    	// The existing binder is reused only when it already points at the same bundle
			    	// and asset; otherwise a new binder is created on the same object.
			    	if( op == null || op.AssetBundleName != img_path || op.AssetName != img_name)
			    	{
			    		op = cGraphicAutoBind.Create( goClear, img_path, img_name );
			    	}
			    	// The size is applied in the load callback because the graphic only has its
			    	// final sprite once loading finishes.
			    	op.OnLoadFinished = () =>{
			    		var img = goClear.GetComponent<Graphic>();
			    		if (img != null){
			    			img.SetNativeSize();
			    		}
			    	};
				return;	//他のチェックも包含されているため	
			}
			
		}

		//=== ターン終了時のイベント
		ConnectPresentGet( );

		// OperatePlayerIndex still refers to the player whose turn just ended, so the score and
		// dice multipliers are cleared on that player's status.
		cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.Skill_ScoreTimes = 0;//ターン終了時にスコア倍率をリセット
		cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.Skill_DemeTimes = 0;//デメ
		// ターンが移ったら走行距離表示を更新
		if (cSystem.CharacterMgr.IsMyOperate) pMaingameUI.UpdateKmDisp( CalcKm( cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.Mileage ) );

		//時間制限表示OFF
		SetTurnTimeLimitActive( false , 60f );

		//ターン終了時のカードブロックの解除終了
		DecrementEventEffect_CardBlock();

		// These nine candidate lists hold card movement options computed during the turn. Clearing
		// them here means the next player's options start empty instead of carrying over this
		// player's entries.
		m_AvailableCardMoveUp.Clear();
		m_AvailableCardMoveDown.Clear();
		m_AvailableCardMoveLeft.Clear();
		m_AvailableCardMoveRight.Clear();
		m_AvailableCardMoveUpLock.Clear();
		m_AvailableCardMoveDownLock.Clear();
		m_AvailableCardMoveLeftLock.Clear();
		m_AvailableCardMoveRightLock.Clear();
		m_AvailableCardMoveList.Clear();

		SetRanking();	//プレイヤーのターンが終わるたびに順位を設定
		// The icons are refreshed after SetRanking so that they show the order it has just
		// computed.
		SetRankingIcon();

		//実績解除のため
		if( cSystem.CharacterMgr.IsMyOperate && !cSystem.MultiPlayMgr.IsMultiMode && !cSystem.MultiPlayMgr.IsMultiSolo &&  !VELDANIA.isEverybody)
		{
			// Popups are raised only for the local operator outside multiplayer, multi-solo and
			// the everybody mode.
			CheckSubmission();
			//	クエストメッセージ表示
			var cy = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel , cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum) ;
			if ( cy != null ) 
			{
				// The three sub-mission condition types and their messages are paired by index 0
				// to 2.
				int[] Conditions = {cy.sub_clear_condition_type_1 , cy.sub_clear_condition_type_2  , cy.sub_clear_condition_type_3 };
				string[] Message = {cy.sub_clear_condition_message_1 , cy.sub_clear_condition_message_2  , cy.sub_clear_condition_message_3 };
				// m_AchieveCheck uses slot 0 for the main mission and slots 1 to 3 for
				// sub-missions, hence the i+1 offset, while m_SubmissionClear is indexed 0 to 2.
				// Setting the slot to 1 stops the same popup from being raised on later turns.
				for(int i =0;i<3;i++)
				{
					//条件タイプ2と11は対象外
					if(m_AchieveCheck[i+1] == 0 && m_SubmissionClear[i] == 1 && Conditions[i] != 2 && Conditions[i] != 11 )
					{
						SetAchieveMission("サブミッション\n" + Message[i] );
						m_AchieveCheck[i+1] = 1;
					}
				}
			}

			//メインミッションのクリアチェック
			if( CheckGameEnd( true ) && m_AchieveCheck[0] == 0)
			{
				SetAchieveMission("ミッション\nクリア条件達成！" );
				m_AchieveCheck[0] = 1;
			}
		}

		// On game end the state machine moves to SWITCH_1 and the method returns, skipping the
		// consolidation fix-up, the RPC and RemoveStopIndicators.
		if( CheckGameEnd() ){
			//ターン終了の実績解除ポップアップ

			if( !cSystem.MultiPlayMgr.IsMultiMode && !cSystem.MultiPlayMgr.IsMultiSolo )
			{
				CheckSubmission();
			}
			TransitionFSM( "SWITCH_1" );
			return;
		}
    	else{
			// The background is hidden while the turn changes; OnInitActor activates it again when
			// the next actor is set up.
			GameObject backGround = pMaingameUI.go( cMaingameUI.eUIType.BackGround);
			if ( backGround != null ) backGround.SafeSetActivate( false );
		}
		// GetNextLine values above 100 are looked up as station ids. When that station differs
		// from PrevStation, StopTurn records the current turn count for the player who just moved.
		int NowLine = GetNextLine( cSystem.CharacterMgr.OperatePlayer().pMapPos );
		if( NowLine > 100 ){
			cStationData stationData = cSystem.DatabaseMgr.GetStationInfo( NowLine );
			if( stationData != null )
			{
				if( cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.PrevStation != stationData.id )
				{
					cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.StopTurn = m_TurnCount;
				}
			}
		}
		
		//コンソリさせているユーザーの位置を合流させているユーザーに合わせる（再接続時のズレを修正）
		for( int i=0 ; i<cSystem.CharacterMgr.PlayerCount ; i++ )
		{
			// The operating player is the reference position, so only the other players whose
			// Consolidated value points at it are moved.
			if( i == cSystem.CharacterMgr.OperatePlayerIndex ){continue;}
			if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.Consolidated == cSystem.CharacterMgr.OperatePlayerIndex )
			{
				cSystem.CharacterMgr.Player( i ).ChangeTrainPos( cSystem.CharacterMgr.OperatePlayer().pMapPos );
				// Merged players take the operating player's facing (now_view) as well as its map
				// position, so both trains are drawn in the same place and orientation.
				SetTrainAngle( i , (int)( cSystem.CharacterMgr.Player( cSystem.CharacterMgr.OperatePlayerIndex ).now_view ) , true );
				
				//駅と路線も合流先に合わせる
				cPreferenceManager.cGameDataInfo.cStatusInfo conStatus = cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status;
				cPreferenceManager.cGameDataInfo.cStatusInfo mainStatus = cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status;
				conStatus.NowStation = mainStatus.NowStation;
				conStatus.NowRoute = mainStatus.NowRoute;
			}
		}

		// The four event icons are hidden at every turn change; an icon that is missing from the
		// UI is skipped.
		cMaingameUI.eUIType[] Icon_event_all = { cMaingameUI.eUIType.Icon_event1 , cMaingameUI.eUIType.Icon_event2 , cMaingameUI.eUIType.Icon_event3 , cMaingameUI.eUIType.Icon_event4 };

		for (int i = 0 ; i <Icon_event_all.Length ; i++ ){
			GameObject Icon_event = 	pMaingameUI.go( Icon_event_all[i] );
			if ( Icon_event != null ) Icon_event.SafeSetActivate(false);
		}

		//ターンごとにステータスのアイコンを切り替え
		setStatusIcon();


		GameObject Text_Player = 	pMaingameUI.go( cMaingameUI.eUIType.Text_OperationPlayer );
		if ( Text_Player != null ) Text_Player.SafeSetActivate(false);

		GameObject Text_Turn = 	pMaingameUI.go( cMaingameUI.eUIType.CurrentTurn );
		if ( Text_Turn != null ) Text_Turn.SafeSetActivate(false);

		// m_EventCheck is reset here so that it starts false for the next turn.
		m_EventCheck = false;

		// マルチのときはPhoton経由でターンを送り合う
		// このメソッドはc_CHARA_CONTROLLERから呼ばれているのでここでTransitionFSM("TRANSITION")したら遷移がおかしくなるので
		// openningの時と同様の実態待ちで解決する
		if( m_IsUsePhoton )
		{
			SetErrorLog("RPC_GameTurnEnd Send",false);
			// The RPC payload is the local client's own index (m_myIndex), not the index of the
			// player whose turn ended.
			object[] param = new object[]{ cSystem.CharacterMgr.m_myIndex };
			m_PhotonView.RPC( "RPC_GameTurnEnd", PhotonTargets.All, param );
			// Action_SyncTurnEnd then runs each frame until the turn-end sync completes, in place
			// of the direct transition in the else branch.
			m_Action = Action_SyncTurnEnd;
		}else{
			TransitionFSM( "TRANSITION" );
		}

		// Stop indicators are removed in both branches, after the state change has been requested.
		RemoveStopIndicators();
	}
	/// ターンの引き継ぎ、開始時の状態をセットする
	void OnInitActor()
	{
		SetErrorLog("OnInitActor",false);
		Debug.Log("アクター初期化　OnInitActor");
		// The COM hand-off wait counter is reset at the start of every actor's turn.
		m_MultiComCatchWaiting = 0;//マルチモードの時、COMの保護に使っているAvatarIndexによる処理待ち

		int now_turn = cSystem.CharacterMgr.OperatePlayerIndex;//操作中のプレイヤー

		// Status is the whole player record, so its status block is reached as Status.Status.
		cPreferenceManager.cGameDataInfo.cPlayerInfo Status = cSystem.PrefMgr.GameData.PlayerInfo[now_turn];
		cPlayer now_Chara = cSystem.CharacterMgr.Player(now_turn);

		//強制的に乗車方向を車両の方向に合わせる
		now_Chara.SetTrainAngleY((int)now_Chara.now_view);
		//コンソリ状態の時は合体してる人と位置合わせる
		m_DeckWarpFlag = false;
		// A Consolidated value of 0 or more is the index of the partner train. The current player
		// takes that partner's map position and facing.
		if( Status.Status.Consolidated >= 0 )
		{
			cPlayer c = cSystem.CharacterMgr.Player( Status.Status.Consolidated );
			now_Chara.ChangeTrainPos( c.pMapPos );
			SetTrainAngle( cSystem.CharacterMgr.OperatePlayerIndex , (int)(c.now_view) , true );
		}
		
		//プレイヤーのアバター更新
	
		SetErrorLog("5",false);
		cSystem.CharacterMgr.ResetAvatar( now_turn );

		// The passenger count passed on is the sum over all entries of PassengerCount.
		if(EventPassenger) cSystem.CharacterMgr.SetPassengerCount( now_turn, Status.Status.PassengerCount.Sum(), m_PassengerSprites );	//乗客数更新

		SetErrorLog("6",false);
		//== COMのカードセット
		if( m_TurnCount == 1 && cSystem.CharacterMgr.PlayerType( now_turn ) == cPlayer.eCharaType.Com ){

            // A server version of 1.1.8 or later enables the deck lookup for COMs linked to a
            // user. Older servers load the NPC deck table in every case.
            if (cVersionCheck.CheckVersionTarget("1.1.8", cSystem.m_serverVersion) >= 0)
            {
                // A positive origin_user_id ties this COM to a connected player. Its deck comes
                // from that Photon player's custom properties.
                if (Status.Status.origin_user_id > 0)
                {
					SetErrorLog("7",false);
					//近くのプレイヤーが操作するCOMの場合
					for(int j = 0 ; j < cSystem.MultiPlayMgr.m_pListPlayer.Count ; j++ )
					{
						cMultiPlayManager.cMultiPlayer p = cSystem.MultiPlayMgr.m_pListPlayer[j];
						// Players are matched by the integer stored under the "ID" custom
						// property; entries with no Photon player are skipped.
						if( p.Player != null && (int)p.Player.CustomProperties["ID"] == Status.Status.origin_user_id )
						{
							string Deck = string.Empty; 
							// A select_deck value of 0, 1 or 2 reads Deck1, Deck2 or Deck3. Any
							// other value leaves the string empty, which takes the branch that
							// zeroes every card slot.
							if(Status.Status.select_deck == 0 ) { Deck = (string)p.Player.CustomProperties["Deck1"]; }; 
							if(Status.Status.select_deck == 1 ) { Deck = (string)p.Player.CustomProperties["Deck2"]; }; 
							if(Status.Status.select_deck == 2 ) { Deck = (string)p.Player.CustomProperties["Deck3"]; }; 
							if( Deck.Length > 0 )
							{
								// The deck string is split into card ids, and those ids are copied
								// only when there are at most five. For example, three ids fill
								// slots 0 to 2 while slots 3 and 4 keep their earlier values; more
								// than five ids leave TrainCard unchanged.
								int[] Ids = SplitStation( Deck );
								if( Ids.Length <= 5 )
								{
									for(int k = 0 ; k < Ids.Length ; k++ )
									{
										cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[k] = Ids[k];
									}
								}
							//デッキが無い場合はカードを空にする
							}else{
								for(int k = 0 ; k < cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard.Length ; k++ )
								{
									cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[k] = 0;
								}
							}
							// The loop stops at the first matching player. If no player matches,
							// the COM's TrainCard is left as it was.
							break;
						}
					}
				}
				else
				{
					//通常通りデッキ設定
					Debug.Log("COMのデッキのカードを設定");
					// The deck is looked up by the npc_deck_id of the COM's NPC record, and its
					// five card ids fill slots 0 to 4.
					cNpcUserDeckData Deck = cSystem.DatabaseMgr.GetNPCDeckInfo( cSystem.PrefMgr.GameData.PlayerInfo[now_turn].Status.NPC().npc_deck_id );
					if (Deck != null)
					{
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[0] = Deck.card_id_1;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[1] = Deck.card_id_2;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[2] = Deck.card_id_3;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[3] = Deck.card_id_4;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[4] = Deck.card_id_5;
					}
					else
					{
						// A "★" is appended to the error log to mark that no NPC deck was found,
						// and the five slots are set to 0.
						m_ErrorLog += "★";
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[0] = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[1] = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[2] = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[3] = 0;
						cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[4] = 0;
					}
				}
			}
            else
            {
                //通常通りデッキ設定
                Debug.Log("COMのデッキのカードを設定");
                // As in the branch above, a missing deck leaves the computer with no cards.
                cNpcUserDeckData Deck = cSystem.DatabaseMgr.GetNPCDeckInfo(cSystem.PrefMgr.GameData.PlayerInfo[now_turn].Status.NPC().npc_deck_id);
                if (Deck != null)
                {
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[0] = Deck.card_id_1;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[1] = Deck.card_id_2;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[2] = Deck.card_id_3;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[3] = Deck.card_id_4;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[4] = Deck.card_id_5;
                }
                else
                {
                    m_ErrorLog += "★";
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[0] = 0;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[1] = 0;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[2] = 0;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[3] = 0;
                    cSystem.PrefMgr.GameData.PlayerInfo[now_turn].TrainCard[4] = 0;
                }
            }
        }
		//プレイヤーのターンで決まったバイブパターンを再生

		if( cSystem.CharacterMgr.PlayerType( now_turn ) == cPlayer.eCharaType.Player )
		{
			// Only human-type players get the turn vibration, and it is played on the first
			// controller.
			cSingleton<cVibrationManager>.Instance.PlayVibration( cVibrationManager.eVibrationEffect.PlayerTurn , cControllerInputManager.eControllerID.Controller1);
		}

		SetErrorLog("1",false);
		//== NPCの目的地をセット
		cPreferenceManager.cGameDataInfo.cQuestStartInfo QuestInfo = cSystem.PrefMgr.GameData.QuestInfo;
		int[] Destination = QuestInfo.Destination;
		// m_TransferNodeP is cleared before Get目的地距離 recomputes distances from the current station
		// to the quest destinations.
		m_TransferNodeP.Clear();
		int Consolidated = cSystem.PrefMgr.GameData.PlayerInfo[ now_turn ].Status.Consolidated;

		// A merged player measures distances from its partner's station, because it travels with
		// that train.
		if( Consolidated >= 0 ){
			Get目的地距離( cSystem.PrefMgr.GameData.PlayerInfo[Consolidated].Status.NowStation, Destination, true);
		}else{
			Get目的地距離( cSystem.PrefMgr.GameData.PlayerInfo[now_turn].Status.NowStation , Destination, true);
		}

		SetErrorLog("2",false);
		//カメラ、コントローラー
		cSystem.CameraMgr.SetTarget( now_Chara.TrainCenterTransform , 1.0f );

		//===================
		// 目的地決定
		//===================

		GameObject obj = pMaingameUI.go( cMaingameUI.eUIType.BackGroundTouch );
		if ( obj != null ) obj.SafeSetActivate( true );
		// Entries in cy line up by index with StopDestination, which marks destinations this
		// player has already reached.
		int[] cy = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;	//目的地のリスト
		//自分で目的地が決められる場面はNPCカード情報もしくは自分のボードである必要がある
		if( Status.Status.NPC() != null || ( cSystem.CharacterMgr.IsMyOperate && m_RelyFlag ))
		{
			//特殊イベントで目的地固定
			if( EventEscape )
			{ 
				//脱出ゲーム▶移動するための目的地
				if( now_turn != 0 ){
					// In the escape event every actor except index 0 heads for player 0's current
					// station. Actor 0 picks among the quest destinations.
					now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.PlayerInfo[0].Status.NowStation;
				}else{
					// A new pick is needed when there is no target yet (0) or the current target
					// is marked reached in StopDestination.
					bool isSolo = false;
					if(now_Chara.pTargetDestination == 0){isSolo = true;}
					else{
						int cz = Array.IndexOf(cy , now_Chara.pTargetDestination );
						if( cz >= 0 ){
							isSolo = Status.Status.StopDestination[ cz ] == true;
						}
					}
					if( isSolo ){
						// For each unreached destination, pTargetDestination is set to it and two
						// [index, distance] pairs are added to cx. One uses the
						// SetTransferStation2 result and one the card-use shortest distance plus
						// 1.
						List<int[]> cx = new List<int[]>();
						for(int i = 0 ; i < cy.Length ; i++ )
						{
							if(Status.Status.StopDestination[i])continue;

							now_Chara.pTargetDestination = cy[i];
							
							cx.Add(new int[]{i,SetTransferStation2(now_Chara.pTargetDestination , -1 , 0 , true)});

							cx.Add(new int[]{i,Getカード使用最短距離(cy[i],now_turn)+1});
						}

						int wk_think = 0;
						// NPC ids 3004 to 3009 select a think mode. Any other id keeps mode 0, a
						// random pick.
						switch(cSystem.PrefMgr.GameData.PlayerInfo[now_turn].Status.NPCId)
						{
						case 3004:
						case 3007:
							wk_think=0;
							break;
						case 3005:
						case 3008:
							wk_think=UnityEngine.Random.Range(1 , 2);
							break;
						case 3006:
						case 3009:
							wk_think=UnityEngine.Random.Range(2 , 3);
							break;
						}
						switch(wk_think)
						{
						case 0:	//ランダム
							// Mode 0 picks any destination index in the range 0 to cy.Length-1,
							// reached or not.
							int x = UnityEngine.Random.Range(0,cy.Length);
							now_Chara.pTargetDestination = cy[x];
							break;
						case 1:	//自分だけ

							// Mode 1 draws up to three random destinations and stops at the first
							// that no player, including this one, already targets. After three
							// misses the last draw is kept.
							int y = 0;
							for(int i = 0 ; i < 3 ; i++ )
							{
								y = UnityEngine.Random.Range(0,cy.Length);
								bool z = false;
								for(int j = 0 ; j < cSystem.PrefMgr.GameData.PlayerInfo.Length ; j++ )
								{ 
									if(cSystem.CharacterMgr.Player(j).pTargetDestination == cy[y]){z=true;break;}
								}
								if(!z)break;
							}
							now_Chara.pTargetDestination = cy[y];
							break;
						case 2:	//遠くする
							if(cx.Count > 0){
								cx.Sort( ( a, b ) => { return b.Length - a.Length; } );
								now_Chara.pTargetDestination = cy[cx[0][0]];
							}
							break;
						case 3:	//近くする
							if(cx.Count > 0){
								// The list is sorted by distance, largest first, and the first
								// candidate that no other COM targets is taken. When a candidate
								// is within 2 and this player has Points, the check against other
								// COMs is skipped, so that candidate is accepted.
								cx.Sort( ( a, b ) => { return b[1] - a[1]; } );
								for(int i = 0 ; i < cx.Count ; i++ )
								{
									bool sameflag = false;
									for(int j = 0 ; j < cSystem.PrefMgr.GameData.PlayerInfo.Length ; j++ )
									{
										if(j == now_turn)continue;
										if(cSystem.CharacterMgr.Player(j).pType != cPlayer.eCharaType.Com)continue;
										if(cx[i][1] <= 2 && Status.Status.Point >0)continue ;//2駅以内で且つポイントがある場合は目的地を変更しない
										if(cSystem.CharacterMgr.Player(j).pTargetDestination == cy[cx[i][0]]){sameflag=true;break;}
									}
									if(!sameflag)
									{
										now_Chara.pTargetDestination = cy[cx[i][0]];
										break;
									}
								}

								// If every candidate was shared, the first entry of the sorted
								// list is used.
								if(now_Chara.pTargetDestination == 0)
								{
									SetErrorLog("★目的地セット一番遠い",false);
									now_Chara.pTargetDestination = cy[cx[0][0]];
								}
							}
							break;
						default:
							now_Chara.pTargetDestination = 0;
							break;
						}
						// Any branch that leaves the target at 0 falls back to the first quest
						// destination.
						if(now_Chara.pTargetDestination == 0)
						{
							SetErrorLog("★目的地をセット出来なかった",false);
							now_Chara.pTargetDestination = cy[0];
						}
					}
				}
			}else if( EventPassenger && Status.Status.PassengerCount.Sum() == 0 ){
				//乗客乗せる
				if(now_Chara.pTargetDestination == 0 || ( now_Chara.pUseTrainCard == null && !m_DroppedPresent.ContainsKey(now_Chara.pTargetDestination) ) ) SetTargetDestination();
			}else if( EventTagmatch ||isCoinAtack
			){
				// In tag match and coin attack a new target is chosen when there is none, or when
				// no train card is in use and the current target is not a dropped-present station.
				if(now_Chara.pTargetDestination == 0 || ( now_Chara.pUseTrainCard == null && !m_DroppedPresent.ContainsKey(now_Chara.pTargetDestination) ) ) SetTargetDestination();
			}else if( EventPACMAN ){
				// In the PACMAN event, NPC ids 3025 to 3028 give modes 0 to 3, and a status type
				// of 3 overrides the mode to 4. Indices below m_PlayerCount are human players and
				// get mode 5, which uses SetTargetDestination instead.
				int wk_think = 0;
				switch(cSystem.PrefMgr.GameData.PlayerInfo[now_turn].Status.NPCId)
				{
				case 3025:
					wk_think=0;
					break;
				case 3026:
					wk_think=1;
					break;
				case 3027:
					wk_think=2;
					break;
				case 3028:
					wk_think=3;
					break;
				}
				
				if(Status.Status.type == 3){
					wk_think=4;
				}
				//プレイヤーは考える必要がないので5にする
				if(now_turn < m_PlayerCount) wk_think =5; 
				
				
				List<int[]> cx = new List<int[]>();
				// Each human player has one chase station, which defaults to that player's current
				// station.
				int[] chaseStations = new int[m_PlayerCount];
				if(wk_think == 1){
					//復路を移動中なら最も近い乗降駅に戻る

					for(int i = 0 ; i < m_PlayerCount ; i++ )
					{
						// In mode 1, when the COM's own station lies on a human's current route,
						// that human's station is kept as the chase point.
						chaseStations[i] = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation;
						//確定している時
						bool complete_route = false;
						cStationData cStation = cSystem.DatabaseMgr.GetStationInfo(Status.Status.NowStation);
						if(cStation != null){
							int[] xw = cServerConnectManagerExt.Routes_ids( cStation );
							for(int j=0;j<xw.Length;j++)
							{
								if(xw[j] == cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowRoute)
								{
									complete_route = true;
									break;
								}
							}
						}
						if(complete_route){
							continue;
						}
						//移動方向を確定
						int d_num = 0;
						// Otherwise the human's facing, 0 to 3, picks one of four next-station
						// lists. The first id below MAINGAME_STATION_S_EXP is taken as the next
						// station.
						int dir = (int)cSystem.CharacterMgr.Player(i).now_view;
						cStationData Station = cSystem.DatabaseMgr.GetStationInfo( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation );
						if(Station != null)
						{
							string Routes = string.Empty;
							if( dir == 0 ){ Routes = Station.next_station_id1;}
							if( dir == 1 ){ Routes = Station.next_station_id2;}
							if( dir == 2 ){ Routes = Station.next_station_id3;}
							if( dir == 3 ){ Routes = Station.next_station_id4;}
							int[] ids= SplitStation( Routes );
							for(int j=0;j<ids.Length;j++)
							{
								if(ids[j] < MAINGAME_STATION_S_EXP)
								{
									d_num = ids[j];
									break;
								}
							}
						}
						//現在の移動方向から近い方メインストップ駅を選択
						cRouteData Route = cSystem.DatabaseMgr.GetRouteInfo( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowRoute );
						if(Route != null)
						{
							// If the next station comes earlier in the route's stop list than the
							// current one, the human is heading toward the route start, so the COM
							// chases start_station_id. Otherwise it chases stop_station_id.
							int[] day = cServerConnectManagerExt.Stop_station_ids( Route );
							if(Array.IndexOf( day , d_num ) < Array.IndexOf( day , Station.id ))
							{
								chaseStations[i] = Route.start_station_id;
							}else{
								chaseStations[i] = Route.stop_station_id;
							}
						}
					}
				}else{
					//全員の現在地を目的地候補にセット
					for(int i = 0 ; i < m_PlayerCount ; i++ )
					{
						chaseStations[i] = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation;
					}
				}
				

				// The distance from the COM's station to each chase station comes back in cz, in
				// the same order as chaseStations.
				int[] cz = Get目的地距離( Status.Status.NowStation , chaseStations, true );

				

				//目的地をセット
				now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.PlayerInfo[0].Status.NowStation;
				for(int i = 0 ; i < m_PlayerCount ; i++ )
				{
					// In mode 1 the first element of each pair is a station id. In the other modes
					// it is a player index into PlayerInfo.
					if(wk_think == 1)
					{
						cx.Add(new int[]{chaseStations[i],cz[i]});
					}else{
						cx.Add(new int[]{i,cz[i]});
					}
				}
				switch(wk_think)
				{
				case 0://赤　一番近いプレイヤーの目的地に追いかけてくる
					if(cx.Count > 0)
					{
						// Sorting by distance, smallest first, makes cx[0] the nearest human
						// player.
						cx.Sort( ( a, b ) => { return a[1] - b[1]; } );
						now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.PlayerInfo[cx[0][0]].Status.NowStation;
					}
					break;
				case 1://青　戻ってくる
					if(cx.Count > 0)
					{
						cx.Sort( ( a, b ) => { return a[1] - b[1]; } );
						now_Chara.pTargetDestination = cx[0][0];
						// pTargetId records the index of the first human whose chase station
						// equals the chosen station.
						now_Chara.pTargetId = Array.IndexOf(chaseStations,cx[0][0]);
					}
					break;
				case 2://橙 現在地から最も近いプレイヤーの目的地に追いかけてくる
					if(cx.Count > 0)
					{
						cx.Sort( ( a, b ) => { return a[1] - b[1]; } );
						now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.PlayerInfo[cx[0][0]].Status.NowStation;
					}
					break;
				case 3://桃色はランダム
					// Mode 3 ignores the distances and takes a random warp station.
					now_Chara.pTargetDestination = GetRandomWarp( true );
					break;
				case 4:
					if(cx.Count > 0)
					{
						cx.Sort( ( a, b ) => { return a.Length - b.Length; } );
						now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.PlayerInfo[cx[0][0]].Status.NowStation;
					}
					break;
				default:
					now_Chara.pTargetDestination = 0;
					break;
				}

				if(wk_think == 5){
					// Human players replace the target computed above with SetTargetDestination.
					SetTargetDestination();
				}

				if(now_Chara.pTargetDestination == 0)
				{
					SetErrorLog("★目的地をセット出来なかった",false);
					now_Chara.pTargetDestination = cy[0];
				}
				// If any route through the target station is listed in the EXCLUDE_ROUTES master
				// value, the target is replaced by a random warp station. Stations in the literal
				// list below are exempt and keep their target.
				cStationData yx = cSystem.DatabaseMgr.GetStationInfo(now_Chara.pTargetDestination);
				int[] yz = cServerConnectManagerExt.Routes_ids( yx );
				int[] yw = SplitStation( cSystem.DatabaseMgr.GetMstCommons( "EXCLUDE_ROUTES" ).value );				
				for(int j=0;j<yz.Length;j++)
				{
					if(Array.IndexOf(yw , yz[j]) >= 0)
					{
						int[] xy = new int[]{103,104,105,300,692,693,694,695,696,697,699,701,703,704,705,706};
						if(Array.IndexOf(xy , now_Chara.pTargetDestination) < 0)
						{
							now_Chara.pTargetDestination = GetRandomWarp( true );
							break;
						}
					}
				}
			}							
			else 
			{
				// Same re-pick rule as the escape event, and in the passenger event a target that
				// is not a quest destination also triggers a new pick.
				bool isSolo = false;
				if(now_Chara.pTargetDestination == 0){isSolo = true;}
				else{
					int cz = Array.IndexOf(cy , now_Chara.pTargetDestination );
					if( cz >= 0 ){
						isSolo = Status.Status.StopDestination[ cz ] == true;
					}else if(EventPassenger){
						isSolo = true;
					}
				}
				if( isSolo )
				{
					List<int[]> cx = new List<int[]>();
					for(int i = 0 ; i < cy.Length ; i++ )
					{
						if(Status.Status.StopDestination[i])continue;

						now_Chara.pTargetDestination = cy[i];
						
						cx.Add(new int[]{i,SetTransferStation2(now_Chara.pTargetDestination , -1 , 0 , true)});

						cx.Add(new int[]{i,Getカード使用最短距離(cy[i],now_turn)+1});
					}

					int wk_time = 0;
					// Game progress is m_TurnCount*100/LimitTurn in integer percent, and LimitTurn
					// must be non-zero. With LimitTurn 20: turn 5 gives 25, column 0; turn 15
					// gives 75, column 2; turn 16 gives 80, column 1.
					if(m_TurnCount*100/cSystem.PrefMgr.GameData.QuestInfo.LimitTurn <= 25)
					{
						wk_time=0;
					}else if(m_TurnCount*100/cSystem.PrefMgr.GameData.QuestInfo.LimitTurn <= 75){
						wk_time=2;
					}else{
						wk_time=1;
					}
					int wk_npc = 1;
					// In partner mode the local player's choice uses row 4 of TBL_NPC_THINK. A COM
					// uses its NPC think_level as the row.
					if(cSystem.CharacterMgr.IsMyOperate && m_RelyFlag)
					{
						wk_npc = 4;	//相棒モードの場合
					}else{
						wk_npc = Status.Status.NPC().think_level;
					}
					// Table values 1 to 4 select random, avoid shared, far or near. Any other
					// value clears the target, which then falls back to cy[0].
					switch(TBL_NPC_THINK[wk_npc][wk_time])
					{
					case 1:	//ランダム
						int x = UnityEngine.Random.Range(0,cy.Length);
						now_Chara.pTargetDestination = cy[x];
						break;
					case 2:	//自分だけ

						int y = 0;
						for(int i = 0 ; i < 3 ; i++ )
						{
							y = UnityEngine.Random.Range(0,cy.Length);
							bool z = false;
							for(int j = 0 ; j < cSystem.PrefMgr.GameData.PlayerInfo.Length ; j++ )
							{
								// Unlike the escape-event version, this check skips the current
								// player's own target.
								if(j == now_turn)continue;
								if(cSystem.CharacterMgr.Player(j).pTargetDestination == cy[y]){z=true;break;}
							}
							if(!z)break;
						}
						now_Chara.pTargetDestination = cy[y];
						break;
					case 3:	//遠くする
						if(cx.Count > 0){
							cx.Sort( ( a, b ) => { return a.Length - b.Length; } );
							now_Chara.pTargetDestination = cy[cx[0][0]];
						}
						break;
					case 4:	//近くする
						if(cx.Count > 0){
							// Sorting by distance, smallest first, gives the nearest unreached
							// destination that no other COM targets. A candidate within 2 is
							// accepted when this player has Points.
							cx.Sort( ( a, b ) => { return a[1] - b[1]; } );
							for(int i = 0 ; i < cx.Count ; i++ )
							{
								bool sameflag = false;
								for(int j = 0 ; j < cSystem.PrefMgr.GameData.PlayerInfo.Length ; j++ )
								{
									if(j == now_turn)continue;
									if(cSystem.CharacterMgr.Player(j).pType != cPlayer.eCharaType.Com)continue;
									if(cx[i][1] <= 2 && Status.Status.Point >0)continue ;//2駅以内で且つポイントがある場合は目的地を変更しない
									if(cSystem.CharacterMgr.Player(j).pTargetDestination == cy[cx[i][0]]){sameflag=true;break;}
								}
								if(!sameflag)
								{
									now_Chara.pTargetDestination = cy[cx[i][0]];
									break;
								}
							}

							if(now_Chara.pTargetDestination == 0)
							{
								SetErrorLog("★目的地セット一番近い",false);
								now_Chara.pTargetDestination = cy[cx[0][0]];
							}
						}
						break;
					default:
						now_Chara.pTargetDestination = 0;
						break;
					}
					if(now_Chara.pTargetDestination == 0)
					{
						SetErrorLog("★目的地をセット出来なかった",false);
						now_Chara.pTargetDestination = cy[0];
					}
				}
			}
		}else{
			//プレイヤーの場合
			now_Chara.pTargetDestination = cy[0];
		}

		SetErrorLog("3",false);

	    // チュートリアルで配置固定でやるなら_NPCセットしてから上書きする
	    // SET_SKILLタグを_NPCセットより先に挟むのはちょっとむずそうなので
	    // 置いてけぼりをチェックするユーザーに提示する目的地を上書きすることで
	    // 	ここで吸収する。
	    if( m_TutorialController && IsPlayingTutorial() ){
			// Tutorial challenges 2 and 102 override the chosen target with the fixed quest
			// destination at the operating player's index, provided that index is within the
			// Destination array.
			if(cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 2 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 102)
			{
				if(cSystem.CharacterMgr.OperatePlayerIndex < cSystem.PrefMgr.GameData.QuestInfo.Destination.Length )
				{
					now_Chara.pTargetDestination = cSystem.PrefMgr.GameData.QuestInfo.Destination[ cSystem.CharacterMgr.OperatePlayerIndex];
				}
			}
		}

		// The transfer route is recomputed for the final target, because the candidate loops above
		// changed pTargetDestination several times.
		SetTransferStation2( now_Chara.pTargetDestination,-1,0,true );
	    

		//到着済みの目的地と被った場合は未到着の目的地に変更
		if( !EventPACMAN && !EventTagmatch && !isCoinAtack ){
			// A target that is already marked reached is replaced by the first unreached
			// destination, and the route is rebuilt. For example, with StopDestination
			// {true,false,true} and target cy[0], the target becomes cy[1]; if all are reached the
			// target is kept.
			for( int i = 0; i < cy.Length; i++ )
			{
				if(cy[i] != now_Chara.pTargetDestination )continue;
				if(!( Status.Status.StopDestination[i] ) )continue;
				for(int j = 0 ; j < cy.Length ; j++ )
				{
					if(Status.Status.StopDestination[j] == false)
					{
						now_Chara.pTargetDestination = cy[j];
						SetTransferStation2( now_Chara.pTargetDestination,-1,0,true );
						break;
					}
				}
				break;
			}
			
		}

		SetErrorLog("4",false);

		//メインミッション表示
		obj = pMaingameUI.go( cMaingameUI.eUIType.BackGround);
		// This re-shows the main mission background that OnTurnChangeEffect hid.
		if ( obj != null ) obj.SafeSetActivate( true );

		//プレイヤーが操作する場合はターンの人を表示
		if( now_turn < m_PlayerCount ){

			// The turn number and name display is shown only for human player indices.
			GameObject currentTurn = pMaingameUI.go( cMaingameUI.eUIType.CurrentTurn);
			if ( currentTurn != null ) currentTurn.SafeSetActivate( true );

			pMaingameUI.UpdateTurnNumDisp( m_TurnCount , Status.Status.Name );

		}
		
		// m_MaingameCount restarts at 0, and per-frame processing for the new actor continues in
		// Action_InitActor.
		m_MaingameCount = 0;
		m_Action = Action_InitActor;
		SetErrorLog("OnInitActorEnd",false);



	}
}
