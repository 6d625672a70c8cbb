/*
 * Per-frame action handlers for one player's turn in the main game scene. Each Action_ method is
 * polled and returns false while it still waits on an effect, a camera move or a timer; when it
 * finishes it usually fires a named event through TransitionFSM (such as TRANSITION, SWITCH_1 or
 * ERROR) and returns true. The handlers cover arrival, the destination effect, actor setup,
 * choosing the turn's operation, and the roulette spin that yields the step count. They share
 * scene fields such as the timers, m_RouletteAng, m_MoveCount, m_Deme and the multiplayer
 * operation queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ゲームシーン
/// </summary>
public partial class cSceneMaingame : cScene
{
	/// <summary>
	/// 到着時の演出から初期化までの処理
	/// </summary>
	/// <returns>初期化した場合はtrue</returns>
	private bool Action_ArrivalWait()
	{
		// Nothing is reset until the operating player's change effect has ended; until then the
		// method keeps returning false.
		if(!cSystem.CharacterMgr.OperatePlayer().IsChangeEffect){

			int player=cSystem.CharacterMgr.OperatePlayerIndex;

			// A player still riding a train card has the alighting button hidden and alighting
			// info cleared, so the arrival sequence starts without a pending alight.
			if(cSystem.CharacterMgr.Player(player).pUseTrainCard != null)
			{
				//降りるボタンを消す
				cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Button_alighting2),false);
				//降りる情報をクリアする
				SetAlighting(player,false,false);
			}

			// Event progress and the effect-sound flag are reset before the ARRIVAL transition, so
			// the arrival events start from the first one.
			m_EventCount=0;
			m_IsEffectSoundEmit=false;
			//到着時の演出から初期化まで
			m_EventType=5;
			GameObject goPlayerName = pMaingameUI.go(cMaingameUI.eUIType.Text_OperationPlayer);
			if(goPlayerName != null)
			{
				goPlayerName.SetActive(false);
			}
			m_EventCheck=true;
			TransitionFSM("ARRIVAL");
			m_Action=null;

			// The back-station history restarts at slot 0 with the previous station and the
			// current mileage, leaving the count at 1.
			m_BackStationCount=0;
			m_BackStation[m_BackStationCount]=cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.PrevStation;
			m_BackMileage[m_BackStationCount]=cSystem.PrefMgr.GameData.PlayerInfo[cSystem.CharacterMgr.OperatePlayerIndex].Status.Mileage;
			m_BackStationCount++;

			// Power and fuel displays are refreshed only when the local client is the one
			// operating.
			if (cSystem.CharacterMgr.IsMyOperate) {
				pMaingameUI.UpdatePowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[player].Status.ElectricPower);
				pMaingameUI.UpdateFuelPowerDisp(cSystem.PrefMgr.GameData.PlayerInfo[player].Status.FuelPower);
			}

			SetUseTrainMask();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 到着した目的地の演出と目的地アイテム削除
	/// </summary>
	/// <returns>演出終了の場合true</returns>
	private bool Action_EffectDestination()
	{
		//移動が終わるまで待機
		if(!cSystem.CameraMgr.IsAxisMoveFinished){
			return false;
		}
		
		// ミッション、イベント中は演出を出さない
		if (EventEscape || EventPACMAN || EventTagmatch || isCoinAtack) {
			// Returning here keeps m_EffectCount unchanged, so the effect cannot start while any
			// of these modes is active.
			return false;
		}

		// m_EffectCount at exactly zero marks the first frame, so the name panel, the station
		// effect and the jingle start once. Destination is indexed with m_WatchDestinationCount-1,
		// so that count must be at least 1.
		if(m_EffectCount==0f){
			//目的地の発見演出を流す
			SetStationNamePanel (cSystem.PrefMgr.GameData.QuestInfo.Destination[m_WatchDestinationCount-1],160);
			GameObject go = pMaingameUI.go(cMaingameUI.eUIType.ef_station_01);
			if(go!=null){
				cExtensions.SafeSetActivate(go, true);
			}
			PlayGameMainSe ("scene/s_l_init", "jing1", false, 3);
		}

		// Timeline: from about 0.83 s the glow branch runs on every frame, and after 3 s the
		// effect UI is hidden, TRANSITION fires and true is returned.
		m_EffectCount+=Time.deltaTime;

		if(m_EffectCount>3f){
			//すべて終わった

			GameObject go = pMaingameUI.go(cMaingameUI.eUIType.Text_DestinationStart);
			if(go!=null){
				cExtensions.SafeSetActivate(go, false);
			}
			TransitionFSM("TRANSITION");

			GameObject go2 = pMaingameUI.go(cMaingameUI.eUIType.ef_station_01);
			if(go2!=null){
				cExtensions.SafeSetActivate(go2, false);
			}
			return true;
		}
		else if(m_EffectCount>=0.8333333f) {
			//目的地を発光させる
			int id = cSystem.PrefMgr.GameData.QuestInfo.Destination[m_WatchDestinationCount-1];
			// The glow uses the station's Normal transform, or SuperExpress when Normal is
			// missing; with neither, nothing is drawn.
			Transform st = m_StationInfo[id].Normal;
			if(st==null){
				st = m_StationInfo[id].SuperExpress;
			}
			if(st!=null){
				// Coin is replaced below by a parent named "Point_" + id, so on the next frame
				// this test fails and the marker is built once per destination even though this
				// branch runs every frame after 0.83 s.
				if(m_StationInfo[id].Coin==null || m_StationInfo[id].Coin.name=="coin_platinum(Clone)"){
					// エフェクト表示
					st.localScale=VEC3.New(2.0f);
					// The root effect is created only the first time, then re-activated and
					// recoloured.
					if(st.Child("root_effect")==null){
						SetRootEffect(st);
					}
					cExtensions.SafeSetActivate(st.Child("root_effect"), true);
					SetRootEffectColor(st);

					Renderer r = TransformExt.GetComponentInChild<Renderer> (st, "point_01");
					r.material.SetColor ("_Color",Color.yellow);
					// An empty parent holds the instantiated coin prefab and sits at the station
					// position; it becomes the station's Coin even when the prefab does not load.
					GameObject parent = new GameObject ();

					// Prefab読み込み
					GameObject go = cSystem.ObjPoolMgr.GetReAttachShaderGameObject ("scene/s_m_init", "coin_platinum");
					if (go != null) {
						//高さを駅にあわせる
						GameObject child = Instantiate (go);
						cExtensions.SafeSetParent( child, parent );
						cExtensions.SafeSetActivate(child, true);
						// 脱走・PACMAN・タグマッチイベント中は目的地（点）を非表示に
						if (EventEscape || EventPACMAN || EventTagmatch) {
							cExtensions.SafeSetActivate(child, false);
						}
					}
					parent.transform.position = st.position;
					parent.name = "Point_" + id;

					m_StationInfo[id].Coin = parent;
					// Every destination entry with this station id has its map item and minimap
					// item shown.
					for(int i = 0; i < m_DestinationList.Count; i++)
					{
						if(m_DestinationList[i].id == id)
						{
							m_DestinationList[i].item.SetActive(true);
							m_DestinationList[i].minimapitem.SetActive(true);
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 選択可能な駅一覧の更新（処理なし）
	/// </summary>
	/// <returns>常にfalse</returns>
	private bool Action_DestinationUpdate()
	{
		return false;
	}

	/// <summary>
	/// ワープ時のエフェクトが終わったかどうか
	/// </summary>
	/// <returns>終わっていればtrue</returns>
	private bool Action_UseTrainWarp() {
		// Finishes once the active warp effect's Animator layer 0 is in state warp_01 with
		// normalizedTime of at least 10, that is ten passes through the clip; the effect is then
		// hidden and TRANSITION fires.
		GameObject warp = pMaingameUI.go(cMaingameUI.eUIType.ef_warp_01);
		if (warp != null && warp.activeSelf) {
			Animator anim = warp.GetComponent<Animator>();
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.IsName("warp_01")) {
				if (info.normalizedTime >= 10f) {
					cExtensions.SafeSetActivate(warp, false);
					TransitionFSM("TRANSITION");
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// ワープ中のカメラ移動が終わっているかどうか
	/// </summary>
	/// <returns>終わっていればtrue</returns>
	private bool Action_UseTrainWarpView()
	{
		// 移動が完了していない場合は処理しない
		if (!cSystem.CameraMgr.IsAxisMoveFinished) {
			return false;
		}
		// The camera move is complete, so the warp view hands over to the next state.
		TransitionFSM("TRANSITION");
		return true;
	}

	/// <summary>
	/// カメラが中央を捉え終わっているかどうか
	/// </summary>
	/// <returns>終わっていればtrue</returns>
	private bool Action_InitActor()
	{
		int operate = cSystem.CharacterMgr.OperatePlayerIndex;

		//ターン数が変更処理中なら変更待ち
		if (cSystem.CharacterMgr.IsChangingPlayer) {
			return false;
		}

		//移動要求中でカメラ移動が終わるまで待機
		if(!cSystem.CameraMgr.IsAxisMoveFinished){
			return false;
		}

		// The first polled frame only starts the timer so the camera gets a frame to show the
		// player; completion needs more than about one 60 fps frame (0.0167 s) in total.
		if(m_MaingameCount==0f){
			m_MaingameCount+=Time.deltaTime;
			//カメラがPCを映すまで待機
			return false;
		}

		m_MaingameCount+=Time.deltaTime;

		//初期化終了
		if(m_MaingameCount>0.016666668f){
			// If any of PlayerRest, Effectiveness[0], only1turn, change123turn, PowerRecoveryTimes
			// or NoPower is positive, SWITCH_1 fires and the turn label is hidden; otherwise
			// TRANSITION continues.
			if(        cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.PlayerRest>0 
				|| cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.Effectiveness[0]>0
				|| cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.only1turn>0 
				|| cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.change123turn>0
				|| cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.PowerRecoveryTimes>0
				|| cSystem.PrefMgr.GameData.PlayerInfo[operate].Status.NoPower>0
			){
				TransitionFSM("SWITCH_1");
				GameObject TurnNameText = pMaingameUI.go(cMaingameUI.eUIType.CurrentTurn);
				if(TurnNameText != null)
				{
					cExtensions.SafeSetActivate(TurnNameText, false);
				}
			}else{
				TransitionFSM("TRANSITION");
			}

			// In single play, on the sending client, or after losing connection the turn label is
			// hidden here too; other multiplayer clients keep it unless the SWITCH_1 branch hid
			// it.
			if (!cSystem.MultiPlayMgr.IsMultiMode || isMultiSender || m_OutOfConnection) {

				// ターン開始が終わっていない場合はターン開始を非表示に
				GameObject TurnNameText = pMaingameUI.go(cMaingameUI.eUIType.CurrentTurn);
				if(TurnNameText != null)
				{
					cExtensions.SafeSetActivate(TurnNameText, false);
				}
			}
			//白フェードを非表示に
			GameObject go = pMaingameUI.go(cMaingameUI.eUIType.BackGround);
			if(go!=null){
				cExtensions.SafeSetActivate(go, false);
			}
			//白フェードタッチ無効化を非表示に
			GameObject go2 = pMaingameUI.go(cMaingameUI.eUIType.BackGroundTouch);
			if(go2!=null){
				cExtensions.SafeSetActivate(go2, false);
			}
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// ターンの操作を決める処理
	/// カメラが中央を捉え終わっているかどうか
	/// </summary>
	/// <returns>ターンの操作を決定した場合はtrue</returns>
	private bool Action_OperateTurn()
	{
		//操作できなくなった時間に操作中に宣言の強制処理
		if(m_IsTimeLimitTurn)
		{
			// ERROR fires, but the method goes on below, so a later TransitionFSM in the same call
			// can also run.
			cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.Button_roulette), false);
			cExtensions.SafeSetActivate(pMaingameUI.go(cMaingameUI.eUIType.ef_turn_btn), false);
			TransitionFSM("ERROR");
		}

		int player=cSystem.CharacterMgr.OperatePlayerIndex;
		cPreferenceManager.cGameDataInfo.cPlayerInfo pPlayerData=cSystem.PrefMgr.GameData.PlayerInfo[player];
		cPlayer pPlayer=cSystem.CharacterMgr.Player(player);


		//自分の操作
		if (cSystem.CharacterMgr.IsMyOperate && !m_RelyFlag) {
			m_RouletteCnt++;
			return false;
		}else{

			//マルチ対戦モードでシミュレートするフラグがONなら
			if(cSystem.MultiPlayMgr.IsMultiMode && !isMultiSender && !m_OutOfConnection){

				if(m_MultiOperateQueue.Count > 0)
				{
					SetErrorLog("Queue="+m_MultiOperateQueue[0]+" name="+_PlayMakerFSM.Fsm.ActiveStateName);

					//降りるコマンドだった場合はランダムの降りる行動を抑止する
					if (cSystem.CharacterMgr.OperatePlayerIndex >= m_PlayerCount && m_MultiOperateQueue[0] == 1) {
						//基本行動

						// ワープ予約有りの場合はワープを予約
						if(m_WarpSet[cSystem.CharacterMgr.OperatePlayerIndex]>MAP_STATION_START_INDEX_MAX) {
							m_EventWarpList.Add (new cEventWarp (cSystem.CharacterMgr.OperatePlayerIndex, m_WarpSet[cSystem.CharacterMgr.OperatePlayerIndex]-MAP_STATION_START_INDEX_MAX));
							TransitionFSM("WARP_WAIT");
						}else{
							TransitionFSM("SWITCH_5");
						}

						// The fixed step count is 6 + m_TurnCount - 1: turn 1 gives 6, turn 3
						// gives 8.
						m_MoveCount = 6+m_TurnCount-1;

						m_Deme = 6+m_TurnCount-1;
						m_AddDeme = 0;
						m_SkillDeme = 0;
						m_SupportDeme = 0;
						m_SkillAddDeme = 0;

						//PACMANの対象プレイヤーなら3でカウント
						if( m_PACMANChangePlayer>=0 && cSystem.PrefMgr.GameData.PlayerInfo[player].Status.type==3)
						{
							m_MoveCount = 3;
							m_Deme = 3;
						}
						//ブーストの処理
						int boost = 0;
						// Each player whose UseBoost equals MAP_ALL_SIZE_Y_MAX changes the count:
						// the first sets it to 3, overriding the PACMAN value, and each further
						// one subtracts 1. Two such players give 2; four give 0, which the clamp
						// below raises to 1.
						for(int i = 0; i < m_PlayerCount; i++){

							if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == MAP_ALL_SIZE_Y_MAX){
								if(boost == 0) {
									m_MoveCount= 3;
									m_Deme = 3;
								}
								else {
									m_MoveCount--;
									m_Deme--;
								}
								boost++;
							}
						}


						//進む歩数表示を変更する。
						if(m_MoveCount<1){
							m_MoveCount= 1;
						}

						if(m_Deme<1){
							m_Deme=1;
						}

						pMaingameUI.UpdateTurnDisp(m_MoveCount);

						return true;
					}

					//スキルポイント使った行動
					switch(m_MultiOperateQueue[0]){
					case 0:
						TransitionFSM("SWITCH_1");
						break;
					case 2:
						TransitionFSM("TRAINWARP");
						break;
					case 4:
						CheckAlighting(player,pPlayerData.Status.NowStation);
						TransitionFSM("SWITCH_8");
						break;
					case 5:
						TransitionFSM("USE_SKILL");
						break;
					}
					m_MultiOperateQueue.RemoveAt(0);
					return true;
				}
				return false;
			}

			//チュートリアル中は自由移動
			if(m_TutorialController != null && IsPlayingTutorial()){
				TransitionFSM("SWITCH_1");
				return true;
			}

			//プレイ人数外の操作
			if (cSystem.CharacterMgr.OperatePlayerIndex >= m_PlayerCount) {
				if(pPlayer.pUseTrainCard!=null){
					if(pPlayerData.Status.NPC()!=null || (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag)){
						SetErrorLog("降りる",false);
						CheckAlighting(player,pPlayerData.Status.NowStation);
						TransitionFSM("SWITCH_8");
						return true;
					}
				}

				// ワープ予約有りの場合はワープを予約
				if(m_WarpSet[cSystem.CharacterMgr.OperatePlayerIndex]>MAP_STATION_START_INDEX_MAX) {
					m_EventWarpList.Add (new cEventWarp (cSystem.CharacterMgr.OperatePlayerIndex, m_WarpSet[cSystem.CharacterMgr.OperatePlayerIndex]-MAP_STATION_START_INDEX_MAX));
					TransitionFSM("WARP_WAIT");
				}else{
					TransitionFSM("SWITCH_5");
				}

				m_MoveCount = 6+m_TurnCount-1;

				m_Deme = 6+m_TurnCount-1;
				m_AddDeme = 0;
				m_SkillDeme = 0;
				m_SupportDeme = 0;
				m_SkillAddDeme = 0;

				//PACMANの対象プレイヤーなら3でカウント
				if( m_PACMANChangePlayer>=0 && cSystem.PrefMgr.GameData.PlayerInfo[player].Status.type==3)
				{
					m_MoveCount = 3;
					m_Deme = 3;
				}
				//ブーストの処理
				int boostCount = 0;
				for(int i = 0; i < m_PlayerCount; i++){

					if(cSystem.PrefMgr.GameData.PlayerInfo[i].Status.UseBoost == MAP_ALL_SIZE_Y_MAX){
						if(boostCount == 0) {
							m_MoveCount= 3;
							m_Deme = 3;
						}
						else {
							m_MoveCount--;
							m_Deme--;
						}
						boostCount++;
					}
				}

				//進む歩数表示を変更する。
				if(m_MoveCount<1){
					m_MoveCount= 1;
				}

				if(m_Deme<1){
					m_Deme=1;
				}

				pMaingameUI.UpdateTurnDisp(m_MoveCount);

				// The sending client sends m_Deme and the whole m_WarpSet array to the other
				// clients through RPC_GameSyncDiceNumber.
				if(isMultiSender)
				{
					object[] param = {-1, m_Deme, 0, m_WarpSet};
					m_PhotonView.RPC("RPC_GameSyncDiceNumber", PhotonTargets.Others, param);
				}

				return true;
			}

			//乗っているカードがある場合
			if(pPlayer.pUseTrainCard!=null){
				//NPC処理
				if(pPlayerData.Status.NPC()!=null || (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag)){
					bool f = false;
					//タグマッチ・コインアタックイベントの場合はコインのゴール判定をスルーする
					if( EventTagmatch || isCoinAtack)
					{
						int nCheck = System.Array.IndexOf(pPlayer.pUseTrainCard.Via_station_ids(),pPlayer.pTargetDestination);

						//目的地に辿り着けないカードの場合は目的地に到着した事にしない
						if(nCheck < 0){
							f = true;
						}
					}
					// The NPC alights at its reserved station. In the listed event modes, or in
					// passenger mode when PassengerCount sums to zero, the target destination is
					// then recalculated.
					if(pPlayerData.Status.ReserveStation==pPlayerData.Status.NowStation || f){

						SetErrorLog("降りる",false);
						CheckAlighting(player,pPlayerData.Status.NowStation);
						TransitionFSM("SWITCH_8");

						if(EventTagmatch || isCoinAtack || EventPACMAN || (EventPassenger && System.Linq.Enumerable.Sum(pPlayerData.Status.PassengerCount)==0) )
						{
							//イベントで目的地を変えたプレイヤーが到着したらプレイヤーが逃げていた場所を目的地にする
							SetTargetDestination();
						}

						return true;
					}
				}

				//それ以外は普通に自由移動
				cSystem.CharacterMgr.OperatePlayer().SetChangeMoveButton(true);

				TransitionFSM("SWITCH_1");
				return true;
			}
			//NPC処理
			if(pPlayerData.Status.NPC()!=null || (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag)){

				// nSelectPos stays -1 unless a card is chosen, and the second reservation slot is
				// cleared on every decision.
				int nSelectPos=-1;

				pPlayerData.Status.ReserveCard2=-1;
				pPlayerData.Status.ReserveStation2=-1;
				
				//最短距離になるトレインカード使用判定
				int maxmileage2 = Getカード使用最短距離(pPlayer.pTargetDestination,player);
				bool b2 = false;
				b2 = (maxmileage2 < SetTransferStation2(pPlayer.pTargetDestination,-1,0,true));

				//最短距離になる場合は、歩数を進む代わりに２枚目のカードを使って最短距離になる場合は使う
				if(b2 && !m_ComUseCardTurn){
					m_ComUseCardTurn=true;

					// 指定カードをカード２に指定
					nSelectPos=pPlayerData.Status.ReserveCard;

					//2がを使う確率をいじる
					if (VELDANIA.MstMission.card_rule == 0) {
						int id = pPlayerData.TrainCard[nSelectPos];
						cServerConnectManager.cTrainCardData db = cSystem.DatabaseMgr.GetTrainInfo(id);
						if (db != null) {
							int[] si = db.Via_station_ids();
							int[] s = db.Stop_station_ids();

							int nIndex = System.Array.IndexOf(si,pPlayerData.Status.NowStation);
							if(nIndex>=0){
								for(int m2=nIndex;m2<si.Length;m2++){
									int mm = System.Array.IndexOf(s,si[m2]);
									if(mm>=0){
										//現在地に止まるか確認
										int nn2 = System.Array.IndexOf(s,pPlayerData.Status.ReserveStation);
										int g2=nn2;

										//現行を使った場合より早いときだけトレインを使う。
										if(g2>(m2-nIndex) + Mathf.Abs(nn2-mm)){

											nSelectPos=-1;

											// us is rolled from 0 to 99 against a percent rate (50
											// for a relayed local player). Forcing it to 9999 for
											// a PACMAN type-3 player means the card is never used.
											int us = UnityEngine.Random.Range (0, 100);
											int us2 = 0;
											if (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag) {
												us2 = 50;
											} else {
												us2 = (cSystem.PrefMgr.GameData.PlayerInfo[player].Status.NPC()).card_use_rate2;
											}
											if(EventPACMAN && cSystem.PrefMgr.GameData.PlayerInfo[player].Status.type==3){
												us = 9999;
											}
											if(us<us2){
												SetErrorLog("移動の時にカードを使う:"+pPlayerData.Status.ReserveCard+","+pPlayerData.Status.ReserveStation);
												pPlayerData.Status.ReserveCard2=pPlayerData.Status.ReserveCard;
												pPlayerData.Status.ReserveStation2=pPlayerData.Status.ReserveStation;
											}
										}
										break;
									}
								}
							}
						}

					}
				}

				// The same roll decides the first card, this time against card_use_rate.
				int us3 = UnityEngine.Random.Range (0, 100);
				int us4 = 0;
				if (cSystem.CharacterMgr.IsMyOperate && m_RelyFlag) {
					us4 = 50;
				} else {
					us4 = pPlayerData.Status.NPC().card_use_rate;
				}
				if(EventPACMAN && cSystem.PrefMgr.GameData.PlayerInfo[player].Status.type==3){
					us3 = 9999;
				}
				//最短距離でないがカードを使う場合
				if(nSelectPos>=0 && cSystem.CharacterMgr.Player(player).pUseTrainCard==null && us3<us4){

					m_UseTrainIndex=nSelectPos;

					SetErrorLog("ワープ:"+nSelectPos);

					TransitionFSM("SWITCH_10");
					return true;
				}
			}
			// Every path without a card choice falls back to free movement.
			TransitionFSM("SWITCH_1");
			return true;
		}
	}

	/// <summary>
	/// ルーレットの表示開始演出
	/// </summary>
	/// <returns>演出を終えた場合はtrue</returns>
	private bool Action_StartRoulette()
	{
		// The roulette grows by 0.055 per 1/60 s and is capped at 1.1, which is reached at about
		// 0.333 s (0.333 × 0.055 × 60 ≈ 1.1). Meanwhile the board spins by m_RouletteAddAng each
		// frame.
		m_RouletteStartCount+=Time.deltaTime;

		if(m_RouletteStartCount>0.333333343f){
			//最新の盤面に
			GameObject go = pMaingameUI.go(cMaingameUI.eUIType.Roulette);
			if(go!=null){
				cExtensions.SafeSetActivate(go, true);
				go.transform.localScale = Vector3.one;
			}
			GameObject go2 = pMaingameUI.go(cMaingameUI.eUIType.Roulette3D);
			if(go2!=null){
				cExtensions.SafeSetActivate(go2, true);
				// 2816 equals 1.1 × 2560, the 3D roulette's scale at full growth.
				go2.SetLocalScale(2816);
	
			}
			//遷移を施す
			TransitionFSM("TRANSITION");
			return true;
		}

		GameObject w = pMaingameUI.go(cMaingameUI.eUIType.Roulette);
		if(w!=null){
			cExtensions.SafeSetActivate(w, true);
		}
		GameObject w2 = pMaingameUI.go(cMaingameUI.eUIType.Roulette3D);
		if(w2!=null){
			cExtensions.SafeSetActivate(w2, true);
		}

		//ルーレットを大きくする
		float fTemp =m_RouletteStartCount*(0.055f)*60f;
		if(fTemp>1.1f){
			fTemp=1.1f;
		}
		w.SetLocalScale(fTemp);
		w2.SetLocalScale(fTemp * 2560);

		GameObject go3 = pMaingameUI.go(cMaingameUI.eUIType.RouletteBoard3D);
		if(go3!=null){
			//回す
			m_RouletteAng+=m_RouletteAddAng;
			// The angle is wrapped back into 0 to 360: 365 becomes 5 and -3 becomes 357.
			if(m_RouletteAng>360.0f) {
				m_RouletteAng%=360.0f;
			}else if(m_RouletteAng<0.0f) {
				m_RouletteAng+=360.0f;
			}
			go3.transform.SetLocalAngleY(-m_RouletteAng);
			// The count is reset on every spin-up frame, so operation counting starts from zero
			// afterwards.
			m_RouletteCnt=0;
		}

		//初期のルーレットを回す
		return false;
	}

	/// <summary>
	/// ルーレット操作中のカウントを進める
	/// </summary>
	/// <returns>常にfalse</returns>
	private bool Action_OperateRoulette()
	{
		// This never finishes by itself; another state must move the machine on.
		m_RouletteCnt++;
		return false;
	}

	/// <summary>
	/// ルーレットが回り終わったかどうか
	/// </summary>
	/// <returns>回り終わっていればtrue</returns>
	private bool Action_WatchrRoulette()
	{

		// While m_fTargetChangeTime still equals MINI_MAP_IMAGE_X, a queued 1 on a receiving
		// client ends the roulette at once. Sender-simulated or disconnected play instead gets a
		// 0.7 s stop time.
		if(m_fTargetChangeTime==MINI_MAP_IMAGE_X){
			//キュー情報がなければ即抜ける
			//通信対戦モードでシミュレートするフラグがONなら
			if( (!cSystem.CharacterMgr.IsMyOperate && isMultiSender) || m_OutOfConnection){
				m_fTargetChangeTime = 0.7f;
			}else if(m_MultiOperateQueue.Count > 0 && m_MultiOperateQueue[0] == 1)
			{
				m_MultiOperateQueue.RemoveAt(0);
				m_RouletteCnt = 0;

				TransitionFSM("TRANSITION");
				return true;
			}
		}

		int player=cSystem.CharacterMgr.OperatePlayerIndex;

		GameObject go = pMaingameUI.go(cMaingameUI.eUIType.RouletteBoard3D);
		if(go!=null){
			float delta = Time.deltaTime;
			// Once elapsed time reaches the target, the roulette enters its stopping phase. A step
			// with m_RouletteCnt at 0 sets it to -1, and the increment below brings it back to 0,
			// so steps repeat on every frame.
			if(m_fTargetChangeDurationTime+delta>=m_fTargetChangeTime){

				m_fTargetChangeDurationTime+=delta;
				if(m_fTargetChangeDurationTime>m_fTargetChangeTime){
					m_fTargetChangeDurationTime=m_fTargetChangeTime;
				}


				//回す処理がメインでカウント処理する場合はこちらを参照
				if(m_RouletteCnt==0){
					// Stop test: 125 % 60 = 5 ≤ 20 stops the wheel; 150 % 60 = 30 keeps it
					// turning. m_RouletteSuberi must first count down to 0.
					if((m_RouletteAng % 60.0f <= 20.0f) && m_RouletteSuberi==0 ){
						TransitionFSM("TRANSITION");
						return true;
					}
					if(m_RouletteSuberi>0){
						m_RouletteSuberi--;
					}
					//差分計算
					float t = m_fTargetChangeDurationTime/m_fTargetChangeTime;

					Vector3 vecStart = new Vector3(m_RouletteAddAng,0f,0f);
					Vector3 vecEnd = new Vector3(0.0f,0.0f,0.0f);

					Vector3 vecNow =  Library.Common.cUtility.LerpVector3(vecStart,vecEnd,t);

					//徐々に遅くするイージングを行う
					if( vecNow.x <= 0.0f && vecNow.x>= -5.0f ) {
						vecNow.x = -5.0f;
					}else if(vecNow.x >= 0.0f && vecNow.x <= 5.0f ) {
						vecNow.x = 5.0f;
					}

					//回す
					m_RouletteAng+=m_RouletteAddAng;
					if(m_RouletteAng>360.0f) {
						m_RouletteAng%=360.0f;
					}else if(m_RouletteAng<0.0f) {
						m_RouletteAng+=360.0f;
					}
					//Transformを回しているので注意する
					go.transform.SetLocalAngleY(-m_RouletteAng);

					m_RouletteCnt=-1;
				}


				m_RouletteCnt++;
				return false;
			}

			//経過時間に差分時間を代入
			m_fTargetChangeDurationTime+=delta;


			if(m_fTargetChangeDurationTime>m_fTargetChangeTime){
				m_fTargetChangeDurationTime=m_fTargetChangeTime;
			}

			//差分計算
			float t2 = m_fTargetChangeDurationTime/m_fTargetChangeTime;


			Vector3 vecStart2 = new Vector3(m_RouletteAddAng,0f,0f);
			Vector3 vecEnd2 = new Vector3(0.0f,0.0f,0.0f);

			Vector3 vecNow2 =  Library.Common.cUtility.LerpVector3(vecStart2,vecEnd2,t2);

			//回す
			m_RouletteAng+=m_RouletteAddAng;
			if(m_RouletteAng>360.0f) {
				m_RouletteAng%=360.0f;
			}else if(m_RouletteAng<0.0f) {
				m_RouletteAng+=360.0f;
			}

			//ルーレットの区切るのSE
			if( (m_RouletteAng % 60.0f) == 0.0f ){
				PlayGameMainSe ("scene/s_l_init", "se34", false, 18);
			}

			//Transformを回しているので注意する
			go.transform.SetLocalAngleY(-m_RouletteAng);

		}else{
			//ルーレットを消す
			GameObject go2 = pMaingameUI.go(cMaingameUI.eUIType.Roulette);
			if(go2!=null){
				cExtensions.SafeSetActivate(go2, false);
			}
			GameObject go3 = pMaingameUI.go(cMaingameUI.eUIType.Roulette3D);
			if(go3!=null){
				cExtensions.SafeSetActivate(go3,false);
			}


			//遷移を施す
			TransitionFSM("TRANSITION");

			//今回進む歩数を決定する
			m_MoveCount = (int)(m_RouletteAng/60f+1);
			//進む歩数表示を変更する。
			if(m_MoveCount>6){
				m_MoveCount=6;
			}
			pMaingameUI.UpdateTurnDisp(m_MoveCount);

			return true;
		}

		//次の引き先に合わせた初期のルーレットを回す
		return false;
	}

}
