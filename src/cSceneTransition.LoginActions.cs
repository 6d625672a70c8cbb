/*
 * Drives the loading screen for scene transitions. Each frame it blends a server-connection share,
 * an asset-bundle share and scene-load progress into one 0 to 1 value, updates the first-launch
 * gauge, percent, count and remaining time, and rotates the tips bubble. The OnTo* methods set the
 * shares and start a transition. The Action_* methods form a login chain in which most steps send
 * one request, wait for m_ConnectInfo.Data to hold the matching response type, store it, reset
 * m_ConnectInfo and start the next step through PlayCoroutine. m_FsmInvokeInit is a shared
 * one-shot latch, and AddConnectValue advances m_ServerConnectValue, which Update reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;
using Library.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class cSceneTransition : cScene
{
    protected override void Update()
    {
        base.Update();

        // This block runs only while a target scene name is pending; clearing m_sTransitionScene
        // further down switches it off.
        if (!string.IsNullOrEmpty(m_sTransitionScene) && (bool)m_Loading)
        {
            bool isInvisibleCutin = false;
            float value = 0;
            // && binds tighter than ||, so the raw connect value is shown in two cases: while the
            // connect phase is active (not -1) and Ceil of the value is below the first-awake
            // share, or while m_IsLoadedFinished is false. Ceil lifts any positive value to at
            // least 1, so with a share of 1 or less the first clause holds only while the value is
            // still 0; after that only the finished flag keeps the bar here.
            if (m_ServerConnectValue != -1 && Mathf.Ceil(m_ServerConnectValue) < m_UsageFirstAwake || !m_IsLoadedFinished)
            {
                value = m_ServerConnectValue;
            }
            else
            {
                // With no bundle or pool loads counted, the whole asset-bundle share counts as
                // done, which also avoids dividing by zero.
                if (m_nLocalLoadCount + m_nPoolLoadCount <= 0)
                {
                    value += m_UsageAssetBundle;
                }
                else
                {
                    // Finished loads are the requested counts minus those still pending in the
                    // bundle and pool managers, divided by the total and scaled to the share. With
                    // a share of 0.5, 8 local and 2 pool loads, and 3 bundle requests and 1 pool
                    // load still pending: (8-3 + 2-1)/10*0.5 = 0.3.
                    value += (m_nLocalLoadCount - cSystem.AssetBundleMgr.RequestCount + (m_nPoolLoadCount - cSystem.ObjPoolMgr.LoadCount)) / (float)(m_nLocalLoadCount + m_nPoolLoadCount) * m_UsageAssetBundle;
                }

                // Below the share, bundles are still loading, so isInvisibleCutin keeps scene
                // progress from being added this frame.
                if (value < m_UsageAssetBundle)
                {
                    // The correction maps the 0 to 1 value into the span above the first-awake
                    // share. With a share of 0.85, 0.3 becomes 0.3*0.15+0.85 = 0.895, so the bar
                    // does not drop below what the server phase already filled.
                    if (m_ServerConnectValue != -1)
                    {
                        // ファーストウェイク分の補正
                        value = value * (1 - m_UsageFirstAwake) + m_UsageFirstAwake;
                    }

                    isInvisibleCutin = true;
                }
                else if (m_bReserveTransition)
                {
                    // Once bundles are done, the reserved scene load starts a single time;
                    // clearing m_bReserveTransition stops it repeating on later frames.
                    cSystem.SceneCtrl.LoadScene(m_sTransitionScene, false, true, false);
                    m_bReserveTransition = false;
                }

                if (!isInvisibleCutin)
                {
                    // Scene-load progress fills the part of the bar above the asset-bundle share.
                    // With a share of 0, as OnToTitle sets, the bar is the scene progress alone.
                    value += cSystem.SceneCtrl.Progress * (1 - m_UsageAssetBundle);
                    if (m_ServerConnectValue != -1)
                    {
                        // ファーストウェイク分の補正
                        value = value * (1 - m_UsageFirstAwake) + m_UsageFirstAwake;
                    }

                    // At 1 or more the transition fires, through the FSM when one is set and
                    // directly otherwise, and the pending name is cleared so this block stops.
                    if (value >= 1)
                    {
                        if (_PlayMakerFSM)
                        {
                            TransitionFSM("TRANSITION");
                        }
                        else
                        {
                            Transition();
                        }

                        m_sTransitionScene = string.Empty;
                    }
                }
            }

            // Logging happens only on frames where the connect value changed since the previous
            // frame, not on changes of the blended value.
            if (m_PrevLoadingValue != m_ServerConnectValue)
            {
                Debug.Log("[INFO] Loading... " + (value * 100) + "%");
            }

            m_PrevLoadingValue = m_ServerConnectValue;
        }

        float PublicFilterClassificationNum;
        // If "PERCENT" is missing or not a number, TryParse leaves the multiplier at 0 and every
        // percent below shows 0.
        float.TryParse(cSystem.GlobalDefine.GetValue("PERCENT"), out PublicFilterClassificationNum);

        switch (m_FirstLoadType)
        {
            case eFirstLoadType.Master:
                if ((bool)m_FirstGauge)
                {
                    // The fill is the master files processed over the total, clamped; for example,
                    // 3 of 12 gives 0.25.
                    m_FirstGauge.fillAmount = Mathf.Clamp01((int)m_NextMaster / (float)m_MasterDownloadCount);
                }

                // Without a gauge the fill is taken as 1, so the percent shows the full
                // multiplier.
                cNumber.Create(ref m_FirstPercent, (int)(((bool)m_FirstGauge ? m_FirstGauge.fillAmount : 1) * PublicFilterClassificationNum));
                // The displayed count is capped at the total so it never passes it.
                cNumber.Create(ref m_FirstDownloadCount, Mathf.Min((int)m_NextMaster, m_MasterDownloadCount));
                break;

            case eFirstLoadType.Resource:
                // The gauge changes only while the resource count, minus connect progress weighted
                // by m_ResourceDownloadValue, stays above zero after truncation to int.
                if ((bool)m_FirstGauge && (int)(m_ResourceDownloadCount - cSystem.ConnectMgr.CurrentProgress * m_ResourceDownloadValue) > 0)
                {
                    // The fill is 1 minus the pending share, where one request is left out of the
                    // pending count and weighted connect progress is subtracted. With 11 of 20
                    // requests pending and no progress: 1 - 10/20 = 0.5.
                    m_FirstGauge.fillAmount = Mathf.Clamp01(1 - ((Mathf.Max(0, cSystem.AssetBundleMgr.RequestCount - 1) / (float)m_ResourceDownloadCount) - cSystem.ConnectMgr.CurrentProgress * m_ResourceDownloadValue));
                }

                cNumber.Create(ref m_FirstPercent, (int)(((bool)m_FirstGauge ? m_FirstGauge.fillAmount : 1) * PublicFilterClassificationNum));
                cNumber.Create(ref m_FirstDownloadCount, (m_ResourceDownloadCount - cSystem.AssetBundleMgr.RequestCount));
                // Remaining time counts down by real frame time and is clamped at zero;
                // CalcDownloadRemainTime rebuilds it from the per-file estimates.
                m_DownloadRemainTime = m_DownloadRemainTime - TimeSpan.FromSeconds(cRealTime.DeltaTime);
                if (m_DownloadRemainTime.TotalSeconds < 0)
                {
                    m_DownloadRemainTime = TimeSpan.FromSeconds(0);
                }

                if ((bool)m_FirstDownloadTime)
                {
                    // TimeSpan.Minutes and Seconds are 0 to 59 components, so 1h05m10s reads as 5
                    // and 10.
                    m_FirstDownloadTime.SetMessage(DOWNLOAD_REMAIN_TIME_HEADER
                        + m_DownloadRemainTime.Minutes + "分"
                        + m_DownloadRemainTime.Seconds + "秒");
                }
                break;
        }

        // While the FSM is in one of these loading states, m_fTimeOutCount grows by frame time. It
        // returns to 0 whenever the master index or the bundle request count changed since the
        // last frame, so it measures time without progress.
        if (_PlayMakerFSM.Fsm.ActiveStateName == "DownloadMaster"
            || _PlayMakerFSM.Fsm.ActiveStateName == "InitDataBase"
            || _PlayMakerFSM.Fsm.ActiveStateName == "Update_Resources"
            || _PlayMakerFSM.Fsm.ActiveStateName == "InitCommonData")
        {
            if (_PlayMakerFSM.Fsm.ActiveStateName == "DownloadMaster" && m_MasterCount != (int)m_NextMaster)
            {
                m_MasterCount = (int)m_NextMaster;
                m_fTimeOutCount = 0;
            }

            if (_PlayMakerFSM.Fsm.ActiveStateName == "Update_Resources" && m_AssetBundleCount != cSystem.AssetBundleMgr.RequestCount)
            {
                m_AssetBundleCount = cSystem.AssetBundleMgr.RequestCount;
                m_fTimeOutCount = 0;
            }

            float delta = Time.deltaTime;

            m_fTimeOutCount += delta;
        }

        //TipsImage2の吹き出し
        if ((bool)m_TipsImage2)
        {
            //ダウンロード進んだかどうかでオンオフ
            if (m_MasterDownloadCount > 0)
            {
                m_TipsImage2.SafeSetActivate(false);

                //ロゴ表示
                if (m_Logos != null)
                    m_Logos.SetActive(true);
            }
            else if (m_ResourceDownloadCount > 0)
            {
                m_TipsImage2.SafeSetActivate(false);

                //ロゴ表示
                if (m_Logos != null)
                    m_Logos.SetActive(true);
            }
            else
            {
                m_TipsImage2.SafeSetActivate(true);

                //ロゴ非表示
                if (m_Logos != null)
                    m_Logos.SetActive(false);
            }

            //こいつらとかぶると表示させない
            if ((bool)m_TipsImage && m_TipsImage.GetActive())
            {
                // These checks run after the choice above, so an active tips image or first window
                // always hides the bubble for this frame.
                m_TipsImage2.SafeSetActivate(false);
            }

            if ((bool)m_FirstWindow && m_FirstWindow.GetActive())
            {
                m_TipsImage2.SafeSetActivate(false);
            }

            if (m_TipsImage2.GetActive())
            {//進行中
                // When the timer reports it fired, or reports it has completed, the next tip is
                // shown.
                if (m_TipsTimer.Update(Time.deltaTime) == true
                    || m_TipsTimer.HasCompleted() == true)
                {
                    ChengeLoadFinishTips();
                }
            }
        }
    }

    public void Transition()
    {
        // Control passes to the scene controller only when no target scene is pending; while
        // Update is still blending progress for m_sTransitionScene, this call does nothing.
        if (string.IsNullOrEmpty(m_sTransitionScene))
        {
            cSystem.SceneCtrl.Transition();
        }
    }

    private void InitTransitionSetting(float usage_first_awake, float usage_asset_bundle, string load_scene_name)
    {
        // These shares split the bar: server steps fill up to the first-awake share, and Update
        // maps the asset-bundle part and then scene progress into the span above it.
        m_UsageFirstAwake = usage_first_awake;
        m_UsageAssetBundle = usage_asset_bundle;
        // Pools and the tips bundles are released, and unused assets unloaded, before the next
        // scene is loaded.
        cSystem.ObjPoolMgr.ReleaseAll();
        //tips直前削除
        cSystem.AssetBundleMgr.DisposeAll("loading/tips");

        {
            Resources.UnloadUnusedAssets(); //staticの時やる
            // Reserving makes Update start the real scene load, with the first flag false, once
            // the asset-bundle share is reached; setting the name switches Update's loading block
            // on.
            m_bReserveTransition = true;
            m_sTransitionScene = load_scene_name;
        }

        // On the FSM path the scene load is left to the TRANSITION event; without an FSM the load
        // starts here with the first flag true.
        if (_PlayMakerFSM)
        {
            TransitionFSM("TRANSITION");
        }
        else
        {
            cSystem.SceneCtrl.LoadScene(load_scene_name, true, true, false);
        }
    }

    private void CheckFsmInvokeInit(UnityAction success)
    {
        // The flag is cleared before success runs. The request therefore goes out on the first
        // call after a step arms m_FsmInvokeInit, and not again while that step keeps being called
        // waiting for its response. A null callback still consumes the latch.
        if (m_FsmInvokeInit)
        {
            m_FsmInvokeInit = false;

            if (success != null)
            {
                success();
            }
        }
    }

    private bool PreLoadAssetBundleInit(string scene_name, Func<bool> fn_judge_load, UnityAction cb_additive_init = null)
    {
        // Only the coroutine's first call sets up loading. Later calls return the judge result, or
        // false when no judge is given, and a true result ends the step.
        if (!IsFirstActionCoroutine(m_NowCoroutineId))
        {
            return fn_judge_load != null ? fn_judge_load() : false;
        }

        // Counters and the pending list are reset so a new preload does not inherit entries from
        // the last one.
        m_LoadCount = 0;
        m_LoadCountOld = 0;
        m_LoadCountMax = 0;
        m_LoadInfos.Clear();

        // 読み込むべきアセットバンドルデータを取得する
        cDatabaseManager.cAssetBundleDataInfo[] ReadABBundleInfo = cSystem.DatabaseMgr.GetDefaultReadAssetBundleInfo(scene_name);

        // A null list from the database means zero loads, so the judge can finish right away.
        if (ReadABBundleInfo != null)
        {
            foreach (cDatabaseManager.cAssetBundleDataInfo info in ReadABBundleInfo)
            {
                // データから取得できなかったデータはスキップする
                if (string.IsNullOrEmpty(info.FileName))
                {
                    continue;
                }

                // アセットバンドルのロード開始
                cAssetBundleManager.tagRequestConfig PyRequestConfig = cAssetBundleManager.tagRequestConfig.Create(info.Hash, info.CRC);

                // Each bundle is requested with its hash and CRC, and then kept in m_LoadInfos for
                // the judge to watch.
                cSystem.AssetBundleMgr.RequestLoad(info.FileName, PyRequestConfig);
                m_LoadInfos.Add(info);
            }
        }

        // Entries skipped for an empty name are not counted here.
        m_LoadCountMax = m_LoadInfos.Count;

        if (cb_additive_init != null)
        {
            cb_additive_init();
        }

        // The first call returns false so the step is called again.
        return false;
    }

    private void CalcDownloadRemainTime()
    {
        // The remaining time is rebuilt from zero as the sum of each file's seconds.
        m_DownloadRemainTime = TimeSpan.Zero;
        foreach (KeyValuePair<string, cSceneTransition.cDownloadInfo> pair in m_DownloadRemainTimeList)
        {
            // Once a total time and size have been measured, each file is re-estimated from its
            // size and the average rate so far; for example, 1000 over 4 passes a rate of 250.
            if (m_DownloadTotalTime > 0 && m_DownloadTotalSize > 0)
            {
                pair.Value.ReSetDownloadInfo(pair.Value.FileSize, m_DownloadTotalSize / m_DownloadTotalTime);
            }

            m_DownloadRemainTime = m_DownloadRemainTime + TimeSpan.FromSeconds(pair.Value.Second);
        }
    }

    private void AddConnectValue(bool is_finish)
    {
        AddConnectValue(is_finish, 1);
    }

    private void AddConnectValue(bool is_finish, float partition_value)
    {
        // Zero or negative divisors fall back to 1 to avoid dividing by zero; the 0 that OnToTitle
        // stores would be treated as 1.
        if (m_UsageFirstAwakePerth <= 0)
        {
            m_UsageFirstAwakePerth = 1;
        }

        if (partition_value <= 0)
        {
            partition_value = 1;
        }

        // One step adds the first-awake share divided by the step count and by the partition. With
        // 0.85 and 3 steps (OnToMainGame) each step adds about 0.283; a partition of 4 splits that
        // into four adds of about 0.071.
        m_ServerConnectValue += m_UsageFirstAwake / m_UsageFirstAwakePerth / partition_value;

        // The value is capped at the share, and a finishing call jumps straight to it however many
        // steps remain.
        if (m_ServerConnectValue > m_UsageFirstAwake || is_finish)
        {
            m_ServerConnectValue = m_UsageFirstAwake;
        }

        // A non-finishing call clears the flag as well, so Update keeps showing the raw connect
        // value until a call passes true.
        m_IsLoadedFinished = is_finish;
    }

    private void WriteMasterData<T>(eNextMaster define, object data) where T : class
    {
        // The path is the cache directory plus the label's file name plus ".bytes";
        // Action_GetMasterData builds the same path to read it back.
        string path = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);

        path += _MasterFilenames.file(define.GetLabel()) + ".bytes";
        Debug.Log("[INFO] WriteMasterData");

        // data is cast to T here, so an object of another type throws InvalidCastException.
        cIOManager.Write(path, (T)data, true);

        // This marks the master as downloaded, adding the key if it is new and overwriting it if
        // present.
        if (m_DownloadMasterFile.ContainsKey(define))
        {
            m_DownloadMasterFile[define] = true;
        }
        else
        {
            m_DownloadMasterFile.Add(define, true);
        }

        data = null;
    }

    private IEnumerator Action_GetMasterData<T>(eNextMaster define, Action<T> call) where T : class
    {
        // With the Thread Ninja switches, the directory lookup runs on the Unity main thread, the
        // file read on the background thread, and the callback back on the main thread.
        yield return Ninja.JumpToUnity;

        string path = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);

        yield return Ninja.JumpBack;
        path += _MasterFilenames.file(define.GetLabel()) + ".bytes";

        Debug.Log("[INFO] Action_GetMasterData" + path);
        // The read uses the same path and flag that WriteMasterData writes with.
        T data = cIOManager.Read<T>(path, true);
        yield return Ninja.JumpToUnity;
        if (call != null)
        {
            call(data);
        }
        yield return Ninja.JumpBack;
    }

    public void OnToLobby()
    {
        // The connect value is not touched here, so it keeps whatever an earlier transition left.
        InitTransitionSetting(DEFAULT_USAGE_FIRST_AWAKE, DEFAULT_USAGE_ASSET_BUNDLE, "Lobby");
    }

    public void OnToTitle()
    {
        // -1 switches off Update's server-phase branch and its corrections, and the finished flag
        // keeps the bar out of that phase; with both shares at 0 the bar is scene progress only.
        m_ServerConnectValue = -1;
        m_UsageFirstAwakePerth = 0;
        m_IsLoadedFinished = true;

        InitTransitionSetting(0, 0, "Title");
    }

    public void OnToMain()
    {
        // This does the same cleanup as InitTransitionSetting but stores no target scene, so
        // Update's blended loading bar does not run for this transition.
        cSystem.ObjPoolMgr.ReleaseAll();

        //tips直前削除
        cSystem.AssetBundleMgr.DisposeAll("loading/tips");

        {
            Resources.UnloadUnusedAssets(); //staticの時やる
        }
        cSystem.SceneCtrl.WhiteTransitionFlag = true;
        TransitionFSM("TRANSITION");
    }

    public void OnToMainGame()
    {
        m_ServerConnectValue = 0;
        // The 0.85 server share is split into three steps of about 0.283.
        m_UsageFirstAwakePerth = 3;

        InitTransitionSetting(0.85f, DEFAULT_USAGE_ASSET_BUNDLE, "Maingame");
        m_NowCoroutineId = PlayCoroutine(Action_LoadMaingameAssetBundle);
    }

    /// <summary>
    /// 初回起動演出へ移行
    /// </summary>
    public void OnToFirstStart()
    {
        cSystem.SceneCtrl.LoadScene("FirstStart", true, true, false);
        // NextSceneName is read after the first LoadScene call returns, and that scene is loaded
        // with the first flag false.
        cSystem.SceneCtrl.LoadScene(cSystem.SceneCtrl.NextSceneName, false, true, false);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 編成画面へ遷移
    /// </summary>
    public void OnToGarage()
    {
        cSystem.SceneCtrl.LoadScene("Garage", true, true, false);
        cSystem.SceneCtrl.LoadScene(cSystem.SceneCtrl.NextSceneName, false, true, false);
        TransitionFSM("TRANSITION");
    }

    public void OnToResult()
    {
        m_ServerConnectValue = 0;
        // The server share is split into two steps of 0.425 each.
        m_UsageFirstAwakePerth = 2;

        InitTransitionSetting(0.85f, DEFAULT_USAGE_ASSET_BUNDLE, "Result");
        m_NowCoroutineId = PlayCoroutine(Action_LoadResultAssetBundle);
    }

    public void OnToEverybody()
    {
    }

    public void OnToUpdate()
    {
        m_ServerConnectValue = 0;
        m_UsageFirstAwakePerth = 4; //共通分のロードを追加

        InitTransitionSetting(DEFAULT_USAGE_FIRST_AWAKE, DEFAULT_USAGE_ASSET_BUNDLE, cSystem.SceneCtrl.NextSceneName);
    }

    public void OnToLogin()
    {
        m_ServerConnectValue = 0;
        // The chain Login, CheckVersion, GetUserInfo, Deck and Card adds up to five non-finishing
        // steps of share/7, and Action_GetAssetBundle's finishing call fills the rest.
        m_UsageFirstAwakePerth = 7; //共通分のロードを追加

        InitTransitionSetting(DEFAULT_USAGE_FIRST_AWAKE, DEFAULT_USAGE_ASSET_BUNDLE, cSystem.SceneCtrl.NextSceneName);
    }

    public void OnLoginFailed()
    {
        // Re-arming the latch makes the next step send its request again on its first call.
        m_FsmInvokeInit = true;

        TransitionFSM("TRANSITION");
    }

    public void Action_LoadStart()
    {
        m_FirstLoadType = eFirstLoadType.PreLoad;

        if ((bool)m_FirstCaption)
        {
            m_FirstCaption.SetMessage(LabeledEnumAttribute.GetLabel(m_FirstLoadType));
        }

        // Until first initialisation is finished, the gauge shows full at 100 while the common
        // bundles load.
        if (!cSystem.PrefMgr.SaveData.IsFinishedInit)
        {
            if ((bool)m_FirstGauge)
            {
                m_FirstGauge.fillAmount = 1;
            }
            cNumber.Create(ref m_FirstPercent, 100);
        }

        // The timeout count restarts before the common preload begins.
        m_fTimeOutCount = 0;

        m_NowCoroutineId = PlayCoroutine(Action_LoadCommon);
    }

    public bool Action_LoadCommon()
    {
        Func<bool> NextLoad = delegate ()
        {
            // This runs once everything is loaded: it fires TRANSITION and returns true, which
            // ends the step.
            TransitionFSM("TRANSITION");
            return true;
        };

        return PreLoadAssetBundleInit("Main", delegate ()
        {
            // Walking backwards keeps the indices valid while finished entries are removed.
            for (int i = m_LoadInfos.Count - 1; i >= 0; i--)
            {
                if (cSystem.AssetBundleMgr.IsLoadFinished(m_LoadInfos[i].FileName))
                {
                    m_LoadInfos.Remove(m_LoadInfos[i]);
                }
            }

            // The step ends only when every requested bundle reports finished and the pool manager
            // has no loads pending.
            if (m_LoadInfos.Count == 0 && cSystem.ObjPoolMgr.LoadCount == 0)
            {
                return NextLoad();
            }

            return false;
        }, delegate ()
        {
        });
    }

    public bool Action_CheckVersion()
    {
        // The first call after the latch is armed requests the global master list; the branch
        // below waits for a version response.
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_GlobalMasterList(this);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveVersions)
        {
            cServerConnectManager.cReceiveVersions versionConnectInfo = (cServerConnectManager.cReceiveVersions)m_ConnectInfo.Data;
            if (versionConnectInfo != null && versionConnectInfo.AssetBundles != null)
            {
                // The base URL from the response is stored and the domain request sent;
                // Action_Login does not go past its first check until cSystem.m_DomainDone is set.
                CVal.URL_BASE_URL = versionConnectInfo.AssetBundles.BaseURL;
                cSystem.ServerMgr.Connect_GlobalDomain();
            }
            Debug.Log("[INFO] バージョン情報取得完了");
            m_ConnectInfo.Reset();
            //ここでアプリ最新チェック
            bool UpVersion = false;
            // Only the Android entry is read for the store URL and the latest version.
            cServerConnectManager.cAppInfo info = versionConnectInfo.Android;

            //ここでストアURLを保存しておく
            m_StoreURL = info.Store;

            string[] arrayClientApplicationVersion = cVersionCheck.ConvertCompareInteger(cSystem.ApplicationVersion);
            string[] arrayServerApplicationVersion = cVersionCheck.ConvertCompareInteger(info.Latest);

            //m_serverVersionを入れる.ここはバージョン確認画面から変えても変わらない
            cSystem.m_serverVersion = info.Latest;

            // Versions are compared as base-100 numbers over the shorter component count. Client
            // 1.2.3 gives 10203 and server 1.3.0 gives 10300, so an update is flagged; 1.2 against
            // 1.2.1 compares two components, both give 102, and no update is flagged. int.Parse
            // throws on a non-numeric component.
            int count = Mathf.Min(arrayClientApplicationVersion.Length, arrayServerApplicationVersion.Length);
            int clientVersionCount = 0;
            int serverVersionCount = 0;
            for (int i = 0; i < count; i++)
            {
                clientVersionCount += int.Parse(arrayClientApplicationVersion[i]) * (int)System.Math.Pow(100, count - i - 1);
                serverVersionCount += int.Parse(arrayServerApplicationVersion[i]) * (int)System.Math.Pow(100, count - i - 1);
            }

            if (clientVersionCount < serverVersionCount)
            {
                UpVersion = true;
            }

            // The hand-off runs only on a call that is not the coroutine's first. It clears the
            // id, re-arms the latch and either fires SWITCH_1 for an older client or moves on to
            // user info.
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                if (UpVersion)
                {
                    TransitionFSM("SWITCH_1");
                }
                else
                {
                    m_NowCoroutineId = PlayCoroutine(Action_GetUserInfo);

                    AddConnectValue(false);
                }
            }

            // Returning true ends this step once a response has been handled, whichever way the
            // hand-off went.
            return true;
        }

        return false;
    }

    public bool Action_Login()
    {
        // The latch is not consumed until the domain flag is set, so the login request waits for
        // it.
        if (!cSystem.m_DomainDone)
        {
            return false;
        }

        CheckFsmInvokeInit(delegate ()
        {
            // A stored uuid is reused; on the first run a new GUID is saved so later logins send
            // the same id.
            string tmp = PlayerPrefsWrapper.GetString("uuid", string.Empty);
            if (tmp == string.Empty)
            {
                tmp = Guid.NewGuid().ToString();
                PlayerPrefsWrapper.SetString("uuid", tmp);
                PlayerPrefsWrapper.Save();
            }

            cSystem.ServerMgr.Connect_UserLogin(this, tmp);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveUserLogin)
        {
            Debug.Log("[Transition] cReceiveUserLogin");
            cServerConnectManager.cReceiveUserLogin info = (cServerConnectManager.cReceiveUserLogin)m_ConnectInfo.Data;
            cSystem.PrefMgr.UserData.InitLoginData(info);
            Debug.Log("[INFO] ユーザーデータ取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
                // Login hands on to the version check, which hands on to user info, deck, cards
                // and finally Action_GetAssetBundle.
                m_NowCoroutineId = PlayCoroutine(Action_CheckVersion);

                AddConnectValue(false);
            }

            return true;
        }

        return false;
    }

    public void Action_ToLogin()
    {
        m_NowCoroutineId = PlayCoroutine(Action_Login);
    }

    public bool Action_GetUserInfo()
    {
        CheckFsmInvokeInit(delegate ()
        {
            // This uses the login user id, while the deck and card steps use Basic.UserId.
            cSystem.ServerMgr.Connect_GetUserInfo(this, cSystem.PrefMgr.UserData.Login.UserId);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetUserInfo)
        {
            cServerConnectManager.cReceiveGetUserInfo userInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
            cSystem.PrefMgr.UserData.InitUserData(userInfo.user_data);

            //ユーザーログイン取得時に一緒に送る
            cSystem.SetBehaviorLog(100002,"ログイン",false);
            Debug.Log("[INFO] ユーザーデータ取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
                m_NowCoroutineId = PlayCoroutine(Action_DeckApiConnection);

                AddConnectValue(false);
            }

            return true;
        }

        return false;
    }

    public bool Action_DeckApiConnection()
    {
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_GetDeckInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetDeckInfo)
        {
            // サーバから編成情報を取得し格納する
            cServerConnectManager.cReceiveGetDeckInfo info = (cServerConnectManager.cReceiveGetDeckInfo)m_ConnectInfo.Data;
            cSystem.PrefMgr.UserData.InitDeckData(info);
            Debug.Log("[INFO] デッキ取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
                m_NowCoroutineId = PlayCoroutine(Action_CardApiConnection);

                AddConnectValue(false);
            }

            return true;
        }

        return false;
    }

    public bool Action_CardApiConnection()
    {
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_GetUserTrainCard(this, cSystem.PrefMgr.UserData.Basic.UserId);
            m_FsmInvokeInit = false;
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetCard)
        {
            cServerConnectManager.cReceiveGetCard userInfo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;
            cSystem.PrefMgr.UserData.InitUserCard(userInfo);
            Debug.Log("[INFO] デッキ取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
                // The next step sends no request and closes the chain.
                m_NowCoroutineId = PlayCoroutine(Action_GetAssetBundle);

                AddConnectValue(false);
            }

            return true;
        }

        return false;
    }

    public bool Action_GetAssetBundle()
    {
        // The chain ends by firing TRANSITION and making a finishing connect call, which fills the
        // server part of the bar and marks loading finished.
        m_NowCoroutineId = -1;
        m_FsmInvokeInit = true;
        TransitionFSM("TRANSITION");

        AddConnectValue(true);

        return true;
    }

    public void Action_GetLoginBonus()
    {
        // Without login data the bonus is skipped, the bar is finished and the transition fires.
        if (cSystem.PrefMgr.UserData.Login != null)
        {
            // Below 99 progress no bonus API is called; the Main scene is loaded and the
            // transition fires.
            if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
            {
                // APIを叩かず何もしない
                AddConnectValue(true);
                cSystem.SceneCtrl.LoadScene("Main", true, true, false);
                TransitionFSM("TRANSITION");
            }
            else
            {
                // data ver.2 に対応させる。
                cSystem.LoginBonusID = 0;
                // The latch is re-armed so the chosen step sends its request on its first call.
                m_FsmInvokeInit = true;
                string ReceiveNumber = cSystem.DatabaseMgr.GetMstCommons("LOGIN_BONUS_VERSION").value;
                // A value of 1 starts Action_LoginBonusInfo and 2 starts
                // Action_GetBoxLoginBonusInfo. Any other number starts no step, and a non-numeric
                // value makes int.Parse throw.
                if (int.Parse(ReceiveNumber) == 1)
                {
                    m_NowCoroutineId = PlayCoroutine(Action_LoginBonusInfo);
                }
                else if (int.Parse(ReceiveNumber) == 2)
                {
                    m_NowCoroutineId = PlayCoroutine(Action_GetBoxLoginBonusInfo);
                }
            }
        }
        else
        {
            AddConnectValue(true);
            TransitionFSM("TRANSITION");
        }
    }

    public bool Action_LoginBonusInfo()
    {
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_GetLoginBonusInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveGetLoginBonusInfo)
        {
            // サーバからログインボーナス情報を取得し格納する
            cServerConnectManager.cReceiveGetLoginBonusInfo info = (cServerConnectManager.cReceiveGetLoginBonusInfo)m_ConnectInfo.Data;
            cSystem.LoginBonusID = info.login_bonus_id;
            cSystem.LoginBonusType = info.login_bonus_type;
            Debug.Log("[INFO] ログインボーナス取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                // With an id of 0 the receive step is skipped: Main is loaded and the transition
                // fires. Otherwise the receive step follows.
                if (cSystem.LoginBonusID == 0)
                {
                    AddConnectValue(true);
                    cSystem.SceneCtrl.LoadScene("Main", true, true, false);
                    TransitionFSM("TRANSITION");
                }
                else
                {
                    cSystem.SetBehaviorLog(123001, "ログインボーナス：遷移", false);
                    AddConnectValue(true);
                    m_NowCoroutineId = PlayCoroutine(Action_LoginBonusReceive);
                }
            }

            return true;
        }

        return false;
    }

    public bool Action_GetBoxLoginBonusInfo()
    {
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_GetBoxLoginBonusInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        });

        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveBoxLoginBonusInfo)
        {
            // サーバからログインボーナス情報を取得し格納する
            cServerConnectManager.cReceiveBoxLoginBonusInfo info = (cServerConnectManager.cReceiveBoxLoginBonusInfo)m_ConnectInfo.Data;
            cSystem.LoginBonusRemainNum = info.login_bonus_remain_num;
            cSystem.BoxLoginBonusGetItems = info.login_bonus_data;
            Debug.Log("[INFO] ログインボーナス取得完了");
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                // With no items the Main scene is loaded before the transition; with items only
                // the transition fires.
                if (cSystem.BoxLoginBonusGetItems.Length <= 0)
                {
                    AddConnectValue(true);
                    cSystem.SceneCtrl.LoadScene("Main", true, true, false);
                    TransitionFSM("TRANSITION");
                }
                else
                {
                    cSystem.SetBehaviorLog(123001, "ログインボーナス：遷移", false);
                    AddConnectValue(true);
                    TransitionFSM("TRANSITION");
                }
            }

            return true;
        }

        return false;
    }

    public bool Action_LoginBonusReceive()
    {
        CheckFsmInvokeInit(delegate ()
        {
            cSystem.ServerMgr.Connect_LoginBonusReceive(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.LoginBonusID, cSystem.LoginBonusType);
        });

        // Any response object is accepted here, not one specific type.
        if (m_ConnectInfo.Data != null)
        {
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;
                //ログインボーナス受け取り報告
                cSystem.SetBehaviorLog(123002,"ログインボーナス受け取り_item[]",false);

                TransitionFSM("TRANSITION");
            }

            return true;
        }

        return false;
    }

    private void Action_MasterData_Sub<T>(eNextMaster define, Func<T, IEnumerator> register_function) where T : class
    {
        // The flag for this master is cleared before reading and set again only after its register
        // function finishes.
        m_IsLoadMasterData[(int)define] = false;
        cSystem.ThreadMgr.Play(Action_GetMasterData<T>(define,
                          (data) =>
                          {
                              // The register function's enumerator runs as a second thread-manager
                              // job. Its completion marks the master loaded, adds
                              // 1/UPDATE_MASTER_COUNT of a connect step, resets the connect info
                              // and advances m_NextMaster, which Update uses for the master gauge
                              // and the timeout reset.
                              cSystem.ThreadMgr.Play(register_function(data), () =>
                              {
                                  m_IsLoadMasterData[(int)define] = true;
                                  AddConnectValue(false, UPDATE_MASTER_COUNT);
                                  m_ConnectInfo.Reset();
                                  m_NextMaster++;
                              }, false);
                          }), null, false);
    }
}
