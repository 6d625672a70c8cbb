/*
 * Applies the result of a station event popup in the main game, then plays the follow-up effects
 * and picks the next state. OnEventPopupOperate reads the event record for m_StationEventID and
 * switches on its effect type. It calls EventEffectRun for the operating player, the chosen target
 * (m_EventTargetPlayer), the random picks in m_EventRand, or every player. Before a move it undoes
 * merges through SetConsolidatedRIcons, and a set WarpGuardFlag is used up instead of warping.
 * OnEventPopupOperate2 turns nonzero per-player counters into animations and sounds and clears
 * them. OnCheckEventEnd reads the same record to choose the FSM transition, either at once or
 * after a warp coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class cSceneMaingame : cScene {

	/// <summary>------------------------------------------------------
	/// イベントポップアップの操作選択肢が押されたとき
	/// </summary>
	public void OnEventPopupOperate(){

		//.選択されたボタンがNOだったら終わり
		if(m_EventType == 5){
			// This early return also skips the train slot locking at the end of the method;
			// OnCheckEventEnd treats type 5 as finished too.
			return;
		}

		// When no record is found, no effect runs, but the slot locking below still runs.
		cServerConnectManager.cEventData EventDat = cSystem.DatabaseMgr.GetStationEventInfo(m_StationEventID);
		// op is the player whose turn triggered the event; pc bounds every loop over PlayerInfo.
		int op = cSystem.CharacterMgr.OperatePlayerIndex;
		int pc = m_PlayerCount;

		if( EventDat != null) {
			switch(EventDat.event_effect_type) {
			case 1: // 所有権変更
			case 2: // 強制ワープ
			case 3: // 次のカード効果無効化
			case 4: // ロスト効果無効化
			case 5: // お店値引き
			case 6: // 買ったら価値上昇
			case 7: // 買ったら所有権変更
			case 9: // 一デバイス休み対応
			case 10: // 家入り込み
			case 11: // みんなでイロハ
			case 12: // 路線移動
			case 13: // システム停止
			case 23: // 家所有で給料値段
			case 25: // A×Bの場合強制踏み止まり
			case 26: // ロスト効果 滞在時
			case 27: // 滞在時にみんなでイロハ
			case 28: // イロハワープ
			case 36: // 保険料変更
			case 37: // 補填無効
			case 38: // みんなで協力イロハ
			// Status.Consolidated is -1 when a player is unmerged and otherwise holds the index of
			// the player it is merged with. For types 25 and 28, op and everyone merged into op
			// are unmerged before the effect runs.
			if(EventDat.event_effect_type == 25 || EventDat.event_effect_type == 28) {
						if(cSystem.PrefMgr.GameData.PlayerInfo[op].Status.Consolidated != -1) {
							SetConsolidatedRIcons(op);
					}
					//.合流者で更に合流できている者がいるならば
					//.合流解除を行う（合流描画処理）
					for(int ci = 0; ci < pc; ci++) {
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != op) {
							continue;
						}
						SetConsolidatedRIcons(ci);
					}
				}

				// The operating player gets the effect without the trailing true flag; players
				// merged with op get it with the flag set.
				EventEffectRun(EventDat.event_effect_type, op, EventDat.event_effect_value1, EventDat.event_effect_value2);

				//.カードタイプによっては一緒に合流体にも効果を適用する？
				for (int ci = 0; ci < pc; ci++) {
					if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != op) {
						continue;
					}
					if (EventDat.event_effect_type != 1
						&& EventDat.event_effect_type != 2
						&& EventDat.event_effect_type != 3
						&& EventDat.event_effect_type != 4
						&& EventDat.event_effect_type != 6
						&& EventDat.event_effect_type != 9
						&& EventDat.event_effect_type != MAP_ALL_SIZE_Y_MAX
						&& EventDat.event_effect_type != MAP_ALL_SIZE_X_MAX
						&& EventDat.event_effect_type != 23
						&& EventDat.event_effect_type != 26
						&& EventDat.event_effect_type != 27
						&& EventDat.event_effect_type != 37
					) {
						continue;
					}
					EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, EventDat.event_effect_value2, true);
				}
				break;
			
			//.ターゲット指定の効果（プレイヤー選択が必要）
			case 14: //指定プレイヤーワープ
			case 15: //指定プレイヤー移動順反対
			case 16: //指定プレイヤーマップワープ
			case 17: //次のカード無効化
			case 18: //クレジット被害無効化
			case 19: //サイコロ１偶数
			case 20: //滞在料半額
			case 21: //二人で判定
				// Values 1 and 2 hit the single player chosen in m_EventTargetPlayer, and value 3
				// hits every player except op. Any other value1 applies nothing.
				if (EventDat.event_effect_value1 == 1 || EventDat.event_effect_value1 == 2) { //.1:プレイヤー指名	2:バラバラ指名
					EventEffectRun(EventDat.event_effect_type, m_EventTargetPlayer, EventDat.event_effect_value1, EventDat.event_effect_value2);
				}
				else if(EventDat.event_effect_value1 == 3){ //.皆に影響
					for (int ci = 0; ci < pc; ci++) {
						if (ci == op) {
							continue;
						}
						EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, EventDat.event_effect_value2, true);
					}
				}
				break;

			//.所有権を返す
			case 8:
				// Type 8 only unmerges each merged player here; EventEffectRun is not called for
				// it.
				for (int ci = 0; ci < pc; ci++) {
					//.合流しているか
					if(cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != -1 ) {
						//.合流解除
						SetConsolidatedRIcons(ci);
					}
				}
				break;

			//.お店ロスト抽選	//.クレジット強制徴収
			case 22:
				// value1 is the number of randomly picked players in m_EventRand, so the array
				// must hold at least that many valid indices. Each pick, and anyone merged into
				// it, is unmerged first.
				for (int ea = 0; ea < EventDat.event_effect_value1; ea++) {
					//.対象のプレイヤーが合流しているなら
					if (cSystem.PrefMgr.GameData.PlayerInfo[m_EventRand[ea]].Status.Consolidated != -1) {
						//.合流解除
						SetConsolidatedRIcons(m_EventRand[ea]);
					}

					//.合流者で更に合流できている者がいるならば
					//.合流解除を行う（合流描画処理）
					for (int ci = 0; ci < pc; ci++) {
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != m_EventRand[ea]) {
							continue;
						}
						SetConsolidatedRIcons(ci);
					}
				}

				// With one pick the effect runs once without the flag. With two picks, indices
				// m_EventRand[0] and [1] each get it with the flag set.
				if (EventDat.event_effect_value1 == 1) {
					EventEffectRun(EventDat.event_effect_type, m_EventRand[0], EventDat.event_effect_value1, EventDat.event_effect_value2);
				}
				else {
					for (int ea = 0; ea < EventDat.event_effect_value1; ea++) {
						EventEffectRun(EventDat.event_effect_type, m_EventRand[ea], EventDat.event_effect_value1, EventDat.event_effect_value2, true);
					}
				}
				break;

			//.人数分ランダムで決まった回数
			case 24:
				// Type 24 reaches every player but op.
				for (int ci = 0; ci < pc; ci++) {
					if (ci == op) { continue; }
					EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, EventDat.event_effect_value2, true);
				}
				break;
			
			case 29: //指定ワープ
				// For type 29, value1 selects who warps: 1 or 2 the chosen target, 3 all but op, 4
				// everyone, 5 op itself.
				if (EventDat.event_effect_value1 == 1 || EventDat.event_effect_value1 == 2) { // 1:プレイヤー指名	2:バラバラ指名
					// A warp guard cancels the warp: the flag is cleared, the mascot shows a
					// message, and no merge or effect changes happen.
					if (cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.WarpGuardFlag) {
						cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.WarpGuardFlag = false;
						SetMascotMsg(m_EventTargetPlayer, "ワープを防ぎました", 0, 0);
					}
					else {
						if (cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Consolidated != -1) {
							SetConsolidatedRIcons(m_EventTargetPlayer);
						}

						//.合流者で更に合流できている者がいるならば
						//.合流解除を行う（合流描画処理）
						for (int ci = 0; ci < pc; ci++) {
							if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != m_EventTargetPlayer) {
								continue;
							}
							SetConsolidatedRIcons(ci);
						}
						EventEffectRun(EventDat.event_effect_type, m_EventTargetPlayer, EventDat.event_effect_value1, EventDat.event_effect_value2);

						cServerConnectManager.cStationData StationDat;
						// m_EventTargetStation is indexed by player and holds the destination
						// station id. The navigator line is built only when that station is found.
						StationDat = cSystem.DatabaseMgr.GetStationInfo(m_EventTargetStation[m_EventTargetPlayer]);
						if (StationDat != null) {
							string sWarpstn = cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name + "さんが\n";
							sWarpstn += StationDat.station_name + "までワープ！";

							// The navigator text is passed with a fixed two-line prefix ahead of
							// the message, then played by setNaviSerif(2).
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + sWarpstn);
							setNaviSerif(2); // ナビ台詞再生
						}
					}
				}
				else if (EventDat.event_effect_value1 == 3 || EventDat.event_effect_value1 == 4) { // 3:該当プレイヤー現在地指定	4：皆に影響
					// warp records whether at least one player actually warped, so the navigator
					// speaks only in that case.
					bool warp = false;
					//.合流しているか
					for (int ci = 0; ci < pc; ci++) {
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag) {
							continue;
						}
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != -1) {
							SetConsolidatedRIcons(ci);
						}
					}
					string sWarpstn = string.Empty;
					string[] WarpTargetStation = new string[pc];
					for (int ci = 0; ci < pc; ci++) {
						// In mode 3 op stays put; in mode 4 op warps too.
						if (ci == op && EventDat.event_effect_value1 != 4) {
							continue;
						}

						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag) {
							cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag = false;
							SetMascotMsg(ci, "ワープを防ぎました", 0, 0);
						}
						else {
							//.ナビ再生の際に対象プレイヤーがいる駅を知るため
							cServerConnectManager.cStationData cStDat;
							// The station name is read before EventEffectRun, so it names the
							// station the player stands on at that moment.
							cStDat = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.NowStation);
							if (cStDat != null) {
								WarpTargetStation[ci] = cStDat.station_name;
							}

							EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, EventDat.event_effect_value2, true);
							warp = true;
							if (EventDat.event_effect_value1 != 4) {
								// Mode 3 lists each warped player with a station; mode 4 replaces
								// the whole text below.
								sWarpstn += cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Name + "さん" + WarpTargetStation[ci] + "\n";
							}
						}
					}
					if(EventDat.event_effect_value1 == 4) {
						sWarpstn = "全員がワープしちゃいましたー！";
					}
					else {
						sWarpstn += "までワープしたー！";
					}

					if(warp) {
						m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + sWarpstn);
						setNaviSerif(2); // ナビ台詞再生
					}
				}
				else if (EventDat.event_effect_value1 == 5) { // 該当プレイヤー指定
					// Mode 5 warps op itself to m_EventTargetStation[op], with the same guard and
					// unmerge steps as modes 1 and 2.
					if (cSystem.PrefMgr.GameData.PlayerInfo[op].Status.WarpGuardFlag) {
						cSystem.PrefMgr.GameData.PlayerInfo[op].Status.WarpGuardFlag = false;
						SetMascotMsg(op, "ワープを防ぎました", 0, 0);
					}
					else {
						if (cSystem.PrefMgr.GameData.PlayerInfo[op].Status.Consolidated != -1) {
							SetConsolidatedRIcons(op);
						}

						//.合流者で更に合流できている者がいるならば
						//.合流解除を行う（合流描画処理）
						for (int ci = 0; ci < pc; ci++) {
							if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != op) {
								continue;
							}
							SetConsolidatedRIcons(ci);
						}
						EventEffectRun(EventDat.event_effect_type, op, EventDat.event_effect_value1, EventDat.event_effect_value2);

						cServerConnectManager.cStationData StationDat;
						StationDat = cSystem.DatabaseMgr.GetStationInfo(m_EventTargetStation[op]);
						if (StationDat != null) {
							string sWarpstn = cSystem.PrefMgr.GameData.PlayerInfo[op].Status.Name + "さんが\n";
							sWarpstn += StationDat.station_name + "までワープ！";
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + sWarpstn);
							setNaviSerif(2); // ナビ台詞再生
						}
					}
				}

				break;

			case 34:
				// Type 34 uses the same value1 targeting as type 29 (1/2 target, 3 others, 4 all,
				// 5 op), but without warp guards or unmerging.
				if (EventDat.event_effect_value1 == 1 || EventDat.event_effect_value1 == 2) { //.1:プレイヤー指名	2:バラバラ指名
					EventEffectRun(EventDat.event_effect_type, m_EventTargetPlayer, EventDat.event_effect_value1, EventDat.event_effect_value2);
				}
				else if (EventDat.event_effect_value1 == 3 || EventDat.event_effect_value1 == 4) { //.3:対象プレイヤー指名	4:全プレイヤー
					for (int ci = 0; ci < pc; ci++) {
						if (ci == op && EventDat.event_effect_value1 != 4) {
							continue;
						}

						EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, EventDat.event_effect_value2, true);
					}
				}
				else if (EventDat.event_effect_value1 == 5) { //.5:該当プレイヤー
					EventEffectRun(EventDat.event_effect_type, op, EventDat.event_effect_value1, EventDat.event_effect_value2);
				}
				break;

			//.放逐
			case 30:
				//.どちらかが強制ワープガードを持っていたら無効化
				if(cSystem.PrefMgr.GameData.PlayerInfo[op].Status.WarpGuardFlag 
				|| cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.WarpGuardFlag ) {
					// When either op or the target holds a guard, every guard present is used up
					// and the effect does not run for either player.
					if (cSystem.PrefMgr.GameData.PlayerInfo[op].Status.WarpGuardFlag) {
						cSystem.PrefMgr.GameData.PlayerInfo[op].Status.WarpGuardFlag = false;
						SetMascotMsg(op, "ワープを防ぎました", 0, 0);
					}

					if (cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.WarpGuardFlag) {
						cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.WarpGuardFlag = false;
						SetMascotMsg(m_EventTargetPlayer, "ワープを防ぎました", 0, 0);
					}
				}
				else {
					if (cSystem.PrefMgr.GameData.PlayerInfo[op].Status.Consolidated != -1) {
						SetConsolidatedRIcons(op);
					}

					if (cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Consolidated != -1) {
						SetConsolidatedRIcons(m_EventTargetPlayer);
					}

					//.合流者で更に合流できている者がいるならば
					//.合流解除を行う（合流描画処理）
					for (int ci = 0; ci < pc; ci++) {
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != op
							&& cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != m_EventTargetPlayer) {
							continue;
						}
						SetConsolidatedRIcons(ci);
					}

					// Here the target's index is passed in the value1 slot, so the effect knows
					// both players.
					EventEffectRun(EventDat.event_effect_type, op, m_EventTargetPlayer, EventDat.event_effect_value2);
				}
				break;

			//.移動抑制
			case 31:
				// Mode 1 skips op and mode 2 includes op. Guards are used up the same way as for
				// warps, and other value1 values do nothing.
				if (EventDat.event_effect_value1 == 1 || EventDat.event_effect_value1 == 2) { //.1:皆に影響  2：対象者（自分）
					//.合流しているか
					for (int ci = 0; ci < pc; ci++) {
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag) {
							continue;
						}
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.Consolidated != -1) {
							SetConsolidatedRIcons(ci);
						}
					}
					for (int ci = 0; ci < pc; ci++) {
						if (ci == op && EventDat.event_effect_value1 != 2) {
							continue;
						}
						if (cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag) {
							cSystem.PrefMgr.GameData.PlayerInfo[ci].Status.WarpGuardFlag = false;
							SetMascotMsg(ci, "ワープを防ぎました", 0, 0);
						}
						else {
							// The first entry of m_EventTargetStation goes in the value2 slot for
							// every affected player.
							EventEffectRun(EventDat.event_effect_type, ci, EventDat.event_effect_value1, m_EventTargetStation[0], true);
						}
					}
				}
				break;

			//.イロハカード
			case 32:
			case 39:
				// Mode 1 passes the chosen target in the value1 slot. Mode 2 runs once for op with
				// the fixed value 9 and the flag set, not once per player.
				if(EventDat.event_effect_value1 == 1) { //.1:該当プレイヤー指名
					EventEffectRun(EventDat.event_effect_type, op, m_EventTargetPlayer, EventDat.event_effect_value2);
				}
				else if(EventDat.event_effect_value1 == 2) { //.2:全プレイヤー
					EventEffectRun(EventDat.event_effect_type, op, 9, EventDat.event_effect_value2, true);
				}
				break;

			//.イロハ補填
			case 33:
				// Types 33 and 35 affect only op, with the record's values unchanged.
				EventEffectRun(EventDat.event_effect_type, op, EventDat.event_effect_value1, EventDat.event_effect_value2);
				break;
			//.枚数変更
			case 35:
				EventEffectRun(EventDat.event_effect_type, op, EventDat.event_effect_value1, EventDat.event_effect_value2);
				break;
			}
		}
		//.山札スロットに有効になったデッキカードをすべてロックする
		cMaingameUI.eUIType[] CardId = new cMaingameUI.eUIType[] {
			cMaingameUI.eUIType.Button_Train1_Improper,
			cMaingameUI.eUIType.Button_Train2_Improper,
			cMaingameUI.eUIType.Button_Train3_Improper,
			cMaingameUI.eUIType.Button_Train4_Improper,
			cMaingameUI.eUIType.Button_Train5_Improper
		};
		// This uses the local player (pMyIndex), not op. CardId has five buttons, so
		// TrainCard.Length must not exceed five. A slot whose card is present and marked unusable
		// gets its overlay shown, and other slots are left as they were.
		for (int i = 0; i < cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard.Length; i++) {
			GameObject TrainSlot = pMaingameUI.go(CardId[i]);
			if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.unusableDeckCard[i] > 0
				&& cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard[i] > 0) {
				TrainSlot.SafeSetActivate(true);
			}
		}
	}

	/// <summary>
	/// エフェクトの再生
	/// </summary>
	public void OnEventPopupOperate2() {
		// The loops run over a fixed four player indices, independent of m_PlayerCount.
		bool se = false;
		for(int ci = 0; ci < 4; ci++) {
			if(m_CoinUpCount[ci] != 0) {
				m_CoinUpCount[ci] = 0;
				SetEffectAnime(eEffectAnimeType.CoinUp, ci);
				se = true;
			}
			if(se) {
				PlayGameMainSe("scene/s_l_init", "se13", false, 25);
			}
		}


		// Coin loss is a single counter, not a per-player array. It turns on the shared down
		// object and its enable flag and plays its own sound.
		if(m_CoinDownCount != 0) {
			m_CoinDownEnable = true;
			m_CoinDownOBJ.SafeSetActivate(true);
			m_CoinDownCount = 0;
			PlayGameMainSe("scene/s_l_init", "se14", false, 26);
		}


		se = false;
		for(int ci = 0; ci < 4; ci++) {
			if(m_StaminaUpCount[ci] != 0) {
				m_StaminaUpCount[ci] = 0;
				SetEffectAnime(eEffectAnimeType.StaminaUp, ci);
				se = true;
			}
			if(se) {
				PlayGameMainSe("scene/s_l_init", "se8", false, 21);
			}
		}

		// Stamina loss shows its object but plays no sound here.
		if(m_StaminaDownCount != 0) {
			m_StaminaDownEnable = true;
			m_StaminaDownOBJ.SafeSetActivate(true);
			m_StaminaDownCount = 0;
		}


		// Point gains get an animation per player and no sound.
		for(int ci = 0; ci < 4; ci++) {
			if(m_PointUpCount[ci] != 0) {
				SetEffectAnime(eEffectAnimeType.PointUp, ci);
				m_PointUpCount[ci] = 0;
			}
		}
	}

	/// <summary>
	/// 選択肢から抽出したイベント再生処理が終了したか確認
	/// 記録、フラグ操作
	/// </summary>
	public void OnCheckEventEnd() {
		// Types 5 and 0 go straight to "TRANSITION" without reading the event record.
		if ( m_EventType == 5 
		|| m_EventType == 0 ) {							//.YESええ or NOなし or 失敗なしは終了処理通るため終了
			TransitionFSM( "TRANSITION" );
			return ;
		}

		// When evDat is null, no transition is requested from this method.
		cServerConnectManager.cEventData evDat = cSystem.DatabaseMgr.GetStationEventInfo( m_StationEventID );

		if	( evDat != null ) {
			switch( evDat.event_effect_type )	//	event_effect_type	カードがプレイヤーに与える効果の種類
			{
			// Types 38 and 11 move on to the next turn through "SWITCH_1" and add 60 to
			// m_TimeLimitFixed. They also reset the multiplayer wait state.
			case (int)eCard.EventEffect.effectType38:	//	38　協力イロハ
			case (int)eCard.EventEffect.effectType11:	//	11　イロハ　双方PCの回転演出を無くし ＳＴＯＰボタンが無くなる代わりにフレームが進んでいく(マスに進入したタイミングで次のターンに移る)
				//.(ここで次ターンへ遷移させる)
				TransitionFSM("SWITCH_1");
				m_TimeLimitFixed += 60;
				m_MultiComCatchWaiting = 0;
				m_MultiSPEventCheck = false;
				break;
			case (int)eCard.EventEffect.effectType28:	//	28　イロハワープ空き時間短縮
				SetErrorLog("ワープ演出開始", false);
				// The transition to "SWITCH_2" and the m_EventCount reset happen only in the
				// callback, after EventWarpEffect finishes.
				StartCoroutine(EventWarpEffect(() => {
					TransitionFSM("SWITCH_2");//エフェクト再生から空き時間短縮演出に移行
					m_EventCount = 0;
					SetErrorLog("ワープ演出終了", false);
				}));
				break;

			case (int)eCard.EventEffect.effectType29:	//	29	指定プレイヤーワープ
			case (int)eCard.EventEffect.effectType30:	//	30	指定は現在地にワープ
			case (int)eCard.EventEffect.effectType31:	//	31	該当プレイヤーターゲットにワープ
				SetErrorLog("ワープ演出開始", false);
				// Types 29 to 31 wait for the warp coroutine before going to "TRANSITION".
				StartCoroutine(EventWarpEffect(() => {
					//.フォーカスが当たり終わったら終了演出に入る
					TransitionFSM("TRANSITION");
					SetErrorLog("ワープ演出終了", false);
				}));
				break;
			case (int)eCard.EventEffect.effectType32:	//	32	イロハカード並走演出
			case (int)eCard.EventEffect.effectType33:	//	33	イロハ補填
			case (int)eCard.EventEffect.effectType39:	// 指定したプレイヤー限定 協力イロハ
				// Pending score changes in m_ScoreAdd are added to each player's Point and then
				// cleared. For example, {0, -200, 0, 0} plays the subtract effect for player 1,
				// lowers that Point by 200, and sets bNear.
				bool bNear = false;
				//.変動した分　獲得演出を出す
				for(int i = 0; i < m_PlayerCount; i++) {
					if(m_ScoreAdd[i] < 0) {
						SetEventScoreEffect_Sub(cSystem.CharacterMgr.Player(i));
					}
					else if(m_ScoreAdd[i] > 0) {
						SetEventScoreEffect_Add(cSystem.CharacterMgr.Player(i));
					}
					if(m_ScoreAdd[i] != 0) { bNear = true; }
					cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point += m_ScoreAdd[i];
					m_ScoreAdd[i] = 0;
					pMaingameUI.UpdatePointDisp(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point, i);
				}
				// If any score changed, EventScoreEffect_End is called by name after 3 seconds so
				// the effects can play; otherwise it runs at once.
				if(bNear) {
					Invoke("EventScoreEffect_End", 3f);
				}
				else {
					EventScoreEffect_End();
				}
				
				break;

			default:
				TransitionFSM( "TRANSITION" );
				break;
			}

			// The closing navigator line plays right after the switch, even where the transition
			// waits on a coroutine. Clearing it keeps it from playing again on a later call.
			if(!string.IsNullOrEmpty(m_EventEndNaviSerif)) {
				m_TutorialController.SetValueFsm("NaviSerif", m_EventEndNaviSerif);
				setNaviSerif(2); //.ナビ台詞再生
				m_EventEndNaviSerif = string.Empty;
			}
		}
	}
}
