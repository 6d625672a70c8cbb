/*
 * Handles the main game's move step for the player being operated, covering both plain moves and
 * moves that play a train card. A direction index from 0 to 3 selects one of four per-direction
 * card dictionaries (up, down, left, right). After the character manager moves the train,
 * CheckRouteTrain picks the train model, speed, offset and BGM, then advances NowStation and
 * NowRoute. In multiplayer, each move is sent over Photon RPC with m_MultiArrowQueueCount, which
 * is advanced after every send. The file also checks which hand cards can be played, draws the
 * train-change effect as a coroutine, sets the train angle from station data and looks up sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scene - Maingameクラス
/// </summary>
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Moves the operated player one step in direction m_MoveLocalIndex without a card. It removes
	/// that direction's card icons, syncs the move, moves the train and then updates the route
	/// train.
	/// </summary>
	public void onClickLocalButton()
	{		
		GameObject rep_go = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain2);
		// While the use-train popup is showing, the click is ignored, so this move cannot start
		// underneath it.
		if(rep_go.activeSelf) { return; }
		
		cExtensions.SafeSetActivate( pMaingameUI.go( cMaingameUI.eUIType.BackGround2 ), false );
		cExtensions.SafeSetActivate( pMaingameUI.go( cMaingameUI.eUIType.Button_MoveCancel ), false );

		Dictionary<int, cServerConnectManager.cTrainCardData> available;
		// Indexes 0 to 3 map to the up, down, left and right card sets. Any other index gets an
		// empty dictionary, so no icons are removed.
		if(m_MoveLocalIndex == 0)
		{
			available = this.m_AvailableCardMoveUp;
		}
		else if(m_MoveLocalIndex == 1)
		{
			available = this.m_AvailableCardMoveDown;
		}
		else if(m_MoveLocalIndex == 2)
		{
			available = this.m_AvailableCardMoveLeft;
		}
		else if(m_MoveLocalIndex == 3)
		{
			available = this.m_AvailableCardMoveRight;
		}
		else
		{
			available = new Dictionary<int, cServerConnectManager.cTrainCardData>();
		}
		
		GameObject list = pMaingameUI.go(cMaingameUI.eUIType.UseTrainIconSelect);
		cExtensions.SafeSetActivate( list, true );
		// The icon list is switched on only while its children are searched, and switched off
		// again straight after.
		GameObject items = list.Child("UseTrainIconList/IconList");

		if(items != null)
		{
			foreach(var c in available.Values)
			{
				// Icons are named "UseCardIcon_" plus card_id, so only icons for cards available
				// in this direction are destroyed.
				Transform item = items.transform.Find("UseCardIcon_" + c.card_id);

				if(item != null)
				{
					GameObject.Destroy(item.gameObject);
				}
			}
		}
		cExtensions.SafeSetActivate( list, false );

		// The Vector2 carries the direction in x and the station in y. It is sent before
		// CheckRouteTrain changes NowStation, so y is the station the move starts from.
		if(isMultiSender)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send1: My=" + cSystem.CharacterMgr.pMyIndex);
			Vector2 arrowvector = new Vector2(m_MoveLocalIndex, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
			m_PhotonView.RPC(
				"RPC_GameSyncMoveArrow", 
				PhotonTargets.Others, 
				cSystem.CharacterMgr.OperatePlayerIndex, m_MultiArrowQueueCount, arrowvector);
			this.m_MultiArrowQueueCount++;
		}
		// TrainMove takes a 1-based direction, hence index + 1. CheckRouteTrain must run with the
		// same index after it, because it reads NextStation[index] and then overwrites NowStation.
		cSystem.CharacterMgr.TrainMove(m_MoveLocalIndex + 1);
		this.CheckRouteTrain(m_MoveLocalIndex);
		TransitionFSM("TRANSITION");
		
		SetMoveButtonActive(15, false);
	}

	/// <summary>
	/// コアルート用 運用推奨列車カードを使用する
	/// </summary>
	public void NpcTrainCard(int dir)
	{
		// Decides whether the operated NPC or auto player plays a train card in direction dir,
		// then makes the move. It syncs the move either as a card use or as a plain arrow.
		SetErrorLog("NpcTrainCard(" + dir + ")");

		Dictionary<int, cServerConnectManager.cTrainCardData> available;
		if(dir == 0) { available = this.m_AvailableCardMoveUp; }
		else if (dir == 1) { available = this.m_AvailableCardMoveDown; }
		else if (dir == 2) { available = this.m_AvailableCardMoveLeft; }
		else if (dir == 3) { available = this.m_AvailableCardMoveRight; }
		else { available = new Dictionary<int, cServerConnectManager.cTrainCardData>(); }
		
		int idxPlayer = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		int iUseCard = -1;
		bool bCheckReached = false;
		int reachedStation = -1;
		
		cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo( player_info.Status.NowStation );

		// These four lists are parallel, so entry k in each describes one candidate: a stop
		// station, its step distance, its card_id and its id. Example: stops [A,B,C] with iStep 1
		// add (A,1), (B,0) and (C,1).
		List<int> stations = new List<int>();
		List<int> move = new List<int>();
		List<int> cards = new List<int>();
		List<int> id = new List<int>();

		foreach(var traincard in available.Values)
		{
			// カードパワー不足を判定
			bool available_ = CheckPower( idxPlayer, traincard );
			// Cards the player lacks the power for are never candidates.
			if ( !available_ ) continue;

			//最低限の移動ができる列車カードかチェック
			int iStep = this.GetUseCardMoveStep( stationdata, traincard, idxPlayer);
			// A negative step is kept only when the player has not moved this turn. In that case
			// the step is the index of NowStation in the card's stops. If NowStation is not among
			// them, that index is -1 and each move value becomes jj + 1.
			if(iStep < 0)
			{
				// 経由駅カードのときに例外を出さない
				if(player_info.Status.NowStation == player_info.Status.TurnPrevStation)
				{
					iStep = Array.IndexOf( traincard.Stop_station_ids(), player_info.Status.NowStation );
				}
				else
				{
					// 今いる駅より後ろの切符はあきらめる
					continue;
				}
			}
			
			// 今から行ける駅をすべて取得
			int[] values = traincard.Stop_station_ids();
			// 1定位置と今いる駅のあいだのすべての駅をchecks配列で取得する
			for( int jj=0; jj < values.Length; ++jj )
			{
				stations.Add(values[jj]);
				move.Add(Mathf.Abs(iStep - jj));
				cards.Add(traincard.card_id);
				id.Add(traincard.id);
			}
		}

		// カードを使用する確率が出た場合
		int ran = UnityEngine.Random.Range(0, 100);
		
		// 予約カードが存在する
		if(player_info.Status.ReserveCard2 >= 0)
		{
			// A reserved card forces a roll of -1, which passes any rate of 0 or more. The
			// reservation is consumed here.
			ran = -1;
			player_info.Status.ReserveCard2 = -1;
			player_info.Status.ReserveStation2 = -1;
		}
		
		int cardUseRate;
		// When the operated player is the local one and m_RelyFlag is set, a fixed 50 percent rate
		// replaces the NPC's card_use_rate2.
		if(cSystem.CharacterMgr.IsMyOperate && this.m_RelyFlag)
		{
			cardUseRate = 50;
		}
		else
		{
			cardUseRate = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.NPC().card_use_rate2;
		}
		
		// PACMAN特別処理
		if(this.EventPACMAN)
		{
			// Runs after the reserve override. A type-3 player in the PACMAN event therefore gets
			// 9999 and plays no card, even with a reservation.
			if(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.type == 3)
			{
				ran = 9999;
			}
		}
		

		if( stations.Count > 0 && ran < cardUseRate )
		{
			// (駅間移動数 + 目的地から駅の距離)が最も短い
			int[] min = this.Get目的地距離(cSystem.CharacterMgr.Player(idxPlayer).pTargetDestination, stations.ToArray(), false, null, id.ToArray());
			for(int jj = 0; jj < min.Length; ++jj)
			{
				min[jj] += move[jj];
			}
			
			// The card is used only if its best score is strictly lower than this baseline.
			// Example: scores [5,3,7] with baseline 4 pick index 1. With a baseline of 3, no card
			// is used. On ties, IndexOf takes the first candidate.
			int iMin = SetTransferStation2( cSystem.CharacterMgr.Player(idxPlayer).pTargetDestination, -1, 0, true );
			if(min.Min() < iMin)
			{
				int min_index = System.Array.IndexOf(min, min.Min());
				if(min_index >= 0)
				{
					reachedStation = stations[min_index];
					iUseCard = cards[min_index];
					bCheckReached = true;
				}
			}
		}
		
		// ReserveStation receives the chosen stop, or -1 when no card was chosen.
		player_info.Status.ReserveCard = -1;
		player_info.Status.ReserveStation = reachedStation;

		if(dir == 0) { available = this.m_AvailableCardMoveUp; }
		else if (dir == 1) { available = this.m_AvailableCardMoveDown; }
		else if (dir == 2) { available = this.m_AvailableCardMoveLeft; }
		else if (dir == 3) { available = this.m_AvailableCardMoveRight; }

		bool isMultiSend = false;
		if(bCheckReached)
		{
			this.SetErrorLog("使用カード=" + iUseCard);
			int find = iUseCard;
			if(available.Count != 0) { find = available[find].card_id; }
			// OnUseTrainChange runs only when the key is present. A missing key is logged, and the
			// move falls back to the plain arrow sync below.
			if(available.ContainsKey(find))
			{
				isMultiSend = true;
				OnUseTrainChange(available[find], dir);
				if(isMultiSender) 
				{
					SetErrorLog("GameSyncUseTrain4 Send");
					Vector2 arrowvector = new Vector2(dir, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
					// The card-use RPC goes to all clients, the sender included, and advances the
					// queue counter by two. isMultiSend then suppresses the arrow RPC below.
					m_PhotonView.RPC(
						"RPC_GameSyncUseTrain", 
						PhotonTargets.All, 
						cSystem.CharacterMgr.OperatePlayerIndex, m_MultiArrowQueueCount, arrowvector,
						available[find].id);
					this.m_MultiArrowQueueCount += 2;
				}
			}
			else
			{
				Debug.LogWarning("存在しないキーです。 Key:" + find);
			}
		}
		// The change-move button flag is set whether or not a card was played.
		cSystem.CharacterMgr.OperatePlayer().SetChangeMoveButton(true);
		
		if(isMultiSender && isMultiSend == false)
		{
			SetErrorLog("RPC_GameSyncMoveArrow Send1: My=" + cSystem.CharacterMgr.pMyIndex);
			Vector2 arrowvector = new Vector2(dir, cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation);
			m_PhotonView.RPC(
				"RPC_GameSyncMoveArrow", 
				PhotonTargets.Others, 
				cSystem.CharacterMgr.OperatePlayerIndex, m_MultiArrowQueueCount, arrowvector);
			this.m_MultiArrowQueueCount++;
		}

		// Same ending as onClickLocalButton. TrainMove is 1-based, and CheckRouteTrain must follow
		// with the 0-based dir.
		cSystem.CharacterMgr.TrainMove(dir + 1);
		this.CheckRouteTrain(dir);
		TransitionFSM("TRANSITION");
		
		SetMoveButtonActive(15, false);
		SetErrorLog("NpcTrainCardEnd");
	}

	/// <summary>
	/// RouteCancelを使用した時に駅が正しいか
	/// </summary>
	public bool CheckAvailableRoute(int route, int station)
	{
		// A route not listed in the S_EXP_ROUTES common value is always accepted. For a listed
		// route, the station must be a stop of a qualifying card, either in the hand or currently
		// in use.
		int idxPlayer = cSystem.CharacterMgr.OperatePlayerIndex;
		int[] cancel_route_ids = SplitStation(cSystem.DatabaseMgr.GetMstCommons("S_EXP_ROUTES").value);
		if(System.Array.IndexOf(cancel_route_ids, route) >= 0)
		{
			// Only the first five TrainCard slots are checked. Values of 0 or below are empty
			// slots.
			for( int j = 0; j < 5; j++)
			{
				if(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard[j] <= 0) { continue; }
				cServerConnectManager.cTrainCardData card_data = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard[j]);
				if(card_data == null) { continue; }

				// 現在地が含まれているルートを経由駅としてもつカードか
				bool via_on = false;
				int[] relay_cardtypes = SplitStation(card_data.relay_card_types);
				if(System.Array.IndexOf(relay_cardtypes, (int)TRAIN.CardType.S_Exp) >= 0) { via_on = true; }

				// A hand card qualifies only when its own type is S_Exp and S_Exp is also among
				// its relay card types.
				if(card_data.card_type != (int)TRAIN.CardType.S_Exp || via_on == false) { continue; }
				
				// 停車駅を走査
				int[] values = card_data.Stop_station_ids();
				for(int i = 0; i < values.Length; i++)
				{
					if(values[i] == station)
					{
						// A match in the hand accepts the station for a human player but rejects
						// it for a Com player.
						if(cSystem.CharacterMgr.PlayerType(idxPlayer) == cPlayer.eCharaType.Com)
						{
							return false;
						}
						return true;
					}
				}
			}

			// 使用予定カードから判定
			if(cSystem.CharacterMgr.OperatePlayer().pUseTrainCard != null)
			{
				bool via_on = false;
				int[] relay_cardtypes = SplitStation(cSystem.CharacterMgr.OperatePlayer().pUseTrainCard.relay_card_types);
				if(System.Array.IndexOf(relay_cardtypes, (int)TRAIN.CardType.S_Exp) >= 0) { via_on = true; }

				// For the card in use, either condition is enough: its current type is S_Exp, or
				// S_Exp is among its relay types.
				if(cSystem.CharacterMgr.OperatePlayer().pUseTrainCardType == (int)TRAIN.CardType.S_Exp || via_on)
				{
					// 停車駅を走査
					int[] values = cSystem.CharacterMgr.OperatePlayer().pUseTrainCard.Stop_station_ids();
					for(int i = 0; i < values.Length; i++)
					{
						if(values[i] == station)
						{
							return true;
						}
					}
				}
			}
			// The route is listed but no qualifying card stops at the station.
			return false;
		}
		return true;
	}

	/// <summary>
	/// プレイヤーに指定した運用推奨カードをセットする
	/// </summary>
	public void CheckRouteTrain(int index)
	{
		// Sets the train model and movement for the step in direction index, then commits
		// NextStation[index] and NextRoute[index] as the current position.
		int idxPlayer = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];
		cPlayer player = cSystem.CharacterMgr.Player( idxPlayer );
		cPreferenceManager.cGameDataInfo.cStatusInfo status_info = player_info.Status;

		// Without a card, the model comes from the station and route data. The model changes, and
		// se52 plays, only when the model at the current station differs from the next one.
		if(player.pUseTrainCard == null)
		{
			string prevModel_name	= cSceneMaingame.GetStationTrainModel(status_info.NowStation, status_info.NowRoute);
			string nextModel_name 	= cSceneMaingame.GetStationTrainModel(status_info.NextStation[index], status_info.NextRoute[index]);
			if(prevModel_name != nextModel_name)
			{
				SetErrorLog("モデル切り替え:" + nextModel_name);
				player.ChangeTrain(nextModel_name, true);
				
				GameObject o = new GameObject( "EffectChange_SoundSE" );
				cPlaySound ps = o.AddComponent<cPlaySound>();
				ps.AssetBundleName		= "scene/s_l_init";
				ps.SoundName			= "se52";
				ps.RegisterPitch		= 1.0f;
				ps.IsRegisterLoop		= false;
				ps.RegisterVolume		= 0.3f;
				ps.IsFinishedDestroy	= true;
				ps.Delay				= 0.0f;
				ps.Play();
			}

			// 東武に入る電車の場合特別処理
			if(status_info.NextRoute[index] > 0)
			{
				// 東武東上線と東急東横線は高くする
				if(status_info.NextRoute[index] == 63 || status_info.NextRoute[index] == 182)
				{
					player.pTrainPosOffsetY = 0.3f;
				}
				else
				{
					player.pTrainPosOffsetY = 0.0f;
				}
			}
		}
		else
		{
			// With a card in use, the model, speed and BGM change only when the card has relay
			// stations and the next line value is above 100. Otherwise nothing is changed here.
			string model_name = string.Empty;
			int cardtype = 0;
			int cardlevel = 0;
			bool speedUp = false;

			int nextLine	= GetNextLine( cSystem.CharacterMgr.OperatePlayer().pMapPos );
			
			if(player.pUseTrainCard.relay_station_ids.Length > 0 && nextLine > 100)	//立駅が次の中継駅カードなら
			{
				int[] relay_stations	= SplitStation(player.pUseTrainCard.relay_station_ids);
				string[] relay_models	= player.pUseTrainCard.relay_model_names.Split('-');
				int[] relay_cardtypes	= SplitStation(player.pUseTrainCard.relay_card_types);
				int[] stop_ids			= player.pUseTrainCard.Stop_station_ids();
				int[] via_ids			= player.pUseTrainCard.Via_station_ids();

				for(int ii = 0; ii < relay_stations.Length; ++ii)
				{
					int now_indexof_stop		= Array.IndexOf(stop_ids, status_info.NowStation);
					int relay_indexof_stop	= Array.IndexOf(stop_ids, relay_stations[ii]);

					// ここが次の列車に切り替わる駅なら
					if(relay_stations[ii] == status_info.NowStation || now_indexof_stop < relay_indexof_stop)
					{
						int use_card_move_step = status_info.UseCardMoveStep;
						// UseCardMoveStep above 0 means the card has already been advanced. The
						// segment applies only if the stop before that step is the next station,
						// or the relay still lies ahead.
						if(use_card_move_step > 0)
						{
							// 停車駅の次の駅がnext_station_idに設定されていれば
							if(stop_ids[use_card_move_step - 1] == status_info.NextStation[index] || now_indexof_stop < relay_indexof_stop)
							{
								// 最初の駅はdefaultを使い、次の場所から設定されている情報を使う
								if(ii == 0)
								{
									model_name = player.pUseTrainCard.model_name;
									cardtype = player.pUseTrainCard.card_type;
									cardlevel = relay_cardtypes[0];
									if(CheckSExpRelayStart(via_ids) == false) { speedUp = true; }
								}
								else
								{
									model_name = relay_models[ii - 1];
									cardtype = relay_cardtypes[ii];
								}
							}
						}
						else
						{
							//段差未使用列車は通常駅スタートだから初期値を入れる
							model_name = player.pUseTrainCard.model_name;
							cardtype = player.pUseTrainCard.card_type;
							cardlevel = relay_cardtypes[0];
							if(CheckSExpRelayStart(via_ids) == false) { speedUp = true; }
						}
						// 答え合わせ：駅名発現時
						if( cardtype == 0 )
						{
							if(use_card_move_step < stop_ids.Length - 1) 
							{
								if(stop_ids[use_card_move_step + 1] == status_info.NextStation[index])
								{
									model_name = relay_models[ii];
									if(relay_cardtypes.Length > ii + 1)
									{
										cardtype = relay_cardtypes[ii + 1];
									}
									else
									{
										cardtype = relay_cardtypes[ii];
									}
								}
							}
						}

						// 実質途中駅あり用語にこの対応だが、通常駅から始まるカードとなってるので途中段差切り替え対応
						if(cardtype != 0) { break; }
					}
				}
				
				// When no relay segment gave a type, the last model and the last relay card type
				// are used.
				if(cardtype == 0)
				{
					model_name = relay_models[relay_models.Length - 1];
					cardtype = relay_cardtypes[relay_cardtypes.Length - 1];
				}
				
				// 変更した列車のCardTypeを保存
				player.pUseTrainCardType = cardtype;

				// 途中駅段差演出がある区間ならばイベント演出をあてる
				SetEventEffect_Train(player, (TRAIN.CardType)cardtype);

				cServerConnectManager.cStationData charge_station		= cSystem.DatabaseMgr.GetStationInfo(player_info.Status.NowStation);
				// The offset is reset before the type branch, so only the cases below can raise
				// it.
				player.pTrainPosOffsetY = 0.0f;
				if(cardtype == (int)TRAIN.CardType.Local)
				{
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound(eBgmType.Game);
					if(charge_station != null)
					{
						int[] routes = charge_station.Routes_ids();
						// A local train gets the 0.3 offset when the current station is on route
						// 63 and the card stops at station 1299.
						if(routes.Contains(63) && player.pUseTrainCard.Stop_station_ids().Contains(1299))
						{
							player.pTrainPosOffsetY = 0.3f;
						}
					}
				}
				else if(cardtype == (int)TRAIN.CardType.Exp)
				{
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound(eBgmType.RapidExpress);
				}
				else if(cardtype == (int)TRAIN.CardType.L_Exp)
				{
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
					ChangeSound(eBgmType.LimitedExpress);
				}
				else if(cardtype == (int)TRAIN.CardType.S_Exp)
				{
					// When speedUp is set, an S_Exp card moves at normal speed and its BGM follows
					// cardlevel: 1, 2 and 3 pick Game, RapidExpress and LimitedExpress. A level of
					// 0 or below picks BulletTrain, and a level above 3 leaves the BGM unchanged.
					// Otherwise it moves faster, raised by 0.3, with BulletTrain.
					if(speedUp)
					{
						player.pMoveSpeed = 2.0f;
						player.pBendSpeed = 3;
						player.pTrainPosOffsetY = 0.0f;
						if(cardlevel > 0)
						{
							if(cardlevel == 1)
							{
								ChangeSound(eBgmType.Game);
							}
							else if(cardlevel == 2)
							{
								ChangeSound(eBgmType.RapidExpress);
							}
							else if(cardlevel == 3)
							{
								ChangeSound(eBgmType.LimitedExpress);
							}
						}
						else
						{
							ChangeSound(eBgmType.BulletTrain);
						}
					}
					else
					{
						player.pMoveSpeed = 3.0f;
						player.pBendSpeed = 2;
						player.pTrainPosOffsetY = 0.3f;
					
						ChangeSound(eBgmType.BulletTrain);
					}
					
					// Every player whose Consolidated value equals this player's index gets its
					// icons refreshed.
					for(int ii = 0; ii < cSystem.PrefMgr.GameData.PlayerInfo.Length; ++ii)
					{
						if(cSystem.PrefMgr.GameData.PlayerInfo[ii].Status.Consolidated == idxPlayer)
						{
							SetConsolidatedRIcons(ii);
						}
					}
				}

				// Floor for types outside these branches: speed never stays below 2.0, and the
				// bend speed goes back to 3 with it.
				if(player.pMoveSpeed < 2.0f)
				{
					player.pMoveSpeed = 2.0f;
					player.pBendSpeed = 3;
				}

				SetErrorLog("モデル切り替え:" + model_name);
				player.ChangeTrain(model_name, true);
			}
		}
		
		//セットした電車カードをゲーム上情報として更新
		if(player_info.Status.NextStation[index] != 0)
		{
			player_info.Status.NowStation = player_info.Status.NextStation[index];
			player_info.Status.NowRoute = player_info.Status.NextRoute[index];
		}
		
		if(m_RouteViewEnable)
		{
			OnClickRouteViewButton(true);
		}
		
		// 使用路線リストに加える
		if(player_info.Status.UseRoute.Contains(player_info.Status.NextRoute[index]) == false) 
		{
			player_info.Status.UseRoute.Add(player_info.Status.NextRoute[index]);
		}
	}

	/// <summary>
	/// SEXP（ルート間で途中駅段差付き）が途中駅段差スタートになるように条件を満たしているかチェック
	/// </summary>
	public bool CheckSExpRelayStart(int[] via_ids)
	{
		// Expects at least two via station ids, and both station lookups to return data. Returns
		// true only when the route lists of both the first and the second via station pass
		// CheckElevatedRoutes.
		cServerConnectManager.cStationData prev_station		= cSystem.DatabaseMgr.GetStationInfo(via_ids[0]);
		cServerConnectManager.cStationData next_station		= cSystem.DatabaseMgr.GetStationInfo(via_ids[1]);
		
		if(CheckElevatedRoutes(prev_station.Routes_ids()) && CheckElevatedRoutes(next_station.Routes_ids()))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 駅のrouteからモデル名を返す
	/// </summary>
	public static string GetStationTrainModel(int station, int route)
	{
		// Falls back to the station's first model, then replaces it with the model at the route's
		// position in the route list. Example: routes [10,20] and models [a,b] give b for route 20
		// and a for route 30. An unknown station gives an empty string.
		string ret = string.Empty;

		cServerConnectManager.cStationData charge_station		= cSystem.DatabaseMgr.GetStationInfo(station);
		if(charge_station != null)
		{
			int[] routes							= charge_station.Routes_ids();
			string[] models						= charge_station.Train_model_name();

			if(models.Length > 0) { ret = models[0]; }

			int index = Array.IndexOf(routes, route);
			if(index >= 0) { ret = models[index]; }
		}
		
		return ret;
	}

	/// <summary>
	/// 現在いる駅とルートを指定して現在駅列車を電車にセットする
	/// </summary>
	public void ChangeLocalRouteTrain(int player_index)
	{
		// Always uses model index 0 of the player's current station, whatever route the player
		// arrived on.
		cServerConnectManager.cStationData charge_station		= cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.NowStation);
		string model_name = charge_station.Train_model_name(0);
		cSystem.CharacterMgr.Player(player_index).ChangeTrain(model_name, true);

		// The model still changes during LoadWait. Only the sound is skipped in that state.
		if(_PlayMakerFSM.Fsm.ActiveStateName == "LoadWait") return;

		
		GameObject o = new GameObject( "EffectChange_SoundSE" );
		cPlaySound ps = o.AddComponent<cPlaySound>();
		ps.AssetBundleName		= "scene/s_m_init";
		ps.SoundName			= "se52";
		ps.RegisterPitch		= 1.0f;
		ps.IsRegisterLoop		= false;
		ps.RegisterVolume		= 0.3f;
		ps.IsFinishedDestroy	= true;
		ps.Delay				= 0.0f;
		ps.Play();
	}

	/// <summary>
	/// 電車をカーブ角度方向にセットする（指定駅のカーブを参照してき雨丹する）
	/// </summary>
	public void SetTrainAngle(int player_index, int station, bool direction = false)
	{
		cPlayer player = cSystem.CharacterMgr.Player(player_index);
		// When direction is true, the station argument is passed straight through as the angle
		// value.
		if(direction)
		{
			player.SetTrainAngleY(station);
		}
		else
		{
			cServerConnectManager.cStationData charge_station		= cSystem.DatabaseMgr.GetStationInfo(station);
			int stype = charge_station.move_type;
			// move_type values from 50 to 70 are folded onto the base values. 53 becomes 2, 59
			// becomes 14, 60 and 61 become 15, and the rest lose 50, so 55 becomes 5.
			if(stype >= 50 && stype <= 70)
			{
				if(stype == 53) 
				{
					stype = 2;
				}
				else if(stype == 59) 
				{
					stype = 14;
				}
				else if(stype == 60 || stype == 61) 
				{
					stype = 15;
				}
				else
				{
					stype -= 50;
				}
			}
			// Any value not listed here falls to the default, angle 0.
			switch(stype)
			{
			case (int) TravelerMove.LeftUp: player.SetTrainAngleY(1); break;
			case (int) TravelerMove.LeftDown:
			case 5: //京葉臨海付近
			case 6: // 中桐付近（有楽町線）
			case 14: // 世田谷付近
			case 19: // 放出付近（大阪環状線）
				player.SetTrainAngleY(2);
				break;
			case (int) TravelerMove.LeftUpX2:
			case (int) TravelerMove.LeftDownX2: player.SetTrainAngleY(3); break;
			case (int) TravelerMove.Right:
			default: player.SetTrainAngleY(0); break;
			}
		}
		
	}

	/// <summary>
	/// 電車変更演出
	/// </summary>
	public IEnumerator DrawChangeTrainEffect( cPlayer player )
	{
		// Coroutine. It waits until the train has a center transform, then records that position
		// once for both effect stages.
		while(player.TrainCenterTransform == null)
		{
			yield return null;
		}

		Vector3 pos = player.TrainCenterTransform.position;
		player.IsChangeEffect = true;
		player.IsChangeEffectEnd = false;
		// The loop effect is instantiated once per player and then reused. If loading fails,
		// IsChangeEffectEnd is still set, so anything waiting on it is released.
		if(player.pChangeEffectLoop == null)
		{
			GameObject obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "tra_change_loop_C");
			if(obj != null) { player.pChangeEffectLoop = GameObject.Instantiate( obj ) as GameObject; }
			if(player.pChangeEffectLoop == null)
			{
				Debug.LogWarning("電車変更演出 開始の読み込みに失敗しました。 AssetBundleの定義を確認して下さい。" 
					+ "\nAssetBundle:scene/s_m_init Asset:tra_change_loop_C");
				player.IsChangeEffectEnd = true;
				yield break;
			}
			cExtensions.SafeSetParent( player.pChangeEffectLoop, player.pModel );
		}
		cExtensions.SetPosition( player.pChangeEffectLoop, pos );
		// Switching the object off and on again restarts the effect from the beginning even if it
		// was still active.
		cExtensions.SafeSetActivate( player.pChangeEffectLoop, false );
		cExtensions.SafeSetActivate( player.pChangeEffectLoop, true );
		
		// Blocks until IsChangeEffect is cleared elsewhere. Nothing in this coroutine clears it.
		while(player.IsChangeEffect)
		{
			yield return null;
		}
		
		if(player.pChangeEffectLoop != null)
		{
			cExtensions.SafeSetActivate( player.pChangeEffectLoop, false );
		}
		if(player.pChangeEffectEnd == null)
		{
			GameObject obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "tra_change_end_C");
			if(obj != null) { player.pChangeEffectEnd = GameObject.Instantiate( obj ) as GameObject; }
			if(player.pChangeEffectEnd == null)
			{
				Debug.LogWarning("電車変更演出 完了の読み込みに失敗しました。 AssetBundleの定義を確認して下さい。" 
					+ "\nAssetBundle:scene/s_m_init Asset:tra_change_end_C");
				player.IsChangeEffectEnd = true;
				yield break;
			}
			cExtensions.SafeSetParent( player.pChangeEffectEnd, player.pModel );
		}
		cExtensions.SetPosition( player.pChangeEffectEnd, pos );
		cExtensions.SafeSetActivate( player.pChangeEffectEnd, false );
		cExtensions.SafeSetActivate( player.pChangeEffectEnd, true );
		// The end effect is detached from the model so it stays at the recorded position while the
		// train moves on.
		player.pChangeEffectEnd.transform.parent = null;
		
		ParticleSystem[] particleSystems = player.pChangeEffectEnd.GetComponentsInChildren<ParticleSystem> ();
		
		// Waits until every particle system is destroyed or no longer alive, or until a new change
		// sets IsChangeEffect again. An empty particle array ends the wait at once.
		while(true)
		{
			int endCount = 0;
			foreach(ParticleSystem particle in particleSystems)
			{
				if(particle == null) { endCount++; }
				else if(!particle.IsAlive()) { endCount++; }
			}
			
			if(particleSystems.Length == endCount)
			{
				break;
			}
			
			if(player.IsChangeEffect)
			{
				break;
			}
			
			yield return null;
		}
		
		// The effect is parented back to the model so the next change can reuse it.
		// IsChangeEffectEnd is set last.
		cExtensions.SafeSetActivate( player.pChangeEffectEnd, false );
		cExtensions.SafeSetParent( player.pChangeEffectEnd, player.pModel );
		player.IsChangeEffectEnd = true;
		yield return null;
	}

	/// <summary>
	/// 使用可能な列車カードをチェック
	/// </summary>
	public void CheckUseTrain(int idxPlayer)
	{
		// Refreshes the five hand-card buttons for idxPlayer. The button arrays have five entries,
		// so TrainCard must hold no more than five slots.
		bool bTrainEdge = false;
		int iLine = GetNextLine( cSystem.CharacterMgr.Player( idxPlayer ).pMapPos );
		// Line values from 50 to 70 are folded down by 50 before the station lookup, as in
		// SetTrainAngle.
		if(iLine >= 50 && iLine <= 70) { iLine -= 50; }
		
		cServerConnectManager.cStationData charge_station	= cSystem.DatabaseMgr.GetStationInfo( iLine );
		int use_route				= charge_station.id;

		cMaingameUI.eUIType[] mask_uitypes				= new cMaingameUI.eUIType[]{ 
			cMaingameUI.eUIType.Button_Train1_Mask,
			cMaingameUI.eUIType.Button_Train2_Mask,
			cMaingameUI.eUIType.Button_Train3_Mask,
			cMaingameUI.eUIType.Button_Train4_Mask,
			cMaingameUI.eUIType.Button_Train5_Mask
		};
		cMaingameUI.eUIType[] improper_uitypes				= new cMaingameUI.eUIType[]{ 
			cMaingameUI.eUIType.Button_Train1_Improper,
			cMaingameUI.eUIType.Button_Train2_Improper,
			cMaingameUI.eUIType.Button_Train3_Improper,
			cMaingameUI.eUIType.Button_Train4_Improper,
			cMaingameUI.eUIType.Button_Train5_Improper
		};
		cMaingameUI.eUIType[] arrow_uitypes					= new cMaingameUI.eUIType[]{ 
			cMaingameUI.eUIType.Button_Train1_Arrow,
			cMaingameUI.eUIType.Button_Train2_Arrow,
			cMaingameUI.eUIType.Button_Train3_Arrow,
			cMaingameUI.eUIType.Button_Train4_Arrow,
			cMaingameUI.eUIType.Button_Train5_Arrow
		};

		cMaingameUI.eUIType[] button_uitypes				= new cMaingameUI.eUIType[]{ 
			cMaingameUI.eUIType.Button_Train1_Button,
			cMaingameUI.eUIType.Button_Train2_Button,
			cMaingameUI.eUIType.Button_Train3_Button,
			cMaingameUI.eUIType.Button_Train4_Button,
			cMaingameUI.eUIType.Button_Train5_Button
		};
		
		// 一括描画モード
		for(int ii=0; ii < cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard.Length; ++ii)
		{
			//UI初期化
			
			GameObject mask_go = pMaingameUI.go(mask_uitypes[ii]);
			// Occupied slots start masked and every arrow starts hidden. The loop only unmasks
			// cards and makes buttons interactable; it never turns interactable off.
			if(mask_go != null && cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard[ii] > 0) { cExtensions.SafeSetActivate( mask_go, true ); }
			GameObject arrow_go = pMaingameUI.go(arrow_uitypes[ii]);
			if(arrow_go != null) { cExtensions.SafeSetActivate( arrow_go, false ); }
			GameObject improper_go = pMaingameUI.go(improper_uitypes[ii]);
			// A positive unusableDeckCard entry shows the improper overlay on an occupied slot.
			if(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.unusableDeckCard[ii] > 0)
			{
				if(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard[ii] > 0) { cExtensions.SafeSetActivate( improper_go, true ); }
			}
			else
			{
				// カード使用可能フラグがfalseにセットされている場合
				if(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].TrainCard[ii] > 0)
				{
					// A slot that was shown as improper and is now usable plays its release effect
					// once. The overlay is then hidden, so the effect does not repeat on the next
					// refresh.
					if(improper_go.activeSelf)
					{
						cMaingameUI.eUIType[] release_uitypes = new cMaingameUI.eUIType[]{ 
							cMaingameUI.eUIType.ef_card_release1,
							cMaingameUI.eUIType.ef_card_release2,
							cMaingameUI.eUIType.ef_card_release3,
							cMaingameUI.eUIType.ef_card_release4,
							cMaingameUI.eUIType.ef_card_release5
						};

						// 列車運用が可能になった演出出現
						GameObject release_obj = pMaingameUI.go(release_uitypes[ii]);
						if(release_obj != null)
						{
							cExtensions.SafeSetActivate(release_obj, false);
							cExtensions.SafeSetActivate(release_obj, true);
						}

						cExtensions.SafeSetActivate( improper_go, false );
					}

					// The card data is read from the operated player's slot, while the power check
					// uses idxPlayer.
					cServerConnectManager.cTrainCardData train_data	= cSystem.DatabaseMgr.GetTrainInfo( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].TrainCard[ii] );
					if(train_data != null)
					{
						bool available	= CheckPower( idxPlayer, train_data );
						if(available)
						{
							cExtensions.SafeSetActivate( mask_go, false );
							bTrainEdge = true;
							if(arrow_go != null) { cExtensions.SafeSetActivate( arrow_go, true ); }
							UnityEngine.UI.Button button = pMaingameUI.go(button_uitypes[ii]).transform.GetComponent<UnityEngine.UI.Button>();
							button.interactable = true;
						}
					}
				}
			}
		}
		
		// The use-card prompt text is shown only if at least one card passed the power check.
		if(bTrainEdge)
		{
			GameObject textobj = pMaingameUI.go(cMaingameUI.eUIType.Text_UseTrainCard);
			if(textobj != null) { cExtensions.SafeSetActivate( textobj, true ); }
		}
	}

	/// <summary>
	/// スプライトの取得
	/// </summary>
	/// <param name='spriteName'>
	/// Sprite name.
	/// </param>
	public Sprite GetSprite(string fileName, string spriteName)
	{
		// Loads every sprite at the Resources path and returns the first one whose name matches
		// exactly, or null if none does.
		Sprite[] data = Resources.LoadAll<Sprite>(fileName);
		return(Array.Find(data, (Sprite sprite) => sprite.name.Equals(spriteName)));
	}

	/// <summary>
	/// スプライトの取得
	/// </summary>
	/// <param name='spriteName'>
	/// Sprite name.
	/// </param>
	public Sprite GetSprite(Sprite[] sprites, string spriteName)
	{
		// A null array returns null. Otherwise it returns the first sprite whose name matches
		// exactly.
		if(sprites == null) { return(null); }
		return(Array.Find(sprites, (Sprite sprite) => sprite.name.Equals(spriteName)));
	}
}
