/*
 * Sends the player's end-of-mission results to the server, reacts to the server's replies and to
 * loaded asset bundles, and handles the Photon RPCs that keep multiplayer turns in step.
 * Action_ToResultConnect builds the result payload and starts one of two server requests. The
 * reply comes back through Notify, which stores the reward data and moves the PlayMaker FSM on
 * with TransitionFSM. The RPC handlers fill the per-player m_RPCGetChk flags and push codes onto
 * m_MultiOperateQueue, m_MultiArrowQueue and m_MultiTrainQueue. The matching _Next RPCs reset
 * those flags, and some of them also clear the queue, but only when the FSM is in the state they
 * expect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// 本編シーン
/// </summary>
public partial class cSceneMaingame : cScene
{

  /// <summary>
  /// Builds the result payload for the local player and sends it. The event endpoint is used when
  /// VELDANIA.MstEvent is set, and the regular endpoint otherwise. The server's reply arrives in
  /// Notify as a ConnectFinished entry.
  /// </summary>
  public void Action_ToResultConnect() {
    int myIndex = cSystem.CharacterMgr.pMyIndex;
    var gameDataPlayer = cSystem.PrefMgr.GameData.PlayerInfo[ myIndex ];

    if ( cSystem.PrefMgr.UserData.Basic != null ) {
      // session_type is 0 when neither multiplayer flag is set, 1 for IsMultiMode and 2 for
      // IsMultiSolo. competition stays 0 outside the two multiplayer modes.
      int session_type = 0;
      int competition = 0;
      if ( cSystem.MultiPlayMgr.IsMultiMode ) {
        session_type = 1;
        competition = cSystem.MultiPlayMgr.roomParam.m_nCompetition;
        //バトルのミッションIDとミッションレベルIDを再度受け取る。
        cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel = VELDANIA.MstMission.challenge_mission_level_id;
        // The mission and level IDs are copied back into QuestInfo here because the multiplayer
        // reward lookup further down reads them from QuestInfo.
        cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum = VELDANIA.MstMission.challenge_mission_id;
      } else
      if ( cSystem.MultiPlayMgr.IsMultiSolo ) {
        session_type = 2;
        competition = cSystem.MultiPlayMgr.roomParam.m_nCompetition;
        //バトルのミッションIDとミッションレベルIDを再度受け取る。
        cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel = VELDANIA.MstMission.challenge_mission_level_id;
        cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum = VELDANIA.MstMission.challenge_mission_id;
      }

      // sp_used_list is always sent as an empty array.
      int[] sp_used_list = new int[ 0 ];
      int[] stop_station_list = null;
      // When the player made no stops, a one-element array holding 0 is sent instead of an empty
      // array. my_room_user_id below follows the same pattern.
      if ( gameDataPlayer.Status.StopStation.Count == 0 ) {
        stop_station_list = new int[ 1 ];
      } else {
        stop_station_list = gameDataPlayer.Status.StopStation.ToArray();
      }

      // rank_list is always sent as four zeros.
      int[] rank_list = new int[ 4 ];
      var user_id_list = new System.Collections.Generic.List<int>();
      // Collects the IDs of every other player. A positive user_id is preferred, and
      // origin_user_id is the fallback. Players with neither value positive are skipped. For
      // example, user_id 0 with origin_user_id 57 adds 57.
      for ( int ii = 0; ii < m_PlayerCount; ii++ ) {
        if ( ii == cSystem.CharacterMgr.pMyIndex ) {
          continue;
        }
        if ( cSystem.PrefMgr.GameData.PlayerInfo[ ii ].Status.user_id > 0 || cSystem.PrefMgr.GameData.PlayerInfo[ ii ].Status.origin_user_id > 0 ) {
          if ( cSystem.PrefMgr.GameData.PlayerInfo[ ii ].Status.user_id > 0 ) {
            user_id_list.Add( cSystem.PrefMgr.GameData.PlayerInfo[ ii ].Status.user_id );
          } else {
            user_id_list.Add( cSystem.PrefMgr.GameData.PlayerInfo[ ii ].Status.origin_user_id );
          }
        }
      }
      int[] my_room_user_id = null;
      if ( user_id_list.Count == 0 ) {
        my_room_user_id = new int[ 1 ];
      } else {
        my_room_user_id = user_id_list.ToArray();
      }

      // The mileage is converted by CalcKm and written back into the player's status, so the
      // stored value and the value sent are both the converted figure.
      gameDataPlayer.Status.Mileage = CalcKm(cSystem.PrefMgr.GameData.PlayerInfo[ myIndex ].Status.Mileage);

      // ギブアップしていたら、ゲーム結果はどうあれ「失敗」で送る
      if ( m_MissionRetire ) {
        // A give-up (m_MissionRetire, set in Notify's GiveupChallengeMission case) forces the
        // result to failure whatever the game outcome.
        m_ChallengeResults = 0;
      }

      // On failure all three submission flags are cleared, so both the behaviour log and the
      // payload show zeros.
      if ( m_ChallengeResults == 0 ) {
        // [INDEX#3分析用]ゲーム結果に失敗と入った時サブミッションをfalseにして送信する
        for ( int challenge_sub_mission_id = 0; challenge_sub_mission_id < 3; challenge_sub_mission_id++ ) {
          m_SubmissionClear[ challenge_sub_mission_id ] = 0;
        }
      }

      // reward_id is looked up only in IsMultiMode, using the 1-based rank. It stays 0 when no
      // matching reward data exists.
      int reward_id = 0;
      if ( cSystem.MultiPlayMgr.IsMultiMode ) {
        // 報酬
        cServerConnectManager.cRankMatchRewardsData rank_match_rewards_data = cSystem.DatabaseMgr.GetRankMatchRewardsData( cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum, cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, ( m_PlayerRank[ myIndex ] + 1 ) );
        if ( rank_match_rewards_data != null ) {
          reward_id = rank_match_rewards_data.id;
        }
      }

      // ログ
      cSystem.SetBehaviorLog( 310004
                                    , "チャレンジ：終了_ranking[" + ( m_PlayerRank[ myIndex ] + 1 ) 
                                    + "] sub [" + m_SubmissionClear[ 0 ]
                                    + "] sub [" + m_SubmissionClear[ 1 ]
                                    + "] sub [" + m_SubmissionClear[ 2 ]
                                    + "] clear [" + m_ChallengeResults + "]"
                                    , false
                                    );

      // ChallengeClear is true only when m_ChallengeResults is exactly 1.
      cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.ChallengeClear = ( m_ChallengeResults == 1 );

      // イベントミッション完了
      if ( VELDANIA.MstEvent != null ) {
        // pnt is the event point total, and how it is worked out depends on the event kind. Boost
        // is filled with each player's UseBoost only in the survival/PACMAN branch; otherwise it
        // is sent as all zeros.
        int pnt = 0;
        int[] Boost = new int[ m_PlayerCount ];
        int event_session_type = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id ).type;

        // Survival/PACMAN: each other player's Point is scaled by EvPointRate, truncated to int,
        // and reduced by EvPointSub. For example, two other players with Point 4, rate 1.5 and sub
        // 1 each give 6 - 1 = 5, so pnt is 10.
        if ( event_session_type == 5 ||	// サバイバル（PACMANも）
             EventPACMAN ) // PACMAN
            {
          // nRank holds the local player's index, so that player is the one excluded from the sum.
          int nRank = cSystem.CharacterMgr.pMyIndex;
          for ( int i = 0; i < m_PlayerCount; ++i ) {
            cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[ i ];
            Boost[ i ] = player.Status.UseBoost;
            // 自分を含めないルール
            if ( nRank == i ) {
              continue;
            }

            int getpoint = player.Status.Point;
            // ポイントは降車駅の数のため、補正を入れる。
            pnt += ( int )( getpoint * player.Status.EvPointRate );
            pnt -= player.Status.EvPointSub;
          }
          if ( EventPACMAN ) {
            // PACMAN events add the speed clear bonus on top of the other players' points.
            pnt += VELDANIA.SpeedClearBonus;
          }
                        
        } else if ( EventPassenger ) {
          // Passenger: adds m_PresentCount[rarity - 1] times the point value for rarities 1 to 3,
          // and ignores any other rarity. If the rarity list is null, pnt stays 0 and no rank rate
          // is applied.
          cServerConnectManager.cEventRarities[] eventRarityList = cSystem.DatabaseMgr.GetEventRarities( VELDANIA.SessionID );
          if ( eventRarityList != null ) {
            for ( int i = 0; i < eventRarityList.Length; ++i ) {
              if ( eventRarityList[ i ].rarity >= 1 && eventRarityList[ i ].rarity <= 3 ) {
                pnt += m_PresentCount[ eventRarityList[ i ].rarity - 1 ] * eventRarityList[ i ].point;
              }
            }

            // GameRanking is used directly as an index into the four rank rates, so it must be
            // between 0 and 3.
            int rank = gameDataPlayer.Status.GameRanking;

            // 順位倍率
            List<int> rateList = new List<int>();
            rateList.Add( VELDANIA.MstEvent.point_rank_1 );
            rateList.Add( VELDANIA.MstEvent.point_rank_2 );
            rateList.Add( VELDANIA.MstEvent.point_rank_3 );
            rateList.Add( VELDANIA.MstEvent.point_rank_4 );

            // The rank rate is a percentage, and integer division truncates. For example, counts
            // {2, 1, 0} with points 10 and 30 give 50, and with a rate of 150 that becomes 75.
            pnt = pnt * rateList[ rank ] / 100;
          }
        } else if ( EventTagmatch ) {
          // Tag match: every player's Point is zeroed. pnt becomes 1 only when the local player
          // finished first (rank index 0), and stays 0 otherwise.
          for ( int i = 0; i < m_PlayerCount; i++ ) {
            cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.Point = 0;
          }
          if ( m_PlayerRank[ cSystem.CharacterMgr.pMyIndex ] == 0 ) {
            pnt = 1;
          }
        }

        // The three present counters are stored for the local player, as PassengerCount in
        // passenger events or as EventPoint in mission events.
        if ( EventPassenger ) {
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.PassengerCount[ 0 ] = m_PresentCount[ 0 ];
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.PassengerCount[ 1 ] = m_PresentCount[ 1 ];
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.PassengerCount[ 2 ] = m_PresentCount[ 2 ];
        } else if ( EventMission ) {
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.EventPoint[ 0 ] = m_PresentCount[ 0 ];
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.EventPoint[ 1 ] = m_PresentCount[ 1 ];
          cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.EventPoint[ 2 ] = m_PresentCount[ 2 ];
        } else if ( EventOneFestival ) {
          int tmpPlayNum = 0;
          // If the common value cannot be parsed, TryParse leaves tmpPlayNum at 0, so play count
          // adds nothing.
          int.TryParse( cSystem.DatabaseMgr.GetMstCommons( "EVENT_PLAY_COUNT_POINT" ).value, out tmpPlayNum );
          // ポイントはどちらも敵味方が参照する可能性があるため、全員分加算しておく
          for ( int i = 0; i < m_PlayerCount; ++i ) {
            cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[ i ];
            // EvPoint = (Point + play_count × per-play points) × EvPointRate, truncated. For
            // example, Point 20, play_count 3, 5 per play and rate 1.2 give 35 × 1.2 = 42. Only
            // the local player's value becomes pnt.
            player.Status.EvPoint = player.Status.Point + ( player.Status.play_count * tmpPlayNum );
            player.Status.EvPoint = ( int )( player.Status.EvPoint * player.Status.EvPointRate );
            if ( i == cSystem.CharacterMgr.pMyIndex ) {
              pnt = player.Status.EvPoint;
            }
          }
        }

        // In tag match the 1-based rank sent is capped at 2, so the server receives only 1 or 2.
        // Likewise, a GameRanking of 2 or more is lowered to 1.
        int rank_ = ( m_PlayerRank[ myIndex ] + 1 );
        if( EventTagmatch && rank_ >= 2 ) {
          rank_ = 2;
        }
        if (EventTagmatch && gameDataPlayer.Status.GameRanking >= 2) {
          gameDataPlayer.Status.GameRanking = 1;
        }
        // Besides the regular fields, the event request sends pnt, the deck as a 1-based ID, the
        // event session, Boost, the other players' IDs and EvPointSub.
        cSystem.ServerMgr.Connect_EventChallengeMissionEnd(
          this
          , cSystem.PrefMgr.UserData.Basic.UserId
          , VELDANIA.MstMission.challenge_mission_id
          , VELDANIA.MstMission.challenge_mission_level_id
          , gameDataPlayer.Status.Mileage
          , rank_
          , m_ChallengeResults
          , m_SubmissionClear[ 0 ]
          , m_SubmissionClear[ 1 ]
          , m_SubmissionClear[ 2 ]
          , gameDataPlayer.Status.Coin
          , sp_used_list
          , stop_station_list
          , session_type
          , competition
          , rank_list
          , reward_id
          , pnt
          , m_deckId + 1
          , gameDataPlayer.Status.Point
          , VELDANIA.MstEvent.event_session_id
          , Boost
          , my_room_user_id
          , gameDataPlayer.Status.EvPointSub
          );
      } else {
        // The non-event request sends the uncapped 1-based rank and the player's own Point in the
        // slot where the event request sends pnt.
        cSystem.ServerMgr.Connect_EndChallengeMissionInfo(
          this
          , cSystem.PrefMgr.UserData.Basic.UserId
          , VELDANIA.MstMission.challenge_mission_id
          , VELDANIA.MstMission.challenge_mission_level_id
          , gameDataPlayer.Status.Mileage
          , ( m_PlayerRank[ myIndex ] + 1 )
          , m_ChallengeResults
          , m_SubmissionClear[ 0 ]
          , m_SubmissionClear[ 1 ]
          , m_SubmissionClear[ 2 ]
          , gameDataPlayer.Status.Coin
          , sp_used_list
          , stop_station_list
          , session_type
          , competition
          , rank_list
          , reward_id
          , gameDataPlayer.Status.Point
          , m_deckId + 1
          , my_room_user_id
          );
      }
    } else {
      // Without basic user data no request is sent, and the FSM moves on directly.
      TransitionFSM( "TRANSITION" );
    }
  }

  /// <summary>
  /// 通知受信
  /// </summary>
  /// <param name="subject">通知元</param>
  public override bool Notify( cMonoBehaviourEx subject ) {
    // Each entry in SubjectData is handled in order. For ConnectFinished, Argument[0] is the
    // connection type, [1] the reply data and [2] the success flag.
    if ( subject != null && subject.SubjectData != null ) {
      if ( subject is cServerConnectManager ) {
        for ( int idx = 0; idx < subject.SubjectData.Count(); idx++ ) {
          switch ( subject.SubjectData[ idx ].Command ) {
          case Library.Common.cnxDefine.eSendType.ConnectFinished:
            m_ConnectInfo.Type = ( cServerConnectManager.eConnectType )subject.SubjectData[ idx ].Argument[ 0 ];
            m_ConnectInfo.Data = subject.SubjectData[ idx ].Argument[ 1 ];
            m_ConnectInfo.IsConnect = ( bool )subject.SubjectData[ idx ].Argument[ 2 ];
            switch ( m_ConnectInfo.Type ) {
            // Login and user info form a chain. A login reply loads the login data and requests
            // user info, and that reply loads the user data and requests the user's items.
            case cServerConnectManager.eConnectType.UserLogin:
            case cServerConnectManager.eConnectType.UserSwitchLogin: {
                cServerConnectManager.cReceiveUserLogin loginData = subject.SubjectData[ idx ].Argument[ 1 ] as cServerConnectManager.cReceiveUserLogin;
                cSystem.PrefMgr.UserData.InitLoginData( loginData );
                cSystem.ServerMgr.Connect_GetUserInfo( this, cSystem.PrefMgr.UserData.Basic.UserId );
              }
              break;
            case cServerConnectManager.eConnectType.GetUserInfo: {
                cServerConnectManager.cReceiveGetUserInfo userInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
                cSystem.PrefMgr.UserData.InitUserData( userInfo.user_data );
                cSystem.ServerMgr.Connect_GetUserItem( this, cSystem.PrefMgr.UserData.Basic.UserId );
              }
              break;
            // The regular mission end reply is kept in VELDANIA.RewardMission for the result
            // screen.
            case cServerConnectManager.eConnectType.EndChallengeMissionInfo:
              VELDANIA.RewardMission = m_ConnectInfo.Data as cServerConnectManager.cReceiveEndChallengeMissionInfo;
              // チュートリアルのミッション終了を記録
              if ( ( m_TutorialController != null && IsPlayingTutorial() ) || m_TutorialStage > 0 ) {
                int challengeNum = cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum;
                // Tutorial completion is recorded under mission 1 for challenge 1 or 101 or
                // tutorial stage 1, and under mission 2 for challenge 2 or 102 or stage 2. Each
                // flag is saved to prefs at once.
                if ( challengeNum == 1 || challengeNum == 101 || m_TutorialStage == 1 ) {
                  PlayerPrefsWrapper.SetInt( "MaingameMission1End", 1 );
                  PlayerPrefsWrapper.Save();
                } else if ( challengeNum == 2 || challengeNum == 102 || m_TutorialStage == 2 ) {
                  PlayerPrefsWrapper.SetInt( "MaingameMission2End", 1 );
                  PlayerPrefsWrapper.Save();
                }
              }
              if ( !cSystem.MultiPlayMgr.IsMultiMode && !cSystem.MultiPlayMgr.IsMultiSolo ) {
                PlayVoiceSe( eVoiceType.Voice_1504 );
              }
              // For the regular mission end, the Rakuten action is logged only on a clear. The
              // event end at 308 logs it whenever an action code exists, whatever the result.
              if ( m_ChallengeResults == 1 && !string.IsNullOrEmpty( VELDANIA.MstMission.rakuten_action_code_android ) ) {
                RakutenReward.GetInstance().LogAction( VELDANIA.MstMission.rakuten_action_code_android );
              }
              TransitionFSM( "TRANSITION" );
              if ( m_TutorialController != null ) {
                // The tutorial controller moves on in step with the scene FSM. Its second argument
                // is true while login progress is below 99.
                m_TutorialController.TransitionNext( "TRANSITION", ( cSystem.PrefMgr.UserData.Login.ProgressNum < 99 ) );
              }
              break;
            // Give-up reply: marks the mission as retired so the next result is sent as a failure.
            // It also closes the Kakunin confirmation UI, sends TO_RESULT to the FSM and resets
            // the MainGameStart pref to 0.
            case cServerConnectManager.eConnectType.GiveupChallengeMission: {
                InvisibleConnect();
                m_MissionRetire = true;
                GameObject confirm = pMaingameUI.go( cMaingameUI.eUIType.Kakunin );
                if ( confirm != null ) {
                  cExtensions.SafeSetActivate( confirm, false );
                }
                _PlayMakerFSM.SendEvent( "TO_RESULT" );
                if ( !cSystem.MultiPlayMgr.IsMultiMode && !cSystem.MultiPlayMgr.IsMultiSolo ) {
                  PlayVoiceSe( eVoiceType.Voice_1505 );
                }
                PlayerPrefsWrapper.SetInt( "MainGameStart", 0 );
                PlayerPrefsWrapper.Save();
              }
              break;
            case cServerConnectManager.eConnectType.EventChallengeMissionEnd:
              VELDANIA.RewardEvent = m_ConnectInfo.Data as cServerConnectManager.cReceiveEventMissionEnd;
              if ( !string.IsNullOrEmpty( VELDANIA.MstMission.rakuten_action_code_android ) ) {
                RakutenReward.GetInstance().LogAction( VELDANIA.MstMission.rakuten_action_code_android );
              }
              TransitionFSM( "TRANSITION" );
              break;
            }
            break;
          // Connection errors, timeouts and master updates are not acted on here.
          case Library.Common.cnxDefine.eSendType.ConnectError:
            break;
          case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
            break;
          case Library.Common.cnxDefine.eSendType.ServerError:
            // A server error leads to ERROR only while waiting in ResultConnect or ResultConnect2.
            // The early return skips the remaining entries and base.Notify.
            if ( _PlayMakerFSM.ActiveStateName == "ResultConnect" || _PlayMakerFSM.ActiveStateName == "ResultConnect2" ) {
              TransitionFSM( "ERROR" );
              return true;
            }
            break;
          case Library.Common.cnxDefine.eSendType.MasterUpdate:
            break;
          }
        }
      } else if ( subject is cAssetBundleManager ) {
        // Only GetAssetBundle entries whose first argument is a GameObject are handled.
        for ( int idx = 0; idx < subject.SubjectData.Count(); idx++ ) {
          if ( subject.SubjectData[ idx ].Command != Library.Common.cnxDefine.eSendType.GetAssetBundle ) {
            continue;
          }
          GameObject loaded = subject.SubjectData[ idx ].Argument[ 0 ] as GameObject;
          if ( loaded == null ) {
            continue;
          }
          AudioSource audio = loaded.GetComponent<AudioSource>();
          if ( audio != null ) {
            // Audio whose name starts with "bgm" switches the main snapshot, enables the listener,
            // registers the clip and starts it as BGM with no fade. Other audio is only
            // registered.
            if ( audio.name.StartsWith( "bgm" ) ) {
              cSystem.AudioMgr.ChangeSnapshot( cAudioManager.eSnapshot.Main, 0f );
              cSystem.AudioMgr.ActiveListener( true );
              cSystem.AudioMgr.RegisterDirect( audio );
              cSystem.AudioMgr.PlayBGM( audio.name, 0f, 0f );
            } else {
              cSystem.AudioMgr.RegisterDirect( audio );
            }
          } else if ( loaded.name == "game_effect_scoreup" ) {
            // 特殊演出の生成
            if ( TargetEffect2D != null ) {
              // The score count-up effect is created only when TargetEffect2D exists. If it does
              // not, the loaded object is ignored and the load flags stay unchanged.
              GameObject effect = UnityEngine.Object.Instantiate<GameObject>( loaded );
              cExtensions.SafeSetParent( effect, TargetEffect2D );
              m_EffectCountUp = effect.GetComponent<cScoreCountUp>();
              if ( m_EffectCountUp != null ) {
                Library.Common.cUtility.ReattachRendererShader( m_EffectCountUp, true, true );
                Library.Common.cUtility.ReattachGraphicShader( m_EffectCountUp, true, true );
                // The score, added score and rank prepared in m_EffectCountScore, m_EffectCountAdd
                // and m_EffectCountRank are handed to the new effect.
                m_EffectCountUp.Score = m_EffectCountScore;
                m_EffectCountUp.AddScore = m_EffectCountAdd;
                m_EffectCountUp.Rank = m_EffectCountRank;
              }
              cSystem.AssetBundleMgr.Release( "scene/s_m_init", false );
              // m_IsEffectSoundEmit makes the sound play only on the first effect load.
              if ( !m_IsEffectSoundEmit ) {
                PlayGameMainSe( "scene/s_l_init", "se_estination", false, 4 );
              }
              m_IsEffectSoundEmit = true;
              m_LoadEffectCountUp = false;
            }
          }
        }
      }
    }
    // base.Notify runs for every subject, except after the ServerError early return.
    return base.Notify( subject );
  }


  /// <summary>
  /// 自分のターンでサーバータイムアウト(パターン0)
  /// </summary>
  public void TurnTimeOut_OperateTurn() {
    // Timeout on the local turn is handled only in OperateTurn. It is applied locally, then RPC
    // value 0 makes the other players run the same full timeout handling.
    if ( _PlayMakerFSM.Fsm.ActiveStateName.Equals( "OperateTurn" ) == true ) {
      // タイムアウト
      TurnTimeOutNext();
      //相手プレイヤーのターン終了遷移転送
      if ( m_IsUsePhoton ) {
        SetErrorLog( "RPC_GameSyncTimeOut Send", false );

        System.Object[] param = new System.Object[ 1 ];
        param[ 0 ] = 0;
        m_PhotonView.RPC( "RPC_GameSyncTimeOut", PhotonTargets.Others, param );
      }
    }
  }

  /// <summary>
  /// ターンタイムアウト
  /// </summary>
  private void TurnTimeOutNext() {
    // Marks the turn as timed out. OperateTurn goes to ERROR, OperateActor goes to SWITCH_6, and
    // other states get no transition but still have their move state reset and the roulette and
    // turn buttons hidden.
    m_IsTimeLimitTurn = true;
    //現在のステートがターン操作の時はエラーにして通信切断演出を出す
    if ( _PlayMakerFSM.Fsm.ActiveStateName.Equals( "OperateTurn" ) == true ) {
      TransitionFSM( "ERROR" );

    } else if ( _PlayMakerFSM.Fsm.ActiveStateName.Equals( "OperateActor" ) == true ) {
      TransitionFSM( "SWITCH_6" );
    }

    m_MoveCount = 0;
    m_EventOmakeMove = false;
    SetEventOmakeEffect( m_MoveCount );
    cExtensions.SafeSetActivate( pMaingameUI.go( cMaingameUI.eUIType.Button_roulette ), false );
    cExtensions.SafeSetActivate( pMaingameUI.go( cMaingameUI.eUIType.ef_turn_btn ), false );
  }

  /// <summary>
  /// 自分のターンでサーバータイムアウト(パターン1)
  /// </summary>
  public void TurnTimeOut() {
    //相手プレイヤーのターン終了遷移転送
    if ( m_IsUsePhoton ) {
      // Value 1 tells the other players only to set their time-limit flag. The sender changes
      // nothing locally.
      SetErrorLog( "RPC_GameSyncTimeOut Send", false );

      System.Object[] param = new System.Object[ 1 ];
      param[ 0 ] = 1;
      m_PhotonView.RPC( "RPC_GameSyncTimeOut", PhotonTargets.Others, param );
    }
  }

  /// <summary>
  /// 通信切断パーティクル表示要求
  /// </summary>
  /// <param name="data">受け取ったデータ</param>
  /// <param name="info">Photonのメッセージ情報</param>
  [PunRPC]
  public void RPC_GameSyncTimeOut( int data, PhotonMessageInfo info ) {
    // 0 runs the full timeout handling, 1 only sets the flag, and any other value is ignored.
    if ( data == 0 ) {
      TurnTimeOutNext();
    } else if ( data == 1 ) {
      m_IsTimeLimitTurn = true;
    }
  }

  public void GotoGameLoopMain() {

  }

  /// <summary>
  /// クエスト情報情報送信
  /// </summary>
  /// <param name="info">通信遅延時間絡みのパラメータ</param>
  [PunRPC]
  public void RPC_GameQuestSet( int photonid
                         , int[] stations
                         , int[] points
                         , int start
                         , int limitTurn
                         , int eventTypeRand
                         , PhotonMessageInfo info
                         ) {
    // The destination flag and count arrays are recreated at the length of stations, so every flag
    // starts false and every count starts 0.
    cSystem.PrefMgr.GameData.QuestInfo.Destination = stations;
    cSystem.PrefMgr.GameData.QuestInfo.DestinationPoint = points;
    cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag = new bool[ stations.Length ];
    cSystem.PrefMgr.GameData.QuestInfo.DestinationCount = new int[ stations.Length ];
    cSystem.PrefMgr.GameData.QuestInfo.StartStation = start;
    cSystem.PrefMgr.GameData.QuestInfo.LimitTurn = limitTurn;
    m_EventTypeRand = eventTypeRand;

    // The game is started with the received quest, and any pending action is cleared.
    funcStart();
    m_Action = null;
  }

  [PunRPC]
  public void RPC_GameParamSet( int playerindex
                              , int userid
                              , int Rank
                              , int[] deck
                              , PhotonMessageInfo info
                              ) {
    // Messages with a player index outside any of the three per-player arrays are dropped.
    if ( !IsPlayerIndexInRange( playerindex ) ) {
      return;
    }
    cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[ playerindex ];
    // A deck shorter than the player's TrainCard array is rejected. Extra entries beyond that
    // length are ignored by the copy.
    if ( deck == null || deck.Length < player.TrainCard.Length ) {
      return;
    }

    // 受信プレイヤー
    cSystem.MultiPlayMgr.m_pListPlayer[ playerindex ].UserID = userid;     // User番号
    cSystem.MultiPlayMgr.m_pListPlayer[ playerindex ].Rank = Rank;         // Rank
    player.Status.user_id = userid;   // User番号
    player.Status.Rank = Rank;        // Rank
    System.Array.Copy( deck, player.TrainCard, player.TrainCard.Length );

    // Marks this player's parameters as received. RPC_GameParamSet_Next clears these flags again.
    m_RPCGetChk[ playerindex ] = 1; // 受信完了
  }

  // [EventID#4] 使用した列車ID、プレイ回数の受信
  [PunRPC]
  public void RPC_GameParamSet2( int playerindex
                              , int userid
                              , int Rank
                              , int[] deck
                              , int deck_id
                              , int play_count
                              , PhotonMessageInfo info
                              ) {
    if ( !IsPlayerIndexInRange( playerindex ) ) {
      return;
    }
    cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[ playerindex ];
    if ( deck == null || deck.Length < player.TrainCard.Length ) {
      return;
    }

    // 受信プレイヤー
    cSystem.MultiPlayMgr.m_pListPlayer[ playerindex ].UserID = userid;     // User番号
    cSystem.MultiPlayMgr.m_pListPlayer[ playerindex ].Rank = Rank;         // Rank
    player.Status.user_id = userid;   // User番号
    player.Status.Rank = Rank;        // Rank
    // On top of RPC_GameParamSet, this stores the chosen deck and play count. The play count feeds
    // the OneFestival event point calculation.
    player.Status.select_deck = deck_id;
    player.Status.play_count = play_count;
    System.Array.Copy( deck, player.TrainCard, player.TrainCard.Length );

    m_RPCGetChk[ playerindex ] = 1; // 受信完了
  }


  /// <summary>
  /// 受信したプレイヤー番号が各プレイヤー配列の範囲内か
  /// </summary>
  private bool IsPlayerIndexInRange( int index ) {
    // The index must fit every one of the three collections, so the shortest one sets the limit.
    return index >= 0
        && index < cSystem.PrefMgr.GameData.PlayerInfo.Count()
        && index < cSystem.MultiPlayMgr.m_pListPlayer.Count()
        && index < m_RPCGetChk.Count();
  }

  // パラメータ受信 次へ
  [PunRPC]
  public void RPC_GameParamSet_Next( PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameParamSet_Next Recv", false );

    // Clears all the received flags and queues Action_GameStart as the next action. It then plays
    // the start voice and hides the deck-wait display.
    ick.Ary.Fill( m_RPCGetChk, 0 );
    m_Action = this.Action_GameStart;

    PlayVoiceSe( eVoiceType.Voice_1486 );

    //演出を止める
    cExtensions.SafeSetActivate( pMaingameUI.go( cMaingameUI.eUIType.MultiDeckWait ), false );
  }

  [PunRPC]
  public void RPC_GameSkillEnd( int data, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameSkillEnd Recv=" + data, false );
    // Player indices outside m_RPCGetChk are ignored. Otherwise that player's skill-end flag is
    // set.
    if ( data < 0 || data >= m_RPCGetChk.Count() ) {
      return;
    }
    m_RPCGetChk[ data ] = 1;
  }

  [PunRPC]
  public void RPC_GameSkillEnd_Next( PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameTurnEnd_Next Recv", false );

    // Acts only while in SkillEnd. Received in any other state, the message is dropped, leaving
    // the queue and flags as they were.
    if ( _PlayMakerFSM.Fsm.ActiveStateName.Equals( "SkillEnd" ) ) {
      m_Action = null;
      TransitionFSM( "TRANSITION" );
      m_MultiOperateQueue.Clear();
      ick.Ary.Fill( m_RPCGetChk, 0 );
    }
  }


  [PunRPC]
  public void RPC_GameTurnEnd( int data, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameTurnEnd Recv=" + data, false );
    // Player indices outside m_RPCGetChk are ignored. Otherwise that player's turn-end flag is
    // set.
    if ( data < 0 || data >= m_RPCGetChk.Count() ) {
      return;
    }
    m_RPCGetChk[ data ] = 1;
  }

  [PunRPC]
  public void RPC_GameTurnEnd_Next( PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameTurnEnd_Next Recv", false );

    // Acts only while in TurnChange. It clears the pending action, the operation queue and the
    // received flags after moving the FSM on.
    if ( _PlayMakerFSM.Fsm.ActiveStateName.Equals( "TurnChange" ) ) {
      m_Action = null;
      TransitionFSM( "TRANSITION" );
      m_MultiOperateQueue.Clear();
      ick.Ary.Fill( m_RPCGetChk, 0 );
    }
  }

  [PunRPC]
  public void RPC_GameSyncRouletteShow( int player, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameSyncRouletteShow_Next Recv", false );
    // Operation codes queued by these RPCs: 0 roulette shown, 1 dice result, 2 warp, 4 arrival, 5
    // skill.
    m_MultiOperateQueue.Add( 0 );
  }


  [PunRPC]
  public void RPC_GameSyncDiceNumber( int movecount, int deme, int adddeme, int[] warp_station, PhotonMessageInfo info ) {
    m_MultiOperateQueue.Add( 1 );

    m_MoveCount = movecount;
    m_Deme = deme;
    // A positive m_SkillDeme overrides the received dice value.
    if( m_SkillDeme > 0 ) {
      m_Deme = m_SkillDeme;
    }
    m_AddDeme = adddeme;
    m_WarpSet = warp_station;
  }


  [PunRPC]
  public void RPC_GameSyncMoveArrow( int player, int Count, Vector2 Arrow, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameSyncMoveArrow Recv: My=" + cSystem.CharacterMgr.pMyIndex + " player=" + player + " Arrow=" + Arrow.x + " st=" + Arrow.y, false );
    // The arrow is queued under the given Count.
    m_MultiArrowQueue.Add( Count, Arrow ); // 移動
  }

  [PunRPC]
  public void RPC_GameSyncUseTrain( int player, int Count, Vector2 Arrow, int Key, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameSyncUseTrain Recv p=" + player + " c=" + Count + " a=" + Arrow + " k=" + Key, false );
    // An Arrow.x of -1 marks arrival. The operating player's current station is checked for
    // alighting, and code 4 is queued.
    if ( Arrow.x != -1 ) {
      if ( Key == 0 ) {
        Vector2 tmp;
        tmp.x = 9;    // 路線入る矢印
        tmp.y = Arrow.y;
        m_MultiArrowQueue.Add( Count, tmp );
      } else {
        Vector2 tmp;
        // For Key not 0, three things are queued: the arrow with x + 5 at Count, the train key,
        // and the original arrow at Count + 1. For example, Arrow (2, 7), Key 3, Count 4 queues
        // (7, 7) at 4, train 3, and (2, 7) at 5.
        tmp.x = Arrow.x + 5;  // 路線降りる矢印
        tmp.y = Arrow.y;
        m_MultiArrowQueue.Add( Count, tmp );// 降りる
        m_MultiTrainQueue.Add( Key ); // 刷新
        m_MultiArrowQueue.Add( Count + 1, Arrow ); // 次
      }
    } else {
      // 目的地到着チェック
      int now = cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.NowStation;
      CheckAlighting( cSystem.CharacterMgr.OperatePlayerIndex, now );
      m_MultiOperateQueue.Add( 4 );// 到着
    }
  }

  [PunRPC]
  public void RPC_GameSyncUseWarp( int player, int index, PhotonMessageInfo info ) {
    SetErrorLog( "GameSyncUseWarp", false );
    // The warp's train index is stored before code 2 is queued.
    m_UseTrainIndexID = index;
    m_MultiOperateQueue.Add( 2 );
  }

  [PunRPC]
  public void RPC_GameSyncUseSkill( int player, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_GameSyncUseSkill Recv", false );
    m_MultiOperateQueue.Add( 5 );
  }

  [PunRPC]
  public void RPC_PhaseEnd( int[] train, string[] modelname, string status, int arrowqueue, bool timeLimit, int[] presentGetList, PhotonMessageInfo info ) {
    SetErrorLog( "RPC_PhaseEnd Recv", false );

    // 既にRPC_PhaseEndを受信してたらサブスロットに溜める。
    if ( m_phaseEndSyncParam != null ) {
      m_phaseEndSyncParam_sub.Add( new cPhaseEndSyncParam( train, modelname, status, arrowqueue, timeLimit ) );
    } else {
      m_phaseEndSyncParam = new cPhaseEndSyncParam( train, modelname, status, arrowqueue, timeLimit );
    }

    // Present IDs not in m_DroppedPresent are ignored. In escape events each collected present
    // raises the counter for its kind and refreshes the display.
    for ( int i = 0; i < presentGetList.Count(); i++ ) {
      int id = presentGetList[ i ];
      if ( m_DroppedPresent.ContainsKey( id ) ) {
        // 乗客入手
        if ( EventEscape ) {
          ++m_PresentCount[ m_DroppedPresent[ id ] ];
          ++m_GetPresent[ m_DroppedPresent[ id ] ];

          pMaingameUI.UpdateEvPresentCountDisp( m_PresentCount );
        }

        // 演出用にキーを戻しておく。
        if( !EventMission ) {
          // Except in mission events, the present is removed from the dictionary, the pre-station
          // marker is reset to 0, and the station's coin object is destroyed.
          m_DroppedPresent.Remove( id );
          m_setToDestination_preStation = 0;

          GAMEOBJECT.Destroy( ref m_StationInfo[ id ].Coin );
        }
      }
    }
  }
}
