/*
 * Runs the main game scene's timed presentation states and builds or removes effect objects for
 * players and the board. Most Action_ methods are polled each frame: they add Time.deltaTime to a
 * counter, start an effect once a threshold passes, and return true after calling TransitionFSM
 * when the effect has finished. Station events and skills share m_EventCount and
 * m_IsEffectSoundEmit. In networked play, only the Photon master sends the event parameters to
 * others by RPC, and only when the operating player is a computer. The game clear state uses
 * m_MaingameCount as a timeline measured in thirtieths of a second, and the Set methods attach or
 * reuse effects on player models or at board coordinates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class cSceneMaingame : cScene
{
	//============================================================
	// 駅の効果を見ている状態の更新処理
	//============================================================
	private bool Action_WatchEvent()
	{
		// While m_MultiEventWaiting is 1, a non-gambling event only handles the network handoff
		// and returns false, so the effect timeline below does not run; gambling events skip this
		// block even when the flag is 1.
		if (m_EventType != (int)eEventType.Gambling && m_MultiEventWaiting == 1)
		{
			// Proceeds when playing offline, or when this client is the Photon master and the
			// operating player is computer-controlled; every other client keeps returning false
			// here each frame.
			if ((PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com) || !m_IsUsePhoton) // RPC受け取り完了を確認する
			{
				// 通信プレイの場合RPC投げる
				if (m_IsUsePhoton)
				{
					// Photon passes these values by position, so this order is what
					// RPC_GameSyncEvent receives on the other clients.
					object[] param = new object[] { -1, m_EventRand, m_EventTargetStation, m_EventTargetCard, m_EventRandNum, m_EventTargetScore, m_EventTargetClose };
					m_PhotonView.RPC("RPC_GameSyncEvent", PhotonTargets.Others, param);
				}
				TransitionFSM("SWITCH_2");
				m_Action = null;

				// Setting 2 makes later calls skip this block and fall through to the timed effect
				// code.
				m_MultiEventWaiting = 2;
			}
			return false;
		}

		// The completion check below needs more than 2.0 s, while the effect start further down
		// fires from 110/60 ≈ 1.83 s. Effects therefore begin a few frames before completion can
		// be detected.
		m_EventCount += Time.deltaTime;
		if (m_EventCount > 2.0f)
		{
			bool isNext = false;
			
			// For Gambling the wait ends once the score-up effect has been loaded and released,
			// meaning m_EffectCountUp is null and the load flag is cleared again.
			if (m_EventType == (int)eEventType.Gambling)
			{
				// スコアアップ演出待ち
				if (m_EffectCountUp == null && m_LoadEffectCountUp == false)
				{
					// チュートリアル解説ポップアップを出す
					if (m_TutorialController && IsPlayingTutorial())
					{
						// Both tutorial popups for this event hand over to the same next tutorial
						// step, and only when this client is the one operating.
						if (m_TutorialController.GetActiveStateName().Equals("TutorialPopup1-15start") // 命運の分かれ道イベント（スコア増加）
						|| m_TutorialController.GetActiveStateName().Equals("TutorialPopup1-22start")) // 命運の分かれ道イベント（スコア減少）
						{
							if (cSystem.CharacterMgr.IsMyOperate)
							{
								m_TutorialController.TransitionNext("SWITCH_3", true); // "列車効果の選択"にもっていく
							}
						}
					}

					// スコアアップ演出が終了
					isNext = true;
				}
			}
			else
			{
				// 駅イベント演出待ち
				if (CheckEventGood(m_StationEventID) == true)
				{
					// 駅効果アニメーションが終わったらtrue
					GameObject ani_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_event_good);
					Animator animator = ani_obj.GetComponent<Animator>();
					// The state name check keeps normalizedTime from being read while another
					// state plays. A value of at least 1.0 means one full play of the clip has
					// finished, and this holds even for a looping clip.
					if (animator.GetCurrentAnimatorStateInfo(0).IsName("event_good_01")) // 擬似ループ
					{
						if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
						{
							// 演出終了
							isNext = true;
						}
					}
				}
				else
				{
					// 駅効果アニメーションが終わったらtrue
					GameObject ani_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_event_bad);
					Animator animator = ani_obj.GetComponent<Animator>();
					if (animator.GetCurrentAnimatorStateInfo(0).IsName("event_bad_01")) // 擬似ループ
					{
						if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
						{
							// 演出終了
							isNext = true;
                        }
					}
				}
			}

			// Finishing moves the FSM on before the effects are hidden, and returns true in the
			// same frame.
			if (isNext)
			{
				if (m_EventType == (int)eEventType.Gambling)
				{
					// Gambling moves the FSM on directly and shows no result popup.
					TransitionFSM("SWITCH_2"); // "アニメーション再生待ち"にもっていく
					m_Action = null;
				}
				else
				{
					// ポップアップ表示
					GameObject ui_popup = pMaingameUI.go(cMaingameUI.eUIType.Popup);
					// The popup uses the same CheckEventGood result that chose the animation, so
					// the good or bad popup matches the effect that just played; OnInitPopupEvent
					// fills it when it opens.
					if (CheckEventGood(m_StationEventID) == true)
					{
						ui_popup.Child("PopupEventGood")
							.GetComponent<cSelnoriaPopup>()
							.Open(OnInitPopupEvent, null, null, null);

					}
					else
					{
						ui_popup.Child("PopupEventBad")
							.GetComponent<cSelnoriaPopup>()
							.Open(OnInitPopupEvent, null, null, null);
					}
					TransitionFSM("TRANSITION");
					m_Action = null;
				}

				// 演出非表示
				if (m_EventType == (int)eEventType.Gambling)
				{
					GameObject ef = pMaingameUI.go(cMaingameUI.eUIType.ef_station_03);
					if (ef != null)
					{
						ef.SafeSetActivate(false);
					}
				}
				else
				{
					// Both the good and the bad effect are hidden whichever one was shown, so the
					// next event starts with neither active.
					GameObject ef = pMaingameUI.go(cMaingameUI.eUIType.ef_event_good);
					if (ef != null)
					{
						ef.SafeSetActivate(false);
					}

					ef = pMaingameUI.go(cMaingameUI.eUIType.ef_event_bad);
					if (ef != null)
					{
						ef.SafeSetActivate(false);
					}
				}
				return true;
			}
		}
		//  駅効果とスコアアップ演出を表示
		if (m_EventCount >= 110.0f / 60.0f)
		{
			// From 110/60 s onward this block runs every frame until completion, so each step in
			// it is guarded against repeating.
			if (m_EventType == (int)eEventType.Gambling)
			{
				// スコアアップ演出ロード
				cDatabaseManager.cAssetBundleDataInfo asset_bundle_info = cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_m_init");
				// The request is sent only while nothing is loading or loaded, so later frames
				// send no second request. If the bundle info is missing, no load starts, both
				// values stay clear, and the completion check above passes as soon as 2 s have
				// elapsed.
				if (asset_bundle_info != null && m_LoadEffectCountUp == false && m_EffectCountUp == null)
				{
					m_LoadEffectCountUp = true;

					cAssetBundleManager.tagRequestConfig req_config = new cAssetBundleManager.tagRequestConfig();
					req_config.CRC = asset_bundle_info.CRC;
					req_config.Hash = asset_bundle_info.Hash;
					req_config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;

					cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, "scene/s_m_init", "game_effect_scoreup", req_config);
				}
			}
			else
			{
				if (CheckEventGood(m_StationEventID) == true)
				{
					// 駅効果
					GameObject ef = pMaingameUI.go(cMaingameUI.eUIType.ef_event_good);
					// Activation happens once; later frames only refresh the speed and the sound
					// flag.
					if (ef != null && ef.GetActive() == false)
					{
						ef.SafeSetActivate(true);
					}

					Animator Animator = pMaingameUI.go(cMaingameUI.eUIType.ef_event_good).GetComponent<Animator>();
					// The speed is reapplied every frame, so a change to m_Anim_speed takes effect
					// while the effect is playing.
					Animator.speed = m_Anim_speed;

					// 高度なフラグ管理しないとだめだから怠い 15.04/27(月)
					if (!m_IsEffectSoundEmit)
					{
						PlayGameMainSe("scene/s_l_init", "se_event", false, (int)eSEType.SE_EventGood);
					}
					// The flag limits the sound to one play across frames. Nothing in these
					// methods clears it, and it is shared with Action_WatchSkill, so it must be
					// reset elsewhere for the next effect to make a sound.
					m_IsEffectSoundEmit = true;

				}
				else
				{
					// 駅効果(場合)
					GameObject ef = pMaingameUI.go(cMaingameUI.eUIType.ef_event_bad);
					if (ef != null && ef.GetActive() == false)
					{
						ef.SafeSetActivate(true);
					}

					Animator Animator = pMaingameUI.go(cMaingameUI.eUIType.ef_event_bad).GetComponent<Animator>();

					int cur_index = cSystem.CharacterMgr.OperatePlayerIndex;
					Animator.speed = m_Anim_speed;

					// 高度なフラグ管理しないとだめだから怠い 15.04/27(月)
					if (!m_IsEffectSoundEmit)
					{
						PlayGameMainSe("scene/s_l_init", "se_event", false, (int)eSEType.SE_EventBad);
					}
					m_IsEffectSoundEmit = true;
				}
			}
		}
		return false;
	}
	// スキル・人生の分かれ道の効果を見ている状態の更新処理
	private bool Action_WatchSkill()
	{
		// This is the same network handoff as in Action_WatchEvent, driven by m_MultiSkillWaiting
		// and sent as RPC_GameSyncSkill.
		if (m_MultiSkillWaiting == 1)
		{
			// If a phase-end sync is pending, the scene and the operating player both go to
			// TURN_END at once, and the skill effect never plays.
			if (m_phaseEndSyncParam != null)
			{
				// フェーズ終了中
				TransitionFSM("TURN_END");
				cSystem.CharacterMgr.OperatePlayer().TransitionFSM("TURN_END");
				return true;
			}
			if ((PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com) || !m_IsUsePhoton) // RPC受け取り完了を確認する
			{
				// 通信プレイの場合RPC投げる
				if (m_IsUsePhoton)
				{
					object[] param = new object[] { -1, m_EventRand, m_EventTargetStation, m_EventTargetCard, m_EventRandNum, m_EventTargetScore, m_EventTargetClose};
					m_PhotonView.RPC("RPC_GameSyncSkill", PhotonTargets.Others, param);
				}
				TransitionFSM("SWITCH_2");
				m_Action = null;

				m_MultiSkillWaiting = 2;
			}
			return false;
		}

		m_EventCount += Time.deltaTime;
		// The skill timeline is shorter: the effect starts at 5/60 ≈ 0.083 s, and completion is
		// checked only after 0.25 s.
		if (m_EventCount > 0.25f)
		{
			bool isNext = false;

			// アニメーション待ち
			GameObject ani_obj = pMaingameUI.go(cMaingameUI.eUIType.ef_card_skill);
			Animator animator = ani_obj.GetComponent<Animator>();
			// Until the animator has entered the cardskill state, isNext stays false and the
			// method keeps waiting.
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("cardskill")) // アニメーション状態の確認
			{
				if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					// 演出終了
					isNext = true;
				}
			}

			if (isNext)
			{
				// ポップアップ
				GameObject ui_popup = pMaingameUI.go(cMaingameUI.eUIType.Popup);
				ui_popup.Child("PopupSkill")
					.GetComponent<cSelnoriaPopup>()
					.Open(OnInitPopupSkill, null, null, null);

				TransitionFSM("TRANSITION");
				m_Action = null;

				// UI
				GameObject ui_effect = pMaingameUI.go(cMaingameUI.eUIType.ef_card_skill);
				if (ui_effect != null)
				{
					ui_effect.SafeSetActivate(false);
				}

				return true;
			}
		}
		//  効果やアニメーションの開始
		if (m_EventCount >= 5.0f / 60.0f)
		{
			GameObject ef = pMaingameUI.go(cMaingameUI.eUIType.ef_card_skill);
			if (ef != null && ef.GetActive() == false)
			{
				ef.SafeSetActivate(true);
			}

			Animator Animator = pMaingameUI.go(cMaingameUI.eUIType.ef_card_skill).GetComponent<Animator>();
			Animator.speed = m_Anim_speed;

			// 高度なフラグ管理しないとだめだから怠い 15.04/27(月)
			if (!m_IsEffectSoundEmit)
			{
				PlayGameMainSe("scene/s_l_init", "se_event", false, (int)eSEType.SE_EventGood);
			}
			m_IsEffectSoundEmit = true;
		}

		return false;
	}

	// ゲームクリアした時の文字演出
	private bool Action_GameClear()
	{
		// Each frame this is looked up again and may be null; every use below checks for null
		// first.
		GameObject game_end = pMaingameUI.go(cMaingameUI.eUIType.ef_gameend);

		// 一番最初の演出開始
		if (m_MaingameCount == 0.0f)
		{
			// The start branch runs only while the counter is exactly 0.0. Returning early leaves
			// it at 0.0, so the start is retried every frame until the tutorial reaches
			// EndResponsWait.
			if (m_TutorialController && IsPlayingTutorial())
			{
				if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 // 練習チャレンジ　チュートリアル部分のみ
				|| cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101)
				{
					// "勝負の結果が出ました！　…を見ましょう。"のポップアップ表示の演出が終わるまで待機
					if (m_TutorialController.GetActiveStateName() != "EndResponsWait") 
					{
						return false;
					}
				}
			}

			if (game_end != null)
			{
				game_end.SafeSetActivate(true);

				PlayGameMainSe("scene/s_l_init", "jing13", false, (int)eSEType.SE_GameEnd);

				// 結果ランクボイス
				int _num = UnityEngine.Random.Range(0, 2); // 条件合っても確率で使うセリフを変更
				// Range with int arguments excludes the maximum, so _num is 0 or 1 with equal
				// chance.
				if (_num == 0) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1502); } else { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1503); }
			}

			// ランキング順位
			SetRanking();

			// ランキングアイコン
			SetRankingIcon();
		}

		// 時間計測
		m_MaingameCount += Time.deltaTime;

		bool isAni = false;
		// isAni becomes true once gameend_01 has played through. This lets the result branch below
		// run outside its 75–85/30 s window, but only while the banner is still active.
		if (game_end != null && game_end.activeSelf == true)
		{
			// アニメーション待ち
			Animator animator = game_end.GetComponent<Animator>();
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("gameend_01")) // 擬似ループ
			{
				if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					// 演出終了
					isAni = true;
				}
			}
		}

		// ゲームクリア演出終了
		if (m_MaingameCount > 160.0f / 30.0f)
		{
			// After 160/30 ≈ 5.33 s the state ends. Each player gets a stamp for their rank, and
			// the counter returns to 0 for the next state that uses it.
			TransitionFSM("TRANSITION");
			for (int i = 0; i < m_PlayerCount; i++)
			{
				// Result stamps are chosen by offsetting from GameOverFirst by rank, so rank 0 to
				// 3 must map to consecutive enum values.
				SetNpcStamp(i, (eStampUsageType)eStampUsageType.GameOverFirst + m_PlayerRank[i]);
			}
			m_MaingameCount = 0.0f;
			return true;
		}

		// ゲームランキングとゲームクリアを非表示
		if (m_MaingameCount < 160.0f / 30.0f &&
			m_MaingameCount > 140.0f / 30.0f)
		{
			// Between 140/30 ≈ 4.67 s and 160/30 ≈ 5.33 s, the ranking popup is filled and shown
			// once and then slides each frame.
			GameObject game_ranking = pMaingameUI.go(cMaingameUI.eUIType.PopupRanking);
			if (game_ranking != null)
			{
				if (game_ranking.GetActive() == false)
				{
					// 外側でパラメータセットして表示する
					SetRankingPopup();

					game_ranking.SafeSetActivate(true);
				}

				// At 60 fps the step is -0.33333 × (1/60) / 60 ≈ -0.0000926 per frame. Once the
				// world x drops below 0, the local x is pinned to 0.
				game_ranking.transform.AddLocalPositionX(-0.33333333f * Time.deltaTime / 60.0f);
				if (game_ranking.transform.position.x < 0.0f)
				{
					game_ranking.transform.SetLocalPositionX(0.0f);
				}
			}

			// 下手な分岐やってるから順番に気をつけてくだされ　手番の逆になっていたり
			cMaingameUI.eUIType[] game_number = new cMaingameUI.eUIType[]
			{
				cMaingameUI.eUIType.ef_victory,
				cMaingameUI.eUIType.ef_ranking2,
				cMaingameUI.eUIType.ef_ranking3,
				cMaingameUI.eUIType.ef_ranking4,
			};

			// These are the looping state names for each rank's animator, indexed by rank like
			// game_number, so both arrays need one entry per rank, in rank order 0 to 3.
			string[] game_numon_base = new string[]
			{
				"victory_loop",
				"ranking_text_01",
				"ranking_text_01",
				"ranking_text_01",
			};

			// The local player's rank (0–3) picks the number object; rank 0 uses ef_victory.
			GameObject game_number_obj = pMaingameUI.go(game_number[m_PlayerRank[cSystem.CharacterMgr.pMyIndex]]);
			if (game_number_obj != null && game_number_obj.activeSelf == true)
			{
				Animator animator = game_number_obj.GetComponent<Animator>();

				int cur_index = cSystem.CharacterMgr.OperatePlayerIndex;

				if (animator != null)
				{
					animator.speed = m_Anim_speed;
					if (animator.GetCurrentAnimatorStateInfo(0).IsName(game_numon_base[m_PlayerRank[cSystem.CharacterMgr.pMyIndex]])) // 擬似ループなので
					{
						if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
						{

							game_number_obj.SafeSetActivate(false);
						}
					}
				}
				else
				{
					// Without an Animator, the number object is hidden immediately instead of
					// waiting for its loop to finish.
					game_number_obj.SafeSetActivate(false);
				}
			}
		}
		else if (
			(m_MaingameCount < 85.0f * 1.0f / 30.0f && m_MaingameCount > 75.0f * 1.0f / 30.0f) || isAni)
		{
			// リザルト画面に移行
			if (game_end != null)
			{
				//  鉄旅レベル条件
				if (cSystem.CharacterMgr.PlayerCount == 1)
				{
					// With one player there is no ranking to show, so the state goes straight to
					// SWITCH_1 and resets the counter.
					TransitionFSM("SWITCH_1");
					m_MaingameCount = 0.0f;
					return true;
				}

				if (m_TutorialController && IsPlayingTutorial())
				{
					if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 2	// 初練習チャレンジ
					|| cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 102)
					{
						// Setting the counter to 75/30 = 2.5 s makes the next frame's count 2.5 +
						// dt, which falls inside the 75–85/30 window again. This holds the
						// timeline here until the tutorial reaches TutorialPopup2-20.
						m_MaingameCount = 75.0f / 30.0f; // アニメーション省略

						if(m_TutorialController.GetActiveStateName() == "TutorialPopup2-20") // "こちらから結果を確認しましょう"表示演出が終了したら…
						{
							m_TutorialController.TransitionNext("SWITCH_1", true); // "チュートリアル終了...の状態"に飛ばす(リザルト画面へ)
						}
						return false; // 常に判定はしなくて良くなったのでここより下の処理はスキップする
					}
				}

				cServerConnectManager.cChallengeMissionData InfoData =
							cSystem.DatabaseMgr.GetChallengeInfo(
									cSystem.PrefMgr.GameData.QuestInfo.ChallengeLevel,
									cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum);

				// The challenge condition is checked only outside multi and multi-solo modes;
				// missing data or fewer than two condition values fall through to the rank reveal.
				if (InfoData != null
				&& !cSystem.MultiPlayMgr.IsMultiMode
				&& !cSystem.MultiPlayMgr.IsMultiSolo)
				{
					int[] Conditions = InfoData.Clear_condition_value();
					if (Conditions != null)
					{
						if (Conditions.Length > 1)
						{
							// When npc_user_num is at most Conditions[1], the state leaves the
							// same way as single player, through SWITCH_1, and skips the rank
							// reveal.
							if (InfoData.npc_user_num <= Conditions[1])
							{
								TransitionFSM("SWITCH_1");
								m_MaingameCount = 0.0f;
								return true;
							}
						}
					}
				}


				// Hiding game_end makes the reveal happen once: later frames in the window fail
				// this check, and isAni can no longer be true.
				if (game_end.GetActive() == true)
				{
					game_end.SafeSetActivate(false);

					cMaingameUI.eUIType[] game_number = new cMaingameUI.eUIType[]
					{
						cMaingameUI.eUIType.ef_victory,
						cMaingameUI.eUIType.ef_ranking2,
						cMaingameUI.eUIType.ef_ranking3,
						cMaingameUI.eUIType.ef_ranking4,
					};

					GameObject game_number_obj = pMaingameUI.go(game_number[m_PlayerRank[cSystem.CharacterMgr.pMyIndex]]);
					if (game_number_obj != null)
					{
						game_number_obj.SafeSetActivate(true);
					}

					// For rank 0, three victory sounds are queued by method name at 0.1, 0.5 and
					// 0.9 s, so VictorySEStart must keep its name.
					if (m_PlayerRank[cSystem.CharacterMgr.pMyIndex] == 0)
					{
						// 1位の時はSEタイミング変更
						Invoke("VictorySEStart", 0.1f); // 短いディレイ時間だとすぐ発音してしまうため微調整した値設定　1/30秒はすぐ発音した
						Invoke("VictorySEStart", 0.5f);
						Invoke("VictorySEStart", 0.9f);

						// 1位で出るボイス
						int _num = UnityEngine.Random.Range(0, 2); // 条件合っても確率で使うセリフを変更
						if (_num == 0) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1507); } else { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1508); }
					}
					else
					{
						// 2位以下で出るボイス
						int _rank = m_PlayerRank[cSystem.CharacterMgr.pMyIndex];
						// Ranks 1 to 3 select Voice_1509 to Voice_1511.
						if (_rank == 0) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1508); }
						else if (_rank == 1) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1509); }
						else if (_rank == 2) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1510); }
						else if (_rank == 3) { PlayVoiceSe(cSceneMaingame.eVoiceType.Voice_1511); }
						// Jumping to 140/30 s puts the next frame straight into the ranking popup
						// window. Rank 0 does not jump, so it reaches that window only as time
						// passes.
						m_MaingameCount = 140.0f / 30.0f;

					}
				}
			}
		}

		return false;
	}
	private void VictorySEStart()
	{
		PlayGameMainSe("scene/s_l_init", "se_victory", false, (int)eSEType.SE_Victory);
	}

	// ミッションの表示演出
	private bool Action_MissionEffect()
	{
		// Finishes after 75/30 = 2.5 s and resets the shared counter for the next state.
		m_MaingameCount += Time.deltaTime;
		if (m_MaingameCount > 75.0f / 30.0f)
		{
			TransitionFSM("TRANSITION");
			m_MaingameCount = 0;

			return true;
		}


		return false;
	}

	// 続けるかどうかの演出
	private bool Action_Continue()
	{
		// Never finishes on its own, so the state stays until something else changes it.
		return false;
	}

	// 同期中の演出
	private bool Action_SyncMultiInit()
	{
		// Finishes on its first call.
		return true;
	}

	/// <summary>
	/// Only the three Exp card types have an effect; any other type returns without touching
	/// pCardEffect.
	/// </summary>
	public void SetEventEffect_Card(cPlayer player, TRAIN.CardType card_type)
	{
		string asset_name = null;
		switch (card_type)
		{
			case TRAIN.CardType.Exp: asset_name = "card_exp"; break;
			case TRAIN.CardType.L_Exp: asset_name = "card_Lexp"; break;
			case TRAIN.CardType.S_Exp: asset_name = "card_Sexp"; break;
			default: return;
		}
		GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", asset_name);
		player.pCardEffect = UnityEngine.Object.Instantiate(original) as GameObject;
		player.pCardEffect.SafeSetParent(player.pModel);
		player.pCardEffect.SafeSetActivate(true);
	}

	/// <summary>
	/// Local destroys the train effect, and None only toggles an existing one. The Exp types reuse
	/// the current object when its name matches, or otherwise replace it.
	/// </summary>
	public void SetEventEffect_Train(cPlayer player, TRAIN.CardType card_type, bool active = false)
	{
		if (player == null) return;
		string asset_name = string.Empty;
		switch (card_type)
		{
			case TRAIN.CardType.Exp: asset_name = "speed_up_1"; break;
			case TRAIN.CardType.L_Exp: asset_name = "speed_up_2"; break;
			case TRAIN.CardType.S_Exp: asset_name = "speed_up_3"; break;
			case TRAIN.CardType.Local: { GAMEOBJECT.Destroy(ref player.pTrainEffect); } return;
			case TRAIN.CardType.None:
				{
					if (player.pTrainEffect != null)
					{
						player.pTrainEffect.SafeSetActivate(active);
					}
				}
				return;
			// An unknown type logs a warning, and the empty asset name check below then returns.
			default: Debug.LogWarning("存在しない列車効果が呼び出されました。 列車効果:" + card_type); break;
		}
		if (string.IsNullOrEmpty(asset_name))
		{
			return;
		}
		if (player.pTrainEffect != null)
		{
			if (player.pTrainEffect.name != asset_name)
			{
				GAMEOBJECT.Destroy(ref player.pTrainEffect);
			}
			else
			{
				player.pTrainEffect.SafeSetActivate(active);
				return;
			}
		}
		GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", asset_name);
		player.pTrainEffect = UnityEngine.Object.Instantiate(original) as GameObject;
		player.pTrainEffect.SafeSetParent(player.pModel);
		player.pTrainEffect.SafeSetActivate(active);
		// The name is overwritten with the pooled original's name, which drops the (Clone) suffix.
		// When that name equals asset_name, a second call with the same type finds a match and
		// only toggles the object.
		player.pTrainEffect.name = original.name;
	}

	/// <summary>
	/// With no train effect, deactivating does nothing. Otherwise an effect is created from the
	/// card effect, left inactive, or from the train card in use, made active.
	/// </summary>
	public void SetEventEffect_Train(cPlayer player, bool active)
	{
		if (player == null) return;
		// エフェクトが生成されていない場合
		if (player.pTrainEffect == null)
		{
			if (!active) return;
			// カード効果オブジェクトが生成されていた場合、残っているカードの効果を呼び出す
			if (player.pCardEffect != null)
			{
				TRAIN.CardType card_type = TRAIN.CardType.None;
				// This reverse-maps the card effect name after dropping the suffix that Instantiate
				// appends; an unknown name gives None, which only toggles an effect
				// that does not exist.
				switch (player.pCardEffect.name.Replace("(Clone)", string.Empty))
				{
					case "card_exp": card_type = TRAIN.CardType.Exp; break;
					case "card_Lexp": card_type = TRAIN.CardType.L_Exp; break;
					case "card_Sexp": card_type = TRAIN.CardType.S_Exp; break;
				}
				// The matching train effect is created but left inactive.
				SetEventEffect_Train(player, card_type, active: false);
			}
			// 使用中の列車カードがある場合、それに合わせてオブジェクトを生成する
			else if (player.pUseTrainCard != null)
			{
				SetEventEffect_Train(player, (TRAIN.CardType)player.pUseTrainCardType, active: true);
			}
			return;
		}
		player.pTrainEffect.SafeSetActivate(active);
	}

	/// <summary>
	/// 通せんぼの設置演出を設置または撤去する。
	/// </summary>
	/// <param name="obj_key">通せんぼのキー（駅ID_進路_駅ID）</param>
	/// <param name="enanle">true=設置する。 flase=撤去する。</param>
	public void SetRoadClosedEffect(string obj_key, bool enanle)
	{
		// A key such as 12_0_34 gives station 12, course 0 and station 34; a part that fails
		// TryParse becomes 0. This overload always passes set_course 0, so the marker is shifted
		// +0.375 on Z.
		string[] split = obj_key.Split('_');
		if (split == null || split.Length < 3) return;
		int station_id = 0;
		int.TryParse(split[0], out station_id);
		int course = 0;
		int.TryParse(split[1], out course);
		int station_id2 = 0;
		int.TryParse(split[2], out station_id2);
		SetRoadClosedEffect(station_id, course, station_id2, set_course: 0, enanle: enanle);
	}

	public void SetRoadClosedEffect(int station_id, int course, int station_id2, int set_course, bool enanle)
	{
		// The key is rebuilt in the same station_course_station format, so both overloads address
		// the same dictionary entries.
		string obj_key = station_id + "_" + course + "_" + station_id2;
		if (enanle)
		{
			// A key that already has a marker is ignored, and one is placed only while
			// m_RoadClosedStatus holds a positive count for that key.
			if (m_RoadClosedEffect.ContainsKey(obj_key)) return;
			if (!m_RoadClosedStatus.ContainsKey(obj_key) || m_RoadClosedStatus[obj_key] <= 0)
			{
				Debug.LogWarning("通せんぼが設置されていないor既に設置ターンが終了している場所にオブジェクトを設置しようとしました。");
				return;
			}

			cServerConnectManager.cStationData station_info = cSystem.DatabaseMgr.GetStationInfo(station_id);
			if (station_info == null)
			{
				Debug.LogWarning("通せんぼを設置しようとした駅のマスターが存在しませんでした。 station_id:" + station_id);
				return;
			}
			GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "noentry");
			if (original == null)
			{
				Debug.LogWarning("オブジェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:scene/s_m_init Asset:noentry");
				return;
			}
			GameObject obj = UnityEngine.Object.Instantiate(original) as GameObject;
			if (m_TemporaryPlace != null)
			{
				obj.SafeSetParent(m_TemporaryPlace);
			}
			// The marker is placed at the station's grid position at height 0. Then set_course
			// shifts it: 0 by +Z, 1 by -Z, 2 by -X rotated 90°, and 3 by +X rotated 90°. Any other
			// value leaves it at the station centre, unrotated.
			obj.transform.position = VELDANIA.GridToWorld(station_info.Route_coordinate(), y: 0);
			switch (set_course)
			{
				case 0: obj.AddPositionZ(0.375f); break;
				case 1: obj.AddPositionZ(-0.375f); break;
				case 2: obj.AddPositionX(-0.375f); obj.SetAngleY(90); break;
				case 3: obj.AddPositionX(0.375f); obj.SetAngleY(90); break;
			}
			obj.SafeSetActivate(true);
			m_RoadClosedEffect[obj_key] = obj;
		}
		else
		{
			if (!m_RoadClosedEffect.ContainsKey(obj_key))
			{
				Debug.LogWarning("通せんぼが設置されていないオブジェクトを撤去しようとしました。");
				return;
			}
			// Destroying the object and removing the entry lets the same key be placed again
			// later.
			UnityEngine.Object.Destroy(m_RoadClosedEffect[obj_key]);
			m_RoadClosedEffect.Remove(obj_key);
		}
	}

	public void SetEventOmakeEffect(int move_count)
	{
		// A move count of 0 or a cleared m_EventOmakeMove removes the effect. Counts 1 to 10 pick
		// a texture, and any other count logs a warning and leaves the current effect untouched.
		if (move_count == 0 || !m_EventOmakeMove)
		{
			GAMEOBJECT.Destroy(ref m_EventOmakeMoveEffect);
			return;
		}
		string tex_name = string.Empty;
		switch (move_count)
		{
			case 1: tex_name = "omake_num_p1"; break;
			case 2: tex_name = "omake_num_p2"; break;
			case 3: tex_name = "omake_num_p3"; break;
			case 4: tex_name = "omake_num_p4"; break;
			case 5: tex_name = "omake_num_p5"; break;
			case 6: tex_name = "omake_num_p6"; break;
			case 7: tex_name = "omake_num_p7"; break;
			case 8: tex_name = "omake_num_p8"; break;
			case 9: tex_name = "omake_num_p9"; break;
			case 10: tex_name = "omake_num_p10"; break;
			default: Debug.LogWarning("テクスチャが存在しない進行数が選択されました。"); break;
		}
		if (string.IsNullOrEmpty(tex_name))
		{
			return;
		}
		if (m_EventOmakeMoveEffect == null)
		{
			GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "omake");
			m_EventOmakeMoveEffect = UnityEngine.Object.Instantiate(original) as GameObject;
		}
		// One effect object is reused across calls and only its particle texture is swapped.
		// Reading renderer.material gives this renderer its own material instance, so the shared
		// asset is not changed.
		Texture texture = cSystem.ObjPoolMgr.GetObjectPoolData<Texture>("scene/s_m_init", tex_name);
		Transform tr = m_EventOmakeMoveEffect.transform.Find("Particle System");
		ParticleSystemRenderer renderer = tr.GetComponent<ParticleSystemRenderer>();
		renderer.material.mainTexture = texture;

		cPlayer player = cSystem.CharacterMgr.OperatePlayer();
		if (player != null)
		{
			// The effect is reparented to whoever is operating on each call, so it follows the
			// current player.
			m_EventOmakeMoveEffect.SafeSetParent(player.pModel);
		}
		m_EventOmakeMoveEffect.SafeSetActivate(true);
	}

	public void SetEventScoreEffect_Sub(cPlayer player)
	{
		if (player == null)
		{
			Debug.LogWarning("スコアが減る演出を表示する対象のプレイヤーが存在しません。");
			return;
		}
		GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "score_out");
		if (original == null)
		{
			Debug.LogWarning("オブジェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:scene/s_m_init Asset:score_out");
			return;
		}
		GameObject obj = UnityEngine.Object.Instantiate(original) as GameObject;
		// If the CenterPosition child is not found, the effect stays unparented at its
		// instantiated position; either way it is destroyed after EVENT_SCORE_TIME seconds.
		Transform tr = player.pModel.Child("Train/Train/CenterPosition");
		if (tr != null)
		{
			obj.SafeSetParent(tr);
		}
		obj.SafeSetActivate(true);
		UnityEngine.Object.Destroy(obj, EVENT_SCORE_TIME);
	}

	public void SetEventScoreEffect_Add(cPlayer player)
	{
		if (player == null)
		{
			Debug.LogWarning("スコアが減る演出を表示する対象のプレイヤーが存在しません。");
			return;
		}
		GameObject original = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "score_in");
		if (original == null)
		{
			Debug.LogWarning("オブジェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:scene/s_m_init Asset:score_in");
			return;
		}
		GameObject obj = UnityEngine.Object.Instantiate(original) as GameObject;
		// Uses the same attachment point and lifetime as SetEventScoreEffect_Sub, with the
		// score_in asset.
		Transform tr = player.pModel.Child("Train/Train/CenterPosition");
		if (tr != null)
		{
			obj.SafeSetParent(tr);
		}
		obj.SafeSetActivate(true);
		UnityEngine.Object.Destroy(obj, EVENT_SCORE_TIME);
	}

	public void EventScoreEffect_End()
	{
		TransitionFSM("TRANSITION");
	}
}
