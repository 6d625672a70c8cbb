/*
 * Loads the result scene's assets in two polled stages and reports progress through
 * AddConnectValue. It also handles load notifications and shows quit popups, and it rotates
 * loading tips between two image slots. Action_LoadResultAssetBundle waits for every bundle in
 * m_LoadInfos to finish, then starts Action_LoadResultCommon as a coroutine, which registers
 * object pools and polls ObjPoolMgr.LoadCount until it reaches zero. Notify records server replies
 * in m_ConnectInfo and, for finished bundle downloads, updates the stored manifest and the
 * remaining-time display. The tip methods share m_RandomTips, m_TipsCount, m_NowTips and the two
 * load flags, so SetTipsImage must run before the timer-driven ChengeLoadFinishTips.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Library.Common;
using TimeSpan = System.TimeSpan;

/// <summary>
/// 次のシーンへの遷移過程のクラス.
/// </summary>
public partial class cSceneTransition : cScene
{
    /// <summary>サーバー接続情報クラス.</summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Calling Reset leaves Data null and IsConnect true; Type keeps its default enum value
        /// until Notify assigns it.
        /// </summary>
        public cConnectInfo()
        {
            Reset();
        }

        /// <summary>接続タイプ.</summary>
        public cServerConnectManager.eConnectType Type { get; set; }
        /// <summary>返信データ.</summary>
        public object Data { get; set; }
        /// <summary>通信の成否(クライアント切断やリクエストタイムアウトはfalse入ることに注意.</summary>
        public bool IsConnect { get; set; }

        /// <summary>情報をリセットする</summary>
        public void Reset()
        {
            // Type is deliberately not touched here, so it keeps the last connection type reported
            // by Notify.
            Data = null;
            IsConnect = true;
        }
    }

    /// <summary>ダウンロード情報.</summary>
    private sealed class cDownloadInfo
    {
        /// <summary>通信に必要なオフセット時間</summary>
        private readonly double CONNECT_OFFSET_SECOND = 0.2d;

        /// <summary>コンストラクタ.</summary>
        /// <param name="file_size">ファイルサイズ.</param>
        /// <param name="bps">通信速度.</param>
        public cDownloadInfo(long file_size, long bps = 0L)
        {
            this.FileSize = file_size;
            // The default rate is 5242880/8 = 655360 bytes per second; a 1310720-byte file gives
            // 1310720/655360 + 0.2 = 2.2 seconds.
            long a_bps = bps==0L ? 5242880L/8L : bps;//5242880bit(5MB)から実測値を元に算出.
            Second = (double)FileSize/(double)a_bps+this.CONNECT_OFFSET_SECOND;
        }

        /// <summary>ファイルサイズ.</summary>
        public long FileSize { get; private set; }
        /// <summary>保持時間.</summary>
        public double Second { get; private set; }

        /// <summary>
        /// Recomputes the same estimate with a double rate; the default 655360 equals the
        /// constructor's 5242880/8, so both paths agree when no rate is given.
        /// </summary>
        public void ReSetDownloadInfo(long file_size, double bps = 0d)
        {
            FileSize = file_size;
            double a_bps = bps==0d ? 655360d : bps;//5242880bit(5MB)から実測値を元に算出.
            Second = FileSize/a_bps+this.CONNECT_OFFSET_SECOND;
        }
    }

    /// <summary>ファースト通信タイプ.</summary>
    private enum eFirstLoadType
    {
        /// <summary>
        /// Each load phase carries a display label through LabeledEnum; None has an empty label.
        /// </summary>
        [LabeledEnum("")]
        None = 0,
        [LabeledEnum("ゲームデータ設定中")]
        Master,
        [LabeledEnum("リソースダウンロード中")]
        Resource,
        [LabeledEnum("初期化中")]
        PreLoad,
    }

    //リザルトシーン連携.

    /// <summary>リザルトシーンで使用するアセットバンドルをロードする.</summary>
    /// <returns>The result asset bundle.</returns>
    private bool Action_LoadResultAssetBundle()
    {
        //事前ロードが終わったらリザルトの汎用素材へ.
        Func<bool> a_fn_next_load = ()=>
        {
            // The coroutine id is kept so that Action_LoadResultCommon can detect its first call
            // with IsFirstActionCoroutine, and it is set back to -1 when that stage ends.
            this.m_NowCoroutineId= this.PlayCoroutine(this.Action_LoadResultCommon);
            //素材ダウンロードしてない場合は通らないの対策.
            if(this.m_LoadCountMax==0f)
            {
                this.AddConnectValue(false);
            }
            return true;
        };
        // The callback returns false while any entry remains in m_LoadInfos and true only after it
        // has started the common-material stage.
        return this.PreLoadAssetBundleInit("Result", ()=>
        {
            //ロードが終わったアセットの登録を消していく.
            for(int i=this.m_LoadInfos.Count-1; 0<=i; --i)
            {
                if(!cSystem.AssetBundleMgr.IsLoadFinished(this.m_LoadInfos[i].FileName))
                {
                    continue;
                }
                this.m_LoadInfos.Remove(this.m_LoadInfos[i]);
                // Each finished bundle adds 1/m_LoadCountMax, so with 4 bundles each adds 0.25; a
                // zero maximum uses 1 to avoid dividing by zero.
                this.AddConnectValue(false, this.m_LoadCountMax==0f ? 1f : 1f/this.m_LoadCountMax);
            }
            //残りがなくなったら次のロードへ.
            if(this.m_LoadInfos.Count==0)
            {
                // Returning the lambda's true ends this wait only after the next stage is running.
                return a_fn_next_load.Invoke();
            }
            return false;
        });
    }

    /// <summary>リザルトシーンで使用する汎用素材を読み込む.</summary>
    private bool Action_LoadResultCommon()
    {
        // The end step passes true with the full count (or 1 when the count is zero), clears the
        // stored reply, and marks that no coroutine is running.
        Func<bool> a_fn_end = () => 
        {
            this.AddConnectValue(true, this.m_LoadCountMax==0f ? 1f : this.m_LoadCountMax);
            this.m_ConnectInfo.Reset();
            this.m_NowCoroutineId = -1;
            return true;
        };
        //初回.
        if(this.IsFirstActionCoroutine(this.m_NowCoroutineId))
        {
            // Counters are cleared before registration so values from a previous load don't leak
            // into this one's progress.
            this.m_LoadCount = 0f;
            this.m_LoadCountOld = 0f;
            this.m_LoadCountMax = 0f;
            //リザルトで使う素材を格納.
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "SinglePlay", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "star_on_in_00", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "result_pop", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "btn_next", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_01", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_02", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_03", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_04", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_05", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_06", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_07", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_08", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_09", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_10", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_11", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_12", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_13", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_14", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_15", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_16", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_17", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_18", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_19", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "item_base_20", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "mission_blue_off", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "mission_header", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "mission_red_off", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "mission_yellow_off", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "rankup", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "result_all", typeof(RuntimeAnimatorController));
            cSystem.ObjPoolMgr.SetObjectPool("scene/s_r_init", "SinglePlay_soro_multi", typeof(RuntimeAnimatorController));
            //初回ロードをカウントしないようにプールのロード数からロード対象の母数に依存させて取得.
            this.m_LoadCountMax = cSystem.ObjPoolMgr.LoadCount;
        }
        else
        {
            //もし全部のロードが完了してたら終了処理へ.(多分とおらないのだけどキャッシュ済みのデータとか).
            if(0==cSystem.ObjPoolMgr.LoadCount)
            {
                // A pending count of zero ends the coroutine through a_fn_end and returns true.
                return a_fn_end.Invoke();
            }
            //ロード終わった数が変化してたら進行状況更新.
            if(cSystem.ObjPoolMgr.LoadCount!=this.m_LoadCountOld)
            {
                // Progress is reported only when the pending count changes; because m_LoadCountOld
                // starts at 0, the first poll with any pending load also reports. For example, a
                // drop from 5 to 3 reports once and stores 3.
                this.AddConnectValue(false, this.m_LoadCountMax);
                this.m_LoadCountOld = cSystem.ObjPoolMgr.LoadCount;
            }
        }
        // Returning false keeps the coroutine polling on its next call.
        return false;
    }

    /// <summary>通知が来た(アセットバンドルで使用する).</summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Subjects without data are skipped, but base.Notify still runs for them.
        if(subject!=null && subject.SubjectData!=null)
        {
            // For a server ConnectFinished, Argument holds the type, reply data and success flag
            // in that order; a later entry in the same list overwrites earlier ones.
            if(subject is cServerConnectManager)
            {
                for(int i=0; i<subject.SubjectData.Count(); ++i)
                {
                    switch(subject.SubjectData[i].Command)
                    {
                    case Library.Common.cnxDefine.eSendType.ConnectFinished:
                        this.m_ConnectInfo.Type    = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                        this.m_ConnectInfo.Data    = subject.SubjectData[i].Argument[1];
                        this.m_ConnectInfo.IsConnect= (bool)subject.SubjectData[i].Argument[2];
                        break;
                    }
                }
            }
            // This check is independent of the one above rather than an else, so each subject type
            // is tested on its own.
            if(subject is cAssetBundleManager)
            {
                for(int i=0; i<subject.SubjectData.Count(); ++i)
                {
                    switch(subject.SubjectData[i].Command)
                    {
                    // The downloaded file name comes from Argument[0] through an as-cast, so it is
                    // null if that argument is not a string.
                    case Library.Common.cnxDefine.eSendType.ConnectFinished:
                        //通信差分ファイルのパスを取得.
                        string name = subject.SubjectData[i].Argument[0] as string;
                        //新マニフェスト情報が存在するか.
                        if(this.m_ConnectManifest!=null && this.m_CurManifest!=null)
                        {
                            //同じものを見つけたら.
                            for(int k=0; k<this.m_ConnectManifest.Data.Length; ++k)
                            {
                                // When the new manifest has this file, its entry replaces the
                                // matching one in the current manifest, and the whole current
                                // manifest is written out after each file. If the current manifest
                                // has no entry with this name, nothing is written.
                                if(this.m_ConnectManifest.Data[k].FileName.Equals(name))
                                {
                                    //情報が一緒のものがあるかさがす.
                                    for(int l=0; l<this.m_CurManifest.Data.Length; ++l)
                                    {
                                    if(this.m_CurManifest.Data[l].FileName.Equals(name))
                                        {
                                            //旧データを新データで上書き.
                                            this.m_CurManifest.Data[l] = this.m_ConnectManifest.Data[k];
                                            //HDDにマニフェスト情報書き込み.
                                            cIOManager.Write(this.m_DownloadAssetBundleManifestPath, this.m_CurManifest);
                                            // Only the first matching entry of the current
                                            // manifest is replaced.
                                            break;
                                        }
                                    }
                                    // Stops scanning the new manifest after the first entry with
                                    // this name.
                                    break;
                                }
                            }
                        }
                        //ダウンロード残り時間リストから消去.
                        if(this.m_DownloadRemainTimeList.ContainsKey(name))
                        {
                            //ダウンロード総容量に追加しておく.
                            this.m_DownloadTotalSize += this.m_DownloadRemainTimeList[name].FileSize;
                            // The size is added before the entry is removed, and only when the
                            // name is still listed, so a repeated notice for the same file adds
                            // nothing.
                            this.m_DownloadRemainTimeList.Remove(name);
                        }

                        // The remaining time is recomputed and shown only when the download-time
                        // display exists.
                        if(this.m_FirstDownloadTime)
                        {
                            //ダウンロードにかかる残り時間を算出.
                            this.CalcDownloadRemainTime();
                            // The message joins the header with the minute and second parts, for
                            // example header + "2分5秒".
                            this.m_FirstDownloadTime.SetMessage(this.DOWNLOAD_REMAIN_TIME_HEADER+this.m_DownloadRemainTime.Minutes+"分"+this.m_DownloadRemainTime.Seconds+"秒");
                        }
                        break;
                    }
                }
            }
        }
        // The base handler always runs, and its result is what Notify returns.
        return base.Notify(subject);
    }

    /// <summary>アプリケーションを更新させる.</summary>
    private void OnUpdateApplication()
    {
        // The popup may not be created, in which case nothing is shown.
        cPopup popup = this.CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType = cPopup.ePopType.ScaleFade;
            popup.ActivateCaption(true);
            popup.SetCaptionMessage(cSystem.LocalizeMgr.Localize("popup_network_new_caption"));
            popup.ActivateBody(true);
            popup.SetBodyMessage(cSystem.LocalizeMgr.Localize("popup_network_new_body_android"));
            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();
            popup.SetRightButtonMessage("終了");
            popup.SetRightButtonEvent(()=>
            {
                // The flag is set before quitting so that, if the app keeps running (for example
                // in the Editor, where Application.Quit is ignored), regaining focus restarts the
                // transition in OnApplicationFocus.
                this.m_StoreFocus=true;
                Application.Quit();
            });
            popup.Open();
        }
    }

    /// <summary>ボタンが2つあるポップアップを生成する.</summary>
    public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action)
    {
        cPopup popup = this.CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType = cPopup.ePopType.ScaleTV;
            // The caption area is shown only when a caption is given.
            popup.ActivateCaption(!string.IsNullOrEmpty(caption));
            if(!string.IsNullOrEmpty(caption))
            {
                popup.SetCaptionMessage(caption);
            }
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);//文字が大きいと表示しきれなくなるので小さくしておく.
            popup.SetVisibleLeftButton(true);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            // Handlers are cleared first so that only left_action and right_action stay attached
            // to this popup.
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();
            popup.SetLeftButtonMessage(left_button);
            popup.SetRightButtonMessage(right_button);
            popup.SetLeftButtonEvent(left_action);
            popup.SetRightButtonEvent(right_action);
            popup.Open();
        }
        // The result can be null when no popup was created, so callers must check it.
        return popup;
    }

    /// <summary>アプリケーションのフォーカスが変更された時.</summary>
    private void OnApplicationFocus(bool is_focus)
    {
        // The flag is cleared before the transition, so one quit press causes at most one restart
        // of the FSM.
        if(is_focus && this.m_StoreFocus)
        {
            this.m_StoreFocus = false;
            this.TransitionFSM("TRANSITION");
        }
    }

    /// <summary>アプリケーションタイムアウト.</summary>
    private void OnTimeOutApplication()
    {
        cPopup popup = this.CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;
            popup.PopType = cPopup.ePopType.ScaleFade;
            popup.ActivateCaption(true);
            popup.SetCaptionMessage("タイムアウトエラー");
            popup.ActivateBody(true);
            popup.SetBodyMessage("タイムアウトしました。\nアプリを終了します\n\nロードがうまくいかないときは\nアプリを再起動してください。");
            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent();

                // Unlike the update popup, this popup's caption, body and button use fixed
                // Japanese text rather than localization keys.
                string right_message = "アプリ終了";
                popup.SetRightButtonMessage(right_message);
                popup.SetRightButtonEvent(()=>
            {
                Application.Quit();
            });

            popup.Open();
        }
    }

    /// <summary>Tipsをランダムでを表示.</summary>
    public void SetTipsImage()
    {
        // Builds the tip numbers 1..m_TipsMax and shuffles them by sorting on random Guid keys,
        // for example 4 tips giving [3,1,4,2].
        int[] Array = new int[cSystem.m_TipsMax];
        m_RandomTips = new int[cSystem.m_TipsMax];

        for (int i = 0; i < cSystem.m_TipsMax; i++) {
            Array[i] = i + 1;
        }

        m_RandomTips = Array.OrderBy(i => Guid.NewGuid()).ToArray();

        // Fills both image slots from the shuffled order and starts the swap timer.
        SetTips();
    }

    /// <summary>Tips画像を2枚読み込み、切り替えタイマーを設定する.</summary>
    private void SetTips()
    {
        // Two passes fill slots 1 and 2; because TipsCountUp advances before reading, each pass
        // uses the next position in m_RandomTips.
        for (int i = 0; i <2; i++) {
            TipsCountUp();
            // Tip numbers up to 7 load synchronously from Resources, while higher numbers load
            // asynchronously from an asset bundle.
            if(m_TipsIndex<=7)
            {
                LoadTipsImageResources(m_TipsIndex, i+1);
            }else{
                LoadTipsImage(m_TipsIndex, i+1);
            }
            
        }
        // The first swap comes after 5 on the timer, the same interval used after each later swap.
        m_TipsTimer.Reset();
        m_TipsTimer.Set(5);
     }

    /// <summary>
    /// Swaps the visible slot only when the hidden slot has finished loading; otherwise it keeps
    /// the current tip and retries with a shorter timer of 2.
    /// </summary>
    private void ChengeLoadFinishTips()
    {
        // The outgoing slot number is kept so that the next tip can be loaded into the slot that
        // is about to be hidden.
        int oldnum = (int)m_NowTips;
        if (m_NowTips == cSceneTransition.eTips.Image2 && !m_LoadFinishTipsImage1)
        {
            m_TipsTimer.Reset();
            m_TipsTimer.Set(2f);
            return;
        }
        else if (m_NowTips == cSceneTransition.eTips.Image1 && !m_LoadFinishTipsImage2)
        {
            m_TipsTimer.Reset();
            m_TipsTimer.Set(2f);
            return;
        }

        // The current slot is hidden with alpha 0 and the other is shown at full alpha; child
        // names rely on the enum's int value matching the Image1/Image2 numbers used by the
        // loaders.
        GameObjectExt.GetComponentInChild<Image>(m_TipsImage2, "Image" + (int)m_NowTips).color = new Color(1f, 1f, 1f, 0f);
        if(m_NowTips == cSceneTransition.eTips.Image1)
        {
            m_NowTips = cSceneTransition.eTips.Image2;
        }
        else
        {
            m_NowTips = cSceneTransition.eTips.Image1;
        }
        GameObjectExt.GetComponentInChild<Image>(m_TipsImage2, "Image" + (int)m_NowTips).color = new Color(1f, 1f, 1f);
        m_TipsTimer.Reset();
        m_TipsTimer.Set(5f);
        TipsCountUp();


        // Loading into the now-hidden slot gives it a full interval to finish before the next swap
        // checks its flag.
        if (m_TipsIndex <= 7)
        {
            LoadTipsImageResources(m_TipsIndex, oldnum);
        }
        else
        {
            LoadTipsImage(m_TipsIndex, oldnum);
        }
    }

    private void TipsCountUp()
    {
        // The position wraps to 0 at m_TipsMax; with 10 tips, a count of 9 becomes 10 and resets
        // to 0, so m_TipsIndex always reads an in-range entry holding a number from 1 to
        // m_TipsMax.
        m_TipsCount++;
        if (m_TipsCount >= cSystem.m_TipsMax)
        {
            m_TipsCount = 0;
        }
        m_TipsIndex = m_RandomTips[m_TipsCount];
    }


    /// <summary>ロード済みのファイルを呼出し</summary>
    private void LoadTipsImageResources(int index, int image_num)
    {

        // The slot's flag is cleared and then set again within this call because Resources.Load
        // finishes synchronously.
        if (image_num == 1)
        {
            m_LoadFinishTipsImage1 = false;
        }
        else if (image_num == 2)
        {
            m_LoadFinishTipsImage2 = false;
        }

        string path = "tip";
        Image image = GameObjectExt.GetComponentInChild<Image>(m_TipsImage2, "Image"+ (image_num).ToString());
        
        // Loads the sprite from "Texture/Loading/tip" plus the tip number, so tip 3 reads
        // "Texture/Loading/tip3".
        var myResources = Resources.Load<Sprite>("Texture/Loading/"+ path + (index).ToString());
        image.sprite = myResources;
        if(image_num ==1)
        {
            m_LoadFinishTipsImage1 = true;
        }
        else if(image_num == 2)
        {
            m_LoadFinishTipsImage2 = true;
        }
    }

    /// <summary>アセットバンドルからTips画像を読み込む.</summary>
    private void LoadTipsImage(int index, int image_num)
    {

        // The slot's flag stays false until the bundle graphic reports completion, which makes
        // ChengeLoadFinishTips wait before showing it.
        if (image_num == 1)
        {
            m_LoadFinishTipsImage1 = false;
        }
        else if(image_num == 2)
        {
            m_LoadFinishTipsImage2 = false;
        }

        GameObject parent = GameObjectExt.Child(m_TipsImage2, "Image"+ image_num);
        string folder = "loading/tips";
        string file = "tip" + index.ToString();
        // Uses the "loading/tips" folder with "tip" plus the number as both name arguments, for
        // example "tip9" for tip 9.
        cGraphicAutoBind graphic = cGraphicAutoBind.Create(parent, folder, file, file, false);

        // Only slots 1 and 2 have flags; the callback sets the flag of the slot this load was
        // started for.
        graphic.OnLoadFinished = () =>
        {
            if (image_num == 1)
            {
                m_LoadFinishTipsImage1 = true;
            }
            else if (image_num == 2)
            {
                m_LoadFinishTipsImage2 = true;
            }
        };
    }
}
