/*
 * Runs a train card's skill in the main game scene, from the skill button press through its
 * effects and the end of the popup. OnWatchSkill records the used train's trigger turn and runs
 * the train and skill checks. On the client that owns the action, it calls SetSkillTarget to fill
 * the shared event fields (m_EventRand, m_EventTargetCard, m_EventTargetStation) and sends them to
 * the other clients over Photon. OnSkillPopupOperate sends each effect type to SkillEffectRun,
 * either for every player but the skill user or for the user alone. SkillEffectRun changes player
 * status and sets counters and navi text that OnSkillPopupOperate2 and OnCheckSkillEnd later turn
 * into effects, messages and the FSM transition.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

/*
 * byte [] 型の定義領域
 */
using UINT = System.UInt32;		// これだけは Typedef で定義する
using DWORD = System.UInt32;
using WORD = System.UInt16;
using LONG = System.Int32;
using BYTE = System.Byte;		// System.Char
using SHORT = System.Int16;
using FLOAT = System.Single;
using DOUBLE = System.Double;
using PVOID = System.IntPtr;
using LPVOID = System.IntPtr;
using LccUINT = System.UInt32;
using LccULONG = System.UInt32;
using LSHORT = System.Int32;
using LLONG = System.Int32;
using DBG = System.Int32;
using BOOL = System.Int32;		// System.Boolean
using B8 = System.Byte;
using B16 = System.UInt16;
using B32 = System.UInt32;
using B64 = System.UInt64;

public partial class cSceneMaingame : cScene
{
	// ウォッチスキルボタンの押下
	private void OnWatchSkill()
	{
		// Stays 0 unless the local player is operating and the chosen train card has a positive
		// skill_id. Clients that reach the target-setting branch without operating therefore store
		// 0 in m_CardSkillID.
		int nSkillID = 0;
		if(cSystem.CharacterMgr.IsMyOperate == true)
		{
			cPreferenceManager.cGameDataInfo.cPlayerInfo  player_data = cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex];

			cServerConnectManager.cTrainCardData train_info = cSystem.DatabaseMgr.GetTrainInfo( player_data.TrainCard[m_UseTrainIndex] );

			// -1 marks the slot as not triggered. It is replaced by the master trigger_turn only
			// when the card has a skill and its skill row is found.
			m_SkillStandbyTurn[m_UseTrainIndex] = -1;		// 未発動

			if(train_info.skill_id > 0)
			{
				nSkillID = train_info.skill_id;
				cServerConnectManager.cCardSkills mst_card_Skill = cSystem.DatabaseMgr.GetCardSkill( train_info.skill_id );
				if( mst_card_Skill != null )
				{
					m_SkillStandbyTurn[m_UseTrainIndex] = mst_card_Skill.trigger_turn;
				}
			}

			// The train mask is updated before the power check and the skill check that follow.
			// CheckUseTrain runs only while the operating player has no train card in use.
			SetUseTrainMask();		// 使用車両の変更（反映はアニメ中）

			if(cSystem.CharacterMgr.Player(cSystem.CharacterMgr.OperatePlayerIndex).pUseTrainCard == null)
			{
				CheckUseTrain(cSystem.CharacterMgr.OperatePlayerIndex);	// 電力消費など
			}

			CheckUseSkill(cSystem.CharacterMgr.OperatePlayerIndex,false);	// スキルの効果
		}

		// Set on every client, whether or not this client computes the targets.
		m_Action = Action_WatchSkill;	// スキルポップアップは表示している状態

		//3、カード演出マスク表示
		var maskImage = pMaingameUI.go( cMaingameUI.eUIType.BackGround );
		if( maskImage != null ) { maskImage.SafeSetActivate(true); }

		m_EventCount = 0.0f;
		// Only one client computes targets: the operating player's own client, the master client
		// when the operator is a Com player, or any client when Photon is off. The other clients
		// take the non-owner branch and wait for RPC_GameSyncSkill.
		if(		cSystem.CharacterMgr.OperatePlayerIndex == cSystem.CharacterMgr.m_myIndex
			||	(PhotonNetwork.isMasterClient && cSystem.CharacterMgr.PlayerType(cSystem.CharacterMgr.OperatePlayerIndex) == cPlayer.eCharaType.Com)
			||	m_IsUsePhoton == false   )	// Comの時はMasterClientが設定する	非オンライン
		{
			m_CardSkillID = nSkillID;	// 情報の設定
			SetSkillTarget();

			if(m_IsUsePhoton == true)
			{
				// The element order here is the payload layout the other clients receive.
				// PhotonTargets.Others excludes this client, which already holds these values.
				object [] photon_data ={
										m_CardSkillID
										,m_EventRand
										,m_EventTargetStation
										,m_EventTargetCard
										,m_EventRandNum
										,m_EventTargetScore
										,m_EventTargetClose
									};
				m_PhotonView.RPC("RPC_GameSyncSkill",PhotonTargets.Others,photon_data);
			}

			PlayVoiceSe(eVoiceType.Voice_1493, 0 );		// スキル発動なの
		}
		else
		{
			// Only moves 0 to 1, so a waiting state that is already non-zero is kept.
			if(m_MultiSkillWaiting == 0)
			{
				m_MultiSkillWaiting = 1;	// 同期待ち中
			}
		}
	}

	// スキルの対象を設定
	private void SetSkillTarget()
	{
		//----------------------------
		// EventSkill
		//----------------------------

		// ランダムな配列の作成
		int [] rand_array = new int[m_PlayerCount];
		// Fills the array with 0..m_PlayerCount-1 so the swaps below produce a permutation in
		// which each index appears exactly once.
		for (int loop = 0; loop < m_PlayerCount; loop++)
		{
			rand_array[loop] = loop;
		}
		// Each slot is swapped with a random slot anywhere in the array. For example, with 3
		// players, a swap at slot 0 with num=2 turns [0,1,2] into [2,1,0].
		for (int loop = 0; loop < m_PlayerCount; loop++)
		{
			int num = UnityEngine.Random.Range(0,m_PlayerCount);
			int swap = rand_array[loop];
			rand_array[loop] = rand_array[num];
			rand_array[num] = swap;
		}
		for (int loop = 0; loop < m_PlayerCount; loop++)
		{
			// Copies the permutation into m_EventRand, which must be at least m_PlayerCount long.
			m_EventRand[loop] = rand_array[loop];
		}

		// 操作プレイヤーの対象番号を設定
		if(m_EventRand[0] == cSystem.CharacterMgr.OperatePlayerIndex)
		{
			m_EventTargetPlayer = m_EventRand[1];
		}
		else
		{
			m_EventTargetPlayer = m_EventRand[0];
		}

		// 減らすカードをランダムで決定
		m_EventTargetCard = UnityEngine.Random.Range(0,5);

		// スキル内容によって変動する
		cServerConnectManager.cCardSkills skill_data = cSystem.DatabaseMgr.GetCardSkill( m_CardSkillID );
		if( skill_data != null )
		{
			int type = skill_data.effect_type;

			// Only effect type 5 (forced warp) needs per-player destination stations.
			if(type == 5)
			{
				Dictionary<int, cServerConnectManager.cStationData> dic_station = cSystem.DatabaseMgr.GetStationDic();

				for (int loop = 0; loop < m_PlayerCount; loop++)
				{
					cServerConnectManager.cStationData stationdata = null;
					
					// Draws random stations until one is neither a current quest destination nor
					// rejected by CheckExcludeRoutes. Nothing bounds the retries, so at least one
					// station must pass both checks.
					while (true)
					{
						// ElementAt walks the dictionary up to the drawn index on each try.
						stationdata = dic_station.ElementAt(UnityEngine.Random.Range(0, dic_station.Count)).Value;
						
						if (cSystem.PrefMgr.GameData.QuestInfo.Destination.Contains(stationdata.id))
						{
							continue;
						}
						if (!CheckExcludeRoutes(stationdata.Routes_ids()))
						{
							continue;
						}
						break;
					}

					// One station is chosen per player slot, including the skill user.
					// OnSkillPopupOperate skips the user when it applies the warp.
					m_EventTargetStation[loop] = stationdata.id;		// 遷移先駅
					// For quest challenge 1 or 101, on turn 1, when the local player operates, the
					// random choice is replaced by fixed station ids.
					if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 && m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate == true)
					{
						m_EventTargetStation[loop] = 286;
					}
					else if (cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101 && m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate == true)
					{
						m_EventTargetStation[loop] = 7833;
					}
				}
			}
		}
	}

	// スキルポップアップ終了後の実行（接続中は他プレイヤーから RPC を受けるだけ）
	public void OnSkillPopupOperate()
	{
		// The operating player who used the skill, who is not necessarily the local player.
		int myIdx = cSystem.CharacterMgr.OperatePlayerIndex;		// スキル使用者
		int playerCount = m_PlayerCount;

		cServerConnectManager.cCardSkills skill_data = cSystem.DatabaseMgr.GetCardSkill( m_CardSkillID );
		if( skill_data != null )
		{
			// 共通処理
			switch(skill_data.effect_type)
			{
				case 1:		// [1] 電力とオイルを消費する
				case 2:		// [2] ターン休み
				case 3:		// [3] 使用車両故障
				case 4:		// [4] 道路封鎖
					for(int loop = 0; loop < playerCount; loop ++)
					{
						if(loop == myIdx)			// 自分自身はスキル発動者以外
						{
							continue;
						}
						SkillEffectRun(skill_data.effect_type, loop, skill_data.effect_value_1, skill_data.effect_value_2, true);
					}
				break;
				case 5:		// [5] 強制ワープ	// これらは移動発生
					// First pass: guarded players are skipped here without using up their guard.
					// Players with Consolidated other than -1 have their danger icons cleared.
					for(int id = 0; id < playerCount; id ++)
					{
						if( cSystem.PrefMgr.GameData.PlayerInfo[id].Status.WarpGuardFlag )	// スキルガード
						{
							continue;
						}
						if(cSystem.PrefMgr.GameData.PlayerInfo[id].Status.Consolidated != -1)	// 対抗中
						{
							SetConsolidatedRIcons(id);		// Danger フラグをオフ
						}
					}
						
					{
						bool setNaviFlag = false;
						string naviStr = string.Empty;
						var naviTargetStationName = new string[playerCount];
						// Second pass: the user only gets a voice. A guarded target loses its
						// one-shot WarpGuardFlag and gets a balloon. Any other target runs
						// SkillEffectRun and adds a navi line. The user is checked before the
						// guard, so the user's guard is never consumed.
						for(int loop = 0; loop < playerCount; loop ++)
						{
							if(loop == myIdx)			// スキル発動者はスキルガードチェックの前にチェック
							{
								PlayVoiceSe(eVoiceType.Voice_1522, 0 );
							}
							else if( cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.WarpGuardFlag )	// スキルガード
							{
								cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.WarpGuardFlag = false;
								SetMascotMsg(loop,"ワープを防ぎました",0, 0);//ガードは成功したイヌ
							}
							else
							{
								SkillEffectRun(skill_data.effect_type, loop, skill_data.effect_value_1, skill_data.effect_value_2, true);
							
								// SkillEffectRun already declined to queue a warp for a player
								// with Consolidated >= 0, so that player also gets no navi line.
								if(cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Consolidated >= 0)	// 対抗中はワープしない
								{
									continue;
								}
								cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(m_EventTargetStation[loop]);
								if(stationdata != null)
								{
									naviTargetStationName[loop] = stationdata.station_name;
								}
								setNaviFlag = true;
								// The station name comes from the warp target station. It is null
								// if no station data is found, and concatenation then adds
								// nothing.
								naviStr += (cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Name+"さん"+naviTargetStationName[loop]+"\n");
							}
						}
						// The suffix is always appended, but the text is shown only when at least
						// one player was listed.
						naviStr += "までワープしたー！";
						if(setNaviFlag == true)
						{
							m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
							setNaviSerif(2);
						}
					}
				break;
				// 以下、変動ステータス
				case  6:	// [ 6] 最大ターン数変動
				case  7:	// [ 7] 電力とオイルを回復
				case  8:	// [ 8] デメリットランダム
				case  9:	// [ 9] コイン獲得	
				case 10:	// [10] 電力全回復
				case 11:	// [11] オイル全回復
				case 12:	// [12] やすみにならない
				case 13:	// [13] ワープしない
				case 14:	// [14] 電力消費なし
				case 15:	// [15] 対抗妨害無効
				case 16:	// [16] ランキングマッチ制限時間変更
				case 17:	// [17] コイン乗算
				case 18:	// [18] 指定電力も回復
				case 19:	// [19] 指定オイル回復
				case 20:	// [20] 指定電力も回復
				case 21:	// [21] 目的地へのワープ
				case 22:	// [22] デメリット乗算
				case 23:	// [23] ステージデメリット変更
					SkillEffectRun(skill_data.effect_type,  myIdx, skill_data.effect_value_1, skill_data.effect_value_2);
					break;
				default:
					break;
			}
		}

		// 使用できなことになった車両チェンジ
		cMaingameUI.eUIType[] ui_type ={
										cMaingameUI.eUIType.Button_Train1_Improper
										,cMaingameUI.eUIType.Button_Train2_Improper
										,cMaingameUI.eUIType.Button_Train3_Improper
										,cMaingameUI.eUIType.Button_Train4_Improper
										,cMaingameUI.eUIType.Button_Train5_Improper
										};
		// Walks the local player's train slots, which must number no more than the five overlay
		// entries. An overlay is shown for a slot marked unusable (for example by type 3) that
		// holds a real card. This loop never hides an overlay.
		for( int loop=0; loop<cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard.Length; loop++ )
		{
			var train = pMaingameUI.go( ui_type[loop] );
			if( cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].Status.unusableDeckCard[loop] > 0 &&
				cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.pMyIndex].TrainCard[loop] > 0 )	// 正規の車両のみ
			{
				if(train != null) { train.SafeSetActivate(true); }
			}
		}
	}

	public void OnSkillPopupOperate2()
	{
		// コイン増加減少演出
		{
			bool effectFlag = false;
			// Non-zero per-player counters set by SkillEffectRun start that player's animation.
			// They are reset to 0 so each effect fires once per popup.
			for(int loop = 0; loop < 4; loop ++)
			{
				if(m_CoinUpCount[loop] != 0)
				{
					m_CoinUpCount[loop] = 0;
					SetEffectAnime(eEffectAnimeType.CoinUp,loop);
					effectFlag = true;
				}
				if(effectFlag == true)	// コイン演出の表示
				{
					PlayGameMainSe("scene/s_l_init","se13",false,(int)eSEType.SE_CoinGet);	// １回だけ
				}
			}
			// Coin-down uses one shared counter and object rather than per-player slots. The
			// enable flag stays set until the object is turned off elsewhere.
			if(m_CoinDownCount != 0)
			{
				m_CoinDownEnable = true;	// 終了時に OFF
				m_CoinDownOBJ.SafeSetActivate(true);
				m_CoinDownCount = 0;
				PlayGameMainSe("scene/s_l_init","se14",false,(int)eSEType.SE_CoinUse);	// １回だけ
			}
		}
		{
			bool effectFlag = false;
			for(int loop = 0; loop < 4; loop ++)
			{
				if(m_StaminaUpCount[loop] != 0)
				{
					m_StaminaUpCount[loop] = 0;
					SetEffectAnime(eEffectAnimeType.StaminaUp,loop);
					effectFlag = true;
				}
				if(effectFlag == true)	// バトル病演出の表示
				{
					PlayGameMainSe("scene/s_l_init","se8",false,(int)eSEType.SE_StaminaUP);		// 任意
				}
			}
			// The stamina decrease shows its object but plays no sound here.
			if(m_StaminaDownCount != 0)
			{
				m_StaminaDownEnable = true;	// 終了時に OFF
				m_StaminaDownOBJ.SafeSetActivate(true);
				m_StaminaDownCount = 0;
			}
		}

		// Point-up counters are handled like the coin counters, with no sound.
		for(int loop = 0; loop < 4; loop ++)
		{
			if(m_PointUpCount[loop] != 0)
			{
				m_PointUpCount[loop] = 0;
				SetEffectAnime(eEffectAnimeType.PointUp,loop);
			}
		}
	}

	// GachaEffect_SkillPopup で呼ぶ
	public void OnCheckSkillEnd()
	{
		cServerConnectManager.cCardSkills skill_data = cSystem.DatabaseMgr.GetCardSkill( m_CardSkillID );
		if( skill_data != null )
		{
			// Every branch ends in TransitionFSM("TRANSITION"). Types 5 and 21 hold it back until
			// the callback passed to EventWarpEffect runs, which logs around the warp.
			switch(skill_data.effect_type)
			{
				case 1:		// [1] 電力とオイルを消費する
				case 2:		// [2] ターン休み
				case 3:		// [3] 使用車両故障
				case 4:		// [4] 道路封鎖
					TransitionFSM("TRANSITION");
					break;
				case 5:		// [5] 強制ワープ	// これらは移動発生
				case 21:	// [21] 目的地へのワープ
					SetErrorLog("ワープ演出開始", false);
					StartCoroutine(EventWarpEffect(() => 
					{
						TransitionFSM("TRANSITION");
						SetErrorLog("ワープ演出終了", false);
					}));
					break;
				// 以下、ステータス変動
				case  6:	// [ 6] 最大ターン数変動
				case  7:	// [ 7] 電力とオイルを回復
				case  8:	// [ 8] デメリットランダム
				case  9:	// [ 9] コイン獲得	
				case 10:	// [10] 電力全回復
				case 11:	// [11] オイル全回復
				case 12:	// [12] やすみにならない
				case 13:	// [13] ワープしない
				case 14:	// [14] 電力消費なし
				case 15:	// [15] 対抗妨害無効
				case 16:	// [16] ランキングマッチ制限時間変更
				case 17:	// [17] コイン乗算
				case 18:	// [18] 指定電力も回復
				case 19:	// [19] 指定オイル回復
				case 20:	// [20] 指定電力も回復
				case 22:	// [22] デメリット乗算
				case 23:	// [23] ステージデメリット変更
					TransitionFSM("TRANSITION");
					break;
				default:
					TransitionFSM("TRANSITION");
				break;
			}

			// Text stored by type 21 in SkillEffectRun is shown right after the switch, without
			// waiting for the warp callback, and then cleared so it appears only once.
			if(!string.IsNullOrEmpty(m_EventEndNaviSerif))
			{
				m_TutorialController.SetValueFsm("NaviSerif", m_EventEndNaviSerif);
				setNaviSerif(2);
				m_EventEndNaviSerif = string.Empty;
			}
		}
		else
		{
			// Without skill data the flow still advances, so the popup never leaves the FSM
			// waiting.
			TransitionFSM("TRANSITION");
		}
	}

	// skill_type によってすべきことが異なる
	public void SkillEffectRun(int type,int player_id,int value1,int value2,bool multi_flag = false)
	{
		// Navi text and voices below are produced only when the target is this skill user.
		int myIdx = cSystem.CharacterMgr.OperatePlayerIndex;
		string naviStr = string.Empty;
		// Hides the coin-down object and all four per-player coin-up and stamina-up objects on
		// every call. OnSkillPopupOperate2 re-shows them from the counters.
		GameObject	p_coin_down = pMaingameUI.go(cMaingameUI.eUIType.ef_coin_down);
		if(p_coin_down != null) { p_coin_down.SafeSetActivate(false); }
		for(int loop = 0; loop < 4; loop ++)
		{
			m_CoinUpOBJ[loop].SafeSetActivate(false);
			m_StaminaUpOBJ[loop].SafeSetActivate(false);
		}

		// tg_id always equals player_id and is used only in the log line.
		int tg_id = player_id;
		SetErrorLog("SkillEffectRun(" + type +"," + player_id+"," + value1+"," + value2+")p="+player_id+",t="+tg_id, false);
		switch(type)
		{
			case 1:		// [1] 電力とオイルを消費する
				// Power and oil both drop to zero. The stamina-down effect is flagged only when
				// the local player operates or is the target.
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower = 0;
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = 0;
				if(cSystem.CharacterMgr.IsMyOperate == true || player_id == cSystem.CharacterMgr.pMyIndex)	// 自分か自分のキャラのみ
				{
					m_StaminaDownCount = 1;
				}
				break;
			case 2:		// [2] ターン休み
				// The rest guard is one-shot: it blocks this effect and is cleared.
				if( cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag )	// スキルガード
				{
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag = false;
					SetMascotMsg(player_id,"休みを防ぎました",0, 0);//ガードは成功したイヌ
				}
				else
				{
					// Rest is only raised, never shortened. A player with 2 rest turns hit by
					// value1=1 keeps 2.
					if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest < value1)	// 休み上書き
					{
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PlayerRest = value1;
					}
					if(myIdx == player_id)	// スキル使用者への表示
					{
						naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
						naviStr += value1+"ターンやすみになりました！\n";
						naviStr += "これは痛いです！";
						m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
						setNaviSerif(2);
						// Voices exist only for 1 and 3 rest turns. Other values show text only.
						if(value1 == 1)
						{
							PlayVoiceSe(eVoiceType.Voice_1494,0);			// ヤスミ(1ターン)
						}
						else if(value1 == 3)
						{
							PlayVoiceSe(eVoiceType.Voice_1495,0);			// ヤスミ(3ターン)
						}
					}
				}

				break;
			case 3:		// [3] 使用車両故障
				// 使用できないことになる車両
				cPreferenceManager.cGameDataInfo.cPlayerInfo player_info = cSystem.PrefMgr.GameData.PlayerInfo[player_id];
				// Raises each of the five deck slots to at least 2 and leaves higher values
				// unchanged. NotUseCard below gets the same treatment.
				for( int loop=0; loop<5; loop++ )
				{
					if( player_info.Status.unusableDeckCard[loop] < 2 )
					{
						player_info.Status.unusableDeckCard[loop] = 2;
					}
				}
				// With value2 == 1, a target whose train is already running is forced to alight.
				if(value2 == 1 && cSystem.CharacterMgr.Player(player_id).pUseTrainCard != null)	// 発車中の使用車両故障
				{
					SetAlighting(player_id,true,false);
				}
				for( int loop=0; loop<player_info.Status.NotUseCard.Length; loop++ )
				{
					if( player_info.Status.NotUseCard[loop] < 2 )
					{
						player_info.Status.NotUseCard[loop] = 2;
					}
				}
				break;
			case 4:		// [4] 道路封鎖
				cPlayer.eMoveType[] move_type_array = {cPlayer.eMoveType.Up,cPlayer.eMoveType.Down,cPlayer.eMoveType.Left,cPlayer.eMoveType.Right};
				// The closure is placed at the station GetNextLine returns for the target's map
				// position.
				int nstation_id = GetNextLine(cSystem.CharacterMgr.Player(player_id).pMapPos);
				// Cleared on every call, so after a multi-target run it holds only the last
				// target's entries.
				m_SetRoadClosedStatus.Clear();
				// With no course set (0), a random start direction is tried and then the next ones
				// cyclically, up to four. For example, start 3 with no route tries 0, then 1. The
				// first direction with a next station (route_line[0] > 0) is closed.
				if(cSystem.CharacterMgr.Player(player_id).pMoveCourse == 0)	// ランダム
				{
					cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(nstation_id);
					if( stationdata != null )
					{
						int rand_type = UnityEngine.Random.Range(0,4);
						for(int loop = 0; loop < 4; loop ++)
						{
							int [] route_line = stationdata.Next_station_id(rand_type);
							if(route_line[0] > 0)
							{
								// The key is station_direction_nextStation, mapped to the closure
								// strength value1.
								string set_key = nstation_id + "_" + rand_type + "_" + route_line[0];
								m_SetRoadClosedStatus[set_key] = value1;
								// For example, value1 = 2 with 4 players closes the road for 2*4+1
								// = 9.
								SetRoadClosed(nstation_id,rand_type,value1*m_PlayerCount+1);	// m_PlayerCount 枚数 + 1 枚
								break;
							}
							rand_type = (rand_type+1)%4;
						}
					}
				}
				else 
				{
					// With a course set, only the direction whose eMoveType matches it is tried.
					// If that direction has no next station, nothing is closed.
					for(int loop = 0; loop < 4; loop ++)
					{
						if(move_type_array[loop] == (cPlayer.eMoveType)cSystem.CharacterMgr.Player(player_id).pMoveCourse)	// 進行方向
						{
							cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(nstation_id);
							int [] route_line = stationdata.Next_station_id(loop);
							if(route_line[0] > 0)
							{
								string set_key = nstation_id + "_" + loop + "_" + route_line[0];
								m_SetRoadClosedStatus[set_key] = value1;
								SetRoadClosed(nstation_id,loop,value1*m_PlayerCount+1);	// m_PlayerCount 枚数 + 1 枚
								break;
							}
						}
					}
				}
				break;
				// 以下、ステータス変動処理
			case 5:		// [5] 強制ワープ
				// A warp is queued only for a player who is not consolidated (< 0). The target is
				// the station SetSkillTarget chose for that slot.
				if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0)
				{
					m_EventWarpList.Add(new cEventWarp(player_id,m_EventTargetStation[player_id]));	// スキルの処理
					cSystem.CharacterMgr.Player(player_id).pTargetDestination = 0;		// 道路リセット
				}
				break;
			// Type 6 has no effect in this method.
			case 6:		// [6] 最大ターン数変動
				break;
			case 7:		// [7] 電力とオイルを回復
				// Both values rise by value1, but only FuelPower is clamped to FUEL_MAX. int.Parse
				// throws if the master value is not an integer.
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += value1;
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower += value1;
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = Mathf.Clamp(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower, 0,int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value));
				// The stamp is set for the skill user whoever the target is.
				SetNpcStamp(myIdx,eStampUsageType.EventPowerUp);

				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += value1+"電力とオイルを回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 8:		// [8] デメリットランダム
				// Adds to the scene-wide m_SkillAddDeme, not to a per-player value.
				m_SkillAddDeme += value1;
				break;
			case 9:		// [9] コイン獲得
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Coin += value1;
				SetActiveNpcStamp(eStampUsageType.EventScoreUpOwn);
				SetDeactiveNpcStamp(eStampUsageType.EventScoreUpOther);
				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += value1+"コインゲット！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);

					PlayVoiceSe(eVoiceType.Voice_1497,0);			// コインフィーバー
				}
				// value2 1 stores player_id+1, so player 0 still gives a non-zero counter. value2
				// 2 flags the shared coin-down effect with the operator's index plus 1.
				if(value2 == 1)
				{
					m_CoinUpCount[player_id] = player_id + 1;
				}
				else if(value2 == 2)
				{
					if(cSystem.CharacterMgr.IsMyOperate == true || player_id == cSystem.CharacterMgr.pMyIndex)	// 自分か自分のキャラのみ
					{
						m_CoinDownCount = cSystem.CharacterMgr.OperatePlayerIndex + 1;
					}
				}
				break;
			case 10:	// [10] 電力全回復
				// Power is raised to POWER_MAX only when below it, so a value above max is kept.
				// Type 11 below sets fuel unconditionally.
				if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower < int.Parse(cSystem.DatabaseMgr.GetMstCommons("POWER_MAX").value)) { cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower = int.Parse(cSystem.DatabaseMgr.GetMstCommons("POWER_MAX").value); }
				SetNpcStamp(myIdx,eStampUsageType.EventPowerUp);

				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += "電力を全回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 11:	// [11] オイル全回復
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower  = int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX" ).value);
				SetNpcStamp(myIdx,eStampUsageType.EventPowerUp);

				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += "オイルを全回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 12:	// [12] やすみにならない
				// The guard flags set by types 12-15 are read by the rest, warp and consolidation
				// checks. Types 2 and 5 show that the rest and warp guards are cleared when used.
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.RestGuardFlag = true;
				break;
			case 13:	// [13] ワープしない
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.WarpGuardFlag = true;
				break;
			case 14:	// [14] 電力消費なし
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_NoPowerFlag = true;
				break;
			case 15:	// [15] 対抗妨害無効
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_ConsolidatedGuardFlag = true;
				for(int loop = 0;loop < m_PlayerCount;loop ++)
				{
					if(cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Consolidated == player_id)	// 対抗中
					{
						SetConsolidatedRIcons(loop);		// Danger フラグをオフ
					}
				}
				break;
			case 16:	// [16] ランキングマッチ制限時間変更
				// Adds to the scene-wide time limit rather than to a player.
				m_TimeLimitFixed += value1;
				break;
			case 17:	// [17] コイン乗算
				// value1 is a percentage: 50 adds 0.5 to the multiplier. Type 22 works the same
				// way.
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_ScoreTimes += (float)value1/100f;
				break;
			case 18:	// [18] 指定電力も回復
				// Restores value1 percent of the missing power, truncated. With POWER_MAX 100,
				// power 40 and value1 50: missing 60, 60*50/100f = 30, so power becomes 70. At or
				// above max nothing changes and the message shows 0.
				int elctricMax18 = int.Parse(cSystem.DatabaseMgr.GetMstCommons("POWER_MAX").value) - cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower;
				int elctricValue = 0;
				if(elctricMax18 > 0)
				{
					float calc = elctricMax18 * value1 / 100f;
					elctricValue = (int)calc;
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += elctricValue;
					if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower > int.Parse(cSystem.DatabaseMgr.GetMstCommons("POWER_MAX").value))
					{
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower = int.Parse(cSystem.DatabaseMgr.GetMstCommons("POWER_MAX").value);
					}
				}
				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += elctricValue+"電力を回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
					if(cSystem.CharacterMgr.IsMyOperate == true || player_id == cSystem.CharacterMgr.pMyIndex)	// 自分か自分のキャラのみ
					{
						PlayVoiceSe(eVoiceType.Voice_1496,0);			// 電力回復
					}
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 19:	// [19] 指定オイル回復
				// Same percentage-of-missing rule as type 18, applied to fuel against FUEL_MAX.
				int fuelMax19 = int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX").value) - cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower;
				int fuelValue = 0;
				if(fuelMax19 > 0)
				{
					float calc = fuelMax19 * value1 / 100f;
					fuelValue = (int)calc;
					cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower += fuelValue;
					if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower > int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX" ).value))
					{
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.FuelPower = int.Parse(cSystem.DatabaseMgr.GetMstCommons("FUEL_MAX" ).value);
					}
				}
				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += fuelValue+"オイルを回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 20:	// [20] 指定電力も回復
				// A flat addition with no clamp to POWER_MAX.
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.ElectricPower += value1;
				if(myIdx == player_id)	// スキル使用者への表示
				{
					naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
					naviStr += value1+"電力を回復！";
					m_TutorialController.SetValueFsm("NaviSerif", "はるか\n通常\n" + naviStr);
					setNaviSerif(2);
				}
				m_StaminaUpCount[player_id] = 1;
				break;
			case 21:	// [21] 目的地へのワープ
				// Players consolidated against the user have their danger icons cleared even if
				// the warp below does not happen.
				for(int loop = 0;loop < m_PlayerCount;loop ++)
				{
					if(cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.Consolidated == player_id)	// 対抗中
					{
						SetConsolidatedRIcons(loop);		// Danger フラグをオフ
					}
				}
				if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Consolidated < 0)
				{
					// The fallback target is the quest start station, used when no branch below
					// replaces it.
					int noEnd_destination = cSystem.PrefMgr.GameData.QuestInfo.StartStation;
					// In escape events, if any player has type 1, the target becomes player 0's
					// current station.
					if(EventEscape)
					{
						for(int loop = 0;loop < m_PlayerCount;loop ++)
						{
							if(cSystem.PrefMgr.GameData.PlayerInfo[loop].Status.type == 1)	// オバケ
							{
								noEnd_destination = cSystem.PrefMgr.GameData.PlayerInfo[0].Status.NowStation;
								break;
							}
						}
					}
					else if(EventPACMAN || EventTagmatch || isCoinAtack)		// パックマンorタグマッチ(コイン落とし)
					{
						// Picks the first dropped-present station, in dictionary order, whose
						// station value1 steps ahead holds no present. If none qualifies, the
						// start station stays.
						foreach(int key in m_DroppedPresent.Keys)
						{
							// Picks the first dropped-present station whose station value1 steps
							// ahead holds no present. If none qualifies, noEnd_destination is not
							// changed.
							if(m_DroppedPresent.ContainsKey(GetMapMoveStation(key,value1,-1)) == false)
							{
								noEnd_destination = key;
								break;
							}
						}
					}
					else
					{
						// Move counts to each current destination come from SetTransferStation2.
						// The chosen index is then applied to QuestInfo.Destination.
						int [] destination = cSystem.PrefMgr.GameData.QuestInfo.now目的地s;
						int [] destinations = new int[destination.Length];
						for(int loop = 0; loop < destination.Length; loop ++)
						{
							destinations[loop] = SetTransferStation2(destination[loop],-1,0,true);
						}
						int short_des = -1;
						int short_move = int.MaxValue;
						// Chooses the nearest destination not yet stopped at. For example, counts
						// [5,3,8] with index 1 stopped give index 0.
						for(int loop = 0; loop < destination.Length; loop ++)
						{
							if(cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.StopDestination[loop] == true)	// チェック済みの駅
							{
								continue;
							}
							if(short_move > destinations[loop])
							{
								short_des = loop;
								short_move = destinations[loop];
							}
						}
						if(short_des == -1)		// 未達成が無い時は一番近い駅へ
						{
							short_move = int.MaxValue;
							// The fallback scan starts at index 1. With one destination it finds
							// nothing, and index 0 is used below.
							for(int loop = 1; loop < destination.Length; loop ++)
							{
								if(short_move > destinations[loop])
								{
									short_des = loop;
									short_move = destinations[loop];
								}
							}
						}
						if(short_des < 0)
						{
							short_des = 0;
						}
						noEnd_destination = cSystem.PrefMgr.GameData.QuestInfo.Destination[short_des];
					}
					m_MapMoveCount = 0;		// ワープなのでカウント無し
					// The warp lands value1 steps from the chosen destination. Nothing is queued
					// unless a positive station id comes back.
					int moveStation = GetMapMoveStation(noEnd_destination,value1,-1);		// 強制ワープ場所
					m_EventOmakeMove = false;
					SetEventOmakeEffect(m_MapMoveCount);
					if(moveStation > 0)
					{
						m_EventWarpList.Add(new cEventWarp(player_id,moveStation));	// スキルの処理
						cServerConnectManager.cStationData stationdata = cSystem.DatabaseMgr.GetStationInfo(moveStation);
						// The first route becomes NowRoute. Now, Prev and TurnPrev are all set to
						// the landing station so movement starts fresh from there.
						var route_no = stationdata.Routes_ids();		// 次の線路

						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowStation = stationdata.id;
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.NowRoute   = route_no[0];
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.PrevStation = stationdata.id;
						cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.TurnPrevStation = stationdata.id;
						naviStr = cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Name+"さんが\n";
						naviStr += stationdata.station_name+"までワープ！";
						// Stored rather than shown, because OnCheckSkillEnd shows it after the
						// switch.
						m_EventEndNaviSerif = "はるか\n通常\n" + naviStr;
					}
				}
				break;
			case 22:	// [22] デメリット乗算
				cSystem.PrefMgr.GameData.PlayerInfo[player_id].Status.Skill_DemeTimes += (float)value1/100f;
				break;
			case 23:	// [23] ステージデメリット変更
				// Replaces m_SkillDeme rather than adding to it.
				m_SkillDeme = value1;
				break;
		}
		SetErrorLog("SkillEffectRun()End", false);
	}

	// スキルバルーン
	public void SetMascotMsg(int idxPlayer, string msg,int idxMascot,int type)
	{
		cMaingameUI.eUIType[] ui_type ={
										cMaingameUI.eUIType.MascotMsg1
										,cMaingameUI.eUIType.MascotMsg2
										,cMaingameUI.eUIType.MascotMsg3
										,cMaingameUI.eUIType.MascotMsg4
										};
		cPreferenceManager.cGameDataInfo.cPlayerInfo player_data = cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer];

		// The first inactive balloon of the four slots is used. When all four are active the
		// message is dropped. Type 0 prefixes the player name, type 1 shows msg as is, and any
		// other type takes a slot but sets no text.
		for(int loop = 0; loop < 4; loop ++)
		{
			var msg_obj = pMaingameUI.go( ui_type[loop] );
			if(msg_obj.GetActive() == false)
			{
				if( type == 0 )
				{
					msg_obj.transform.Find("Image/Text").GetComponent<UnityEngine.UI.Text>().text = player_data.Status.Name+"さんの\n"+msg;
					if(msg_obj != null) { msg_obj.SafeSetActivate(true); }
				}
				else if( type == 1 )
				{
					msg_obj.transform.Find("Image/Text").GetComponent<UnityEngine.UI.Text>().text = msg;
					if(msg_obj != null) { msg_obj.SafeSetActivate(true); }
				}
				break;
			}
		}
	}

	//--------------------------------------------------
	// カード報酬ポップアップ表示
	//--------------------------------------------------
	public void SetRewardPopup()
	{
		var popup = pMaingameUI.go( cMaingameUI.eUIType.PopupRewardEverybody );
		// Built from VELDANIA.RewardMission. The text stays empty unless game data and
		// clear_reward_data exist.
		var rewardMission = new cServerConnectManager.cMissionResultData(VELDANIA.RewardMission);
		string enableString = string.Empty;
		if (cSystem.PrefMgr.GameData != null && rewardMission != null && rewardMission.clear_reward_data != null)
		{
			// Five reward lists are listed in a fixed order, and null lists are skipped.
			cServerConnectManager.cRewardData[][] reward_data = { rewardMission.clear_reward_data, rewardMission.sub_clear_reward_data, rewardMission.reward_rank_match_data, rewardMission.rank_reward_data,rewardMission.drop_reward_data};
			int to_count = 0;
			for (int loop1 = 0; loop1 < reward_data.Length; loop1++)
			{
				if(reward_data[loop1] == null)
				{
					continue;
				}
				for (int loop2 = 0; loop2 < reward_data[loop1].Length; loop2++)
				{
					// to_count spans all lists, so entries are separated by newlines across lists
					// too.
					if(to_count > 0)
					{
						enableString += "\n";
					}
					cServerConnectManager.cRewardData data = reward_data[loop1][loop2];

					int item_id = data.item_id;
					switch (data.item_type)
					{
					// Types 1-3 show an item name, 4 a train card name and 5 an avatar name. Types
					// 6 and 7 show only the count. An unknown type adds no text but is still
					// counted, which leaves an empty line.
					case 1:		// コイン
					case 2:		// アイテム
					case 3:		// アイテム(For ICON)
						cServerConnectManager.cItemData item_name = cSystem.DatabaseMgr.GetItemInfo(item_id);
						enableString += (item_name.item_name + " x" + data.item_num);
						break;
					case 4:		// 車両
						cServerConnectManager.cTrainCardData train_name = cSystem.DatabaseMgr.GetTrainInfo(item_id);
						enableString += (train_name.card_name + " x" + data.item_num);
						break;
					case 5:		// アバター
						cServerConnectManager.cAvatarData avatar_name = cSystem.DatabaseMgr.GetAvatarInfo(item_id);
						enableString += (avatar_name.avatar_name + " x" + data.item_num);
						break;
					case 6:		// 電力
						enableString += "x" + data.item_num;
						break;
					case 7:		// オイル
						enableString += "x" + data.item_num;
						break;
					}
					to_count++;
				}
			}
		}

		// The message is set even when empty, before the popup is shown.
		popup.transform.GetComponentInChild<UnityEngine.UI.Text>("Body/Message1").text = enableString;

		if(popup != null) { popup.SafeSetActivate(true); }
	}
}
