/*
 * Runs an in-game debug menu as a singleton component whose panels are grouped into serialized
 * setting objects: tutorial-skip toggles tied to save data, overlay windows for memory, manager
 * counts, user and connection info, one-shot force flags, cheat sliders, crash-report paging and a
 * challenge-end test panel. Start launches three coroutines. One waits for save data to load and
 * then initializes each setting object, one waits for that to finish and sends TRANSITION to the
 * attached PlayMaker FSM, and one drains a queue of outgoing HTTP posts one at a time. Crash
 * reports found at startup join that queue through RequestConnect; Notify builds each WWW when its
 * connection item begins, then judges and dequeues it when the item ends. Other game code reads
 * the menu through CheckToggleForceFlag, GetForceFlagValue, IsCheatFlag and the log and free-text
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Library.Common;
using System;

/// <summary>
/// デバッグ機能マネージャ.
/// </summary>
[AddComponentMenu("Scripts/Manager/Debug Manager")]
public sealed class cDebugManager
    : Library.DesignPattern.cSingleton<cDebugManager>
{
    //==============================================
    //	定数(const)定義.
    //==============================================
    /// <summary>初期化フラグの値初期化の無効値</summary>
    public static readonly int FORCE_FLAG_VALUE_NONE = -1;

    //==============================================
    //  列挙型定義.
    //==============================================
    /// <summary>初期化フラグ</summary>
    [System.Flags]
    private enum eInitFlag
    {
        /// <summary>なし</summary>
        None = (1 << 00),

        /// <summary>セーブデータ設定</summary>
        SaveData = (1 << 01),

        /// <summary>ウィンドウ設定</summary>
        Window = (1 << 02),

        /// <summary>強制フラグ設定</summary>
        ForceFlag = (1 << 03),

        /// <summary>チート設定</summary>
        Cheat = (1 << 04),

        /// <summary>クラッシュレポート設定</summary>
        CrashReport = (1 << 05),
    }

    /// <summary>強制フラグ</summary>
    public enum eForceFlag
    {
        /// <summary>メンテナンス発動</summary>
        MaintenanceSimulation,

        /// <summary>ネットワーク強制切断</summary>
        NetworkSimulation,

        /// <summary>自社イベント</summary>
        OwnNextEvent,

        /// <summary>競合イベント</summary>
        ComNextEvent,

        /// <summary>チュートリアル演出強制終了</summary>
        RemoveTutorialArea,
    }
    
    /// <summary>チートフラグ</summary>
    public enum eCheatFlag
    {
        /// <summary>無限移動</summary>
        InfinityMove,

        /// <summary>電力変更</summary>
        ElectricPowerChange,

        /// <summary>オイル変更</summary>
        FuelPowerChange,

        /// <summary>ターン変更</summary>
        TurnChange,

        /// <summary>最大ターン変更</summary>
        LimitTurnChange,

        /// <summary>プレイヤー点数</summary>
        PlayerPoints,
    }

    /// <summary>チャレンジ終了フラグ</summary>
    public enum eChallengeEndFlag
    {
        /// <summary>チャレンジレベル</summary>
        ChallengeLevel,

        /// <summary>チャレンジID</summary>
        ChallengeId,

        /// <summary>駅ID</summary>
        StationId,
    }

    /// <summary>ネットワーク強制切断判定値</summary>
    private enum eNetworkSimulationValue
    {
        /// <summary>なし</summary>
        [LabeledEnum("なし")]
        None = 0,

        /// <summary>リーチ不可</summary>
        [LabeledEnum("圏外")]
        NotReachabile,

        /// <summary>Wi-Fi</summary>
        [LabeledEnum("Wi-Fi")]
        ReachableViaLocalAreaNetwork,

        /// <summary>Carrier</summary>
        [LabeledEnum("Carrier")]
        ReachableViaCarrierDataNetwork,
    }

    /// <summary>セーブデータ設定</summary>
    [Serializable]
    private sealed class cSaveDataSetting
    {
        /// <summary>初回判定講読飛ばし</summary>
        [Header("チュートリアル")]
        [SerializeField]
        private Toggle m_TutorialFirstcheckSkip = null;

        /// <summary>駅メニュー遷移チュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialHomeToChallengeSkip = null;

        /// <summary>ミッション講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialMission1Skip = null;

        /// <summary>データ更新講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialResult01Skip = null;

        /// <summary>おみやげ屋さん遷移チュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialHomeToPresentSkip = null;

        /// <summary>おみやげ購入講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialPresentSkip = null;

        /// <summary>おみやげ屋さんからガレージ遷移チュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialHomePresentToGarageSkip = null;

        /// <summary>たびみやげを持つ講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialEquipSkip = null;

        /// <summary>ガレージからチャレンジ遷移チュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialHomeGarageToChallengeSkip = null;

        /// <summary>たびみやげを使って移動講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialSecondChallengeSkip = null;

        /// <summary>ミッション強制クリア講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialMission2Skip = null;

        /// <summary>データ更新＆たびラー完成講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialResult02Skip = null;

        /// <summary>リザルトからショップ遷移チュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialHomeResultToShopSkip = null;

        /// <summary>ガチャ講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialLotSkip = null;
        
        /// <summary>チュートリアル終了講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialFinishSkip = null;

		/// <summary>強化講読飛ばし</summary>
		[SerializeField]
		private Toggle m_TutorialEnhanceSkip = null;

        /// <summary>マルチロビー講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialMultiLobbySkip = null;

        /// <summary>メニュー講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialMenuSkip = null;

        /// <summary>たびの思い出講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialTravelDiarySkip = null;

        /// <summary>合成講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialSynthesisSkip = null;

        /// <summary>出張へのいざないチュートリアル講読飛ばし</summary>
        [SerializeField]
        private Toggle m_TutorialBusinessTripSkip = null;

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Initialize()
        {
            // Copies each tutorial's finished state from save data into its toggle, so the panel
            // opens showing what is already recorded. A toggle left unassigned in the inspector is
            // skipped by its own check, so the blocks are independent and their order does not
            // matter.
            if (m_TutorialLotSkip)
            {
                m_TutorialLotSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lot);
            }

			if (m_TutorialEnhanceSkip)
			{
				m_TutorialEnhanceSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Enhance);
			}

            if (m_TutorialEquipSkip)
            {
                m_TutorialEquipSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Equip);
            }

            if (m_TutorialFirstcheckSkip)
            {
                m_TutorialFirstcheckSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Firstcheck);
            }

            if (m_TutorialHomeToChallengeSkip)
            {
                m_TutorialHomeToChallengeSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.HomeToChallenge);
            }

            if (m_TutorialPresentSkip)
            {
                m_TutorialPresentSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Present);
            }

            if (m_TutorialResult01Skip)
            {
                m_TutorialResult01Skip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Result01);
            }

            if (m_TutorialResult02Skip)
            {
                m_TutorialResult02Skip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Result02);
            }

            if (m_TutorialHomeToPresentSkip)
            {
                m_TutorialHomeToPresentSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.HomeToPresent);
            }

            if (m_TutorialSecondChallengeSkip)
            {
                m_TutorialSecondChallengeSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.ScondChallenge);
            }

            if (m_TutorialHomeResultToShopSkip)
            {
                m_TutorialHomeResultToShopSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.HomeResultToShop);
            }

            if (m_TutorialFinishSkip)
            {
                m_TutorialFinishSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.TutorialFinish);
            }

            if (m_TutorialHomePresentToGarageSkip)
            {
                m_TutorialHomePresentToGarageSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.HomePressentToGarage);
            }

            if (m_TutorialHomeGarageToChallengeSkip)
            {
                m_TutorialHomeGarageToChallengeSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.HomeGarageToChallenge);
            }

            if (m_TutorialMission1Skip)
            {
                m_TutorialMission1Skip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Mission1);
            }

            if (m_TutorialMission2Skip)
            {
                m_TutorialMission2Skip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Mission2);
            }

            if (m_TutorialMultiLobbySkip)
            {
                m_TutorialMultiLobbySkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Lobby);
            }

            if (m_TutorialMenuSkip)
            {
                m_TutorialMenuSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Menu);
            }

            if (m_TutorialTravelDiarySkip)
            {
                m_TutorialTravelDiarySkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.TravelDiary);
            }

            if (m_TutorialSynthesisSkip)
            {
                m_TutorialSynthesisSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Synthesis);
            }

            if (m_TutorialBusinessTripSkip)
            {
                // The business-trip toggle is tied to the Tour tutorial type, the same pairing
                // used by SetToggleFlag and OnTutorialBusinessTripSkip_Changed.
                m_TutorialBusinessTripSkip.isOn = cSystem.PrefMgr.SaveData.IsTutorialFinished(cnxDefine.eTutorialType.Tour);
            }
        }

        /// <summary>
        /// Sets tutorial toggles to flag by walking all values of cnxDefine.eTutorialType and
        /// matching each to its field in the switch. A new tutorial type needs a case here as well
        /// as a block in Initialize, or its toggle is never touched.
        /// </summary>
        public void SetToggleFlag(bool flag, params cnxDefine.eTutorialType[] tutorial_type)
        {
            // Enum.GetValues yields each defined value in ascending numeric order as boxed
            // objects, which is why each element is cast back to the enum before the switch.
            var values = Enum.GetValues(typeof(cnxDefine.eTutorialType));

            foreach (var n in values)
            {
                // t stays null for a type that has no case below, so such a type reaches the
                // continue and is passed over.
                Toggle t = null;
                var type = (cnxDefine.eTutorialType)n;
                switch (type)
                {
                    case cnxDefine.eTutorialType.Firstcheck:
                        t = m_TutorialFirstcheckSkip;
                        break;
                    case cnxDefine.eTutorialType.HomeToChallenge:
                        t = m_TutorialHomeToChallengeSkip;
                        break;
                    case cnxDefine.eTutorialType.Mission1:
                        t = m_TutorialMission1Skip;
                        break;
                    case cnxDefine.eTutorialType.Result01:
                        t = m_TutorialResult01Skip;
                        break;
                    case cnxDefine.eTutorialType.HomeToPresent:
                        t = m_TutorialHomeToPresentSkip;
                        break;
                    case cnxDefine.eTutorialType.Present:
                        t = m_TutorialPresentSkip;
                        break;
                    case cnxDefine.eTutorialType.HomePressentToGarage:
                        t = m_TutorialHomePresentToGarageSkip;
                        break;
                    case cnxDefine.eTutorialType.Equip:
                        t = m_TutorialEquipSkip;
                        break;
                    case cnxDefine.eTutorialType.HomeGarageToChallenge:
                        t = m_TutorialHomeGarageToChallengeSkip;
                        break;
                    case cnxDefine.eTutorialType.ScondChallenge:
                        t = m_TutorialSecondChallengeSkip;
                        break;
                    case cnxDefine.eTutorialType.Mission2:
                        t = m_TutorialMission2Skip;
                        break;
                    case cnxDefine.eTutorialType.Result02:
                        t = m_TutorialResult02Skip;
                        break;
                    case cnxDefine.eTutorialType.HomeResultToShop:
                        t = m_TutorialHomeResultToShopSkip;
                        break;
                    case cnxDefine.eTutorialType.Lot:
                        t = m_TutorialLotSkip;
                        break;
                    case cnxDefine.eTutorialType.TutorialFinish:
                        t = m_TutorialFinishSkip;
                        break;
                    case cnxDefine.eTutorialType.Enhance:
                        t = m_TutorialEnhanceSkip;
                        break;
                    case cnxDefine.eTutorialType.Lobby:
                        t = m_TutorialMultiLobbySkip;
                        break;
                    case cnxDefine.eTutorialType.Menu:
                        t = m_TutorialMenuSkip;
                        break;
                    case cnxDefine.eTutorialType.TravelDiary:
                        t = m_TutorialTravelDiarySkip;
                        break;
                    case cnxDefine.eTutorialType.Synthesis:
                        t = m_TutorialSynthesisSkip;
                        break;
                    case cnxDefine.eTutorialType.Tour:	
                        t = m_TutorialBusinessTripSkip;
                        break;

                }

                // Unity's overloaded bool test also skips a toggle that was never assigned or has
                // since been destroyed.
                if (!t)
                {
                    continue;
                }

                // Assigning isOn through the Toggle setter fires its onValueChanged listeners when
                // the state actually changes, so any handler wired to the toggle runs too.
                t.isOn = flag;
            }
        }
    }

    /// <summary>ウィンドウ設定</summary>
    [Serializable]
    private sealed class cWindowSetting
    {
        /// <summary>アロケータ表示.</summary>
        [SerializeField]
        private Toggle m_ShowAllocator = null;

        /// <summary>ログ表示.</summary>
        [SerializeField]
        private Toggle m_ShowLog = null;

        /// <summary>管理情報表示.</summary>
        [SerializeField]
        private Toggle m_ShowManagerInfo = null;

        /// <summary>ユーザー情報表示.</summary>
        [SerializeField]
        private Toggle m_ShowUserInfo = null;

        /// <summary>通信情報表示.</summary>
        [SerializeField]
        private Toggle m_ShowConnectInfo = null;

        /// <summary>図鑑完全表示.</summary>
        [SerializeField]
        private Toggle m_Show図鑑All = null;

        /// <summary>アロケータ.</summary>
        [Header("ウィンドウ本体")]
        [SerializeField]
        private GameObject m_Allocator = null;

        /// <summary>デバッグログ.</summary>
        [SerializeField]
        private Transform m_DebugLog = null;

        /// <summary>管理情報.</summary>
        [SerializeField]
        private GameObject m_ManagerInfo = null;

        /// <summary>ユーザー情報.</summary>
        [SerializeField]
        private GameObject m_UserInfo = null;

        /// <summary>通信情報.</summary>
        [SerializeField]
        private GameObject m_ConnectInfo = null;

        /// <summary>fps値.</summary>
        [Header("アロケータ")]
        [SerializeField]
        private Text m_AllocFPS = null;

        /// <summary>全体メモリ利用状況.</summary>
        [SerializeField]
        private Text m_AllocNowAll = null;

        /// <summary>メモリ利用状況.</summary>
        [SerializeField]
        private Text m_AllocNowMem = null;

        /// <summary>メモリ最大量.</summary>
        [SerializeField]
        private Text m_AllocMaxMem = null;

        /// <summary>GC実行情報.</summary>
        [SerializeField]
        private Text m_AllocGC = null;

        /// <summary>ストレージ空き容量</summary>
        [SerializeField]
        private Text m_AllocFreeStorage = null;

        /// <summary>ネットワーク状態</summary>
        [SerializeField]
        private Text m_AllocNetworkStatus = null;

        /// <summary>リアルタイム実行時間</summary>
        [SerializeField]
        private Text m_AllocRealTime = null;

        /// <summary>通信中.</summary>
        [Header("管理情報")]
        [SerializeField]
        private Text m_ManageConnectCount = null;

        /// <summary>サーバー通信中.</summary>
        [SerializeField]
        private Text m_ManageServerCount = null;

        /// <summary>アセットバンドル読み込み中.</summary>
        [SerializeField]
        private Text m_ManageAssetBundleCount = null;

        /// <summary>スレッド動作中.</summary>
        [SerializeField]
        private Text m_ManageThreadCount = null;

        /// <summary>通信値.</summary>
        [Header("ネットワーク")]
        [SerializeField]
        private Text m_ConnectValues = null;

        /// <summary>ユーザーID.</summary>
        [Header("ユーザー情報")]
        [SerializeField]
        private Text m_UserUserID = null;

        /// <summary>自由テキスト1.</summary>
        [Header("自由テキスト")]
        [SerializeField]
        private Text m_FreeText1 = null;

        /// <summary>自由テキスト2.</summary>
        [SerializeField]
        private Text m_FreeText2 = null;

        /// <summary>自由テキスト3.</summary>
        [SerializeField]
        private Text m_FreeText3 = null;
        /// <summary>自由テキスト4.</summary>
        [SerializeField]
        private Text m_FreeText4 = null;
        /// <summary>自由テキスト5.</summary>
        [SerializeField]
        private Text m_FreeText5 = null;

        //==============================================
        //	変数定義.
        //==============================================
        /// <summary>最終ガベージコレクト回数.</summary>
        private int m_LastCollect = -1;

        /// <summary>最大アロケータ量.</summary>
        private float m_MaxAllocMem = 0.0f;

        /// <summary>最終ガベージコレクト時間.</summary>
        private float m_LastCollectTime = 0.0f;

        /// <summary>時間経過(通知用).</summary>
        private float m_TimeCount = 0.0f;

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Initialize()
        {
            // Restores each panel's visibility from the DbgEnv store, using the same slot numbers
            // 1 to 6 that OnToggleChange_Window writes with S32sv. A stored 0 gives false and 1
            // gives true, and both the panel and its toggle are set so they start in step.
            bool flag = Convert.ToBoolean(DbgEnv.S32(1, string.Empty, 0));
            ShowAllocator(flag);
            // The toggles in this method are used without a null check, so all six must be
            // assigned in the inspector.
            m_ShowAllocator.isOn = flag;

            flag = Convert.ToBoolean(DbgEnv.S32(2, string.Empty, 0));
            ShowDebugLog(flag);
            m_ShowLog.isOn = flag;

            flag = Convert.ToBoolean(DbgEnv.S32(3, string.Empty, 0));
            ShowManagerInfo(flag);
            m_ShowManagerInfo.isOn = flag;

            flag = Convert.ToBoolean(DbgEnv.S32(4, string.Empty, 0));
            ShowUserInfo(flag);
            m_ShowUserInfo.isOn = flag;

            flag = Convert.ToBoolean(DbgEnv.S32(5, string.Empty, 0));
            ShowConnectInfo(flag);
            m_ShowConnectInfo.isOn = flag;

            // Slot 6 has no panel of its own here; only its toggle is restored from the stored
            // value.
            flag = Convert.ToBoolean(DbgEnv.S32(6, string.Empty, 0));
            m_Show図鑑All.isOn = flag;
        }

        /// <summary>
        /// Update処理.
        /// </summary>
        public void Update()
        {
            // Runs every frame from cDebugManager.Update. Each block does its work only while its
            // panel is active, so hidden panels cost little more than the checks.
            if (m_Allocator && m_Allocator.activeSelf)
            {
                if (cSystem.SceneCtrl && m_AllocFPS)
                 {
                     // Fps is shown with one decimal, e.g. 59.94 appears as 59.9.
                     m_AllocFPS.text = cSystem.SceneCtrl.Fps.ToString("0.0");
                 }

                // GetTotalMemory(false) reads the managed heap size in bytes without forcing a
                // collection. Dividing by 1024 twice gives megabytes, e.g. 52,428,800 bytes shows
                // as 50.000MB with the n3 format.
                float mem = System.GC.GetTotalMemory(false) / 1024.0f / 1024.0f;
                // Keeps the largest heap size seen while this panel was open. It is never lowered,
                // so the max label can only rise.
                m_MaxAllocMem = (m_MaxAllocMem > mem) ? m_MaxAllocMem : mem;

                if (m_AllocNowMem)
                {
                     m_AllocNowMem.text = mem.ToString("n3") + "MB";
                }

                // The process-wide figure is fetched only once the accumulated frame time passes
                // one second, after which the counter restarts at zero. Time.deltaTime is scaled
                // time, so with Time.timeScale at 0 the counter does not advance and this label
                // stops updating.
                m_TimeCount += Time.deltaTime;
                if (m_TimeCount > 1f)
                {
                    // Creates a Java object through Unity's Android bridge so the static memory
                    // query below can be made.
                    AndroidJavaObject obj = new AndroidJavaObject("com.mineto.etbp.localNotification");
                    if (obj != null)
                    {
                        // プロセスのメモリ情報を取得.
                        long totalSize = obj.CallStatic<long>("getUsedMemorySize");
                        // The returned size is divided by 1024 once before it is shown with the MB
                        // suffix.
                        mem = totalSize / 1024.0f;
                        if (m_AllocNowAll)
                        {
                            m_AllocNowAll.text = mem.ToString("n3") + "MB";
                        }
                    }

                    m_TimeCount = 0;
                }


                // 最大値を格納.
                if (m_AllocMaxMem)
                {
                    m_AllocMaxMem.text = m_MaxAllocMem.ToString("n3") + "MB";
                }

                // GC.CollectionCount(0) counts generation-0 collections. When it changes, the
                // timer restarts at this frame's delta; otherwise it accumulates, so the label
                // reads the seconds since the last collection. Because m_LastCollect starts at -1,
                // the first frame always counts as a change.
                int collect = System.GC.CollectionCount(0);
                if (m_LastCollect != collect)
                {
                    m_LastCollect = collect;
                    m_LastCollectTime = Time.deltaTime;
                }
                else
                {
                    m_LastCollectTime += Time.deltaTime;
                }

                if (m_AllocGC)
                {
                    m_AllocGC.text = m_LastCollectTime.ToString("0.000") + "秒前";
                }

                if (m_AllocFreeStorage)
                {
                    // Caching.spaceFree is the unused space of Unity's cache in bytes, and the
                    // unit steps from B through KB, MB and GB to TB once per division.
                    string unit = "B";
                    float free = Caching.spaceFree;
                    while (free >= 1024f)
                    {
                        free /= 1024f;

                        switch(unit)
                        {
                            case "B" : unit = "KB"; break;
                            case "KB": unit = "MB"; break;
                            case "MB": unit = "GB"; break;
                            case "GB": unit = "TB"; break;
                        }

                        // Stops once TB is reached even if the value is still 1024 or more, so
                        // very large figures show as a number above 1024 with TB.
                        if (unit.Equals("TB"))
                        {
                            break;
                        }
                    }
                    // The loop divides by 1024 per unit step and stops at TB. Example: 5 GB free
                    // shows as 5.000GB.
                    m_AllocFreeStorage.text = free.ToString("n3") + unit;
                }

                if (m_AllocNetworkStatus)
                {
                    // GetForceFlagValue returns the simulated reachability, or the real
                    // Application.internetReachability when the dropdown is on none, so the label
                    // shows whatever state the game is being given. The boxed result is unboxed
                    // straight to NetworkReachability.
                    var flag = (NetworkReachability)cSystem.DebugMgr.GetForceFlagValue(eForceFlag.NetworkSimulation);
                    // Maps each NetworkReachability value back to the matching
                    // eNetworkSimulationValue label; any other value shows the none label.
                    m_AllocNetworkStatus.text = (flag == NetworkReachability.NotReachable) ? LabeledEnumAttribute.GetLabel(eNetworkSimulationValue.NotReachabile) :
                        (flag == NetworkReachability.ReachableViaCarrierDataNetwork) ? LabeledEnumAttribute.GetLabel(eNetworkSimulationValue.ReachableViaCarrierDataNetwork) :
                        (flag == NetworkReachability.ReachableViaLocalAreaNetwork) ? LabeledEnumAttribute.GetLabel(eNetworkSimulationValue.ReachableViaLocalAreaNetwork) : LabeledEnumAttribute.GetLabel(eNetworkSimulationValue.None);
                }

                // realtimeSinceStartup is unscaled seconds since the player started, printed with
                // default float formatting. This label is written without an assignment check.
                m_AllocRealTime.text = Time.realtimeSinceStartup.ToString();
            }

            // Each count is shown only when its manager exists; a missing manager leaves the
            // previous text in place.
            if (m_ManagerInfo && m_ManagerInfo.activeSelf)
            {
                if (cSystem.ConnectMgr)
                {
                    m_ManageConnectCount.text = cSystem.ConnectMgr.RequestCount.ToString();
                }

                if (cSystem.ServerMgr)
                {
                    m_ManageServerCount.text = cSystem.ServerMgr.RequestCount.ToString();
                }

                if (cSystem.AssetBundleMgr)
                {
                    m_ManageAssetBundleCount.text = cSystem.AssetBundleMgr.RequestCount.ToString();
                }

                if (cSystem.ThreadMgr)
                {
                    m_ManageThreadCount.text = cSystem.ThreadMgr.Count.ToString();
                }
            }

            // Every link from PrefMgr down to Login is checked before UserId is read, so the label
            // keeps its old text until a login exists.
            if (m_UserInfo && m_UserInfo.activeSelf
            && cSystem.PrefMgr != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Login != null)
            {
                m_UserUserID.text = cSystem.PrefMgr.UserData.Login.UserId.ToString();
            }

            // Rebuilds the whole connection text every frame from GetAllConnectInfo, one line per
            // entry, skipping null entries.
            if (m_ConnectInfo && m_ConnectInfo.activeSelf && m_ConnectValues && cSystem.ConnectMgr)
            {
                var load_infos = cSystem.ConnectMgr.GetAllConnectInfo();

                var str = new StringBuilder();
                foreach(var s in load_infos)
                {
                    var info = s;
                    if (info == null)
                    {
                        continue;
                    }

                    str.AppendLine(info);
                }

                m_ConnectValues.text = str.ToString();
            }
        }

        /// <summary>
        /// デバッグログをシフトして見やすくします.
        /// </summary>
        /// <param name="new_value">追加する文字列.</param>
        /// <param name="new_color">追加する文字列の色.</param>
        private void ShiftLog(System.Object new_value, Color new_color)
        {
            // The log is a fixed set of Text children under the first child of m_DebugLog, and
            // adding a line scrolls them down instead of creating objects. Example with lines A,
            // B, C: adding D copies B into the third line and A into the second, then writes D
            // into the first, giving D, A, B; C is dropped.
            if (m_DebugLog)
            {
                // 自身のtextコンポーネントを持つオブジェクト.
                var debug_log = m_DebugLog.GetChild(0);
                if (debug_log)
                {
                    // Walks from the last child down to index 1, so each line is overwritten only
                    // after its text has been copied further down. Walking upward would spread one
                    // line across all of them.
                    for (int i = debug_log.childCount - 1; i > 0; i--)
                    {
                        var now_obj = debug_log.GetChild(i);
                        if (!now_obj)
                        {
                            continue;
                        }

                        var now_text = now_obj.GetComponent<Text>();
                        if (!now_text)
                        {
                            continue;
                        }

                        var next_obj = debug_log.GetChild(i - 1);
                        if (!next_obj)
                        {
                            continue;
                        }

                        var next_text = next_obj.GetComponent<Text>();
                        if (!next_text)
                        {
                            continue;
                        }

                        // The color moves with the text, so warnings and errors keep their color
                        // as they scroll.
                        now_text.text = next_text.text;
                        now_text.color = next_text.color;
                    }

                    // The new entry goes into child 0 with the caller's color, provided that child
                    // has a Text.
                    var first_obj = debug_log.GetChild(0);
                    if (first_obj)
                    {
                        var first_text = first_obj.GetComponent<Text>();
                        if (first_text)
                        {
                            first_text.text = new_value.ToString();
                            first_text.color = new_color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アロケータ表示切り替え.
        /// </summary>
        /// <param name="flag">表示フラグ.</param>
        public void ShowAllocator(bool flag)
        {
            // Only an assigned panel is switched; the toggle's own state is handled by the caller,
            // as Initialize and OnToggleChange_Window do.
            if (m_Allocator)
            {
                m_Allocator.SafeSetActivate(flag);
            }
        }

        /// <summary>
        /// 自由テキスト登録.
        /// </summary>
        /// <param name="index">データ番号</param>
        /// <param name="str"></param>
        public void SetFreeText(int index, string str)
        {
            // Index 0 to 3 fill the first four free-text labels in order. Any other index,
            // including a negative one, changes nothing, and an unassigned label is skipped.
            if (index == 0)
            {
                if (m_FreeText1)
                {
                    m_FreeText1.text = str;
                }
            }
            if (index == 1)
            {
                if (m_FreeText2)
                {
                    m_FreeText2.text = str;
                }
            }
            if (index == 2)
            {
                if (m_FreeText3)
                {
                    m_FreeText3.text = str;
                }
            }
            if (index == 3)
            {
                if (m_FreeText4)
                {
                    m_FreeText4.text = str;
                }
            }
        }

        /// <summary>
        /// ログ表示切り替え.
        /// </summary>
        /// <param name="flag">表示フラグ.</param>
        public void ShowDebugLog(bool flag)
        {
            // Switches the log panel on or off. Hidden lines still scroll, because ShiftLog checks
            // only that m_DebugLog is assigned, not whether it is active.
            if (m_DebugLog)
            {
                m_DebugLog.SafeSetActivate(flag);
            }
        }

        /// <summary>
        /// 管理情報表示切り替え.
        /// </summary>
        /// <param name="flag">表示フラグ.</param>
        public void ShowManagerInfo(bool flag)
        {
            if (m_ManagerInfo)
            {
                m_ManagerInfo.SafeSetActivate(flag);
            }
        }

        /// <summary>
        /// ユーザー情報表示切り替え.
        /// </summary>
        /// <param name="flag">表示フラグ.</param>
        public void ShowUserInfo(bool flag)
        {
            if (m_UserInfo)
            {
                m_UserInfo.SafeSetActivate(flag);
            }
        }

        /// <summary>
        /// 通信情報表示切り替え.
        /// </summary>
        /// <param name="flag">表示フラグ.</param>
        public void ShowConnectInfo(bool flag)
        {
            if (m_ConnectInfo)
            {
                m_ConnectInfo.SafeSetActivate(flag);
            }
        }

        /// <summary>
        /// ログを追加します.
        /// </summary>
        /// <param name="value">値.</param>
        public void AddLog(System.Object value)
        {
            // Normal lines are green, AddLogWarning uses yellow and AddLogError red, all through
            // the same scroll.
            ShiftLog(value, Color.green);
        }

        /// <summary>
        /// ログを追加します.
        /// </summary>
        /// <param name="value">値.</param>
        public void AddLogWarning(System.Object value)
        {
            ShiftLog(value, Color.yellow);
        }

        /// <summary>
        /// ログを追加します.
        /// </summary>
        /// <param name="value">値.</param>
        public void AddLogError(System.Object value)
        {
            ShiftLog(value, Color.red);
        }
    }

    /// <summary>強制フラグ設定</summary>
    [Serializable]
    private sealed class cForceFlagSetting
    {
        /// <summary>メンテナンス強制発動割り込み講読.</summary>
        [SerializeField]
        private Toggle m_ForceFlagMaintenance = null;

        /// <summary>ネットワーク強制切断割り込み講読.</summary>
        [Space(5f)]
        [SerializeField]
        private Dropdown m_ForceFlagNetwork = null;

        /// <summary>直近のイベント強制発動割り込み講読.</summary>
        [Space(5f)]
        [SerializeField]
        private Toggle m_ForceFlagOwnEvent = null;

        /// <summary>直近のイベント強制発動マルチモード.</summary>
        [SerializeField]
        private Toggle m_ForceFlagOwnEventMulti = null;

        /// <summary>直近のイベント強制発動ID.</summary>
        [SerializeField]
        private Text m_ForceFlagOwnEventText = null;

        /// <summary>競合イベント強制発動割り込み講読.</summary>
        [Space(5f)]
        [SerializeField]
        private Toggle m_ForceFlagComEvent = null;

        /// <summary>競合イベント強制発動マルチモード.</summary>
        [SerializeField]
        private Toggle m_ForceFlagComEventMulti = null;

        /// <summary>競合イベント強制発動ID.</summary>
        [SerializeField]
        private Text m_ForceFlagComEventText = null;

        /// <summary>イベントIDリスト.</summary>
        private int[] m_ForceFlagEventIdList = null;

        /// <summary>直近のイベント選択図鑑.</summary>
        private int m_ForceFlagOwnEventValue = 0;

        /// <summary>直近のイベント選択図鑑.</summary>
        private bool m_ForceFlagOwnEventTemp = false;

        /// <summary>競合イベント選択図鑑.</summary>
        private int m_ForceFlagComEventValue = 0;

        /// <summary>競合イベント選択図鑑.</summary>
        private bool m_ForceFlagComEventTemp = false;

        /// <summary>
        /// イベントIDリストを取得します.
        /// </summary>
        private int[] ForceFlagEventIdList
        {
            // Loads the station event IDs from the database on first use and caches them. A null
            // or empty result is not cached, so every later access asks the database again until a
            // non-empty list comes back.
            get
            {
                // リスト取得済みならこのまま返す.
                if (m_ForceFlagEventIdList != null && m_ForceFlagEventIdList.Length > 0)
                {
                    return m_ForceFlagEventIdList;
                }

                // データベースからイベント情報の一覧取得.
                m_ForceFlagEventIdList = cSystem.DatabaseMgr.GetStationEventInfoID();
                return m_ForceFlagEventIdList;
            }
        }

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// 強制フラグを取得します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <returns></returns>
        public bool CheckToggleFlag(eForceFlag flag)
        {
            // Reading a flag consumes it. The maintenance toggle is cleared on every read, and
            // each event toggle stays on only when its multi toggle is assigned and on, so a check
            // fires once unless multi mode is set. NetworkSimulation and RemoveTutorialArea have
            // no case and read as false.
            bool enable = false;
            switch(flag)
            {
            case eForceFlag.MaintenanceSimulation:
                enable = m_ForceFlagMaintenance.isOn;
                // Cleared right after reading, so a maintenance simulation is reported by one
                // check only.
                m_ForceFlagMaintenance.isOn = false;
                break;

            // 直近のイベント強制発動名称変更.
            case eForceFlag.OwnNextEvent:
                {
                    // The result is also kept in m_ForceFlagOwnEventTemp, which GetForceFlagValue
                    // reads. The selected event ID is therefore available only after a check has
                    // returned true, and only until the next check.
                    enable = m_ForceFlagOwnEventTemp = m_ForceFlagOwnEvent.isOn;
                    // Example: with the own-event toggle on and multi off, this check returns true
                    // and clears the toggle; the next check then returns false and clears the Temp
                    // flag as well.
                    m_ForceFlagOwnEvent.isOn = m_ForceFlagOwnEventMulti && m_ForceFlagOwnEventMulti.isOn;
                }
                break;

            // 競合イベント強制発動名称変更.
            case eForceFlag.ComNextEvent:
                {
                    // Same one-shot rule as the own-event case, for the competing event and its
                    // own Temp field.
                    enable = m_ForceFlagComEventTemp = m_ForceFlagComEvent.isOn;
                    m_ForceFlagComEvent.isOn = m_ForceFlagComEventMulti && m_ForceFlagComEventMulti.isOn;
                }
                break;
            }

            return enable;
        }

        /// <summary>
        /// 強制フラグを取得します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <returns></returns>
        public object GetForceFlagValue(eForceFlag flag)
        {
            // 強制フラグごとの関数を呼び出す.
            switch (flag)
            {
                // 直近のイベント強制発動.
                case eForceFlag.OwnNextEvent:
                    // While the last check was true, returns the event ID at the selected index,
                    // boxed as object; otherwise it returns FORCE_FLAG_VALUE_NONE, which is -1.
                    return (m_ForceFlagOwnEventTemp) ? ForceFlagEventIdList[m_ForceFlagOwnEventValue] : FORCE_FLAG_VALUE_NONE;

                // 競合のイベント強制発動.
                case eForceFlag.ComNextEvent:
                    return (m_ForceFlagComEventTemp) ? ForceFlagEventIdList[m_ForceFlagComEventValue] : FORCE_FLAG_VALUE_NONE;

                // ネットワーク接続状況強制発動.
                case eForceFlag.NetworkSimulation:
                    {
                        // The dropdown's option index is cast straight to eNetworkSimulationValue:
                        // 0 none, 1 unreachable, 2 local network, 3 carrier. An unassigned
                        // dropdown counts as 0.
                        var network = (eNetworkSimulationValue)((m_ForceFlagNetwork) ? m_ForceFlagNetwork.value : 0);
                        // For none, the device's real Application.internetReachability is
                        // returned, so the game sees its actual state when no simulation is
                        // chosen.
                        return (network == eNetworkSimulationValue.NotReachabile) ? NetworkReachability.NotReachable :
                            (network == eNetworkSimulationValue.ReachableViaCarrierDataNetwork) ? NetworkReachability.ReachableViaCarrierDataNetwork :
                            (network == eNetworkSimulationValue.ReachableViaLocalAreaNetwork) ? NetworkReachability.ReachableViaLocalAreaNetwork : Application.internetReachability;
                    }
            }
            // Flags with no value, such as MaintenanceSimulation, give null.
            return null;
        }

        /// <summary>
        /// 強制フラグをチェック有無を判断して設定します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <param name="value">値.</param>
        public void SetForceFlagValueChecked(eForceFlag flag, bool value)
        {
            // 強制フラグごとの関数を呼び出す.
            switch (flag)
            {
            case eForceFlag.OwnNextEvent:
                {
                    // Unchecking disables the multi toggle. Checking enables it only if the event
                    // list is non-empty, as the next block decides.
                    m_ForceFlagOwnEventMulti.interactable = value;

                    // チェックが付くなら.
                    if (value)
                    {
                        // Checking with an empty or missing event list forces the event toggle
                        // back off, since there would be nothing to select.
                        bool is_event = (ForceFlagEventIdList != null && ForceFlagEventIdList.Length > 0);
                        m_ForceFlagOwnEventMulti.interactable = is_event;
                        m_ForceFlagOwnEvent.isOn = is_event;
                    }
                    // When the toggle ends up on, adding 0 refreshes the ID and description label
                    // for the current selection without moving it.
                    if (m_ForceFlagOwnEvent.isOn)
                    {
                        AddForceFlagValue(flag, 0);
                    }
                }
                break;

            case eForceFlag.ComNextEvent:
                {
                    m_ForceFlagComEventMulti.interactable = value;

                    // チェックが付くなら.
                    if (value)
                    {
                        bool is_event = (ForceFlagEventIdList != null && ForceFlagEventIdList.Length > 0);
                        m_ForceFlagComEventMulti.interactable = is_event;
                        m_ForceFlagComEvent.isOn = is_event;
                    }
                    if (m_ForceFlagComEvent.isOn)
                    {
                        AddForceFlagValue(flag, 0);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// 強制フラグに可算値を設定します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <param name="value">値.</param>
        public void AddForceFlagValue(eForceFlag flag, object value)
        {
            // 強制フラグごとの関数を呼び出す.
            switch (flag)
            {
                // 直近のイベント強制発動.
                case eForceFlag.OwnNextEvent:
                    // The update runs through ThreadMgr.Play after Action_WaitInitEventID has
                    // finished, so it waits until the event list is non-null. value must hold a
                    // boxed int, because the lambda unboxes it with an int cast.
                    cSystem.ThreadMgr.Play(Action_WaitInitEventID(), () =>
                    {
                        // Mathf.Repeat wraps the index into 0 to Length-1 in both directions.
                        // Example with 5 events: index 4 plus 1 gives 0, and index 0 minus 1 gives
                        // 4.
                        m_ForceFlagOwnEventValue = (int)Mathf.Repeat(m_ForceFlagOwnEventValue + (int)value, ForceFlagEventIdList.Length);
                        // After the wrap, this range check holds whenever the list has entries.
                        // The label then shows the ID and the event's description, if the database
                        // returns info for it.
                        if (m_ForceFlagOwnEventValue >= 0 && m_ForceFlagOwnEventValue <= (ForceFlagEventIdList.Length - 1))
                        {
                            // 選択状態のイベント情報を取得.
                            var info = cSystem.DatabaseMgr.GetStationEventInfo(ForceFlagEventIdList[m_ForceFlagOwnEventValue]);
                            if (m_ForceFlagOwnEventText && info != null)
                            {
                                m_ForceFlagOwnEventText.text = ForceFlagEventIdList[m_ForceFlagOwnEventValue] + " : " + info.event_description;
                            }
                        }
                    }, false);
                    break;

                // 競合のイベント強制発動.
                case eForceFlag.ComNextEvent:
                    // Same steps as the own-event case, applied to the competing-event index and
                    // its label.
                    cSystem.ThreadMgr.Play(Action_WaitInitEventID(), () =>
                    {
                        m_ForceFlagComEventValue = (int)Mathf.Repeat(m_ForceFlagComEventValue + (int)value, ForceFlagEventIdList.Length);
                        if (m_ForceFlagComEventValue >= 0 && m_ForceFlagComEventValue <= (ForceFlagEventIdList.Length - 1))
                        {
                            // 選択状態のイベント情報を取得.
                            var info = cSystem.DatabaseMgr.GetStationEventInfo(ForceFlagEventIdList[m_ForceFlagComEventValue]);
                            if (m_ForceFlagComEventText && info != null)
                            {
                                m_ForceFlagComEventText.text = ForceFlagEventIdList[m_ForceFlagComEventValue] + " : " + info.event_description;
                            }
                        }
                    }, false);
                    break;
            }
        }

        /// <summary>
        /// イベントIDリストの初期化を待ちます.
        /// </summary>
        /// <returns>IEnumerator</returns>
        private IEnumerator Action_WaitInitEventID()
        {
            // イベントIDリストの初期化待ち.
            while (ForceFlagEventIdList == null)
            {
                // Yields one frame per test; each test goes through the getter, which asks the
                // database again while the list is still missing.
                yield return null;
            }
        }
    }

    /// <summary>チート設定.</summary>
    [Serializable]
    private sealed class cCheatSetting
    {
        /// <summary>無限移動.</summary>
        [Header("無限移動")]
        [SerializeField]
        private Toggle m_InfinityMove = null;

        /// <summary>電力変更.</summary>
        [Header("電力")]
        [SerializeField]
        private Slider m_ElectricPowerSlider = null;
        /// <summary>
        /// Label showing the electric power slider's value as a whole number, kept current by
        /// Initialize.
        /// </summary>
        [SerializeField]
        private Text m_ElectricPowerNum = null;

        /// <summary>オイル変更.</summary>
        [Header("オイル")]
        [SerializeField]
        private Slider m_FuelPowerSlider = null;

        /// <summary>
        /// Label showing the fuel slider's value as a whole number.
        /// </summary>
        [SerializeField]
        private Text m_FuelPowerNum = null;

        /// <summary>ターン変更.</summary>
        [Header("ターン")]
        [SerializeField]
        private Slider m_TurnSlider = null;

        /// <summary>
        /// Label showing the turn slider's value as a whole number.
        /// </summary>
        [SerializeField]
        private Text m_TurnNum = null;

        /// <summary>最大ターン変更.</summary>
        [Header("最大ターン")]
        [SerializeField]
        private Slider m_LimitTurnSlider = null;

        /// <summary>
        /// Label showing the maximum-turn slider's value as a whole number.
        /// </summary>
        [SerializeField]
        private Text m_LimitTurnNum = null;

        /// <summary>プレイヤー点数.</summary>
        [Header("プレイヤー点数")]
        [SerializeField]
        private Slider m_PlayerPointsSlider = null;
        /// <summary>
        /// Label showing the player points slider's value as a whole number.
        /// </summary>
        [SerializeField]
        private Text m_PlayerPointsNum = null;

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Initialize()
        {

            // For each slider with an assigned label, shows the current value truncated to an
            // integer and adds a listener that keeps the label in step; e.g. 12.7 shows as 12. A
            // slider or label left unassigned gets neither.
            if (m_ElectricPowerSlider && m_ElectricPowerNum)
            {
                m_ElectricPowerNum.text = ((int)m_ElectricPowerSlider.value).ToString();
                m_ElectricPowerSlider.onValueChanged.AddListener((v) =>
                {
                    m_ElectricPowerNum.text = ((int)m_ElectricPowerSlider.value).ToString(); 
                });
            }

            if (m_FuelPowerSlider && m_FuelPowerNum)
            {
                m_FuelPowerNum.text = ((int)m_FuelPowerSlider.value).ToString();
                m_FuelPowerSlider.onValueChanged.AddListener((v) =>
                {
                    m_FuelPowerNum.text = ((int)m_FuelPowerSlider.value).ToString();
                });
            }

            if (m_TurnSlider && m_TurnNum)
            {
                m_TurnNum.text = ((int)m_TurnSlider.value).ToString();
                m_TurnSlider.onValueChanged.AddListener((v) =>
                {
                    m_TurnNum.text = ((int)m_TurnSlider.value).ToString();
                });
            }

            if (m_LimitTurnSlider && m_LimitTurnNum)
            {
                m_LimitTurnNum.text = ((int)m_LimitTurnSlider.value).ToString();
                m_LimitTurnSlider.onValueChanged.AddListener((v) =>
                {
                    m_LimitTurnNum.text = ((int)m_LimitTurnSlider.value).ToString();
                });
            }

            if (m_PlayerPointsSlider && m_PlayerPointsNum)
            {
                m_PlayerPointsNum.text = ((int)m_PlayerPointsSlider.value).ToString();
                m_PlayerPointsSlider.onValueChanged.AddListener((v) =>
                {
                    m_PlayerPointsNum.text = ((int)m_PlayerPointsSlider.value).ToString();
                });
            }
        }

        /// <summary>
        /// チートフラグを取得します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <returns></returns>
        public bool IsCheatFlag(eCheatFlag flag)
        {
            // 強制フラグごとの関数を呼び出す.
            switch (flag)
            {
            // InfinityMove is the only toggle-based cheat. Every other flag reads as false here,
            // and the slider-based flags give their values through GetValueFloat instead.
            case eCheatFlag.InfinityMove:
                return m_InfinityMove.isOn;
            }
            return false;
        }

        /// <summary>
        /// チートフラグに応じた実数で戻します
        /// </summary>
        /// <param name="flag">チートフラグ</param>
        /// <returns>実数</returns>
        public float GetValueFloat(eCheatFlag flag)
        {
            // Returns the raw slider value, which can be fractional unless the slider is set to
            // whole numbers. An unassigned slider, or a flag with no slider, gives 0.
            switch (flag)
            {
                case eCheatFlag.ElectricPowerChange:    // 電力。
                    return (m_ElectricPowerSlider) ? m_ElectricPowerSlider.value : 0f;

                case eCheatFlag.FuelPowerChange:        // オイル。
                    return (m_FuelPowerSlider) ? m_FuelPowerSlider.value : 0f;

                case eCheatFlag.TurnChange:             // ターン数。
                    return (m_TurnSlider) ? m_TurnSlider.value : 0f;

                case eCheatFlag.LimitTurnChange:        // 最大ターン数。
                    return (m_LimitTurnSlider) ? m_LimitTurnSlider.value : 0f;

                case eCheatFlag.PlayerPoints:           // プレイヤー点数.
                    return (m_PlayerPointsSlider) ? m_PlayerPointsSlider.value : 0f;
            }
            return 0;
        }
    }

    /// <summary>クラッシュレポート設定</summary>
    [Serializable]
    private sealed class cCrashReport
    {
        /// <summary>報告添付したクラッシュレポートの情報.</summary>
        private struct tagCrashReportInfo
        {
            /// <summary>内容.</summary>
            public string Text;

            /// <summary>送信日時.</summary>
            public DateTime Time;
        }

        //==============================================
        //	Public変数定義.
        //==============================================
        /// <summary>クラッシュの有無.</summary>
        public bool IsCrashReport { get; private set; }

        //==============================================
        //  グローバル変数定義.
        //==============================================
        /// <summary>クラッシュレポートシステム情報.</summary>
        [SerializeField]
        private Text m_CrashReportSystemInfo = null;
        /// <summary>クラッシュレポートレポート発生日.</summary>
        [SerializeField]
        private Text m_CrashReportTime = null;
        /// <summary>クラッシュレポートレポート内容.</summary>
        [SerializeField]
        private Text m_CrashReportBody = null;
        /// <summary>クラッシュレポートページ.</summary>
        [SerializeField]
        private Text m_CrashReportPage = null;

        //==============================================
        //	Private変数定義.
        //==============================================
        /// <summary>クラッシュレポートのDateTimeリスト.</summary>
        private List<tagCrashReportInfo> m_Reports = new List<tagCrashReportInfo>();

        /// <summary>
        /// Zero-based index of the report shown on the panel, kept in range by Mathf.Repeat in
        /// AddReportPage.
        /// </summary>
        private int m_ReportIndex = 0;

        //==============================================
        //  設定変数定義.
        //==============================================
        /// <summary>チャットワークAPIのバージョン.</summary>
        [Header("チャットワークAPI")]
        [SerializeField]
        private int m_ChatworkApiVersion = 1;

        /// <summary>ルームID.</summary>
        [SerializeField]
        private int m_ChatworkRoomID = 0;

        /// <summary>チャットワークAPIのトークン.</summary>
        [SerializeField]
        private string m_ChatworkToken = string.Empty;

        //==============================================
        //  その他定義.
        //==============================================
        /// <summary>Androidのハードモデル.</summary>
        private string m_iPhoneGeneration = string.Empty;
        /// <summary>Androidのシステム情報.</summary>
        private string m_OperatingSystem = string.Empty;
        /// <summary>Androidのハードウェア情報.</summary>
        private string m_DeviceName = string.Empty;
        /// <summary>Androidのアプリバージョン.</summary>
        private string m_Version = string.Empty;

        /// <summary>
        /// 初期設定.
        /// </summary>
        /// <param name="request_connect_function">通信要求関数.</param>
        public void Initialize(UnityAction<cDebugManager.cConnectInfo> request_connect_function)
        {
            // 初期化.
            m_ReportIndex = 0;

            // クラッシュの有無を判断.
            IsCrashReport = (CrashReport.lastReport != null);
            // Reports are handled only when CrashReport.lastReport exists and the reports array
            // has entries; otherwise the panel stays without pages and nothing is sent.
            var reports = CrashReport.reports;
            if (!IsCrashReport || reports != null && reports.Length <= 0)
            {
                return;
            }

            // 通信切断後の処理を記述する.
            Func<WWW, cConnectInfo, bool> judge_event = (fn_www, fn_config) =>
            {
                // Judges a finished post from its response headers. A STATUS of 200 means success
                // and 401 ends at once. A 429 sets rateLimited, so that a later X-RATELIMIT-RESET
                // header moves this post's StartTime to the reset time and queues it again.
                // Headers are read in enumeration order, so the reset header counts only if it
                // comes after the 429 status.
                bool rateLimited = false;
                foreach (var header in fn_www.responseHeaders)
                {
                    if (header.Key.Equals("STATUS"))
                    {
                        // 通信が成功したと認める.
                        if (header.Value.StartsWith("HTTP/1.1 200"))
                        {
                            return true;
                        }
                        // 通信エラー(規制エラー以外のエラーが返ってきたら常時不許可).
                        else if (header.Value.StartsWith("HTTP/1.1 401"))
                        {
                            // データ送信を終了.
                            return false;
                        }
                        // 通信エラー(ratelimit規制によるエラーが返ってきたら値を見る).
                        else if (header.Value.StartsWith("HTTP/1.1 429"))
                        {
                            rateLimited = true;
                        }
                    }

                    double new_time;
                    if (rateLimited
                        && header.Key.Equals("X-RATELIMIT-RESET")
                        && double.TryParse(header.Value, out new_time)
                        && request_connect_function != null)
                    {
                        // The reset value is converted by cUnixTimeUtility.ConvertToDateTime, and
                        // Action_ConnectLoop holds the post until that time has passed.
                        fn_config.StartTime = cUnixTimeUtility.ConvertToDateTime(new_time);

                        // データ送信を再起動.
                        request_connect_function(fn_config);
                    }
                }

                // Every path except a 200 returns false. The caller drops the post either way; a
                // rate-limited one is sent again only as the copy queued above.
                return false;
            };

            // クラッシュレポート.
            m_OperatingSystem = SystemInfo.operatingSystem;
            // Device name, OS and app version are captured once here and reused in every post.
            m_DeviceName = SystemInfo.deviceName;
            m_Version = cVersionCheck.GetAppShortVersion();

            // アプリ情報.
            var str = new StringBuilder();
            // The system lines start the shared builder only when the info label is assigned; the
            // same text is shown on the panel.
            if (m_CrashReportSystemInfo)
            {
                str.Append("世代 : " + m_iPhoneGeneration + "\n"
                            + "OS : " + m_OperatingSystem + "\n"
                            + "Ver : " + m_Version);
                m_CrashReportSystemInfo.text = str.ToString();
            }

            // クラッシュレポートの発生状況を送信.
            foreach (var report in reports)
            {
                // Every report is kept for paging, whether or not it is sent.
                m_Reports.Add(new tagCrashReportInfo() { Text = report.text, Time = report.time });
                // Posting needs both a request function and a non-empty token. Without them, the
                // reports are still paged on the panel and then removed.
                if (request_connect_function != null && !string.IsNullOrEmpty(m_ChatworkToken))
                {
                    // str is appended to and never cleared, so each post carries the system lines
                    // plus every report added so far. For example, the second post holds both the
                    // first and the second report.
                    str.Append("\n")
                        .Append("デバイス名 : ").Append(m_DeviceName).Append("\n")
                        .AppendLine(cUnixTimeUtility.GetString(report.time))
                        .AppendLine(report.text);

                    // 通信情報設定.
                    var config = new cConnectInfo();
                    // Builds the messages endpoint path from the API version and room ID; version
                    // 2 and room 42 put v2 and rooms/42 into the path.
                    config.URL = "https://api.chatwork.com/v" + m_ChatworkApiVersion + "/rooms/" + m_ChatworkRoomID + "/messages";
                    config.Header = new Dictionary<string, string>();
                    // The body is body= followed by the accumulated text, as UTF-8 bytes.
                    config.Body = Encoding.UTF8.GetBytes("body=" + str.ToString());
                    config.JudgeSuccessEvent = judge_event;
                    // A StartTime of now lets Action_ConnectLoop send the post on its next pass.
                    config.StartTime = cUnixTimeUtility.GetDateTimeNow();
                    config.Header.Add("X-ChatWorkToken", m_ChatworkToken);

                    // 通信要求.
                    request_connect_function(config);
                }
            }

            // クラッシュレポートの削除
            CrashReport.RemoveAll();

            // ページングの更新.
            AddReportPage(0);
        }

        /// <summary>
        /// クラッシュレポートのページ数を増やします.
        /// </summary>
        /// <param name="value">加算値.</param>
        public void AddReportPage(int value)
        {
            // With no reports there is nothing to page, and the labels are left as they are.
            if (m_Reports == null || m_Reports.Count <= 0)
            {
                return;
            }

            // Example with 3 reports at index 0: a value of -1 wraps to index 2 and the page label
            // reads 3 / 3, and +1 from index 2 wraps back to 0.
            m_ReportIndex = (int)Mathf.Repeat(m_ReportIndex + value, m_Reports.Count);
            if (m_CrashReportPage)
            {
                m_CrashReportPage.text = (m_ReportIndex + 1) + " / " + m_Reports.Count;
            }

            if (m_CrashReportTime)
            {
                m_CrashReportTime.text = cUnixTimeUtility.GetString(m_Reports[m_ReportIndex].Time);
            }

            if (m_CrashReportBody)
            {
                m_CrashReportBody.text = m_Reports[m_ReportIndex].Text;
            }
        }
    }

    /// <summary>チャレンジ終了判定指定値</summary>
    [Serializable]
    private sealed class cChallengeEndSetting
    {
        /// <summary>チャレンジレベル値.</summary>
        [SerializeField]
        public Text m_ChallengeLevel = null;

        /// <summary>チャレンジID値.</summary>
        [SerializeField]
        public Text m_ChallengeID = null;

        /// <summary>ルートID値.</summary>
        [SerializeField]
        public Text m_RouteID = null;

        /// <summary>ルートの全ID</summary>
        private string m_setting_id;

        /// <summary>IDリスト.</summary>
        private List<int> m_station_id = new List<int>();

        /// <summary>
        /// Returns a new array copied from the accumulated station list, so changing the array does
        /// not change the list.
        /// </summary>
        public int[] GetStationID()
        {
            return m_station_id.ToArray();
        }

        /// <summary>
        /// チャレンジ終了フラグの値を加算します.
        /// </summary>
        /// <param name="flag">フラグID.</param>
        /// <param name="value">値.</param>
        public void AddChallengeEndValue(eChallengeEndFlag flag, int value)
        {
            // 強制フラグごとの関数を呼び出す.
            switch (flag)
            {
                // チャレンジレベル.
                case eChallengeEndFlag.ChallengeLevel:
                    {
                        // Each label holds a plain integer that is parsed on every click, so
                        // non-numeric text makes int.Parse throw. Example: label 3 with value -1
                        // becomes 2.
                        int level_num = int.Parse(m_ChallengeLevel.text);
                        level_num += value;
                        m_ChallengeLevel.text = level_num.ToString();
                    }
                    break;
                case eChallengeEndFlag.ChallengeId:
                    {
                        int level_num = int.Parse(m_ChallengeID.text);
                        level_num += value;
                        m_ChallengeID.text = level_num.ToString();
                    }
                    break;
                case eChallengeEndFlag.StationId:
                    {
                        // The route label has the form ID.name, then a newline and the setting
                        // IDs. The part before the first dot is the route ID, so 12.name gives 12.
                        var strs = m_RouteID.text.Split('.');

                        int level_num = int.Parse(strs[0]);

                        level_num += value;

                        // The new route name is looked up from the shifted ID. An ID with no route
                        // data (past the last or before the first route) is not stepped to.
                        cServerConnectManager.cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(level_num);
                        if (route_data == null)
                        {
                            break;
                        }

                        m_RouteID.text = level_num.ToString() + "." + route_data.route_name + "\n" + m_setting_id;
                    }
                    break;
            }
        }

        /// <summary>
        /// 路線の設定をします.
        /// </summary>
        public void SettingRoute()
        {
            // データベースから路線情報の取得.
            var strs = m_RouteID.text.Split('.');

            // Reads the route ID from the label in the same ID.name form that AddChallengeEndValue
            // writes.
            int level_num = int.Parse(strs[0]);

            // Looks up the route whose ID is currently shown.
            cServerConnectManager.cRouteData route_data = cSystem.DatabaseMgr.GetRouteInfo(level_num);
           
            // 駅IDリスト取得.
            var idlist = route_data.stop_station_ids.Split('_');

            // Station IDs in stop_station_ids are separated by underscores and appended to
            // m_station_id, so repeated calls accumulate; e.g. 101_102_103 adds 101, 102 and 103.
            for (int i = 0; i < idlist.Length; i++)
            {
                m_station_id.Add(int.Parse(idlist[i]));
            }

            // m_setting_id starts null, and string concatenation treats null as empty, so route 12
            // gives _12 and a later route 15 gives _12_15.
            m_setting_id += "_" + level_num;
            // UI更新.
            m_RouteID.text = level_num.ToString() + "." + route_data.route_name + "\n" + m_setting_id;
        }
    }

    /// <summary>通信情報</summary>
    private sealed class cConnectInfo
    {
        // コンストラクタ.
        public cConnectInfo()
        {
            // A new instance starts with no Data and with IsConnect true.
            Reset();
        }

        /// <summary>
        /// URL and Body are posted as they are. A null Header makes Notify create the WWW without
        /// headers.
        /// </summary>
        public string URL
        {
            get;
            set;
        }
        public Dictionary<string, string> Header
        {
            get;
            set;
        }
        public byte[] Body
        {
            get;
            set;
        }
        /// <summary>
        /// Called by Notify with the finished WWW and this instance when the request ends, whether
        /// it ended in error or not.
        /// </summary>
        public Func<WWW, cConnectInfo, bool> JudgeSuccessEvent
        {
            get;
            set;
        }
        /// <summary>
        /// Action_ConnectLoop holds the request back until the current time passes this value.
        /// </summary>
        public DateTime StartTime
        {
            get;
            set;
        }

        public cServerConnectManager.eConnectType Type
        {
            get;
            set;
        }

        public object Data
        {
            get;
            set;
        }

        public bool IsConnect
        {
            get;
            set;
        }

        /// <summary>
        /// 数値のリセットをします.
        /// </summary>
        public void Reset()
        {
            // Only Data and IsConnect are reset; URL, Header, Body, the judge and StartTime keep
            // their values.
            Data = null;
            IsConnect = true;
        }
    }

    //==============================================
    //	変数定義.
    //==============================================
    /// <summary>初期設定情報.</summary>
    private eInitFlag m_InitFlag =  eInitFlag.None;

    /// <summary>データ書き出し設定.</summary>
    [SerializeField]
    private cSaveDataSetting m_SaveDataSetting = null;

    /// <summary>ウィンドウ設定.</summary>
    [SerializeField]
    private cWindowSetting m_WindowSetting = null;

    /// <summary>強制フラグ設定.</summary>
    [SerializeField]
    private cForceFlagSetting m_ForceFlagSetting = null;

    /// <summary>チート設定.</summary>
    [SerializeField]
    private cCheatSetting m_CheatSetting = null;

    /// <summary>クラッシュレポート設定.</summary>
    [SerializeField]
    private cCrashReport m_CrashReportSetting = null;

    /// <summary>チャレンジ終了フラグ.</summary>
    [SerializeField]
    private cChallengeEndSetting m_ChallengeEndSetting = null;

    /// <summary>通信情報リスト.</summary>
    private List<cDebugManager.cConnectInfo> m_ConnectInfo = new List<cDebugManager.cConnectInfo>();

    /// <summary>次の行動許可.</summary>
    private bool m_MoveNext = true;

    /// <summary>Play Makerメニューシステム.</summary>
    private PlayMakerFSM m_PmFsm;
    /// <summary>
    /// Cached ForceFlag child, set by OnActive_ForceFlag and read by OnForceFlag焦らし時間, so the panel
    /// must be opened before the delay is changed.
    /// </summary>
    private Transform _tmForceFlag;

    //==============================================
    //	開始処理他.
    //==============================================
    /// <summary>
    /// 開始処理.
    /// </summary>
    private void Start()
    {
        // The FSM on this object receives TRANSITION from the init watcher, from saving and from
        // the challenge-end buttons.
        m_PmFsm = GetComponent<PlayMakerFSM>();

        // The three coroutines run side by side. Action_CheckInit waits for the SaveData bit that
        // Action_InitSaveData sets, and Action_ConnectLoop runs for the life of the component.
        StartCoroutine(Action_CheckInit());
        StartCoroutine(Action_InitSaveData());
        StartCoroutine(Action_ConnectLoop());
    }

    //==============================================
    //	更新処理.
    //==============================================
    /// <summary>
    /// Update処理.
    /// </summary>
    private void Update()
    {
        // ウィンドウ設定.
        m_WindowSetting.Update();
    }

    //==============================================
    //	function.
    //==============================================
    /// <summary>
    /// チュートリアルスキップフラグを設定します.
    /// </summary>
    /// <param name="type">チュートリアルのタイプ.</param>
    /// <param name="flag">フラグの設定値.</param>
    private void SetTutorialFlag(cnxDefine.eTutorialType type, bool flag)
    {
        // Adds or removes the tutorial's finished flag in the loaded save data only. Nothing here
        // writes it out; OnSaveSaveData_Clicked calls Save.
        if (!cSystem.PrefMgr)
        {
            return;
        }

        if (flag)
        {
            cSystem.PrefMgr.SaveData.AddTutorialFlag(type);
        }
        else
        {
            cSystem.PrefMgr.SaveData.RemoveTutorialFlag(type);
        }
    }

    /// <summary>
    /// 初期設定が済んでいるか判断して初期設定フラグを更新します.
    /// </summary>
    /// <param name="obj">調べるクラス.</param>
    /// <param name="flag_type">項目タイプ.</param>
    /// <param name="flag">初期化フラグ(falseが渡されたら初期化は行いません).</param>
    private void CheckInitClass(System.Object obj, eInitFlag flag_type, ref bool flag)
    {
        // 指定された値が無かったら.
        if (obj == null)
        {
            // A missing setting object makes the shared flag false and marks its bit in
            // m_InitFlag. Once false, the flag stays false through later calls, since nothing sets
            // it back to true.
            flag = false;
            m_InitFlag |= flag_type;
        }

        // 初期化フラグが未設定なら.
        if (!flag)
        {
            return;
        }

        // 初期化フラグはそのまま.
        flag = true;
    }

    /// <summary>
    /// 新機能のフラグが稼働しているか確認して、動作に応じた関数を呼び出します.
    /// </summary>
    /// <param name="force_flag"></param>
    public void CheckToggleForceFlag(cDebugManager.eForceFlag force_flag, Action true_call)
    {
        // true_call runs only when the flag reads true, and that read consumes one-shot flags as
        // CheckToggleFlag does. For the event flags, call this before GetForceFlagValue, which
        // depends on the result of this check.
        if (m_ForceFlagSetting != null && m_ForceFlagSetting.CheckToggleFlag(force_flag))
        {
            true_call?.Invoke();
        }
    }

    /// <summary>
    /// チートフラグが立っているか調べます.
    /// </summary>
    /// <param name="flag">フラグ.</param>
    /// <returns></returns>
    public bool IsCheatFlag(eCheatFlag flag)
    {
        // With no cheat setting, every cheat reads as off.
        if (m_CheatSetting == null)
        {
            return false;
        }

        return m_CheatSetting.IsCheatFlag(flag);
    }

    /// <summary>
    /// 通信情報を追加します
    /// </summary>
    /// <param name="config">通信情報</param>
    private void RequestConnect(cConnectInfo config)
    {
        // Appends to the send queue that Action_ConnectLoop drains. The crash report receives this
        // method as its request function.
        m_ConnectInfo.Add(config);
    }


    /// <summary>
    /// 自由テキスト設定.
    /// </summary>
    /// <param name="index">データ番号</param>
    /// <param name="str"></param>
    public void SetFreeText(int index, string str)
    {
        // Passes straight to the window setting, which fills labels only for index 0 to 3.
        m_WindowSetting.SetFreeText(index, str);
    }

    /// <summary>
    /// 強制フラグ情報を取得します.
    /// </summary>
    /// <param name="force_flag">強制フラグ.</param>
    /// <returns></returns>
    public object GetForceFlagValue(eForceFlag force_flag)
    {
        // Returns null when no force-flag setting exists, the same result as for flags that carry
        // no value.
        return (m_ForceFlagSetting != null) ? m_ForceFlagSetting.GetForceFlagValue(force_flag) : null;
    }

    //=============================================================================
    //	データ書き出し設定の OnClickイベント.
    //=============================================================================
    //----- チュートリアル -----
    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialFirstCheckSkip_Changed(bool value)
    {
        // Each _Changed handler maps one toggle to one tutorial type and only updates the
        // in-memory save flag through SetTutorialFlag.
        SetTutorialFlag(cnxDefine.eTutorialType.Firstcheck, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialHomeToChallengeSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.HomeToChallenge, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialMission1Skip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Mission1, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialResult01Skip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Result01, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialHomeToPresentSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.HomeToPresent, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialPresentSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Present, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialHomeToGarageSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.HomeToGarage, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialEquipSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Equip, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialHomeGarageToChallengeSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.HomeGarageToChallenge, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialSecondChallengeSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.ScondChallenge, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialMission2Skip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Mission2, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialResult02Skip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Result02, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialHomeResultToShopSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.HomeResultToShop, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialLotSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Lot, value);
    }

    /// <summary>
    /// チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialFinishSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.TutorialFinish, value);
    }

    /// <summary>
    /// 強化チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialEnhanceSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Enhance, value);
    }
    
    /// <summary>
    /// マルチロビーチュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialMultiLobbySkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Lobby, value);
    }

    /// <summary>
    /// メニューチュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialMenuSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Menu, value);
    }

    /// <summary>
    /// 思い出チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialTravelDiarySkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.TravelDiary, value);
    }

    /// <summary>
    /// 合成チュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialSynthesisSkip_Changed(bool value)
    {
        SetTutorialFlag(cnxDefine.eTutorialType.Synthesis, value);
    }

    /// <summary>
    /// 出張へのいざないチュートリアルを飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">スキップの判断.</param>
    public void OnTutorialBusinessTripSkip_Changed(bool value)
    {
        // Tour is the tutorial type tied to the business-trip toggle.
        SetTutorialFlag(cnxDefine.eTutorialType.Tour, value);
    }

    /// <summary>
    /// チュートリアルを全部飛ばすか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="flag">スキップの判断.</param>
    public void SetTutorialAllFlag_Click(bool flag)
    {
        // Changes the toggles only; this method writes nothing to save data itself.
        if (m_SaveDataSetting == null)
        {
            return;
        }

        // 有効なチェックトグルの一覧.
        m_SaveDataSetting.SetToggleFlag(flag, cnxDefine.eTutorialType.Firstcheck, cnxDefine.eTutorialType.HomeToChallenge,
            cnxDefine.eTutorialType.Mission1, cnxDefine.eTutorialType.Result01, cnxDefine.eTutorialType.HomeToPresent,
            cnxDefine.eTutorialType.Present, cnxDefine.eTutorialType.HomePressentToGarage, cnxDefine.eTutorialType.Equip,
            cnxDefine.eTutorialType.HomeGarageToChallenge, cnxDefine.eTutorialType.ScondChallenge, cnxDefine.eTutorialType.Mission2,
            cnxDefine.eTutorialType.Result02, cnxDefine.eTutorialType.HomeResultToShop, cnxDefine.eTutorialType.Lot,
            cnxDefine.eTutorialType.TutorialFinish, cnxDefine.eTutorialType.Enhance, cnxDefine.eTutorialType.Lobby);
    }

    /// <summary>
    /// デバッグメニューが起動したときの処理用関数.
    /// </summary>
    public void OnDebugMenu()
    {
        // Re-reads the saved tutorial states into the toggles each time the menu opens, so changes
        // made since startup show up.
        if (m_SaveDataSetting != null)
        {
            m_SaveDataSetting.Initialize();
        }
    }

    /// <summary>
    /// 保存ボタンを押したときのイベント用関数.
    /// </summary>
    public void OnSaveSaveData_Clicked()
    {
        // Without PrefMgr, nothing is saved and no transition is sent.
        if (!cSystem.PrefMgr)
        {
            return;
        }

        // The FSM is told to move only from the save callback, so the menu changes state after
        // Save reports back.
        cSystem.PrefMgr.Save(() =>
        {
            if (m_PmFsm)
            {
                m_PmFsm.SendEvent("TRANSITION");
            }
        });
    }

    //=============================================================================
    //	表示設定の OnClickイベント.
    //=============================================================================
    /// <summary>
    /// 表示設定を表示するか非表示にするか切り替わったときのイベント用関数.
    /// </summary>
    /// <param name="value">表示の判断.</param>
    public void OnToggleChange_Window(bool value)
    {
        //-------- イベント取得 -------
        if (EventSystem.current == null)
        {
            return;
        }

        if (EventSystem.current.currentSelectedGameObject == null)
        {
            return;
        }

        // The handler finds out which toggle fired from the currently selected UI object. It uses
        // that object's parent, or the object itself if it has no parent, whose name identifies
        // the setting. Example: a checkbox under ShowDebugLog stores slot 2 and shows or hides the
        // log.
        var parent = EventSystem.current.currentSelectedGameObject.transform;
        if (parent.parent != null)
        {
            parent = parent.parent;
        }

        //-------- 切替 -------
        // int型にキャスト.
        int flag = Convert.ToInt32(value);
        // A name that matches no case falls through and changes nothing.
        switch (parent.name)
        {
            // アロケータ情報.
            case "ShowAllocator":
                // The slot numbers match those cWindowSetting.Initialize reads at startup, so the
                // stored choice is what Initialize restores.
                DbgEnv.S32sv(1, "=", flag);
                m_WindowSetting.ShowAllocator(value);
                break;

            // ログ.
            case "ShowDebugLog":
                DbgEnv.S32sv(2, "=", flag);
                m_WindowSetting.ShowDebugLog(value);
                break;

            // 管理情報.
            case "ShowManagerInfo":
                DbgEnv.S32sv(3, "=", flag);
                m_WindowSetting.ShowManagerInfo(value);
                break;

            // ユーザー情報.
            case "ShowUserInfo":
                DbgEnv.S32sv(4, "=", flag);
                m_WindowSetting.ShowUserInfo(value);
                break;

            // 通信情報.
            case "ShowConnectInfo":
                DbgEnv.S32sv(5, "=", flag);
                m_WindowSetting.ShowConnectInfo(value);
                break;

            // 図鑑All => 登録していない抽選キャラクターを表示する機能 (ロビーシーンにてフラグが立っているか調べて表示する).
            case "図鑑All":
                DbgEnv.S32sv(6, "=", flag);
                break;
        }
    }

    //=============================================================================
    //	シークレットの OnClickイベント.
    //=============================================================================
    /// <summary>
    /// シークレット機能を有効にしたときのイベント用関数.
    /// </summary>
    public void OnActive_ForceFlag()
    {
        // Caches the ForceFlag child for OnForceFlag焦らし時間 and refreshes the delay label from the
        // current cAssetBundleManager.s_secTantalize.
        _tmForceFlag = transform.Find("ForceFlag");
        // 通信焦らし時間表示を更新します.
        var checker = TransformExt.GetComponentInChild<Text>(_tmForceFlag, "BLK_読み込み焦らし時間/TXT_XSec");
        // Passes the label text, a digit-and-dot pattern and the current value to ick.Rgx.Replace,
        // then writes the result back to the label.
        checker.text = ick.Rgx.Replace(checker.text, "[0-9\\.]", cAssetBundleManager.s_secTantalize.ToString());
    }

    //=============================================================================
    //	強制フラグ設定の OnClickイベント.
    //=============================================================================
    #region 強制フラグ
    /// <summary>
    /// 直近のイベントのチェック状態が切り替わったときの処理用関数.
    /// </summary>
    /// <param name="flag">フラグ.</param>
    public void OnForceFlagOwnEvent_Changed(bool flag)
    {
        // Checking or unchecking the own-event toggle updates its multi option and, when it ends
        // up on, its selection label.
        if (m_ForceFlagSetting != null)
        {
            m_ForceFlagSetting.SetForceFlagValueChecked(eForceFlag.OwnNextEvent, flag);
        }
    }

    /// <summary>
    /// 競合イベントのチェック状態が切り替わったときの処理用関数.
    /// </summary>
    /// <param name="flag"></param>
    public void OnForceFlagComEvent_Changed(bool flag)
    {
        if (m_ForceFlagSetting != null)
        {
            m_ForceFlagSetting.SetForceFlagValueChecked(eForceFlag.ComNextEvent, flag);
        }
    }

    /// <summary>
    /// 直近のイベントの図鑑の順番を変更します.
    /// </summary>
    /// <param name="value">変更値.</param>
    public void OnForceFlagOwnEvent_Click(int value)
    {
        // value is the step from the button, e.g. +1 or -1. It is boxed to object, and the
        // selection wraps around the event list.
        if (m_ForceFlagSetting != null)
        {
            m_ForceFlagSetting.AddForceFlagValue(eForceFlag.OwnNextEvent, value);
        }
    }

    /// <summary>
    /// 競合イベントの図鑑の順番を変更します.
    /// </summary>
    /// <param name="value">変更値.</param>
    public void OnForceFlagComEvent_Click(int value)
    {
        if (m_ForceFlagSetting != null)
        {
            m_ForceFlagSetting.AddForceFlagValue(eForceFlag.ComNextEvent, value);
        }
    }

    /// <summary>
    /// 疑似通信での焦らし時間を変更します.
    /// </summary>
    /// <param name="sec">焦らし時間.</param>
    public void OnForceFlag焦らし時間(float sec)
    {
        // Sets the static delay that cAssetBundleManager reads. The label update that follows
        // needs _tmForceFlag from OnActive_ForceFlag.
        cAssetBundleManager.s_secTantalize = sec;

        // 通信焦らし時間表示を更新.
        var checker = TransformExt.GetComponentInChild<Text>(_tmForceFlag, "BLK_読み込み焦らし時間/TXT_XSec");
        checker.text = ick.Rgx.Replace(checker.text, "[0-9\\.]", cAssetBundleManager.s_secTantalize.ToString());
    }

    /// <summary>
    /// チュートリアルの演出を強制終了します.
    /// </summary>
    public void OnCheatRemoveTutorialArea_Click()
    {
        // FindObjectsOfType returns only active, loaded controllers. Each one is told to finish
        // its tutorial before it is switched off.
        cLobbyTutorialController[] tutorials = FindObjectsOfType<cLobbyTutorialController>();
        if (tutorials != null)
        {
            foreach (var tutorial in tutorials)
            {
                tutorial.ForceTutorialFinish();
                tutorial.SafeSetActivate(false);
            }
        }
    }
    #endregion

    //=============================================================================
    //	チート設定の OnClickイベント.
    //=============================================================================
    #region チート設定
    /// <summary>
    /// 電力の変更を行います.
    /// </summary>
    public void OnCheatElectricPowerChange_Click()
    {
    }

    /// <summary>
    /// オイルの変更を行います.
    /// </summary>
    public void OnCheatFuelPowerChange_Click()
    {
    }

    /// <summary>
    /// ターンの変更を行います.
    /// </summary>
    public void OnCheatTurnChange_Click()
    {
    }

    /// <summary>
    /// 最大ターンの変更を行います.
    /// </summary>
    public void OnCheatMaxTurnChange_Click()
    {
    }

    /// <summary>
    /// プレイヤー点数の変更を行います.
    /// </summary>
    public void OnCheatPlayerPointsChange_Click()
    {
    }

    /// <summary>
    /// クラッシュレポートのページ数を変更します.
    /// </summary>
    /// <param name="page"></param>
    public void OnCrashReportPage_Click(int page)
    {
        // Positive values page forward and negative values page back, wrapping around the report
        // list.
        if (m_CrashReportSetting != null)
        {
            m_CrashReportSetting.AddReportPage(page);
        }
    }
    #endregion

    //=============================================================================
    //	チャレンジ終了判定指定値の OnClickイベント.
    //=============================================================================
    /// <summary>
    /// チャレンジのレベル値を加算します.
    /// </summary>
    /// <param name="value">値.</param>
    public void OnChallengeLevel_Click(int value)
    {
        // The challenge-end handlers use m_ChallengeEndSetting without a null check, so it must be
        // assigned in the inspector.
        m_ChallengeEndSetting.AddChallengeEndValue(eChallengeEndFlag.ChallengeLevel, value);
    }

    /// <summary>
    /// チャレンジのID値を加算します.
    /// </summary>
    /// <param name="value">値.</param>
    public void OnChallengeId_Click(int value)
    {
        m_ChallengeEndSetting.AddChallengeEndValue(eChallengeEndFlag.ChallengeId, value);
    }

    /// <summary>
    /// 駅のID値を加算します.
    /// </summary>
    /// <param name="value">値.</param>
    public void OnRouteId_Click(int value)
    {
        // Steps the route ID shown in the route label by value.
        m_ChallengeEndSetting.AddChallengeEndValue(eChallengeEndFlag.StationId, value);
    }

    /// <summary>
    /// 路線の設定をします.
    /// </summary>
    public void OnRouteSetting()
    {
        // Each call appends the shown route's stations to the list that OnChallengeEnd_End sends.
        m_ChallengeEndSetting.SettingRoute();
    }

    /// <summary>
    /// チャレンジ終了判定を開始します.
    /// </summary>
    public void OnChallengeEnd_Start()
    {
        // チャレンジが開始されたことを通知.
        cSystem.ServerMgr.Connect_StartChallengeMissionInfo(
            this,
            cSystem.PrefMgr.UserData.Basic.UserId,
            int.Parse(m_ChallengeEndSetting.m_ChallengeID.text),
            int.Parse(m_ChallengeEndSetting.m_ChallengeLevel.text),
	        1,
	        0,
	        0);
	
        // チャレンジ終了直前の情報が送信.
        m_PmFsm.SendEvent("TRANSITION");
    }

    /// <summary>
    /// チャレンジ終了判定を終了します.
    /// </summary>
    public void OnChallengeEnd_End()
    {
        // Sends the end of the challenge with the IDs parsed from the labels and the station IDs
        // collected by SettingRoute; the other arguments are fixed values.
        cSystem.ServerMgr.Connect_EndChallengeMissionInfo(
            this,
            cSystem.PrefMgr.UserData.Basic.UserId,
            int.Parse(m_ChallengeEndSetting.m_ChallengeID.text),
            int.Parse(m_ChallengeEndSetting.m_ChallengeLevel.text),
	        1,1,1,1,1,1,0,
	        null,
	        m_ChallengeEndSetting.GetStationID(),
	        0,0,
	        null,0,
	        0,0,null);
	
        // チャレンジ終了情報が送信.
        m_PmFsm.SendEvent("TRANSITION");
    }

    //==============================================
    //	動作制御.
    //==============================================
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Handles notifications only from a cConnectionItem that carries data. Each command in
        // SubjectData is processed in order, and the base Notify runs in every case.
        if (subject && subject.SubjectData != null && subject is cConnectionItem)
        {
            for (int i = 0; i < subject.SubjectData.Count(); i++)
            {
                switch (subject.SubjectData[i].Command)
                {
                    // ConnectBegin builds the WWW for the head of the queue, which is the request
                    // Action_ConnectLoop reserved.
                    case Library.Common.cnxDefine.eSendType.ConnectBegin:
                        {
                            var item = subject as cConnectionItem;

                            // Headerが無かったら.
                            if (m_ConnectInfo[0].Header == null)
                            {
                                // A null Header means a post with no custom headers.
                                item.CreateWWW(m_ConnectInfo[0].URL, m_ConnectInfo[0].Body);
                            }
                            else
                            {
                                // The default headers of a new WWWForm are copied into the
                                // request's own Header dictionary and replace entries with the
                                // same key, so the stored config changes too.
                                var form = new WWWForm();
                                Dictionary<string, string> hash = m_ConnectInfo[0].Header;
                                foreach (var pair in form.headers)
                                {
                                    hash[Convert.ToString(pair.Key)] = Convert.ToString(pair.Value);
                                }

                                item.CreateWWW(m_ConnectInfo[0].URL, m_ConnectInfo[0].Body, hash);
                            }
                        }
                        break;

                    case Library.Common.cnxDefine.eSendType.ConnectError:
                    case Library.Common.cnxDefine.eSendType.ConnectFinished:
                        {
                            var www = (subject as cConnectionItem).pWWW;

                            // データ送信終了後に飛ぶようにする.
                            if (m_ConnectInfo[0].JudgeSuccessEvent != null)
                            {
                                m_ConnectInfo[0].JudgeSuccessEvent(www, m_ConnectInfo[0]);
                            }
                            // The head is removed whatever the judge says, and the next request
                            // may go. An error reply (a 401 or a 429 comes as an error) is judged
                            // too, and a rate-limited post goes on only as the copy its judge queued.
                            m_ConnectInfo.RemoveAt(0);
                            // Reopens the gate so Action_ConnectLoop may reserve the next request.
                            m_MoveNext = true;
                        }
                        break;
                }
            }
        }

        return base.Notify(subject);
    }

    /// <summary>
    /// 初期化状態の監視.
    /// </summary>
    /// <returns>IEnumerator.</returns>
    private IEnumerator Action_CheckInit()
    {
        // Polls each frame until the SaveData bit is set, then sends TRANSITION once and ends.
        // Without an FSM, the loop just ends.
        while (true)
        {
            if (m_InitFlag.HasFlag(eInitFlag.SaveData) == false)
            {
                yield return null;
                continue;
            }

            if (m_PmFsm)
            {
                m_PmFsm.SendEvent("TRANSITION");
            }
            break;
        }
    }

    /// <summary>
    /// 初期化が完了するまで待ちます.
    /// </summary>
    /// <returns>IEnumerator.</returns>
    private IEnumerator Action_InitSaveData()
    {
        // Each missing setting object turns is_init false through CheckInitClass and marks its
        // bit.
        bool is_init = true;
        CheckInitClass(m_SaveDataSetting, eInitFlag.SaveData, ref is_init);
        CheckInitClass(m_WindowSetting, eInitFlag.Window, ref is_init);
        CheckInitClass(m_ForceFlagSetting, eInitFlag.Window, ref is_init);
        CheckInitClass(m_CheatSetting, eInitFlag.Cheat, ref is_init);
        CheckInitClass(m_CrashReportSetting, eInitFlag.CrashReport, ref is_init);

        // Any missing setting object stops the coroutine here, so no Initialize call runs. The
        // SaveData bit is set only if the save-data object itself was the missing one.
        if (!is_init)
        {
            yield break;
        }

        // Waits frame by frame until PrefMgr exists and has loaded save data, because the toggles
        // are filled from that data.
        while (true)
        {
            // セーブデータが読み込まれていなければ読み込み.
            if (!cSystem.PrefMgr || !cSystem.PrefMgr.IsLoadedSaveData)
            {
                yield return null;
                continue;
            }

            // セーブデータ書き出し設定.
            m_SaveDataSetting.Initialize();

            // 表示設定.
            m_WindowSetting.Initialize();

            // 強制フラグ設定.
            m_ForceFlagSetting.Initialize();

            // チート設定.
            m_CheatSetting.Initialize();

            // クラッシュレポート設定.
            m_CrashReportSetting.Initialize(this.RequestConnect);

            // Setting the SaveData bit releases Action_CheckInit, which then sends TRANSITION.
            m_InitFlag |= eInitFlag.SaveData;
            break;
        }
    }

    /// <summary>
    /// 通信要求を常に監視し、データ通信操作を行います.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Action_ConnectLoop()
    {
        // Sends at most one queued request at a time. m_MoveNext is cleared when a request is
        // reserved and set again by Notify when that request ends.
        while (true)
        {
            // 通信管理に何も依頼が無かったら.
            if (cSystem.ConnectMgr == null || m_ConnectInfo == null || m_ConnectInfo.Count == 0 || !m_MoveNext)
            {
                yield return null;
                continue;
            }

            // キャッシュのスタート時間待ち.
            if (m_ConnectInfo[0].StartTime.Ticks >= cUnixTimeUtility.GetDateTimeNow().Ticks)
            {
                // A head whose StartTime has not yet passed is rotated to the tail after one
                // frame, so a due request behind it can go first. Example: queue A (due later), B
                // (due now) becomes B, A, and B is sent on the next pass.
                yield return null;

                // 次のキャッシュへまわす.
                var temp = m_ConnectInfo[0];
                for (int i = 1; i < m_ConnectInfo.Count; i++)
                {
                    m_ConnectInfo[i - 1] = m_ConnectInfo[i];
                }
                m_ConnectInfo[m_ConnectInfo.Count - 1] = temp;
                continue;
            }

            // 次の挙動を制御.
            m_MoveNext = false;

            // 接続先情報.
            var new_config = cConnectionManager.tagConnectConfig.Create();
            // Reserves a request with the connection manager, passing this manager. The URL and
            // body are supplied later, in Notify, on ConnectBegin.
            cSystem.ConnectMgr.ReserveRequest(this, new_config);
        }
    }

    /// <summary>
    /// ログを追加します.
    /// </summary>
    /// <param name="value">値.</param>
    public void AddLog(System.Object value)
    {
        // Forwards to the window's scrolling log. Lines are recorded even while the log panel is
        // hidden.
        m_WindowSetting.AddLog(value);
    }

    /// <summary>
    /// ログを追加します.
    /// </summary>
    /// <param name="value">値.</param>
    public void AddLogWarning(System.Object value)
    {
        m_WindowSetting.AddLogWarning(value);
    }

    /// <summary>
    /// ログを追加します.
    /// </summary>
    /// <param name="value">値.</param>
    public void AddLogError(System.Object value)
    {
        m_WindowSetting.AddLogError(value);
    }
}
