/*
 * Holds the state callbacks the main game's state machine runs while the operating player takes a
 * turn and then watches what the move caused. Each callback sets m_Action to the per-frame handler
 * for its state and prepares UI and data from cSystem.PrefMgr.GameData and cSystem.CharacterMgr.
 * The callback either leaves the next transition to that handler or calls TransitionFSM itself, as
 * OnStationName, OnWarpWait and one branch of OnOperateActor do. OnWatchEvent does most of the
 * work: on a destination station it scores the arrival, updates ranks, passengers and coin
 * markers, then returns. On other stations it picks a station event and, when Photon is in use,
 * sends the choice to the other clients by RPC. SetEventPointRate recomputes one player's event
 * point multiplier from boosts, cards and completed routes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using ick;

/// <summary>
/// メインゲームシーンスクリプト
/// </summary>
public partial class cSceneMaingame : cScene
{
    #region ■状態遷移コールバック
    /// <summary>アクター操作</summary>
	private void OnOperateActor()
	{
		// Cleared on every entry to this state, so the check starts fresh for each operation.
		m_ConsolidatedCheck = false;

		Debug.Log("アクター操作　OnOperateActor");
		// Records which player index is operating, for tracing the state flow.
		SetErrorLog("OnOperateActor=" + cSystem.CharacterMgr.OperatePlayerIndex);

		// カードゲーム操作初期化
		cSystem.CharacterMgr.OperateReset();
		// The skip flag is reset for the new operation before any branch below can set it again.
		playerSkip = false;

		// Distances and the target square are recomputed when no branch is pending, and always
		// when the local player is the one operating.
		if(!cSystem.CharacterMgr.WaitBranch() || cSystem.CharacterMgr.IsMyOperate)
		{
			UpdateToDestinationMapLength();

			// 移動させるマスを決めておく
			SetToDestination(true);
		}

		int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		// Runs only for a player other than the local one whose user_id is 0. When that player
		// already stands on its target destination and no branch is pending, the listed event
		// modes keep the destination as the target. Otherwise the state machine jumps straight to
		// SWITCH_6.
		if(cSystem.CharacterMgr.pMyIndex != operateIndex
			&& cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.user_id == 0)
		{
			// 人数コーナー移動に行くか
			if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.NowStation == cSystem.CharacterMgr.OperatePlayer().pTargetDestination
				&& !cSystem.CharacterMgr.WaitBranch())
			{
				// タグマッチや共同作業、パックマン、パスさん限定の時は 目的地に行くとそれ優先
				if (EventTagmatch || isCoinAtack || EventPACMAN || (EventPassenger && cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.PassengerCount.Sum() == 0))
				{
					// 目的地にセットしておく
					SetTargetDestination();
				}
				else
				{
					// COMプレイヤーのみ分岐で人数コーナー移動に行こうとした場合は移動先をフラグをTRUEにして強制的に分岐をOffにする
					TransitionFSM("SWITCH_6");
				}
			}
		}

		// A pending time-limit stop is consumed here, so it only affects the turn it was raised
		// for.
		if (m_bTimeLimitStop)
		{
			m_bTimeLimitStop = false;
		}

		// Action_OperateActor is set last, after the state above is prepared, and drives the
		// operation on later updates.
		m_Action = Action_OperateActor;

		Debug.Log("アクター操作　OnOperateActor end");
		SetErrorLog("OnOperateActorEnd");
	}

	/// <summary>プレイヤー状態表示</summary>
	private void OnPlayerStateView()
	{
		// half holds the remaining turn count to show beside the image; it stays 0 for states that
		// have no count.
		int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		int half = 0;

		m_Action = Action_PlayerStateView;

		// The counter restarts at 0 on each entry, and Action_PlayerStateView takes over from the
		// next update.
		m_MaingameCount = 0f;

		// 背景UIアクティブ化
		GameObject obj;
		obj = pMaingameUI.go(cMaingameUI.eUIType.BackGround);
		if(obj != null)
		{
			obj.SafeSetActivate(true);
		}

		// プレイヤー状態表示画像をセットする
		obj = pMaingameUI.go(cMaingameUI.eUIType.PlayerStateImage);
		// Only the first positive status in this chain is shown, in this order: PlayerRest,
		// Effectiveness[0], only1turn, change123turn, PowerRecoveryTimes, NoPower. For example,
		// PlayerRest 0 with only1turn 2 selects damage_text_02 and sets half to 2. If none is
		// positive, the texture is left as it was.
		if(obj != null)
		{
			obj.SafeSetActivate(true);

			// どのステータスでこのUIを見るか決定する
			if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.PlayerRest > 0)
			{
				half = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.PlayerRest;
				obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_01") as Texture2D;

				// Skill availability and the train mask are refreshed only for the local player,
				// and only in the PlayerRest case.
				if(cSystem.CharacterMgr.IsMyOperate)
				{
					// 今回使用できるスキルを取得する
					CheckUseSkill(cSystem.CharacterMgr.OperatePlayerIndex, true);

					// 列車マスクするか
					SetUseTrainMask();
				}
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] > 0)
			{
				// 面白楽しいになる場合
				if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] == cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[1])
				{
					// The two Effectiveness values pick the image. When they are equal and both 1,
					// it is damage_text_05; equal with any other value gives 06; different values
					// give 07. For example, {2,2} gives 06 and {1,3} gives 07.
					if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Effectiveness[0] == 1)
					{
						// おもちゃ電車になる
						obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_05") as Texture2D;
					}
					else
					{
						// 寿司電車になる
						obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_06") as Texture2D;
					}
				}
				else
				{
					// トロッコ電車になる
					obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_07") as Texture2D;
				}
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn > 0)
			{
				half = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.only1turn;
				obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_02") as Texture2D;
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.change123turn > 0)
			{
				half = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.change123turn;
				obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/damage_text_03") as Texture2D;
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.PowerRecoveryTimes > 0)
			{
				obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/good_text_01") as Texture2D;
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.NoPower > 0)
			{
				obj.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/good_text_02") as Texture2D;
			}

			// テクスチャのサイズを画像に合わせる
			obj.GetComponent<RawImage>().SetNativeSize();

			// With a count to show, the turn display is enabled and the image moves down to y
			// -35.5 to make room. Without one, it sits at y 15.
			if (half > 0)
			{
				GameObject tuen = pMaingameUI.go(cMaingameUI.eUIType.PlayerStateTurn);
				if(tuen != null)
				{
					tuen.SafeSetActivate(true);
				}
				pMaingameUI.UpdatePlayerStateTurnDisp(half);
				obj.SetLocalPositionY(-35.5f);
			}
			else
			{
				obj.SetLocalPositionY(15f);
			}

			// Alpha is set to 0, so the image starts fully transparent.
			obj.GetComponent<RawImage>().color = new Color32(255, 255, 255, 0);
		}
	}

	/// <summary>画面が動いたイベントを待つ</summary>
	private void OnWaitView()
	{
		m_Action = Action_WaitView;

		cPlayer player = cSystem.CharacterMgr.OperatePlayer();
		int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo pInfo = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex];

		// まだ残っている目的地目印等を削除する
		// UI
		cMaingameUI.eUIType[] destinationUI = { cMaingameUI.eUIType.ToDestination1, cMaingameUI.eUIType.ToDestination2, cMaingameUI.eUIType.ToDestination3, cMaingameUI.eUIType.ToDestination4 };
		// All four destination-name markers still left from the operation phase are hidden before
		// the train moves.
		for (int i = 0; i < destinationUI.Length; i++)
		{
			GameObject obj = pMaingameUI.go(destinationUI[i]);
			if(obj != null)
			{
				// 目的地名アクティブ非化
				obj.SafeSetActivate(false);
			}
		}

		// 送り出しSE
		string strSE = "se_train1";
		// The departure sound is chosen in priority order. A card with is_legend 1 gets no sound.
		// Then dmu_flag 1 gives se_train3, and after that the card type decides. Exp and L_Exp
		// share se_train2. With no card, or a type not listed, the default se_train1 is kept.
		if (player.pUseTrainCard != null)
		{
			if (player.pUseTrainCard.is_legend == 1)
			{
				strSE = string.Empty;
			}
			else if (player.pUseTrainCard.dmu_flag == 1)
			{
				strSE = "se_train3";
			}
			else if (player.pUseTrainCardType == (int)TRAIN.CardType.Local)
			{
				strSE = "se_train1";
			}
			else if (player.pUseTrainCardType == (int)TRAIN.CardType.Exp)
			{
				strSE = "se_train2";
			}
			else if (player.pUseTrainCardType == (int)TRAIN.CardType.L_Exp)
			{
				strSE = "se_train2";
			}
			else if (player.pUseTrainCardType == (int)TRAIN.CardType.S_Exp)
			{
				strSE = "se_train4";
			}
		}

		// The arrow sound always plays outside PACMAN mode. In PACMAN mode it plays only for
		// indexes below m_PlayerCount.
		if(!EventPACMAN
			|| cSystem.CharacterMgr.OperatePlayerIndex < m_PlayerCount)
		{
			// 使用カード矢印再生
			PlayArrowSe();
		}

		// PACMAN mode never plays the departure sound. Both branches still start the train effect
		// and lock every card slot in m_AvailableCardMoveFlag.
		if(EventPACMAN)
		{
			SetEventEffect_Train(player, true);

			// 選択カードは全部使えなくする
			m_AvailableCardMoveFlag.Fill(false);
		}
		else
		{
			// An empty name, set for legend cards, skips the sound.
			if(strSE.Length > 0)
			{
				// 送り出しSE
				PlayGameMainSe("scene/s_l_init", strSE, true, 34);
			}

			SetEventEffect_Train(player, true);

			// 選択カードは全部使えなくする
			m_AvailableCardMoveFlag.Fill(false);
		}
	}

	/// <summary>駅にいる場合の駅名を表示するイベント</summary>
	private void OnStationName()
	{
		// GetNextLine values above 100 are treated as station ids, the same way OnWatchEvent
		// passes them to GetStationInfo. Values of 100 or less show no panel.
		int map_flag = GetNextLine(cSystem.CharacterMgr.OperatePlayer().pMapPos);
		if (map_flag > 100)
		{
			SetStationNamePanel(map_flag, 383.2f);	// 該当ラインに応じた画像を反映させて吹き出し構造の変更
		}

		// The transition happens whether or not a panel was shown.
		TransitionFSM("TRANSITION");	// 無条件で次に遷移
	}

	/// <summary>カウント消化の間イベントを見てもらう</summary>
	private void OnWatchEvent()
	{
		m_Action = Action_WatchEvent;

		GameObject uiObject = pMaingameUI.go(cMaingameUI.eUIType.BackGround);
		if(uiObject != null)
		{
			uiObject.SafeSetActivate(true);
		}

		cPlayer clsPlayer = cSystem.CharacterMgr.OperatePlayer();

		int map_flag = GetNextLine(clsPlayer.pMapPos);
		Debug.Log(System.Reflection.MethodBase.GetCurrentMethod().Name + " : map_flag=" + map_flag);
		// Values of 100 or less are not stations, so this state then chooses no event at all.
		if (map_flag > 100)
		{
			// 目的地イベント(Destinationイベント)
			if (
				m_EventType == 5
				&& !EventEscape
				&& !EventPACMAN
				&& !EventTagmatch
				&& !isCoinAtack
				)
			{
				// This destination branch runs only when m_EventType is 5 and none of the listed
				// modes is active. It ends in a return, so the station-event selection below is
				// skipped.
				SetErrorLog("目的地ポイント獲得");

				cServerConnectManager.cStationData	stationData = cSystem.DatabaseMgr.GetStationInfo(map_flag);

				int[] destinations = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
				// Index is this station's slot in the current destination list. It addresses
				// DestinationCount, StopDestination and destinations for the rest of the branch.
				int Index = System.Array.IndexOf(destinations, stationData.id);

				// 一歩トップになる場合の獲得点数が決まっていないとかになる場合の対策
				m_setToDestination_preStation = 0;

				// サーバーサイドからの最終目的駅か
				bool isLastDestination = cSystem.PrefMgr.GameData.QuestInfo.is最終目的駅(Index);

				// ポイント値を変動させるかの処理
				int socre = VELDANIA.目的地到達Pt(cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index], isLastDestination);
				// The base score is kept before any multipliers, because consolidated partners
				// below get their own multipliers applied to this base.
				int score_backup = socre;

				// 路線スキルの効果分を上乗せする
				int operateIndex = cSystem.CharacterMgr.OperatePlayerIndex;
				// The skill multiplier applies only when it is positive, and the result is
				// truncated to int. Then UseBoost 12 doubles it. For example, a base of 100 with a
				// multiplier of 1.5 gives 150, and with boost 12 it gives 300.
				if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Skill_ScoreTimes > 0f)
				{
					socre = (int)(socre * cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Skill_ScoreTimes);
				}
				//アイテムで連結器を使う場合
				if (cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.UseBoost == 12)
				{
					socre *= 2;
				}

				// 獲得点数用のカウントUPを演算するための情報保持
				m_EffectCountScore = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Point;
				// The count-up effect gets the point total before the addition and the amount
				// being added.
				m_EffectCountAdd = socre;
				// The rank is read before DestinationCount is incremented below, so a count of 0
				// means this is the first arrival.
				m_EffectCountRank = (cScoreCountUp.eRank)cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index];

				// Marks this destination slot as reached for the operating player, then adds the
				// score.
				cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.StopDestination[Index] = true;                     // 目的地が塗りつぶせるか
				cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Point += socre;
				clsPlayer.pMoveCourse = 0;

				// まいかいクリアアニメを各PCで再生させる
				SetEffectAnime(eEffectAnimeType.PointUp, operateIndex);

				// The text shows rank as count + 1, so a count of 0 reads as 1位.
				string destination_on_text = cSystem.PrefMgr.GameData.PlayerInfo[operateIndex].Status.Name + "さんが"
					+ (cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index] + 1) + "位で\n";
				destination_on_text += "目的地" + stationData.station_name + "\n";
				destination_on_text += "に到着しました！";

				m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + destination_on_text);
				setNaviSerif(3);

				SetErrorLog("目的地" + stationData.station_name + "に到着");

				// The local player hears 1501 for the final destination and 1498 with the rank for
				// other quest stations; non-quest stations play nothing. Any other player's
				// arrival plays 1525.
				if (cSystem.CharacterMgr.IsMyOperate)
				{
					bool isQuestStation = cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(stationData.id);
					if (isQuestStation)
					{
						if (cSystem.PrefMgr.GameData.QuestInfo.is最終目的駅byID(stationData.id))
						{
							PlayVoiceSe(eVoiceType.Voice_1501);
						}
						else
						{
							PlayVoiceSe(eVoiceType.Voice_1498, cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index]);
						}
					}
				}
				else
				{
					PlayVoiceSe(eVoiceType.Voice_1525);
				}

				// カウント効果反映
				cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index]++;

				//目的地スピードアタック：自分が目的地に到着した場合、同じコンソリデートの人より先に目的地に到着した場合に、同コンソリデートの人の目的地が埋まる&ポイント獲得
				bool isSpeedAtack = false;
				// Speed-attack rules apply when an event is active whose session type is 2 and the
				// quest rule is 1. With no active event, they follow isSpeedAttack.
				if (VELDANIA.MstEvent != null)
				{
					cServerConnectManager.cEventSessions eventSessionsData = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id);
					if (eventSessionsData.type == 2 && cSystem.PrefMgr.GameData.QuestInfo.Rule == 1)//イベント開催中かつチャレンジの類型が2（目的駅7駅スピードアタック）
					{
						isSpeedAtack = true;
					}
				}
				else if (isSpeedAttack)
				{
					isSpeedAtack = true;
				}
				// Each other player whose Consolidated equals the operating index and who has not
				// reached this slot gets it marked. That player earns score_backup times a rate:
				// its Skill_ScoreTimes plus 2.0 for boost 12, or 1.0 if neither applies. For
				// example, a base of 100 with 1.5 and boost 12 gives 350. Each such partner also
				// raises DestinationCount.
				if (isSpeedAtack)
				{
					// 自分の目的地を他のコンソリが埋めた場合の処理  基本データだけの変更でいい
					for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; ++i)
					{
						if (i == operateIndex)
						{
							continue;
						}
						if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated != operateIndex)
						{
							continue;
						}
						if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopDestination[Index] == false)
						{
							//目的地をふさぐ
							cSystem.PrefMgr.GameData.PlayerInfo[i].Status.StopDestination[Index] = true;

							//ポイントをプラス
							float destinationArrivalTimesRate = 0.0f;
							if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_ScoreTimes > 0.0f)
							{
								destinationArrivalTimesRate += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Skill_ScoreTimes;
							}
							//アイテムで連結器を使う場合
							if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == 12)
							{
								destinationArrivalTimesRate += 2.0f;
							}
							if (destinationArrivalTimesRate <= 0.0f)
							{
								destinationArrivalTimesRate = 1.0f;
							}

							cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Point += (int)(score_backup * destinationArrivalTimesRate);
							//ランクを上げる
							cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index]++;

							//UIの更新
							pMaingameUI.UpdateSPDAtackDisp(i);

						}
					}

				}
				// The passenger drop-off runs only in the passenger event, and only once m_PassOut
				// exists.
				if (EventPassenger && m_PassOut != null) // だすはだす
				{
					// The drop-off uses the station's Normal anchor and falls back to SuperExpress
					// when Normal is unset.
					Transform playerPos = m_StationInfo[stationData.id].Normal;
					if (playerPos == null)
					{
						playerPos = m_StationInfo[stationData.id].SuperExpress;
					}

					m_PassOut.SafeSetActivate(false);
					m_PassOut.transform.position = playerPos.position;

					// 全員の乗客数を足す
					int[] totalPassengerCount = new int[3];
					totalPassengerCount.Fill(0);
					bool isMyConsolidated = false; // 自分含めて

					// The three passenger kinds are summed over the operating player and all
					// partners consolidated to it, and each source count is reset to 0.
					for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; i++)
					{
						if (i == cSystem.CharacterMgr.OperatePlayerIndex ||
							cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == cSystem.CharacterMgr.OperatePlayerIndex)
						{
							if (i == cSystem.CharacterMgr.pMyIndex)
							{
								isMyConsolidated = true;
							}

							for (int n = 0; n < 3; ++n)
							{
								totalPassengerCount[n] += cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PassengerCount[n];
								cSystem.PrefMgr.GameData.PlayerInfo[i].Status.PassengerCount[n] = 0;
							}
						}
					}

					// The present counter grows only when the local player is among the players
					// whose passengers were just summed.
					if (isMyConsolidated)
					{
						m_PresentCount[0] += totalPassengerCount[0];
						m_PresentCount[1] += totalPassengerCount[1];
						m_PresentCount[2] += totalPassengerCount[2];
						pMaingameUI.UpdateEvPresentCountDisp(m_PresentCount);
					}

					cSystem.CharacterMgr.SetPassengerCount(operateIndex, 0, m_PassengerSprites);

					// Five passenger slots are filled one per slot, taking from the highest kind
					// index first. For example, totals {1,0,2} make slots 1–2 kind 2 and slot 3
					// kind 0, and hide slots 4–5.
					for (int i = 0; i < 5; ++i)
					{
						GameObject go = m_PassOut.transform.Find("passenger_" + (i + 1)).gameObject;

						bool flg = false;

						for (int j = 2; j >= 0; --j) // 後ろから振っていく
						{
							if (totalPassengerCount[j] > 0)
							{
								Renderer rend = go.GetComponentInChild<Renderer>("Pass_B");

								rend.material = m_PassOrg[j].GetComponent<Renderer>().material;
								flg = true;
								totalPassengerCount[j]--;
								break;
							}
						}

						if (flg)
						{
							go.SafeSetActivate(true);
						}
						else
						{
							go.SafeSetActivate(false);
						}
					}

					m_PassOut.SafeSetActivate(true);
				}

				// A stamp is set only for ranks First to Fourth; any later rank sets none.
				switch (m_EffectCountRank)
				{
					case cScoreCountUp.eRank.First:
						SetNpcStamp(operateIndex, eStampUsageType.CompleteFirst);
						break;
					case cScoreCountUp.eRank.Second:
						SetNpcStamp(operateIndex, eStampUsageType.CompleteSecond);
						break;
					case cScoreCountUp.eRank.Third:
						SetNpcStamp(operateIndex, eStampUsageType.CompleteThird);
						break;
					case cScoreCountUp.eRank.Fourth:
						SetNpcStamp(operateIndex, eStampUsageType.CompleteFourth);
						break;
				}

				// 目的地コイン表示処理
				int key = destinations[Index];
				// Any earlier coin marker at this station is destroyed before a new one may be
				// placed.
				if (m_StationInfo.ContainsKey(key))
				{
					GAMEOBJECT.Destroy(ref m_StationInfo[key].Coin);
				}

				// After the increment, a count of 1 places a silver coin and 2 a bronze one.
				// Counts of 3 or more leave the station with no coin.
				if (cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index] == 1)
				{
					Transform pos = m_StationInfo[key].Normal;
					if (pos == null)
					{
						pos = m_StationInfo[key].SuperExpress;
					}

					GameObject root = new GameObject();
					root.transform.position = pos.position;
					root.name = "Point_" + key;

					GameObject go = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "coin_silver");
					if (go != null)
					{
						GameObject inst = Instantiate(go);
						inst.SafeSetParent(root);
						inst.SafeSetActivate(true);
						if (EventEscape || EventPACMAN)
						{
							inst.SafeSetActivate(false);
						}
					}

					m_StationInfo[key].Coin = root;
				}
				else if (cSystem.PrefMgr.GameData.QuestInfo.DestinationCount[Index] == 2)
				{
					Transform pos = m_StationInfo[key].Normal;
					if (pos == null)
					{
						pos = m_StationInfo[key].SuperExpress;
					}

					GameObject root = new GameObject();
					root.transform.position = pos.position;
					root.name = "Point_" + key;

					GameObject go = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "coin_bronze");
					if (go != null)
					{
						GameObject inst = Instantiate(go);
						inst.SafeSetParent(root);
						inst.SafeSetActivate(true);
						if (EventEscape || EventPACMAN)
						{
							inst.SafeSetActivate(false);
						}
					}

					m_StationInfo[key].Coin = root;
				}

				// エキスパートクエストの3位以下タッチしなければ獲得できない目的地を色塗り変更
				if (cSystem.CharacterMgr.IsMyOperate)
				{
					// The local player's station completion colours are refreshed; the
					// speed-attack display is updated for every player.
					UpdateStationCompleteIndicator();
				}
				pMaingameUI.UpdateSPDAtackDisp(operateIndex);
				SetErrorLog("目的地ポイント獲得END");

				return;
			}

			// ここで駅イベントの効果を演出するのに必要な情報を選定する
			cServerConnectManager.cStationData station = cSystem.DatabaseMgr.GetStationInfo(map_flag);
			// Candidate events come from the station's event type and the current
			// m_StationEventRank.
			cServerConnectManager.cEventData[] eventData = cSystem.DatabaseMgr.GetStationEventInfo(GetStationEventType(station.event_type), m_StationEventRank);

			// With no candidates, no event is chosen and no waiting flag is set.
			if (eventData.Length > 0)
			{
				m_EventCount = 0;

				// 該当マスの駅イベントの種類をランダムで一つ決める
				if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex || 
					(PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com) ||
					!m_IsUsePhoton)
				{
					// Only one client draws the event: the operating player, the master client for
					// a COM player, or any client when Photon is not used. The others wait for the
					// RPC below.
					int eventDataLength = eventData.Length;
					m_StationEventID = eventData[UnityEngine.Random.Range(0, eventDataLength)].id;

					// 駅で使用可能なイベント種類
					bool[] availableEventType = new bool[3];

					// 使用するイベント種類の判定
					if(station.normal_event_id1 > 0)
					{
						// A kind of event counts as available only when the station's first id for
						// that kind is positive.
						availableEventType[0] = true;
					}
					if(station.block_event_id1 > 0)
					{
						availableEventType[1] = true;
					}
					if(station.gambling_event_id1 > 0)
					{
						availableEventType[2] = true;
					}

					// スコア取得対象外のイベント取得リスト（効果の種類なので注意、**この処理を行うと全てのタイプの駅が発生不可能になったときに無限ループになるので注意**）
					int [] invalid_event_types = { -1 };

					// The first matching mode picks the master-data key listing excluded effect
					// types. If no mode matches, the exclusion list stays {-1}.
					string event_types = string.Empty;

					// PT交換イベント
					if (VELDANIA.MstEvent != null)
					{
						event_types = cSystem.DatabaseMgr.GetMstCommons("EVENT_CHALLENGE_INVALID_EFFECT_TYPES").value;
					}
					// 目的地スピードアタック
					else if (isScoreAtack)
					{
						event_types = cSystem.DatabaseMgr.GetMstCommons("MISSION_RULE1_INVALID_EFFECT_TYPES").value;
					}
					// 目的地フル制覇
					else if (isSpeedAttack)
					{
						event_types = cSystem.DatabaseMgr.GetMstCommons("MISSION_RULE2_INVALID_EFFECT_TYPES").value;
					}
					//目的地コインハント
					else if (isCoinAtack)
					{
						event_types = cSystem.DatabaseMgr.GetMstCommons("MISSION_RULE3_INVALID_EFFECT_TYPES").value;
					}

					if(event_types != null)
					{
						// The comma-separated value is parsed into an int array.
						invalid_event_types = SplitStation(event_types);
					}


					// The draw repeats while the event is self-limited (effect type above 1000) of
					// a kind this station lacks, or while its effect type is in the excluded list.
					while (true)
					{
						cServerConnectManager.cEventData currentEventInfo = cSystem.DatabaseMgr.GetStationEventInfo(m_StationEventID);
						if (currentEventInfo != null && currentEventInfo.event_effect_type > 1000 && availableEventType.Length >= currentEventInfo.event_type - 1 &&
							!availableEventType[currentEventInfo.event_type - 1])
						{
							m_StationEventID = eventData[UnityEngine.Random.Range(0, eventDataLength)].id;
						}
						else if (Array.IndexOf(invalid_event_types, currentEventInfo.event_effect_type) >= 0)
						{
							m_StationEventID = eventData[UnityEngine.Random.Range(0, eventDataLength)].id;
						}
						else
						{
							break;
						}
					}

					// チュートリアル処理
					if (m_TutorialController && IsPlayingTutorial())
					{
						// チュートリアルならイベントを固定する

						int tutorialNumber = cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum;

						// 乗り遅れ回避のイベント固定
						if ((tutorialNumber == 1 || tutorialNumber == 101) // 1週目か2週目
							&& m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate)
						{
							int num;
							// A missing or unparsable value leaves num at 0, and 0 falls back to
							// the fixed id below.
							int.TryParse(cSystem.DatabaseMgr.GetMstCommons("TUTORIAL_FIRST_EVENT_ID").value, out num);
							m_StationEventID = num;
							if (m_StationEventID == 0)
							{
								m_StationEventID = 119; // ロールプレイ古代文明イベント
							}
						}
						else
						{
							// チュートリアルだったら路線のランクによって固定のイベントにする
							int[] eventIds = { };
							// For other tutorial turns, the id comes from a configured list for
							// the station's type. Hard-coded lists are used when the key has no
							// value.
							if (GetStationEventType(station.event_type) == 1)
							{
								string tutorialEventNormalIds = cSystem.DatabaseMgr.GetMstCommons("TUTORIAL_NOMAL_EVENT_IDS").value; // 通常イベントのIDsを取得（csv形式）
								if (tutorialEventNormalIds != null)
								{
									int[] perseTutorialEventNormadIds = SplitStation(tutorialEventNormalIds); // 取得したIDsをint型配列に整形
									eventIds = perseTutorialEventNormadIds;
								}
								else
								{
									// 通常イベント
									int[] tutoEventNormal = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 13, 14, 15, ROULETTE_DEME_MAX, 17 };
									eventIds = tutoEventNormal;
								}
							}
							else if (GetStationEventType(station.event_type) == 2)
							{
								string tutorialEventBlockIds = cSystem.DatabaseMgr.GetMstCommons("TUTORIAL_BLOCK_EVENT_IDS").value; // 妨害イベントのIDsを取得（csv形式）
								if (tutorialEventBlockIds != null)
								{
									int[] perseTutorialEventBlockIds = SplitStation(tutorialEventBlockIds); // 取得したIDsをint型配列に整形
									eventIds = perseTutorialEventBlockIds;
								}
								else
								{
									// 状態異常イベント
									int[] tutoEventBlock = { 104, 105, 107, 108, 113, 114, 122, 123 };
									eventIds = tutoEventBlock;
								}
							}
							else if (GetStationEventType(station.event_type) == 3)
							{
								string tutorialEventGamblingIds = cSystem.DatabaseMgr.GetMstCommons("TUTORIAL_GAMBLING_EVENT_IDS").value; // ギャンブルイベントのIDsを取得（csv形式）
								if (tutorialEventGamblingIds != null)
								{
									int[] perseTutorialEventGamblingIds = SplitStation(tutorialEventGamblingIds); // 取得したIDsをint型配列に整形
									eventIds = perseTutorialEventGamblingIds;
								}
								else
								{
									// ギャンブルイベント
									int[] tutoEventGambrlingl = { 203, 209, 215, 218 };
									eventIds = tutoEventGambrlingl;
								}
							}
							// An empty list keeps the event already drawn above.
							if (eventIds.Length > 0)
							{
								m_StationEventID = eventIds[UnityEngine.Random.Range(0, eventIds.Length)];
							}
						}
					}

					// イベント時のエフェクト表示用に情報を取る
					cServerConnectManager.cEventData getEvent = cSystem.DatabaseMgr.GetStationEventInfo(m_StationEventID);

					if (getEvent != null)
					{
						// エフェクト表示
						GameObject effect = new GameObject("Effect");
						var binder = effect.AddComponent<cModelAutoBind>();
						binder.AssetBundleName = "scene/s_m_init";
						binder.IsResetTransform = true;
						binder.InterruptLoad = true; // イベント終了と同時に止める
						// Once the model loads, it is attached to the player and its animator, if
						// any, runs at double speed.
						binder.OnLoadFinished = () =>
						{
							binder.SafeSetParent(clsPlayer);
							var animator = binder.GetComponent<Animator>();
							if (animator != null)
							{
								animator.speed = 2.0f;
							}
						};

						// For self-limited events, typeId is the effect type minus 1000, and
						// Decide picks this station's event id from the matching slot. Type 1
						// takes the first slot, 2 the second, and anything else the third. For
						// example, 1002 on a jamming event selects block_event_id2.
						if (getEvent.event_effect_type > 1000) // 自分限定になる
						{
							int typeId = getEvent.event_effect_type - 1000;
							System.Func<int[], int> Decide = fn_collection => 
							{
								// 安全で最低限な感じ
								if (fn_collection == null || fn_collection.Length != 3)
								{
									return -1;
								}

								return typeId == 1 ? fn_collection[0] : (typeId == 2 ? fn_collection[1] : fn_collection[2]);
							};

							// この処理で絞り込むだけでなく、存在しないImageIDを指定しないようにする処置が必要
							switch ((eEventType)getEvent.event_type)
							{
								// An unrecognised event_type is handled like eEventType.Event.
								default: // なんかあったらこれ
								case eEventType.Event:
									m_StationEventID = Decide(new[] { station.normal_event_id1, station.normal_event_id2, station.normal_event_id3 });
									binder.AssetName = "item_ivent01";
									break;

								case eEventType.Jamming:
									m_StationEventID = Decide(new[] { station.block_event_id1, station.block_event_id2, station.block_event_id3 });
									binder.AssetName = "item_ivent02";
									break;

								case eEventType.Gambling:
									m_StationEventID = Decide(new[] { station.gambling_event_id1, station.gambling_event_id2, station.gambling_event_id3 });
									binder.AssetName = "item_ivent03";
									break;
							}
						}
						else
						{
							switch ((eEventType)getEvent.event_type)
							{
								default: // なんかあったらこれ
								case eEventType.Event:
									binder.AssetName = "item_ivent01";
									break;

								case eEventType.Jamming:
									binder.AssetName = "item_ivent02";
									break;

								case eEventType.Gambling:
									binder.AssetName = "item_ivent03";
									break;
							}
						}
					}

					// プレイヤーが担当になった際にこの状態
					SetEventTarget();
					// SetEventTarget fills the target fields first, so the RPC sends other clients
					// the final event id together with those targets.
					if (m_IsUsePhoton == true)
					{
						object[] arg = { m_StationEventID, m_EventRand, m_EventTargetStation, m_EventTargetCard, m_EventRandNum, m_EventTargetScore, m_EventTargetClose };
						m_PhotonView.RPC("RPC_GameSyncEvent", PhotonTargets.Others, arg);
					}
				}
				else if (m_MultiEventWaiting == 0) // 一度だけ実行
				{
					// Non-deciding clients flag once that they are waiting for the synced event.
					m_MultiEventWaiting = 1;
				}
			}
		}
	}

	/// <summary>特殊演出等を実行した上で、条件を満たしたら次に移行する</summary>
	private void OnWarpWait()
	{
		// The hit sound starts before the warp effect coroutine.
		PlayGameMainSe("scene/s_m_init", "se_pacman_hit", false, 41);

		SetErrorLog("ワープ演出開始");

		// The callback runs when the warp effect finishes. It moves the state machine to SWITCH_10
		// and resets the event counter and check for the next state.
		StartCoroutine(EventWarpEffect(delegate()
		{
			TransitionFSM("SWITCH_10");
			m_EventCount = 0;
			m_EventCheck = true;

			SetErrorLog("ワープ演出終了");
		}));
	}

    #endregion

	/// <summary>イベントポイント倍率を設定する</summary>
	private void SetEventPointRate(int pid)
	{
		// Outside EventOneFestival, the player's EvPointRate is left unchanged.
		if(EventOneFestival)
		{
			float pointBase = 0.0f;
			float[] pointRate = new float[cSystem.CharacterMgr.PlayerCount];
			pointRate.Fill(0.0f);

			for(int i = 0; i < cSystem.CharacterMgr.PlayerCount; ++i)
			{
				// 連結機は全員
				if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == 18)
				{
					// Every player using boost 18 adds 2.0 to a shared base that applies to
					// whichever player is rated.
					pointBase += 2.0f;
				}

				// Each player's rate sums the values of its train cards that have an event special
				// card entry. A value that fails to parse adds 0.
				for(int j = 0; j < cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard.Length; ++j)
				{
					cServerConnectManager.cTrainCardData getTrainInfo = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[i].TrainCard[j]);
					if (getTrainInfo != null)
					{
						// チケットの種類取得
						cServerConnectManager.cEventSpecialCards cloneTrainCardData = cSystem.DatabaseMgr.EventSpecialCards(getTrainInfo.card_id);
						if (cloneTrainCardData != null)
						{
							float getValueF = 0.0f;
							float.TryParse(cloneTrainCardData.value, out getValueF);
							pointRate[i] += getValueF;
						}
					}
				}
			}

			// The rate is the shared base plus the player's own card sum. A total of 0 becomes
			// 1.0, and completed routes then add their count times the configured factor. For
			// example, one boost-18 user with cards worth 0.5, two routes and a factor of 0.1
			// gives 2.7.
			cSystem.PrefMgr.GameData.PlayerInfo[pid].Status.EvPointRate = pointBase + pointRate[pid];

			if (cSystem.PrefMgr.GameData.PlayerInfo[pid].Status.EvPointRate == 0.0f)
			{
				cSystem.PrefMgr.GameData.PlayerInfo[pid].Status.EvPointRate = 1.0f;
			}

			float routeCompletePointBase = 0.0f;
			float.TryParse(cSystem.DatabaseMgr.GetMstCommons("EVENT_ROUTE_SCORE_FACTOR").value, out routeCompletePointBase);
			cSystem.PrefMgr.GameData.PlayerInfo[pid].Status.EvPointRate += cSystem.PrefMgr.GameData.PlayerInfo[pid].Status.RouteComplete.Count * routeCompletePointBase;

		}

	}

}
