
/*
 * Per-frame handlers for the main game's turn states: spinning the roulette to a result, turning
 * that result into a move count, choosing the next move for local, computer or remote players, and
 * stepping the piece one station at a time. Each handler returns true once it has fired a
 * PlayMaker FSM transition, and false so that it is polled again. They share scene fields.
 * m_RouletteCnt and m_RouletteAng drive the spin. m_Deme, m_AddDeme and m_MoveCount carry the
 * result from the roulette into Action_WaitView. m_BackStation and m_BackMileage record the path
 * so a piece can step back. In multiplayer, the sender pushes results through Photon RPCs and
 * receivers replay queued inputs.
 */
using System;
using Photon;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class cSceneMaingame : cScene {

	#region 列車アニメーションとルーレットの制御

	/// <summary>
	///  ルーレット演出の制御
	/// </summary>
	/// <returns></returns>
	private bool Action_WatchrRouletteStop() {
		// Called every frame while the roulette runs, with m_RouletteCnt counting frames. Frame 0
		// fixes the wheel angle and frames 1 to 3 settle it on a multiple of 60. The counter is
		// then set to LOOP_LINE_NO for the result frame. After frame 40 the method waits for the
		// number animation to finish before leaving the state.
		int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;

		// Without the 3D board the spin is skipped, and the else branch at the bottom derives the
		// move count straight from the angle.
		GameObject goChild = pMaingameUI.go(cMaingameUI.eUIType.RouletteBoard3D);
		if (goChild != null) {
			// デバッグ用処理
			if (m_fTargetChangeTime == MINI_MAP_IMAGE_X) {
				// ルーレット用演出...
				if (m_RouletteCnt == 0) {
					// Each m_Deme value owns a 60-degree sector counted back from 360: 1 is 360, 2
					// is 300, and so on down to 6 at 60.
					switch (m_Deme) {
						case 1:
							m_RouletteAng = 360;
							break;
						case 2:
							m_RouletteAng = 300;
							break;
						case 3:
							m_RouletteAng = 240;
							break;
						case 4:
							m_RouletteAng = 180;
							break;
						case 5:
							m_RouletteAng = 120;
							break;
						case 6:
							m_RouletteAng = 60;
							break;
					}
				} else if (m_RouletteCnt >= 1 && m_RouletteCnt <= 2) {
					int[] rotationTable = { 0, 0 };
					m_RouletteAng += rotationTable[m_RouletteCnt - 1];
					goChild.transform.SetLocalAngleY(-1 * m_RouletteAng);
				} else if (m_RouletteCnt == 3) {
					if (m_RouletteAng != 0) {
						// Rounds down to a sector boundary; for example, 255 loses 15 and becomes
						// 240.
						m_RouletteAng -= m_RouletteAng % 60;
					}
					goChild.transform.SetLocalAngleY(-1 * m_RouletteAng);
					m_RouletteCnt = LOOP_LINE_NO;
				}

				// ルーレット用演出...
				if (m_RouletteCnt == LOOP_LINE_NO) {
					SetRouletteEffect(m_Deme, m_AddDeme);
					// ルーレット用演出...
					GameObject goRounletNum = pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num);
					if (goRounletNum != null) {
						goRounletNum.SafeSetActivate(true);
					}
					Animator anime = pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num).GetComponent<Animator>();
					anime.speed = 1.5f;

					AnimatorStateInfo stateInfo = anime.GetCurrentAnimatorStateInfo(0);
					anime.Play(stateInfo.fullPathHash, 0, 0f);
					PlayGameMainSe("scene/s_l_init", "se5", false, cSceneMaingame.ROULETTE_DEME_MAX);

					if (m_MoveCount <= 3) {
						this.SetActiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOwnLow);
						this.SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOtherLow);
					} else {
						this.SetActiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOwnHigh);
						this.SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOtherHigh);
					}
				}
			} else {
				// ルーレット用演出...
				if (m_RouletteCnt == 0) {
					// In ChallengeNum 1 or 101, the local player's first turn is fixed at 240,
					// which reads as 3. The flag stops the only1turn status from overriding it.
					bool isTutorialDeme = false;
					if (m_TutorialController && IsPlayingTutorial()) {
						if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101) {
							if (m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate) {
								m_RouletteAng = 240;
								isTutorialDeme = true;
							}
						}
					}
					if (!isTutorialDeme && cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn > 0) {
						m_RouletteAng = 360;
					}
					// A positive m_SkillDeme overrides the angles above, using the same sector
					// table.
					if (m_SkillDeme > 0) {
						switch (m_SkillDeme) {
							case 1:
								m_RouletteAng = 360;
								break;
							case 2:
								m_RouletteAng = 300;
								break;
							case 3:
								m_RouletteAng = 240;
								break;
							case 4:
								m_RouletteAng = 180;
								break;
							case 5:
								m_RouletteAng = 120;
								break;
							case 6:
								m_RouletteAng = 60;
								break;
						}
					}

					if (cSystem.CharacterMgr.IsMyOperate) {
						// テクニックスキルによる出目固定
						if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseBoost == 11) {
							m_RouletteAng = 60;
							m_SupportDeme = 6;
						}
					} else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.NPC() != null && cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.m_myIndex].Status.UseBoost == cSceneMaingame.MAP_ALL_SIZE_Y_MAX) {
						int rouletteDeme = (int)(m_RouletteAng / 120);
						if (rouletteDeme > 2) {
							rouletteDeme = 2;
						}
						m_RouletteAng = 360 - (rouletteDeme * 60);
						m_SupportDeme = rouletteDeme + 1;
					}

					// An angle within 20 degrees past a boundary snaps back (255 becomes 240).
					// Larger remainders wait for frame 3, and negative angles are wrapped by
					// adding 360.
					if (m_RouletteAng % 60 <= 20) {
						m_RouletteAng -= m_RouletteAng % 60;
					}
					if (m_RouletteAng < 0) {
						m_RouletteAng += 360;
					}
					goChild.transform.SetLocalAngleY(-m_RouletteAng);
				} else if (m_RouletteCnt >= 1 && m_RouletteCnt <= 2) {
					int[] rotationTable = { 0, 0 };
					m_RouletteAng += rotationTable[m_RouletteCnt - 1];
					goChild.transform.SetLocalAngleY(-m_RouletteAng);
				} else if (m_RouletteCnt == 3) {
					if (m_RouletteAng != 0) {
						m_RouletteAng -= m_RouletteAng % 60;
					}
					goChild.transform.SetLocalAngleY(-m_RouletteAng);
					m_RouletteCnt = LOOP_LINE_NO;
				}

				// ルーレット用演出...
				if (m_RouletteCnt == LOOP_LINE_NO) {
					// Priority order for the result: m_SupportDeme on the local turn; otherwise
					// only1turn forces 1, then change123turn, then the angle. A positive
					// m_SkillDeme beats all of these except m_SupportDeme. Both one-shot values
					// are cleared, so each applies to one spin only.
					if (cSystem.CharacterMgr.IsMyOperate && m_SupportDeme > 0) {
						m_Deme = m_SupportDeme;
					} else {

					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn > 0) {
							m_Deme = 1;
						} else {
							if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.change123turn > 0) {
								// Three 120-degree sectors: 240 gives 240/120 + 1 = 3, while 360
								// gives 4, which is capped to 3.
								m_Deme = (int)(m_RouletteAng / 120 + 1);
								if (m_Deme > 3) {
									m_Deme = 3;
								}
							} else {
								// Adding 30 centres each sector on its value. 240 gives (120 + 30)
								// % 360 = 150, and 150/60 = 2, so 3. 360 gives 30/60 = 0, so 1. 60
								// gives 330/60 = 5, so 6.
								m_Deme = (int)(((360 - m_RouletteAng + 30) % 360) / 60) + 1;
								if (m_Deme > 6) {
									m_Deme = 6;
								}
								Debug.LogWarning("m_MoveCount:" + m_Deme + " " + m_RouletteAng);
							}
						}

						if (m_SkillDeme > 0) {
							m_Deme = m_SkillDeme;
						}
					}
					m_SkillDeme = 0;
					m_SupportDeme = 0;

					m_MoveCount = m_Deme;
					// The bonus is the Roulette stat minus 6, plus any skill bonus, plus 3 for
					// item 1 or 5 for item 2. It is added to m_MoveCount only after the low/high
					// stamp choice, which looks at the bare m_Deme.
					m_AddDeme = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Roulette - 6;
					m_AddDeme += m_SkillAddDeme;
					m_SkillAddDeme = 0;

					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseItem == 1) {
						m_AddDeme += 3;
					}
					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseItem == 2) {
						m_AddDeme += 5;
					}

					SetRouletteEffect(m_Deme, m_AddDeme);

					// ルーレット用演出...
					GameObject goRounletNum = pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num);
					if (goRounletNum != null) {
						goRounletNum.SafeSetActivate(true);
					}
					Animator anime = pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num).GetComponent<Animator>();
					int player = cSystem.CharacterMgr.OperatePlayerIndex;
					if (cSystem.CharacterMgr.pMyIndex != player && cSystem.PrefMgr.GameData.PlayerInfo[player].Status.user_id == 0) {
						anime.speed = 1.5f;
					} else {
						anime.speed = 1.5f;
					}

					AnimatorStateInfo stateInfo = anime.GetCurrentAnimatorStateInfo(0);
					anime.Play(stateInfo.fullPathHash, 0, 0f);
					PlayGameMainSe("scene/s_l_init", "se5", false, cSceneMaingame.ROULETTE_DEME_MAX);

					if (m_MoveCount <= 3) {
						this.SetActiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOwnLow);
						this.SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOtherLow);
					} else {
						this.SetActiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOwnHigh);
						this.SetDeactiveNpcStamp(cSceneMaingame.eStampUsageType.RouletteOtherHigh);
					}

					// Modifiers apply in order: bonus, then the Skill_DemeTimes multiplier
					// truncated to int, then the card function. Function 2 multiplies by 1.5
					// rounding up: (m*15 + 9)/10 turns 5 into 84/10 = 8. Function 3 triples and
					// function 4 multiplies by 5.
					m_MoveCount += m_AddDeme;
					if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.Skill_DemeTimes > 0) {
						m_MoveCount = (int)(m_MoveCount * cSystem.PrefMgr.GameData.PlayerInfo[player].Status.Skill_DemeTimes);
					}
					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseCardFunction == 2) {
						m_MoveCount = (m_MoveCount * 15) + 9;
						m_MoveCount /= 10;
					} else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseCardFunction == 3) {
						m_MoveCount = m_MoveCount * 3;
					} else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseCardFunction == 4) {
						m_MoveCount = (m_MoveCount * 5);
					}

					if (m_TutorialController && IsPlayingTutorial()) {
						// チュートリアル：ルーレットの出目説明時
						if (m_TutorialController.GetActiveStateName() == "TutorialPopup1-7") {
							m_TutorialController.TransitionNext("TRANSITION", true);
						}
					}

					bool is_sync = false;
					// 歩数変化イベント
					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] > 0) {
						if (m_Deme != cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] && m_Deme != cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[1]) {
							if (this.isMultiSender) {
								is_sync = true;
								object[] syncParam = { -1, m_Deme, 0, this.m_WarpSet};
								m_PhotonView.RPC("RPC_GameSyncDiceNumber", PhotonTargets.Others, syncParam);

							}
						}
					}

					// Only the multiplayer sender broadcasts, once per spin, sending move count,
					// m_Deme, bonus and m_WarpSet.
					if (this.isMultiSender && !is_sync) {
						object[] syncParam = { m_MoveCount, m_Deme, m_AddDeme, this.m_WarpSet };
						m_PhotonView.RPC("RPC_GameSyncDiceNumber", PhotonTargets.Others, syncParam);
					}
				}
			}
			m_RouletteCnt++;
			// Frames up to 40 return false so the wheel stays on screen. Frame 41 logs the result
			// and plays the stop sound once.
			if (m_RouletteCnt > 40) {
				if (m_RouletteCnt == 41) {
					SetErrorLog("出目=" + m_Deme + ":" + m_MoveCount, false);

					PlayGameMainSe("scene/s_l_init", "se36", false, 17);
				}

				// ルーレット用演出...
				UpDateRouletteEffect();

				Animator anime = pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num).GetComponent<Animator>();
				// The state ends only after the roulette_num clip has played through (normalized
				// time 1). Then both roulette views and the number effect are hidden.
				if (anime.GetCurrentAnimatorStateInfo(0).IsName("roulette_num")) {
					if (anime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
						pMaingameUI.go(cMaingameUI.eUIType.Roulette).SafeSetActivate(false);
						pMaingameUI.go(cMaingameUI.eUIType.Roulette3D).SafeSetActivate(false);
						pMaingameUI.go(cMaingameUI.eUIType.ef_roulette_num).SafeSetActivate(false);

						// 歩数変化イベント
						if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] > 0) {
							if (m_Deme != cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] && m_Deme != cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[1]) {
								TransitionFSM("SWITCH_1");
								return true;
							} else {
								// A matching m_Deme uses up the event: both Effectiveness entries
								// are zeroed and the move proceeds normally.
								cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] = 0;
								cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[1] = 0;
							}
						} else {
							int rnd = UnityEngine.Random.Range(0, 3);
							if (cSystem.CharacterMgr.IsMyOperate && rnd == 0) {
								this.PlayVoiceSe(eVoiceType.Voice_1487);
							}
						}

						pMaingameUI.UpdateTurnDisp(m_MoveCount);
						// Every completed spin adds 60 to m_TimeLimitFixed before the move starts.
						m_TimeLimitFixed += 60f;
						TransitionFSM("TRANSITION");
						return true;
					}
				}
			} else {
				return false;
			}
		} else {
			pMaingameUI.go(cMaingameUI.eUIType.Roulette).SafeSetActivate(false);
			pMaingameUI.go(cMaingameUI.eUIType.Roulette3D).SafeSetActivate(false);

			TransitionFSM("TRANSITION");

			// In this fallback the value is the angle/60 + 1, capped at 6.
			m_MoveCount = (int)(m_RouletteAng / 60 + 1);
			if (m_MoveCount > 6) {
				m_MoveCount = 6;
			}
			pMaingameUI.UpdateTurnDisp(m_MoveCount);

			return true;
		}
		return false;
	}

	#endregion 列車アニメーションとルーレットの制御

	/// <summary>
	/// Ages the operating player's per-turn statuses by one turn. only1turn and change123turn drop
	/// by one toward zero, and any card function is cleared, so the next spin reads them fresh.
	/// </summary>
	public void DecrementEventEffect() {
		int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;

		if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn > 0) {
			cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn--;
		}

		if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.change123turn > 0) {
			cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.change123turn--;
		}

		if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseCardFunction > 0) {
			cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseCardFunction = 0;
		}
	}
	/// <summary>
	/// Only counts from 1 to 4 tick down. A 0 stays 0, and values of 5 or more stay as they are: 3
	/// becomes 2, but 5 stays 5. The first loop always covers five slots.
	/// </summary>
	public void DecrementEventEffect_CardBlock() {
        int num = cSystem.CharacterMgr.OperatePlayerIndex ;
        cPreferenceManager.cGameDataInfo.cPlayerInfo playerInfo = cSystem.PrefMgr.GameData.PlayerInfo[num];
		for (int i = 0; i < 5; i++) {
            if (0 < playerInfo.Status.unusableDeckCard[i] && playerInfo.Status.unusableDeckCard[i] < 5) {
                playerInfo.Status.unusableDeckCard[i]--;
			}
		}
        for (int i = 0; i < playerInfo.Status.NotUseCard.Length; i++) {
            if (0 < playerInfo.Status.NotUseCard[i] && playerInfo.Status.NotUseCard[i] < 5) {
                playerInfo.Status.NotUseCard[i]--;
			}
		}
	}

	#region 移動先制御

	/// <summary>
	/// キャラの行動制御 1ターン内に実行される
	/// </summary>
	private bool Action_OperateActor() {
		// Turns not operated locally, or with m_RelyFlag set, come here. A local player's own turn
		// only reacts to the time limit in the last branch.
		if (cSystem.CharacterMgr.IsMyOperate == false || m_RelyFlag) {
			if (cSystem.CharacterMgr.WaitView() == true) {
				SetErrorLog("COM操作待ち", false);
				Debug.LogWarning("COM操作待ち");
				return false;
			}

			// Offline play, the sending client or a lost connection lets the computer logic drive
			// the move. Otherwise this client only replays the inputs the sender queued.
			if (cSystem.MultiPlayMgr.IsMultiMode == false || this.isMultiSender || m_OutOfConnection) {
				if (m_SyncWait) {
					Debug.Log("MultiMoveStop");
					TransitionFSM("SWITCH_6");
					return true;
				}

				Debug.Log("COM操作　Action_OperateActor");
				if (COM_OperateActor() == true) {
					Debug.Log("COM操作　true");
					return true;
				}

				Debug.Log("COM操作　false");
			} else {
				// Replay waits until the operating player's train model has changed. A pending
				// phase-end parameter ends both this FSM and the player's.
				if (cSystem.CharacterMgr.OperatePlayer().IsChangedTrainModel == false) {
					return false;
				}
				if (this.m_phaseEndSyncParam != null && _PlayMakerFSM.Fsm.ActiveStateName == "OperateActor") {
					TransitionFSM("TURN_END");
					cSystem.CharacterMgr.OperatePlayer().TransitionFSM("TURN_END");
					return true;
				}
				if (m_SyncWait) {
					return false;
				}

				// m_MultiArrowQueue is keyed by a running index; each entry's x is the input code
				// and its y is the station the sender stood at.
				if (_PlayMakerFSM.Fsm.ActiveStateName.Equals("OperateActor") && this.m_MultiArrowQueue.ContainsKey(this.m_MultiArrowQueueCount)) {

					if (cSystem.CharacterMgr.WaitBranch() == false) {
						// Outside a branch, a station mismatch freezes the replay by setting
						// m_SyncWait and shows the disconnection popup.
						if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.NowStation != (int)this.m_MultiArrowQueue[this.m_MultiArrowQueueCount].y) {
							this.m_SyncWait = true;
							var go = pMaingameUI.go(cMaingameUI.eUIType.PopupDisconnected3);
							go.SafeSetActivate(true);
							return false;
						}
					}

					bool flag = false;
					// Codes 0 to 3 set course 1 to 4 (unless at a branch) and fire SWITCH_1 to
					// SWITCH_4. Code 4 stops. Codes 5 to 8 use a train card with direction code −
					// 5 and the oldest queued train ID. Code 9 gets off the train.
					switch ((int)this.m_MultiArrowQueue[this.m_MultiArrowQueueCount].x) {
						case 0:
							flag = true;
							Debug.Log("MultiMoveUp : " + this.m_MoveOkFlag[0]);
							if (cSystem.CharacterMgr.OperatePlayer().IsBranchflag == false) {
								cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 1;
							}
							TransitionFSM("SWITCH_1");

							break;
						case 1:
							flag = true;
							Debug.Log("MultiMoveDown : " + this.m_MoveOkFlag[1]);
							if (cSystem.CharacterMgr.OperatePlayer().IsBranchflag == false) {
								cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 2;
							}
							TransitionFSM("SWITCH_2");
							break;
						case 2:
							flag = true;
							Debug.Log("MultiMoveLeft : " + this.m_MoveOkFlag[2]);
							if (cSystem.CharacterMgr.OperatePlayer().IsBranchflag == false) {
								cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 3;
							}
							TransitionFSM("SWITCH_3");
							break;
						case 3:
							flag = true;
							Debug.Log("MultiMoveRight : " + this.m_MoveOkFlag[3]);
							if (cSystem.CharacterMgr.OperatePlayer().IsBranchflag == false) {
								cSystem.CharacterMgr.OperatePlayer().pTapMoveCourse = 4;
							}
							TransitionFSM("SWITCH_4");
							break;
						case 4:
							flag = true;
							Debug.Log("MultiMoveStop");
							TransitionFSM("SWITCH_6");
							break;
						case 5:
						case 6:
						case 7:
						case 8:
							if (this.m_MultiTrainQueue.Count > 0) {
								Debug.Log("MultiMoveUseTrain : Arrow=" + ((int)this.m_MultiArrowQueue[this.m_MultiArrowQueueCount].x - 5) + " TrainID=" + this.m_MultiTrainQueue[0]);
								UseTrainCardIcon((int)this.m_MultiArrowQueue[this.m_MultiArrowQueueCount].x - 5, this.m_MultiTrainQueue[0]);
								this.m_MultiTrainQueue.RemoveAt(0);
							}
							break;
						case 9:
							SetErrorLog("列車から降りる", false);
							Debug.Log("MultiMoveAlight");
							int nextLine = GetNextLine(cSystem.CharacterMgr.OperatePlayer().pMapPos);
							CheckAlighting(cSystem.CharacterMgr.OperatePlayerIndex, nextLine);
							OnClickAlightingButton();
							break;
					}
					// The index advances for every code, but only codes 0 to 4 return true; train
					// and alight codes keep the handler polling.
					m_MultiArrowQueueCount++;
					return flag;


				}

			}
			return false;

		} else {
			// When the turn's time limit hits, a waiting branch takes its default route; otherwise
			// the move stops.
			if (this.m_IsTimeLimitTurn && _PlayMakerFSM.Fsm.ActiveStateName == "OperateActor") {
				if (cSystem.CharacterMgr.WaitBranch()) {
					this.OnMoveBranchDefault();
				} else {
					TransitionFSM("SWITCH_6");
				}

				return true;
			}
			return false;
		}
	}

	#endregion 移動先制御

	#region 移動行動の制御

	/// ルーレットの結果が出た時の制御
	private bool Action_PlayerStateView() {
		// Shows the status image and, once more than 1.5 seconds of frame time have accumulated,
		// picks the next state.
		int player = cSystem.CharacterMgr.OperatePlayerIndex;
		this.m_MaingameCount += Time.deltaTime;

		GameObject goChild = pMaingameUI.go(cMaingameUI.eUIType.PlayerStateImage);
		if (goChild != null) {
			if (this.m_MaingameCount > 1.5f) {
				// A resting player spends one PlayerRest, counts it in RestCount and goes to
				// SWITCH_1. Any active step-change, one-turn, 1–3, power recovery or NoPower
				// status goes to SWITCH_2. With none of these, the handler still returns true
				// without a transition.
				if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.PlayerRest > 0) {				
					if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.PlayerRest > 0) {
						cSystem.PrefMgr.GameData.PlayerInfo[player].Status.PlayerRest--;
						cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.RestCount++;
					}
					TransitionFSM("SWITCH_1");
				} else {
					if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.Effectiveness[0] > 0) {
						TransitionFSM("SWITCH_2");
					} else {
						if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.only1turn > 0) {
							TransitionFSM("SWITCH_2");
						} else {
							if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.change123turn > 0) {
								TransitionFSM("SWITCH_2");
							} else {
								if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.PowerRecoveryTimes > 0) {
									TransitionFSM("SWITCH_2");
								} else {
									if (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.NoPower > 0) {
										TransitionFSM("SWITCH_2");
									}
								}
							}
						}
					}
				}
				// Resetting the timer makes the next entry start its fade from zero.
				this.m_MaingameCount = 0;
				if (goChild != null) {
					goChild.SafeSetActivate(false);
				}
				GameObject nextItem = pMaingameUI.go(cMaingameUI.eUIType.PlayerStateTurn);
				if (nextItem != null) {
					nextItem.SafeSetActivate(false);
				}

				return true;
			} else {
				if (this.m_MaingameCount > 1.5f) {
					RawImage image = goChild.GetComponent<RawImage>();
    				image.color = new Color32(255, 255, 255, (byte)(255f - ((this.m_MaingameCount - 1.5f) * 100f * 7.64f)));
				} else {
					// Fade-in over the first third of a second: alpha = t × 764, so at 0.25 s it
					// is 191.
					if (this.m_MaingameCount < 0.33333334f) {
						RawImage image = goChild.GetComponent<RawImage>();
						image.color = new Color32(255, 255, 255, (byte)(this.m_MaingameCount * 100f * 7.64f));
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 次の移動先を決定
	/// </summary>
	private bool Action_WaitView() {
		// Runs after each single-station step. A branch stops the walk for a choice through
		// SWITCH_1. Otherwise each step either uses up one count or is refunded as a step back.
		if (cSystem.CharacterMgr.WaitBranch()) {
			// Sound slot 34 is stopped and marked -1 on each exit, except when EventPACMAN is set
			// with a non-negative change player, or when the operating index is not below
			// m_PlayerCount.
			if (!this.EventPACMAN || this.m_PACMANChangePlayer < 0) {
				if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
					cSystem.AudioMgr.Stop(this.m_SoundResult[34]);
					this.m_SoundResult[34] = -1;
				}
			}
			SetEventEffect_Train(cSystem.CharacterMgr.OperatePlayer(), false);

			TransitionFSM("SWITCH_1");
			SetErrorLog("分岐で止まった", false);
			return true;
		} else {
			if (cSystem.CharacterMgr.WaitView()) {
				if (cSystem.MultiPlayMgr.IsMultiMode && this.m_SyncWaitFlg) {
					return false;
				}

				int nextLine = GetNextLine(cSystem.CharacterMgr.OperatePlayer().pMapPos);

				Debug.LogWarning("現在値。 ID:" + nextLine + " x " + cSystem.CharacterMgr.OperatePlayer().pMapPos.x + " y " + cSystem.CharacterMgr.OperatePlayer().pMapPos.y);

				cServerConnectManager.cStationData stationInfo = null;
				
				// Only line IDs above 100 are looked up as stations. Smaller IDs leave stationInfo
				// null, which skips the destination check.
				if (nextLine > 100) {
					stationInfo = cSystem.DatabaseMgr.GetStationInfo(nextLine);
				}

				// 目的地で止める
				if (stationInfo != null) {
					int[] num = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
					for (int i = 0; i < num.Length; i++) {
						// Reaching a current destination this player has not yet stopped at ends
						// the move there: m_MoveCount is zeroed and the player gets off any train.
						if (num[i] == stationInfo.id && !cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.StopDestination[i]) {
							m_MoveCount = 0;
							this.m_EventOmakeMove = false;
							SetEventOmakeEffect(m_MapMoveCount);
							if (!this.EventPACMAN || this.m_PACMANChangePlayer < 0) {
								if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
									cSystem.AudioMgr.Stop(this.m_SoundResult[34]);
									this.m_SoundResult[34] = -1;
								}
							}
							SetEventEffect_Train(cSystem.CharacterMgr.OperatePlayer(), false);
							TransitionFSM("SWITCH_2");
							if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard != null) {
								SetAlighting(cSystem.CharacterMgr.OperatePlayerIndex, false, true);
							}
							SetErrorLog("目的地で自動停止", false);
							return true;
						}
					}
				}

				Debug.LogWarning("移動距離1:" + cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage);

				bool flag = false;
				if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard == null && cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.user_id != 0) {
					if (cSystem.CharacterMgr.IsMyOperate == false || m_RelyFlag == false) {
						// The step is undone when the player is on foot, has a nonzero user_id, is
						// not the local player with m_RelyFlag set, and walks back to the station
						// two entries back in the history. Mileage is restored, the step is
						// refunded and the history shrinks. For example, with history [A, B] and
						// count 2, a next line of A restores A's mileage, sets the count to 1 and
						// adds one to m_MoveCount.
						if (m_BackStationCount > 1 && m_BackStation[m_BackStationCount - 2] == nextLine) {
							cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage = m_BackMileage[m_BackStationCount - 2];
							m_MoveCount++;
							m_BackStationCount--;
							cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.MoveCount--;
							flag = true;
						}
					}
				}

				Debug.LogWarning("移動距離2:" + cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage);

				if (flag == false) {
					if (cSystem.CharacterMgr.OperatePlayer().pUseTrainCard == null) {
						// A forward step on foot pushes the station and mileage. The counter stops
						// at 119, so from then on the last slot is overwritten.
						m_BackStation[m_BackStationCount] = nextLine;
						m_BackMileage[m_BackStationCount] = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage;
						if (m_BackStationCount < 119) {
							m_BackStationCount++;
						}
					}
					m_MoveCount--;
					cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.MoveCount++;
				}


				this.SetUseCardMoveStep(stationInfo, cSystem.CharacterMgr.OperatePlayerIndex);
				Debug.Log("カード使用場所=" + cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseCardMoveStep);

				cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation = nextLine;
				// With steps left the walk continues through SWITCH_1; at zero or below it ends
				// through SWITCH_2.
				if (m_MoveCount > 0) {
					pMaingameUI.UpdateTurnDisp(m_MoveCount);

					if (this.m_EventOmakeMove) {
						SetEventOmakeEffect(m_MoveCount);
					}
					if (!this.EventPACMAN || this.m_PACMANChangePlayer < 0) {
						if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
							cSystem.AudioMgr.Stop(this.m_SoundResult[34]);
							this.m_SoundResult[34] = -1;
						}
					}
					SetEventEffect_Train(cSystem.CharacterMgr.OperatePlayer(), false);
					TransitionFSM("SWITCH_1");
					SetErrorLog("まだ移動できる" + m_MoveCount, false);

					return true;
				} else {
					this.m_EventOmakeMove = false;
					SetEventOmakeEffect(m_MoveCount);
					if (!this.EventPACMAN || this.m_PACMANChangePlayer < 0) {
						if (cSystem.CharacterMgr.OperatePlayerIndex < this.m_PlayerCount) {
							cSystem.AudioMgr.Stop(this.m_SoundResult[34]);
							this.m_SoundResult[34] = -1;
						}
					}
					TransitionFSM("SWITCH_2");
					SetErrorLog("移動終了", false);
					return true;
				}
			}
		}
		return false;
	}

	#endregion 移動行動の制御
}
