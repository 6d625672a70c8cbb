/*
 * Drives the main game screen's popups, ranking displays, effect icons, background music and the
 * setup that follows a deck selection, all as members of the partial cSceneMaingame scene. Most
 * methods read shared state from cSystem.PrefMgr.GameData (player info and quest info) and write
 * it into UI objects fetched through pMaingameUI.go by type. SetRanking sorts the players through
 * veldania.順位 and stores each rank, while SetRankingPopup and SetRankingIcon read ranks back from
 * that same sorter, so they show the order of its latest sort. The event mission lists
 * m_EventMissionId, m_EventMissionChara and m_EventMissionClear grow together, and an entry's
 * position in them is also the suffix of its spawned row's name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// Opens the train-use popup for deck slot index. On the local player's own turn it first
	/// checks the in-game train card against the saved deck, and on a mismatch it leaves any Photon
	/// room and shows an error popup whose button runs SetToTitle, returning before the FSM
	/// transition.
	/// </summary>
	public void SetUsePopupTrain(int index)
	{
		m_UseTrainIndex = index;
		if(cSystem.CharacterMgr.IsMyOperate)
		{
			// Five slots match the five deck entries; a slot stays null when its card id is not in
			// the user's card list, so the check below then treats that null entry as a mismatch.
			cServerConnectManager.cReceiveGetCard.cTrainCardGetData[] UserTrainCards = new cServerConnectManager.cReceiveGetCard.cTrainCardGetData[5];

			for (int i = 0; i < 5; i++)
			{
				// Finds the user card whose user_train_card_id equals the deck's id for slot i; -1
				// means the deck refers to a card that is not in the user's list.
				int n = Array.FindIndex(
					cSystem.PrefMgr.UserData.UserCard.Data,
					cur => cur.user_train_card_id == cSystem.PrefMgr.UserData.Deck.DeckSaveData[m_deckId].train_card_ids[i]);

				if (n != -1)
				{
					UserTrainCards[i] = cSystem.PrefMgr.UserData.UserCard.Data[n];
				}
			}

			// Passes only if slot index holds a card and that card's train_card_id equals the
			// TrainCard the game data holds for this player in the same slot; either failing case
			// aborts.
			if (UserTrainCards[index] == null || cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard[index] != UserTrainCards[index].train_card_id)
			{
				if (PhotonNetwork.inRoom == true)
				{
					PhotonNetwork.LeaveRoom();
				}

				CreatePopup_SingleButton(
					string.Empty,
					"エラーが発生しましたので\nホームに戻ります。",
					"ＯＫ",
					SetToTitle);
				return;
			}
		}

		GameObject popup = pMaingameUI.go(cMaingameUI.eUIType.PopupUseTrain);
		if (popup != null)
		{
			cMaingameUI.eUIType[] UI_Type = new cMaingameUI.eUIType[5] {
				cMaingameUI.eUIType.PopupUseTrainCard1,
				cMaingameUI.eUIType.PopupUseTrainCard2,
				cMaingameUI.eUIType.PopupUseTrainCard3,
				cMaingameUI.eUIType.PopupUseTrainCard4,
				cMaingameUI.eUIType.PopupUseTrainCard5
			};
			// Only the panel for the chosen slot is shown and initialized and the other four are
			// hidden, e.g. index 2 activates PopupUseTrainCard3.
			for (int i = 0; i < UI_Type.Length; i++)
			{
				GameObject panel = pMaingameUI.go(UI_Type[i]);
				if (i == m_UseTrainIndex)
				{
					panel.SetActive(true);
					OnInitPopupUseTrain(popup, panel, null);
				}
				else
					panel.SetActive(false);
			}

			// The WEST area shows "navi"; every other area value shows "navi2".
			if (cSystem.PrefMgr.UserData.Basic.AreaType == (int)cnEast_West.cnEast_West_Define.WEST)
			{
				popup.transform.Find("navi").gameObject.SafeSetActivate(true);
				popup.transform.Find("navi2").gameObject.SafeSetActivate(false);
			}
			else
			{
				popup.transform.Find("navi2").gameObject.SafeSetActivate(true);
				popup.transform.Find("navi").gameObject.SafeSetActivate(false);
			}

			GameObject objStamina = popup.transform.Find("stamina").gameObject;
			GameObject objFuel = popup.transform.Find("FuelIcon").gameObject;
			GameObject numStamina1 = popup.transform.Find("sutamina_num1").gameObject;
			GameObject numStamina2 = popup.transform.Find("sutamina_num2").gameObject;
			// All cost indicators are hidden first, so a zero cost or missing train data leaves
			// none of them visible.
			objStamina.SafeSetActivate(false);
			objFuel.SafeSetActivate(false);
			numStamina1.SafeSetActivate(false);
			numStamina2.SafeSetActivate(false);

			cServerConnectManager.cTrainCardData trainData
				= cSystem.DatabaseMgr.GetTrainInfo(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].TrainCard[index]);
			if (trainData != null)
			{
				// Cost comes from ecost when dmu_flag is 0 and from fcost otherwise; the same flag
				// later picks the stamina icon or the fuel icon.
				int val = 0;
				if (trainData.dmu_flag == 0)
				{
					val = trainData.ecost;
				}
				else
				{
					val = trainData.fcost;
				}
				// UseItem 3 divides the cost by 4 and UseItem 4 divides it by 10, both rounding
				// up, so a cost of 13 becomes 4 under item 3 and 2 under item 4.
				if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseItem == 3)
				{
					val = (int)Math.Ceiling(val / 4.0f);
				}
				else if (cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.UseItem == 4)
				{
					val = (int)Math.Ceiling(val / 10.0f);
				}

				//値が0以下ならバーの表示を無くす
				if (val > 0)
				{
					//実費とダイヤ実費どっちか
					if (trainData.dmu_flag == 0)
					{
						objStamina.SafeSetActivate();
					}
					else
					{
						objFuel.SafeSetActivate();
					}

					// The ones digit goes in num1 and the tens digit is shown only when it is
					// nonzero, so 23 shows 2 and 3 while 7 shows only 7.
					if (numStamina1 != null)
					{
						numStamina1.SetActive(true);
						numStamina1.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/num_power/num_power_" + val % 10) as Texture2D;
					}
					if (val / 10 > 0 && numStamina2 != null)
					{
						numStamina2.SetActive(true);
						numStamina2.GetComponent<RawImage>().texture = Resources.Load("Texture/UI/MainGame/fix/num_power/num_power_" + val / 10) as Texture2D;
					}
				}
			}
		}

		//TOPへ戻るボタンとサイコロを非表示
		pMaingameUI.go(cMaingameUI.eUIType.Button_roulette).SafeSetActivate(false);
		pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn).SafeSetActivate(false);

		// Reached only after the popup is prepared; the mismatch path above returns before this
		// transition.
		TransitionFSM("TRANSITION");
	}

	/// <summary>
	/// Looks up challenge data once from the quest's ChallengeLevel and ChallengeNum and pushes
	/// that same data into both mission popups.
	/// </summary>
	public void SetMissionPopup()
	{
		cPreferenceManager.cGameDataInfo.cQuestStartInfo QuestInfo = cSystem.PrefMgr.GameData.QuestInfo;
		cServerConnectManager.cChallengeMissionData challengeData
			= cSystem.DatabaseMgr.GetChallengeInfo(
				QuestInfo.ChallengeLevel,
				QuestInfo.ChallengeNum);

		for (int i = 0; i < 2; ++i)
		{
			GameObject popup = null;
			if (i == 0)
			{
				popup = pMaingameUI.go(cMaingameUI.eUIType.PopupMission);
			}
			else
			{
				popup = pMaingameUI.go(cMaingameUI.eUIType.PopupMission2);
			}

			if (popup != null)
			{
				cChallengePopup popupChallenge = popup.GetComponent<cChallengePopup>();
				popupChallenge.SetStatus(challengeData);
			}
		}
	}

	/// <summary>
	/// id is taken as 1-based: with three missions, id 2 picks Missions[1], while ids above the
	/// count wrap by modulo, so id 5 picks Missions[2] because 5 % 3 is 2.
	/// </summary>
	public void SetEventMissionPopup(int id, int chara_idx)
	{
		cServerConnectManager.cEventMissions[] Missions = cSystem.DatabaseMgr.GetEventMissionsChara(chara_idx);

		if (id <= Missions.Length)
		{
			id = Missions[id - 1].id;
		}
		else
		{
			id = Missions[id % (Missions.Length)].id;
		}

		// The three lists are appended together so that one position describes one mission;
		// SetEventMissionClear relies on that position.
		m_EventMissionId.Add(id);
		m_EventMissionChara.Add(chara_idx);
		m_EventMissionClear.Add(false);

		GameObject popup = null;
		popup = pMaingameUI.go(cMaingameUI.eUIType.PopupEventMission);

		if (popup != null)
		{
			GameObject parent = popup.Child("Frame/ScrollView/Content");
			if (parent == null)
			{
				return;
			}

			GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Maingame/EventMissionPrefab"));
			if (obj != null)
			{
				cServerConnectManager.cEventMissions data = cSystem.DatabaseMgr.GetEventMissions(id);

				obj.SafeSetParent(parent);
				obj.SafeSetActivate();
				obj.GetComponent<cEventMissionPopup>().SetStatus(data, chara_idx);
				// The suffix is the new entry's position, e.g. the third mission added becomes
				// EventMissionPrefab_2, which SetEventMissionClear(2) looks up.
				obj.name = "EventMissionPrefab_" + (m_EventMissionId.Count() - 1);
				RectTransform trans = obj.GetComponent<RectTransform>();
				// Setting both anchors at the top left pins the row to the content's top-left
				// corner.
				trans.anchorMin = new Vector2(0.0f, 1.0f);
				trans.anchorMax = new Vector2(0.0f, 1.0f);

				var longPress = obj.GetComponent<cLongPress>();
				if (longPress)
				{
					longPress.AddEvent(cLongPress.eCallBackType.Complete, () =>
					{
						// The component is fetched when the long press completes, so
						// CheckEventMissionState gets the MissionId the row holds at that moment.
						cEventMissionPopup script = obj.GetComponent<cEventMissionPopup>();
						if (script != null)
						{
							CheckEventMissionState(script.MissionId);
						}
					});
				}
			}
		}
	}

	/// <summary>
	/// Marks the list entry cleared even when the popup or row is missing; the row is found by the
	/// same suffix SetEventMissionPopup gave it.
	/// </summary>
	public void SetEventMissionClear(int index)
	{
		m_EventMissionClear[index] = true;
		GameObject popup = null;
		popup = pMaingameUI.go(cMaingameUI.eUIType.PopupEventMission);

		if (popup != null)
		{
			GameObject child = popup.Child("Frame/ScrollView/Content/EventMissionPrefab_" + index);
			if (child == null)
			{
				return;
			}
			child.GetComponent<cEventMissionPopup>().SetClear(true);
		}
	}

	/// <summary>
	/// Fills the ranking popup in rank order: bar i+1 shows the player that veldania.順位.ByRank(i)
	/// returns for position i.
	/// </summary>
	public void SetRankingPopup()
	{
		int i;
		GameObject ForeObj;
		GameObject RankingParent = pMaingameUI.go(cMaingameUI.eUIType.PopupRanking);

		// Bars past the player count are hidden, so with three players only RankingBar4 is hidden.
		for (i = m_PlayerCount; i < 4; i++)
		{
			ForeObj = RankingParent.Child("RankingBar" + (i + 1));
			ForeObj.SafeSetActivate(false);
		}


		for (i = 0; i < m_PlayerCount; i++)
		{
			int p = veldania.順位.ByRank(i);
			cPreferenceManager.cGameDataInfo.cPlayerInfo player = cSystem.PrefMgr.GameData.PlayerInfo[p];
			int rank = veldania.順位.ByIndex(p);

			ForeObj = RankingParent.Child("RankingBar" + (i + 1));

			// 左のスタンプ
			Transform target = ForeObj.transform.Child("Avatar_base");
			// Each player's stamp is moved onto the avatar base of the bar that player landed in,
			// so stamps follow ranking order rather than player order.
			GameObject stamp = RankingParent.Child(string.Format("ND_Stamp/RMG_Stamp{0}P", p + 1));
			stamp.transform.position = target.position;

			// 自分なら背景を水色
			if (p == cSystem.CharacterMgr.pMyIndex)
			{
				Sprite sprite = Resources.Load<Sprite>("Texture/UI/MainGame/fix/icon_btn_base_02");
				var image = ForeObj.GetComponentInChild<Image>("Base");
				image.sprite = sprite;
			}

			// In tag match every rank from 2 up is shown as rank 1, e.g. rank 3 loads icon_rank_02
			// instead of icon_rank_04.
			if(EventTagmatch == true && rank >= 2)
			{
				rank = 1;
			}

			ForeObj.GetComponentInChild<RawImage>("Image_Rank").texture = Resources.Load("Texture/UI/Graphics/Common/icon_rank_0" + (rank + 1)) as Texture2D;
			ForeObj.GetComponentInChild<RawImage>("Icon").texture = Resources.Load("Texture/UI/Graphics/Common/player_icon/icon_num_player_0" + (p + 1)) as Texture2D;
			ForeObj.GetComponentInChild<Text>("Text_name").text = player.Status.Name;
			int iPoint = player.Status.Point;
			// PACMAN scales Point by EvPointRate, truncates, then subtracts EvPointSub, so 100 at
			// 1.5 minus 20 shows 130; tag match and coin attack show Coin instead.
			if(EventPACMAN == true)
			{
				iPoint = (int)(iPoint * player.Status.EvPointRate);
				iPoint -= player.Status.EvPointSub;
			}
			else if(EventTagmatch == true || isCoinAtack == true)
			{
				iPoint = player.Status.Coin;
			}
			ForeObj.GetComponentInChild<Text>("Text_point").Text(iPoint);

			GameObject avatarObj = ForeObj.Child("Avatar_base/Avatar");
			if (avatarObj != null)
			{
				cAvatarIcon avatarScript = avatarObj.GetComponent<cAvatarIcon>();
				avatarScript.SetAvatarID(player.Status.Avatar, true);
			}

			GameObject prankFrameObj = ForeObj.Child("Avatar_base/PRankFrame");
			if (prankFrameObj != null)
			{
				Image prankFrame = prankFrameObj.GetComponent<Image>();
				// PRank indexes m_PRankFrames directly, and the frame image is disabled when that
				// entry is null so the frame stays hidden.
				prankFrame.sprite = m_PRankFrames[player.Status.PRank];
				prankFrame.enabled = prankFrame.sprite != null;
			}

			// PACMAN hides the secondary score icon, tag match and coin attack swap it for the
			// item_2 sprite, and other modes leave it unchanged.
			if (EventPACMAN == true)
			{
				GameObject ScoreIcon = ForeObj.Child("Icon2");
				if (ScoreIcon != null)
				{
					ScoreIcon.SafeSetActivate(false);
				}
			}
			else if (EventTagmatch == true || isCoinAtack == true)
			{
				GameObject ScoreIcon = ForeObj.Child("Icon2");
				if (ScoreIcon != null)
				{
					ScoreIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Item/item_2");
				}
			}

		}
	}

	/// <summary>
	/// Requests the bundle-held BGM for the given type, stopping at once when it already matches
	/// cSystem.now_bgm_type.
	/// </summary>
	public void ChangeSound(eBgmType bgm)
	{
		if (cSystem.now_bgm_type == (cSystem.eBgmType)bgm)
		{
			return;
		}
		cDatabaseManager.cAssetBundleDataInfo SoundInfo = cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init");
		// The type is recorded before the bundle lookup, so a repeat call with the same type
		// returns at the first check whether or not a load was requested.
		cSystem.now_bgm_type = (cSystem.eBgmType)bgm;
		//サウンドの分割チェック
		if (SoundInfo == null)
		{
			return;
		}

		string soundName = null;
		// A type without a case leaves soundName null and requests nothing, though now_bgm_type
		// has still changed.
		switch (bgm)
		{
			case eBgmType.Home: soundName = "bgm2"; break;
			case eBgmType.Game: soundName = "bgm3"; break;
			case eBgmType.Result: soundName = "bgm4"; break;

			case eBgmType.BulletTrain: soundName = "bgm5"; break;      //新幹線行路
			case eBgmType.LimitedExpress: soundName = "bgm6"; break;   //特急行路
			case eBgmType.RapidExpress: soundName = "bgm7"; break;     //快速行路
			case eBgmType.StationMaster: soundName = "bgm8"; break;    //駅長
			case eBgmType.Gatya: soundName = "bgm9"; break;			   //ガチャ

			default: break;
		}

		if (soundName != null)
		{
			cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, "scene/s_l_init", soundName, SoundInfo.Hash, SoundInfo.CRC);
		}
	}

	/// <summary>
	/// Sorts all players, passing 0 as the last argument only when the current event session's type
	/// is Zaiseki and 1 otherwise, including when MstEvent is null, then copies each player's rank
	/// into both m_PlayerRank and Status.GameRanking.
	/// </summary>
	public void SetRanking()
	{
		if (VELDANIA.MstEvent != null)
		{
			if (cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id).type == (int)cSceneMaingame.eEventSessionType.Zaiseki)
			{
				veldania.順位.Sort(cSystem.PrefMgr.GameData.QuestInfo.Rule, cSystem.PrefMgr.GameData.PlayerInfo, 0);
			}
			else
			{
				veldania.順位.Sort(cSystem.PrefMgr.GameData.QuestInfo.Rule, cSystem.PrefMgr.GameData.PlayerInfo, 1);
			}
		}
		else
		{
			veldania.順位.Sort(cSystem.PrefMgr.GameData.QuestInfo.Rule, cSystem.PrefMgr.GameData.PlayerInfo, 1);
		}


		for (int player_index = 0; player_index < m_PlayerCount; player_index++)
		{
			int iRank = veldania.順位.ByIndex(player_index);
			m_PlayerRank[player_index] = iRank;
			cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.GameRanking = iRank;
		}
	}

	/// <summary>
	/// Each rank icon sits in its player's own slot, so slot 0 is player 0 and not first place;
	/// during tag match the icons are neither shown nor updated.
	/// </summary>
	public void SetRankingIcon()
	{
		for (int player_index = 0; player_index < m_PlayerCount; player_index++)
		{
			GameObject uiObj = null;

			switch (player_index)
			{
				case 0:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_Rank1); break;
				case 1:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_Rank2); break;
				case 2:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_Rank3); break;
				case 3:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_Rank4); break;
			}
			if (!EventTagmatch)
			{
				uiObj.SafeSetActivate();
				// The rank from ByIndex is treated as zero-based here, so rank 0 loads
				// main_icon_rank_01.
				uiObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/UI/MainGame/fix/main_icon_rank_0" + (veldania.順位.ByIndex(player_index) + 1));
			}
		}
	}

	public void SetEffectItemIcon()
	{
		for (int player_index = 0; player_index < m_PlayerCount; player_index++)
		{
			GameObject uiObj = null;

			switch (player_index)
			{
				case 0:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_EffectItem1); break;
				case 1:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_EffectItem2); break;
				case 2:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_EffectItem3); break;
				case 3:
					uiObj = pMaingameUI.go(cMaingameUI.eUIType.Icon_EffectItem4); break;
			}

			// A nonzero UseBoost takes precedence over UseItem, and the sprite name pads the value
			// to two digits, so UseBoost 3 loads item_boost03; with neither set the icon is
			// hidden.
			if (cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.UseBoost != 0)
			{
				uiObj.SafeSetActivate();
				uiObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Event/item_boost" + string.Format("{0:00}", cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.UseBoost));
			}
			else if (cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.UseItem != 0)// ブーストなしかつ効果アイテムを使用していたら
			{
				uiObj.SafeSetActivate();
				uiObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/UI/Graphics/Event/item_ef" + string.Format("{0:00}", cSystem.PrefMgr.GameData.PlayerInfo[player_index].Status.UseItem));
			}
			else
			{
				uiObj.SafeSetActivate(false);
			}
		}
	}

	/// <summary>
	/// Starts the point, coin or stamina rise effect for player pid, 0 to 3; each effect keeps its
	/// per-player state in its Enable, Time and Pos arrays.
	/// </summary>
	public void SetEffectAnime(eEffectAnimeType type, int pid)
	{
		cMaingameUI.eUIType[] UIType = new cMaingameUI.eUIType[4]
		{
			cMaingameUI.eUIType.MemberState1,
			cMaingameUI.eUIType.MemberState2,
			cMaingameUI.eUIType.MemberState3,
			cMaingameUI.eUIType.MemberState4
		};

		GameObject MainObj = pMaingameUI.go(cMaingameUI.eUIType.MainUI_Header);	//右上メニュー
		// The start position is the header's local position plus the member-state panel's, e.g. a
		// header at (100, 300) and a panel at (-40, -20) give (60, 280).
		Vector2 MainObjPos = new Vector2(MainObj.transform.localPosition.x, MainObj.transform.localPosition.y);

		GameObject UIObj = pMaingameUI.go(UIType[pid]);	//ポイント背景
		if (type == eEffectAnimeType.PointUp)
		{
			m_PointUpEnable[pid] = true;
			// Turning the object off before on re-runs its enable, so an effect that is already
			// playing starts over.
			m_PointUpOBJ[pid].SafeSetActivate(false);
			m_PointUpOBJ[pid].SafeSetActivate(true);
			m_PointUpTime[pid] = 0.0f;
			m_PointUpPos[pid] = new Vector2(MainObjPos.x + UIObj.transform.localPosition.x, MainObjPos.y + UIObj.transform.localPosition.y);
		}
		else if (type == eEffectAnimeType.CoinUp)
		{
			m_CoinUpEnable[pid] = true;
			m_CoinUpOBJ[pid].SafeSetActivate(false);
			m_CoinUpOBJ[pid].SafeSetActivate(true);
			m_CoinUpTime[pid] = 0.0f;
			m_CoinUpPos[pid] = new Vector2(MainObjPos.x + UIObj.transform.localPosition.x, MainObjPos.y + UIObj.transform.localPosition.y);
		}
		else if (type == eEffectAnimeType.StaminaUp)
		{
			m_StaminaUpEnable[pid] = true;
			m_StaminaUpOBJ[pid].SafeSetActivate(false);
			m_StaminaUpOBJ[pid].SafeSetActivate(true);
			m_StaminaUpTime[pid] = 0.0f;
			m_StaminaUpPos[pid] = new Vector2(MainObjPos.x + UIObj.transform.localPosition.x, MainObjPos.y + UIObj.transform.localPosition.y);
		}

		//アイコン点滅状態を戻しておく
		GameObject flagstate = GameObject.Find("SceneMaingame/UI/Canvas4/ef_icon" + pid);
		if (flagstate != null)
			flagstate.SafeSetActivate(false);
	}

	public void SetEffectAnimePoint(int pid)
	{
		SetEffectAnime(eEffectAnimeType.PointUp, pid);
	}

	public void SetEffectAnimeCoin(int pid)
	{
		SetEffectAnime(eEffectAnimeType.CoinUp, pid);
	}

	public void SetEffectAnimeStamina(int pid)
	{
		SetEffectAnime(eEffectAnimeType.StaminaUp, pid);
	}

	/// <summary>
	/// Targets the operating player, while the Deactive variant targets every other player whose
	/// user_id is 0; both forward to SetNpcStamp(int, params).
	/// </summary>
	private void SetActiveNpcStamp(params cStamp.eType[] stamp_type)
	{
		SetNpcStamp(cSystem.CharacterMgr.OperatePlayerIndex, stamp_type);
	}

	private void SetDeactiveNpcStamp(params cStamp.eType[] stamp_type)
	{
		for (int i = 0; i < m_PlayerCount; i++)
		{
			if (i != cSystem.CharacterMgr.OperatePlayerIndex)
			{
				if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.user_id == 0)
				{
					SetNpcStamp(i, stamp_type);
				}
			}
		}
	}

	private void SetNpcStamp(params cStamp.eType[] stamp_type)
	{
		SetNpcStamp(-1, stamp_type);
	}

	/// <summary>
	/// The eStampUsageType overloads map the usage type through NPC_STAMP_LIST by its byte value
	/// before forwarding.
	/// </summary>
	private void SetActiveNpcStamp(eStampUsageType stamp_type)
	{
		SetActiveNpcStamp(NPC_STAMP_LIST[(byte)stamp_type]);
	}

	private void SetDeactiveNpcStamp(eStampUsageType stamp_type)
	{
		SetDeactiveNpcStamp(NPC_STAMP_LIST[(byte)stamp_type]);
	}

	private void SetNpcStamp(eStampUsageType stamp_type)
	{
		SetNpcStamp(-1, NPC_STAMP_LIST[(byte)stamp_type]);
	}

	private void SetNpcStamp(int index, eStampUsageType stamp_type)
	{
		SetNpcStamp(index, NPC_STAMP_LIST[(byte)stamp_type]);
	}

	private void SetNpcStamp(int index, params cStamp.eType[] stamp_type)
	{
		//鼻につくので削除
	}

	/// <summary>
	/// A positive diff replays the local player's stamina rise effect, a negative diff sets the
	/// single stamina-down flag and shows its object, and zero does nothing.
	/// </summary>
	void FOrceStaminaEffect(int diff)
	{
		if (diff > 0)
		{
			SetEffectAnime(eEffectAnimeType.StaminaUp, cSystem.CharacterMgr.pMyIndex);
		}
		else if (diff < 0)
		{
			m_StaminaDownEnable = true;
			m_StaminaDownOBJ.SafeSetActivate(true);
		}
	}

	/// <summary>
	/// Caps the turn at the limit, so with LimitTurn 20 a request of 25 sets m_TurnCount to 20,
	/// then redraws the turn display.
	/// </summary>
	void ForceTurnChange(int turn)
	{
		m_TurnCount		= (turn > cSystem.PrefMgr.GameData.QuestInfo.LimitTurn) ? cSystem.PrefMgr.GameData.QuestInfo.LimitTurn : turn;
		pMaingameUI.UpdateLimitTurnDisp(m_TurnCount, cSystem.PrefMgr.GameData.QuestInfo.LimitTurn);
	}

	/// <summary>
	/// Keeps the limit at least the current turn, so with m_TurnCount 12 a request of 10 sets
	/// LimitTurn to 12.
	/// </summary>
	void ForceLimitTurnChange(int turn)
	{
		cSystem.PrefMgr.GameData.QuestInfo.LimitTurn		= (turn < m_TurnCount) ? m_TurnCount : turn;
		pMaingameUI.UpdateLimitTurnDisp(m_TurnCount, cSystem.PrefMgr.GameData.QuestInfo.LimitTurn);
	}

	/// <summary>
	/// Overwrites the operating player's points and redraws that player's point display.
	/// </summary>
	void ForcePlayerPointsChange(int points)
	{
		cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Point = points;
		pMaingameUI.UpdatePointDisp(cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Point, cSystem.CharacterMgr.OperatePlayerIndex);
	}

	/// <summary>
	/// After a deck choice, sets the next action to destination update, places coins on destination
	/// stations unless an event mode applies, and sets up the turn's buttons.
	/// </summary>
	private void OnDeckSelectOperate()
	{
		//次の行路決定↓
		m_Action = Action_DestinationUpdate;

		//デッキ選択したら、コインを置きなおす
		if (EventPACMAN || EventTagmatch || isCoinAtack)
		{
		}
		else if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Length == 1)//デフォルトで1つしかDestinationが無いとき、最後の周回になるのでCoinは上書き
		{
			// Reached when no event mode applies and exactly one destination is left; the flag
			// marks it as the last one, and the loop below runs once for it.
			cSystem.PrefMgr.GameData.QuestInfo.LastDestinationFlag = true;
			//コインを配置し直す
			for (int i = 0; i < cSystem.PrefMgr.GameData.QuestInfo.Destination.Length; i++)
			{
				int id = cSystem.PrefMgr.GameData.QuestInfo.Destination[i];
				// The Normal station transform is preferred and SuperExpress is the fallback.
				Transform stationTran = m_StationInfo[id].Normal;
				if (stationTran == null)
				{
					stationTran = m_StationInfo[id].SuperExpress;
				}
				// Each coin is a child of a new empty object placed at the station and named
				// Point_ plus the id; that parent, not the coin, is stored as the station's Coin.
				GameObject parent = new GameObject();
				GameObject coinOBJ = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "coin_platinum");
				if (coinOBJ != null)
				{
					GameObject obj = GameObject.Instantiate(coinOBJ) as GameObject;
					obj.SafeSetParent(parent);
					obj.SafeSetActivate();
					// In escape or PACMAN mode the coin object exists but stays hidden.
					if (EventEscape || EventPACMAN)
					{
						obj.SafeSetActivate(false);
					}
				}
				parent.transform.position = stationTran.position;
				parent.name = "Point_" + id;
				m_StationInfo[id].Coin = parent;

				if (!EventEscape && !EventPACMAN)
				{
					// Outside those modes the marker is scaled to 2, gets a root effect created
					// once and then reused, and its point_01 renderer turns yellow.
					stationTran.localScale = VEC3.New(2.0f);
					//未取得
					if (TransformExt.Child(stationTran, "root_effect") == null)
					{
						SetRootEffect(stationTran);
					}
					TransformExt.Child(stationTran, "root_effect").SafeSetActivate();
					SetRootEffectColor(stationTran);
					var renderer = TransformExt.GetComponentInChild<Renderer>(stationTran, "point_01");
					renderer.material.SetColor("_Color", Color.yellow);
				}
				else
				{
					var stationData = cSystem.DatabaseMgr.GetStationInfo(id);

					// Otherwise the marker color follows the station's event type: Power cyan with
					// the station renamed Power_ plus its id, Gambling red, Event yellow, Jamming
					// magenta, any other type white.
					int coinType = GetStationEventType(stationData.event_type);
					var after_color = Color.white;
					switch (coinType)
					{
						case (int)eEventType.Power:
							after_color = Color.cyan;
							stationTran.name = "Power_" + stationData.id;
							break;

						case (int)eEventType.Gambling:
							after_color = Color.red;
							break;

						case (int)eEventType.Event:
							after_color = Color.yellow;
							break;

						case (int)eEventType.Jamming:
							after_color = Color.magenta;
							break;
					}
					Transform child = TransformExt.Child(stationTran, "point_01");
					Renderer target_renderer = child.GetComponent<Renderer>();
					if (target_renderer != null && target_renderer.material != null)
					{
						target_renderer.material.SetColor("_Color", after_color);
					}
				}
			}
		}
		else
		{
			//確定していないDestinationにはゴールドコイン
			for (int i = 0; i < cSystem.PrefMgr.GameData.QuestInfo.Destination.Length - 1; i++)
			{
				// Gold coins go to every destination except the last, e.g. with three destinations
				// only positions 0 and 1 get one.
				int id = cSystem.PrefMgr.GameData.QuestInfo.Destination[i];
				Transform stationTran = m_StationInfo[id].Normal;
				if (stationTran == null)
				{
					stationTran = m_StationInfo[id].SuperExpress;
				}
				GameObject parent = new GameObject();
				GameObject coinOBJ = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "coin_gold");
				if (coinOBJ != null)
				{

					GameObject obj = GameObject.Instantiate(coinOBJ) as GameObject;
					obj.SafeSetParent(parent);
					obj.SafeSetActivate();
					if (EventEscape || EventPACMAN)
					{
						obj.SafeSetActivate(false);
					}
				}
				parent.transform.position = stationTran.position;
				parent.name = "Point_" + id;
				m_StationInfo[id].Coin = parent;
			}
		}

		// Button setup is skipped entirely in everybody mode.
		if (!VELDANIA.isEverybody)
		{
			// Photon, multi-solo and multi modes show the stamp button, hide the mission button
			// and relabel the mission menu button; only Photon and multi mode get the 60-second
			// turn limit.
			if (m_IsUsePhoton || cSystem.MultiPlayMgr.IsMultiSolo || cSystem.MultiPlayMgr.IsMultiMode)
			{
				GameObject StampUI = pMaingameUI.go(cMaingameUI.eUIType.Button_D_Stamp);
				if (StampUI != null)
				{
					StampUI.SafeSetActivate(true);
				}

				GameObject MissionUI = pMaingameUI.go(cMaingameUI.eUIType.Button_D_Mission);
				if (MissionUI != null)
				{
					MissionUI.SafeSetActivate(false);
				}

				//ミッション⇒メニュー
				GameObject MenuUI = pMaingameUI.go(cMaingameUI.eUIType.Button_Mission);
				if (MenuUI != null)
				{
					GameObject TextObj = MenuUI.Child("Text");
					if (TextObj != null)
					{
						Text PopupButtonText = TextObj.GetComponent<Text>();
						if (PopupButtonText != null)
						{
							PopupButtonText.text = "メニュー";
						}
					}
				}


				if (m_IsUsePhoton || cSystem.MultiPlayMgr.IsMultiMode)
				{
					SetTurnTimeLimitActive(true, 60f);
				}
			}
			else
			{
				// Offline solo play shows the mission button, hides the stamp button and turns the
				// turn limit off.
				GameObject MissionUI = pMaingameUI.go(cMaingameUI.eUIType.Button_D_Mission);
				if (MissionUI != null)
				{
					MissionUI.SafeSetActivate(true);
				}

				GameObject StampUI = pMaingameUI.go(cMaingameUI.eUIType.Button_D_Stamp);
				if (StampUI != null)
				{
					StampUI.SafeSetActivate(false);
				}

				SetTurnTimeLimitActive(false, 60f);
			}

			GameObject MapUI = pMaingameUI.go(cMaingameUI.eUIType.Button_D_Map);
			if (MapUI != null)
			{
				MapUI.SafeSetActivate(true);
			}

			if (IsPlayingTutorial())
			{
				m_SwipeProc.SetSwipeDisActive();
			}

			if (EventPACMAN == true)
			{
				// PACMAN starts when the operating player is the local player, when this client is
				// master and the operating player is Com, or when Photon is not in use.
				if (cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex
				|| (PhotonNetwork.isMasterClient == true && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com)
				|| m_IsUsePhoton == false)
				{
					SetPACMAN(true);
				}
			}
		}
	}

}
