/*
 * Runs the warp sequence for the players queued in m_EventWarpList and handles contact between a
 * player and a ghost or pacman that fills that queue. EventWarpEffect moves the camera, starts one
 * EventWarpStartEffect coroutine per entry and counts their callbacks, then applies the warp
 * status and does the same with EventWarpEndEffect before restoring the camera and emptying the
 * queue. AttackGhost either queues each affected player's pre-picked m_WarpSet target and draws a
 * new one through GetRandomWarp, or converts a type 3 ghost to type 2, relocates it with
 * SetGhostStation and awards a doubling score. m_EventWarpList and m_WarpSet are the state the two
 * paths share.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// The Class cSceneMaingame.
/// </summary>
public partial class cSceneMaingame : cScene {

	/// <summary>
	/// ワープエフェクトの再生
	/// </summary>
	public IEnumerator EventWarpEffect(UnityAction finish_action) {

		// With nothing queued the callback still fires, so a caller waiting on it is released at
		// once.
		if (m_EventWarpList.Count == 0) {
			if (finish_action != null) finish_action();
			yield break;
		}

		// カメラの現在ターゲット取得
		Transform cameraTarget = cSystem.CameraMgr.NowTarget;
		// 操作権がある人が含まれるか
		bool isOperater = false;
		// The camera is moved only when the operating player is not among the warped players; with
		// the operator included, cameraMove starts false and the wait below is skipped.
		for (int i = 0; i < m_EventWarpList.Count; ++i) {
			if (m_EventWarpList[i].PlayerID != cSystem.CharacterMgr.OperatePlayerIndex) continue;
			isOperater = true;
			break;
		}

		// カメラ操作中
		bool cameraMove = !isOperater;
		if ( isOperater == false ) {
			// The finish event is the only thing that clears cameraMove, so it must be registered
			// before SetTarget starts the 0.25 second move.
			cSystem.CameraMgr.ClearMoveFinishEvent();
			cSystem.CameraMgr.AddMoveFinishEvent(() => { cameraMove = false; });
			cSystem.CameraMgr.SetTarget(m_EventWarpList[0].Player.transform, 0.25f, Vector3.zero, 0f);

			if (m_EventWarpList[0].Player.pModel != null) {
				Transform trainObject = m_EventWarpList[0].Player.pModel.Child("Train/Train");
				if (trainObject != null) { trainObject.SafeSetActivate(true); }
			}
		}
		// カメラの移動待ち
		while ( cameraMove ) { yield return null; }
		// Dropping the target leaves the camera where the move ended while the effects play.
		cSystem.CameraMgr.SetTarget(null, 0f, Vector3.zero, 0f);

		// エフェクト終了数
		int effectEnd = 0;
		// フォーカスを当てるインデックス
		int viewIdx = 0;

		// エフェクト再生
		for (int i = 0; i < m_EventWarpList.Count; ++i) {
			// Every exit path of EventWarpStartEffect invokes the callback, so effectEnd reaches
			// the list count even when an asset is missing and the wait loop cannot stall on a
			// failed effect.
			StartCoroutine(EventWarpStartEffect(m_EventWarpList[i], () => { ++effectEnd; }));
			// viewIdx ends as the last entry belonging to the operator, or 0 if none belongs to
			// it; that entry's destination station is framed next.
			if (m_EventWarpList[i].PlayerID == cSystem.CharacterMgr.OperatePlayerIndex) {
				viewIdx = i;
			}
		}
		// エフェクト終了待ち
		while ( effectEnd < m_EventWarpList.Count ) { yield return null; }

		// ワープが完了したとみなして状態生成
		for (int i = 0; i < m_EventWarpList.Count; ++i) {
			// Warp status is applied to all entries before any end effect begins.
			setStatusWarp(m_EventWarpList[i].PlayerID, m_EventWarpList[i].id駅, false);
		}

		if (m_StationInfo.ContainsKey(m_EventWarpList[viewIdx].id駅))
		{
	        Transform station = m_StationInfo[m_EventWarpList[viewIdx].id駅].Normal;
	        // A station may have only a super express object, so it is used when Normal is null.
	        if (station == null) station = m_StationInfo[m_EventWarpList[viewIdx].id駅].SuperExpress;
	        cSystem.CameraMgr.SetTarget(station, 0f, Vector3.zero, 0f);
		}
		else
		{
			Debug.LogError("駅のオブジェクトがない=" + m_EventWarpList[viewIdx].id駅);
		}

        // 終了時エフェクト再生
		effectEnd = 0;
		// The counter is reset and reused for the end effects with the same callback contract.
		for (int i = 0; i < m_EventWarpList.Count; ++i) {
			StartCoroutine(EventWarpEndEffect(m_EventWarpList[i], () => { ++effectEnd; }));
		}
		// エフェクト終了待ち
		while ( effectEnd < m_EventWarpList.Count ) { yield return null; }

        // カメラを移動前に戻す
        int operateIdx = cSystem.CharacterMgr.OperatePlayerIndex + 1;
        // Wraps to the next player in turn order; with 4 players and operator 3, operateIdx
        // becomes 4 and then 0.
        if (operateIdx >= cSystem.CharacterMgr.PlayerCount) operateIdx = 0;
        // The camera target saved at the start is restored unless that next player is the first
        // warped player.
        if (operateIdx != m_EventWarpList[0].PlayerID) {
            cSystem.CameraMgr.SetTarget(cameraTarget, 0f, Vector3.zero, 0f);
        }

		// The queue is cleared only after both effect passes finish, because the coroutines read
		// the entries until then.
		m_EventWarpList.Clear();
		// チュートリアルがあったら、方向転換に行くように表示する
		if ( m_TutorialController && IsPlayingTutorial() ) {
			// Applies only to challenge 1 or 101, on turn 1, when the local player is operating.
			if ( cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 1 || cSystem.PrefMgr.GameData.QuestInfo.ChallengeNum == 101) {
				if ( m_TurnCount == 1 && cSystem.CharacterMgr.IsMyOperate ) {
					// From the start popup the controller is pushed with SWITCH_5 and given a
					// frame, then the loop waits for the wait popup before sending SWITCH_1.
					if ( m_TutorialController.GetActiveStateName() == "TutorialPopup1-15start" ) {
						m_TutorialController.TransitionNext("SWITCH_5", true);
						yield return null;
					}
					while ( m_TutorialController.GetActiveStateName() != "TutorialPopup1-15wait" ) 	{ yield return null; }
					m_TutorialController.TransitionNext("SWITCH_1", true);
				}
			}
		}

		// 終了処理
		if (finish_action != null) finish_action();
		yield break;
	}

	/// <summary>
	/// 電車のワープ開始時エフェクトを再生
	/// </summary>
	public IEnumerator EventWarpStartEffect(cEventWarp eventWarp, UnityAction finish_action) {

		// Each early exit invokes finish_action so the counter in EventWarpEffect still advances.
		if (eventWarp == null || eventWarp.Player == null) { if (finish_action != null) finish_action(); yield break; }

		// ワープエフェクトオブジェクトの読み込み
		GameObject pfbWarpStart = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "warp_in");
		if (pfbWarpStart == null) {
			Debug.LogWarning("ワープ開始オブジェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:scene/s_m_init Asset:warp_in");
			if (finish_action != null) finish_action();
			yield break;
		}
		// エフェクト再生
		GameObject copyWarpStart = (GameObject)Object.Instantiate(pfbWarpStart);
		copyWarpStart.SetPosition(eventWarp.Player.transform.position);
		Transform startTrans = copyWarpStart.transform.Find("trainObject");
		if (startTrans == null) {
			Debug.LogWarning("ワープ開始オブジェクトに trainObject が存在しませんでした。 ");
			if (finish_action != null) finish_action();
			yield break;
		}
		// プレイヤーモデルはエフェクトオブジェクトに追従させておく
		if (eventWarp.Player.pModel != null) eventWarp.Player.pModel.parent = startTrans;
		copyWarpStart.SafeSetActivate(true);

		// アニメーションの再生終了を待つ
		Animator animator = copyWarpStart.GetComponent<Animator>();
		if (animator != null) {
			while (true) {
				AnimatorStateInfo animInfo = animator.GetCurrentAnimatorStateInfo(0);
				// The loop ends only once the active state is warp_in, non-looping and at
				// normalizedTime 1 or more; until then it waits one frame per pass.
				if (	animInfo.IsName("warp_in") &&
						animator.runtimeAnimatorController != null &&
						animInfo.loop == false &&
						animInfo.normalizedTime >= 1.0f ) break;
				yield return null;
			}
		}

		// プレイヤーの見た目を変更する
		if (eventWarp.Player.pModel != null) {
			// The model is hidden, the player root is moved to where the animation left the model,
			// and the model is reparented back so the root takes over the animated position.
			eventWarp.Player.pModel.SafeSetActivate(false);
			eventWarp.Player.SetPosition( eventWarp.Player.pModel.position );
			eventWarp.Player.pModel.SafeSetParent( eventWarp.Player.transform );
		}

		// 終了処理
		if (finish_action != null) finish_action();

		// エフェクト破棄
		Object.Destroy(copyWarpStart);
		yield break;
	}

	/// <summary>
	/// 電車のワープ終了時エフェクトを再生
	/// </summary>
	public IEnumerator EventWarpEndEffect(cEventWarp eventWarp, UnityAction finish_action) {
		// Same contract as the start effect: every exit path calls finish_action.
		if (eventWarp == null || eventWarp.Player == null) { if (finish_action != null) finish_action(); yield break; }

		// 遷移先の駅情報
		cServerConnectManager.cStationData mst駅 = cSystem.DatabaseMgr.GetStationInfo(eventWarp.id駅);
		if (mst駅 == null) {
			Debug.LogWarning("ワープ先の駅情報が見つかりません。 ID:" + eventWarp.id駅);
			yield return null;
		}

		// ワープエフェクトオブジェクトの読み込み
		GameObject pfbWarpEnd = cSystem.ObjPoolMgr.GetReAttachShaderGameObject("scene/s_m_init", "warp_out");
		if (pfbWarpEnd == null) {
			Debug.LogWarning("ワープ完了オブジェクトの読み込みに失敗しました。 AssetBundleの定義を確認して下さい。\nAssetBundle:scene/s_m_init Asset:warp_out");
			if (finish_action != null) finish_action();
			yield break;
		}

		// ワープ移動させたプレイヤーのエフェクトは表示しない
		SetAlighting(eventWarp.PlayerID, false, false);
		// 見た目の変更が終わるのを待つ
		while ( eventWarp.Player.IsChangedTrainModel == false ) { yield return null; }
		// 目的地までの距離を更新
		UpdateToDestinationMapLength();

		// エフェクト再生
		Vector3 pos = VELDANIA.GridToWorld( cServerConnectManagerExt.Route_coordinate(mst駅), eventWarp.Player.pTrainPosOffsetY );
		// The destination comes from the station's route coordinate converted to world space with
		// the player's train Y offset, so the end effect appears at the warp target rather than at
		// the player's old spot.
		GameObject copyWarpEnd = (GameObject)Object.Instantiate(pfbWarpEnd);
		copyWarpEnd.SetPosition(pos);
		Transform endTrans = copyWarpEnd.transform.Find("trainObject");
		if (endTrans == null) {
			Debug.LogWarning("ワープ終了オブジェクトに trainObject が存在しませんでした。 ");
			if (finish_action != null) finish_action();
			yield break;
		}
		// プレイヤーモデルはエフェクトオブジェクトに追従させておく
		if (eventWarp.Player.pModel != null) {
			// Under trainObject the model's local height is set to 0 so it sits on the animated
			// anchor.
			eventWarp.Player.pModel.parent = endTrans;
			eventWarp.Player.pModel.SetPositionY( 0.0f );
		}
		eventWarp.Player.pModel.SafeSetActivate(true);
		copyWarpEnd.SafeSetActivate(true);

		// アニメーションの再生終了を待つ
		Animator animator = copyWarpEnd.GetComponent<Animator>();
		if (animator != null) {
			while (true) {
				AnimatorStateInfo animInfo = animator.GetCurrentAnimatorStateInfo(0);
				// Same completion test as the start effect, for the warp_out state.
				if (	animInfo.IsName("warp_out") &&
						animator.runtimeAnimatorController != null &&
						animInfo.loop == false &&
						animInfo.normalizedTime >= 1.0f ) break;
				yield return null;
			}
		}

		// プレイヤーモデルを戻す
		eventWarp.Player.SetPosition( pos );
		// After the player root is placed at the destination, the model returns under it, then the
		// coroutine waits for the player's change effect before reporting.
		if (eventWarp.Player.pModel != null) {
			eventWarp.Player.pModel.SafeSetParent( eventWarp.Player.transform );
		}
		// 終了エフェクト演出が終わるのを待つ
		while ( eventWarp.Player.IsChangeEffectEnd == false ) { yield return null; }

		// 終了処理
		if (finish_action != null) finish_action();

		// エフェクト破棄
		Object.Destroy(copyWarpEnd);
		yield break;
	}

	/// <summary>
	/// パックマンに遭遇した時の駅設定
	/// </summary>
	public void SetGhostStation(int idxPlayer, int warp_station) {
		int station = warp_station;
		cServerConnectManager.cStationData mst駅 = null;
		// The loop body ends in break, so it runs exactly once.
		while ( true ) {
			// 遷移先の駅情報
			mst駅 = cSystem.DatabaseMgr.GetStationInfo(station);
			cSystem.CharacterMgr.Player(idxPlayer).ChangeTrainPos( cServerConnectManagerExt.Route_coordinate(mst駅) );
			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.NowStation = station;
			int[] routes = cServerConnectManagerExt.Routes_ids(mst駅);
			// The first route id of the station becomes the current route and is recorded as used.
			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.NowRoute = routes[0];
			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.UseRoute.Add(routes[0]);
			// 遷移前のデータは保持させておく
			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.PrevStation = station;
			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.TurnPrevStation = station;
			// 進行方向変更設定
			m_TrainChangeAngleStation[idxPlayer] = mst駅.id;
			break;
		}
		// 使用中のカードがあったので下車にして、移動先を使用路線裏しておく
		if (cSystem.CharacterMgr.Player(idxPlayer).pUseTrainCard != null) {
			// A player with a train card in use is put into the alighting state; otherwise the
			// train switches to a local route.
			SetAlighting(idxPlayer, true, false);
		}
		else {
	        ChangeLocalRouteTrain(idxPlayer);
		}
	}

	/// <summary>
	/// ランダムにワープ先を設定
	/// </summary>
	private int GetRandomWarp(bool main_station) {

		// 看板がある駅のみを有効に
		Dictionary<int, cServerConnectManager.cStationData> mst駅groupNameIdKey = cSystem.DatabaseMgr.GetStationDic();
		// Only stations whose signboard_flag is 1 are candidates when main_station is true.
		var register = new List<int>();
		foreach (var item in mst駅groupNameIdKey) {
		    if (item.Value.signboard_flag == 1) {
		        register.Add(item.Value.id);
		    }
		}
		int[] mainStation = register.ToArray();

		Dictionary<int, cServerConnectManager.cStationData> mst駅idKey = cSystem.DatabaseMgr.GetStationDic();

		int station = cSystem.PrefMgr.GameData.QuestInfo.StartStation;
		cServerConnectManager.cStationData mst駅 = null;
		while ( true ) {
			if (main_station) {
				// Random.Range with ints excludes the upper bound, giving an index from 0 to
				// Length minus 1.
				int index = Random.Range(0, mainStation.Length);
				station = mainStation[index];
				mst駅 = cSystem.DatabaseMgr.GetStationInfo(station);
			}
			else {
				// 無作為に対象オブジェクトを1つ選択
                mst駅 = mst駅idKey.ElementAt(Random.Range(0, mst駅idKey.Count)).Value;
			}

			// A candidate is kept only when CheckExcludeRoutes returns true for its routes and no
			// player's NowStation equals it; otherwise another station is drawn.
			bool isExclude = CheckExcludeRoutes(cServerConnectManagerExt.Routes_ids(mst駅));
			// 他の人と重なった時は対象から除く
			for (int i = 0; i < cSystem.CharacterMgr.PlayerCount; ++i) {
				if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.NowStation == mst駅.id) {
					isExclude = false;
					break;
				}
			}
			if ( isExclude == false ) continue;

            station = mst駅.id;
            return station;
		}
	}

	/// <summary>
	/// パックマン関連の当たり判定
	/// </summary>
	public bool AttackGhost(int idxPlayer, int idxGhost) {
		// Returns true only on the failure branch; a pacman capture returns false.
		bool isContact = false;
		// ゴースト同士か敵に遭遇した時は失敗
		if (m_PACMANChangePlayer < 0 || cSystem.PrefMgr.GameData.PlayerInfo[idxGhost].Status.type == 2) {
			// 接触起こしたプレイヤーのワープ設定
			if (m_WarpSet[idxPlayer] >= 0) m_EventWarpList.Add(new cEventWarp(idxPlayer, m_WarpSet[idxPlayer]));
			m_WarpSet[idxPlayer] = GetRandomWarp(false);
			isContact = true;
			// 紐づいているプレイヤーのワープ設定
			for (int i = 0; i < m_PlayerCount; ++i) {
				// Players consolidated with idxPlayer get the same treatment, so they warp along
				// with it.
				if (cSystem.PrefMgr.GameData.PlayerInfo[i].Status.Consolidated == idxPlayer) {
					SetConsolidatedRIcons(i);
					if (m_WarpSet[i] >= 0) m_EventWarpList.Add(new cEventWarp(i, m_WarpSet[i]));
					m_WarpSet[i] = GetRandomWarp(false);
				}
			}
			if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Consolidated != -1) SetConsolidatedRIcons(idxPlayer);

			// The damage is read from master data as text; int.Parse throws if it is not an
			// integer.
			int reduce = int.Parse(cSystem.DatabaseMgr.GetMstCommons("EVENT_PACMAN_GHOST_DAMAGE").value);
			SetPacmanScoreEffect(-reduce);

			// The deduction is capped at the player's remaining effective points; e.g. Point 500,
			// rate 0.5, EvPointSub 100 gives 150, so a damage of 200 adds only 150.
			int _point =(int)(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point * cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.EvPointRate);
			_point -= cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.EvPointSub;
			if (_point >= reduce)
			{
				cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.EvPointSub += reduce;
			}
			else
			{
				cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.EvPointSub += _point;
			}


			// Point is clamped at 0 before being shown.
			if (cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point < 0) cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point = 0;
			pMaingameUI.UpdatePointDisp(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point, idxPlayer);
		}
		// パックマンに接触時は点数追加
		else if (cSystem.PrefMgr.GameData.PlayerInfo[idxGhost].Status.type == 3) {

			// 演出出す前に位置の調整を行う
			// 表示先の駅座標にパックマンを移動させておく
			if ( m_PacmonLost != null ) {
	        	// The lost-pacman object is hidden, moved to the ghost's current station (super
	        	// express object as fallback) and shown again there.
	        	int station = cSystem.PrefMgr.GameData.PlayerInfo[idxGhost].Status.NowStation;
		        Transform target = m_StationInfo[station].Normal;
		        if (target == null) target = m_StationInfo[station].SuperExpress;
				m_PacmonLost.SafeSetActivate(false);
				m_PacmonLost.transform.position = target.position;
				m_PacmonLost.SafeSetActivate(true);
			}

			// Type 2 makes later contact with this ghost take the failure branch above.
			cSystem.PrefMgr.GameData.PlayerInfo[idxGhost].Status.type = 2;

			// The ghost jumps to its pre-picked target and a new one is drawn from signboard
			// stations only.
			SetGhostStation(idxGhost, m_WarpSet[idxGhost]);
			m_WarpSet[idxGhost] = GetRandomWarp(true);


			cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point += m_PACMANAddScore;
			SetPacmanScoreEffect(m_PACMANAddScore);

			// The bonus doubles per capture and is capped at 1000, e.g. 200, 400, 800, then 1000
			// instead of 1600.
			m_PACMANAddScore *= 2;
			if (m_PACMANAddScore > 1000) m_PACMANAddScore = 1000;

			pMaingameUI.UpdatePointDisp(cSystem.PrefMgr.GameData.PlayerInfo[idxPlayer].Status.Point, idxPlayer);
			PlayGameMainSe("scene/s_m_init","se_pacman_get",false, 42);
		}

		return isContact;
	}
}
