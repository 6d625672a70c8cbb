/*
 * Drives the asset-bundle update step of a loading scene and the checks that choose the next state
 * machine state. ResouseUpdateStart resets the time and size counters and runs ResouseUpdate as a
 * coroutine. ResouseUpdate asks the server for the manifest, then extends its list with card,
 * model, scenario, map, board and voice paths. It sizes that list with DownloadFileSize, which
 * also fills m_dlFiles, and asks the user to confirm. On confirmation, ResouseDownload queues each
 * file and ResouseDownloadHint reads the queue length for the progress display. Once no server or
 * bundle requests remain, ResouseUpdate saves the manifest and moves to TRANSITION. TutorialCheck,
 * UpdateCheck, CheckReceipt and Action_LoadMaingameAssetBundle are further state steps that end by
 * choosing a transition.
 */
using System.Collections.Generic;
using System.Linq;
using Library.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class cSceneTransition : cScene
{
    private void SetMasterUpdateStart()
    {
        // Raises m_FsmInvokeInit, the flag that CheckFsmInvokeInit works with, and zeroes the
        // timeout counter before starting the master-data coroutine, the same preparation the
        // completion branch of ResouseUpdate does before changing state.
        m_FsmInvokeInit = true;
        m_fTimeOutCount = 0;
        PlayCoroutine(Action_UpdateLoadMasterAll);
    }

    private void ResouseUpdateStart()
    {
        // The timer and byte total are cleared here because ResouseUpdate adds to
        // m_DownloadTotalTime on every call, so a second start would otherwise continue from the
        // old total.
        m_fTimeOutCount = 0;
        m_DownloadTotalTime = 0;
        m_DownloadTotalSize = 0;
        // The coroutine id is kept in m_NowCoroutineId; CheckReceipt later sets this field to -1
        // after its server round trip.
        m_NowCoroutineId = PlayCoroutine(ResouseUpdate);

        Debug.Log("[INFO] ResouseUpdateStart");
    }

    private bool ResouseUpdate()
    {
        // The manifest request is wrapped in CheckFsmInvokeInit, so whether it is sent on a given
        // call depends on that helper and on m_FsmInvokeInit, not on this method.
        CheckFsmInvokeInit(delegate
        {
            Debug.Log("[INFO] ResouseUpdate");
            cSystem.ServerMgr.Connect_GetAssetBundleDownload(this);
           
        });

        // Elapsed time keeps growing across every call, including frames spent waiting on the
        // confirmation popup.
        m_DownloadTotalTime += Time.deltaTime;

        // A non-null Data means a server response has arrived; only the manifest type is handled,
        // and any other type falls through to return false.
        if (m_ConnectInfo.Data != null)
        {
            Debug.Log("[INFO] ResouseUpdate1");
            //AssetBundleマニフェストデータの取得
            if (m_ConnectInfo.Data is cDatabaseManager.cAssetBundleManifestInfo)
            {
                // While the popup is open, each call returns false at once, so the list is not
                // rebuilt and a second popup is not created; the "yes" handler clears Data, which
                // moves later calls into the else branch.
                if (m_DownloadPopCheck)
                {
                    return false;
                }
                //静的ファイルの基準となるパスを取得する
                string cachePath1 = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);
                // The cache directory is the root for both the saved manifest path set next and
                // the file-exists checks in DownloadFileSize, which reads
                // m_DownloadAssetBundleManifestPath, so the path must be assigned before sizing.
                Debug.Log("[INFO] cachePath1 : " + cachePath1);

                //AssetBundleマニフェストのファイル名を格納
                m_DownloadAssetBundleManifestPath = cachePath1 + cSystem.ServerMgr.GetAPI(cServerConnectManager.eConnectType.GlobalDownloadList);

                //マニフェストデータを取得
                m_ConnectManifest = m_ConnectInfo.Data as cDatabaseManager.cAssetBundleManifestInfo;

                // m_ConnectManifest is kept in a field because DownloadFileSize compares against
                // it and the completion branch writes it to disk and registers it.
                Debug.Log("[INFO] Manifestバージョン : " + m_ConnectManifest.Version);

                //カードアイコンの取得
                var trainCardIoconString = cSystem.DatabaseMgr.GetTrainCardId("traincard/traincard_icon_list/train_card_icon_");

                //主役車両モデルテクスチャの取得
                var trainModelString = cSystem.DatabaseMgr.GetTrainModelName("train/train_list/");

                //シナリオで使用するリソースの取得
                var scenarioResouses = cSystem.DatabaseMgr.GetScenarioResouces();

                //マニフェストにあるファイルに、カードアイコン、車両モデル、シナリオのリソースをリスト追加
                List<string> downloadFileList = new List<string>(m_ConnectManifest.DownloadList);
                // AddRange does not remove duplicates, so a path both in the manifest and returned
                // by these helpers is listed, sized and later requested once per occurrence.
                downloadFileList.AddRange(trainCardIoconString);
                downloadFileList.AddRange(trainModelString);
                downloadFileList.AddRange(scenarioResouses);

                //コンバインマップの取得
                var map_pass = "combinemap/";

                //コンバインマップの取得
                for (int i = 1; i <= MAP_MAX; i++)
                {
                    // The "00" format pads to two digits, so i = 3 gives
                    // "combinemap/mapdata_03_low" and i = 12 gives "combinemap/mapdata_12_low";
                    // the loop includes MAP_MAX itself.
                    string fileName = "mapdata_" + i.ToString("00") + "_low";
                    downloadFileList.Add(map_pass + fileName);
                }

                //コンバインマップの取得
                for (int i = 1; i <= MAP_MAX; i++)
                {
                    // Same numbering as the loop above, producing the matching "_high" entries, so
                    // the list gains 2 × MAP_MAX map paths in total.
                    string fileName = "mapdata_" + i.ToString("00") + "_high";
                    downloadFileList.Add(map_pass + fileName);
                }

                //スコアボードの取得
                downloadFileList.Add("event/board/h_tukamaeruscoreboard");
                downloadFileList.Add("event/board/l_tukamaeruscoreboard");

                //スコアボードの取得
                downloadFileList.Add("event/board/h_onefesscoreboard");
                downloadFileList.Add("event/board/l_onefesscoreboard");
                // Voice paths run 1 to 127 inclusive with no padding, for example i = 7 gives
                // "voice/voice_7", which must match the file names in the manifest Data exactly to
                // be sized.
                for (int i = 1; i <= 127; i++)
                {
                    string fileName = "voice/voice_" + i;
                    downloadFileList.Add(fileName);
                }

                //マニフェストデータ内のDownloadListを初期化
                m_ConnectManifest.DownloadList = downloadFileList.ToArray();

                //ダウンロードするファイルのサイズの取得
                long dlFileSize = DownloadFileSize(downloadFileList.ToArray());

                // A total of zero skips the popup; Data is then cleared so the next call reaches
                // the completion branch without queuing any download.
                if (dlFileSize > 0)
                {
                    // Both divisions are on longs and truncate: 5,242,880 bytes gives 5. Since MB
                    // is a whole number, the 0.1 test is true only when MB is 0, that is under
                    // 1,048,576 bytes; 512,000 bytes then becomes 500 KB, shown by the {0:0.0}
                    // format as "500.0KB".
                    long MB = dlFileSize / 1024 / 1024;
                    string sizeString = "MB";
                    if (MB < 0.1)
                    {
                        sizeString = "KB";
                        MB = dlFileSize / 1024;
                    }
                    // "No" returns to the Logo scene. "Yes" clears Data and then calls
                    // ResouseDownload before ResouseDownloadHint, because the hint reads
                    // AssetBundleMgr.RequestCount and needs the downloads already queued to show
                    // the right total.
                    CreatePopup_TwinButton(string.Empty, string.Format("アプリのデータをダウンロードします。\n\nWifi等通信環境のよい所でのダウン\nロードをおすすめします。\n\nまた、ダウンロード中はアプリを終了しな\nいでください。データが破損する恐れがあ\nります。\n\nダウンロードサイズ\n{0:0.0}{1}", MB, sizeString), "いいえ", "はい", () =>
                     {
                         //ロゴシーンに戻す
                         cSystem.SceneCtrl.LoadLevel("Logo");
                     }, () =>
                     {
                         //DownloadListリセット
                         m_ConnectInfo.Data = null;
                         //リソースのダウンロードを開始
                         ResouseDownload();
                         //ダウンロード数などの表示
                         ResouseDownloadHint();
                     });
                    //ポップアップが出ているフラグをON
                    m_DownloadPopCheck = true;
                    // Returning false while waiting for the user's choice; m_DownloadPopCheck has
                    // just been set so later calls stop at the check above.
                    return false;
                }
                // Nothing to download: clearing Data lets the next call take the else branch and
                // finish once both request counts are zero.
                m_ConnectInfo.Data = null;
            }
        }
        else
        {
            //タイトルにいく場合のみリソースありなしを確認せずに進む
            if (m_sTransitionScene.Equals("Title") && !m_TitleUpdate)
            {
                // When heading to Title without m_TitleUpdate this returns true whether or not a
                // manifest response ever arrived, so no manifest is written and no pools are set
                // up.
                Debug.Log("[INFO] ResouseUpdate2");
                return true;
            }
            //リクエスト中リソース無し
            else if (cSystem.ServerMgr.RequestCount == 0 && cSystem.AssetBundleMgr.RequestCount == 0)
            {
                // Completion waits until both the server manager and the asset-bundle manager
                // report zero pending requests, which covers the downloads queued from the popup.
                Debug.Log("[INFO] ResouseUpdate3");
                //AssetBundleManifestデータの書き込み
                if (m_ConnectManifest != null)
                {
                    // m_ConnectManifest is null when no manifest was received in this run, so
                    // nothing is written, yet SetAssetBundleInfo below is still called with that
                    // value.
                    cIOManager.Write(m_DownloadAssetBundleManifestPath, m_ConnectManifest);
                }

                //AssetBundleマニフェストデータのライブラリへのセット
                cSystem.DatabaseMgr.SetAssetBundleInfo(m_ConnectManifest);
                // Pool entries are registered from the "scene/s_l_init" bundle for se3 through
                // se20 and then se23; a new sound needs its own line here.
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se3");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se4");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se5");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se6");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se7");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se8");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se9");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se10");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se11");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se12");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se13");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se14");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se15");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se16");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se17");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se18");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se19");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se20");
                cSystem.ObjPoolMgr.SetObjectPool("scene/s_l_init", "se23");
                Debug.Log("[INFO] リソースデータが全て揃いました。");
                AddConnectValue(false);
                //ダウンロード発生していたらTransitionに移る
                m_ConnectInfo.Reset();
                // The connect info is reset and m_FsmInvokeInit raised before TransitionFSM, the
                // same preparation SetMasterUpdateStart makes before starting its coroutine.
                m_FsmInvokeInit = true;
                TransitionFSM("TRANSITION");

                //初回起動のためのもらい画像の訓練以外を非表示にする
                if (m_FirstWindow && cSystem.PrefMgr.SaveData.IsFinishedInit)
                {
                    // IsFinishedInit is only set true further down, so on the very first completed
                    // run the first-launch window and tips stay as ResouseDownloadHint left them;
                    // later runs hide them.
                    m_FirstWindow.SafeSetActivate(false);
                }
                if (m_TipsImage && cSystem.PrefMgr.SaveData.IsFinishedInit)
                {
                    m_TipsImage.SafeSetActivate(false);
                }


                //Tipsの最大値Set
                var maxStr = cSystem.DatabaseMgr.GetMstCommons("LOAD_TIPS_MAX").value;
                // int.Parse throws a FormatException if the LOAD_TIPS_MAX value is not an integer,
                // in which case the save data below is not updated.
                cSystem.m_TipsMax = int.Parse(maxStr);

                //初期化が終わったらセーブデータを更新しておく
                cSystem.PrefMgr.SaveData.IsFinishedInit = true;
                // The init flag is persisted only on this successful path, so an interrupted first
                // run still counts as a first run next time.
                cSystem.PrefMgr.Save();
                return true;
            }
        }

        return false;
    }

    //ダウンロードサイズを確保する
    public long DownloadFileSize(string[] DownloadList)
    {
        // The size is the sum of FileSize from the server manifest for each path chosen, and each
        // chosen path is appended to m_dlFiles, which is never cleared here. With a readable
        // cached manifest of a different version, only paths missing from the cache or whose
        // cached and server CRCs differ are chosen. With the same version nothing is chosen and 0
        // is returned. With no cached manifest, or one that reads as null, every path is chosen.
        long download_file_size = 0;

        // filesave場所確認
        chace_pass = cIOManager.GetDirectory(cIOManager.eDirectory.Cache);
        // Fallback used when there is no usable cached manifest: it reads
        // m_ConnectManifest.DownloadList, which ResouseUpdate has already replaced with the
        // extended list, rather than the parameter.
        UnityAction deleteCheck = () =>
        {
            Debug.Log("[INFO] 全ダウンロードCheck");
            //サーバーのマニフェストデータ内の更新予定ファイル一覧に登録されたファイルを更新
            if (m_ConnectManifest.DownloadList != null)
            {
                for (int dlcount = 0; dlcount < m_ConnectManifest.DownloadList.Length; dlcount++)
                {
                    // The path is added before its size is looked up, so an entry with no matching
                    // Data record is still downloaded but adds 0 bytes.
                    m_dlFiles.Add(m_ConnectManifest.DownloadList[dlcount]);
                    //ファイルの容量を足す
                    for (int delAllCount = 0; delAllCount < m_ConnectManifest.Data.Length; delAllCount++)
                    {
                        // Backslashes are converted so a manifest name such as "map\\a" matches
                        // the list entry "map/a".
                        string conManDataPass = m_ConnectManifest.Data[delAllCount].FileName.Replace("\\", "/");
                        if (conManDataPass.Equals(m_ConnectManifest.DownloadList[dlcount]))
                        {
                            download_file_size += m_ConnectManifest.Data[delAllCount].FileSize;
                            // Only the first matching Data record is counted.
                            break;
                        }
                    }
                }
            }
        };

        //最新のマニフェストデータのファイルが存在するか
        if (System.IO.File.Exists(m_DownloadAssetBundleManifestPath))
        {
            //マニフェストデータデシリアライズ
            m_CurManifest = cIOManager.Read<cDatabaseManager.cAssetBundleManifestInfo>(m_DownloadAssetBundleManifestPath);

            //マニフェストデータが存在するか
            if (m_CurManifest != null)
            {
                //Modelデータのバージョンが異なっているか
                if (m_CurManifest.Version != m_ConnectManifest.Version)
                {
                    //サーバーのマニフェストデータ内の更新予定ファイル一覧に登録されたファイルを更新
                    if (m_CurManifest.DownloadList != null)
                    {
                        // The cached manifest's list is replaced in memory by a copy of the given
                        // list; this object is not written back here. If the cached DownloadList
                        // was null, this block is skipped and 0 is returned.
                        m_CurManifest.DownloadList = DownloadList.ToArray();
                        //ダウンロードリストの絞り込み
                        int j = 0;
                        // j is declared outside and reset by each inner loop, so its value carries
                        // no meaning between loops.
                        for (int i = 0; i < m_CurManifest.DownloadList.Length; i++)
                        {
                            var path = m_CurManifest.DownloadList[i];
                            // Defaulting to true means a path not present in the cache directory
                            // is always downloaded.
                            bool dlBool = true;
                            //ファイルが存在するかないか
                            if (System.IO.File.Exists(chace_pass + path))
                            {
                                //ダウンロード済みファイルのCRC取得
                                uint curCrc = 0;
                                // A path absent from the cached manifest leaves curCrc at 0.
                                for (j = 0; j < m_CurManifest.Data.Length; j++)
                                {
                                    if (m_CurManifest.Data[j].FileName.Replace("\\", "/") == path)
                                    {
                                        curCrc = m_CurManifest.Data[j].CRC;
                                        break;
                                    }
                                }

                                //新規ダウンロードリストのCRC取得
                                uint conCrc = 0;
                                // Likewise conCrc stays 0 when the server manifest has no record
                                // for the path.
                                for (j = 0; j < m_ConnectManifest.Data.Length; j++)
                                {
                                    if (m_ConnectManifest.Data[j].FileName.Replace("\\", "/") == path)
                                    {
                                        conCrc = m_ConnectManifest.Data[j].CRC;
                                        break;
                                   }
                                }
                                //CRCが同じだったらダウンロードリストを少なくする
                                if (curCrc == conCrc)
                                {
                                    // Equal CRCs skip the file. Example: cached 100 and server 100
                                    // skips it. A file on disk that neither manifest lists gives 0
                                    // and 0 and is skipped too.
                                    dlBool = false;
                                }
                            }

                          
                            //ダウンロードのファイルをListにする
                            if (dlBool)
                            {
                                // Chosen paths are queued for ResouseDownload; the size lookup
                                // below adds the server FileSize, e.g. 2048 bytes, or nothing if
                                // the server manifest lacks the path.
                                m_dlFiles.Add(path);

                                //ファイルサーバーのマニフェストとHDDのダウンロードデータの比較
                                for (j = 0; j < m_ConnectManifest.Data.Length; j++)
                                {
                                    string path1 = m_ConnectManifest.Data[j].FileName.Replace("\\", "/");
                                    //ダウンロードファイルが一致したら容量を足す
                                    if (path1.Equals(path))
                                    {
                                        download_file_size += m_ConnectManifest.Data[j].FileSize;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            else
            {
                // A cached manifest file exists but reads as null, so it is handled as if none
                // existed.
                deleteCheck();
            }
        }
        else
        {
            deleteCheck();
        }
        // The same call may both fill m_dlFiles and return 0 when none of the chosen paths has a
        // size record.
        return download_file_size;
    }

    /// <summary>
    /// For each queued path, any cached copy is deleted before the download is requested. Normal
    /// attributes are set first because File.Delete fails on a read-only file. Duplicate entries in
    /// m_dlFiles produce repeated requests.
    /// </summary>
    public void ResouseDownload()
    {
        foreach (string fileName in m_dlFiles)
        {
            if (System.IO.File.Exists(chace_pass + fileName))
            {
                var fileData = chace_pass + fileName;
                System.IO.File.SetAttributes(fileData, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(fileData);
            }
            //ダウンロードを開始
            cSystem.AssetBundleMgr.RequestDownload(this, fileName);
        }
    }


    public void ResouseDownloadHint()
    {
        //ダウンロード数を表示
        cNumber.Create(ref m_FirstDownloadCount, cSystem.AssetBundleMgr.RequestCount);
        // The counter's footer shows the total, so with 12 queued requests it reads "/12".
        if (m_FirstDownloadCount)
        {
            // RequestCount is read right after ResouseDownload queued everything, so it is the
            // full total at this moment.
            m_FirstDownloadCount.__Footer = "/" + cSystem.AssetBundleMgr.RequestCount;
        }
        //ダウンロードの予定数
        m_ResourceDownloadCount = cSystem.AssetBundleMgr.RequestCount;
        //ローディングの遷移　ダウンロード時にメインゲームに行くために分岐を残す
        m_AssetBundleCount = cSystem.AssetBundleMgr.RequestCount;

        //ダウンロード数が0であれば残りは表示しない
        if (m_ResourceDownloadCount > 0)
        {
            //初回起動のためのもらい画像の訓練以外を非表示にする
            if (m_FirstWindow)
            {
                // The first-launch window is shown and both tips images hidden only when at least
                // one download is queued.
                m_FirstWindow.SafeSetActivate(true);
            }
            if (m_TipsImage)
            {
                m_TipsImage.SafeSetActivate(false);
            }
            if (m_TipsImage2)
            {
                // m_ResourceDownloadValue is the progress share per file: 4 queued files give 0.25
                // each, so four completions reach 1. With 0 queued, the float division yields
                // positive infinity rather than throwing.
                m_TipsImage2.SafeSetActivate(false);
            }
        }

        //ダウンロード完了率　（１を見るファイル数で割るとダウンロードされた時に１になる）
        m_ResourceDownloadValue = 1f / m_ResourceDownloadCount;
        //残りダウンロード時間
        if (m_FirstDownloadTime)
        {
            // CalcDownloadRemainTime is called just before m_DownloadRemainTime is formatted into
            // the label.
            CalcDownloadRemainTime();
            // The label is the header followed by minutes and seconds, so 2 minutes 5 seconds
            // shows the header then "2分5秒".
            m_FirstDownloadTime.SetMessage(string.Format("{0}{1}分{2}秒", DOWNLOAD_REMAIN_TIME_HEADER, m_DownloadRemainTime.Minutes, m_DownloadRemainTime.Seconds));
        }
        //データの取得中表示
        m_FirstLoadType = eFirstLoadType.Resource;
        if (m_FirstCaption)
        {
            // The caption text comes from the label attribute on eFirstLoadType.Resource, set on
            // the line above.
            m_FirstCaption.SetMessage(LabeledEnumAttribute.GetLabel(m_FirstLoadType));
        }
    }


    /// <summary>
    /// Maps the stored tutorial progress to a restart point and a flag set, then saves, reports the
    /// progress to the server and transitions. The branches are tested in order: 99 or more, at
    /// most 3 (including negatives), 4, 5–6, 7–8, 9, 10–12, 13, 14 and 15. Values 16 to 98 match
    /// none, so progress and flags stay unchanged but are still saved and sent. Example: 6 becomes
    /// 5, and 8 stays 8.
    /// </summary>
    public void TutorialCheck()
    {
        //チュートリアルの進行状況によって、チュートリアルフラグ、進行状況を変更する
        // 進行状況
        int progressNum = cSystem.PrefMgr.UserData.Login.ProgressNum;

        // チュートリアルが完了してるか
        if (progressNum >= 99)
        {
            //  すべてのチュートリアルフラグをＯＮにする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Lot |
                                                     cnxDefine.eTutorialType.Enhance |
                                                     cnxDefine.eTutorialType.Equip |
                                                     cnxDefine.eTutorialType.Firstcheck |
                                                     cnxDefine.eTutorialType.HomeToChallenge |
                                                     cnxDefine.eTutorialType.Present |
                                                     cnxDefine.eTutorialType.Result01 |
                                                     cnxDefine.eTutorialType.Result02 |
                                                     cnxDefine.eTutorialType.HomeToPresent |
                                                     cnxDefine.eTutorialType.ScondChallenge |
                                                     cnxDefine.eTutorialType.HomeResultToShop |
                                                     cnxDefine.eTutorialType.TutorialFinish |
                                                     cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
            //  セーブ
            cSystem.PrefMgr.Save();

            // This branch returns before Connect_SaveTutorialProgress, so finished progress is
            // saved locally but not reported to the server.
            TransitionFSM("TRANSITION");
            return;
        }
        // 1：ミッション１チュートリアル(クリアしてなければ進行状況は３で、ミッションクリア後は4になっている)
        else if (progressNum <= 3)
        {
            // Only a stored value of exactly 1 counts as cleared; any other value sends progress
            // back to 1.
            var isClear = PlayerPrefsWrapper.GetInt("MaingameMission1End");
            //クリアしていた場合
            if (isClear == 1)
            {
                //  進行状況を5にする
                cSystem.PrefMgr.UserData.Login.ProgressNum = 5;
                //  ミッション１用チュートリアルフラグのすべてにチェックしセーブ
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Firstcheck);
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.HomeToChallenge);
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Mission1);
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Result01);

            }
            else
            {
                // 何もしていなかった場合ミッション１チュートリアルの開始地点に戻しておく
                cSystem.PrefMgr.UserData.Login.ProgressNum = 1;
                // Progress is reset to 1 and the three mission 1 entry flags are removed together
                // in one call.
                cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.Firstcheck |
                                                            cnxDefine.eTutorialType.HomeToChallenge |
                                                            cnxDefine.eTutorialType.Mission1);

            }

        }
        else if (progressNum == 4)
        {
            // JOINして１ステージ目のリザルトでアプリ強制終了した場合
            //  進行状況を5にする
            cSystem.PrefMgr.UserData.Login.ProgressNum++;
            //  ミッション１用チュートリアルフラグのすべてにチェックする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Firstcheck |
                                                                     cnxDefine.eTutorialType.HomeToChallenge |
                                                                     cnxDefine.eTutorialType.Result01 |
                                                                     cnxDefine.eTutorialType.Mission1);
        }
        else if (progressNum <= 6)
        {
            // ４：ミッション２チュートリアル２日目(ミッション２チュートリアルの初期化　Event06などはスキップ時に挟むように個別で実施)
            //失敗しても強制的にクリアにする
            //未クリアか失敗の場合
            //進行状況を5にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 5;
            //  ミッション２はスキップする用のチュートリアルフラグのすべてにチェックする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Firstcheck |
                                                                     cnxDefine.eTutorialType.HomeToChallenge |
                                                                     cnxDefine.eTutorialType.Result01 |
                                                                     cnxDefine.eTutorialType.Mission1);
            // Bugfix TechnicalProblem.014
            //  リザルトからマップへ行くフラグをOFFにする
            cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.HomeToPresent);
        }
        else if (progressNum < 9)
        {
            // ７：ミッション２のリザルト取得チュートリアル
            //進行状況を8として、リザルトOK画面取得時の初期化（四つ葉ドリンク支給、ジェム配布）をスキップ
            //  進行状況を8にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 8;
            // Both 7 and 8 become 8 with the same flag set.
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Firstcheck |
                                                                     cnxDefine.eTutorialType.HomeToChallenge |
                                                                     cnxDefine.eTutorialType.Present |
                                                                     cnxDefine.eTutorialType.Result01 |
                                                                     cnxDefine.eTutorialType.HomeToPresent |
                                                                     cnxDefine.eTutorialType.Mission1);
            //  WHOME ホーム、ミッションプレゼント、ミッションのフラグにフラグが立ってないと進めないのでOFFにしておく
            cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.HomePressentToGarage);

        }
        else if (progressNum == 9)
        {
            // ９：ミッション４チュートリアル４日目(ホーム→ミッション→ガレージにしてプレス)
            //失敗しても強制的にクリアにする
            //未クリアか失敗の場合
            //進行状況を10にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 10;
            //  ミッション３はスキップする用のチュートリアルフラグのすべてにチェックする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                                     cnxDefine.eTutorialType.Firstcheck |
                                                                     cnxDefine.eTutorialType.HomeToChallenge |
                                                                     cnxDefine.eTutorialType.Present |
                                                                     cnxDefine.eTutorialType.Result01 |
                                                                     cnxDefine.eTutorialType.HomeToPresent |
                                                                     cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.Mission1);
        }
        else if (progressNum <= 12)
        {
            // １１：ミッション４のリザルト取得チュートリアル(ミッション３を予めしてなかったら初期化処理も)
            var isClear = PlayerPrefsWrapper.GetInt("MaingameMission2End");
            //クリアしていた場合
            if (isClear == 1)
            {
                //  進行状況を14にしておく
                cSystem.PrefMgr.UserData.Login.ProgressNum = 14;
                //  フラグ：すべてを立てる
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                           cnxDefine.eTutorialType.Firstcheck |
                                                           cnxDefine.eTutorialType.HomeToChallenge |
                                                           cnxDefine.eTutorialType.Present |
                                                           cnxDefine.eTutorialType.Result01 |
                                                           cnxDefine.eTutorialType.Result02 |
                                                           cnxDefine.eTutorialType.HomeToPresent |
                                                           cnxDefine.eTutorialType.ScondChallenge |
                                                           cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
            }
            else
            {
                //  進行状況を10にしておく
                cSystem.PrefMgr.UserData.Login.ProgressNum = 10;
                //  フラグ：すべてを立てる
                cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                           cnxDefine.eTutorialType.Firstcheck |
                                                           cnxDefine.eTutorialType.HomeToChallenge |
                                                           cnxDefine.eTutorialType.Present |
                                                           cnxDefine.eTutorialType.Result01 |
                                                           cnxDefine.eTutorialType.HomeToPresent |
                                                           cnxDefine.eTutorialType.ScondChallenge |
                                                           cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
                //  リザルトでミッション２完了は実施していなかったので、ミッション２用のチュートリアルフラグはOFFにする。
                cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.ScondChallenge |
                                                            cnxDefine.eTutorialType.HomeGarageToChallenge |
                                                            cnxDefine.eTutorialType.Mission2);
            }
        }
        else if (progressNum == 13)
        {
            // １３:ミッション５チュートリアル１
            //進行状況を14にしておく
            //  進行状況を14にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 14;
            // すべてのチュートリアルフラグをＯＮにする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                           cnxDefine.eTutorialType.Firstcheck |
                                                           cnxDefine.eTutorialType.HomeToChallenge |
                                                           cnxDefine.eTutorialType.Present |
                                                           cnxDefine.eTutorialType.Result01 |
                                                           cnxDefine.eTutorialType.Result02 |
                                                           cnxDefine.eTutorialType.HomeToPresent |
                                                           cnxDefine.eTutorialType.ScondChallenge |
                                                           cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
        }
        else if (progressNum == 14)
        {
            // １３:ミッション５チュートリアル１
            //進行状況を14にしておく
            //  進行状況を14にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 14;
            // すべてのチュートリアルフラグをＯＮにする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                           cnxDefine.eTutorialType.Firstcheck |
                                                           cnxDefine.eTutorialType.HomeToChallenge |
                                                           cnxDefine.eTutorialType.Present |
                                                           cnxDefine.eTutorialType.Result01 |
                                                           cnxDefine.eTutorialType.Result02 |
                                                           cnxDefine.eTutorialType.HomeToPresent |
                                                           cnxDefine.eTutorialType.ScondChallenge |
                                                           cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
            //  リザルトからショップ行くフラグだけ解除する。
            cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.HomeResultToShop);

        }
        else if (progressNum == 15)
        {
            //　 JOIN済みでミッション６に行く所で終了した場合
            //  進行状況を14にする
            cSystem.PrefMgr.UserData.Login.ProgressNum = 14;
            // すべてのチュートリアルフラグをＯＮにする
            cSystem.PrefMgr.SaveData.AddTutorialFlag(cnxDefine.eTutorialType.Equip |
                                                           cnxDefine.eTutorialType.Firstcheck |
                                                           cnxDefine.eTutorialType.HomeToChallenge |
                                                           cnxDefine.eTutorialType.Present |
                                                           cnxDefine.eTutorialType.Result01 |
                                                           cnxDefine.eTutorialType.Result02 |
                                                           cnxDefine.eTutorialType.HomeToPresent |
                                                           cnxDefine.eTutorialType.ScondChallenge |
                                                           cnxDefine.eTutorialType.HomePressentToGarage | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission1 | cnxDefine.eTutorialType.Mission2);
            //  リザルトからショップ行くフラグとLotのフラグを解除する。
            cSystem.PrefMgr.SaveData.RemoveTutorialFlag(cnxDefine.eTutorialType.HomeResultToShop | cnxDefine.eTutorialType.Lot);

        }

        //セーブデータを更新
        cSystem.PrefMgr.Save();

        //  情報をアプリサーバーに登録しておく
        //  ユーザーIDと現状の進行状況
        cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId,cSystem.PrefMgr.UserData.Login.ProgressNum);
        //  次へ
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// Only a Title to Title transition disposes the loading tips bundles and calls
    /// Resources.UnloadUnusedAssets, whose AsyncOperation is not awaited here before TO_TITLE.
    /// Every other pair of scenes goes to TO_MAIN.
    /// </summary>
    public void UpdateCheck()
    {
        //Title->Title
        if (cSystem.SceneCtrl.NextSceneName == "Title" && cSystem.SceneCtrl.PrevSceneName == "Title")
        {
            //ローディングのTipsのアセットバンドルを破棄
            cSystem.AssetBundleMgr.DisposeAll("loading/tips");
            //読み込みしているリソースを破棄
            Resources.UnloadUnusedAssets();
            //タイトルへ
            TransitionFSM("TO_TITLE");
        }
        //他のシーン
        else
        {
            //メインゲームにはいる前の最後のチェック
            TransitionFSM("TO_MAIN");
        }

    }

    /// <summary>
    /// With receipt data present, the transition happens only inside the callback of
    /// Connect_StoneDecide, which runs from the Load callback. The connect info is reset and
    /// m_NowCoroutineId set to -1 only on that path. With no receipt data, the method transitions
    /// at once and neither value is touched.
    /// </summary>
    public void CheckReceipt()
    {
        if (cSystem.PrefMgr.ReceiptData != null)
        {
            cSystem.PrefMgr.ReceiptData.Load(() =>
            {
                cSystem.PrefMgr.Connect_StoneDecide(() => {
                    m_ConnectInfo.Reset();
                    m_NowCoroutineId = -1;
                    TransitionFSM("TRANSITION");
                });
            });
        }
        else
        {
            TransitionFSM("TRANSITION");
        }
    }

    /// <summary>
    /// Always returns true. The delegate starts the common main-game loading coroutine and calls
    /// AddConnectValue(false) at once when m_LoadCountMax is 0; that field is read right after
    /// PlayCoroutine returns.
    /// </summary>
    bool Action_LoadMaingameAssetBundle()
    {
        System.Func<bool> action = delegate
        {
            //メインゲームで使用する共通アセットバンドルの取得
            m_NowCoroutineId = PlayCoroutine(Action_LoadMaingameCommon);
            if (m_LoadCountMax == 0)
            {
                AddConnectValue(false);
            }
            return true;
        };

        return action();
    }

}
