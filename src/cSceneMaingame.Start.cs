/*
 * Sets up the main game scene in two stages. Start finds the UI and tutorial components, builds
 * the event message strings from a master-data name, loads prefabs, resets the per-run flags and
 * lists, and sets up the minimap images. LoadWait_Start then picks a random event type and works
 * out the local player's index. In single play, or in multi play after leaving the room, it calls
 * funcStart at once; inside a room it publishes a "Start" property and hands control to
 * Action_SyncQuestSet. Either way it ends by starting the load-wait routine and the scheduler
 * coroutine.
 */
using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// メインゲームシーン
/// </summary>
public partial class cSceneMaingame : cScene {

	protected override void Start(){
		base.Start ();

		// チュートリアルエリアかどうか
		if (cSystem.PrefMgr.UserData.Basic.AreaType == 1) {
			// シーン上にある、親子関係は関係ない
			this.m_TutorialController = this.transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
		}

        pMaingameUI = gameObject.GetComponentInChild<cMaingameUI>("UI");

        if (m_SwipeProc != null)
        {
            // Swipes reuse the left and right button handlers. The swipe component is optional, so
            // the null check skips this when it is absent.
            m_SwipeProc.SetSwipeCallback(onClickLeftButton, onClickRightButton);
        }

        //名前取得
        EVENT_COLLECT_ITEM_NAME = cSystem.DatabaseMgr.GetMstCommons("EVENT_COLLECT_ITEM_NAME").value;
        // Both messages are built only once, here, so the item name must be fetched on the line
        // above first.
        EVENT_PASSENGER_NAVI_MSG = "さんが\n" + EVENT_COLLECT_ITEM_NAME + "を乗せました！";
        EVENT_PASSENGER_MASCOT_MSG = "どこかの駅に\n" + EVENT_COLLECT_ITEM_NAME + "が現れました";

        //クエスト設定
        cSystem.PrefMgr.GameData.SetQuestInfo();

        //カードアイコン設定
        m_CardIconPrefab = Resources.Load("Prefab/Garage/MainGameTrainIcon") as GameObject;

        if (m_OkSE == null) m_OkSE = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        if (m_NgSE == null) m_NgSE = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // debug メモリー情報--------->
        float size = System.GC.GetTotalMemory(false) / (1024.0f * 1024.0f);
        // Keeps the highest value seen. GetTotalMemory(false) does not force a collection, and the
        // division turns bytes into megabytes, e.g. 52428800 bytes gives 50.0.
        m_MaxMemory = (m_MaxMemory > size) ? m_MaxMemory : size;
        // <--------- debug　メモリー情報

		PlayerPrefsWrapper.SetInt("MainGameStart", 1);
		// Saves straight away so the "MainGameStart" flag is stored even if the scene ends
		// abruptly.
		PlayerPrefsWrapper.Save();


        m_OutOfConnection = false;

        m_MultiInitFlag = false;

        m_IsTrainChange = true;

        m_AchieveMissionList.Clear();

        m_PPlayer.Clear();

        // Zero-fills the achievement check array for this run.
        ick.Ary.Fill(m_AchieveCheck, 0);

        cSystem.CharacterMgr.m_HitStartFlg = false;


        VELDANIA.SpeedClearBonus = 0;

        m_changeVoice_ID = eVoiceType.Voice_None;
        // A counter of -1 together with Voice_None marks that no voice change is pending.
        m_changeVoice_counter = -1;

        //サウンド設定
        ChangeSound(eBgmType.Game);
        

		//マップ画像を作成
		north = m_MinimapMapNorth.transform.localPosition;
		// Stores the starting local positions of both minimap images before any later movement.
		east = m_MinimapMapEast.transform.localPosition;

		cGraphicAutoBind imageUI02 = cGraphicAutoBind.Create(m_MinimapMapNorth, "scene/s_m_init", "bg_LoadingMap03", "bg_LoadingMap03", true);
		cGraphicAutoBind imageUI03 = cGraphicAutoBind.Create(m_MinimapMapEast, "scene/s_m_init", "bg_LoadingMap02", "bg_LoadingMap02", true);
	}

    // ロード画面待機
    private void LoadWait_Start()
    {
        m_LoadWaitEnd = false;

        // ランダムで種類を決める！
        string type = VELDANIA.MstMission.event_type_condition_value_str;
        int[] rand = SplitStation(type);
        // The int overload of Random.Range excludes its upper bound, so with 3 entries select is
        // 0, 1 or 2.
        int select = UnityEngine.Random.Range(0, rand.Length);
        m_EventTypeRand = rand[select];

        if (!cSystem.MultiPlayMgr.IsMultiMode)
        {
            // シングル用
            m_IsUsePhoton = false;
            cSystem.CharacterMgr.m_myIndex = 0;
            if (VELDANIA.MstEvent != null)
            {
                // 1vs1用、列車の位置を逆にしている部分があるので数値の位置を変更
                cServerConnectManager.cEventSessions es = cSystem.DatabaseMgr.GetEventSessions(VELDANIA.MstEvent.event_session_id);
                // Sessions of type 6 put the local player in slot 1.
                if (es.type == 6)
                {
                    cSystem.CharacterMgr.m_myIndex = 1;
                }
            }

            this.funcStart();
        }
        else
        {
            // マルチ用
            m_PhotonView = this.GetComponent<PhotonView>();
            // The local index is the list position whose Photon ID matches ours. If several match,
            // the last one wins; if none match, m_myIndex keeps its earlier value.
            for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
            {
                if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player != null)
                {
                    if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player.ID == cSystem.MultiPlayMgr.MyPhotonID)
                    {
                        cSystem.CharacterMgr.m_myIndex = i;
                    }
                }
            }

            if (PhotonNetwork.inRoom)
            {
                // 開始時間を送る
                PhotonPlayer p = PhotonNetwork.player;
                ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable();
                h.Add("Start", true);
                // Other clients read this "Start" property, and the countdown waits in
                // Action_SyncQuestSet.
                p.SetCustomProperties(h, null, false);

                // カウントダウンに入るまで待機
                m_Action = Action_SyncQuestSet;
                m_IsUsePhoton = true;
            }
            else
            {
                // 部屋を出ている状態の場合
                m_IsUsePhoton = false;
                // Outside the room there is no usable Photon ID, so the nickname is matched
                // against the saved user name instead.
                for (int i = 0; i < cSystem.MultiPlayMgr.m_pListPlayer.Count; i++)
                {
                    if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player != null)
                    {
                        if (cSystem.MultiPlayMgr.m_pListPlayer[i].Player.NickName == cSystem.PrefMgr.UserData.Basic.Name)
                        {
                            cSystem.CharacterMgr.m_myIndex = i;
                        }
                    }
                }

                m_OutOfConnection = true;
                this.funcStart();
            }
        }

        //待機が終了するまでひたすら待つ
        cSystem.ThreadMgr.Play(Action_LoadWait(), null, false);
        // Both routines start whichever branch ran above.
        StartCoroutine(Action_Scheduler());
    }
}
