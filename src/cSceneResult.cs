/*
 * Drives the result screen that follows a mission or a battle. Start picks the single or multi
 * layout, the play mode and the reward data, starts the result music and makes the sound-effect
 * players. A PlayMaker FSM calls the public methods in sequence, and they answer with events such
 * as TRANSITION, SWITCH_1 and SWITCH_2. Notify receives server replies and loaded asset bundles:
 * it chains the friend, weekly-history and challenge-mission requests, and it handles
 * friend-request, story and ranking results. Update runs the per-frame animations for the bonus
 * stars, the reward item reveal and the mileage gauge. Event score boards are loaded from asset
 * bundles chosen by the event session type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Library.Common;
using Switch;

/// ---------------------------------------------------------------
/// <summary>
///	シーンクラス：リザルト
///	@note		:	Result
/// </summary>
/// ---------------------------------------------------------------
[AddComponentMenu("Scripts/Scene/Result")]
[DisallowMultipleComponent]
public class cSceneResult : cScene
{
	#region Public Method
	/// <summary>
	/// Requests the music clip for the given type from the "scene/s_l_init" bundle. Playback does
	/// not start here: it starts in Notify, when the loaded object arrives with an AudioSource
	/// whose name begins with "bgm".
	/// </summary>
	public void ChangeSound( eBgmType bgm )
	{
		// The comparison casts this class's eBgmType to cSystem.eBgmType by integer value, so both
		// enums must keep their members in the same order. A repeated call with the current type
		// returns here and requests nothing.
		if( cSystem.now_bgm_type == (cSystem.eBgmType)bgm )
		{
			return;
		}
		// Every case loads from the same bundle, so its Hash and CRC are looked up once, before
		// the switch.
		cDatabaseManager.cAssetBundleDataInfo BundleInfo = cSystem.DatabaseMgr.GetAssetBundleInfo( "scene/s_l_init" );
		// The type is recorded before the load completes, so a second call with the same type
		// during the load stops at the early return.
		cSystem.now_bgm_type = (cSystem.eBgmType)bgm;
		// Each type maps to one asset name, from "bgm2" for Home through "bgm9" for Gatya. Title
		// has no case, so it only updates now_bgm_type and the fade below.
		switch( bgm )
		{
			case eBgmType.Home:               //	ホーム画面
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm2"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.Game:               //	ゲーム画面
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm3"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.Result:             //	リザルト画面
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm4"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.BulletTrain:        //	ガチャ：のぞみ
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm5"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
		break;
			case eBgmType.LimitedExpress:     //	ガチャ：リレー
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm6"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.RapidExpress:       //	ガチャ：恋の街
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm7"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.StationMaster:      //	ガチャ：ガールズトレイン
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm8"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
			case eBgmType.Gatya:			  //	ガチャ全般
				cSystem.AssetBundleMgr.RequestLoad<GameObject>( this
															  , "scene/s_l_init"
															  , "bgm9"
															  , BundleInfo.Hash
															  , BundleInfo.CRC );
				break;
		}
		// Runs for every type, including Title and types that skipped the request.
		cSystem.AudioMgr.FadeBGM(0.5f, 1.0f);
	}

	/// <summary>
	/// デイリーミッション完了チェック
	/// </summary>
	public void CheckDailyMission()
	{
		// Branches the FSM: SWITCH_2 when the daily mission is reported clear, SWITCH_1 otherwise.
		if( cSystem.IsDailyMissionClear() )
		{
			TransitionFSM( "SWITCH_2" );
		}
		else
		{
			TransitionFSM( "SWITCH_1" );
		}
	}
	/// <summary>
	/// フレンド状態取得
	/// </summary>
	public bool Action_GetFriend()
	{
		// Polled as a coroutine, started through PlayCoroutine. The first poll sends the
		// friend-info request and clears m_ApiConection, so later polls only wait for the reply.
		// Returns false while waiting and true once a GetFriendInfo reply stored in m_ConnectInfo
		// by Notify has been processed.
		if( m_ApiConection )
		{
			// フレンドリスト取得
			cSystem.ServerMgr.Connect_GetFriendInfo( this, cSystem.PrefMgr.UserData.Basic.UserId );
			m_ApiConection = false;
		}
		// 取得完了
		if( m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveGetFriendInfo )
		{
			// The type check skips replies of other kinds that Notify also writes into
			// m_ConnectInfo. Notify has already stored this reply with InitUserFriend; storing it
			// again here keeps UserFriend in step before the tallies.
			cServerConnectManager.cReceiveGetFriendInfo Data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetFriendInfo;
			// 取得したフレンド状態を保存
			cSystem.PrefMgr.UserData.InitUserFriend( Data );

			// フレンド数
			m_FriendNum = 0;
			// The three counters are rebuilt from scratch on each reply, so repeated polls never
			// add up twice.
			m_RequestNum = 0;
			m_AgreeNum = 0;
			// Tallies each friend entry by state. For example, states 1, 2, 2, 0 give m_FriendNum
			// 1, m_RequestNum 2 and m_AgreeNum 0; state 0 and any value outside 1 to 3 count
			// toward nothing.
			for( int RequestCnt = 0 ; RequestCnt < cSystem.PrefMgr.UserData.UserFriend.Num ; RequestCnt++ )
			{
				switch( cSystem.PrefMgr.UserData.UserFriend.Data[RequestCnt].friend_state )
				{
					case RESULT_FRIEND_STATE_FRIEND:
						m_FriendNum++;
					break;
					case RESULT_FRIEND_STATE_REQUEST:
						m_RequestNum++;
					break;
					case RESULT_FRIEND_STATE_AGREE:
						m_AgreeNum++;
					break;
				}
			}

			// Clearing Data means a later poll will not count the same reply again.
			m_ConnectInfo.Reset();
			// When IsFirstActionCoroutine does not report the current id, the id is cleared and
			// m_ApiConection is set again, so the next start sends a fresh request instead of
			// waiting forever.
			if( !IsFirstActionCoroutine( m_NowCoroutineId ) )
			{
				m_NowCoroutineId = -1;
				m_ApiConection = true;
			}

			return( true );
		}

		return( false );
	}
	/// <summary>
	/// フレンド状態取得API起動
	/// </summary>
	public void Action_ToGetFriend()
	{
		// Stores the coroutine id that Action_GetFriend checks once its reply has been handled.
		m_NowCoroutineId = PlayCoroutine( Action_GetFriend );
	}
	/// <summary>
	/// Does the same as Action_ToGetFriend. It is a second entry point for the FSM.
	/// </summary>
	public void ActionGetFriend_Connection()
	{
		m_NowCoroutineId = PlayCoroutine( Action_GetFriend );
	}

	/// <summary>
	/// Removes any object named "Event", which OnEventCheck and OnSetTournamentPop also look up by
	/// that name. Then it goes to Main, by way of StoryReadCheck when the mission has a follow-up
	/// scenario id greater than zero.
	/// </summary>
	public void OnGotoHome()
	{
		GameObject Desiroty = GameObject.Find( "Event" );
		if( Desiroty != null )
		{
			GameObject.Destroy( GameObject.Find( "Event" ) );
		}

		if( VELDANIA.MstMission.after_scenario_id > 0 )
		{
			StoryReadCheck();
		}
		else
		{
			cSystem.SceneCtrl.LoadLevel( "Main" ,true);
		}
	}

	/// <summary>
	/// Decides whether the mission's follow-up story plays before returning to Main. The story
	/// plays only when the scenario id is missing from STORY.READ_DATA and the local player's
	/// status shows the challenge as cleared.
	/// </summary>
	public void StoryReadCheck()
	{
		cPreferenceManager.cGameDataInfo.cStatusInfo selfPlayerData = null;
		// Finds the local player's status by matching the logged-in user id against each player
		// slot.
		for( int player_cnt = 0 ; player_cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; player_cnt++ )
		{
			if( cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status.user_id == cSystem.PrefMgr.UserData.Basic.UserId )
			{
				selfPlayerData = cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status;
				break;
			}
		}

		// Scans the whole read list. With a list of 10 and 12 and a follow-up id of 12, the flag
		// becomes true and the scene goes straight to Main.
		bool is_already_read = false;
		for( int count = 0 ; count < STORY.READ_DATA.scenario_num ; count++ )
		{
			if( STORY.READ_DATA.scenario_id_list[count] != VELDANIA.MstMission.after_scenario_id )
			{
				continue;
			}

			is_already_read = true;
		}

		// Because of short-circuit evaluation, ChallengeClear is read only when the scenario is
		// still unread.
		if( !is_already_read && selfPlayerData.ChallengeClear )
		{
			STORY.NEXT_STORY_SCENE( "Main" ,VELDANIA.MstMission.after_scenario_id );
		}
		else
		{
			cSystem.SceneCtrl.LoadLevel( "Main" ,true);
		}
	}

	public void OnGotoDailyMission()
	{
		cSystem.SceneCtrl.LoadLevel( "DailyMission" ,true);
	}

	/// <summary>
	/// Observer callback from the managers. Each SubjectData entry carries a Command and an
	/// Argument array. Server entries of type ConnectFinished fill m_ConnectInfo and then act by
	/// reply type. Base Notify runs at the end unless a friend-request server error with a code
	/// from 25000 to 25004 returns true early, which also skips any entries after it.
	/// </summary>
	public override bool Notify( cMonoBehaviourEx subject )
	{
		if( subject && subject.SubjectData != null )
		{
			if( subject is cServerConnectManager )
			{
				//	サーバー通信関連
				for( int i = 0; i < subject.SubjectData.Count(); i++ )
				{
					switch( subject.SubjectData[i].Command )
					{
						case cnxDefine.eSendType.ConnectFinished:
							// Layout of a finished reply: Argument[0] is the connect type,
							// Argument[1] is the reply object and Argument[2] is the connection
							// flag.
							m_ConnectInfo.Type		= (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
							m_ConnectInfo.Data		= subject.SubjectData[i].Argument[1];
							m_ConnectInfo.IsConnect	= (bool)subject.SubjectData[i].Argument[2];
							switch( m_ConnectInfo.Type )
							{

								//	FriendInfo
								case cServerConnectManager.eConnectType.GetFriendInfo:
									// First link of the start-up chain. It stores the friend list
									// and asks for the weekly history.
									cServerConnectManager.cReceiveGetFriendInfo Friend = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetFriendInfo;
									cSystem.PrefMgr.UserData.InitUserFriend( Friend );
									// The weekly-history reply is handled by the next case, which
									// then asks for challenge mission info.
									cSystem.ServerMgr.Connect_GetUserWeekHistory( this, cSystem.PrefMgr.UserData.Basic.UserId );
									break;

								//	GetUserWeekHistory
								case cServerConnectManager.eConnectType.GetUserWeekHistory:
									// Kept for SetTravelMemory, which reads the weekly totals and
									// ranks from it.
									m_pWeekHistory = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetUserWeekHistory;
									// Third request of the chain. Its reply ends the chain.
									cSystem.ServerMgr.Connect_GetChallengeMissionInfo( this, cSystem.PrefMgr.UserData.Basic.UserId );
									break;

								//	challenge
								case cServerConnectManager.eConnectType.GetChallengeMissionInfo:
									// Kept for setClearData, which reads the mission status from
									// it. TRANSITION tells the FSM that all three chained replies
									// have arrived.
									m_pChallengeMissionInfo = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetChallengeMissionInfo;
									TransitionFSM( "TRANSITION" );
									break;

								//	GetPlatinumRank
								case cServerConnectManager.eConnectType.GetPlatinumRank:
									cServerConnectManager.cReceiveGetPlatinumRank PlatinumRank = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetPlatinumRank;
									// Stores this month's platinum class, rank, score and
									// aggregation period for SetPlatinumRanking.
									m_PlatinumType = PlatinumRank.user_rank.this_month.type;
									m_PlatinumRank = PlatinumRank.user_rank.this_month.rank;
									m_PlatinumScore = PlatinumRank.user_rank.this_month.point;
									m_PlatinumStart = PlatinumRank.user_rank.this_month.aggregate_start;
									m_PlatinumEnd = PlatinumRank.user_rank.this_month.aggregate_end;
									TransitionFSM( "TRANSITION" );
									break;

								//	GetPlatinumRankingInfo
								case cServerConnectManager.eConnectType.GetPlatinumRankingInfo:
									// The ranking-info reply replaces only the period start and
									// end, and leaves the class, rank and score from
									// GetPlatinumRank unchanged.
									cServerConnectManager.cReceiveGetRankingInfo PlatinumTerm = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetRankingInfo;
									m_PlatinumStart = PlatinumTerm.ranking_start;
									m_PlatinumEnd = PlatinumTerm.ranking_end;
									TransitionFSM( "TRANSITION" );
									break;


								//	FriendRequest
								case cServerConnectManager.eConnectType.FriendRequest:
									// m_nFriendSendno, set earlier by OnBtnFriendRequest1 to 3,
									// selects which Player row this reply updates.
									cServerConnectManager.cReceiveFriendRequest Request = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveFriendRequest;
									//	申請成功
									if( Request.result == 1 )
									{
										// On success the row's button is relabelled "申請中" and
										// disabled, m_RequestNum grows by one, the pending-request
										// summary is rewritten and the FSM receives GOTO.
										GameObject txt_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add/Text").gameObject;
										Text txt_cp = txt_go.gameObject.GetComponent<Text>();
										txt_cp.text = "申請中";
										GameObject btn_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add").gameObject;
										Button btn_cp = btn_go.gameObject.GetComponent<Button>();
										btn_cp.interactable = false;
										m_RequestNum++;
										GameObject pop_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Friend/TextRequest").gameObject;
										Text pop_cp = pop_go.gameObject.GetComponent<Text>();
										pop_cp.text = "フレンド申請中 " + m_RequestNum + "人";
										_PlayMakerFSM.Fsm.Event( "GOTO" );
									}
									//	申請失敗
									else
									{
										// Maps failure codes to popup events: 25000 gives MAXNUM,
										// 25001 gives MAXNUMPARTHER, and 25002 to 25004 all give
										// ALREADY. Any other code sends no event.
										switch( Request.code )
										{
											//	25000 フレンド数がいっぱい
											case 25000:
												_PlayMakerFSM.SendEvent( "MAXNUM" );
												break;
											//	25001 フレンド申請先の数がいっぱい
											case 25001:
												_PlayMakerFSM.SendEvent( "MAXNUMPARTHER" );
												break;
											//	25002 相手が自分をブロック
											case 25002:
												_PlayMakerFSM.SendEvent( "ALREADY" );
												break;
											//	25003 相手から申請がきている
											case 25003:
												_PlayMakerFSM.SendEvent( "ALREADY" );
												break;
											//	25004 自分が相手にフレンド申請済
											case 25004:
												_PlayMakerFSM.SendEvent( "ALREADY" );
												break;
										}
									}
									break;


								case cServerConnectManager.eConnectType.GetStoryInfo:
									// Stores the fetched read list in STORY.READ_DATA, where
									// StoryReadCheck later looks. If the follow-up scenario is not
									// yet in the list, the read is reported to the server, and the
									// StoryRead reply below opens the story. Otherwise Main loads
									// at once.
									cServerConnectManager.cReceiveGetStoryInfo read_data = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetStoryInfo;
									bool IsReadCheckEndFlg = false;
									for( int count = 0 ; count < read_data.scenario_num ; count++ )
									{
										if( read_data.scenario_id_list[count] == VELDANIA.MstMission.after_scenario_id )
										{
											IsReadCheckEndFlg = true;
										}
									}
									STORY.READ_DATA = read_data;

									if( !IsReadCheckEndFlg )
									{
										cSystem.ServerMgr.Connect_StoryRead( this ,cSystem.PrefMgr.UserData.Basic.UserId ,VELDANIA.MstMission.after_scenario_id );
									}
									else
									{
										cSystem.SceneCtrl.LoadLevel( "Main" ,true);
									}
									break;
								case cServerConnectManager.eConnectType.StoryRead:
									// Reached after the story read has been reported. It opens the
									// follow-up story, which leads on to Main.
									STORY.NEXT_STORY_SCENE( "Main" ,VELDANIA.MstMission.after_scenario_id );
									break;
							}
							break;
						// Connection errors, timeouts and master updates get no handling in this
						// class; the loop moves on and base Notify still runs.
						case cnxDefine.eSendType.ConnectError:
							break;
						case cnxDefine.eSendType.ConnectTimeOut:
							break;
						case cnxDefine.eSendType.ServerError:
						{
							GameObject txt_go = null;
							Text txt_cp = null;
							GameObject btn_go = null;
							Button btn_cp = null;

							// Argument[3] carries the server error code. Codes 25002 to 25004 also
							// fix the selected row's label, to "フレンド", "承認待ち" or "申請中", and
							// disable its button so the request cannot be sent again. 25003 sends
							// WAIT_REQUEST instead of ALREADY.
							switch( (int)subject.SubjectData[i].Argument[3] )
							{
								// 送信エラー
								//	25000 自分のフレンド数がいっぱい
								case 25000:
									_PlayMakerFSM.SendEvent( "MAXNUM" );
									return true;
								//	25001 フレンド申請先の数がいっぱい
								case 25001:
									_PlayMakerFSM.SendEvent( "MAXNUMPARTHER" );
									return true;
								//	25002 相手が自分をブロック
								case 25002:
									_PlayMakerFSM.SendEvent( "ALREADY" );
									txt_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add/Text").gameObject;
									if ( txt_go != null )
									{
										txt_cp = txt_go.gameObject.GetComponent<Text>();
										txt_cp.text = "フレンド";
									}
									btn_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add").gameObject;
									if ( btn_go != null ) {
										btn_cp = btn_go.gameObject.GetComponent<Button>();
										btn_cp.interactable = false;
									}
									return true;
								//	25003 相手から申請がきている
								case 25003:
									_PlayMakerFSM.SendEvent( "WAIT_REQUEST" );
									txt_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add/Text").gameObject;
									if ( txt_go != null )
									{
										txt_cp = txt_go.gameObject.GetComponent<Text>();
										txt_cp.text = "承認待ち";
									}
									btn_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add").gameObject;
									if ( btn_go != null ) {
										btn_cp = btn_go.gameObject.GetComponent<Button>();
										btn_cp.interactable = false;
									}
									return true;
								//	25004 自分が相手にフレンド申請済
								case 25004:
									_PlayMakerFSM.SendEvent( "ALREADY" );
									txt_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add/Text").gameObject;
									if ( txt_go != null )
									{
										txt_cp = txt_go.gameObject.GetComponent<Text>();
										txt_cp.text = "申請中";
									}
									btn_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + m_nFriendSendno + "/Add").gameObject;
									if ( btn_go != null ) {
										btn_cp = btn_go.gameObject.GetComponent<Button>();
										btn_cp.interactable = false;
									}
									return true;
							}
							// Error codes not listed fall through to the remaining entries and to
							// base Notify.
							break;
						}
						case cnxDefine.eSendType.MasterUpdate:
							break;
					}
				}
			}
			else if( subject is cAssetBundleManager )
			{
				for( int i=0; i<subject.SubjectData.Count(); i++ )
				{
					switch( subject.SubjectData[i].Command )
					{
						// AssetBundle 取得完了通知
						case cnxDefine.eSendType.GetAssetBundle:
							// Argument[0] is the loaded asset. Only GameObjects that carry an
							// AudioSource are handled here.
							object obj_value = subject.SubjectData[i].Argument[0];
							GameObject GameObj = obj_value as GameObject;
							if( GameObj != null )
							{
								AudioSource AudioSource = GameObj.GetComponent<AudioSource>();
								if( AudioSource )
								{
									// Clips named "bgm…" become the current music: the snapshot is
									// switched, the listener enabled, and the clip registered and
									// played by name. Other clips are only registered.
									if( AudioSource.name.StartsWith("bgm") )
									{
										cSystem.AudioMgr.ChangeSnapshot( cAudioManager.eSnapshot.Main, 0.0f );
										cSystem.AudioMgr.ActiveListener( true );
										cSystem.AudioMgr.RegisterDirect( AudioSource );
										cSystem.AudioMgr.PlayBGM( AudioSource.name );
									}
									else
									{
										cSystem.AudioMgr.RegisterDirect( AudioSource );
									}
								}
							}
							break;
					}
				}
			}
		}
		// Runs after the local handling, except for the early returns in the server-error branch.
		return( base.Notify( subject ) );
	}

	/// <summary>
	/// Skips the rank-up panel with SWITCH_2 unless the result reports a level-up. Otherwise it
	/// fills the before and after panels and sends SWITCH_1.
	/// </summary>
	public void checkRankUp()
	{
		if( EndMissionInfo.leveled_up != 1 )
		{
			_PlayMakerFSM.SendEvent( "SWITCH_2" );
		}
		else
		{
			// The "before" text must be built before the stored values are overwritten below. Each
			// panel shows three lines: rank, maximum stamina and friend limit, for example
			// "9\n50\n30" before and "10\n52\n32" after.
			m_Before.text  = "" + cSystem.PrefMgr.UserData.Basic.Rank      + "\n" +  cSystem.PrefMgr.UserData.Basic.StaminaMax      + "\n" +  cSystem.PrefMgr.UserData.Basic.FriendMaxNum;
			m_Aftore.text  = "" + EndMissionInfo.user_data.user_rank   + "\n" + EndMissionInfo.user_data.stamina_max   + "\n" + EndMissionInfo.user_data.friend_max_num;
			if ( cSystem.PrefMgr.UserData != null )
			{
				cSystem.PrefMgr.UserData.Basic.Rank = EndMissionInfo.user_data.user_rank;
				cSystem.PrefMgr.UserData.Basic.Stamina = EndMissionInfo.user_data.stamina;
				cSystem.PrefMgr.UserData.Basic.StaminaMax = EndMissionInfo.user_data.stamina_max;
				cSystem.PrefMgr.UserData.Basic.StaminaEndTime = EndMissionInfo.user_data.stamina_end_time;
				cSystem.PrefMgr.UserData.Basic.FriendMaxNum = EndMissionInfo.user_data.friend_max_num;
			}
			_PlayMakerFSM.SendEvent( "SWITCH_1" );
		}
	}

	/// <summary>
	/// Uses the object named "Event" as the sign that an event result is pending: SWITCH_1 when it
	/// exists, SWITCH_2 when it does not.
	/// </summary>
	public void OnEventCheck()
	{
		GameObject _Event = GameObject.Find("Event");
		if ( _Event != null )
		{
			TransitionFSM( "SWITCH_1" );
		}
		else
		{
			TransitionFSM( "SWITCH_2" );
		}
	}

	/// <summary>
	/// Loads the prefab "event/result/&lt;name&gt;" under m_Popup through a cModelAutoBind. Once
	/// the load finishes, the callback places the clone and fills it.
	/// </summary>
	public void GetAssetBundleData(string asset_bundle_name)
	{
		var asset_path = "event/result/" + asset_bundle_name;
		var settings = m_Popup.AddComponent<cModelAutoBind>();
		settings.AssetBundleName = asset_path;
		settings.AssetName = asset_bundle_name;
		settings.IsResetTransform = false;
		// ロード終了時コールバック
		settings.OnLoadFinished = () =>
		{
			// The session is looked up again inside the callback, so the popup fill uses the
			// session that is current when the load finishes.
			cServerConnectManager.cEventSessions eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );
			var subtype = string.Empty;
            var objName = event_objectNames[eventSession.type] + subtype;
			var obj = m_Popup.Child(objName + "(Clone)");
			// The clone's "(Clone)" suffix is removed because SetScoreBoardPopup finds the board
			// by its plain name. For type 7, "R_PassengerPopup(Clone)" becomes "R_PassengerPopup".
			var name = obj.name.Replace("(Clone)", string.Empty);
            obj.name = name;
            // 配置
            obj.transform.localPosition = settings.LoadedLocalPosition;
            obj.transform.localEulerAngles = settings.LoadedLocalEulerAngle;
            obj.transform.localScale = settings.LoadedLocalScale;
			// Applies the local position, rotation and scale that cModelAutoBind reports for the
			// loaded model. IsResetTransform was set to false above.
			SetScoreBoardPopup(eventSession.type);
		};
	}

    /// <summary>
    /// Entry point for event score boards. The session type chooses the bundle name, and
    /// GetAssetBundleData does the rest once the load completes.
    /// </summary>
    public void SetEventScoreBoard()
    {
        // イベント情報を取得
        var eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );
      	// event_assetNames covers types 0 to 11, and types 0 and 1 map to an empty name. For
      	// example, type 9 loads "r_pacmanpopup".
      	var name = event_assetNames[eventSession.type];
		GetAssetBundleData(name);
    }

	/// <summary>
	/// Finds the loaded board by the object name for its type and runs that type's fill method. It
	/// then sets the font on every text and shows the board.
	/// </summary>
	public void SetScoreBoardPopup(int type)
	{
		var scoreBoardName = event_objectNames[type];
        m_ScoreBoard = m_Popup.Child(scoreBoardName);
		// スコアボードタイプによって好きな関数を実行できる
		switch( type )
		{
			case 2:
				OnSetEventPop();
				break;
			// Types 3 and 4 share the tournament board, which picks its score block by type. Type
			// 6 fills the background first and then the present boxes.
			case 3:
			case 4:
				OnSetTournamentPop();
				break;
			case 5:
				OnSetThanksPop();
				break;
			case 6:
				OnSetPresentPop();
				OnSetPresentPopAfter();
				break;
			case 7:
				OnSetPassengerPopup();
				break;
			case 8:
				OnSetValentinePopup();
				break;
			case 9:
				OnSetPackManPopup();
				break;
			case 10:
				OnSetTagmatchPopup();
				break;
			case 11:
				OnSetOnefesPopup();
				break;
		}

		// 先にフォントを非同期で取得しようとするとエラーがでるので
		// フォントは後で変更してもらう
		var texts = m_ScoreBoard.AllChildren();
		// Visits every descendant of the board and gives each UI Text the bundled font from
		// Resources.
		foreach (var obj in texts)
		{
			if( obj.GetComponent<UnityEngine.UI.Text>() != null )
			{
				obj.GetComponent<UnityEngine.UI.Text>().font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			}
		}
		// ボードを表示
		m_ScoreBoard.SafeSetActivate( true );
	}

	/// <summary>
	/// Places the board's close button. EventButton is the default; type 9 uses PacmanButton and
	/// type 8 uses ValentineOk. Only OnSetPackManPopup passes a type, so the other boards get
	/// EventButton.
	/// </summary>
	public void OnButtonSetting( Vector3 pos, int type = -1 )
	{
		GameObject buttonObj = m_Popup.Child( "EventButton" );

		switch( type )
		{
			case 9:
				buttonObj = m_Popup.Child( "PacmanButton" );
				break;
			case 8:
				buttonObj = m_Popup.Child( "ValentineOk" );
				break;
		}

		buttonObj.SetActive( true );
		buttonObj.transform.localPosition = pos;
		// The current board's cResultPopup receives the chosen button.
		var resultScoreBoard = m_ScoreBoard.GetComponent<cResultPopup>();
		resultScoreBoard.LeftButtonSetting( buttonObj );

	}

	#region 各イベント
	/// <summary>
	/// Fills the point-event board: a background named after the session type, the points gained
	/// this play and in total, and either a present notice or the progress toward the next reward.
	/// </summary>
	public void OnSetEventPop()
	{
		// イベント情報を取得
		var eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );
		// 画像をセット
		var bgName = "score_bg_" + eventSession.type;
		// The background comes from "event/tyoujou/score_bg_<type>". The load callback is empty.
		var bg_image_bind = cGraphicAutoBind.Create( m_ScoreBoard, "event/tyoujou/" + bgName, bgName );
		bg_image_bind.OnLoadFinished = () =>
		{
		};
		// 表示テキストをセット
		m_ScoreBoard.GetComponentInChild<Text>("RemainingPointText").text = string.Format("{0} {1} 獲得しました!", eventSession.point_name, VELDANIA.RewardEvent.gain_event_point );
		m_ScoreBoard.GetComponentInChild<Text>("ScoreBack/Text").text = "現在の" + eventSession.point_name;
		m_ScoreBoard.GetComponentInChild<Text>("ScoreBack/Num").Text(VELDANIA.RewardEvent.event_point);

		// プレゼントがあるかどうか
		if (VELDANIA.RewardEvent.received_point_reward_list.Length > 0) 
		{
			m_ScoreBoard.Child( "PresentTextRed" ).SetActive( true );
			m_ScoreBoard.Child( "PresentTextBlue" ).SetActive( false );
			m_ScoreBoard.GetComponentInChild<Text>("PresentTextRed").text = eventSession.point_name + "ボーナス報酬があります。\nプレゼントボックスからお受け取り下さい。";
		} else {
			// With no rewards received this play, the blue text shows the progress to the next
			// reward instead of the red present notice.
			m_ScoreBoard.Child( "PresentTextRed" ).SetActive( false );
			m_ScoreBoard.Child( "PresentTextBlue" ).SetActive( true );

			// 次の報酬の文言
			foreach( cServerConnectManager.cNextRewardData next_reward in VELDANIA.RewardEvent.next_reward)
			{
				int next_point = cSystem.DatabaseMgr.RewardNextPoint(VELDANIA.MstEvent.event_session_id,  VELDANIA.RewardEvent.event_point);
				if(next_point > 0)
					next_point -= VELDANIA.RewardEvent.event_point;
				// Each pass overwrites the same label, so the last next_reward entry is the one
				// shown. With entries of 500 and 1000, the text reads "あと 1000 ポイントで…".
				m_ScoreBoard.GetComponentInChild<Text>("PresentTextBlue").text = string.Format("あと {0} ポイントで\n報酬がもらえます！", next_reward.point);
			}

			// An empty next_reward list means every reward has been earned, and replaces the text
			// with "全報酬獲得済み".
			if(VELDANIA.RewardEvent.next_reward.Length < 1)
			{
				m_ScoreBoard.GetComponentInChild<Text>("PresentTextBlue").text = "全報酬獲得済み";
			}
		}

		// ボタンの位置を設定
		OnButtonSetting(new Vector3(0f,-249f, 0f), -1);

	}
	/// <summary>
	/// Fills the tournament board from the cEvent component on the object named "Event". That
	/// object's type, 3 or 4, chooses both the background and the score block.
	/// </summary>
	public void OnSetTournamentPop()
	{
		cEvent _event = GameObject.Find("Event").GetComponent<cEvent>();
		// 画像をセット
		var bg = m_ScoreBoard.Child("ScoreBoardBG");
		// The background name uses the cEvent type, not the session type, for example
		// "score_board_result_3". Its native size is applied once it loads.
		var bgName = "score_board_result_" + _event.type;
		var bg_image_bind = cGraphicAutoBind.Create( bg, "event/tournament/" + bgName, bgName );
		bg_image_bind.OnLoadFinished = () =>
		{
			bg.GetComponent<Graphic>().SetNativeSize();
		};
		
		// スコア設定
		GameObject score = null;
		// Type 3 shows YosenScore and type 4 shows KessyoScore. The block is activated below.
		if (_event.type == 3)
			score = m_ScoreBoard.Child("ScoreBoard/YosenScore");
		else if (_event.type == 4)
			score = m_ScoreBoard.Child("ScoreBoard/KessyoScore");

		score.SetActive(true);

		// Writes each past score to Score1, Score2 and so on, and sums them. A history of 120 and
		// 80 shows 120 and 80, with a Total of 200.
		var sum = 0;
		for (var i = 0; i < VELDANIA.RewardEvent.point_history.Length; i++)
		{
			score.GetComponentInChild<Text>("Score" + (i + 1)).Text(VELDANIA.RewardEvent.point_history[i]);
			sum += VELDANIA.RewardEvent.point_history[i];
		}

		score.GetComponentInChild<Text>( "Total" ).Text( sum );

		m_ScoreBoard.GetComponentInChild<Text>("ScoreBoard/BestScore/Text").Text(VELDANIA.RewardEvent.event_point);
		var ranking = VELDANIA.RewardEvent.rank.ToString();
		// A rank of zero or less is shown as "-".
		if (VELDANIA.RewardEvent.rank <= 0)
			ranking = "-";
		m_ScoreBoard.GetComponentInChild<Text>("ScoreBoard/Ranking/Text").text = ranking;

		// The right button only closes the board, by sending TRANSITION. The listener is added on
		// every call.
		var btn = m_ScoreBoard.GetComponentInChild<Button>("RightButton");
		// ボタンを押したときに閉じるだけ
		btn.onClick.AddListener(() =>
		{
			TransitionFSM("TRANSITION");
		});
	}
	/// <summary>
	/// Fills the shared-points board. Each player gets a row cloned from the hidden "User"
	/// template, and the board shows the summed points, the player's own points and rank, and an
	/// area label when the event is grouped.
	/// </summary>
	public void OnSetThanksPop()
	{
		// 画像をセット
		var bgName = $"score_board_{5}";
		var bg_image_bind = cGraphicAutoBind.Create( m_ScoreBoard, "event/thanks/" + bgName, bgName );
		// プレイヤー情報
		var user_player = m_ScoreBoard.Child( "Content/Users/User" );
		var users = m_ScoreBoard.Child( "Content/Users" );

		//ユーザー名、スコアのプレハブを生成する
		int AllTotalScore = 0;
		for( int cnt = 0 ; cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; cnt++ )
		{
		  cPreferenceManager.cGameDataInfo.cStatusInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status;

			// Each clone is named by its player index and placed at local z 0 under the same
			// parent.
			var user = Instantiate( user_player );
			user.transform.SafeSetParent( users );
			user.name = cnt.ToString();
			user.SafeSetActivate( true );
			user.transform.SetLocalPositionZ(0);

            user.GetComponentInChild<cAvatarIcon>( "Avatar/Image (1)" ).SetAvatarID( player_data.Avatar, true );

            // The player-number icon is chosen by index: index 0 loads "icon_num_player_01".
            user.GetComponentInChild<UnityEngine.UI.RawImage>( "player_num" ).texture = Resources.Load("Texture/UI/Graphics/Common/player_icon/icon_num_player_0"+(cnt+1)) as UnityEngine.Texture2D;
            user.GetComponentInChild<Text>("Name").text = NGC.MaskProfanityWordsInText(player_data.Name);
			// Shown points are Point multiplied by EvPointRate, with thousands separators. Point
			// 1200 at rate 1.5 shows "獲得鉄P：1,800". The same value, truncated to int, adds to the
			// total.
			user.GetComponentInChild<Text>("Getpoint").text = $"獲得鉄P：{player_data.Point*player_data.EvPointRate:#,0}";
			var frame = user.Child( "Avatar/PRankFrame" );
			var image = frame.GetComponent<Image>();
			var rank = player_data.PRank;
			// PRank is clamped into the RankResource range, so out-of-range ranks show the first
			// or last frame.
			rank = Mathf.Clamp(rank, 0, (RankResource.Length - 1));
			image.sprite = RankResource[rank];
			AllTotalScore += (int)(player_data.Point*player_data.EvPointRate);
		}
		m_ScoreBoard.GetComponentInChild<Text>("AllPoint/Point").text = $"{AllTotalScore:#,0}";
		// 自分の獲得鉄Pなど
		m_ScoreBoard.GetComponentInChild<Text>("ResultBoard/MyPoint").text = $"{VELDANIA.RewardEvent.event_point:#,0}";
		m_ScoreBoard.GetComponentInChild<Text>("ResultBoard/Ranking").text= $"{VELDANIA.RewardEvent.rank}位";
		//どのエリアのが多いか
		var areaNames = new string[]
		{
			"-----",
			"北海道エリア",
			"東日本エリア",
			"東海エリア",
			"西日本エリア",
			"四国エリア",
			"九州エリア"
		};
		// For grouped sessions (group_flg 1), cSystem.m_EventGroupId picks the area name: 0 shows
		// dashes, and 1 to 6 are areas.
		var group = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id);
		if( group.group_flg == 1 )
		{
			m_ScoreBoard.GetComponentInChild<Text>("ResultBoard/MyPointText").text = "My鉄P：\n" + areaNames[cSystem.m_EventGroupId] + "：";
		}

		// ボタンの位置を設定
		OnButtonSetting(new Vector3(3f,-471f, 0f));
	}
	/// <summary>
	/// Sets only the present-box background, "score_bg_&lt;challenge_mission_id&gt;_&lt;type&gt;"
	/// from "event/tukamaeru/". It does nothing when VELDANIA.RewardEvent is null. The boxes come
	/// from OnSetPresentPopAfter.
	/// </summary>
	public void OnSetPresentPop()
	{
		if (VELDANIA.RewardEvent != null)
		{
			// イベント情報を取得
			var eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.SessionID );
			// 画像をセット
			var dirPath1 = "event/tukamaeru/";
			var bgName1 = $"score_bg_{VELDANIA.MstEvent.challenge_mission_id}_{eventSession.type}";
			var bg_image_bind1 = cGraphicAutoBind.Create( m_ScoreBoard, dirPath1 + bgName1, bgName1 );
			bg_image_bind1.OnLoadFinished = () =>
			{
				
			};
		}
	}
	/// <summary>
	/// Shows the presents in two stages. First up to 16 animated boxes, one per present, load and
	/// open one after another. After a delay, the box panel is swapped for a flat list of every
	/// present.
	/// </summary>
	public void OnSetPresentPopAfter()
	{
		// Rarity indexes both tables: 1 is bronze, 2 silver and 3 gold. Index 0 is empty.
		var imageNames = new string[]
		{
			string.Empty,
			"prebox_r", // ブロンズ
			"prebox_s", // シルバー
			"prebox_g"  // ゴールド
		};
		var object2Names = new string[]
		{
			string.Empty,
			"PreBox_R",	// ブロンズ
			"PreBox_S", // シルバー
			"PreBox_G"  // ゴールド
		};

		//プレゼントがあるかどうか
		if (EndMissionInfo.present_data == null || (EndMissionInfo.present_data.Length == 0))
		{
			m_ScoreBoard.GetComponentInChild<Text>( "NoPresent" ).SafeSetActivate( true );
			m_ScoreBoard.GetComponentInChild<Text>( "NoPresent" ).enabled = true;
			var scrollbar = m_ScoreBoard.Child( "panel/scrollbar" );
			scrollbar.SetActive( false );
			OnButtonSetting(new Vector3(0f,-487f, 0f));
		}
		else
		{
			//演出1 プレゼントのレア度分だけプレハブを生成する（ブロンズ、シルバー、ゴールド）
			if (EndMissionInfo.present_data != null)
			{
				// At most 16 boxes are built, to match the 16 slots of PreBox_sub and rr. Indexes
				// past the present count are skipped.
				var count = 16;

				//プレハブ生成
				for (var i = 0; i < count; i++)
				{
					if (i >= EndMissionInfo.present_data.Length) 
					{
						continue;
					}

					var itemId   = GetItemId(EndMissionInfo.present_data[i].item_id);
					var item_id_2 = EndMissionInfo.present_data[i].item_id;
					var item_type = EndMissionInfo.present_data[i].item_type;
					var rarity = EndMissionInfo.present_data[i].rarity;
					// rr and PreBox_sub keep each slot's rarity and box so that the final load
					// callback can reach every box.
					rr[i] = rarity;


					var present_parent = m_ScoreBoard.Child( "panel/list" );
					var copy_obj = (GameObject) Instantiate( m_ScoreBoard.Child( "panel/list/PreBox" ) );
					copy_obj.name = "" + i;
					var itemObjIdx = copy_obj;
					// itemObjIdx and rarity are declared inside the loop, so each load callback
					// captures its own box and rarity.
					PreBox_sub[i] = itemObjIdx;

			        itemObjIdx.transform.SafeSetParent( present_parent );
			        itemObjIdx.SetActive( true );

			        // Each box loads the prefab for its rarity from "event/tukamaeru/<image name>"
			        // and resets its transform.
			        var settings = itemObjIdx.AddComponent<cModelAutoBind>();
			        settings.AssetBundleName = "event/tukamaeru/" + imageNames[rarity];
			        settings.AssetName = object2Names[rarity];
			        settings.IsResetTransform = true;
			        // ロード終了時のコールバック
			        settings.OnLoadFinished = () =>
			        {
				        var PresentOBJ = itemObjIdx.Child( object2Names[rarity] + "(Clone)");
				        var itemImage = itemObjIdx.GetComponentInChild<SpriteRenderer>(object2Names[rarity] + "(Clone)/item_dummy");

				        var animation = itemObjIdx.GetComponentInChild<Animator>(object2Names[rarity] + "(Clone)");

				        PresentOBJ.SafeSetActivate( true );
				        animation.speed = 0;

				        // Counts finished loads across all callbacks. Whichever callback finishes
				        // last starts the reveal for every box.
				        m_loadcount++;

				        // Uses the same 16 cap as the build loop. With 20 presents the reveal
				        // waits for 16 loads.
				        var count2 = EndMissionInfo.present_data.Length;
						if (count2 >= 16)
						{
							count2 = 16;
						}

				        if (m_loadcount >= count2)
						{
							//演出2 プレゼント表示
							for (var ii = 0; ii < count2; ii++)
							{
								// The second stage looks up each box's animator and item sprite
								// again through the rarity saved in rr.
								var animation2 = PreBox_sub[ii].GetComponentInChild<Animator>(object2Names[rr[ii]] + "(Clone)");
								var itemImage2 = PreBox_sub[ii].GetComponentInChild<SpriteRenderer>(object2Names[rr[ii]] + "(Clone)/item_dummy");

								itemId = GetItemId(EndMissionInfo.present_data[ii].item_id);
								item_id_2 = EndMissionInfo.present_data[ii].item_id;
								item_type = EndMissionInfo.present_data[ii].item_type;

								// Ordinary items take a sprite from Resources by icon id. Train
								// cards load their icon, with the card id padded to four digits
								// (27 becomes "0027"), into a temporary Image, then copy the
								// sprite and scale it to 0.74.
								if( item_type != (int)eItemType.CARD )
								{
							        itemImage2.sprite =  Resources.Load<Sprite>("Texture/Item/item_"+itemId);
								} else {
									cServerConnectManager.cTrainCardData pTrainInfo = cSystem.DatabaseMgr.GetTrainInfo( EndMissionInfo.present_data[ii].item_id );
									if( pTrainInfo != null )
									{
										var bundleName = "train_card_icon_" + pTrainInfo.card_id.ToString( "D4" );
										var sourceImage = new GameObject();
										var image = sourceImage.AddComponent<Image>();
										var bind = cGraphicAutoBind.Create(image, "traincard/traincard_icon_list/" + bundleName, bundleName);
										bind.OnLoadFinished = () =>
										{
											itemImage2.sprite = image.sprite;
											image.SetNativeSize();
											itemImage2.transform.SetLocalScale( 0.74f );
										};
									}
								}

								// ちょっとずつずらして出す
								StartCoroutine( DelayMethod( ii * 0.2f, () =>
								{
									// Runs ii × 0.2 seconds after the reveal starts, so the box at
									// index 3 opens 0.6 s after the first. Each box's animator was
									// held at speed 0 on load, and the sound plays once per box.
									animation2.speed = 1;
								    m_GetItemSE.Play();
								}));
							}
						}
			        };
				}
			}

			// アイテムリストを生成する
			for (var i = 0; i < EndMissionInfo.present_data.Length; i++)
			{
				// The flat list is not capped and covers every present, each shown with its icon
				// and a count formatted by CreateItemText.
				var itemId = GetItemId(EndMissionInfo.present_data[i].item_id);
				var item_id = EndMissionInfo.present_data[i].item_id;
				var item_type = EndMissionInfo.present_data[i].item_type;

				var image = Instantiate( m_ScoreBoard.Child( "panel/list_item/item_base" ) );
				var parent = m_ScoreBoard.Child( "panel/list_item" );

			    var texture = image.GetComponent<RawImage>();

				// Card icons bind straight into the row's RawImage. Other items keep the template
				// texture when Resources has no icon.
				if( item_type != (int)eItemType.CARD )
				{
					// アイコン
					var tex = Resources.Load<Texture2D>("Texture/Item/item_"+itemId);
					if (tex != null)
						texture.texture = tex;
				} else {
					// 電車カードはアイコンを変更
					cServerConnectManager.cTrainCardData pTrainInfo = cSystem.DatabaseMgr.GetTrainInfo( EndMissionInfo.present_data[i].item_id );
					if( pTrainInfo != null )
					{
						var bundleName = "train_card_icon_" + pTrainInfo.card_id.ToString( "D4" );
						var bind = cGraphicAutoBind.Create(texture, "traincard/traincard_icon_list/" + bundleName, bundleName);
					}
				}

				// 個数
				var itemNum = image.Child( "item_about_frame/item_num" );
				itemNum.SetActive( true );

				var text = image.GetComponentInChild<UnityEngine.UI.Text>("item_about_frame/item_num");
				CreateItemText(item_type, item_id, EndMissionInfo.present_data[i].item_num.ToString(), ref text);

				image.SafeSetParent( parent );
				image.SetActive( true );
			}

			// The swap delay uses the same 16 cap. Five presents give 5 × 2 × 0.16 + 0.7 = 2.3
			// seconds before the list replaces the boxes.
			var count3 = EndMissionInfo.present_data.Length;
			if (count3 >= 16)
			{
				count3 = 16;
			}

			StartCoroutine( DelayMethod( count3*2*0.16f+0.7f, () =>
			{
				var panel = m_ScoreBoard.Child( "panel/list" );
				panel.SetActive( false );
				var panel2 = m_ScoreBoard.Child( "panel/list_item" );
				panel2.SetActive( true );
			}));
			OnButtonSetting(new Vector3(0f,-487f, 0f));
		}
	}
	/// <summary>
	/// Fills the passenger board. Three passenger counts are multiplied by the session's rarity
	/// points, summed, then scaled by a satisfaction percentage chosen by the player's finishing
	/// rank.
	/// </summary>
	public void OnSetPassengerPopup()
	{
		// Player Data
		cPreferenceManager.cGameDataInfo.cStatusInfo selfPlayerData = null;
		// Finds the local player's status by user id. The counts below are read from it.
		for( int player_cnt = 0 ; player_cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; player_cnt++ )
		{
			if( cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status.user_id == cSystem.PrefMgr.UserData.Basic.UserId )
			{
				selfPlayerData = cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status;
				break;
			}
		}

		// 乗り分け情報を配列にする
		int a_val = selfPlayerData.PassengerCount[0];
		int b_val = selfPlayerData.PassengerCount[1];
		int c_val = selfPlayerData.PassengerCount[2];

		// ポイントリスト
		var pointList = cSystem.DatabaseMgr.GetEventRarities(VELDANIA.SessionID);
		var ratioList = new List<int>();
		for (var j = 0; j < pointList.Length; j++)
		{
			ratioList.Add(pointList[j].point);
		}
		// 獲得ポイント
		var A_val = a_val * ratioList[0];
		// Each count is multiplied by the matching rarity point, so the first three rarities of
		// the session are used.
		var B_val = b_val * ratioList[1];
		var C_val = c_val * ratioList[2];

		// 自分の順位
		var myRank = cSystem.PrefMgr.UserData.GameResultRanking;

		// 満足度%
		var satisfactionLevel = new List<int>();
		satisfactionLevel.Add(VELDANIA.MstEvent.point_rank_1);
		satisfactionLevel.Add(VELDANIA.MstEvent.point_rank_2);
		satisfactionLevel.Add(VELDANIA.MstEvent.point_rank_3);
		satisfactionLevel.Add(VELDANIA.MstEvent.point_rank_4);

		// myRank comes from GameResultRanking and indexes the four point_rank entries as myRank −
		// 1, so it covers ranks 1 to 4.
		var satRatio = (float)satisfactionLevel[myRank - 1] / 100f;

		// 背景画像をセット
		var dirPath1 = "event/ekiden/";
		var bgName1 = $"score_bg_{7}";
		var bg_image_bind1 = cGraphicAutoBind.Create( m_ScoreBoard, dirPath1 + bgName1, bgName1 );
		bg_image_bind1.OnLoadFinished = () =>
		{
			
		};

		// 弱乗り，強乗り，満員
		var content = m_ScoreBoard.Child( "Content" );

		// 弱乗り
		var weak = content.Child( "weak" );
		weak.GetComponentInChild<Text>( "people" ).text = $"{a_val:#,0}"; //乗客人数
		weak.GetComponentInChild<Text>("GuestPoint").text = $"{A_val:#,0}";
		// 弱乗り画像をセット
		var weak_Image = weak.Child("guestImage");
		// The three passenger images come from the "maingame/pass_img" bundle and take their
		// native size once loaded.
		var weak_image_bind = cGraphicAutoBind.Create( weak_Image, "maingame/pass_img", "pass_b_l" );
		weak_image_bind.OnLoadFinished = () =>
		{
			weak_Image.GetComponent<Graphic>().SetNativeSize();
		};

		// 強乗り
		var regular = content.Child("regular");
		regular.GetComponentInChild<Text>("people").text = $"{b_val:#,0}"; //乗客人数
		regular.GetComponentInChild<Text>("GuestPoint").text = $"{B_val:#,0}";
		// 強乗り画像をセット
		var regular_Image = regular.Child("guestImage");
		var regular_image_bind = cGraphicAutoBind.Create( regular_Image, "maingame/pass_img", "pass_s_l" );
		regular_image_bind.OnLoadFinished = () =>
		{
			regular_Image.GetComponent<Graphic>().SetNativeSize();
		};

		// 満員
		var high = content.Child("high");
		high.GetComponentInChild<Text>("people").text = $"{c_val:#,0}"; //乗客人数
		high.GetComponentInChild<Text>("GuestPoint").text = $"{C_val:#,0}";
		// 満員画像をセット
		var high_Image = high.Child("guestImage");
		var high_image_bind = cGraphicAutoBind.Create( high_Image, "maingame/pass_img", "pass_g_l" );
		high_image_bind.OnLoadFinished = () =>
		{
			high_Image.GetComponent<Graphic>().SetNativeSize();
		};

		// 獲得点数
		var tempPoint = (float)A_val + B_val + C_val;

		// 満足度%
		var sum = (int)(tempPoint * satisfactionLevel[myRank - 1])/100;

		// The displayed total is the summed points scaled by the rank's percentage and truncated.
		// Counts 10, 5 and 2 with points 10, 30 and 100 give 450; at rank 2 with 80%, the total is
		// 360.
		m_ScoreBoard.GetComponentInChild<Text>("TextRank").text = $"{myRank}位";
		m_ScoreBoard.GetComponentInChild<Text>("Satisfaction").text = $"{satisfactionLevel[myRank-1]}%";
		m_ScoreBoard.GetComponentInChild<Text>("TotalPoints").text = $"{sum:#,0}";

		var myResult = m_ScoreBoard.Child( "ResultBoard" );
		// The player's own event points and the all-players total come from the event reward data.
		myResult.GetComponentInChild<Text>("MyPointRanking").text = $"{VELDANIA.RewardEvent.event_point:#,0}";
		myResult.GetComponentInChild<Text>("AllPoints").text       = $"{VELDANIA.RewardEvent.total_point:#,0}";

		var eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.SessionID );
		m_ScoreBoard.GetComponentInChild<Text>("MyText").text = $"{eventSession.point_name}獲得数";
		m_ScoreBoard.GetComponentInChild<Text>("AllText").text = $"みんなの{eventSession.point_name}獲得数";
		// ボタンの位置を設定
		OnButtonSetting(new Vector3(0f,-417f, 0f));
	}
	/// <summary>
	/// Fills the three-character board. The local player's three event points are shown as "+N".
	/// Running totals and next-reward hints come from entries whose sub_type 1 to 3 maps to Chara0
	/// to Chara2.
	/// </summary>
	public void OnSetValentinePopup()
	{
		// Player Data
		cPreferenceManager.cGameDataInfo.cStatusInfo selfPlayerData = null;
		for( int player_cnt = 0 ; player_cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; player_cnt++ )
		{
			if( cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status.user_id == cSystem.PrefMgr.UserData.Basic.UserId )
			{
				selfPlayerData = cSystem.PrefMgr.GameData.PlayerInfo[player_cnt].Status;
				break;
			}
		}

		// The first three EventPoint values line up with Chara0, Chara1 and Chara2.
		var setValue = new int[] { selfPlayerData.EventPoint[0], selfPlayerData.EventPoint[1], selfPlayerData.EventPoint[2] };

		for( var i = 0; i <3; i++ )
		{
			var chara = m_ScoreBoard.Child( "Content/Chara" + i );
			chara.GetComponentInChild<Text>( "Score" ).text = "+" + setValue[i];
			var chara_img = chara.Child("chara_img");
			var chara_img_bind = cGraphicAutoBind.Create( chara_img, "maingame/ev_hart_img", "ev_hart_"+i );
			chara_img_bind.OnLoadFinished = () =>
			{
				chara_img.GetComponent<Graphic>().SetNativeSize();
			};
		}
		
		// 報酬リスト
		foreach( cServerConnectManager.cPointList point_list in VELDANIA.RewardEvent.point_list )
		{
			// sub_type is 1-based, so sub_type 1 writes to Chara0.
			var chara = m_ScoreBoard.Child("Content/Chara" + (point_list.sub_type-1));
			chara.GetComponentInChild<Text>("TotalScore").text = $"{point_list.point:#,0}";
		}

		//報酬の残りポイントを設定
		if ( VELDANIA.RewardEvent.next_reward != null )
		{
			// Each pending reward turns on that character's "Rear" and "Border" texts, showing the
			// points still needed and the reward's item name.
			foreach( cServerConnectManager.cNextRewardData next_reward in VELDANIA.RewardEvent.next_reward )
			{
				var chara = m_ScoreBoard.Child("Content/Chara" + (next_reward.sub_type-1));
				chara.Child("Rear").SafeSetActivate( true );
				chara.Child("Border").SafeSetActivate( true );
				chara.GetComponentInChild<Text>("Rear").text =  "あと" + next_reward.point + "で";
				//報酬名
				var name = next_reward.item_name;
				chara.GetComponentInChild<Text>("Border").text = $"[{name}]";
			}
		}

		// プレゼントがあるかどうか
		if (VELDANIA.RewardEvent.received_point_reward_list.Length > 0) 
		{
			// When rewards were received this play, the item-list popup opens as well.
			SetGetItemPopup();
		}

		// ボタンの位置を設定
		OnButtonSetting(new Vector3(0f,-359f, 0f));
	}

	/// <summary>
	/// Sends GET_ITEM to the FSM and opens the received-reward popup. Each reward gets a row cloned
	/// from m_tfTexts, showing its name and "x&lt;count&gt;".
	/// </summary>
	public void SetGetItemPopup()
	{
		TransitionFSM("GET_ITEM");
		m_GetItemPop.SetActive(true);
		foreach (var item in VELDANIA.RewardEvent.received_point_reward_list)
		{
			var name = item.item_name;
			var obj = Instantiate(m_tfTexts);
			obj.SafeSetActivate( true );
			obj.SafeSetParent( m_GetItemContents );
			obj.GetComponentInChild<Text>("Text").text = string.Empty + name;
			obj.GetComponentInChild<Text>("Num").text  = "x"+item.item_num;
		}
	}
	/// <summary>
	/// Fills the score-race board. Only players of type 0 get a row. Each row's score is its
	/// rate-scaled points minus EvPointSub; the total adds the speed-clear bonus.
	/// </summary>
	public void OnSetPackManPopup()
	{
		// 人ぶんまわす
		var user_player = m_ScoreBoard.Child( "Content/Users/User" );
		var users = m_ScoreBoard.Child( "Content/Users" );

		//ユーザー名、スコアのプレハブを生成する
		var AllTotalScore = 0;
		for( int cnt = 0 ; cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; cnt++ )
		{
		  cPreferenceManager.cGameDataInfo.cStatusInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status;
			// 練習なら表示しない
			if (player_data.type != 0)
				continue;

			// Clones are named by the original player index, so a skipped player leaves a gap in
			// the names.
			var user = Instantiate( user_player );
			user.transform.SafeSetParent( users );
			user.name = cnt.ToString();
			user.SafeSetActivate( true );
			user.transform.SetLocalPositionZ(0);

		  	user.GetComponentInChild<cAvatarIcon>( "Avatar/Image (1)" ).SetAvatarID( player_data.Avatar, true );
		  	user.GetComponentInChild<Text>("Name").text = NGC.MaskProfanityWordsInText(player_data.Name);

		  	// Point 500 at rate 1.2 with EvPointSub 50 gives 600 − 50 = 550. The value is
		  	// truncated before the subtraction.
		  	var score = (int)(player_data.Point * player_data.EvPointRate);
			score -= player_data.EvPointSub;
		  	user.GetComponentInChild<cSpriteFont>("Getpoint").SetText(score.ToString());
			var frame = user.Child( "Avatar/PRankFrame" );
			var image = frame.GetComponent<Image>();
			var rank = player_data.PRank;
			rank = Mathf.Clamp(rank, 0, (RankResource.Length - 1));
			image.sprite = RankResource[rank];

			AllTotalScore += score;
		}

		// The speed-clear bonus is added once, after all players, and also shown on its own line.
		AllTotalScore += VELDANIA.SpeedClearBonus;
		m_ScoreBoard.GetComponentInChild<cSpriteFont>( "Speed/Point" ).SetText(VELDANIA.SpeedClearBonus.ToString());
		m_ScoreBoard.GetComponentInChild<cSpriteFont>( "Total/Point" ).SetText(AllTotalScore.ToString());
		
		// 報酬数
		foreach (var point in VELDANIA.RewardEvent.next_reward)
		{
			// Each pass overwrites the same label, so it shows the point value of the last
			// next_reward entry.
			m_ScoreBoard.GetComponentInChild<cSpriteFont>("AllPoint/Point").SetText(point.point.ToString());
		}
		m_ScoreBoard.GetComponentInChild<cSpriteFont>("ResultBoard/MyPoint").SetText(VELDANIA.RewardEvent.event_point.ToString());
	    m_ScoreBoard.GetComponentInChild<cSpriteFont>( "Ranking" ).SetText(VELDANIA.RewardEvent.total_point.ToString());

		// The session type goes to OnButtonSetting, so type 9 selects PacmanButton.
		var eventType = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID).type;
		OnButtonSetting(new Vector3(0f,-484f, 0f), eventType);
	}
	/// <summary>
	/// Fills the team-coin board. It uses fixed rows named "User&lt;index&gt;" instead of clones.
	/// Players at indexes 0 and 1 form team A and the rest team B; the losing team's win image is
	/// hidden.
	/// </summary>
	public void OnSetTagmatchPopup()
	{
		var user_player = m_ScoreBoard.Child( "Content/Users/User" );
		var users = m_ScoreBoard.Child( "Content/Users" );

		var eventType = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.SessionID).type;

		var title = m_ScoreBoard.Child( "Title" );
		var bgName = "score_bg_title_" + eventType;
		var bg_image_bind = cGraphicAutoBind.Create( title, "event/tagmatch/" + bgName, bgName );

		var totalA = 0;
		var totalB = 0;

		//ユーザー名、スコアをセットする
		for( int cnt = 0 ; cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; cnt++ )
		{
		  cPreferenceManager.cGameDataInfo.cStatusInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status;
			// 練習なら表示しない
			if (player_data.type != 0)
				continue;

			// The row is picked by the player's index, so a skipped player leaves its row as the
			// layout has it.
			var user = users.Child( "User" + cnt );
			
		  	user.GetComponentInChild<cAvatarIcon>( "Avatar/Image (1)" ).SetAvatarID( player_data.Avatar, true );
		  	user.GetComponentInChild<Text>("Name").text = NGC.MaskProfanityWordsInText(player_data.Name);
			user.GetComponentInChild<Text>("GetCoin").text = player_data.Coin.ToString();
			var frame = user.Child( "Avatar/PRankFrame" );
			var image = frame.GetComponent<Image>();
			var rank = player_data.PRank;
			rank = Mathf.Clamp(rank, 0, (RankResource.Length - 1));
			image.sprite = RankResource[rank];

			// Coins are summed per team. With A at 30 + 20 = 50 and B at 40 + 5 = 45, team B's
			// ImageWin is hidden.
			if (cnt < 2)
			{
				totalA += player_data.Coin;
			} 
			else
			{
				totalB += player_data.Coin;
			}
		}

		m_ScoreBoard.GetComponentInChild<Text>("Content/TeamA/TotalCoin").text = totalA.ToString();
		m_ScoreBoard.GetComponentInChild<Text>("Content/TeamB/TotalCoin").text = totalB.ToString();

		// On a tie neither condition holds, so both win images stay as they are.
		if (totalA < totalB)
		{
			var obj = m_ScoreBoard.Child("Content/TeamA/ImageWin");
			obj.SafeSetActivate( false );
		}
		if (totalB < totalA)
		{
			var obj = m_ScoreBoard.Child("Content/TeamB/ImageWin");
			obj.SafeSetActivate( false );

		}

		// ボタンの位置を設定
		OnButtonSetting(new Vector3(0f,-471f, 0f));
	}
	/// <summary>
	/// Fills the festival board. It sets a fixed background, adds one cloned row per player with
	/// that player's event points, and shows the reward progress, total points and rank.
	/// </summary>
	public void OnSetOnefesPopup()
	{
		var bgName = string.Format("score_bg_{0}", 11);
		var bg_image_bind = cGraphicAutoBind.Create( m_ScoreBoard, "event/onefes/" + bgName, bgName );

		// The template transform is kept so that each clone can copy its local scale below.
		var user_player = m_ScoreBoard.Child( "Content/Users/User" ).transform;
		var users = m_ScoreBoard.Child( "Content/Users" );

		// イベント情報を取得
		var eventSession = cSystem.DatabaseMgr.GetEventSessions( VELDANIA.MstEvent.event_session_id );

		//ユーザー名、スコアのプレハブを生成する
		// 全員回す

		for( int cnt = 0 ; cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; cnt++ )
		{
		  cPreferenceManager.cGameDataInfo.cStatusInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status;

			var user = Instantiate( user_player );
			user.transform.SafeSetParent( users );
			user.name = cnt.ToString();
			user.SafeSetActivate( true );
			user.transform.SetLocalPositionZ(0);
			user.transform.SetLocalScale(user_player.localScale);

		  	user.GetComponentInChild<cAvatarIcon>( "Avatar/Image (1)" ).SetAvatarID( player_data.Avatar, true );
		  	user.GetComponentInChild<Text>("Name").text = NGC.MaskProfanityWordsInText(player_data.Name);
		  	user.GetComponentInChild<Text>("Getpoint").text = $"獲得{eventSession.point_name}：{player_data.EvPoint:#,0}";
			var frame = user.Child( "Avatar/PRankFrame" );
			var image = frame.GetComponent<Image>();
			var rank = player_data.PRank;
			rank = Mathf.Clamp(rank, 0, (RankResource.Length - 1));
			image.sprite = RankResource[rank];
		}

		// 報酬の残りポイントを設定
		if (VELDANIA.RewardEvent.received_point_reward_list.Length > 0) 
		{
			// A reward received this play replaces the countdown with "報酬を獲得しました！" and blanks the
			// number and the trailing text.
			m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/text1").text = "報酬を獲得しました！";
			m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/nextpoint").text = string.Empty;
			m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/text2").text = string.Empty;
		} else {
			// 報酬の残りポイントを設定
			foreach( cServerConnectManager.cNextRewardData next_reward in VELDANIA.RewardEvent.next_reward )
			{
				// Each pass overwrites the number, so the last next_reward entry is shown.
				m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/nextpoint").Text(next_reward.point);
			}

			// An empty list shows "全報酬獲得済み" and blanks the other two texts.
			if(VELDANIA.RewardEvent.next_reward.Length <= 0)
			{
				m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/text1").text = "全報酬獲得済み";
				m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/nextpoint").text = string.Empty;
				m_ScoreBoard.GetComponentInChild<Text>("NextRewordPoint/text2").text = string.Empty;
			}
		}
		// 獲得鉄Pなど
		m_ScoreBoard.GetComponentInChild<Text>("AllPoint/Point").text = $"{VELDANIA.RewardEvent.event_point:#,0}";
		m_ScoreBoard.GetComponentInChild<Text>("RankingPoint/Rank").text = $"{VELDANIA.RewardEvent.rank}位";
		
		OnButtonSetting(new Vector3(0f,-482f, 0f));
	}
	#endregion

	#endregion

	#region コルーチン
	/// <summary>
	/// Coroutine helper: waits the given number of seconds in scaled game time, then runs the
	/// action once.
	/// </summary>
	private IEnumerator DelayMethod(float waitTime, Action action)
	{
		yield return new WaitForSeconds(waitTime);
		action();
	}
	#endregion

	#region Private Method
	/// <summary>
	/// Branches the FSM on play mode: both battle modes send SWITCH_2 and the challenge mission
	/// sends SWITCH_1.
	/// </summary>
	void CheckMultiMode()
	{
		if (m_PlayMode == eResultPlayMode.eModeFreeMuchBattle || (m_PlayMode == eResultPlayMode.eModeRankMuchBattle))
		{
			_PlayMakerFSM.SendEvent( "SWITCH_2" );
		}
		else
		{
			_PlayMakerFSM.SendEvent( "SWITCH_1" );
		}
	}
	/// <summary>
	/// Sends SWITCH_2 if any active Player row still has an interactable Add button, that is, a
	/// friend request can still be sent. Otherwise it sends SWITCH_1.
	/// </summary>
	void CheckRestRequest()
	{
		var enableReqButton = false;

		for( var i = 0; i < 3; i++ )
		{
			var popup = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + i).gameObject;
			if( popup.GetActive() )
			{
	            var btnReq = popup.transform.Find("Add").gameObject;
	            var btn_RComp = btnReq.GetComponent<Button>();
				if(  btn_RComp.interactable == true ) {
					enableReqButton = true;
					break;
				}
			}
		}

		if( enableReqButton )
		{
			_PlayMakerFSM.SendEvent( "SWITCH_2" );
		}
		else {
			_PlayMakerFSM.SendEvent( "SWITCH_1" );
		}
	}
	/// <summary>
	/// The three row buttons record which Player row the next friend request and its reply refer
	/// to. They must run before OnBtnFriendRequest.
	/// </summary>
	public void OnBtnFriendRequest1()
	{
		m_nFriendSendno = 0;
	}
	public void OnBtnFriendRequest2()
	{
		m_nFriendSendno = 1;
	}
	public void OnBtnFriendRequest3()
	{
		m_nFriendSendno = 2;
	}
	/// <summary>
	/// Sends a friend request for the selected row. Rows that setAddFriendData did not fill keep id
	/// −1, so the FSM gets ERROR instead.
	/// </summary>
	public void OnBtnFriendRequest()
	{
		if (m_PlayerId[m_nFriendSendno] > 0 )
		{
			cSystem.ServerMgr.Connect_FriendRequest( this,cSystem.PrefMgr.UserData.Basic.UserId, m_PlayerId[m_nFriendSendno] );
		} else {
			TransitionFSM( "ERROR" );
		}
	}
	/// <summary>
	/// Prepares the result panel in order: the mission status, then the title and bonuses, the
	/// travel memory and the reward slots. The server's new mileage and coins are copied last.
	/// </summary>
	public void setClearData()
	{
		// Scans every challenge mission and keeps the status of the one matching the current
		// level. SetRewardItem reads status 2 to change the title of the first reward group.
		for( var i=0; i< m_pChallengeMissionInfo.challenge_mission_data.Length; i++ )
		{
			if( m_pChallengeMissionInfo.challenge_mission_data[i].challenge_mission_id == cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel )
			{
				m_MissinId = m_pChallengeMissionInfo.challenge_mission_data[i].challenge_mission_status;
			}
		}

		// SetTravelMemory runs before the copy below, so on a level-up its gauge base uses the
		// mileage stored before this result.
		SetMissionBonus();
		SetTravelMemory();
		SetRewardItem();
		// 最新データをセット
		if (cSystem.PrefMgr.GameData != null && EndMissionInfo != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Basic != null)
		{
			// The copy runs only when both the stored user data and the result data exist.
			cSystem.PrefMgr.UserData.Basic.Mileage = EndMissionInfo.user_data.mileage;
			cSystem.PrefMgr.UserData.Basic.NextMileage = EndMissionInfo.user_data.next_mileage;
			cSystem.PrefMgr.UserData.Basic.PrevMileage = EndMissionInfo.user_data.prev_mileage;
			cSystem.PrefMgr.UserData.Basic.Coin = EndMissionInfo.user_data.coin;
		}
	}

	/// <summary>
	/// A level-up starts at INIT1, which fills the bar to the old total, clears it and refills it.
	/// Otherwise the fill starts at INIT2. The gauge sound starts here and stops when UPDATE2
	/// completes.
	/// </summary>
	public void StartMileageGauge()
	{
		if( EndMissionInfo.leveled_up == 1 )
		{
			m_MileageState = MILEAGE_GAUGE_STATE_INIT1;
		}
		else
		{
			m_MileageState = MILEAGE_GAUGE_STATE_INIT2;
		}
		m_GaugeUpSE.Play();
	}

	/// <summary>
	/// One step of the gauge animation, called every frame from Update. State NONE does nothing.
	/// Each fill step is one thirtieth of the gap measured when the fill begins, so a fill takes
	/// about thirty frames.
	/// </summary>
	public void UpdateMileageGauge()
	{
		if( m_MileageState > MILEAGE_GAUGE_STATE_NONE )
		{
			// The bar is the "meter_inbase" transform, and its x scale from 0 to 1 shows the fill
			// ratio.
			Transform MeterInBase = m_game_obj.transform.Find("travel_memory/meter_base/meter_inbase");
			float		TotalMileage = 1.0f;
			float		GaugeRate = 1.0f;
			float		Scale = 30.0f;

			switch( m_MileageState )
			{
				// INIT1 measures the gap to the stored total. Mileage 800 and NextMileage 200 with
				// m_NowMileage 400 give a step of (1000 − 400) / 30 = 20.
				case MILEAGE_GAUGE_STATE_INIT1:
					if ((cSystem.PrefMgr.UserData == null) || (cSystem.PrefMgr.UserData.Basic == null))
					{
						Debug.LogWarning("UserDataまたは、Basicが設定されていません。");
					}
					else
					{
						m_MileageAdd = ( (float)cSystem.PrefMgr.UserData.Basic.Mileage + (float)cSystem.PrefMgr.UserData.Basic.NextMileage - m_NowMileage )/Scale;
					}
					m_MileageState = MILEAGE_GAUGE_STATE_UPDATE1;
				break;
				// UPDATE1 advances by one step until the remaining gap is no larger than a step,
				// then snaps to the total, moves to CLEAR and sends TRANSITION.
				case MILEAGE_GAUGE_STATE_UPDATE1:
					if ((cSystem.PrefMgr.UserData == null) || (cSystem.PrefMgr.UserData.Basic == null))
					{
						Debug.LogWarning("UserDataまたは、Basicがnullです。");
						m_MileageState = MILEAGE_GAUGE_STATE_CLEAR;
					}
					else
					{
						TotalMileage = cSystem.PrefMgr.UserData.Basic.Mileage + cSystem.PrefMgr.UserData.Basic.NextMileage;

						if(( TotalMileage - m_NowMileage ) > m_MileageAdd )
						{
							m_NowMileage += m_MileageAdd;
						}
						else
						{
							m_NowMileage = TotalMileage;
							m_MileageState = MILEAGE_GAUGE_STATE_CLEAR;

							_PlayMakerFSM.SendEvent( "TRANSITION" );
						}
					}

					// The ratio is taken against the total and capped at 1. A zero total gives an
					// empty bar, and missing user data keeps the default total of 1.
					if( TotalMileage != 0 )
					{
						GaugeRate = m_NowMileage / TotalMileage;
					}
					else
					{
						GaugeRate = 0;
					}
					if( GaugeRate > 1.0f )
					{
						GaugeRate = 1.0f;
					}
					MeterInBase.SetLocalScaleX( GaugeRate );
				break;
				// Empties the bar after a level-up fill, so the refill starts from zero.
				case MILEAGE_GAUGE_STATE_CLEAR:
					m_NowMileage = 0;
					GaugeRate = 0;
					MeterInBase.SetLocalScaleX( GaugeRate );
					m_MileageState = MILEAGE_GAUGE_STATE_INIT2;
				break;
				// INIT2 measures from the current fill to the result mileage. After CLEAR that
				// fill is 0.
				case MILEAGE_GAUGE_STATE_INIT2:
					if( cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null )
					{
						m_MileageAdd = ( EndMissionInfo.user_data.mileage - m_NowMileage )/Scale;
					}
					m_MileageState = MILEAGE_GAUGE_STATE_UPDATE2;
				break;
				case MILEAGE_GAUGE_STATE_UPDATE2:
					if( cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null )
					{
						TotalMileage = EndMissionInfo.user_data.mileage + EndMissionInfo.user_data.next_mileage;
						float Now = EndMissionInfo.user_data.mileage;

						// Now is the mission mileage, the target of the fill. The fill stops once
						// the remaining gap is no larger than one step, then snaps to the target.
						// For example, with mileage 300 and a step of 10, it reaches 300 after
						// about 30 steps.
						if(( Now - m_NowMileage ) > m_MileageAdd )
						{
							m_NowMileage += m_MileageAdd;
						}
						else
						{
							m_NowMileage = Now;
							// After a level-up, TRANSITION was already sent when UPDATE1 finished,
							// so the machine goes straight to END. Otherwise the TRANSITION state
							// sends it.
							if( EndMissionInfo.leveled_up == 1 )
							{
								m_MileageState = MILEAGE_GAUGE_STATE_END;
							}
							else
							{
								m_MileageState = MILEAGE_GAUGE_STATE_TRANSITION;
							}
							// Swaps the looping fill sound for the stop sound once the target is
							// reached.
							m_GaugeUpSE.Stop();
							m_GaugeStopSE.Play();
						}
					}
					else
					{
						Debug.LogWarning("EndMissionInfoがnullです。");
						m_MileageState = MILEAGE_GAUGE_STATE_TRANSITION;
					}

					if( TotalMileage != 0 )
					{
						GaugeRate = m_NowMileage / TotalMileage;
					}
					else
					{
						GaugeRate = 0;
					}
					if( GaugeRate > 1.0f )
					{
						GaugeRate = 1.0f;
					}
					MeterInBase.SetLocalScaleX( GaugeRate );
				break;
				// Sends TRANSITION once. END then sets NONE on the next frame, which stops the
				// updates.
				case MILEAGE_GAUGE_STATE_TRANSITION:
					_PlayMakerFSM.SendEvent( "TRANSITION" );

					m_MileageState = MILEAGE_GAUGE_STATE_END;
				break;
				case MILEAGE_GAUGE_STATE_END:
					m_MileageState = MILEAGE_GAUGE_STATE_NONE;
				break;
			}
		}
	}

	void	LogolAnimatorPlay()
	{
	}

	/// <summary>
	/// Starts the bonus-star sequence. With no mission info, or in either battle mode, it goes
	/// straight to TRANSITION. Otherwise the first set clear flag starts its star, and Update
	/// chains to the next set flag, so flags 0, 1, 1 play the second and third stars and then send
	/// TRANSITION.
	/// </summary>
	void	SignelAnimatorPlay()
	{
		cServerConnectManager.cChallengeMissionData Info = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum );
		if( Info == null )
		{
			_PlayMakerFSM.SendEvent( "TRANSITION" );
		}
		else if( m_PlayMode == eResultPlayMode.eModeFreeMuchBattle || (m_PlayMode == eResultPlayMode.eModeRankMuchBattle) )
		{
			_PlayMakerFSM.SendEvent( "TRANSITION" );
		}
		else if( EndMissionInfo.challenge_mission_data.clear_condition_flag_1 != 0 )
		{
			// Update watches this flag and hands over to the next star once the current animation
			// is 70% done.
			m_bAnimatorStart00 = true;
			m_bonus_star00.SetActive( true );
			m_MissionStarSE.Play();
		}
		else if( EndMissionInfo.challenge_mission_data.clear_condition_flag_2 != 0 )
		{
			m_bAnimatorStart01 = true;
			m_bonus_star01.SetActive( true );
			m_MissionStarSE.Play();
		}
		else if( EndMissionInfo.challenge_mission_data.clear_condition_flag_3 != 0 )
		{
			m_bAnimatorStart02 = true;
			m_bonus_star02.SetActive( true );
			m_MissionStarSE.Play();
		}
		else
		{
			_PlayMakerFSM.SendEvent( "TRANSITION" );
		}
	}

	/// <summary>
	/// Fills the mission title and its three sub-goals. Each sub-goal's reward is shown by item
	/// type as name, quantity and icon. Without mission info, the header shows the battle label and
	/// the multiplayer mode.
	/// </summary>
	public void SetMissionBonus()
	{
		// Both title objects are looked up under the active layout root chosen in Start.
		GameObject MissionNum = GameObjectExt.Child( m_game_obj, "title/mission_title_num" );
		GameObject MissionText = GameObjectExt.Child( m_game_obj, "title/mission_title_text" );

		cServerConnectManager.cChallengeMissionData missionInfo = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum );
		if( missionInfo != null )
		{

			//2000番台 3000番台 4000番台 or 7000番台以上の場合は数字を出さないようにする
			if( missionInfo.challenge_mission_level_id < 2000 || ( missionInfo.challenge_mission_level_id >= 5000 && missionInfo.challenge_mission_level_id < 7000) )
			{
				// Shows "<level id mod 100>-<mission id>". Level 1203 with mission 4 shows "3-4".
				MissionNum.SafeSetActivate( true );
				MissionNum.GetComponent<Text>().text = string.Format("{0}-{1}",missionInfo.challenge_mission_level_id % 100, missionInfo.challenge_mission_id);
			}
			else
			{
				MissionNum.SafeSetActivate( false );
			}

			MissionText.SafeSetActivate( true );
			MissionText.GetComponent<Text>().text = missionInfo.challenge_mission_title;

	     	if( missionInfo != null )
        	{
                // The three parallel arrays pair each sub-goal's present id and message with its
                // label, icon and item text.
                var _sub_present_id = new int[] { missionInfo.sub_clear_reward_present_id_1, missionInfo.sub_clear_reward_present_id_2, missionInfo.sub_clear_reward_present_id_3 };
                var _sub_message = new string[] { missionInfo.sub_clear_condition_message_1, missionInfo.sub_clear_condition_message_2, missionInfo.sub_clear_condition_message_3 };
                var _label = new Text[] { m_mission_text1, m_mission_text2, m_mission_text3 };
                var _image = new RawImage[] { m_mission_item_img_01, m_mission_item_img_02, m_mission_item_img_03 };
                var _item = new Text[] { m_mission_item_text_01, m_mission_item_text_02, m_mission_item_text_03 };

                for ( int i = 0; i < 3; i++ )
                {
                    var _present = cSystem.DatabaseMgr.GetPresentInfo( _sub_present_id[i] );

                    var _name = string.Empty;

                    // Coins, IC and items use the item master for name and icon. Cards use their
                    // card name and a bundled icon. Avatars set only a name. Scenario and parts
                    // rewards borrow the name and icon of items 14 and 15.
                    switch (_present.item_type)
                    {
                        case (int)(eItemType.COIN):
                        case (int)(eItemType.IC):
                        case (int)(eItemType.ITEM):
                            var _info = cSystem.DatabaseMgr.GetItemInfo(_present.item_id);
                            _name = _info.item_name;
                            _name += " x"+_present.item_quantity;

                            _image[i].texture = Resources.Load("Texture/Item/item_"+_info.item_icon) as Texture2D;
                            break;

                        case (int)(eItemType.CARD):
                            var pTrainInfo = cSystem.DatabaseMgr.GetTrainInfo(_present.item_id);
                            _name = pTrainInfo.card_name_kana + pTrainInfo.card_name;
							_name += " x"+_present.item_quantity;

							// 電車カードはアイコンを変更
                            var bundleName = "train_card_icon_" + pTrainInfo.card_id.ToString("D4");
							cGraphicAutoBind bind = cGraphicAutoBind.Create((Component)(_image[i].transform), "traincard/traincard_icon_list/" + bundleName, bundleName);
                            break;

                        case (int)(eItemType.AVATAR):
                            var pAvatarInfo = cSystem.DatabaseMgr.GetAvatarInfo(_present.item_id);
                            _name = pAvatarInfo.avatar_name;
							_name += " x"+_present.item_quantity;
                            break;

                        case (int)(eItemType.SCENARIO):
                            int _itemId = 14;
                            var _info3 = cSystem.DatabaseMgr.GetItemInfo(_itemId);
                            _name = _info3.item_name;
							_name += " x"+_present.item_quantity;
                            _image[i].texture = Resources.Load("Texture/Item/item_"+_info3.item_icon) as Texture2D;
                            break;
						case (int)(eItemType.PARTS):
							int _itemId2 = 15;
							var _info2 = cSystem.DatabaseMgr.GetItemInfo(_itemId2);
							_name = _info2.item_name;
							_name += " x" + _present.item_quantity;
							_image[i].texture = Resources.Load("Texture/Item/item_" + _info2.item_icon) as Texture2D;
							break;
                    }

					_item[i].text = _name;
                    _label[i].text = _sub_message[i];

                }

        	}

		}
		//対戦
		else
		{
			// No mission info means a battle result. The subtitle shows solo play, recruiting as
			// host or joining as guest.
			MissionNum.GetComponent<Text>().text = "対戦";
			if( cSystem.MultiPlayMgr.IsMultiSolo )
			{
				MissionText.GetComponent<Text>().text = "ひとりであそぶ";
			}
			else if( cSystem.MultiPlayMgr.IsMultiLeader )
			{
				MissionText.GetComponent<Text>().text = "ネットで募集する";
			}
			else
			{
				MissionText.GetComponent<Text>().text = "ネットで参加する";
			}
		}
	}
	/// <summary>
	/// Fills the travel-memory panel with this play's figures next to the weekly totals and ranks
	/// from m_pWeekHistory. It then sets the initial gauge fill and the rank stamp.
	/// </summary>
	public void SetTravelMemory()
	{
		// Index of the local player among the player slots. It stays 0 when no slot matches, so
		// the first slot is used.
		int UserId = 0;

		if(cSystem.PrefMgr.GameData != null && cSystem.PrefMgr.GameData.PlayerInfo != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Basic != null)
		{
			for(var i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length ; i++)
			{
				if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status == null)
				{
					continue;
				}
				if(cSystem.PrefMgr.UserData.Basic.UserId != cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id)
				{
					continue;
				}
				UserId = i;
				break;
			}
		}
		cPreferenceManager.cGameDataInfo.cStatusInfo player_data = null;
        if(cSystem.PrefMgr.GameData != null && cSystem.PrefMgr.GameData.PlayerInfo != null && cSystem.PrefMgr.GameData.PlayerInfo.Length > UserId && cSystem.PrefMgr.GameData.PlayerInfo[UserId].Status != null)
		{
		  player_data = cSystem.PrefMgr.GameData.PlayerInfo[UserId].Status;
		}

		var rank         = 1;
		if (player_data != null)
		{
			// GameRanking is 0-based and shown as 1-based: 0 becomes "1位". Without player data the
			// rank stays 1.
			rank         = player_data.GameRanking+1;
		}
		var battle_num     = 0;
		var battle_stn_num = 0;
		if(player_data != null)
		{
		  battle_stn_num = player_data.StopStation.Count;
		}
		var battle_station   = 0;
		var battle_station_rank  = 0;
		var battle_line_num = 0;
		if(player_data != null)
		{
		  battle_line_num = player_data.RouteComplete.Count;
		}
		var battle_line = 0;
		var battle_line_rank  = 0;

		var battle_get_coin_num = 0;
		if(player_data != null)
		{
		  battle_get_coin_num = player_data.Coin;
		}
		var battle_coin_num = 0;
		var battle_coin_rank  = 0;

        var battle_mileage_num   = 0;
		if(player_data != null)
		{
		  battle_mileage_num = player_data.Mileage;
		}
		var battle_distance   = 0;
		var battle_distance_rank   = 0;

		//マイルストーン関連
		if( m_pWeekHistory != null && m_pWeekHistory.user_total_history_data != null )
		{
			// Each history entry is checked for bounds and null before use, so a short or sparse
			// array is skipped.
			for( var i=0; i<m_pWeekHistory.user_total_history_num; i++ )
			{
				if(m_pWeekHistory.user_total_history_data == null)
					continue;
				if(m_pWeekHistory.user_total_history_data.Length <= i)
					continue;
				if(m_pWeekHistory.user_total_history_data[i] == null)
					continue;
				// Each history type fills its own figure. Entries of unlisted types leave the
				// defaults of 0 in place.
				switch( m_pWeekHistory.user_total_history_data[i].type )
				{
					// eWeekHistoryBattleNum
					case (int)(eWeekHistoryType.eWeekHistoryBattleNum):
					break;

					// eWeekHistoryBattleRank01-04
					case (int)(eWeekHistoryType.eWeekHistoryBattleRank01):
						// Only the entry matching the player's finishing place sets the challenge
						// count. Finishing second uses the BattleRank02 value for the "N回目" text.
						if(cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null && cSystem.PrefMgr.UserData.GameResultRanking == 1)
						{
							battle_num = m_pWeekHistory.user_total_history_data[i].value;
						}
						break;

					case (int)(eWeekHistoryType.eWeekHistoryBattleRank02):
						if(cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null && cSystem.PrefMgr.UserData.GameResultRanking == 2)
						{
							battle_num = m_pWeekHistory.user_total_history_data[i].value;
						}
						break;
					case (int)(eWeekHistoryType.eWeekHistoryBattleRank03):
						if(cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null && cSystem.PrefMgr.UserData.GameResultRanking == 3)
						{
							battle_num = m_pWeekHistory.user_total_history_data[i].value;
						}
						break;

					case (int)(eWeekHistoryType.eWeekHistoryBattleRank04):
						if(cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.user_data != null && cSystem.PrefMgr.UserData.GameResultRanking == 4)
						{
							battle_num = m_pWeekHistory.user_total_history_data[i].value;
							battle_distance_rank = m_pWeekHistory.user_total_history_data[i].rank;
						}
						break;

					// eWeekHistoryMileage
					case (int)(eWeekHistoryType.eWeekHistoryMileage):
						// The weekly mileage total and its rank, shown on the distance line.
						battle_distance = m_pWeekHistory.user_total_history_data[i].value;
						battle_distance_rank = m_pWeekHistory.user_total_history_data[i].rank;
					break;

					// eWeekHistoryRouteStationNum
					case (int)(eWeekHistoryType.eWeekHistoryRouteStationNum):
						battle_station = m_pWeekHistory.user_total_history_data[i].value;
						battle_station_rank = m_pWeekHistory.user_total_history_data[i].rank;
					break;

					// eWeekHistoryRouteLineNum
					case (int)(eWeekHistoryType.eWeekHistoryRouteLineNum):
						battle_line = m_pWeekHistory.user_total_history_data[i].value;
						battle_line_rank = m_pWeekHistory.user_total_history_data[i].rank;
					break;

					// eWeekHistoryGetCoinNum
					case (int)(eWeekHistoryType.eWeekHistoryGetCoinNum):
						battle_coin_num = m_pWeekHistory.user_total_history_data[i].value;
						battle_coin_rank = m_pWeekHistory.user_total_history_data[i].rank;
					break;

				    default:
				    break;
				}
			}
		}
		// Each label is written only when its object and Text component are both found.
		if( m_game_obj != null )
		{
	//自分の順位
			Transform Text_rank = m_game_obj.transform.Find("travel_memory/rank/text_rank");
			if( Text_rank != null )
			{
				Text TextRank = Text_rank.GetComponent<Text>();
				if( TextRank != null )
				{
					TextRank.text = rank+"位";
				}
			}

			// チャレンジ回数
			Transform Text_count = m_game_obj.transform.Find("travel_memory/rank/text_count");
			if( Text_count != null )
			{
				Text TextCount = Text_count.GetComponent<Text>();
				if( TextCount != null )
				{
					TextCount.text = battle_num+"回目";
				}
			}

		// 訪れた駅数
			GameObject Text_stationNum = GameObjectExt.Child(m_game_obj, "travel_memory/station/result_num_01");
			if( Text_stationNum != null )
			{
				Text TextStationNum = Text_stationNum.GetComponent<Text>();
				if( TextStationNum != null )
				{
					TextStationNum.text = battle_stn_num+"駅";
				}
			}

		// 累計駅達成数
			Transform Text_stationTotal = m_game_obj.transform.Find("travel_memory/station/result_num_02");
			if( Text_stationTotal != null )
			{
				Text TextStationTotal = Text_stationTotal.GetComponent<Text>();
				if( TextStationTotal != null )
				{
					TextStationTotal.text = "累計："+battle_station+"駅 /"+battle_station_rank+"位";
				}
			}

		// 乗った路線数
			Transform Text_railwayName = m_game_obj.transform.Find("travel_memory/route/result_num_01");
			if( Text_railwayName != null )
			{
				Text TextRailwayName = Text_railwayName.GetComponent<Text>();
				if( TextRailwayName != null )
				{
					TextRailwayName.text = battle_line_num+"路線";
				}
			}
			GameObject Text_railwayNum = GameObjectExt.Child(m_game_obj, "travel_memory/route/result_num_02");
			if( Text_railwayNum != null )
			{
				Text TextRailwayNum = Text_railwayNum.GetComponent<Text>();
				if( TextRailwayNum != null )
				{
					// A weekly route total of 0 is shown as "累計：--" instead of a count and a rank.
					if( battle_line == 0 )
					{
						TextRailwayNum.text = "累計：--";
					}
					else
					{
						TextRailwayNum.text = "累計："+battle_line+"路線 /"+battle_line_rank+"位";
					}
				}
			}

		// 獲得鉄Pなど
			GameObject Text_coinNum = GameObjectExt.Child(m_game_obj, "travel_memory/coin/result_num_01");
			if( Text_coinNum != null )
			{
				Text TextCoinNum = Text_coinNum.GetComponent<Text>();
				if( TextCoinNum != null )
				{
                    TextCoinNum.Text(battle_get_coin_num );
				}
			}
			GameObject Text_coinTotalNum = GameObjectExt.Child(m_game_obj, "travel_memory/coin/result_num_02");
			if( Text_coinTotalNum != null )
			{
				Text TextCoinTotalNum = Text_coinTotalNum.GetComponent<Text>();
				if( TextCoinTotalNum != null )
				{
					TextCoinTotalNum.text = "累計：" + battle_coin_num + " /" + battle_coin_rank + "位";
				}
			}

		// 走行距離
			GameObject Text_distanceNum = GameObjectExt.Child(m_game_obj, "travel_memory/distance/result_num_01");
			if( Text_distanceNum != null )
			{
				Text TextDistanceNum = Text_distanceNum.GetComponent<Text>();
				if( TextDistanceNum != null )
				{
					TextDistanceNum.text = string.Format("{0:#,0}",battle_mileage_num)+"km";
				}
			}

			GameObject Text_distanceTotalNum = GameObjectExt.Child(m_game_obj, "travel_memory/distance/result_num_02");
			if( Text_distanceTotalNum != null )
			{
				Text TextDistanceTotalNum = Text_distanceTotalNum.GetComponent<Text>();
				if( TextDistanceTotalNum != null )
				{
					TextDistanceTotalNum.text = "累計："+string.Format("{0:#,0}",battle_distance)+"km /"+battle_distance_rank+"位";
				}
			}

			Text Text_cardName = m_game_obj.GetComponentInChild<Text>( "travel_memory/result_text_03/result_text_04" );
			// Shows the mileage still needed, from the result data, in km.
			Text_cardName.text = EndMissionInfo.user_data.next_mileage + "km";
		}

		// ゲージ処理
		float GaugeRate = 1.0f;
		float TotalMileage = 1.0f;

		GameObject MeterInBase = GameObjectExt.Child(m_game_obj, "travel_memory/meter_base/meter_inbase");
		// The gauge base is chosen as in UpdateMileageGauge: the stored totals on a level-up,
		// otherwise the result's mileage plus next_mileage.
		if( cSystem.PrefMgr.GameData != null && EndMissionInfo != null )
		{
			if( cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Basic != null && EndMissionInfo.leveled_up == 1 )
			{
				TotalMileage = (float)(cSystem.PrefMgr.UserData.Basic.Mileage + cSystem.PrefMgr.UserData.Basic.NextMileage);
			}
			else if( EndMissionInfo.user_data != null )
			{
				TotalMileage = (float)(EndMissionInfo.user_data.mileage + EndMissionInfo.user_data.next_mileage);
			}
		}

		// m_NowMileage is 0 unless the gauge has already run, so the bar normally starts empty.
		// The ratio is capped at 1.
		if( TotalMileage != 0 )
		{
			GaugeRate = m_NowMileage / TotalMileage;
		}

		if( GaugeRate > 1.0f )
		{
			GaugeRate = 1.0f;
		}

		if( MeterInBase != null )
		{
			MeterInBase.SetLocalScaleX( GaugeRate );
		}

		// Places 2 to 4 get their own stamp; first place and any other value use stamp 01.
		if( rank == 2 )
		{
			m_travel_memory_stamp.texture = Resources.Load<Texture2D>("Texture/UI/Result/result_stamp_02");
		}
		else if( rank == 3 )
		{
			m_travel_memory_stamp.texture = Resources.Load<Texture2D>("Texture/UI/Result/result_stamp_03");
		}
		else if( rank == 4 )
		{
			m_travel_memory_stamp.texture = Resources.Load<Texture2D>("Texture/UI/Result/result_stamp_04");
		}
		else
		{
			m_travel_memory_stamp.texture = Resources.Load<Texture2D>("Texture/UI/Result/result_stamp_01");
		}
	}

	/// <summary>
	/// Free battles hide the ranking and show the "none" panel. Ranked battles show the values
	/// stored by Notify. The challenge mode changes nothing.
	/// </summary>
	public void SetPlatinumRanking()
	{
		if ( m_PlayMode == eResultPlayMode.eModeFreeMuchBattle )
		{
			m_platinum_score.SetActive( false );
			m_platinum_rank.SetActive( false );
			m_platinum_type.SetActive( false );
			m_platinum_term.SetActive( false );
			m_platinum_none.SetActive( true );
		}
		else if (m_PlayMode == eResultPlayMode.eModeRankMuchBattle)
		{
			m_platinum_score.SetActive( true );
			m_platinum_rank.SetActive( true );
			m_platinum_type.SetActive( true );
			m_platinum_term.SetActive( true );
			m_platinum_none.SetActive( false );
			
			Text score = GameObjectExt.Child(m_platinum_score, "score_text").GetComponent<Text>();
			Text rank = GameObjectExt.Child(m_platinum_rank, "rank_text").GetComponent<Text>();
			RawImage type = m_platinum_type.GetComponent<RawImage>();
			Text term = m_platinum_term.GetComponent<Text>();

			score.text = m_PlatinumScore.ToString();
			Text rank_type = GameObjectExt.Child(m_platinum_rank, "rank_type").GetComponent<Text>();

	        string rank_type_str = "";
	        // Platinum classes 1 to 6 map to grade labels, from "神級" down to "初級". Any other value
	        // leaves the label empty.
	        switch (m_PlatinumType)
	         {
	            case 1:
	            rank_type_str = "神級";
	            break;
	            case 2:
	            rank_type_str = "S級";
	            break;
	            case 3:
	            rank_type_str = "A級";
	            break;
	            case 4:
	            rank_type_str = "B級";
	            break;
	            case 5:
	            rank_type_str = "C級";
	            break;
	            case 6:
	            rank_type_str = "初級";
	            break;
	        }

	        rank_type.text = rank_type_str;
	    
			rank.text = m_PlatinumRank + "位";
			term.text = "期間：" + m_PlatinumStart + "～" + m_PlatinumEnd;
		}
	}

	/// <summary>
	/// Hides item_title_01 to item_title_04 under the slot, then shows the one for num, which is
	/// padded to two digits (3 shows item_title_03).
	/// </summary>
	public void setTitleItemName(GameObject obj, int num)
	{
        string itemNum = num.ToString("D2");

        for( int i=0; i<4; i++)
        {
            GameObject item_title_bonus = GameObjectExt.Child(obj, "item_title/item_title_"+(i+1).ToString("D2"));
            item_title_bonus.SetActive(false);
       	}

       	GameObject item_title = GameObjectExt.Child(obj, "item_title/item_title_"+itemNum);
		item_title.SetActive(true);
	}

	/// <summary>
	/// Fills the reward slots item_base_00 and up from five groups in order: clear, sub-clear,
	/// ranked match, rank and drop. It stops at REWARD_MAX_NUM and then hides every slot, so that
	/// DrawRewardItem can reveal them one by one.
	/// </summary>
	void SetRewardItem()
	{
		GameObject killed_num_yen = GameObjectExt.Child(m_game_obj, "reward_bonus/panel/list/item/item_list_all" );
		// Nothing is filled unless clear_reward_data exists, even when the other groups have
		// entries. The hide loop below still runs.
		if( cSystem.PrefMgr.GameData != null && EndMissionInfo != null && EndMissionInfo.clear_reward_data != null )
		{
            cServerConnectManager.cRewardData[][] data = new cServerConnectManager.cRewardData[5][];
            // Title number per group: clear and sub-clear use 2, ranked match and rank use 3, and
            // drop uses 4.
            int[] rewardBonusType = new int[]{2, 2, 3, 3, 4};
            //Clear
            data[0] = ( EndMissionInfo.clear_reward_data != null ) ? EndMissionInfo.clear_reward_data : null;
            //SubClear
            data[1] = ( EndMissionInfo.sub_clear_reward_data != null ) ? EndMissionInfo.sub_clear_reward_data : null;
            //RankingMatch
            data[2] = ( EndMissionInfo.reward_rank_match_data != null ) ? EndMissionInfo.reward_rank_match_data : null;
            //Rank
            data[3] = ( EndMissionInfo.rank_reward_data != null ) ? EndMissionInfo.rank_reward_data : null;
            //Drop
            data[4] = ( EndMissionInfo.drop_reward_data != null ) ? EndMissionInfo.drop_reward_data : null;

            // m_DrawItemNum is the next free slot. Three clear rewards and two drops fill slots 00
            // to 04 with titles 2, 2, 2, 4, 4, or 1, 1, 1, 4, 4 when the mission status is 2.
            for ( int i = 0; i < data.Length && m_DrawItemNum < REWARD_MAX_NUM; ++i )
            {
                if ( data[i] == null )
                {
                    continue;
                }

                foreach (var dataItem in data[i])
                {
    		        int itemId   = dataItem.item_id;
    				int item_type = dataItem.item_type;

    				// Slot names are zero-padded: slot 7 is "item_base_07".
    				GameObject itemParent = GameObjectExt.Child(killed_num_yen, "item_base_"+(m_DrawItemNum.ToString("D2")) );
    		        GameObject itemImage = GameObjectExt.Child(itemParent, "item_01");
    		        string itemStr = string.Empty;

                    //どのタイプがどの文字になるか
                    switch( item_type )
			        {
			            case (int)(eItemType.COIN):
			            case (int)(eItemType.IC):
			            case (int)(eItemType.ITEM):
                            cServerConnectManager.cItemData _info = cSystem.DatabaseMgr.GetItemInfo( itemId );
			                itemStr = "x"+dataItem.item_num;

			                itemImage.GetComponent<RawImage>().texture = Resources.Load("Texture/Item/item_"+_info.item_icon) as Texture2D;
			                break;

			            // Card icons bind from the train-card icon bundle, with the card id padded
			            // to four digits.
			            case (int)(eItemType.CARD):
			                cServerConnectManager.cTrainCardData pTrainInfo = cSystem.DatabaseMgr.GetTrainInfo( itemId );
			                itemStr = "x"+dataItem.item_num;
							var bundleName = "train_card_icon_" + pTrainInfo.card_id.ToString( "D4" );
							cGraphicAutoBind bind = cGraphicAutoBind.Create(itemImage, "traincard/traincard_icon_list/" + bundleName, bundleName, null, true);
			                break;

			            // Avatar icons come from the "avatar/avatar_all_02" bundle by file name
			            // plus ".png".
			            case (int)(eItemType.AVATAR):
			                var avatorInfo = cSystem.DatabaseMgr.GetAvatarInfo( itemId );
			                itemStr = "x"+dataItem.item_num;
			            	cGraphicAutoBind bind2 = cGraphicAutoBind.Create( itemImage, "avatar/avatar_all_02", avatorInfo.avatar_filename + ".png", null, true);
			                break;

			            // Scenario and parts rewards show the icons of items 14 and 15.
			            case (int)(eItemType.SCENARIO):
					int _itemId = 14;
			                var _info3 = cSystem.DatabaseMgr.GetItemInfo( _itemId );
			                itemStr =  "x"+dataItem.item_num;
			                itemImage.GetComponent<RawImage>().texture = Resources.Load("Texture/Item/item_"+_info3.item_icon) as Texture2D;
		            	break;
					case (int)(eItemType.PARTS):
						int _itemId2 = 15;
						var _info2 = cSystem.DatabaseMgr.GetItemInfo(_itemId2);
						itemStr = "x" + dataItem.item_num;
						itemImage.GetComponent<RawImage>().texture = Resources.Load("Texture/Item/item_" + _info2.item_icon) as Texture2D;
						break;
			        }

				    GameObject num = GameObjectExt.Child(itemParent, "item_about_frame/item_num");
					num.SetActive( true );
					Text text = GameObjectExt.GetComponentInChild<Text>(itemParent, "item_about_frame/item_num");
					text.text = itemStr;

                    if ( i == 0 && m_MissinId == 2 )
                    {
                        setTitleItemName(itemParent, 1);
                    }
                    else
                    {
                        setTitleItemName(itemParent, rewardBonusType[i]);
                    }

					// The inner break matches the outer condition, so no group writes past the
					// last slot.
					m_DrawItemNum++;
					if( m_DrawItemNum >= REWARD_MAX_NUM )
					{
					  break;
				  }
                }
            }
		}

		// Hides all twenty slots, including unused ones. DrawRewardItem shows only the first
		// m_DrawItemNum.
		for( int i=0; i<REWARD_MAX_NUM; i++ )
		{
			GameObject tempItem = killed_num_yen.transform.Find("item_base_"+(i.ToString("D2"))).gameObject;

			tempItem.SetActive( false );
		}
	}

	/// <summary>
	/// Returns the item's icon id from the item master, or 0 when the id is not found.
	/// </summary>
	private static int GetItemId(int id)
	{
		cServerConnectManager.cItemData info = cSystem.DatabaseMgr.GetItemInfo( id );
		if( info != null )
		{
			return info.item_icon;
		}
		return 0;
	}

	/// <summary>
	/// Writes a count with the unit for its item type. Coins give "300枚" and IC gives "× 300";
	/// items 1 to 9 each have a set unit, and other items use "× n". Types not listed leave the
	/// text unchanged.
	/// </summary>
	public static void CreateItemText(int itemType, int itemId, string inStr, ref Text outStr)
	{
		if ( itemType == (int)eItemType.COIN )
		{
			outStr.text = inStr + "枚";
		}
		else if ( itemType == (int)eItemType.IC )
		{
			outStr.text = "× " + inStr;
		}
		else if ( itemType == (int)eItemType.ITEM )
		{
			switch ( itemId )
			{
				case 1:
					outStr.text = inStr + "枚";
					break;
				case 2:
					outStr.text = "× " + inStr;
					break;
				case 3:
					outStr.text = inStr + "枚";
					break;
				case 4:
					outStr.text = inStr + "個";
					break;
				case 5:
					outStr.text = inStr + "個";
					break;
				case 6:
					outStr.text = inStr + "個";
					break;
				case 7:
					outStr.text = inStr + "個";
					break;
				case 8:
					outStr.text = inStr + "個";
					break;
				case 9:
					outStr.text = inStr + "枠";
					break;
				default:
					outStr.text = "× " + inStr;
					break;
			}
		}
		else if ( itemType == (int)eItemType.CARD )
		{
			outStr.text = "× " + inStr;
		}
	}

	/// <summary>
	/// Starts the reveal that DrawRewardItem runs every frame, restarting the frame counter.
	/// </summary>
	void StartRewardItem()
	{
		m_bAnimatorItem = true;
		m_AnimCount = 0;
	}

	/// <summary>
	/// Reveals one reward slot about every 11 frames and sends TRANSITION once the last slot is
	/// showing. With three items, slot 00 shows on the first frame, 01 eleven frames later, 02
	/// eleven frames after that, and TRANSITION follows on the next frame.
	/// </summary>
	void DrawRewardItem()
	{
		if( !m_bAnimatorItem )
		{
			return;
		}

		GameObject killed_num_yen = GameObjectExt.Child(m_game_obj, "reward_bonus/panel/list/item/item_list_all");

		// With no rewards the reveal ends at once.
		if( m_DrawItemNum == 0)
		{
			m_bAnimatorItem = false;
			_PlayMakerFSM.SendEvent( "TRANSITION" );
		}
		else
		{
			// The highest active slot shows how far the reveal has got. −1 means nothing is shown
			// yet.
			int current = -1;

			for( int i=0; i<m_DrawItemNum; i++ )
			{
				GameObject temp = GameObjectExt.Child(killed_num_yen, "item_base_"+(i.ToString("D2")));
				if( temp.GetActive() )
				{
					current = i;
				}
			}

			if( current == m_DrawItemNum-1 )
			{
				m_bAnimatorItem = false;
				_PlayMakerFSM.SendEvent( "TRANSITION" );
			}
			else if( current == -1 )
			{
				GameObject item = killed_num_yen.transform.Find("item_base_00").gameObject;
				item.SetActive( true );
				m_AnimCount = 0;
				m_GetItemSE.Play();
			}
			else
			{
				// Counts frames since the last reveal. The next slot appears when the count passes
				// 10.
				m_AnimCount++;

				if( m_AnimCount > 10 )
				{
					int next = current + 1;
					GameObject item = GameObjectExt.Child(killed_num_yen, "item_base_"+(next.ToString("D2")));
					item.SetActive( true );
					m_AnimCount = 0;
					m_GetItemSE.Play();
				}
			}
		}
	}

	/// <summary>
	/// Checks whether any other real player, with a positive id that is not the local player's,
	/// took part. SWITCH_1 is sent when there is none.
	/// </summary>
	public void CheckNpcEmpty()
	{
		bool NPC_Empty = true;

		for( int cnt = 0 ; cnt < cSystem.PrefMgr.GameData.PlayerInfo.Length ; cnt++ )
		{
			if( cSystem.PrefMgr.UserData.Basic.UserId != cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status.user_id && cSystem.PrefMgr.GameData.PlayerInfo[cnt].Status.user_id > 0 )
			{
				NPC_Empty = false;	// 他のプレイヤーがいるのでフレンド申請ができる
				break;
			}
		}

		if( NPC_Empty )
		{
			_PlayMakerFSM.SendEvent( "SWITCH_1" );
		}
		else
		{
			_PlayMakerFSM.SendEvent( "SWITCH_2" );
		}
	}

	/// <summary>
	/// Fills the friend popup: the friend count against the limit, the pending-request count, and
	/// one row per other real player. Rows for existing relations show the relation and have their
	/// button disabled; rows left over are hidden.
	/// </summary>
	public void setAddFriendData()
	{
		// フレンド情報取得
		GameObject pop_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Friend/Count").gameObject;
		Text pop_cp = pop_go.gameObject.GetComponent<Text>();
		// Uses the counts gathered by Action_GetFriend, for example "12/30".
		pop_cp.text = m_FriendNum + "/" + cSystem.PrefMgr.UserData.Basic.FriendMaxNum;
		GameObject pop2_go = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Friend/TextRequest").gameObject;
		Text pop2_cp = pop2_go.gameObject.GetComponent<Text>();
		pop2_cp.text = "フレンド申請中 " + m_RequestNum + "人";

		// cur is the next free row. It advances only for other real players, so rows pack together
		// in player order.
		int cur = 0;

		for( int i=0; i<cSystem.PrefMgr.GameData.PlayerInfo.Length; i++ )
		{
			if( cSystem.PrefMgr.UserData.Basic.UserId != cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id && cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id > 0 )
			{
				// m_PlayerId keeps each row's user id for OnBtnFriendRequest.
				m_PlayerId[cur] = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id;

				// プレイヤー名
				GameObject name_go = GameObjectExt.Child(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + cur + "/Name/Text");
				Text name_cp = name_go.GetComponent<Text>();
				name_cp.text = NGC.MaskProfanityWordsInText(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name);
				
				// ランク
				GameObject rank_go = GameObjectExt.Child(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + cur + "/Rank/Text");
				Text rank_cp = rank_go.GetComponent<Text>();
				rank_cp.text = "ランク " + cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Rank;
				
				// アバター
				GameObject avatar_go = GameObjectExt.Child(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + cur + "/Avatar");
				cAvatarIcon avatar_cp = avatar_go.GetComponent<cAvatarIcon>();
				avatar_cp.SetAvatarID( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Avatar, true );

				// パーソナルカラー
				GameObject color_go = GameObjectExt.Child(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + cur + "/Player");
				Image color_cp = color_go.GetComponent<Image>();
				// The colour icon uses the player's original index, i + 1, not the row number.
				color_cp.sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Common/player_icon/icon_num_player_0" + ( i + 1 ) );

				// A match in the friend list labels the button as friend, pending request or
				// awaiting approval, and disables it.
				for( int j=0; j<cSystem.PrefMgr.UserData.UserFriend.Num; j++ )
				{
					if( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id == cSystem.PrefMgr.UserData.UserFriend.Data[j].friend_user_id )
					{
			            GameObject BtnText = m_TopObj.transform.Find("Canvas/Result/Popup/FriendAdd/Player" + cur + "/Add/Text").gameObject;
			            Text CompText = BtnText.GetComponent<Text>();
						if( cSystem.PrefMgr.UserData.UserFriend.Data[j].friend_state == RESULT_FRIEND_STATE_FRIEND )
						{
							CompText.text = "フレンド";
						}
						else if( cSystem.PrefMgr.UserData.UserFriend.Data[j].friend_state == RESULT_FRIEND_STATE_REQUEST )
						{
							CompText.text = "申請中";
						}
						else if( cSystem.PrefMgr.UserData.UserFriend.Data[j].friend_state == RESULT_FRIEND_STATE_AGREE )
						{
							CompText.text = "承認待ち";
						}
						Button button = GameObjectExt.GetComponentInChild<Button>(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + cur + "/Add");
						button.interactable = false;
						break;
					}
				}

				cur++;
			}
		}

		// Rows past the last filled one are hidden. With two other players, Player2 is hidden.
		for( int i=cur; i<3; i++ )
		{
			GameObject itemParent = GameObjectExt.Child(m_TopObj, "Canvas/Result/Popup/FriendAdd/Player" + i );
			itemParent.SetActive( false );
		}
	}

	/// <summary>
	/// Instantiates the OK sound prefab loaded in Start and plays its AudioSource through the audio
	/// manager. It does nothing if the prefab failed to load.
	/// </summary>
	public void OnClickPlaySeOk()
	{
		if( m_OkSE == null )
		{
			return;
		}
		var SoundObj = GameObject.Instantiate( m_OkSE ) as GameObject;
		var AudioSource = SoundObj.GetComponent<AudioSource>();
		cSystem.AudioMgr.Play( AudioSource );
	}

	/// <summary>
	/// Same as OnClickPlaySeOk, for the cancel sound.
	/// </summary>
	public void OnClickPlaySeNg()
	{
		if( m_NgSE == null )
		{
			return;
		}
		var SoundObj = GameObject.Instantiate( m_NgSE ) as GameObject;
		var AudioSource = SoundObj.GetComponent<AudioSource>();
		cSystem.AudioMgr.Play( AudioSource );
	}

	/// <summary>
	/// Starts a result-screen tutorial step when the full tutorial is unfinished and a controller
	/// exists. Otherwise it sends SWITCH_1.
	/// </summary>
	private void OnCheckTutorial()
	{
		bool bTransition = false;

		// チュートリアルが１章しかクリアしていない かつ リザルト画面を未クリア
		if( !cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.TutorialFinish ) && m_TutorialController )
		{
			// RESULT01 plays when Mission1 is done but Mission2 and Result01 are not. Failing
			// that, RESULT02 plays while Result02 is unfinished.
			if( cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Mission1 ) &&
				!cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Mission2 ) &&
				!cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Result01 ) &&
				m_TutorialController )
			{
				bTransition = true;
				m_TutorialController.SafeSetActivate( true );
				m_TutorialController.TransitionNext( "RESULT01" );
			}
			else if( !cSystem.PrefMgr.SaveData.IsTutorialFinished( cnxDefine.eTutorialType.Result02 ) && m_TutorialController )
			{
				bTransition = true;
				m_TutorialController.SafeSetActivate( true );
				m_TutorialController.TransitionNext( "RESULT02" );
			}
		}
		
		if( !bTransition )
		{
			TransitionFSM( "SWITCH_1" );
		}
	}
	#endregion

	#region Constants

	private const int ICOCA = 0;
	private const int COIN = 1;
	private const int TICKET = 2;
	/// <summary>
	/// Number of reward slots, item_base_00 to item_base_19.
	/// </summary>
	private const int REWARD_MAX_NUM = 20;

	/// <summary>
	/// Chosen in Start: free battle for solo play or non-ranked rooms, ranked battle for
	/// competition rooms, and challenge mission for single play.
	/// </summary>
	public enum eResultPlayMode
	{
		eModeFreeMuchBattle = 0,
		eModeRankMuchBattle,
		eModeChallengeMission,
	}

	//	Battle
	public enum eWeekHistoryType
	{
		/// <summary>
		/// Compared as ints with the server's history type, so the members must keep their
		/// positions: BattleNum is 1, BattleRank01 to 04 are 2 to 5, Mileage is 12, RouteStationNum
		/// 13, RouteLineNum 14 and GetCoinNum 15.
		/// </summary>
		eWeekHistoryNone = 0,

	    //	eWeekHistoryBattleNum
	    eWeekHistoryBattleNum = 1,

	    //	eWeekHistoryBattleRank01,02,03,04
	    eWeekHistoryBattleRank01,
	    eWeekHistoryBattleRank02,
	    eWeekHistoryBattleRank03,
	    eWeekHistoryBattleRank04,

	    //	eWeekHistoryDestinationRank01,02,03,04
	    eWeekHistoryDestinationRank01,
	    eWeekHistoryDestinationRank02,
	    eWeekHistoryDestinationRank03,
	    eWeekHistoryDestinationRank04,

	    //	eWeekHistoryCompleteChallenge
	    eWeekHistoryCompleteChallenge,

	    //	eWeekHistoryCompleteDaily
	    eWeekHistoryCompleteDaily,

	    //	eWeekHistoryMileage
	    eWeekHistoryMileage,

	    //	eWeekHistoryRouteStationNum
	    eWeekHistoryRouteStationNum,

	    //	eWeekHistoryRouteLineNum
	    eWeekHistoryRouteLineNum,

	    //	eWeekHistoryGetCoinNum
	    eWeekHistoryGetCoinNum,

	    //	eWeekHistoryGetCardNum 
	    eWeekHistoryGetCardNum
	}

	/// <summary>
	/// Compared as ints with item_type in server and master data.
	/// </summary>
	private enum eItemType {
		COIN = 1,
        IC = 2,
        ITEM	= 3,
        CARD = 4,
        AVATAR	= 5,
        SCENARIO = 6,
		PARTS = 7
    }

	/// <summary>
	/// Friend relation codes as stored in friend_state.
	/// </summary>
	private const int RESULT_FRIEND_STATE_NONE	= 0;
	private const int RESULT_FRIEND_STATE_FRIEND	= 1;
	private const int RESULT_FRIEND_STATE_REQUEST = 2;
	private const int RESULT_FRIEND_STATE_AGREE	= 3;

	/// <summary>
	/// Gauge states. A level-up runs INIT1, UPDATE1, CLEAR, INIT2, UPDATE2, END; otherwise INIT2,
	/// UPDATE2, TRANSITION, END. NONE stops updates.
	/// </summary>
	private const int MILEAGE_GAUGE_STATE_NONE		= 0;
	private const int MILEAGE_GAUGE_STATE_INIT1		= 1;
	private const int MILEAGE_GAUGE_STATE_UPDATE1	= 2;
	private const int MILEAGE_GAUGE_STATE_CLEAR 		= 3;
	private const int MILEAGE_GAUGE_STATE_INIT2 		= 4;
	private const int MILEAGE_GAUGE_STATE_UPDATE2	= 5;
	private const int MILEAGE_GAUGE_STATE_TRANSITION	= 6;
	private const int MILEAGE_GAUGE_STATE_END		= 7;

	/// <summary>
	/// Only Home is used; Start writes it to the FSM integer "AllocationSwitcher".
	/// </summary>
	private enum eAllocationType {
		Home = 0,
		Garage, // 基地
		Green, // 緑の窓口
		Diary, // 手帳
		Avatar, //
		Menu, // メニュー
		Challenge	// チャレンジ
	}

	#endregion

	#region 接続情報

	/// <summary>
	/// Holds the latest finished server reply. Notify writes it and Action_GetFriend reads it.
	/// </summary>
	private sealed class cConnectInfo
	{
		public cConnectInfo()
		{
			Reset();
		}

		/// <summary>
		/// Clears the reply and sets IsConnect to true. Type keeps its last value.
		/// </summary>
		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}

		public cServerConnectManager.eConnectType Type { get; set; }
		public object Data { get; set; }
		public bool	IsConnect { get; set; }
	}

	#endregion

	#region ローカル

	/// <summary>
	/// Must keep the same order as cSystem.eBgmType, because ChangeSound casts between them by
	/// value.
	/// </summary>
	public enum eBgmType
	{
		Title		= 0,
		Home,
		Game,
		Result,
		BulletTrain,		//	のぞみ
		LimitedExpress,		//	リレー
		RapidExpress,		//	恋の街
		StationMaster,		//	ガールズ
		Gatya				//	その他
	}

	#endregion

	#region Instance
	cConnectInfo m_ConnectInfo = new cConnectInfo();
	#endregion

	private int m_nDrawY;

	/// <summary>
	/// One entry per present box, matching the 16-box cap in OnSetPresentPopAfter.
	/// </summary>
	GameObject[] PreBox_sub = new GameObject[16];
	/// <summary>
	/// Rarity of each present box, read back by the final load callback.
	/// </summary>
	int[] rr = new int[16];
	[SerializeField] Text m_Before;
	[SerializeField] Text m_Aftore;
	[SerializeField] Text m_mission_text1;
	[SerializeField] Text m_mission_text2;
	[SerializeField] Text m_mission_text3;
	[SerializeField] Text m_mission_item_text_01;
	[SerializeField] Text m_mission_item_text_02;
	[SerializeField] Text m_mission_item_text_03;
	[SerializeField] GameObject m_platinum_score;
	[SerializeField] GameObject m_platinum_rank;
	[SerializeField] GameObject m_platinum_type;
	[SerializeField] GameObject m_platinum_term;
	[SerializeField] GameObject m_platinum_none;
	[SerializeField] RawImage m_mission_item_img_01;
	[SerializeField] RawImage m_mission_item_img_02;
	[SerializeField] RawImage m_mission_item_img_03;
	[SerializeField] GameObject m_bonus_star00;
	[SerializeField] GameObject m_bonus_star01;
	[SerializeField] GameObject m_bonus_star02;
	[SerializeField] GameObject m_single_obj;
	[SerializeField] GameObject m_multi_obj;
	[SerializeField] RawImage m_travel_memory_stamp;

	/// <summary>
	/// Bundle names indexed by event session type. Types 0 and 1 have none, and 3 and 4 share one.
	/// </summary>
	readonly string[] event_assetNames = {
		string.Empty,
		string.Empty,
		"r_tyoujoupopup",
		"r_popup",
		"r_popup",
		"r_thankspopup",
		"r_presentboxpopup",
		"r_passengerpopup",
		"r_valentinepopup",
		"r_pacmanpopup",
		"r_tagmatchpopup",
		"r_onefespopup"
	};
	/// <summary>
	/// Object names of the loaded boards, indexed in the same way. SetScoreBoardPopup looks boards
	/// up by these names.
	/// </summary>
	readonly string[] event_objectNames = {
		string.Empty,
		string.Empty,
		"R_TyoujouPopup",
		"R_Popup",
		"R_Popup",
		"R_ThanksPopup",
		"R_PresentBoxPopup",
		"R_PassengerPopup",
		"R_ValentinePopup",
		"R_PacManPopup",
		"R_TagmatchPopup",
		"R_OnefesPopup"
	};
	/// <summary>
	/// Set while a bonus star animation plays; Update clears it at 70% and starts the next star.
	/// </summary>
	bool m_bAnimatorStart00;
	bool m_bAnimatorStart01;
	bool m_bAnimatorStart02;
	/// <summary>
	/// Set by StartRewardItem; DrawRewardItem clears it when the reveal ends.
	/// </summary>
	bool m_bAnimatorItem;
	/// <summary>
	/// The "Result" root object, found in Start. The friend popup paths are resolved under it.
	/// </summary>
	GameObject m_TopObj;

    // 自身が選択した値
    HutongGames.PlayMaker.FsmInt m_AllocateValue = null;

	// 選択値
	int		m_nFriendSendno;
	// ミッションID
	int		m_MissinId;

	/// <summary>
	/// Friend counts from the last friend-list reply. A successful request adds one to
	/// m_RequestNum.
	/// </summary>
	int		m_FriendNum;

	int		m_RequestNum;

	int		m_AgreeNum;

	/// <summary>
	/// Number of reward slots filled by SetRewardItem and revealed by DrawRewardItem.
	/// </summary>
	int		m_DrawItemNum;

	/// <summary>
	/// Current gauge value in mileage units, moved by UpdateMileageGauge.
	/// </summary>
	float	m_NowMileage;

	/// <summary>
	/// One of the MILEAGE_GAUGE_STATE values.
	/// </summary>
	int		m_MileageState;

	/// <summary>
	/// Set by Notify from the challenge-mission reply and read in setClearData.
	/// </summary>
	cServerConnectManager.cReceiveGetChallengeMissionInfo	m_pChallengeMissionInfo;

	/// <summary>
	/// Set by Notify from the weekly-history reply and read in SetTravelMemory.
	/// </summary>
	cServerConnectManager.cReceiveGetUserWeekHistory		m_pWeekHistory;

	/// <summary>
	/// Platinum class, rank, score and period from Notify, shown by SetPlatinumRanking.
	/// </summary>
	int	m_PlatinumType;
	int	m_PlatinumRank;
	int	m_PlatinumScore;
	string	m_PlatinumStart;
	string	m_PlatinumEnd;

	/// <summary>
	/// Result of the finished play, built in Start from event or mission reward data.
	/// </summary>
	cServerConnectManager.cMissionResultData EndMissionInfo;
    /// <summary>
    /// Number of present boxes whose model has finished loading.
    /// </summary>
    int m_loadcount;

    /// <summary>
    /// Active layout root, single or multi, chosen in Start.
    /// </summary>
    GameObject m_game_obj;


	/// <summary>
	/// −1 means no friend-list coroutine is tracked.
	/// </summary>
	private int		m_NowCoroutineId		= -1;
	private bool m_FsmInvokeInit = true;

    /// <summary>
    /// The event board currently being filled, set by SetScoreBoardPopup.
    /// </summary>
    GameObject m_ScoreBoard;

    /// <summary>
    /// Rank frames indexed by clamped PRank.
    /// </summary>
    [SerializeField]
    Sprite[] RankResource;

    [SerializeField] GameObject m_PresenPopup;

    /// <summary>
    /// Popup opened by SetGetItemPopup, the parent of its rows and the row template.
    /// </summary>
    [SerializeField] GameObject m_GetItemPop;
    [SerializeField] Transform m_GetItemContents;
    [SerializeField] Transform m_tfTexts;

    /// <summary>
    /// Parent of the loaded event boards and of the shared buttons.
    /// </summary>
    [SerializeField]
    GameObject m_Popup;

    int m_nModeIcoca = 0;

    int m_AnimCount = 0;

	/// <summary>
	/// Sound prefabs loaded in Start. The cPlaySound players are created there too.
	/// </summary>
	GameObject m_OkSE;
	GameObject m_NgSE;
	cPlaySound m_GetItemSE;
	cPlaySound m_GaugeUpSE;
	cPlaySound m_GaugeStopSE;
	cPlaySound m_MissionStarSE;

    /// <summary>
    /// Replaced in Start by the "TutorialArea2" controller when the area type is 1.
    /// </summary>
    [HeaderAttribute("チュートリアル関連")]
    [SerializeField] [TooltipAttribute("操作クラス")]
    cLobbyTutorialController    m_TutorialController    = null;

    /// <summary>
    /// User ids for the three friend rows. −1 marks an unfilled row.
    /// </summary>
    private int[] m_PlayerId = new int[]{-1,-1,-1};


	/// <summary>
	/// True means the next Action_GetFriend poll sends a new request.
	/// </summary>
	bool m_ApiConection = true;

	/// <summary>
	/// Gauge step per frame, set by the INIT states.
	/// </summary>
	float m_MileageAdd = 1.0f;

	/// <summary>
	/// Overwritten in Start. Challenge mission is the default.
	/// </summary>
	private eResultPlayMode m_PlayMode = eResultPlayMode.eModeChallengeMission;

    /// <summary>
    /// Sets up the scene: tutorial controller, root object, FSM variable, music, sound players,
    /// layout and play mode, then the result data. The battle branch also leaves any Photon room
    /// still joined.
    /// </summary>
    protected override void Start()
    {
        base.Start();

		if( cSystem.PrefMgr.UserData.Basic.AreaType == 1 )
		{
			m_TutorialController = transform.Find( "TutorialArea2" ).GetComponent<cLobbyTutorialController>();
		}

		m_TopObj = GameObject.Find("Result").gameObject;
		// AllocationSwitcher is set to Home only the first time, while m_AllocateValue is still
		// null.
		if(_PlayMakerFSM != null)
		{
			if (m_AllocateValue == null)
			{
				m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
				m_AllocateValue.Value = (int)(eAllocationType.Home);
			}
		}

		cSystem.SetBehaviorLog( 400001, "リザルト：遷移", false );
		// Requests the result music. It plays once Notify receives the loaded clip.
		ChangeSound(eBgmType.Result);

		m_OkSE = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_NgSE = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

		// Each cPlaySound gets its own new GameObject named "SE". The two gauge sounds and the
		// item sound use the same bundle at volume 0.25.
		var se = new GameObject("SE");
		m_GetItemSE = se.AddComponent<cPlaySound>();
		m_GetItemSE.AssetBundleName = "scene/s_l_init";
		m_GetItemSE.SoundName = "se46";
		m_GetItemSE.RegisterVolume = 0.25f;

		var se2 = new GameObject("SE");
		m_GaugeUpSE = se2.AddComponent<cPlaySound>();
		m_GaugeUpSE.AssetBundleName = "scene/s_l_init";
		m_GaugeUpSE.SoundName = "se50";
		m_GaugeUpSE.RegisterVolume = 0.25f;

		var se3 = new GameObject("SE");
		m_GaugeStopSE = se3.AddComponent<cPlaySound>();
		m_GaugeStopSE.AssetBundleName = "scene/s_l_init";
		m_GaugeStopSE.SoundName = "se52";

		var se4 = new GameObject("SE");
		m_MissionStarSE = se4.AddComponent<cPlaySound>();
		m_MissionStarSE.AssetBundleName = "scene/s_l_init";
		m_MissionStarSE.SoundName = "se_mission_star";
		m_MissionStarSE.Volume = 0.7f;

		// Multiplayer and solo battles use the multi layout. Competition 0, or solo play, gives
		// free battle; any other competition value gives ranked battle.
		if( cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo )
		{
			if( PhotonNetwork.inRoom )
			{
				PhotonNetwork.LeaveRoom();
			}
			m_game_obj       = m_multi_obj;
			if( cSystem.MultiPlayMgr.roomParam.m_nCompetition == 0 || cSystem.MultiPlayMgr.IsMultiSolo )
			{
				m_PlayMode		   = eResultPlayMode.eModeFreeMuchBattle;
			}
			else
			{
				m_PlayMode		   = eResultPlayMode.eModeRankMuchBattle;
			}
		}
		else
		{
			m_game_obj       = m_single_obj;
			m_PlayMode		   = eResultPlayMode.eModeChallengeMission;
		}

		// An active event takes its result data from the event reward; otherwise the mission
		// reward is used.
		if( VELDANIA.MstEvent != null )
		{
			EndMissionInfo = new cServerConnectManager.cMissionResultData( VELDANIA.RewardEvent );
		}
		else
		{
			EndMissionInfo = new cServerConnectManager.cMissionResultData( VELDANIA.RewardMission );
		}
    }

    /// <summary>
    /// Each frame checks the star chain, then steps the reward reveal and the mileage gauge.
    /// </summary>
    protected override void Update()
    {
        base.Update();

		// 星演出アニメーションのチェック
		if( m_bAnimatorStart00 )
		{
			// Reads the first animator layer. Once its normalized time reaches 0.7 (70% of the
			// clip), the next flagged star starts, or TRANSITION is sent.
			Animator animation = m_bonus_star00.GetComponent<Animator>();

			if( animation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f )
			{
				m_bAnimatorStart00 = false;
				cServerConnectManager.cChallengeMissionData missionInfo = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum );

				// The first star chains to the second if flag 2 is set, else to the third if flag
				// 3 is set.
				if( EndMissionInfo.challenge_mission_data.clear_condition_flag_2 != 0 )
				{
					m_bAnimatorStart01 = true;
					m_bonus_star01.SetActive( true );
					m_MissionStarSE.Play();
				}
				else if( EndMissionInfo.challenge_mission_data.clear_condition_flag_3 != 0 )
				{
					m_bAnimatorStart02 = true;
					m_bonus_star02.SetActive( true );
					m_MissionStarSE.Play();
				}
				else
				{
					_PlayMakerFSM.SendEvent( "TRANSITION" );
				}
			}
		}

		// 2つ目の星アニメーションのチェック
		if( m_bAnimatorStart01 )
		{
			Animator animation = m_bonus_star01.GetComponent<Animator>();

			if( animation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f )
			{
				m_bAnimatorStart01 = false;

				cServerConnectManager.cChallengeMissionData missionInfo = cSystem.DatabaseMgr.GetChallengeInfo( cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel, cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum );

				// The second star can hand over only to the third.
				if( EndMissionInfo.challenge_mission_data.clear_condition_flag_3 != 0 )
				{
					m_bAnimatorStart02 = true;
					m_bonus_star02.SetActive( true );
					m_MissionStarSE.Play();
				}
				else
				{
					_PlayMakerFSM.SendEvent( "TRANSITION" );
				}
			}
		}

		// 3つ目の星アニメーションのチェック
		if( m_bAnimatorStart02 )
		{
			// The third star always ends the chain with TRANSITION.
			Animator animation = m_bonus_star02.GetComponent<Animator>();

			if( animation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.7f )
			{
				m_bAnimatorStart02 = false;
				_PlayMakerFSM.SendEvent( "TRANSITION" );
			}
		}

		// Both steppers return at once when idle, so calling them every frame is harmless.
		DrawRewardItem();

		UpdateMileageGauge();
    }

	/// <summary>
	/// Loads every sprite under the Resources path and returns the first whose name matches
	/// exactly, or null.
	/// </summary>
	public UnityEngine.Sprite GetSprite(string fileName, string spriteName)
 	{
	    Sprite[] sprites = UnityEngine.Resources.LoadAll<UnityEngine.Sprite>(fileName);
	    return System.Array.Find<UnityEngine.Sprite>(sprites, (sprite) => sprite.name.Equals(spriteName));
    }
    /// <summary>
    /// Same search over an array already loaded. A null array returns null.
    /// </summary>
    public UnityEngine.Sprite GetSprite(Sprite[] sprites,string spriteName)
	{
	    if(sprites == null) return null;
	    return System.Array.Find<UnityEngine.Sprite>(sprites, (sprite) => sprite.name.Equals(spriteName));
	}

}
