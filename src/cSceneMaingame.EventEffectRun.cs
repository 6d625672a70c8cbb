/*
 * Applies one numbered event effect to a player's saved status and to scene fields that later
 * drive on-screen effects, warps and score changes. It first hides the coin and stamina effect
 * objects and shows the event icon for the player. When m_EventType is 2 and multi_flag is false,
 * it gathers other players whose Consolidated value points at the affected player, and those
 * players take the effect in that player's place. A loop then runs a switch on type once per
 * chosen target. Some cases cut the loop short so they act only on the original player, and case
 * 11 returns at once. Navigator text is shown right away through m_TutorialController and
 * setNaviSerif(2) or stored in m_EventEndNaviSerif, while warps go into m_EventWarpList and score
 * moves into m_ScoreAdd instead of being applied here.
 */
using UnityEngine;

public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// The type argument picks the effect. What value1 and value2 mean depends on the case: an
	/// amount, a turn count, a player index, a station id or a card type. player_id is the player
	/// the event hit. Passing multi_flag as true turns off the substitution step, so the effect
	/// always lands on player_id itself.
	/// </summary>
	public void EventEffectRun( int type
	, int player_id
	, int value1
	, int value2
	, bool multi_flag=false )
	{
		// This index is read once, and each target is compared with it to decide whether the
		// navigator message is shown for that target.
		int operate = cSystem.CharacterMgr.OperatePlayerIndex;
		// There are six slots, so at most six substitute players fit. Slots are filled from index
		// 0 using target_count, and any slot not filled keeps -1.
		int[]	target_playerids = new int[]{ -1, -1, -1, -1, -1, -1 };
		string	target_str = string.Empty;		

		// The coin-down effect from an earlier event is hidden before the new effect starts.
		UnityEngine.GameObject		goui = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_down);
		if ( goui != null){
			goui.SafeSetActivate(false);
		}
		// The loop bound is fixed at 4, so m_CoinUpOBJ and m_StaminaUpOBJ need at least four
		// entries.
		for ( int i=0; i<4; i++ ){
			m_CoinUpOBJ[i].SafeSetActivate(false);
			m_StaminaUpOBJ[i].SafeSetActivate(false);
		}
		// There are four icons indexed by player, so player_id has to be 0 to 3 when the lookup
		// below runs.
		cMaingameUI.eUIType[] icon_type = new cMaingameUI.eUIType[]{
			cMaingameUI.eUIType.Icon_event1,
			cMaingameUI.eUIType.Icon_event2,
			cMaingameUI.eUIType.Icon_event3,
			cMaingameUI.eUIType.Icon_event4
		};
		UnityEngine.GameObject		goui_ = pMaingameUI.go(icon_type[player_id]);
		if ( goui_ != null){
			goui_.SafeSetActivate(true);
		}	

		int		target_count=0;
		string	target_names="";
		// Substitution only happens in event mode 2 and never on a multi call.
		if ( m_EventType==2
		&& !multi_flag )
		{
			int	id = player_id;
			// For LOOP_LINE_NO, 32 and 39 the player being protected is value1, not the player who
			// triggered the event. For example, type 32 with value1 = 2 looks for players whose
			// Consolidated equals 2.
			if (( type == LOOP_LINE_NO )
			|| ( type == 32 || type == 39 )){
				id = value1;
			}
			// The protected player is skipped, so they can never stand in for themselves.
			for ( int i=0; i<m_PlayerCount; i++ ){
				if ( i == id ){
					continue;
				}
				// Any player whose Consolidated equals id takes the effect for id, and their index
				// is recorded as a target.
				if ( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == id )
				{
					// Names are joined with "、" and each one gets "さん" added. For example, two
					// substitutes give "AさんBさん" with the separator placed between them.
					if ( target_count > 0){
						target_names += "、";
					}
					target_names += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name+"さん";
					target_playerids[target_count] = i;
					target_count++;
				}
			}
			// Once any substitute is found, the navigator at once names the protected player and
			// everyone who took the effect in their place.
			if ( target_count > 0 ){
				target_str = cSystem.PrefMgr.GameData.PlayerInfo[id].Status.Name+"さんへの効果を\n";
				target_str += target_names+"が\n";
				target_str += "代わりに受けてくれました。";
				
				m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
				setNaviSerif(2);
			}
		}
		// If there are no substitutes, the original player is the single target. This is always
		// the case when multi_flag is true or m_EventType is not 2.
		if ( target_count==0 ){
			target_playerids[0] = player_id;
			target_count = 1;
		}
		// names2 lists every player whose Consolidated equals the operating player. The cases
		// below add these names to their messages as the others who share the effect.
		string	names2 = "";
		{
			int		count=0;

			for ( int i=0; i<m_PlayerCount; i++ ){
				if ( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == operate )
				{
					if ( count > 0){
						names2 += "、";
					}
					names2 += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Name+"さん";
					count++;
				}
			}
		}
		// The original player is kept here because player_id is overwritten with each target on
		// every pass of the loop.
		int		g_player_id = player_id;
		for ( int c=0; c<target_count; c++ )
		{
			player_id = target_playerids[c];

			// Each pass logs both the current target (p) and the original player (t).
			SetErrorLog( "EventEffectRun("+type+","+player_id+","+value1+","+value2+")"
			+ "p="+player_id
			+",t="+g_player_id,
			false );

			switch ( type ){
				case 1:	//>休養
					// A set RestGuardFlag is used up once to block this rest, and no rest is added
					// in that case.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag = false;
						SetMascotMsg( player_id, "休みを防ぎました", 0, 0 );
					}else{
						// Rest is only ever raised, never lowered. With PlayerRest 3 and value1 2,
						// the value stays 3.
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest < value1 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest = value1;
						}
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								names2 = "、"+names2;
							}
							target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さん"+names2+"が\n";
							target_str += value1+"ターンやすみになりました！\n";
							target_str += "これは痛いです！";
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
					break;
				case 2:	//>コインを増減
					// value2 picks the direction: 1 adds and 2 subtracts. Any other value leaves
					// the coins unchanged and starts no effect.
					if ( value2 == 1 ){//>増やす
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Coin += value1;
						//>切符スタンプカットイン

						SetActiveNpcStamp(cSceneMaingame.eStampUsageType.EventScoreUpOwn);
						SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.EventScoreUpOther);

						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								names2 = "、"+names2;
							}
							target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さん"+names2+"が\n";
							target_str += value1+"コインゲット！";
							
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
							PlayVoiceSe( cSceneMaingame.eVoiceType.Voice_1497 );
						}
					}else if ( value2 == 2 ){//>減らす
						// The subtraction is floored at zero. For example, 40 coins minus 100
						// gives 0.
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Coin -= value1;
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Coin < 0 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Coin = 0;
						}
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								target_str = names2+"にも\n";
								target_str += "効果が入ります！";
								
								m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
								setNaviSerif(2);
							}
						}
					}
					// The player index plus one is stored so that zero can mean nothing is
					// pending. Player 0 stores 1.
					if ( value2 == 1 ){
						m_CoinUpCount[player_id] = player_id+1;
					}else if ( value2 == 2 ){
						// The coin-down effect is only queued when the local client is operating
						// or the target is the local player. It stores the operating index plus
						// one.
						if (( cSystem.CharacterMgr.IsMyOperate )
						||	( player_id == cSystem.CharacterMgr.pMyIndex )){
							m_CoinDownCount = cSystem.CharacterMgr.OperatePlayerIndex+1;
						}
					}
					break;
				case 3:	//>電力オイルを増減
					if ( value2 == 1 ){//>増やす
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += value1;
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower += value1;
						
						// The FUEL_MAX master value is parsed each time, and int.Parse throws if
						// it is not an integer. Only FuelPower is clamped to 0..max, while
						// ElectricPower is left unbounded on increase.
						int power_limit_max = int.Parse( cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value );
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = Mathf.Clamp( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower, 0, power_limit_max );
						
						SetNpcStamp( operate, cSceneMaingame.eStampUsageType.EventPowerUp );
						
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								names2 = "、"+names2;
							}
							target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さん"+names2+"が\n";
							target_str += value1+"電力とオイルを回復！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}else if ( value2 == 2 ){//>減らす
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower -= value1;
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower < 0 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower = 0;
						}
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower -= value1;
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower < 0 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = 0;
						}
						
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								target_str = names2+"にも\n";
								target_str += "効果が入ります！";

								m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
								setNaviSerif(2);
							}
						}
					}
					// The up flag is set per target slot, while the down flag is a single value
					// kept for the local player only.
					if ( value2 == 1 ){
						m_StaminaUpCount[player_id] = 1;
					}else if ( value2 == 2 ){
						if (( cSystem.CharacterMgr.IsMyOperate )
						||	( player_id == cSystem.CharacterMgr.pMyIndex )){
							m_StaminaDownCount = 1;
						}
					}
					break;
				case 4:	//>スコアを増減
					if ( value2 == 1 ){//>増やす
						// The multiplier is built up: Skill_ScoreTimes when it is positive, plus 2
						// when UseBoost equals MAP_ALL_SIZE_X_MAX, falling back to 1. For example,
						// a skill of 3 with boost gives 5, so value1 100 adds 500. With neither,
						// 100 adds 100. The cast truncates fractions.
						float		score_mul = 0;
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_ScoreTimes > 0 ){
							score_mul += cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_ScoreTimes;
						}
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseBoost == MAP_ALL_SIZE_X_MAX ){
							score_mul += 2;
						}
						if ( score_mul <= 0 ){
							score_mul = 1;
						}
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point += (int)( value1 * score_mul );
						//>切符スタンプカットイン
						
						SetActiveNpcStamp(cSceneMaingame.eStampUsageType.EventScoreUpOwn);
						SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.EventScoreUpOther);
						
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								names2 = "、"+names2;
							}
							target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さん"+names2+"が\n";
							// The message shows the base value1, not the multiplied amount added
							// above.
							target_str += value1+"スコアゲット！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
							PlayVoiceSe( cSceneMaingame.eVoiceType.Voice_1499 );
						}
					}else if ( value2 == 2 ){//>減らす
						// Loss is floored at zero points and is never multiplied.
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point -= value1;
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point < 0 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point = 0;
						}
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								target_str = names2+"にも\n";
								target_str += "効果が入ります！";

								m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
								setNaviSerif(2);
							}
						}
					}
					// Only a score increase queues the point-up effect.
					if ( value2 == 1 ){
						m_PointUpCount[player_id] = 1;
					}
					break;
				case 5:	//>スタート地点に戻る
					// This case and cases 22, 25, 28 to 31 reset player_id to the original player
					// and set c to target_count. The loop therefore ends after this pass, and the
					// effect is applied once to the original player even when substitutes were
					// found.
					player_id = g_player_id;
					c = target_count;
					// Only a player whose Consolidated is negative is moved. Any other player is
					// left where they are.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 )
					{
						// The quest's start station supplies both the map coordinate and the new
						// NowStation.
						cServerConnectManager.cStationData		start_station = (
						cSystem.DatabaseMgr.GetStationInfo(
						cSystem.PrefMgr.GameData.QuestInfo.StartStation));
						
						cSystem.CharacterMgr.Player(player_id).ChangeTrainPos(
						cServerConnectManagerExt.Route_coordinate( start_station ));
						
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowStation = start_station.id;
						
						SetAlighting(
						player_id,
						false,
						false );
						
						// The via-station history restarts with just the start station, and the
						// route history is emptied.
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RouteHistoryViaStation.Clear();
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RouteHistoryViaStation.Add(start_station.id);
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RouteHistory.Clear();
						
						cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
						
						SetActiveNpcStamp(cSceneMaingame.eStampUsageType.EventWarpOwn);
						SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.EventWarpOther);
					}
					break;
				case 6:	//>ぽもぽもぽも
					// NoPower is set to 1 regardless of its earlier value, and there is no amount
					// argument.
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NoPower = 1;
					
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
					break;
				case 7:	//>移動中のカードを止める
					// A player moving on a card either has the card cleared directly (Consolidated
					// >= 0) or goes through SetAlighting with true.
					if ( cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null ){
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated >= 0 ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseCardMoveStep = -1;
							cSystem.CharacterMgr.Player(player_id).pUseTrainCard = null;
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseTrainType = 0;
						}else{
							SetAlighting(player_id, true);
						}
					}
					break;
				case 9:	//>カード全部使用不能_ターン
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status = cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						// All five deck slots are locked for value1 + 1. For example, value1 2
						// sets each slot to at least 3, and higher existing values are kept.
						for ( int i=0; i<5; i++ ){
							if ( status.Status.unusableDeckCard[i] < (value1+1) ){
								status.Status.unusableDeckCard[i] = (value1+1);
							}
						}
						// With value2 equal to 1, a player who is currently on a card also goes
						// through SetAlighting.
						if ( value2 == 1 )
						{
							if ( cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null ){
								SetAlighting(player_id, true);
							}
						}
						// NotUseCard is raised to the same floor over its full length, not just
						// five entries.
						for ( int i=0; i<status.Status.NotUseCard.Length; i++ ){
							if ( status.Status.NotUseCard[i] < (value1+1) ){
								status.Status.NotUseCard[i] = (value1+1);
							}
						}
						if ( operate == player_id ){
							if ( names2.Length > 0 ){
								target_str = names2+"にも\n";
								target_str += "効果が入ります！";

								m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
								setNaviSerif(2);
							}
						}
					}
					break;
				case 10:	//>今移動したマスでは使用不能
					// only1turn is raised to value1 and never lowered.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.only1turn < value1 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.only1turn = value1;
					}
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
					break;
				case 11:	//>もう１マス進める
					// The extra move count is set and shown. The return skips any remaining
					// targets and the end log, so only the first target gets this effect.
					pMoveCount = value1;
					pMaingameUI.UpdateTurnDisp( value1 );
					cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.BackGround), false);
					target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					target_str += "おまけで"+value1+"マスすすめます！";

					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
					setNaviSerif(2);
					return;
				case 12:	//>電力オイル回復量を上げる
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PowerRecoveryTimes < value1 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PowerRecoveryTimes = value1;
					}
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
					break;
				case 13:	//>移動中のカードを止める2
					// value1 0 matches any card type. Otherwise only a card of type value1
					// triggers SetAlighting.
					if (( cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null )
					&&	( cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null )){
						if (( cSystem.CharacterMgr.Player(player_id).pUseTrainCardType == value1 )
						||	( value1 == 0 )){
							SetAlighting(player_id, true);
						}
					}
					break;

				case 14:	//>カード使用不可_ターン
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status = cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						// When the slot m_EventTargetCard is empty, the first non-empty slot of
						// the five is locked instead. If all five are empty, nothing is locked.
						if ( status.TrainCard[m_EventTargetCard] <= 0 )
						{
							for ( int h=0; h<5; h++ ){
								if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].TrainCard[h] > 0 ){
									if ( status.Status.unusableDeckCard[h] < value2 ){
										status.Status.unusableDeckCard[h] = value2;
									}
									break;
								}
							}
						}
						else
						{
							if ( status.Status.unusableDeckCard[m_EventTargetCard] < value2 ){
								status.Status.unusableDeckCard[m_EventTargetCard] = value2;
							}
						}
					}
					break;
				case 15:	//>電力2減る
					// This case subtracts value2, not value1, from both meters and floors each at
					// zero.
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower -= value2;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower < 0 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower = 0;
					}
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower -= value2;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower < 0 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = 0;
					}
					if ( cSystem.CharacterMgr.pMyIndex == player_id ){
						m_StaminaDownCount = 1;
					}
					break;
				case 16:	//>カードを1～3しか使えない
					// change123turn is raised to value2 and never lowered.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.change123turn < value2 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.change123turn = value2;
					}
					break;
				case 17:	//>コインが0枚になる
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status
						= cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						// Coins drop by value2, floored at zero. For example, 30 coins minus 50
						// gives 0.
						status.Status.Coin = Mathf.Max(0, status.Status.Coin-value2 );
					}
					break;

				case 18:	//>休養2
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status
						= cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						cPlayer											player
						= cSystem.CharacterMgr.Player(player_id);
						// This follows the same guard-then-rest rule as case 1, but takes the
						// turns from value2 and shows no navigator message.
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag ){
							cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag = false;
							SetMascotMsg( player_id, "休みを防ぎました", 0, 0 );
						}else if ( status.Status.PlayerRest < value2 ){
							status.Status.PlayerRest = value2;
						}
					}
					break;
				case 19:	//>カードを使えない_ターン
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status
						= cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						cPlayer											player
						= cSystem.CharacterMgr.Player(player_id);
						if ( status.Status.only1turn < value2 ){
							status.Status.only1turn = value2;
						}
					}
					break;
				case 20:	//>指定カード完全使用不能
					{
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status
						= cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						cPlayer											player
						= cSystem.CharacterMgr.Player(player_id);
						// Non-empty slots whose card type equals value2 are locked with 1 only if
						// they are not locked already. NotUseCard is then indexed by value2
						// itself, so value2 must be within its length.
						for ( int i=0; i<5; i++ ){
							if ( status.TrainCard[i] <= 0 ){
								continue;
							}
							cServerConnectManager.cTrainCardData		traincard = cSystem.DatabaseMgr.GetTrainInfo(status.TrainCard[i]);
							if ( (traincard.card_type == value2)
							&&	 (status.Status.unusableDeckCard[i] == 0) ){
								status.Status.unusableDeckCard[i] = 1;
							}
						}
						if ( status.Status.NotUseCard[value2] == 0 ){
							status.Status.NotUseCard[value2] = 1;
						}
					}
					break;
				case 21:	//怒る以外のカードは使えない
					{
						cPlayer											player
						= cSystem.CharacterMgr.Player(player_id);
						cPreferenceManager.cGameDataInfo.cPlayerInfo		status
						= cSystem.PrefMgr.GameData.PlayerInfo[player_id];
						// Every occupied slot and every NotUseCard entry is raised to at least
						// value2 turns.
						for ( int i=0; i<5; i++ ){
							if (( status.TrainCard[i] > 0 )
							&&	( status.Status.unusableDeckCard[i] < value2 )){
								status.Status.unusableDeckCard[i] = value2;
							}
						}
						for ( int i=0; i<status.Status.NotUseCard.Length; i++ ){
							if ( status.Status.NotUseCard[i] < value2 ){
								status.Status.NotUseCard[i] = value2;
							}
						}
					}
					break;
				case 22:	//プレイヤーをランダムで好きな駅にワープ
					player_id = g_player_id;
					c = target_count;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 ){
					
						// The warp target is the quest start station, and the player's target
						// destination is cleared.
						setStatusWarp(player_id, cSystem.PrefMgr.GameData.QuestInfo.StartStation, true);

						cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
					}
					break;
				case 23:	//スイングするマス
					// value1 and value2 are stored as the two Effectiveness entries in that order.
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Effectiveness[0] = value1;
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Effectiveness[1] = value2;
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
					break;
				case 24:	//帰省マスで帰省
					// Nothing happens while the operating player is riding an S_Exp card.
					if (( cSystem.CharacterMgr.OperatePlayer().pUseTrainCard == null )
					||	( cSystem.CharacterMgr.OperatePlayer().pUseTrainCardType != (int)TRAIN.CardType.S_Exp )){
						// Only players who are neither the operator nor already tied to the
						// operator are pulled in. Any card in use is cleared first.
						if (( player_id != cSystem.CharacterMgr.OperatePlayerIndex )
						&&	( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated != cSystem.CharacterMgr.OperatePlayerIndex )){
							if ( cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null ){
								cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseCardMoveStep = -1;
								cSystem.CharacterMgr.Player(player_id).pUseTrainCard = null;
								cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseTrainType = 0;
							}
							// The R icons are set only when Consolidated is exactly -1, before the
							// player is moved onto the operator's map position and tied to the
							// operator's icons.
							if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated == -1 ){
								SetConsolidatedRIcons(player_id);
							}
							cSystem.CharacterMgr.Player(player_id).ChangeTrainPos(
								cSystem.CharacterMgr.OperatePlayer().pMapPos );
							SetConsolidatedIcons(player_id, cSystem.CharacterMgr.OperatePlayerIndex);
						}
					}
					break;
				case 25:		//3マス進んでマスに止まる
					player_id = g_player_id;
					c = target_count;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 )
					{
						// The last Destination entry is passed with value1 steps. m_MapMoveCount
						// is zeroed before the call and then handed to SetEventOmakeEffect.
						int	destination = cSystem.PrefMgr.GameData.QuestInfo.Destination[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length-1];
						
						m_MapMoveCount = 0;
						
						int		next_id = GetMapMoveStation(
						destination,
						value1,
						-1 );
						
						m_EventOmakeMove = false;
						//>おまけの演出
						SetEventOmakeEffect( m_MapMoveCount );

						// A next_id of zero or below means no warp. A station id with no data only
						// logs a warning.
						if ( next_id > 0 )
						{
							cServerConnectManager.cStationData		next_station = (
							cSystem.DatabaseMgr.GetStationInfo(next_id));
							
							if ( next_station == null )
							{
								Debug.LogWarning("駅情報が見つかりません。 ID:101");
							}
							else
							{
								setStatusWarp(player_id, next_id, true);
								
								cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
							}
						}
					}
					break;
				case 26:	// 電力を回復
				{
					// Rest and power are applied together. Rest rises to value1, and both meters
					// gain value2, with fuel clamped to FUEL_MAX.
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest < value1 ){
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest = value1;
					}
					
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += value2;
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower += value2;
					int power_limit_max = int.Parse( cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value );
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = Mathf.Clamp( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower, 0, power_limit_max );

					m_StaminaUpCount[player_id] = 1;
					
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
				}			break;

				case 27:	// 動きを止める
				{
					// A card in use is stopped unless its type is S_Exp. The power gain of value1
					// then applies either way.
					cServerConnectManager.cTrainCardData		card = cSystem.CharacterMgr.Player(player_id).pUseTrainCard;
					if ( card != null )
					{
						if ( card.card_type != (int)TRAIN.CardType.S_Exp )
						{
							SetAlighting(player_id, true);
						}
					}
					
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += value1;
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower += value1;
					
					int power_limit_max = int.Parse( cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value );
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = Mathf.Clamp( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower, 0, power_limit_max );
					
					m_StaminaUpCount[player_id] = 1;
					
					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";

							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}

				}			break;
				case 28:	// 全てのマスで回収があります
					player_id = g_player_id;
					c = target_count;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 )
					{
						// Each entry in now目的地s gets a move count from SetTransferStation2, and
						// the smallest count decides the warp target.
						int[]		destination = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
						int[]		move_num = new int[destination.Length];
						
						for ( int i=0; i<destination.Length; i++ ){
							move_num[i] = SetTransferStation2( destination[i], -1, 0, true );
						}
						int			nearest_no = -1;
						
						// With value1 equal to 1, destinations flagged in StopDestination are
						// skipped. Ties keep the lower index because the comparison is strict.
						if ( value1 == 1 )
						{
							int			nearest = int.MaxValue;
							for ( int i=0; i<destination.Length; i++ )
							{
								if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.StopDestination[i] ){
									continue;
								}
								if ( nearest > move_num[i] )
								{
									nearest_no = i;
									nearest = move_num[i];
								}
							}
						}
						// When value1 is 0 or no unflagged destination was found, the search
						// restarts from index 1. For example, move_num {5,3,3} picks index 1.
						if (( value1 == 0 )
						||	( nearest_no == -1 ))
						{
							int			nearest = int.MaxValue;
							for ( int i=1; i<destination.Length; i++ )
							{
								if ( nearest > move_num[i] )
								{
									nearest_no = i;
									nearest = move_num[i];
								}
							}
						}
						// If nothing was picked, index 0 is used. The station id is read from
						// QuestInfo.Destination at that index.
						if ( nearest_no < 0 ){
							nearest_no = 0;
						}
						int			target_id = cSystem.PrefMgr.GameData.QuestInfo.Destination[nearest_no];
						
						// The warp is only queued, and its message is kept in m_EventEndNaviSerif
						// to be shown later.
						m_EventWarpList.Add( new cEventWarp( player_id, target_id ) );
					
						cServerConnectManager.cStationData		target_station = (
						cSystem.DatabaseMgr.GetStationInfo(target_id));
						
						target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
						target_str += target_station.station_name+"までワープ！";
						m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
					}
					break;
				case 29:	// 次に近い回収駅のみ回収になる。
					player_id = g_player_id;
					c = target_count;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 )
					{
						// The precomputed m_EventTargetStation entry for this player is queued as
						// the warp target.
						m_EventWarpList.Add( new cEventWarp( player_id, m_EventTargetStation[player_id] ) );
					
						cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
					}
					break;
				case 30:	// イベント発生プレイヤーと着駅指定プレイヤーの現在地を入れ替えます。
					player_id = g_player_id;
					c = target_count;
					// A target_count of 1 means no substitutes. In that case the two players swap
					// stations, but only if both have a negative Consolidated.
					if ( target_count == 1 )
					{
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0
						&&	 cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.Consolidated < 0 )
						{
							int		eventget = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowStation;
							int		targetget = cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.NowStation;
							
							m_EventWarpList.Add( new cEventWarp( player_id, targetget) );
							m_EventWarpList.Add( new cEventWarp( value1, eventget) );
							
							cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
							cSystem.CharacterMgr.Player(value1).pTargetDestination = 0;
						}
					}
					else
					{
						// With substitutes, the original player goes to value1's station and every
						// substitute goes to the original player's station. The Consolidated check
						// is not made here.
						int		eventget = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowStation;
						int		targetget = cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.NowStation;
						
						m_EventWarpList.Add( new cEventWarp( player_id, targetget) );
						cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
						
						for ( int i=0; i<target_count; i++ ){
							m_EventWarpList.Add( new cEventWarp( target_playerids[i], eventget) );
							cSystem.CharacterMgr.Player(target_playerids[i]).pTargetDestination = 0;
						}
					}
					break;
				case 31:	// 指定した駅にワープ
					player_id = g_player_id;
					c = target_count;
					if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0 )
					{
						// value2 is the station id to warp to.
						m_EventWarpList.Add( new cEventWarp( player_id, value2 ) );
						cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;
					}
					break;
				case 32:	//>指定プレイヤーへスコアを移動
					// A value1 below 4 names a single donor. Otherwise points come from every
					// other player.
					if ( value1 < 4 ){
						// With substitutes, the donor becomes the current substitute, so each pass
						// takes points from a different player.
						if ( target_names.Length > 0 ){
							value1 = target_playerids[c];
						}
						
						int		player_2_point = 0;
						// The transfer is capped at the donor's points. For example, 30 points
						// against value2 50 moves 30.
						if ( cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.Point >= value2 )
						{
							player_2_point = value2;
						}else{
							player_2_point = cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.Point;
						}
						//>減らす側
						m_ScoreAdd[value1] = -player_2_point;
						//>増やす側
						m_ScoreAdd[g_player_id] += player_2_point;

						// The message is built only on the first pass, listing all substitute
						// names when there are any.
						if ( c==0 )
						{
							if ( target_names.Length > 0 ){
								target_str = target_names+"のスコアが\n";
							}else{
								target_str = cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.Name+"さんのスコアが\n";
							}
							
							target_str += cSystem.PrefMgr.GameData.PlayerInfo[g_player_id].Status.Name+"さんに\n";
							target_str += player_2_point+"ポイント移動しましたー！";
							m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
						}
					}
					else
					{
						//>他のプレイヤー全員から
						for ( int i=0; i<m_PlayerCount; i++ ){
							if ( i == player_id ){
								continue;
							}
							int		player_2_point = 0;
							if ( cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point >= value2 )
							{
								player_2_point = value2;
							}else{
								player_2_point = cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point;
							}
							
							m_ScoreAdd[i] = -player_2_point;
							m_ScoreAdd[player_id] += player_2_point;
						}
						
						SetEventScoreEffect_Add( cSystem.CharacterMgr.Player(player_id) );

						target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんへスコアを\n";
						target_str += value2+"ポイント全員から\n";
						target_str += "移動しましたー！";
						m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
					}
					break;
				case 39:	//>指定プレイヤーからスコアを移動
					if ( value1 < 4 ){
						//>減らす側
						int		player_2_point = 0;
						// In the reverse direction the loss is capped at this player's points, and
						// the gain goes to player value1.
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point >= value2 )
						{
							player_2_point = value2;
						}else{
							player_2_point = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point;
						}
						m_ScoreAdd[player_id] = -player_2_point;
						//>増やす側
						m_ScoreAdd[value1] += player_2_point;
						
						target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんのスコアが\n";
						target_str += cSystem.PrefMgr.GameData.PlayerInfo[value1].Status.Name+"さんに\n";
						target_str += player_2_point+"ポイント移動しましたー！";
						m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
					}
					else
					{
						//>他のプレイヤー全員へ
						int		player_2_point = 0;
						// Each other player receives value2 only if every share can be paid.
						// Otherwise the points are split with integer division. For example, 100
						// points with 4 players and value2 50 gives 33 each, 99 in total.
						if ( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point >= value2 * (m_PlayerCount-1) )
						{
							player_2_point = value2;
						}else{
							player_2_point = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Point / (m_PlayerCount-1);
						}
						for ( int i=0; i<m_PlayerCount; i++ ){
							if ( i == player_id ){
								continue;
							}
							//>減らす側
							m_ScoreAdd[player_id] -= player_2_point;
							//>増やす側
							m_ScoreAdd[i] = player_2_point;
						}
						
						target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんのスコアから\n";
						target_str += player_2_point+"ポイント全員へ\n";
						target_str += "移動しましたー！";
						m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
					}
					break;
				case 33:	// スコアを定期のポイントに揃える
					// Each entry is the difference that brings the score to m_EventTargetScore.
					// For example, a target of 500 with 320 points gives +180.
					for ( int i=0; i<m_PlayerCount; i++ ){
						m_ScoreAdd[i] = m_EventTargetScore[i]-cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point;
					}
					break;
				case 34:	// 直線を通行止めにする
				{
					// The array position k doubles as the direction index passed to
					// Next_station_id and SetRoadClosed.
					cPlayer.eMoveType[]		move_type = { cPlayer.eMoveType.Up, cPlayer.eMoveType.Down, cPlayer.eMoveType.Left, cPlayer.eMoveType.Right };
					
					int						play_next_line = GetNextLine( cSystem.CharacterMgr.Player(player_id).pMapPos );
					m_SetRoadClosedStatus.Clear();
					
					// With no current course, a random start direction from 0 to 3 is picked (the
					// upper bound of Random.Range is exclusive). Directions are then tried in
					// cyclic order, and the first one with a next station is closed.
					if ( cSystem.CharacterMgr.Player(player_id).pMoveCourse == 0 ){
						cServerConnectManager.cStationData	station = cSystem.DatabaseMgr.GetStationInfo( play_next_line );
						if ( station != null ){
							int		start = UnityEngine.Random.Range( 0, 4 );
							for ( int k=0; k<4; k++ ){
								int[]		next_id = cServerConnectManagerExt.Next_station_id( station, start );
								if ( next_id[0] > 0 ){
									string		lane_str = "";
									// The key has the form "line_direction_nextstation" and maps
									// to value2. The closure length passed on is value2 *
									// m_PlayerCount + 1, so value2 2 with 4 players gives 9.
									lane_str = play_next_line+"_"+start+"_"+next_id[0];
									m_SetRoadClosedStatus[ lane_str ] = value2;
									SetRoadClosed( play_next_line, start, (value2*m_PlayerCount+1) );
									break;
								}
								start = (start+1)%4;
							}
						}
					}else{
						// When a course is set, only the direction matching pMoveCourse is tried.
						for ( int k=0; k<4; k++ ){
							if ( (int)move_type[k] == cSystem.CharacterMgr.Player(player_id).pMoveCourse ){
								cServerConnectManager.cStationData	station = cSystem.DatabaseMgr.GetStationInfo( play_next_line );
								int[]		next_id = cServerConnectManagerExt.Next_station_id( station, k );
								if ( next_id[0] > 0 ){
									string		lane_str = "";
									lane_str = play_next_line+"_"+k+"_"+next_id[0];
									m_SetRoadClosedStatus[ lane_str ] = value2;
									SetRoadClosed( play_next_line, k, (value2*m_PlayerCount+1) );
									break;
								}
							}
						}
					}
				}	break;
				case 35:	// 指定通行止め
				{
					m_SetRoadClosedStatus.Clear();
					// m_EventTargetClose holds value1 triples: a station, the direction used for
					// the lookup and the key, and the value passed to SetRoadClosed. Entry i
					// starts at i*3.
					for ( int i=0; i<value1; i++ ){
						cServerConnectManager.cStationData	station = cSystem.DatabaseMgr.GetStationInfo( m_EventTargetClose[i*3] );
						int[]		next_id = cServerConnectManagerExt.Next_station_id( station, m_EventTargetClose[i*3+1] );
						if ( next_id[0] > 0 ){
							string		lane_str = "";
							lane_str = m_EventTargetClose[i*3]+"_"+m_EventTargetClose[i*3+1]+"_"+next_id[0];
							m_SetRoadClosedStatus[ lane_str ] = value2;
							SetRoadClosed( m_EventTargetClose[i*3], m_EventTargetClose[i*3+2], (value2*m_PlayerCount+1) );
						}
					}
				}	break;
				case 37:	// 指定カード効果
				{
					// The card effects run on the operating player, while UseCardFunction is
					// stored on the current target.
					cPlayer		player = cSystem.CharacterMgr.OperatePlayer();
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.UseCardFunction = value1;
					m_EventCardFunction = (TRAIN.CardType)value1;
					SetEventEffect_Card(player, m_EventCardFunction);

					// A card already in use keeps its own type for the train effect. Otherwise the
					// event's card type is used.
					if ( player.pUseTrainCard != null )
					{
						SetEventEffect_Train( player, (TRAIN.CardType)player.pUseTrainCardType, false );
					}
					else
					{
						SetEventEffect_Train( player, m_EventCardFunction, false );
					}

					if ( operate == player_id ){
						if ( names2.Length > 0 ){
							target_str = names2+"にも\n";
							target_str += "効果が入ります！";
						
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n"+target_str);
							setNaviSerif(2);
						}
					}
				}	break;
				case 38:	// おまけで最低6マスすすめます
				{
					// The move count comes from m_EventRandNum. m_EventOmakeMove is set to true
					// here, while case 25 sets it to false.
					int		moveval = m_EventRandNum;
					pMoveCount = moveval;
					pMaingameUI.UpdateTurnDisp( moveval );
					m_EventOmakeMove = true;
					//>おまけの演出
					SetEventOmakeEffect( moveval );

					UnityEngine.GameObject		goui2 = pMaingameUI.go(cMaingameUI.eUIType.BackGround);
					if ( goui2 != null){
						goui2.SafeSetActivate(false);
					}
					// Unlike case 11, the message is stored for later and the loop continues
					// instead of returning.
					target_str = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					target_str += "おまけで"+moveval+"マスすすめます！";
					m_EventEndNaviSerif = "はるか\n通常\n"+target_str;
				}	break;
			}
		}
		
		// This end log is skipped when case 11 returns early.
		SetErrorLog("EventEffectRun()End", false );
	}
}
