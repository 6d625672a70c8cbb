/*
 * Sets up the per-turn random targets for station events and fills in the main game's popups:
 * event, skill, arrival and train-card use. SetEventTarget has to run before OnInitPopupEvent,
 * because the popup text reads m_EventTargetPlayer and m_EventRandNum, which it sets.
 * OnCheckPhaseEnd picks the next per-frame action and, on the multiplayer sender, packs each
 * player's position, view and train state into one RPC for the other clients. OnInitPopupUseTrain
 * fills the card popup and sets m_SkillTextFlag to false. OnMsgButtonSkill then flips that flag on
 * each press to switch the message between skill text and warp text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using static VELDANIA;


/// <summary>
/// メインゲームシーン
/// </summary>
public partial class cSceneMaingame : cScene
{
	#region メンバー関数

	/// <summary>
	/// イベント対象の決定
	/// </summary>
	private void SetEventTarget()
	{
		// Builds the identity order 0..m_PlayerCount-1 and then shuffles it in place by swapping
		// each slot with a random slot. The result is always a permutation of the player indices,
		// with no duplicates.
		int[] rand = new int[m_PlayerCount];
		for (int i = 0; i < m_PlayerCount; i++)
		{
			rand[i] = i;
		}
		for (int i = 0; i < m_PlayerCount; i++)
		{
			int a = UnityEngine.Random.Range(0, m_PlayerCount);
			int tmp = rand[i];
			rand[i] = rand[a];
			rand[a] = tmp;
		}
		for (int i = 0; i < m_PlayerCount; i++)
		{
			// Copies the order into m_EventRand. Only the first m_PlayerCount slots are written,
			// so any slots past that keep their old values.
			m_EventRand[i] = rand[i];
		}

		// イベント対象のキャラクター
		if (m_EventRand[0] == cSystem.CharacterMgr.OperatePlayerIndex)
		{
			m_EventTargetPlayer = m_EventRand[1];
		}
		else
		{
			m_EventTargetPlayer = m_EventRand[0];
		}
		// 対象カードの位置
		m_EventTargetCard = UnityEngine.Random.Range(0, 5);	// ５枚ある。
		

		cServerConnectManager.cEventData info = cSystem.DatabaseMgr.GetStationEventInfo(m_StationEventID);
		if (info != null)
		{
			// In tag match with event_type 2 and four players, the shuffled order is replaced by a
			// fixed pairing. If the operator is 0 or 1, the order starts with 2 and 3 (either
			// 2,3,0,1 or 3,2,1,0, each with equal chance). Otherwise it starts with 0 and 1.
			// Because the target is entry 0, it always comes from the pair the operator is not in.
			if (EventTagmatch)
			{
				if (info.event_type == 2)
				{
					if (m_EventRand.Length == 4)
					{
					if (cSystem.CharacterMgr.OperatePlayerIndex < 2)
					{
						m_EventRand[0] = 2;
						m_EventRand[1] = 3;
						m_EventRand[2] = 0;
						m_EventRand[3] = 1;
						if (UnityEngine.Random.Range(0, 2) == 0)
						{
							m_EventRand[0] = 3;
							m_EventRand[1] = 2;
							m_EventRand[2] = 1;
							m_EventRand[3] = 0;
						}
					}
					else
					{
						m_EventRand[0] = 0;
						m_EventRand[1] = 1;
						m_EventRand[2] = 2;
						m_EventRand[3] = 3;
						if (UnityEngine.Random.Range(0, 2) == 0)
						{
							m_EventRand[0] = 1;
							m_EventRand[1] = 0;
							m_EventRand[2] = 3;
							m_EventRand[3] = 2;
						}
					}
					m_EventTargetPlayer = m_EventRand[0];
					}
				}
			}

			// Effect-specific targets are drawn here, after the player target, so that the popup
			// and the effect code can read them later.
			switch (info.event_effect_type)
			{
				// For each player, draws random stations until one is found that is not in the
				// quest's Destination list and that passes CheckExcludeRoutes for its routes. The
				// loop repeats as many times as needed.
				case 29:	// 降ろすプレゼントを決める
				{
					var dic = cSystem.DatabaseMgr.GetStationDic();
					for (int ii = 0; ii < m_PlayerCount; ii++)
					{
						cServerConnectManager.cStationData val;
						while (true)
						{
							val = dic.ElementAt(UnityEngine.Random.Range(0, dic.Count)).Value;
							if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(val.id))
							{
								continue;
							}

							if (!CheckExcludeRoutes(val.Routes_ids()))
							{
								continue;
							}
							break;
						}
						m_EventTargetStation[ii] = val.id;

						// チュートリアルはゴンドラ駅
						if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 && m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate)
						{
							m_EventTargetStation[ii] = 286;
						}
						// チュートリアルの宇宙編データ
						else if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101 && m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate)
						{
							m_EventTargetStation[ii] = 7833;
						}
					}
					break;
				}
				case 31:	// 降ろすプレゼントを決める
				{
					// Same rejection sampling as case 29, but only one station is drawn, and it
					// goes into slot 0.
					var dic = cSystem.DatabaseMgr.GetStationDic();
					cServerConnectManager.cStationData val;
					while (true)
					{
						val = dic.ElementAt(UnityEngine.Random.Range(0, dic.Count)).Value;
						if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(val.id))
						{
							continue;
						}
						if (!CheckExcludeRoutes(val.Routes_ids()))
						{
							continue;
						}
						break;
					}
					m_EventTargetStation[0] = val.id;
					break;
				}
				case 33:	// スコアを入れ替える
				{
					// Copies each player's current point score and then shuffles the copies.
					// m_EventTargetScore therefore holds the same scores in a random order, one
					// per player slot.
					for (int ii = 0; ii < m_PlayerCount; ii++)
					{
						m_EventTargetScore[ii] = cSystem.PrefMgr.GameData.PlayerInfo[ii].Status.Point;
					}
					for (int ii = 0; ii < m_PlayerCount; ii++)
					{
						int a = UnityEngine.Random.Range(0, m_PlayerCount);
						var tmp = m_EventTargetScore[a];
						m_EventTargetScore[a] = m_EventTargetScore[ii];
						m_EventTargetScore[ii] = tmp;
					}
					break;
				}
				case 35:	// 駅から最短距離を求める
				{
					var dic = cSystem.DatabaseMgr.GetStationDic();
					// Stores triples of (station id, direction, direction). For example,
					// event_effect_value1 = 2 gives 6 entries: indices 0..2 for the first station
					// and 3..5 for the second.
					m_EventTargetClose = new int[info.event_effect_value1 * 3];
					for (int ii = 0; ii < info.event_effect_value1; ii++)
					{
						var val = dic.ElementAt(UnityEngine.Random.Range(0, dic.Count)).Value;
						// 通行止めを考慮した接続している駅を探す
						int cnt = 0;
						int[] list = new int[4];
						// Collects the direction indices 0..3 whose first next-station id is
						// positive, packing them at the front of list. cnt counts how many are
						// valid.
						for (int jj = 0; jj < 4; jj++)
						{
							int[] station_ids = val.Next_station_id(jj);
							if (station_ids[0] > 0)
							{
								list[cnt] = jj;
								cnt++;
							}
						}
						m_EventTargetClose[ii * 3] = val.id;
						// The two directions are drawn independently from the valid ones, so they
						// may be the same direction.
						m_EventTargetClose[ii * 3 + 1] = list[UnityEngine.Random.Range(0, cnt)];
						m_EventTargetClose[ii * 3 + 2] = list[UnityEngine.Random.Range(0, cnt)];
					}
					break;
				}
				case 38:	// 任意の値
				{
					// One is added because the int Random.Range excludes its maximum. For example,
					// values 1 and 3 give 1, 2 or 3.
					m_EventRandNum = UnityEngine.Random.Range(info.event_effect_value1, info.event_effect_value2 + 1);
					break;
				}
			}
		}
	}


	/// <summary>
	/// フェイズ完了判定
	/// </summary>
	private void OnCheckPhaseEnd()
	{
		SetErrorLog("OnCheckPhaseEnd" + _PlayMakerFSM.Fsm.ActiveStateName, false);
		// Before choosing the next step, clears the move button, the Pac-Man counter UI and the
		// sound state.
		SetMoveButtonActive(15, false);
		pMaingameUI.PacmonCountFalse();
		// A multiplayer client that is not the sender and is still connected waits for the
		// sender's phase-end data through Action_SyncPhaseEnd. The sender, offline play and
		// disconnected clients evaluate the phase end locally.
		if (cSystem.MultiPlayMgr.IsMultiMode && !isMultiSender && !m_OutOfConnection)
		{
			m_Action = new Func<bool>(Action_SyncPhaseEnd);
		}
		else
		{
			m_Action = new Func<bool>(Action_CheckPhaseEnd);
		}
		// Stops and clears the sound handle in m_SoundResult[34] unless a Pac-Man event has a
		// pending player change (m_PACMANChangePlayer >= 0). It is also kept when the operating
		// index is at or beyond m_PlayerCount.
		if (!EventPACMAN || m_PACMANChangePlayer < 0)
		{
			if (cSystem.CharacterMgr.OperatePlayerIndex < m_PlayerCount)	// プレイヤー5は最後のスコアを見たいので
			{
				cSystem.AudioMgr.Stop(m_SoundResult[34]);
				m_SoundResult[34] = -1;
			}
		}
		UpdateToDestinationMapLength();

		// 他のプレイヤーへの情報通知
		if (isMultiSender)
		{
			SetErrorLog("RPC_PhaseEnd Send", false);

			int cnt = cSystem.CharacterMgr.PlayerCount;
			int[] idList = new int[cnt];
			string[] modelList = new string[cnt];
			// Writes each player's live map position, view direction and train Y offset into the
			// saved PlayerInfo, so that the JSON sent below matches the current scene. The view is
			// cast to int and packed into Vector3.x, and the offset into y.
			for (int i = 0; i < cnt; i++)
			{
				cSystem.PrefMgr.GameData.PlayerInfo[i].Pos = cSystem.CharacterMgr.Player(i).pMapPos;
				cSystem.PrefMgr.GameData.PlayerInfo[i].Angle = new Vector3((int)cSystem.CharacterMgr.Player(i).now_view, cSystem.CharacterMgr.Player(i).pTrainPosOffsetY);
				// A player with no train card in use is sent as id 0.
				idList[i] = cSystem.CharacterMgr.Player(i).pUseTrainCard != null ? cSystem.CharacterMgr.Player(i).pUseTrainCard.id : 0;
				modelList[i] = cSystem.CharacterMgr.Player(i).nowTrainModelName;
				cSystem.PrefMgr.GameData.PlayerInfo[i].now_view = (int)cSystem.CharacterMgr.Player(i).now_view;
			}

			// The receiver must read this payload in the same order: card ids, model names,
			// PlayerInfo JSON, arrow queue count, time-limit flag and collected presents.
			object[] obj = new object[]{idList, modelList, LitJson.JsonMapper.ToJson(cSystem.PrefMgr.GameData.PlayerInfo),
										m_MultiArrowQueueCount, m_IsTimeLimitTurn, m_PresentGetList.ToArray()};
			m_PhotonView.RPC("RPC_PhaseEnd", PhotonTargets.Others, obj);

		}
	}
	

	/// <summary>
	/// 元からあるPopupEventの処理を上書きする
	/// </summary>
	/// <param name="popup_root"></param>
	public void OnInitPopupEvent(GameObject popup_root)
	{
		// Reads the event chosen by m_StationEventID. If there is no data, it logs a warning and
		// leaves the popup untouched.
		cServerConnectManager.cEventData info = cSystem.DatabaseMgr.GetStationEventInfo(m_StationEventID);
		if(info == null)
		{
			Debug.LogWarning("イベントデータが存在しませんでした。 StationEventID:" + m_StationEventID);
			return;
		}

		string ab = "maingame/tr_event";
		// The image asset name is the event image id padded to four digits. For example, image id
		// 12 gives "tr_event_0012".
		string asset = "tr_event_" + string.Format("{0:0000}", info.event_image_id);	// tr_event_0000
		string[] characterName = {"バラストちゃん"};
		GameObject uiChild = popup_root.transform.Find("Image/Image").gameObject;
		cGraphicAutoBind agb = uiChild.GetComponent<cGraphicAutoBind>();
		// Reuses the existing binder only when both the bundle and the asset name match. In every
		// other case, a new binder is created for the child image.
		if (agb == null || agb.AssetBundleName != ab || agb.AssetName != asset)
		{
			agb = cGraphicAutoBind.Create(uiChild, ab, asset, null, true);
		}
		// Once the texture has loaded, resizes the graphic to the image's native pixel size.
		agb.OnLoadFinished = () =>
		{
			Graphic graphic = uiChild.GetComponent<Graphic>();
			if (graphic)
			{
				graphic.SetNativeSize();
			}
		};

		// テキスト
		string[] description = info.event_description.Split('_');
		if (description.Length > 0)
		{
			switch (info.event_effect_type)
			{
				case 1:	// x駅ぶん歩く
					break;
				case 2:	// x駅ぶん歩く
				case 3:
				case 4:
					description[0] = description[0].Replace("#1", info.event_effect_value1.ToString());
					break;
				case 5:	// 出発駅まで戻る
					// Fills #1 with the quest's start station name. If that station cannot be
					// found, the placeholder stays as it is.
					cServerConnectManager.cStationData startStation = cSystem.DatabaseMgr.GetStationInfo(cSystem.PrefMgr.GameData.QuestInfo.StartStation);
					if (startStation != null)
					{
						description[0] = description[0].Replace("#1", startStation.station_name);
					}
					break;
				case 6:	// 次の駅で止まる
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 7:	// 次のプレイヤーはx回休み
					break;
				case 8:	// 上記のプレイヤーをx手前の駅に送る
					break;
				case 9:	// x駅ぶん歩く
					description[0] = description[0].Replace("#1", info.event_effect_value1.ToString());
					break;
				case 10:// x駅ぶん歩く
					description[0] = description[0].Replace("#1", info.event_effect_value1.ToString());
					break;
				case 11:// x駅ぶん歩く
					description[0] = description[0].Replace("#1", info.event_effect_value1.ToString());
					break;
				case 12:// x駅ぶん歩く
					description[0] = description[0].Replace("#1", info.event_effect_value1.ToString());
					break;
				case 13:// 指定キャラの手持ちカードを見ることができる
					break;
				case 14:// 対象のプレイヤーのカードを一枚となりに入れ替える
					// Here #1 is the name of the event target chosen in SetEventTarget, so that
					// method must have run for the current event first.
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 15:// 対象のプレイヤーをプレイヤー５の持ってる列車に移動
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 16:// 対象のプレイヤーをプレイヤー１の持ってる列車に移動
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 17:// 対象のプレイヤーをプレイヤー２の持ってる列車に移動
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 18:// 対象のプレイヤーをプレイヤー３の持ってる列車に移動
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					description[0] = description[0].Replace("#3", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 19:// 対象のプレイヤーをプレイヤー４の持ってる列車に移動
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 20:// 上記のプレイヤーのプレイヤー５のカードを一枚となりに入れ替える
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 21:// 上記のプレイヤーのプレイヤー１のカードを一枚となりに入れ替える
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					description[0] = description[0].Replace("#3", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 22:// 上記のプレイヤーのプレイヤー２のカードを一枚となりに入れ替える
					break;
				case 23:// 上記のプレイヤーのプレイヤー３のカードを一枚となりに入れ替える
					break;
				case 24:// プレイヤー１は元旅、プレイヤー２は現在目的地から一番近い駅に移動する
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 25:// プレイヤー２は最終目的地の駅に行けなかった場合現金を支払う
					// Fills #2 with the name of the last entry in the Destination list, i.e. the
					// final destination.
					int stationId = cSystem.PrefMgr.GameData.QuestInfo.Destination[cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1];
					var sta = cSystem.DatabaseMgr.GetStationInfo(stationId);
					description[0] = description[0].Replace("#2", sta.station_name);
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					description[0] = description[0].Replace("#3", info.event_effect_value1.ToString());
					break;
				case 26:// カードの好きな場所と１枚入れ替える(着いたら使いたいカードが基本だが、着く前でもOK)
					break;
				case 27:// 着いたら駅前でガチャができる
					break;
				case 28:// とあるフラグを解除する、ゴールしたら駅いける
					break;
				case 29:// １駅ぶん歩く
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 30:// プレイヤー1はプレイヤー3を出発駅に戻す
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					description[0] = description[0].Replace("#2", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					break;
				case 31:// プレイヤー1は空からセレクトした駅に搬送！
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Name);
					break;
				case 32:// 逆順の列車カードを作る
					description[0] = description[0].Replace("#1", cSystem.PrefMgr.GameData.PlayerInfo[m_EventTargetPlayer].Status.Name);
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 39:// 効果なし
					break;
				case 33:// スコアを入れ替える
					// Picks a random name from characterName. With the one entry it has now, this
					// is always the same name.
					description[0] = description[0].Replace("#1", characterName[UnityEngine.Random.Range(0, characterName.Length)]);
					break;
				case 34:// 最多x駅分歩く
					description[0] = description[0].Replace("#1", "線路くん");
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 35:// 3駅ぶん歩く
					description[0] = description[0].Replace("#1", "線路くん");
					description[0] = description[0].Replace("#2", info.event_effect_value2.ToString());
					break;
				case 36:// １駅ぶん歩く
					break;
				case 37:// x最近い駅ぶん歩く
					description[0] = description[0].Replace("#1", characterName[UnityEngine.Random.Range(0, characterName.Length)]);
					break;
				case 38:// x～y駅ぶん歩く
					description[0] = description[0].Replace("#1", "まくら木くん");
					// Shows the number drawn in case 38 of SetEventTarget, so the text matches the
					// value the effect will use.
					description[0] = description[0].Replace("#2", m_EventRandNum.ToString());
					break;
				default:
					break;
			}

			// Turns escape sequences stored in the data, such as \n, into real characters before
			// the text is shown.
			description[0] = Regex.Unescape(description[0]);
			popup_root.transform.Find("Image/Text").GetComponent<Text>().text = description[0];
		}

		// Text2 is cleared first, so a note from an earlier popup is not left on screen when this
		// description has no second part.
		popup_root.transform.Find("Image/Text2").GetComponent<Text>().text = string.Empty;
		if (description.Length > 1)
		{
			// イベント注意書き
			popup_root.transform.Find("Image/Text2").GetComponent<Text>().text = description[1];
		}
	}

	/// <summary>
	/// 元からあるPopupEventの処理を上書きする
	/// </summary>
	/// <param name="popup_root"></param>
	public void OnInitPopupSkill(GameObject popup_root)
	{
		// Looks up the skill by m_CardSkillID. If there is no data, it logs a warning and returns
		// without changing the popup.
		cServerConnectManager.cCardSkills skill = cSystem.DatabaseMgr.GetCardSkill(m_CardSkillID);
		if(skill == null)
		{
			Debug.LogWarning("スキルデータが存在しませんでした。 m_CardSkillID:" + m_CardSkillID);
			return;
		}

		string ab = "maingame/tr_event";
		// Builds the same four-digit asset name pattern as the event popup, taken from the skill's
		// image id.
		string asset = "tr_event_" + string.Format("{0:0000}", skill.image_id);		// tr_event_1001
		GameObject uiChild = popup_root.transform.Find("Image/Image").gameObject;
		cGraphicAutoBind agb = uiChild.GetComponent<cGraphicAutoBind>();
		// Rebinds the image only when the bundle or asset differs. When it loads, the graphic is
		// sized to the image's native size.
		if (agb == null || agb.AssetBundleName != ab || agb.AssetName != asset)
		{
			agb = cGraphicAutoBind.Create(uiChild, ab, asset, null, true);
		}
		agb.OnLoadFinished = () =>
		{
			Graphic graphic = uiChild.GetComponent<Graphic>();
			if (graphic)
			{
				graphic.SetNativeSize();
			}
		};

		// スキルテキスト
		string[] description = skill.description.Split('_');
		if (description.Length > 0)
		{
			description[0] = Regex.Unescape(description[0]);
			popup_root.transform.Find("Image/Text").GetComponent<Text>().text = description[0];
		}

		popup_root.transform.Find("Image/Text2").GetComponent<Text>().text = string.Empty;
		if (description.Length > 1)
		{
			// スキル注意書き
			popup_root.transform.Find("Image/Text2").GetComponent<Text>().text = description[1];
		}
	}

	/// <summary>
	/// 元からあるPopupEventの処理を上書きする
	/// </summary>
	/// <param name="popup_root"></param>
	public void OnInitPopupDestination(GameObject popup_root)
	{
		popup_root.transform.Find("Message").GetComponent<Text>().text = "目的地に到着しました";
	}

	/// <summary>
	/// 元からあるpopup_rootの処理を上書きする
	/// </summary>
	/// <param name="popup_root"></param>
	public void OnInitPopupUseTrain(GameObject popup_root, GameObject card_root, cServerConnectManager.cTrainCardData mstTrain = null)
	{
		// Runs only when the local player is the one operating. For every other player, the popup
		// is left as it is.
		if (cSystem.CharacterMgr.OperatePlayerIndex != cSystem.CharacterMgr.pMyIndex)
		{
			// 自分の操作以外は除外
			return;
		}

		// With no card passed in, the card is resolved from the operating player's TrainCard at
		// m_UseTrainIndex, and the arrow setup below is skipped.
		if(mstTrain == null)
		{
			mstTrain = cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].TrainCard[m_UseTrainIndex]);
		}
		else
		{
			pMaingameUI.go(cMaingameUI.eUIType.BackGround3).SafeSetActivate(true);

			popup_root.SetActive(true);
			GameObject arrow_right = popup_root.transform.Find("ArrowRight").gameObject;
			GameObject arrow_left = popup_root.transform.Find("ArrowLeft").gameObject;
			Dictionary <int, int> arrowList = null;
			// Chooses the lock table for the current move direction: 0 is up, 1 down, 2 left, 3
			// right.
			switch (m_AvailableCardMoveIndex)
			{
				case 0: arrowList = m_AvailableCardMoveUpLock; break;
				case 1: arrowList = m_AvailableCardMoveDownLock; break;
				case 2: arrowList = m_AvailableCardMoveLeftLock; break;
				case 3: arrowList = m_AvailableCardMoveRightLock; break;
				default: break;
			}
			int count = 0;
			// With m_LockStatus set, only entries whose value is 1 are counted. For example,
			// values {1,0,1} give 2, which shows the arrows. Without it, every entry counts.
			if (m_LockStatus)
			{
				count = arrowList.Where(elem => elem.Value == 1).Count();
			}
			else
			{
				count = arrowList.Count();
			}

			// The left and right arrows are shown only when there is more than one card to switch
			// between.
			if (count > 1)
			{
			arrow_right.SafeSetActivate(true);
			arrow_left.SafeSetActivate(true);
			}
			else
			{
			arrow_right.SafeSetActivate(false);
			arrow_left.SafeSetActivate(false);
			}
		}

		m_AvailableCardMoveCardId = mstTrain.card_id;

		BhvStopOnRoute bhv = popup_root.GetComponentInChild<BhvStopOnRoute>("VIEW_停車駅");
		if (bhv != null)
		{
			// What the stop-on-route view gets depends on the mode. The escape event passes the
			// dropped presents' keys and values, plus the session type.
			if (EventEscape)
			{
				int type = 0;
				type = cSystem.DatabaseMgr.GetEventSessions(MstEvent.event_session_id).type;
				int[] keys = new int[m_DroppedPresent.Count];
				m_DroppedPresent.Keys.CopyTo(keys, 0);
				int[] values = new int[m_DroppedPresent.Count];
				m_DroppedPresent.Values.CopyTo(values, 0);
				bhv.setup(mstTrain, keys, type, values);
			}
			else if (EventPassenger || EventMission)
			{
				int type = 0;
				type = cSystem.DatabaseMgr.GetEventSessions(MstEvent.event_session_id).type;
				List<int> keysl = new List<int>();
				List<int> valuesl = new List<int>();
				// Passenger and mission events pass the current destinations, each with value -1,
				// followed by the dropped presents with their values. Keys and values stay aligned
				// by index.
				for (int i = 0; i < cSystem.PrefMgr.GameData.QuestInfo.now目的地s.Length; i++)
				{
					keysl.Add(cSystem.PrefMgr.GameData.QuestInfo.now目的地s[i]);
					valuesl.Add(-1);
				}
				foreach (var p in m_DroppedPresent.Keys)
				{
					keysl.Add(p);
					valuesl.Add(m_DroppedPresent[p]);
				}
				bhv.setup(mstTrain, keysl.ToArray(), type, valuesl.ToArray());
			}
			else if (EventPACMAN)
			{
				// Pac-Man, tag match and coin attack pass one-element zero arrays as keys and
				// values with type 0. The normal mode passes the current destinations with a
				// single zero value.
				int[] valuesl = new int[1];
				bhv.setup(mstTrain, valuesl, 0, valuesl);
			}
			else if(EventTagmatch || isCoinAtack)
			{
				int[] keysl = new int[1];
				bhv.setup(mstTrain, keysl, 0, keysl);
			}
			else
			{
				int[] valuesl = new int[1];
				bhv.setup(mstTrain, cSystem.PrefMgr.GameData.QuestInfo.now目的地s, 0, valuesl);
			}
		}

		string str1 = string.Empty, str2 = string.Empty;
		var data1 = cSystem.DatabaseMgr.GetStationInfo(mstTrain.from_station_id);
		if (data1 != null)
		{
			str1 = data1.station_name;
		}
		var data2 = cSystem.DatabaseMgr.GetStationInfo(mstTrain.to_station_id);
		if (data2 != null)
		{
			str2 = data2.station_name;
		}

		// Shows the loading indicator while the card image may still be loading.
		GameObject imageCardloading = popup_root.transform.Find("loading").gameObject;
		if (imageCardloading != null)
		{
			imageCardloading.SetActive(true);
		}

		GameObject childCard = card_root.transform.Find("Image_Card").gameObject;
		childCard.SetActive(true);

		string card_name = CARD_ASSET_INITIAL + mstTrain.card_id.ToString("D4");
		// The card texture is rebound only when the current texture's name differs from the card
		// asset name, which is the asset prefix plus a four-digit card id. The loading indicator
		// is hidden from the load callback.
		if (childCard.GetComponent<RawImage>().texture.name != card_name)
		{
			cGraphicAutoBind agb = cGraphicAutoBind.Create(childCard, CARD_ASSETBUNDLENAME + card_name, card_name, null, true);
			agb.OnLoadFinished = () =>
			{
				imageCardloading.SetActive(false);
			};
		}

		// アニメーションのテキストにて、カードのレベルの文字が添付される
		Text imageTextLv = childCard.transform.Find("Text").gameObject.GetComponent<Text>();	// Image_Card/Text
		Text imageTextLvLevel = childCard.transform.Find("Text_Lv").gameObject.GetComponent<Text>();	// Image_Card/Text_Lv
		GameObject imageTextLvNum1 = childCard.transform.Find("Text_Lv_Num1").gameObject;	// Image_Card/Text_Lv_Num1
		GameObject imageTextLvNum2 = childCard.transform.Find("Text_Lv_Num2").gameObject;	// Image_Card/Text_Lv_Num2

		// Level text colour by card_type 0..4: types 0–3 get white and type 4 a dark brown, all at
		// alpha 230. card_type indexes this array directly.
		Color32[] color = {new Color32(255, 255, 255, 230), new Color32(255, 255, 255, 230), new Color32(255, 255, 255, 230), new Color32(255, 255, 255, 230), new Color32(93, 75, 35, 230)};
		imageTextLv.color = color[mstTrain.card_type];
		imageTextLvLevel.color = color[mstTrain.card_type];

		imageTextLvNum1.SafeSetActivate(false);		// Image_Card/Text_Lv_Num
		imageTextLvNum2.SafeSetActivate(false);		// Image_Card/Text_Lv_Num
		// At or above MAP_ALL_SIZE_Y_MAX, the step value goes in the Num2 field. Below it, Num1 is
		// used. Only one of the two is left active.
		if (mstTrain.str_step >= MAP_ALL_SIZE_Y_MAX)
		{
			// 2桁以上の場合はNum2を使う
			imageTextLvNum2.SafeSetActivate(true);	// Image_Card/Text_Lv_Num
			imageTextLvNum2.GetComponent<Text>().text = mstTrain.str_step.ToString();
			imageTextLvNum2.GetComponent<Text>().color =  color[mstTrain.card_type];
		}
		else
		{
			imageTextLvNum1.SafeSetActivate(true);	// Image_Card/Text_Lv_Num
			imageTextLvNum1.GetComponent<Text>().text = mstTrain.str_step.ToString();
			imageTextLvNum1.GetComponent<Text>().color =  color[mstTrain.card_type];
		}

		GameObject buttonAdvance = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrainMsg);	// キャラが記述
		if (buttonAdvance != null)
		{
			// 対象駅名、路線
			string[] text = mstTrain.vehicle_district_ids.Split('_');
			string routes = string.Empty;
			if (text.Length > 0)
			{
				routes = text[0] + "　";
			}
			string advanceMsg = str1;

			buttonAdvance.GetComponentInChild<Text>("Text").text = "このカードを使うと\n" + routes + advanceMsg + "駅まで\nワープします。よろしいですか？";
		}

		if (popup_root.name.Equals("PopupUseTrain"))
		{
			// スキルボタン
			GameObject buttonSkill = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrainSkillButton);
			if (buttonSkill != null)
			{
				// m_SkillStandbyTurn for this card decides the skill button: a negative value
				// hides it, 0 shows it as pressable, and a positive value shows it disabled.
				if (m_SkillStandbyTurn[m_UseTrainIndex] >= 0)
				{
					buttonSkill.SafeSetActivate(true);
					Button button = buttonSkill.transform.GetComponent<Button>();
					if (m_SkillStandbyTurn[m_UseTrainIndex] == 0)
					{
						// 押せる
						button.interactable = true;
					}
					else
					{
						button.interactable = false;
					}
				}
				else
				{
					buttonSkill.SafeSetActivate(false);
				}
			}

			// Resetting the flag means the next skill button press flips it to true and shows the
			// skill text first.
			m_SkillTextFlag = false;	// 切り替わったのでボタンの判定をもどそう

			// ボタン押したよみたいなの
			GameObject imageNext = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrainMsgNextIcon);
			if (imageNext != null)
			{
				// The next icon follows the same rule as the skill button: it is visible whenever
				// the standby value is zero or more.
				if (m_SkillStandbyTurn[m_UseTrainIndex] >= 0)
				{
					imageNext.SafeSetActivate(true);
				}
				else
				{
					imageNext.SafeSetActivate(false);
				}
			}
		}

		// 再乗車ボックスの調整
		GameObject buttonRight = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrainRightButton);
		if (buttonRight != null)
		{
			// パワーが足りない、または使用中のカードがあるときは使用不可能
			bool bFlag = CheckPower(cSystem.CharacterMgr.OperatePlayerIndex, mstTrain);
			Button button = buttonRight.transform.GetComponent<Button>();
			cPlayer player = cSystem.CharacterMgr.OperatePlayer();
			if (bFlag && player.pUseTrainCard == null)
			{
				button.interactable = true;
			}
			else
			{
				button.interactable = false;
			}
		}
	}
	/// <summary>
	/// 元からあるpopup_rootで、スキルボタンが押された時
	/// </summary>
	public void OnMsgButtonSkill()
	{
		// The card is read from the local player's data (pMyIndex) at m_UseTrainIndex. This
		// matches the card shown because the popup is only filled when the local player is
		// operating.
		cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex];
		cServerConnectManager.cTrainCardData mstTrain = cSystem.DatabaseMgr.GetTrainInfo(player.TrainCard[m_UseTrainIndex]);

		GameObject popup_root = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrainMsg);	// キャラが記述
		if (popup_root != null)
		{
			// Each press flips between the skill description and the card's warp message.
			m_SkillTextFlag = !m_SkillTextFlag;
			if (m_SkillTextFlag)
			{
				// スキル情報
				if (mstTrain.skill_id > 0)
				{
					cServerConnectManager.cCardSkills skill = cSystem.DatabaseMgr.GetCardSkill(mstTrain.skill_id);
					if (skill != null)
					{
						// Only the part of the skill description before the first '_' is shown,
						// and it is not unescaped here.
						string[] description = skill.description.Split('_');
						popup_root.GetComponentInChild<Text>("Text").text = description[0];
					}
				}
			}
			else
			{
				// カード情報
				// 対象駅名、路線
				string str2 = string.Empty;
				var data2 = cSystem.DatabaseMgr.GetStationInfo(mstTrain.from_station_id);
				if (data2 != null)
				{
					str2 = data2.station_name;
				}
				// Rebuilds the same warp message that OnInitPopupUseTrain writes, so switching
				// back shows the original text.
				string[] text = mstTrain.vehicle_district_ids.Split('_');
				string routes = string.Empty;
				if (text.Length > 0)
				{
					routes = text[0] + "　";
				}
				string advanceMsg = str2;

				popup_root.GetComponentInChild<Text>("Text").text = "このカードを使うと\n" + routes + advanceMsg + "駅まで\nワープします。よろしいですか？";
			}
		}
	}

	#endregion
}
