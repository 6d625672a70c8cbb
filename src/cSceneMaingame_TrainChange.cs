/*
 * Runs the main game scene's mission-message queue, the coupling popup and the use of train cards
 * by the operating player. Achieved-mission texts wait in m_AchieveMissionList and are drawn one
 * at a time: the head entry is on screen, and EndAchieveMission pops it and draws the next.
 * OnUseTrainChange resolves a card from a skill-granted ID or a hand slot. It can warp the player
 * to the card's start station, charges electric or fuel cost, and sets the roulette limit, BGM,
 * model offset and angle code before announcing the boarding and moving the FSM on. The warp path
 * calls SendUseTrainWarp and OnUseTrainWarpView, which read m_UseTrainIndexID and m_UseTrainIndex
 * without clearing them, so they must run before OnUseTrainChange resets both to -1.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;


using Object = UnityEngine.Object;

public partial class cSceneMaingame : cScene
{
	//=========================================================================
	//
	// 達成ミッションメッセージ表示
	//
	//=========================================================================
	public void SetAchieveMission( string msg )
	{
		// The message is drawn at once only when the queue was empty; otherwise it waits for
		// EndAchieveMission. It is added after drawing, so the on-screen message is always entry
		// 0.
		if( m_AchieveMissionList.Count == 0 ) {
			DrawAchieveMission( msg );
		}

		m_AchieveMissionList.Add( msg );
	}

	/// <summary>
	/// Re-arms the shared panel for each message: it is placed at x 280, activated and made fully
	/// opaque. Resetting m_TimerColor keeps it visible until OnAchieveMissionFade starts the 0.25 s
	/// fade.
	/// </summary>
	public void DrawAchieveMission( string msg )
	{
		var go = pMaingameUI.go( cMaingameUI.eUIType.AchieveMissionMsg );
		var tr = go.GetComponent< RectTransform >();
		tr.SetAnchoredPositionX( 280 );

		go.SafeSetActivate( true );
		go.GetComponent< CanvasGroup >().alpha = 1.0f;
		go.GetComponentInChild< Text >( "Image/Text" ).text = msg;

		// フェードタイマー作成
		m_TimerColor.Reset();
	}

	public void OnAchieveMissionFade()
	{
		// フェードタイマー開始
		m_TimerColor.Set( 0.25f );// (s)
	}

	/// <summary>
	/// Drops the finished head message and shows the next one, if any. Calling it on an empty queue
	/// makes RemoveAt throw ArgumentOutOfRangeException.
	/// </summary>
	public void EndAchieveMission()
	{
		m_AchieveMissionList.RemoveAt( 0 );

		if( m_AchieveMissionList.Count > 0 ) {
			DrawAchieveMission( m_AchieveMissionList[ 0 ] );
		}
	}

	/// <summary>
	/// Puts the operating-player label back to opaque white and holds its timer at reset.
	/// OnOperationPlayerFade then starts a 1 s fade.
	/// </summary>
	public void OnOperationPlayerInit()
	{
		var go = pMaingameUI.go( cMaingameUI.eUIType.Text_OperationPlayer );
		go.GetComponent< Image >().color = new Color32( 255, 255, 255, 255 );

		// フェードタイマー作成
		m_TimerOperationPlayer.Reset();
	}

	public void OnOperationPlayerFade()
	{
		// フェードタイマー開始
		m_TimerOperationPlayer.Set( 1.0f );// (s)
	}

	/// <summary>
	/// Asks whether to couple with player m_ConsolidatedId, using that player's name and avatar.
	/// The avatar is set only when the avatar UI object is found.
	/// </summary>
	public void OnInitPopupConsolidated()
	{
		var PopupConsolidated = pMaingameUI.go( cMaingameUI.eUIType.PopupConsolidated );

		PopupConsolidated.GetComponentInChild< Text >( "Title/TitleText" ).text = "連結の確認";

		string name = cSystem.PrefMgr.GameData.PlayerInfo[ m_ConsolidatedId ].Status.Name;
		PopupConsolidated.GetComponentInChild< Text >( "Message1" ).text = name + "さんと\n連結する？";
		PopupConsolidated.GetComponentInChild< Text >( "Message2" ).text = "連結すると\n後ろについて進めるよ！";
		PopupConsolidated.GetComponentInChild< Text >( "LeftButton/Text" ).text = "連結しない";
		PopupConsolidated.GetComponentInChild< Text >( "RightButton/Text" ).text = "連結する";

		var PopupConsolidatedAvatar = pMaingameUI.go( cMaingameUI.eUIType.PopupConsolidatedAvatar );

		if( PopupConsolidatedAvatar != null ) {
			var AvatarIcon = PopupConsolidatedAvatar.GetComponent< cAvatarIcon >();
			AvatarIcon.SetAvatarID( cSystem.PrefMgr.GameData.PlayerInfo[ m_ConsolidatedId ].Status.Avatar, true );
		}
	}
	/// <summary>
	/// Release version of the same popup. The partner is found in two steps: the operating player's
	/// Status.Consolidated gives the index of the player whose name and avatar are shown. The
	/// button meanings are swapped, so the left button now releases.
	/// </summary>
	public void OnInitPopupConsolidatedR()
	{
		var PopupConsolidated = pMaingameUI.go( cMaingameUI.eUIType.PopupConsolidated );

		PopupConsolidated.GetComponentInChild< Text >( "Title/TitleText" ).text = "連結の解除";

		var gameData = cSystem.PrefMgr.GameData;
		var operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		string name = gameData.PlayerInfo[ gameData.PlayerInfo[ operateIndex ].Status.Consolidated ].Status.Name;
		PopupConsolidated.GetComponentInChild< Text >( "Message1" ).text = name + "さんとの\n連結をやめる？";
		PopupConsolidated.GetComponentInChild< Text >( "Message2" ).text = "連結したままだと\n自由に動けないよ！";
		PopupConsolidated.GetComponentInChild< Text >( "LeftButton/Text" ).text = "連結をやめる";
		PopupConsolidated.GetComponentInChild< Text >( "RightButton/Text" ).text = "連結したまま";

		var PopupConsolidatedAvatar = pMaingameUI.go( cMaingameUI.eUIType.PopupConsolidatedAvatar );

		if( PopupConsolidatedAvatar != null ) {
			var AvatarIcon = PopupConsolidatedAvatar.GetComponent< cAvatarIcon >();
			AvatarIcon.SetAvatarID( gameData.PlayerInfo[ gameData.PlayerInfo[ operateIndex ].Status.Consolidated ].Status.Avatar, true );
		}
	}

	public void OnUseTrainChange()
	{
		bool warp = false;

		// 現在操作しているプレイヤーにする
		int playerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ];
		cPlayer player = cSystem.CharacterMgr.Player( playerIndex );

		// スキルによるON
		int trainID;
		// A skill-granted train ID takes precedence over the hand slot. Both selectors are reset
		// to -1, so each selection is used only once.
		if( m_UseTrainIndexID >= 0 ) {
			trainID = m_UseTrainIndexID;
			m_UseTrainIndexID = -1;
		} else {
			trainID = info.TrainCard[ m_UseTrainIndex ];
		}
		m_UseTrainIndex = -1;

		SetErrorLog( "OnUseTrainChange()id列車=" + trainID );

		var trainInfo = cSystem.DatabaseMgr.GetTrainInfo( trainID );

		// With an unknown card, all train setup is skipped, but the power display, mask and FSM
		// transition below still run.
		if( trainInfo != null ) {

			// 特殊列車なら自分と連結したプレイヤーにも適應
			bool OffsetY = false;
			// Players whose Consolidated equals this index are coupled behind this player, so
			// their icons are updated too when a super express is used.
			if( trainInfo.card_type == ( int )TRAIN.CardType.S_Exp ) {
				for( int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++ ) {
					if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.Consolidated == playerIndex ) {
						SetConsolidatedRIcons( i );
					}
				}
			}

			// カード使用から呼ばれた場合 ※デッキワープ
			if( _PlayMakerFSM.Fsm.ActiveStateName == "UseTrainChange" ) {
				// 乗車したい駅の座標
				cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo( trainInfo.from_station_id );

				// Runs only in the deck-use FSM state and when the card's start station exists.
				// The player is placed on that station with its first route. PrevStation and
				// TurnPrevStation equal the new station, so movement history starts there, and
				// warp selects the warp branch further down.
				if( stationInfo != null ) {
					player.pMapPos = stationInfo.Route_coordinate();
					// Holds the station id for now; the angle mapping below can overwrite it with
					// a code from 1 to 4.
					m_TrainChangeAngleStation[ playerIndex ] = stationInfo.id;

					int[] arrRouteIndex = stationInfo.Routes_ids();
					cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.NowStation = stationInfo.id;
					cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.NowRoute = arrRouteIndex[ 0 ];
					cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.PrevStation = stationInfo.id;
					cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.TurnPrevStation = stationInfo.id;

					SetErrorLog( "デッキからワープ" );
					warp = true;
					m_DeckWarpFlag = true;
				}
			}

			//--------
			// 使用カード情報を入れる
			SetErrorLog( "使用カード:" + trainInfo.card_name );
			player.pUseTrainCard = trainInfo;
			player.pUseTrainCardType = trainInfo.card_type;

			// Stop indicators are cleared here; the card-data overload recreates them after its
			// setup.
			RemoveStopIndicators();
			SetEventEffect_Train( player, ( TRAIN.CardType )trainInfo.card_type );

			// 各列車のカード使用コストを減らす

			if( info.Status.NoPower > 0 ) {
				// Each free-use charge in NoPower pays for one card. With no charges left, the
				// cost is still waived when Skill_NoPowerFlag is set or UseBoost is 9.
				info.Status.NoPower--;
			} else {
				if( !info.Status.Skill_NoPowerFlag ) {
					if( info.Status.UseBoost != 9 ) {
						// 電気機関車
						if( trainInfo.dmu_flag == 0 ) {
							// 出発コスト
							int decCost = trainInfo.ecost;
							if( info.Status.UseItem == 3 ) {
								// Items 3 and 4 divide the cost by 4 or 10, rounded up. For ecost
								// 10, item 3 gives ceil(2.5) = 3 and item 4 gives ceil(1.0) = 1,
								// so any positive cost still charges at least 1.
								decCost = ( int )Math.Ceiling( trainInfo.ecost / 4.0f );
							} else if( info.Status.UseItem == 4 ) {
								decCost = ( int )Math.Ceiling( trainInfo.ecost / 10.0f );
							}

							info.Status.ElectricPower -= decCost;

							// スタミナDownを呼ぶ
							m_StaminaDownEnable = true;
							// Only electric trains trigger the stamina-down effect.
							m_StaminaDownOBJ.SafeSetActivate( true );
						}
						// ディーゼル車
						else {
							int decCost = trainInfo.fcost;
							if( info.Status.UseItem == 3 ) {
								decCost = ( int )Math.Ceiling( trainInfo.fcost / 4.0f );
							} else if( info.Status.UseItem == 4 ) {
								decCost = ( int )Math.Ceiling( trainInfo.fcost / 10.0f );
							}

							info.Status.FuelPower -= decCost;

							// The fuel display reads the local player's slot, pMyIndex, and
							// refreshes only while the local player is the operator.
							if( cSystem.CharacterMgr.IsMyOperate ) {
								pMaingameUI.UpdateFuelPowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.FuelPower );
							}
						}
					}
				}
			}


			ick.BITIDX.OnDir( ref info.Status.btsUseTrainType, trainInfo.card_type );
			info.Status.UseTrainType = trainInfo.card_type;

			// 選択可能ルーレット数変更
			info.Status.Roulette = Mathf.Min( 6 + trainInfo.roulette_max_value, ROULETTE_DEME_MAX );//6

			// 現在駅
			cServerConnectManager.cStationData nowStationInfo = cSystem.DatabaseMgr.GetStationInfo( info.Status.NowStation );


			player.pTrainPosOffsetY = 0.0f;

			// card_type indexes UseCardCount directly, so it must lie within that array.
			info.Status.UseCardCount[ trainInfo.card_type ]++;

			/////////////////////////////////////////////
			// 使用列車の切り替え
			// 中継列車があったらに先に書き換えをしたい
			int type = trainInfo.card_type;

			// For a relay card, the first entry of relay_card_types decides sound and offset
			// instead of card_type. OffsetY is true when CheckSExpRelayStart rejects the via
			// stations, and it suppresses the 0.3 lift in the super-express branch. This reads
			// player.pUseTrainCard, which was just set to trainInfo.
			if( trainInfo.relay_station_ids.Length > 0 ) {
				int[] arrStationID = player.pUseTrainCard.Via_station_ids();
				int[] arrType = SplitStation( player.pUseTrainCard.relay_card_types );

				OffsetY = !CheckSExpRelayStart( arrStationID );
				type = arrType[ 0 ];
			}

			player.pTrainPosOffsetY = 0.0f;
			bool IsAngleChangeStation = false;
			// A local train gets the 0.3 lift and an angle code only when the current station is
			// on route 63 and the train stops at station 1299.
			if( type == ( int )TRAIN.CardType.Local ) {
				ChangeSound( eBgmType.Game );
				int[] arrRouteIndex = nowStationInfo.Routes_ids();

				// Y座標修正　	関西本線－四日市駅
				if( System.Array.IndexOf( arrRouteIndex, 63 ) >= 0 && System.Array.IndexOf( trainInfo.Stop_station_ids(), 1299 ) >= 0 ) {
					player.pTrainPosOffsetY = 0.3f;
					IsAngleChangeStation = true;
				}
			}

			if( type == ( int )TRAIN.CardType.Exp ) {
				ChangeSound( eBgmType.RapidExpress );
			}
			if( type == ( int )TRAIN.CardType.L_Exp ) {
				ChangeSound( eBgmType.LimitedExpress );
			}
			// A super express switches NowRoute to the current station's last route id, not its
			// first.
			if( type == ( int )TRAIN.CardType.S_Exp ) {
				int[] arrRouteIndex = nowStationInfo.Routes_ids();

				info.Status.NowRoute = arrRouteIndex[ arrRouteIndex.Length - 1 ];
				ChangeSound( eBgmType.BulletTrain );

				if( OffsetY ) {
					player.pTrainPosOffsetY = 0.0f;
				}
				else {
					player.pTrainPosOffsetY = 0.3f;
					IsAngleChangeStation = true;
				}
			}

			// 列車が乗り入れてるかどうか
			if( IsAngleChangeStation ) {
				// Maps the current station's move_type to an angle code. For example, 52 gives 3,
				// 9 gives 1 and 68 gives 4. Types not listed keep the previous value, which may be
				// the station id stored on warp.
				if( nowStationInfo.move_type == 1 ||
					( nowStationInfo.move_type >= 4 &&
					nowStationInfo.move_type <= 8 ) ||
					nowStationInfo.move_type == 10 ||
					nowStationInfo.move_type == 17 ) {
					m_TrainChangeAngleStation[ playerIndex ] = 3;
				}
				else if( nowStationInfo.move_type == 53 ||
					   nowStationInfo.move_type == 51 ||
					   nowStationInfo.move_type == 59 ||
					   nowStationInfo.move_type == 60 ||
						nowStationInfo.move_type == 61 ) {
					m_TrainChangeAngleStation[ playerIndex ] = 2;
				}
				else if( nowStationInfo.move_type == 9 ||
					   nowStationInfo.move_type == 16 )
				{
					m_TrainChangeAngleStation[ playerIndex ] = 1;
				}
				else if( nowStationInfo.move_type == 2 ||
						nowStationInfo.move_type == 3 ||
						nowStationInfo.move_type == 13 ||
						nowStationInfo.move_type == 15 ||
						 nowStationInfo.move_type == 19 ||
						 nowStationInfo.move_type == 52
						 ) {
					m_TrainChangeAngleStation[ playerIndex ] = 3;
				}
				else if( nowStationInfo.move_type == 11 ||
						 nowStationInfo.move_type == 12 ||
						 nowStationInfo.move_type == 14 ||
						 nowStationInfo.move_type == 18 ||
						 nowStationInfo.move_type == 68 )
				{
					m_TrainChangeAngleStation[ playerIndex ] = 4;
				}
			}
			


			// 列車変更
			player.ChangeTrain( trainInfo.model_name, use_train: true );

			// The warp branch clears the time-limit stop set by OnUseTrainWarp and restarts the
			// route histories from the start station. nowStationInfo was looked up after
			// NowStation moved, so it is the warp station.
			if( warp ) {

				// ターンフラグ解除
				m_bTimeLimitStop = false;

				// 移動ステップ0
				info.Status.UseCardMoveStep = 0;

				info.Status.RouteHistoryViaStation.Clear();
				info.Status.RouteHistoryViaStation.Add( trainInfo.from_station_id );
				info.Status.RouteHistory.Clear();
			
			

				// ダイアログ表示
				cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo( trainInfo.from_station_id );

				string navimsg = info.Status.Name + "さん\n";
				navimsg += trainInfo.card_name_kana + trainInfo.card_name + "\n";
				navimsg += "を使って" + stationInfo.station_name + "\n";
				navimsg += "までワープ！";
				m_TutorialController.SetValueFsm( "NaviSerif", "はるか\n通常\n" + navimsg );

				setNaviSerif( 3 );

				PlayVoiceSe( eVoiceType.Voice_1492, rank : 0 );

				// 使っている路線記録
				int[] arrRouteIndex = nowStationInfo.Routes_ids();

				// UseRoute is kept free of duplicate route ids.
				if( !info.Status.UseRoute.Contains( arrRouteIndex[ 0 ] ) ) {
					info.Status.UseRoute.Add( arrRouteIndex[ 0 ] );
				}

				// 乗り継ぎ済みミッション管理
				CheckRouteComplete( playerIndex , trainInfo.from_station_id );

				if( cSystem.CharacterMgr.IsMyOperate ) {
					UpdateToDestinationMapLength();
				}


				// 到達-休憩に移動
				int destIndex = Array.IndexOf( cSystem.PrefMgr.GameData.QuestInfo.now目的地s, nowStationInfo.id );
				// If the warp lands on an unvisited current destination, the destination is
				// flagged and the arrival wait starts. The method then returns early, so the
				// back-station record, move step, power display and FSM transition below are
				// skipped.
				if( destIndex >= 0 ) {
					// 目的地まで来たかどうか
					if( !info.Status.StopDestination[ destIndex ] ) {
						cSystem.PrefMgr.GameData.QuestInfo.DestinationFlag[ destIndex ] = true;

						OnArrivalWait();
						return;
					}
				}
			} else {
				// 乗り継ぎ済みミッション管理
				CheckRouteComplete( playerIndex, info.Status.NowStation );

				// 移動ステップ フラグ解除
				info.Status.UseCardMoveStep = -1;

				// ダイアログ表示
				string navimsg = info.Status.Name + "さん\n";
				navimsg += trainInfo.card_name_kana + trainInfo.card_name + "に乗車しました！";
				m_TutorialController.SetValueFsm( "NaviSerif", "はるか\n通常\n" + navimsg );

				setNaviSerif( 3 );

				PlayVoiceSe( eVoiceType.Voice_1490, rank : 0 );
			}

			// Back-station history restarts with one entry: the PrevStation and Mileage at
			// boarding. The count becomes 1.
			m_BackStationCount = 0;
			m_BackStation[ m_BackStationCount ] = info.Status.PrevStation;
			m_BackMileage[ m_BackStationCount ] = info.Status.Mileage;
			m_BackStationCount++;

			// Runs after UseCardMoveStep was set to 0 for a warp or -1 otherwise, so
			// SetUseCardMoveStep starts from that value.
			SetUseCardMoveStep( nowStationInfo, playerIndex );

			Debug.Log( "カード使用場所=" + cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ].Status.UseCardMoveStep );
		}

		// 電車使用後にバッテリーを書き込む
		if( cSystem.CharacterMgr.IsMyOperate ) {
			pMaingameUI.UpdatePowerDisp( info.Status.ElectricPower );
			pMaingameUI.UpdateFuelPowerDisp( info.Status.FuelPower );
		}

		// Reached on every path except the early return for arrival. The "TRANSITION" event moves
		// the scene FSM on.
		firstUseCard = true;
		SetUseTrainMask();
		TransitionFSM( "TRANSITION" );

		SetErrorLog( "OnUseTrainChangeEnd" );
	}
	/// <summary>
	/// Applies card data directly, without warp, slot lookup or selector reset. Unlike the other
	/// overload, it sets move and bend speeds and assigns no angle code. It null-checks the current
	/// station, recreates stop indicators and fires no FSM transition. index is passed on to
	/// SetUseCardMoveStep.
	/// </summary>
	public void OnUseTrainChange( cServerConnectManager.cTrainCardData mst列車, int index = -1 )
	{
		// 現在操作しているプレイヤーにする
		int playerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ];
		cPlayer player = cSystem.CharacterMgr.Player( playerIndex );

		// A null card skips the model change here as well as the block below.
		if( mst列車 != null && mst列車.relay_station_ids.Length == 0 ) {
			// Relay cards keep the current model here and skip the speed and sound block below.
			player.ChangeTrain( mst列車.model_name, use_train : true );
		}

		// ターンフラグ解除
		info.Status.UseCardMoveStep = -1;

		if( mst列車 != null ) {
			// 特殊列車なら自分と連結したプレイヤーにも適應
			if( mst列車.card_type == ( int )TRAIN.CardType.S_Exp ) {
				for( int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++ ) {
					if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.Consolidated == playerIndex ) {
						SetConsolidatedRIcons( i );
					}
				}
			}

			//--------
			// 使用カード情報を入れる
			player.pUseTrainCard = mst列車;
			player.pUseTrainCardType = mst列車.card_type;

			SetEventEffect_Train( player, ( TRAIN.CardType )mst列車.card_type );

			// 各列車のカード使用コストを減らす

			if( info.Status.NoPower > 0 ) {
				info.Status.NoPower--;
			} else {
				if( !info.Status.Skill_NoPowerFlag ) {
					if( info.Status.UseBoost != 9 ) {

						// 電気機関車
						if( mst列車.dmu_flag == 0 ) {
							// 出発コスト
							int decCost = mst列車.ecost;
							if( info.Status.UseItem == 3 ) {
								decCost = ( int )Math.Ceiling( mst列車.ecost / 4.0f );
							} else if( info.Status.UseItem == 4 ) {
								decCost = ( int )Math.Ceiling( mst列車.ecost / 10.0f );
							}

							info.Status.ElectricPower -= decCost;

							// スタミナDownを呼ぶ
							m_StaminaDownEnable = true;
							m_StaminaDownOBJ.SafeSetActivate( true );
						}
						// ディーゼル車
						else {
							int decCost = mst列車.fcost;
							if( info.Status.UseItem == 3 ) {
								decCost = ( int )Math.Ceiling( mst列車.fcost / 4.0f );
							} else if( info.Status.UseItem == 4 ) {
								decCost = ( int )Math.Ceiling( mst列車.fcost / 10.0f );
							}

							info.Status.FuelPower -= decCost;

							if( cSystem.CharacterMgr.IsMyOperate ) {
								pMaingameUI.UpdateFuelPowerDisp( cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.pMyIndex ].Status.FuelPower );
							}
						}
					}
				}
			}


			ick.BITIDX.OnDir( ref info.Status.btsUseTrainType, mst列車.card_type );
			info.Status.UseTrainType = mst列車.card_type;

			// 選択可能ルーレット数変更
			info.Status.Roulette = Mathf.Min( 6 + mst列車.roulette_max_value, ROULETTE_DEME_MAX );//6

			// 現在駅
			cServerConnectManager.cStationData nowStationInfo = cSystem.DatabaseMgr.GetStationInfo( info.Status.NowStation );

			info.Status.UseCardCount[ mst列車.card_type ]++;

			// 中途列車は連結者のモデルを反映しないように
			if( mst列車.relay_station_ids.Length == 0 ) {
				/////////////////////////////////////////////
				// 使用列車の切り替え
				player.pTrainPosOffsetY = 0.0f;
				// Super express moves at 3.0 with bend speed 2; the other listed types use 2.0 and
				// 3.
				if( mst列車.card_type == ( int )TRAIN.CardType.Local ) {
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound( eBgmType.Game );

					if( nowStationInfo != null ) {
						int[] arrRouteIndex = nowStationInfo.Routes_ids();

						// Y座標修正　	関西本線－四日市駅
						if( System.Array.IndexOf( arrRouteIndex, 63 ) >= 0 && System.Array.IndexOf( mst列車.Stop_station_ids(), 1299 ) >= 0 ) {
							player.pTrainPosOffsetY = 0.3f;
						}
					}
				}
				if( mst列車.card_type == ( int )TRAIN.CardType.Exp ) {
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound( eBgmType.RapidExpress );
				}
				if( mst列車.card_type == ( int )TRAIN.CardType.L_Exp ) {
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound( eBgmType.LimitedExpress );
				}
				if( mst列車.card_type == ( int )TRAIN.CardType.S_Exp ) {
					player.pMoveSpeed = 3.0f;
					player.pBendSpeed = 2;
					ChangeSound( eBgmType.BulletTrain );
					player.pTrainPosOffsetY = 0.3f;
				}
				// Sets a floor for unlisted card types. A speed left at 1.5 from before becomes
				// 2.0 with bend speed 3.
				if( player.pMoveSpeed < 2.0f ) {
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
				}
			}


			// The move step and its log are skipped when the current station is unknown.
			if( nowStationInfo != null ) {
				// 移動ステップ セット
				SetUseCardMoveStep( nowStationInfo, cSystem.CharacterMgr.OperatePlayerIndex, index );

				Debug.Log( "カード使用場所=" + cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ].Status.UseCardMoveStep );
			}

			// 乗り継ぎ済みミッション管理
			CheckRouteComplete( playerIndex, info.Status.NowStation );

			// ダイアログ表示
			string navimsg = info.Status.Name + "さん\n";
			navimsg += mst列車.card_name_kana + mst列車.card_name + "に乗車しました！";
			m_TutorialController.SetValueFsm( "NaviSerif", "はるか\n通常\n" + navimsg );

			setNaviSerif( 3 );

			PlayVoiceSe( eVoiceType.Voice_1490, rank : 0 );
		}

		// 電車使用後にバッテリーを書き込む
		if( cSystem.CharacterMgr.IsMyOperate ) {
			pMaingameUI.UpdatePowerDisp( info.Status.ElectricPower );
			pMaingameUI.UpdateFuelPowerDisp( info.Status.FuelPower );
		}

		// 発着番線の表示切り替え
		CreateStopIndicators();

		firstUseCard = true;
		SetUseTrainMask();
	}

	/// <summary>
	/// In online play, sends the operating player's index to the other clients. The stamp switch to
	/// "own card use" happens either way.
	/// </summary>
	public void SendUseSkill()
	{
		SetErrorLog( "RPC_GameSyncUseSkill Send" );
		// 送る
		if( m_IsUsePhoton ) {
			object[] data = new object[] {
				cSystem.CharacterMgr.OperatePlayerIndex
			};
			m_PhotonView.RPC( "RPC_GameSyncUseSkill", PhotonTargets.Others, data );
		}

		SetActiveNpcStamp( eStampUsageType.UseCardOwn );
		SetDeactiveNpcStamp( eStampUsageType.UseCardOther );
	}

	public void SendUseTrainWarp()
	{
		SetErrorLog( "SendUseTrainWarp" );

		SetUseTrainMask();

		// 送る
		if( m_IsUsePhoton ) {
			var info = cSystem.PrefMgr.GameData.PlayerInfo[ cSystem.CharacterMgr.OperatePlayerIndex ];
			// A skill-granted train is sent as is; otherwise m_UseTrainIndex must still point at
			// the chosen hand card, since OnUseTrainChange clears it to -1.
			int cardID = m_UseTrainIndexID >= 0 ? m_UseTrainIndexID : info.TrainCard[ m_UseTrainIndex ];

			// Payload is [operating player index, card id], resolved the same way as
			// OnUseTrainWarpView does.
			object[] data = new object[] {
				cSystem.CharacterMgr.OperatePlayerIndex,
				cardID
			};
			m_PhotonView.RPC( "RPC_GameSyncUseWarp", PhotonTargets.Others, data );
		}

		SetActiveNpcStamp( eStampUsageType.UseCardOwn );
		SetDeactiveNpcStamp( eStampUsageType.UseCardOther );
	}

	/// <summary>
	/// Turning the effect off and on restarts it from the start. The warp action is set only when
	/// the effect exists, but the time limit is stopped in every case; the warp branch of
	/// OnUseTrainChange clears it again.
	/// </summary>
	public void OnUseTrainWarp()
	{
		var go = pMaingameUI.go( cMaingameUI.eUIType.ef_warp_01 );
		if( go != null ) {
			go.SafeSetActivate( false );
			go.SafeSetActivate( true );

			m_Action = Action_UseTrainWarp;
		}
		m_bTimeLimitStop = true;
	}

	public void OnUseTrainWarpView()
	{
		// 現在操作しているプレイヤーにする
		int playerIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo info = cSystem.PrefMgr.GameData.PlayerInfo[ playerIndex ];
		cPlayer player = cSystem.CharacterMgr.Player( playerIndex );

		// スキルによるON
		int trainID;
		// Reads the selectors without resetting them, so OnUseTrainChange can still resolve the
		// same card afterwards.
		if( m_UseTrainIndexID >= 0 ) {
			trainID = m_UseTrainIndexID;
		} else {
			trainID = info.TrainCard[ m_UseTrainIndex ];
		}

		SetErrorLog( "OnUseTrainWarpView:" + trainID );
		Debug.LogError( "m_UseTrainIndex=" + trainID );
		var trainInfo = cSystem.DatabaseMgr.GetTrainInfo( trainID );
		if( trainInfo != null ) {
			// 特殊列車なら自分と連結したプレイヤーにも適應
			if( trainInfo.card_type == ( int )TRAIN.CardType.S_Exp ) {
				for( int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo.Length; i++ ) {
					if( cSystem.PrefMgr.GameData.PlayerInfo[ i ].Status.Consolidated == playerIndex ) {
						SetConsolidatedRIcons( i );
					}
				}
			}

			// 乗車したい駅の座標
			cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo( trainInfo.from_station_id );
			if( stationInfo != null ) {
				//ワープオブジェクトの向き
				if( stationInfo.id > 100 ) {
					SetTrainAngle( playerIndex, stationInfo.id );
				} else if( stationInfo.id <= 4 ) {
					SetTrainAngle( playerIndex, stationInfo.id - 1, direction: true );
				}
				// 座標変換
				int[] arrRouteIndex = stationInfo.Routes_ids();

				// A super express is lifted 0.3 unless it is a relay card whose via stations fail
				// CheckSExpRelayStart.
				if( trainInfo.card_type == ( int )TRAIN.CardType.S_Exp ) {
					player.pTrainPosOffsetY = 0.3f;

					if( trainInfo.relay_station_ids.Length > 0 ) {
						int[] arrStationID = trainInfo.Via_station_ids();
						if( !CheckSExpRelayStart( arrStationID ) ) {
							player.pTrainPosOffsetY = 0.0f;
						}
					}
				} else {
					player.pTrainPosOffsetY = 0.0f;
				}
				
				player.ChangeTrainPos( stationInfo.Route_coordinate() );

				// The camera follows the train's center with parameter 0.8 once it is at the start
				// station.
				cSystem.CameraMgr.SetTarget( player.TrainCenterTransform, 0.8f );

			}
		}

		// The view action is set even when the card or station is not found.
		m_Action = Action_UseTrainWarpView;
	}
	/// <summary>
	/// Warp view for a given card id. It applies the same angle rule and camera target but no icon
	/// or offset update. The FSM moves to "SWITCH_1" only when the start station is found.
	/// </summary>
	public void npcTrainWarpView( int card_id )
	{
		// 現在操作しているプレイヤーにする
		int playerIndex = cSystem.CharacterMgr.OperatePlayerIndex;

		// スキルによるON
		int trainID = card_id;


		var trainInfo = cSystem.DatabaseMgr.GetTrainInfo( trainID );
		if( trainInfo != null ) {
			// 乗車したい駅の座標
			cServerConnectManager.cStationData stationInfo = cSystem.DatabaseMgr.GetStationInfo( trainInfo.from_station_id );
			if( stationInfo != null ) {
				if( stationInfo.id > 100 ) {
					SetTrainAngle( playerIndex, stationInfo.id );
				} else if( stationInfo.id <= 4 ) {
					SetTrainAngle( playerIndex, stationInfo.id - 1, direction: true );
				}

				cSystem.CharacterMgr.Player( playerIndex ).ChangeTrainPos( stationInfo.Route_coordinate() );

				
				cSystem.CameraMgr.SetTarget( cSystem.CharacterMgr.OperatePlayer().TrainCenterTransform, 0.8f );


				TransitionFSM( "SWITCH_1" );

			}
		}
	}
}
