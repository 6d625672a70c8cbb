/*
 * Keeps the local settings save file, a store of pending purchase receipts, the signed-in user's
 * server data and the setup for a new game in one singleton component. Load, Save and
 * Connect_StoneDecide only queue coroutines; Action_Scheduler, started from Start, passes the head
 * of that queue to cSystem.ThreadMgr and starts the next one only after the completion callback
 * removes it, so queued jobs run one after another. Saving stamps the version, a random
 * ManageValue and a hash computed while Hash is blank. Loading blanks Hash the same way to check
 * the file, and rewrites it when it is missing, unreadable, lacks the Init flag or fails the check
 * under a different version. Action_StoneDecide and the Notify observer share m_OrderID as a
 * handshake: the coroutine sets it, sends a consume or payment request, and waits until Notify
 * clears it. SetQuestInfo builds the start station, destination list, turn limit and rule for a
 * game from master data and multiplayer settings.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using CielaSpike;
using Library.Common;
using UnityEngine;

/// <summary>
/// プレファレンスファイル管理クラス。
/// </summary>
[AddComponentMenu("Scripts/Manager/PreferenceManager")]
public sealed class cPreferenceManager : Library.DesignPattern.cSingleton<cPreferenceManager>
{
    /// <summary>
    /// 各フラグ状態を示します。
    /// </summary>
    [Flags]
    private enum eFlag
    {
        /// <summary>
        /// Initialize stores this bit in ManageFlag. Action_Load treats a loaded save that lacks it
        /// as never set up, and saves it again before going on.
        /// </summary>
        Init = 1 << 0,
    }

    /// <summary>
    /// ファイル名
    /// </summary>
    private readonly string FILE_NAME = "save";

    /// <summary>
    /// A first-in, first-out queue of pending jobs. The running job stays at index 0 until its
    /// completion callback removes it, so the list always holds that job plus everything still
    /// waiting behind it.
    /// </summary>
    private List<IEnumerator> m_ReserveEvent = new List<IEnumerator>();
    /// <summary>
    /// True while no queued job is running. The scheduler clears it when it hands a job to the
    /// thread manager, and the completion callback sets it back, so at most one job runs at a time.
    /// </summary>
    private bool m_MoveNext = true;

    /// <summary>
    /// Cleared on every successful payment response and then set to response.item_name when that is
    /// non-empty. After a success without a name, readers therefore see an empty string rather than
    /// the name from an earlier purchase.
    /// </summary>
    public string item_name = string.Empty;

    /// <summary>
    /// プロパティ
    /// </summary>
    public cSaveDataInfo SaveData { get; set; }
    public cUserDataInfo UserData { get; set; }
    public cGameDataInfo GameData { get; set; }

    /// <summary>
    /// Pending purchase receipts keyed by order ID. Action_StoneDecide finishes at once when this
    /// is null, and Notify removes entries from it once the server has settled an order.
    /// </summary>
    public cReceiptDataInfo ReceiptData { get; set; }

    /// <summary>
    /// Starts false in Awake. It turns true only inside the wrapper callback that Load queues,
    /// after the caller's own callback has returned. Action_Load invokes that wrapper even when it
    /// gives up, so true means loading has finished, not that it succeeded.
    /// </summary>
    public bool IsLoadedSaveData { get; private set; } = false;

    /// <summary>
    /// オーダーIDの格納先
    /// </summary>
    private ulong m_OrderID = 0;

    /// <summary>
    /// Creates empty containers so that every property is non-null before any queued job runs.
    /// Action_Load sets SaveData to null at its start, so the object made here is always replaced
    /// by loaded data or by freshly initialized data.
    /// </summary>
    private void Awake()
    {
        // This SaveData is not run through Initialize. Its volumes and language stay at their
        // defaults until Action_Load or Action_Save replaces it.
        this.SaveData = new cSaveDataInfo();
        UserData = new cUserDataInfo();
        GameData = new cGameDataInfo();
        ReceiptData = new cReceiptDataInfo();
        IsLoadedSaveData = false;
    }

    private void Start()
    {
        // The scheduler only starts here. Calls to Load, Save or Connect_StoneDecide made before
        // Start merely queue their jobs, and those jobs start on the first frame the scheduler
        // runs.
        StartCoroutine(Action_Scheduler());
    }

    /// <summary>
    /// Returns immediately after queueing. The load happens later, after any jobs queued before it.
    /// The caller's callback runs on the Unity thread when Action_Load finishes.
    /// </summary>
    public void Load( UnityEngine.Events.UnityAction call = null)
    {
        m_ReserveEvent.Add(Action_Load(new UnityEngine.Events.UnityAction(() => {
                call?.Invoke();
                // This is set after call returns, so code inside call still sees IsLoadedSaveData
                // as false.
                IsLoadedSaveData = true;
		})));

    }

    /// <summary>
    /// Queues a save behind any pending jobs. Because the queue is ordered, calling Load and then
    /// Save in that order writes the data that Load left in SaveData.
    /// </summary>
    public void Save( UnityEngine.Events.UnityAction call = null)
    {
        m_ReserveEvent.Add(Action_Save(call));
    }

    /// <summary>
    /// 初期化関数。
    /// </summary>
    public void Initialize()
    {
        // If SAVE_DATA_VERSION is missing or not numeric, TryParse overwrites the -1 with 0, so
        // Version becomes 0. Action_Save calls this on the Unity thread after it creates a new
        // SaveData, because the Application and SystemInfo calls below are Unity APIs.
        int verCheck = -1;
        int.TryParse(cSystem.GlobalDefine.GetValue("SAVE_DATA_VERSION"), out verCheck);
        this.SaveData.Version  = verCheck;

        // The flag is assigned rather than OR-ed in, so any other bits already in ManageFlag are
        // cleared.
        this.SaveData.ManageFlag = (uint)eFlag.Init;
        // For example, a device set to French ends up with Japanese, while English and Japanese
        // are kept as reported.
        this.SaveData.Language = Application.systemLanguage;
        // 日本語と英語しか対応していないので…
        if( this.SaveData.Language != SystemLanguage.Japanese && this.SaveData.Language != SystemLanguage.English )
        {
            this.SaveData.Language = SystemLanguage.Japanese;
        }

        Debug.Log("[INFO] Language : " + this.SaveData.Language.ToString() );

        float defaultVolumeCheck;
        // Each default volume is applied only when its setting parses as a float. Otherwise the
        // object keeps its current value, which is 0 for a freshly constructed cSaveDataInfo.
        if ( float.TryParse(cSystem.GlobalDefine.GetValue("DEFAULT_BGM_VOLUME"), out defaultVolumeCheck ) )
        {
            this.SaveData.VolumeBGM = defaultVolumeCheck;
        }
        if ( float.TryParse(cSystem.GlobalDefine.GetValue("DEFAULT_SE_VOLUME"), out defaultVolumeCheck ) )
        {
            this.SaveData.VolumeSE = defaultVolumeCheck;
        }
        if ( float.TryParse(cSystem.GlobalDefine.GetValue("DEFAULT_VOICE_VOLUME"), out defaultVolumeCheck ) )
        {
            this.SaveData.VolumeVoice = defaultVolumeCheck;
        }
        if ( float.TryParse(cSystem.GlobalDefine.GetValue("DEFAULT_JINGLE_VOLUME"), out defaultVolumeCheck ) )
        {
            this.SaveData.VolumeJingle = defaultVolumeCheck;
        }

        // MuteMaster is not reset here, so a new cSaveDataInfo keeps its default of false.
        this.SaveData.MuteBGM       = false;
        this.SaveData.MuteSE        = false;
        this.SaveData.MuteVoice     = false;
        this.SaveData.MuteJingle    = false;

	    // systemMemorySize is reported in megabytes. A 1024 MB device gets the Low map type, and a
	    // 2048 MB device gets High.
	    if (SystemInfo.systemMemorySize < 1100)
        {
		    this.SaveData.MapType = cnxDefine.eMapType.Low;
	    }
        else
        {
		    this.SaveData.MapType = cnxDefine.eMapType.High;
	    }
    }

    /// <summary>
    /// 消音フラグをAudioManagerへ反映
    /// </summary>
    public void SetSoundMute()
    {
        // マスタ消音フラグ オンの場合
        if (this.SaveData.MuteMaster)
        {
            // 消音設定は、マスタ消音で処理
            cSystem.AudioMgr.SetMute(cAudioManager.eSoundType.Master);
            // Only the master mute flag is forwarded. When MuteMaster is false the method does
            // nothing, and MuteBGM, MuteSE, MuteVoice and MuteJingle are not sent to the audio
            // manager here.
            return;
        }
    }

    /// <summary>
    /// Queues a pass over the stored receipts. The UnityAction is wrapped in a System.Action
    /// because Action_StoneDecide takes that delegate type. It runs on the Unity thread once every
    /// receipt has been handled.
    /// </summary>
    public void Connect_StoneDecide(UnityEngine.Events.UnityAction call = null)
    {
        m_ReserveEvent.Add(Action_StoneDecide(new Action(() => {
            call?.Invoke();
        })));

    }

    /// <summary>
    /// スケジューラ。
    /// </summary>
    private IEnumerator Action_Scheduler()
    {
        // Runs for the life of the component. Each pass either waits one frame or dispatches the
        // head of the queue, and it never dispatches a second job while m_MoveNext is false.
        while (true)
        {
            // Waits when there is nothing to run or when the previous job has not yet reported
            // completion.
            if (m_ReserveEvent.Count == 0 || !m_MoveNext)
            {
                yield return null;
                continue;
            }

            // Cleared before Play so that the next frame cannot dispatch the same head job again
            // while it is still running.
            this.m_MoveNext = false;
            cSystem.ThreadMgr.Play(m_ReserveEvent[0], new Action(() => {
                this.m_MoveNext = true;
                // The head is removed only when the job completes. Jobs added during a run are
                // appended behind it and keep their order.
                this.m_ReserveEvent.RemoveAt(0);
            }));

            yield return null;
        }
    }

    /// <summary>
    /// セーブデータをファイルに保存します。
    /// </summary>
    private IEnumerator Action_Save( UnityEngine.Events.UnityAction call)
    {
        // SaveData is null when Action_Load has cleared it and then starts this save. In that case
        // a fresh object is built with Initialize's defaults before anything is written.
        if (this.SaveData == null)
        {
            
            // Initialize uses Unity APIs, so object creation and initialization run on the Unity
            // thread. The coroutine then jumps back to the background thread.
            yield return Ninja.JumpToUnity;
            this.SaveData = new cSaveDataInfo();
            this.Initialize();
            yield return Ninja.JumpBack;
        }

        // ディレクトリ用のパスを取得。
        yield return Ninja.JumpToUnity;
        // The directory lookup is bracketed by thread jumps, while the file system checks and the
        // write below run after JumpBack.
        string writePath = cIOManager.GetDirectory(cIOManager.eDirectory.Persitent);
        yield return Ninja.JumpBack;

        // ディレクトリが存在しない場合は、作成。
        if (!System.IO.Directory.Exists(writePath))
        {
            System.IO.Directory.CreateDirectory(writePath);
        }
        // The directory string and the file name are joined with no separator, so this relies on
        // GetDirectory returning a path that ends in one.
        writePath += FILE_NAME + cnxDefine.BIN_EXTENSION;
        Debug.Log("[INFO] action_save path = " + writePath);
        // セーブデータを更新。
        int versionCheck;
        // The version is stamped from the current setting on every save. A failed parse stores 0,
        // the same as in Initialize.
        int.TryParse(cSystem.GlobalDefine.GetValue("SAVE_DATA_VERSION"), out versionCheck);
        this.SaveData.Version = versionCheck;
        // A new random ManageValue is stored on every save, so the hashed content changes each
        // time even when no setting has changed.
        this.SaveData.ManageValue = cSystem.GetRandom(int.MinValue, int.MaxValue);
        // Hash is blanked before hashing so that the digest covers every field except itself.
        // Action_Load blanks it the same way before recomputing, which is what makes the two
        // values comparable.
        this.SaveData.Hash = string.Empty;
        this.SaveData.Hash = cIOManager.GetHash(this.SaveData);

        // Writes the whole object, including the Hash just computed, to the save file.
        cIOManager.Write(writePath, this.SaveData);

        yield return Ninja.JumpToUnity;
        Debug.Log("[SAVE] セーブデータ保存 (" + writePath + ")");

        // The callback runs on the Unity thread. For the nested saves that Action_Load starts, it
        // is null and nothing is invoked.
        call?.Invoke();
        yield return Ninja.JumpBack;

        yield return null;
    }

    /// <summary>
    /// セーブデータをファイルから読み込みます。
    /// </summary>
    private IEnumerator Action_Load( UnityEngine.Events.UnityAction call )
    {
        // The loop body runs at most once, because every path ends in a break. The while only lets
        // an early break skip straight to the final callback.
        while(true)
        {
            // 初期化
            SaveData = null;
            // ディレクトリ用のパスを取得。
            yield return Ninja.JumpToUnity;
            // SaveData was set to null just above, so any Action_Save started below builds and
            // writes fresh defaults through Initialize rather than saving stale data.
            string readPath = cIOManager.GetDirectory( cIOManager.eDirectory.Persitent );
            yield return Ninja.JumpBack;

            // ディレクトリが存在するか確認。
            if( System.IO.Directory.Exists( readPath ) != true )
            {
                // 新規でディレクトリを作って保存。
                yield return Ninja.JumpToUnity;
                // With no directory at all, this save creates it and writes default settings,
                // leaving SaveData non-null for the checks below.
                yield return StartCoroutine(Action_Save(null));
                yield return Ninja.JumpBack;
            }
            // 存在する場合。
            else
            {
                // From here readPath names the save file itself. In the missing-directory branch
                // above it still holds only the directory.
                readPath += FILE_NAME + cnxDefine.BIN_EXTENSION;
                // ファイルが存在するかチェック。
                if( System.IO.File.Exists( readPath ) )
                {
                    // セーブデータ読み込み。
                    this.SaveData = cIOManager.Read<cPreferenceManager.cSaveDataInfo>( readPath );
                }
                else
                {
                    // ファイルが無い場合は、新規で読み込んで初期化。
                    yield return Ninja.JumpToUnity;
                    // A directory without a save file is handled the same way: defaults are
                    // created and written.
                    yield return StartCoroutine(Action_Save(null));
                    yield return Ninja.JumpBack;
                }
            }

            // ゲームを一度中断したり、最初起動した時に、プレファレンスがない、WEBダウンで換金できないケースがあるため、
            // ロードするデータがない場合はとりあえずシステム設定で初期化する
            if( SaveData == null )
            {
                yield return Ninja.JumpToUnity;
                yield return StartCoroutine(Action_Save(null));
                yield return Ninja.JumpBack;
            }

            // それでも読み込めなかったらあきらめる
            if( SaveData == null )
            {
                // If SaveData is still null the load gives up. The break still leads to the final
                // callback, so callers are notified either way.
                yield return Ninja.JumpToUnity;
                Debug.LogError("[ERROR] セーブデータが存在しません。");
                yield return Ninja.JumpBack;
                break;
            }

            // A save written by this code always has the Init bit, because both Initialize and a
            // loaded object keep it. Without the bit, the loaded data is saved again as it is (see
            // the else branch).
            if( ( SaveData.ManageFlag & (uint)eFlag.Init ) != 0 )
            {
                // ハッシュ値の 検証。
                string orgHash = SaveData.Hash;
                // The hash is recomputed the way Action_Save computed it: Hash blanked, then
                // hashed. The stored value is then put back unchanged.
                SaveData.Hash = string.Empty;
                string calcHash = cIOManager.GetHash(SaveData);
                SaveData.Hash = orgHash;

                // A freshly saved object carries the hash just computed over it, so data created
                // by the branches above normally takes the matching path.
                if( SaveData.Hash.Equals( calcHash ) != true )
                {
                    // ハッシュ値が同じでない場合は、ファイルを新しいバージョンに更新。
                    int versionCheck = -1;
                    // On a hash mismatch, data whose Version equals the configured
                    // SAVE_DATA_VERSION is kept as loaded. A mismatch under any other version, or
                    // a setting that does not parse, leads to the re-save below.
                    if ( int.TryParse(cSystem.GlobalDefine.GetValue("SAVE_DATA_VERSION"), out versionCheck ) == true
                         && SaveData.Version == versionCheck )
                    {
                        yield return Ninja.JumpToUnity;
                        Debug.Log("[LOAD] ロード完了 (" + readPath + ")");
                        yield return Ninja.JumpBack;
                        break;
                    }
                    else
                    {
                        // 新規で読み込んで初期化
                        // ここでは、保存したデータを上書き
                        yield return Ninja.JumpToUnity;
                        // SaveData is non-null here, so Action_Save does not reset it. It rewrites
                        // the loaded settings with the current Version, a new ManageValue and a
                        // new Hash.
                        yield return StartCoroutine(Action_Save(null));
                        yield return Ninja.JumpBack;
                    }
                }
                else
                {
                    // The hash matches and the loaded data is used as it is. This path logs
                    // without jumping to the Unity thread.
                    Debug.Log("[LOAD] ロード完了 (" + readPath + ")");
                    break;
                }
            }
            else
            {
                // Saves the loaded data again without the Init bit. Only Version, ManageValue and
                // Hash are refreshed. ManageFlag is left as loaded, so the next load takes this
                // branch again.
                yield return Ninja.JumpToUnity;
                yield return StartCoroutine(Action_Save(null));
                yield return Ninja.JumpBack;
            }

            // Reached after a re-save in the mismatch or missing-flag branches, so SaveData holds
            // the data that was just written.
            break;
        }

        // Every path through the loop ends here. The Load wrapper therefore always runs its
        // callback and sets IsLoadedSaveData.
        yield return Ninja.JumpToUnity;
        call?.Invoke();
        yield return Ninja.JumpBack;
    }

    /// <summary>
    /// 保持しているレシートの消費通知・再送信を行います。
    /// </summary>
    /// <param name="call">処理終了後に呼ばれるイベント。</param>
    private IEnumerator Action_StoneDecide( Action call)
    {
        // With no receipt store the callback fires at once on the Unity thread, and no request is
        // sent.
        if (ReceiptData == null)
        {
            yield return Ninja.JumpToUnity;
            call?.Invoke();
            yield return Ninja.JumpBack;
            yield break;
        }

        // GetReceiptInfos returns a new array, so removing entries from the dictionary during the
        // loop, here or in Notify, does not disturb the iteration.
        cReceiptDataInfo.cReceipInfo[] receipInfo = ReceiptData.GetReceiptInfos();
        if(receipInfo == null || receipInfo.Length <= 0)
        {
            yield return Ninja.JumpToUnity;
            call?.Invoke();
            yield return Ninja.JumpBack;
            yield break;
        }

        foreach (var info in receipInfo)
        {
            if (info == null) continue;

            // An entry keyed 0 cannot be matched to a response through m_OrderID, which uses 0 to
            // mean idle. It is dropped and the receipt file is rewritten at once.
            if(info.OrderID == 0)
            {
                cSystem.PrefMgr.ReceiptData.Remove(info.OrderID);
                cSystem.PrefMgr.ReceiptData.Save();
                continue;
            }

            // 現在のオーダーIDを保持
            m_OrderID = info.OrderID;

            // m_OrderID now holds this order. Receipts not yet consumed get a consume request
            // first, and consumed ones are sent to the server again. Notify uses m_OrderID to tie
            // the reply to this receipt.
            if(info.IsConsumePurchase == false)
            {
                yield return Ninja.JumpToUnity;
                Debug.Log("[Info] 消費通知 送信（And）");
                // The reply comes back through Notify as ConsumePurchaseSucceeded or
                // ConsumePurchaseFailed. On success Notify marks the receipt consumed and sends it
                // on to the server.
                cSystem.PurchaseMgr.ConsumePurchase(this, info.ProductCode);
                yield return Ninja.JumpBack;

            }
            else
            {
                yield return Ninja.JumpToUnity;
                Debug.Log("[Info] レシート再送信処理 (And)");
                // The order ID is passed cast to int, alongside the stored receipt and signature
                // and the current user ID.
                cSystem.ServerMgr.Connect_PaymentGoogle(this, cSystem.PrefMgr.UserData.Basic.UserId, info.Receip, info.Signature, (int)info.OrderID);
                yield return Ninja.JumpBack;
            }
            
            // Blocks this receipt loop, one frame at a time, until Notify sets m_OrderID back to
            // 0. If no notification ever arrives, the loop keeps waiting and the scheduler starts
            // no other queued job.
            while (m_OrderID != 0)
            {
                yield return null;
            }
        }

        // Runs once every receipt in the snapshot has been handled, or skipped when it was null or
        // keyed 0.
        yield return Ninja.JumpToUnity;
            call?.Invoke();
        yield return Ninja.JumpBack;

        yield return null;
    }

    /// <summary>
    /// The observer callback for server and purchase notifications. It reads every item in
    /// SubjectData and always finishes by passing the subject to the base implementation.
    /// </summary>
    public override bool Notify( cMonoBehaviourEx subject )
    {
        // The subject's bool conversion is applied together with a null check on SubjectData, so a
        // subject that fails either check goes straight to the base call.
        if( subject && subject.SubjectData != null )
        {
            if( subject is cServerConnectManager )
            {
                // Each server item is handled in order, and m_OrderID is cleared after each one
                // whatever its command. Any server notification therefore releases the wait in
                // Action_StoneDecide.
                for( int i = 0; i < subject.SubjectData.Count(); i++ )
                {
                    switch( subject.SubjectData[i].Command )
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                        {
                            // Argument[0] carries the connection type and Argument[1] the response
                            // object.
                            switch( (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] )
                            {
                                case cServerConnectManager.eConnectType.PaymentGoogle:
                                // The Apple case shares this block. The response is read with an
                                // as-cast to cReceivePaymentGoogle, so a response of another type
                                // comes back null and is skipped.
                                case cServerConnectManager.eConnectType.PaymentApple:
                                {
                                    cServerConnectManager.cReceivePaymentGoogle response = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceivePaymentGoogle;
                                    if( response != null )
                                    {

                                            switch ( response.result )
                                            {
                                                // Result 0 only logs. The receipt is kept, so the
                                                // next pass of Action_StoneDecide sends it again.
                                                case 0:
                                                {
                                                    Debug.Log("[Info] 最終購入失敗 (And/iOS)");
                                                    break;
                                                }

                                                case 1:
                                                {
                                                    Debug.Log("[Info] 最終購入成功 (And/iOS)");

                                                        // On success the user's balances are replaced with
                                                        // the server's values, and then the receipt for the
                                                        // current order is removed and the file rewritten,
                                                        // so it is not retried.
                                                        cSystem.PrefMgr.UserData.Basic.Icoca = response.point;
                                                        cSystem.PrefMgr.UserData.Basic.Coin = response.coin;
                                                        cSystem.PrefMgr.UserData.Basic.PaymentIcoca = response.icoca;
                                                        cSystem.PrefMgr.UserData.Basic.FreeIcoca = response.free_icoca;
                                                        cSystem.PrefMgr.ReceiptData.Remove(this.m_OrderID);
                                                        cSystem.PrefMgr.ReceiptData.Save();

                                                        // The UI is looked up by name, first as placed in
                                                        // the scene and then as an instantiated clone. Its
                                                        // child UpdownUI is refreshed to show the new
                                                        // balances. If neither object exists, the refresh is
                                                        // skipped.
                                                        GameObject pUp = GameObject.Find("UpdownUI");
                                                        if (pUp == null)
                                                        {
                                                            pUp = GameObject.Find("UpdownUI(Clone)");
                                                        }
                                                        if (pUp != null)
                                                        {
                                                            var upUI = pUp.transform.Find("UpdownUI");
                                                            if (upUI != null)
                                                            {
                                                                var uiset = upUI.GetComponent<cUISetting>();
                                                                uiset.SetTopUI();
                                                            }
                                                        }

                                                    // Cleared first so that a success without an item
                                                    // name does not leave the name from an earlier
                                                    // purchase.
                                                    item_name = string.Empty;

                                                        if(response.item_name != null && response.item_name.Length > 0)
                                                        {
                                                            item_name = response.item_name;
                                                        }

                                                    break;
                                                }

                                                // Results 2 and 3 change nothing here. The receipt
                                                // stays stored, and only the clear of m_OrderID
                                                // below applies.
                                                case 2:
                                                {
                                                    break;
                                                }

                                                case 3:
                                                {
                                                    break;
                                                }
                                            }
                                        
                                    }

                                    break;
                                }
                            }

                            break;
                        }

                        // Connection errors and timeouts leave the receipt in place. The clear of
                        // m_OrderID below still lets Action_StoneDecide move on to its next
                        // receipt.
                        case cnxDefine.eSendType.ConnectError:
                        {
                            break;
                        }

                        case cnxDefine.eSendType.ConnectTimeOut:
                        {
                            break;
                        }

                        case cnxDefine.eSendType.ServerError:
                        {
                            // Argument[3] holds the server's error code. Only code 34003 drops the
                            // current order's receipt. Any other server error keeps it for a later
                            // retry.
                            int code = (int)subject.SubjectData[i].Argument[3];
                            if( code == 34003 )
                            {
                                cSystem.PrefMgr.ReceiptData.Remove(this.m_OrderID);
                                cSystem.PrefMgr.ReceiptData.Save();
                            }
                            break;
                        }

                        case cnxDefine.eSendType.MasterUpdate:
                        {
                            break;
                        }
                    }
                    // This clear runs for every item handled in this loop, including commands that
                    // have no case above.
                    m_OrderID = 0;
                }
            }

            // This is a separate if rather than an else, but a subject is handled by whichever
            // type checks it passes.
            if( subject is cPurchaseManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConsumePurchaseSucceeded:
                        {
                            // Marks the current order as consumed and saves that state before
                            // sending, so that a later pass sends this receipt to the server
                            // instead of consuming it again.
                            this.ReceiptData.SetConsumePurchase(m_OrderID);
                            this.ReceiptData.Save();

                            // 消化済みの場合
                            cReceiptDataInfo.cReceipInfo info = ReceiptData.GetReceiptInfo(m_OrderID);
                            // When the receipt is still stored, it is sent to the server and
                            // m_OrderID stays set. Action_StoneDecide keeps waiting until the
                            // server's reply clears it.
                            if (info != null)
                            {
                                // レシートを再送信
                                cSystem.ServerMgr.Connect_PaymentGoogle(this, cSystem.PrefMgr.UserData.Basic.UserId, info.Receip, info.Signature, (int)info.OrderID);
                            }
                            else
                            {
                                // Without a stored receipt there is nothing more to send, so the
                                // wait is released here.
                                m_OrderID = 0;
                            }
                            Debug.Log("[Info] 消費通知成功 (And)");
                            break;
                        }

                        case cnxDefine.eSendType.ConsumePurchaseFailed:
                        {
                            // A failed consume releases the wait. The receipt stays unconsumed and
                            // is tried again on the next pass.
                            m_OrderID = 0;
                            Debug.Log("[Info] 消費通知失敗 (And/iOS)");
                            break;
                        }
                    }
                }
            }
        }

        // The base observer runs for every subject, whether or not this method handled any of its
        // items.
        return base.Notify(subject);
    }

    /// <summary>
    /// ゲーム中一時的なデータを保存するデータ型。
    /// </summary>
    public class cGameDataInfo
    {

        /// <summary>
        /// プレイヤー情報
        /// </summary>
        public cPlayerInfo[] PlayerInfo;

        /// <summary>
        /// クエスト情報
        /// </summary>
        public cQuestStartInfo QuestInfo;

        // チャレンジミッション
        public cChallengeMission ChallengeInfo;
        public cChallengeInput ChallengeInput;

        /// <summary>
        /// クエスト情報を設定
        /// </summary>
        public void SetQuestInfo()
        {

            // Rule is derived from the mission's rule number minus one, so 0 is the default rule.
            // Range defaults to 3 and is only replaced from master data in the rule-1 paths below.
            int Rule = 0;
            int Range = 3;

            // Start_flag is consumed here. It sets isEverybody for this game only and is cleared
            // so the next call starts as a normal game.
            if (VELDANIA.Everybody.Start_flag)
            {
                VELDANIA.isEverybody = true;
                VELDANIA.Everybody.Start_flag = false;
            }
            else
            {
                VELDANIA.isEverybody = false;
            }


            // 世界一周情報を取得
            cServerConnectManager.cChallengeMissionData challeng = cSystem.DatabaseMgr.GetChallengeInfo(VELDANIA.MstMission.challenge_mission_level_id, VELDANIA.MstMission.challenge_mission_id);
            // 目的地数のガチャ配列に変換
            string[] gachaPlayNum = VELDANIA.MstMission.destination_quantity_str.Split('_');
            // destination_quantity_str is an underscore-separated list of counts. For example,
            // "3_6" gives ints = [3, 6]. Non-numeric entries become 0, and ints[0] is used later
            // as the minimum count.
            int[] ints = new int[gachaPlayNum.Length];
	        if( 0 < gachaPlayNum.Length )
	        {
		        for( int i = 0; i < gachaPlayNum.Length; i++ )
		        {
			        int destname;
			        if( int.TryParse(gachaPlayNum[i], out destname) == true )
			        {
				        ints[i] = destname;
			        }
			        else
			        {
				        ints[i] = 0;
			        }
		        }
	        }

            // mission_rule is shifted down by one. A mission_rule of 2 gives Rule 1, and a
            // mission_rule of 0 or less leaves Rule at 0.
            if (challeng.mission_rule > 0)
            {
                Rule = challeng.mission_rule - 1;
            }

            cServerConnectManager.cChallengeMissionStations[] missionStation = cSystem.DatabaseMgr.GetChallengeMissionStations(VELDANIA.MstMission.challenge_mission_level_id, VELDANIA.MstMission.challenge_mission_id);

	        // Three branches follow: missions that have station rows, multiplayer or everybody
	        // games without station rows, and single-player games without station rows.
	        if( 0 < missionStation.Length )
	        {
		        // マルチの時はグローバルの値を使う
		        if( cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo || VELDANIA.isEverybody ) 
				{
			        // In multiplayer, multi-solo or everybody mode, the database mission is
			        // replaced by one filled from global settings, keeping only the level and
			        // mission IDs.
			        challeng = new cServerConnectManager.cChallengeMissionData();
			        challeng.challenge_mission_level_id = VELDANIA.MstMission.challenge_mission_level_id;
			        challeng.challenge_mission_id		= VELDANIA.MstMission.challenge_mission_id;
			        // The everybody mode takes its turn count and rule from VELDANIA.Everybody.
			        // The other modes take the turn count from the mission when an event is active
			        // and from the room's turn setting otherwise, and the rule from the room.
			        if ( VELDANIA.isEverybody == true )
			        {
				        // 全機種みんなで
				        challeng.mission_turn = VELDANIA.Everybody.Turn;
				        Rule = VELDANIA.Everybody.Rule;
			        }
			        else
			        {
				        // 突発チャレンジorマルチまたはマルチソロ
                        challeng.mission_turn = VELDANIA.MstEvent != null?
					        VELDANIA.MstMission.mission_turn : ( cSystem.MultiPlayMgr.roomParam._numTurn );
				        Rule = cSystem.MultiPlayMgr.roomParam.m_nRule;
			        }
			        if( 1 == Rule )
			        {	// ルール2
				        // The source of Range depends on whether the level ID equals 9999. A
				        // failed TryParse writes 0 into Range, which the check below turns back
				        // into 3.
				        if( VELDANIA.MstMission.challenge_mission_level_id == 9999) 
				        {
					        int.TryParse(cSystem.DatabaseMgr.GetMstCommons("MULTI_RULE2_MISSION_RULE_OPTION").value, out Range);
				        }
				        else
				        {	// 通常のマルチでは限定目的地は無し
					        int.TryParse( challeng.mission_rule_option, out Range );
				        }

				        if( Range <= 0 )
				        {
					        Range = 3;
				        }
			        }
			        // start_coin is copied only for these modes, because the replacement object
			        // starts without it.
			        challeng.start_coin = VELDANIA.MstMission.start_coin;
		        }

                // 出発地を設定
                int index = UnityEngine.Random.Range(0, missionStation.Length);
                // One station row is chosen at random. Its three underscore lists give the
                // candidate start stations, the destination pool and the range of destination
                // counts.
                string[] startStr = missionStation[index].start_stations.Split('_');
		        string[] destStr			= missionStation[index].destination_stations.Split('_');
		        string[] numStr				= missionStation[index].destination_quantity_str.Split('_');
		        int now目的地の名前;
		        if( 0 < startStr.Length )
		        {
			        // The start station is picked at random from the row. If that entry is not
			        // numeric, start_point keeps whatever value the mission object already had.
			        index = UnityEngine.Random.Range(0, startStr.Length);
			        if( int.TryParse(startStr[index], out now目的地の名前) == true )
			        {
				        challeng.start_point = now目的地の名前;
			        }
		        }


                // 目的地シャッフル
                int destNum = destStr.Length;
		        // In multiplayer and everybody games the whole pool can be shuffled. Otherwise the
		        // last pool entry is held back, and it is appended later as the final destination.
		        if( cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo || VELDANIA.isEverybody )
				{
			        destNum = destStr.Length;
		        }
		        else
		        {
			        destNum = destStr.Length - 1;
		        }
		        // ランダム配列生成
		        int[] shuffle = new int[destNum];
		        for( int j = 0; j < destNum; j++ )
		        {
			        shuffle[j] = j;
		        }
		        // Sorting the indices by new GUIDs gives a random order. The first getLength
		        // indices select the destinations.
		        int[] randomShuffle = shuffle.OrderBy(i => Guid.NewGuid()).ToArray();
		        // 目的地数設定
		        int max = 0;
		        int min = 0;

		        // The last count entry is the maximum and the first is the minimum. For example,
		        // "3_6" gives max 6 and min 3.
		        if( int.TryParse( numStr[numStr.Length-1], out now目的地の名前 ) == true )
		        {
			        max = now目的地の名前;
		        }

		        if( int.TryParse( numStr[0], out now目的地の名前 ) == true )
		        {
			        min = now目的地の名前;
		        }

		        // Example in single player with 8 pool entries and counts "3_6": max stays 6
		        // because 6 is not above 8, then drops to 5 because one entry is held back, and
		        // min stays 3.
		        if( destStr.Length < max )
		        {	// 設定が多い場合は、目的地の数に合わせる
			        max = destStr.Length;
		        }
		        if( destNum < destStr.Length )
		        {	// 設定がマルチ分必要な場合は、同様に減らす
			        max--;
		        }
		        // If the maximum falls below the minimum, the minimum is lowered to match so that
		        // Random.Range still gets an ordered pair.
		        if( max < min )
		        {	// 最大値が足りない場合は設定可能な一番下の数に合わせる
			        min = max;
		        }

		        // 配列数をランダム生成
		        int getLength = UnityEngine.Random.Range( min, max );
		        // The int Random.Range excludes its upper bound, so min 3 and max 5 give 3 or 4.
		        // Rule 1 ignores this and picks from Range+1 to Range+3, which is 4, 5 or 6 when
		        // Range is 3.
		        if( Rule == 1 )
		        {
			        getLength = UnityEngine.Random.Range(Range + 1, Range + 2 + 1 + 1 );
		        }
		        // The count is capped at the number of shuffled indices, so randomShuffle[j] below
		        // never runs past the array.
		        if( destNum < getLength )
		        {	// 目的地が足りない場合は、ある分だけにする
			        getLength = destNum;
		        }

		        // Builds an underscore-joined list of station entries in the shuffled order.
		        challeng.destinations = string.Empty;
		        for( int j = 0; j < getLength; j++ )
		        {
			        if( 0 < j )
			        {
				        challeng.destinations = challeng.destinations + "_";
			        }
			        challeng.destinations = challeng.destinations + destStr[ randomShuffle[j] ];                            
		        }
		        // In single player the held-back last pool entry is always appended, so it becomes
		        // the final destination that is最終目的駅 and the LastDestinationFlag checks refer to.
		        if( destNum < destStr.Length )
		        {	// マルチの時は専用目的地を追加する
			        challeng.destinations = challeng.destinations + "_" + destStr[ destStr.Length-1 ];
		        }

                Debug.Log("目的地 : " + challeng.destinations);
            }
	        else if( cSystem.MultiPlayMgr.IsMultiMode || cSystem.MultiPlayMgr.IsMultiSolo || VELDANIA.isEverybody )
			{
		        // Multiplayer or everybody games without station rows build the mission from
		        // global settings and station master tables.
		        challeng = new cServerConnectManager.cChallengeMissionData();
		        challeng.challenge_mission_level_id = VELDANIA.MstMission.challenge_mission_level_id;
		        challeng.challenge_mission_id		= VELDANIA.MstMission.challenge_mission_id;
		        if ( VELDANIA.isEverybody == true )
		        {
			        // 全機種みんなで
			        challeng.mission_turn = VELDANIA.Everybody.Turn;
			        Rule = VELDANIA.Everybody.Rule;
		        }
		        else
		        {
			        // 突発チャレンジorマルチまたはマルチソロ
			        challeng.mission_turn = VELDANIA.MstEvent != null?
				        VELDANIA.MstMission.mission_turn : ( cSystem.MultiPlayMgr.roomParam._numTurn );
			        Rule = cSystem.MultiPlayMgr.roomParam.m_nRule;
		        }
	
		        challeng.start_coin = VELDANIA.MstMission.start_coin;
		        int[] randomShuffle;

		        // 出発地を設定
		        int starntNum = cSystem.DatabaseMgr.GetStartStationsCount();
		        int[] shuffle = new int[starntNum];
		        for( int j = 0; j < starntNum; j++ )
		        {
			        // Start station master entries are read by 1-based index, and their station
			        // IDs are shuffled. The first one becomes the start point.
			        shuffle[j] = cSystem.DatabaseMgr.GetStartStations( j+1 ).station_id;
		        }
		        randomShuffle = shuffle.OrderBy(i => Guid.NewGuid()).ToArray();
		        challeng.start_point = randomShuffle[0];

		        // A positive first count means the mission lists its own destinations. Otherwise
		        // destinations are drawn from the full destination station master.
		        if( ints[0] > 0 )
		        {	// 0番目が世界一周用目的地
			        // 世界一周用専用CSVから目的地を拾ってくる
			        string[] destination = VELDANIA.MstMission.destinations.Split('_');
			        // Both bounds are clamped to the mission's destination list. With counts [3,
			        // 6] and 5 destinations, max becomes 5 and the pick is 3 or 4.
			        int max = ints[ints.Length-1];
			        if ( destination.Length < max )
			        {
				        max = destination.Length;
			        }
			        int min = ints[0];
			        if ( destination.Length < min )
			        {
				        min = destination.Length;
			        }
			        shuffle = new int[ destination.Length ];
			        for( int j = 0; j < destination.Length; j++ )
			        {
				        shuffle[j] = j;
			        }
			        randomShuffle = shuffle.OrderBy(i => Guid.NewGuid()).ToArray();
			        // 目的地数
			        int getLength = UnityEngine.Random.Range( min, max );
			        challeng.destinations = string.Empty;
			        for( int j = 0; j < getLength; j++ )
			        {
				        if( 0 < j )
				        {
					        challeng.destinations = challeng.destinations + "_";
				        }
				        challeng.destinations = challeng.destinations + destination[ randomShuffle[j] ];
			        }
                    Debug.Log("目的地 : " + challeng.destinations);
                }
                else
		        {
			        // 目的地を設定
			        var count = cSystem.DatabaseMgr.GetDestinationStationsCount();
			        // Here the shuffled array holds station IDs rather than indices, so they are
			        // written into destinations directly.
			        shuffle = new int[count];
			        for( int j = 0; j < count; j++ )
			        {
				        shuffle[j] = cSystem.DatabaseMgr.GetDestinationStations( j+1 ).station_id;
			        }
			        randomShuffle = shuffle.OrderBy( i => Guid.NewGuid()).ToArray();

			        // Picks 8 to 20 destinations, or Range+1 to Range+3 under rule 1, and caps the
			        // result at the number of destination stations.
			        int getLength = UnityEngine.Random.Range( 8, 21 );
			        if ( Rule == 1 )
			        {
				        getLength = UnityEngine.Random.Range(Range +1, Range + 2 + 1 + 1);
			        }
			        if( count < getLength )
			        {
				        getLength = count;
			        }
			        challeng.destinations = string.Empty;
			        for( int j = 0; j < getLength; j++ )
			        {
				        if( 0 < j )
				        {
					        challeng.destinations = challeng.destinations + "_";
				        }
				        challeng.destinations = challeng.destinations + randomShuffle[j].ToString();
			        }

                    Debug.Log("目的地 : " + challeng.destinations);
                }
	        }
            else
            {
		        // Single-player games without station rows keep the database mission. Range is
		        // read from mission_rule_option only when the mission's rule becomes 1.
		        if( challeng.mission_rule - 1 == 1 )
		        {
			        int.TryParse(challeng.mission_rule_option, out Range);
		        }

		        string[] destination = challeng.destinations.Split('_');
		        // The database destination order is kept only when ints holds a single count equal
		        // to the current number of destinations. For example, ints [5] with 5 destinations
		        // stays as it is.
		        if( destination.Length != ints[0] || ints.Length > 1 )
		        {
                    // The bounds are clamped to the available destinations, in the same way as in
                    // the mission-list branch above.
                    int max = ints[ints.Length - 1];

                    if ( destination.Length < max )
			        {
				        max = destination.Length;
			        }
			        int min = ints[0];
			        if ( destination.Length < min )
			        {
				        min = destination.Length;
			        }

			        // ランダム配列生成
			        int[] shuffle = new int[destination.Length];
			        for( int j = 0; j < destination.Length; j++ )
			        {
				        shuffle[j] = j;
			        }
			        int[] randomShuffle = shuffle.OrderBy(i => Guid.NewGuid()).ToArray();

			        int getLength = UnityEngine.Random.Range( min, max );

			        // A first count of 0 switches to a random 8 to 20 destinations, or Range+1 to
			        // Range+3 under rule 1, in place of the configured bounds.
			        if( ints[0] == 0 )
			        {
				        getLength = UnityEngine.Random.Range(8, 21);

                        if ( Rule == 1 )
				        {
					        getLength = UnityEngine.Random.Range(Range +1, Range + 2 + 1 + 1 );
				        }
			        }
			        // The count is capped at the number of destinations, so every shuffled index
			        // used below exists.
			        if( destination.Length < getLength )
			        {	// 目的地が足りない場合は、ある分だけにする
				        getLength = destination.Length;
			        }

			        //目的地設定
			        challeng.destinations = string.Empty;
			        for( int j = 0; j < getLength; j++ )
			        {
				        if( 0 < j )
				        {
					        challeng.destinations = challeng.destinations + "_";
				        }
				        challeng.destinations = challeng.destinations + destination[ randomShuffle[j] ];
			        }

                    Debug.Log("目的地 : " + challeng.destinations);
                }
            }

            // A new QuestStartInfo is built for each call, so nothing from a previous game carries
            // over.
            this.QuestInfo = new cQuestStartInfo();
            // チャレンジミッション
            this.QuestInfo.ChallengeLevel = challeng.challenge_mission_level_id;
            this.QuestInfo.ChallengeNum = challeng.challenge_mission_id;
            // start_coin is narrowed to int for numCoin.
            this.QuestInfo.numCoin = (int)challeng.start_coin;

            
            // 目的地のガチャ配列に変換
            string[] destResult = challeng.destinations.Split('_');
	        // Split always returns at least one element, so the arrays below are always allocated.
	        // An empty destinations string gives a single destination of 0.
	        int[] destinationResult = new int[ destResult.Length ];
	        if( 0 < destResult.Length )
	        {
		        this.QuestInfo.Destination = new int[ destResult.Length ];
                this.QuestInfo.DestinationPoint = new int[destResult.Length];
                this.QuestInfo.DestinationFlag = new bool[destResult.Length];
                // DestinationPoint, DestinationFlag and DestinationCount are only sized here, with
                // one slot per destination, and their values stay at defaults.
                this.QuestInfo.DestinationCount = new int[destResult.Length];

		        for( int i = 0; i < destResult.Length; i++ )
		        {
			        int destname;//目的地の駅IDを格納
			        // An entry that is not numeric becomes station 0 at the same position, which
			        // keeps Destination aligned with the other per-destination arrays.
			        if( int.TryParse(destResult[i], out destname) == true )
			        {
				        destinationResult[i] = destname;
			        }
			        else
			        {
				        destinationResult[i] = 0;
			        }
			        this.QuestInfo.Destination[i] = destinationResult[i];
		        }
            }

	        // LastDestinationFlag starts false, which hides the final destination from now目的地s
	        // until other code sets it.
	        this.QuestInfo.StartStation				= challeng.start_point;
            this.QuestInfo.LastDestinationFlag = false;             // リザルト画面で操作済み
            this.QuestInfo.LimitTurn                = challeng.mission_turn;
	        this.QuestInfo.Rule						= Rule;
	        // ClearPoint receives Range: 3 by default, or the value read for rule 1.
	        this.QuestInfo.ClearPoint				= Range;

            // A positive DbgEnv value overrides the turn limit. A value of 0 or less leaves the
            // mission's turn count in place.
            if (DbgEnv.S32( 7, string.Empty, 0) > 0)
            {
                // 制限ターンをデバッグ値に置き換え
                this.QuestInfo.LimitTurn = DbgEnv.S32( 7, string.Empty, 0 );
            }
        }

        /// <summary>
        /// チャレンジミッションを初期化
        /// </summary>
        /// <param name="data">チャレンジミッション情報。</param>
        public void InitChallengeList(cServerConnectManager.cReceiveGetChallengeMissionInfo data)
        {
            // A null response leaves both ChallengeInfo and ChallengeInput unchanged. Otherwise
            // both are replaced, and the input selection is reset to zeros.
            if( data == null )
            {
                return;
            }

            this.ChallengeInfo = new cChallengeMission(data);
            this.ChallengeInput = new cChallengeInput();
        }

        /// <summary>
        /// 停車済みの目的地か
        /// </summary>
        /// <param name="playerIdx">どのプレイヤーか</param>
        /// <param name="destinationID">調べたい駅ID</param>
        public bool HasCompletedDestination(int playerIdx, int destinationID)
        {
            // Only the first matching position is checked. StopDestination must be indexed the
            // same way as QuestInfo.Destination, and a station that is not a destination gives
            // false.
            int idx = Array.IndexOf(QuestInfo.Destination, destinationID);
            if (idx != -1)
            {
                // フラグ値＝リストindexと同じ
                if (PlayerInfo[playerIdx].Status.StopDestination[idx]) return true;
            }

            return false;
        }

        /// <summary>
        /// プレイヤーのステータス情報。
        /// </summary>
        public class cStatusInfo
        {
            /// <summary>
            /// プレイヤーの屋号（名前）
            /// </summary>
            public string Name;

            public int user_id = 0;             // ユーザID

            public int origin_user_id = 0;      // 該当ユーザのユーザIDを保存。後にゲームオーバーになり交代があった場合に使用する

            public int select_deck = 0;         // 0番なら補充後カードを引く予定

            public int Rank = 0;                // 現在地に対するプレイ順位

            public int PRank = 0;				// チャレンジミッションでのデッキ

            public int Avatar = 0;              // アバター

            /// <summary>
            /// 電力
            /// </summary>
            public int ElectricPower = 0;

            /// <summary>
            /// 燃料
            /// </summary>
            public int FuelPower = 0;

            /// <summary>
            /// コイン
            /// </summary>
            public int Coin = 0;

            public int Point = 0;               // スコア

            public int NPCId = 0;               // NPCならＩＤ、非NPCなら０

            /// <summary>
            /// 使用車両の種類。
            /// </summary>
            public int type = 0;

            public int play_count = 0; // プレイ回数

            /// <summary>
            /// プレイヤーの残機数。
            /// </summary>
            public int PlayerRest = 0;

            /// <summary>
            /// 使用不可のカード（カードの所有数よりくじ引きしたカード数が上回っている場合）
            /// </summary>
            public int[] NotUseCard = null;

            /// <summary>
            /// 連結器カードワープ回数
            /// </summary>
            public int Consolidated = 0;

            /// <summary>
            /// 発着/ひかりれっしゃカード進める駅数
            /// </summary>
            public int UseCardMoveStep = 0;

            /// <summary>
            /// ルーレットに休めるカードがあったか
            /// </summary>
            public int Roulette = 0;

            /// <summary>
            /// 直前に通った駅
            /// </summary>
            public int PrevStation = 0;

            /// <summary>
            /// 一手前ターン開始時の直前に通った駅
            /// </summary>
            public int TurnPrevStation = 0;

            /// <summary>
            /// 使用を制限されているカード
            /// </summary>
            public int[] unusableDeckCard = new int[5];

            /// <summary>
            /// １手番目のみ停止しない
            /// </summary>
            public int only1turn = 0;

            /// <summary>
            /// １手番1～2～3に限り停止しない
            /// </summary>
            public int change123turn = 0;

            /// <summary>
            /// 車両の効果値
            /// </summary>
            public int[] Effectiveness;

            /// <summary>
            /// ぼくも行けるターンフラグ＆フラグを消化した時にスキルのカウントを＋１する
            /// </summary>
            public int NoPower = 0;

            /// <summary>
            /// 排除駅滞在データ強引に行く時
            /// </summary>
            public int PowerRecoveryTimes = 0;

            /// <summary>
            /// 発着スタンプを押したかどうかを判断
            /// [0]はじめ [1]すすむカード[2]たいけんガチャ
            /// </summary>
            public int UseCardFunction = 0;

            /// <summary>
            /// 乗客アイコン[1]予約席 [2]週末パス[3]ファンタジーライン情報
            /// </summary>
            public int[] PassengerCount;

            /// <summary>
            /// Fixed at three slots.
            /// </summary>
            public int[] PresentCount = new int[3];

            /// <summary>
            /// 演出用　現在の見られている駅で取れるイベントポイント
            /// </summary>
            public int[] EventPoint;

            /// <summary>
            /// 使用カードの回数
            /// [0] 発着 [1] こだま [2] ひかり [3] のぞみ
            /// </summary>
            public int[] UseCardCount = null;

            /// <summary>
            /// 通常スキル待機
            /// </summary>
            public int[] SkillStandbyTurn;

            /// <summary>
            /// どの目的地に停車したかのチェック
            /// </summary>
            public bool[] StopDestination;

            /// <summary>
            /// 途中で停止した目的地IDとそのターン、unityでも使用(残りターン数に使用又は連続停車に利用)
            /// </summary>
            public List<int> StopStation = new List<int>(); //キーに駅ID値にターン数
            public int StopTurn = 0;

            public int Mileage = 0;   // マイレージ

            /// <summary>
            /// アイテム使用メモリ
            /// </summary>
            public int UseItem = 0;

            /// <summary>
            /// 追加ブースト効果確認用
            /// </summary>
            public int UseBoost = 0;


            /// <summary>
            /// 演出用　獲得したイベントポイン
            /// </summary>
            public int EvPoint = 0;               // スコア

            /// <summary>
            /// 演出用　倍率用
            /// </summary>
            public float EvPointRate = 0;               // スコア

            /// <summary>
            /// 演出用　倍率用引き算用
            /// </summary>
            public int EvPointSub = 0;               // スコア

            /// <summary>
            /// 予約カードが出たか
            /// </summary>
            public int ReserveCard = 0;
            public int ReserveStation = 0;

            /// <summary>
            /// 後続予約カードが出たか
            /// </summary>
            public int ReserveCard2 = 0;
            public int ReserveStation2 = 0;

            /// <summary>
            /// 予約カードで演出調整の為に駅ルートを更新しないフラグ
            /// eventで使用する駅が見た目は異なる為
            /// </summary>
            public bool EventChange = false;

            public int UseTrainType = 0;

            public int MoveCount = 0;

            /// <summary>
            /// 通ったルートの履歴
            /// </summary>
            public List<int> RouteHistory = new List<int>(); //< 駅ID値に方向（SkillSucceededの時は駅ID値に列車名）
            public List<int> RouteHistoryStation = new List<int>();// < ルートHistotyIDに紐付くルートの駅
            public List<int> RouteHistoryViaStation = new List<int>();

            // 連結器で乗ったのかのチェック
            public bool[] ConsolidatedUser = new bool[4];

            public uint btsUseTrainType = 0;

            /// <summary>
            /// 回数集計
            /// </summary>
            public int NoneCount = 0;        //期待値カード数
            public int PowerCount = 0;       //無効カード数
            public int EventCount = 0;       //イベントカード数
            public int JammingCount = 0;     //足止めカード数
            public int GamblingCount = 0;    //発着じゃんけんの回数
            public int RestCount = 0;        //休むカード数
            public int ConsolidatedCount = 0;//連結器カード使用回数


            public int GameRanking = 0;	// 確定順位

            /// <summary>
            /// プレゼントで全回復1回ゲット
            /// 現在地から指定型は逆方向同路線or発車中の列車があるところまで戻される時のフラグ
            /// CPU自由目的地の場合は目的地選びをやり直し　3秒おきにループがまわる
            /// </summary>
            public bool WarpGuardFlag = false;

            /// <summary>
            /// 休ませられるカードを引いてもパスしたかのチェック
            /// </summary>			
            public bool RestGuardFlag = false;

            /// <summary>
            /// スキル系
            /// </summary>
            public bool Skill_NoPowerFlag = false; //ぼくも行けるフラグ
            public bool Skill_ConsolidatedGuardFlag = false;//切符を買いましょうフラグ
            public float Skill_ScoreTimes = 0.0f;//グリーン券フラグ
            public float Skill_DemeTimes = 0.0f;//グリーン券フラグ

            /// <summary>
            /// チャレンジミッションクリアチェック
            /// </summary>
            public bool ChallengeClear = false;

            /// <summary>
            /// 使用列車名
            /// </summary>
            public string UseTrain;

            /// <summary>
            /// 次の停車駅
            /// </summary>
            public int[] NextStation = new int[4];       //　最大距離[3]と言うシートもある（リザルトで使用）も
            public int[] NextRoute = new int[4];       //　最大距離[3]と言うシートもある（リザルトで使用）も

            public List<int> UseRoute = new List<int>();

            //２以降の取得
            public List<int> RouteComplete = new List<int>(); //< 駅ID値に行き帰りが同じフレーム数
            public List<int> RouteCompleteStation = new List<int>();// < ルートID値に紐付くルートの駅 

            public int NowStation;
            public int NowRoute;

            /// <summary>
            /// Looks up the NPC record through the database manager on each call, using NPCId,
            /// which is 0 for human players.
            /// </summary>
            public cServerConnectManager.cNpcUserData NPC()
            {
                return cSystem.DatabaseMgr.GetNPCInfo(this.NPCId);
            }
        }

        /// <summary>
        /// プレイヤー情報。
        /// </summary>
        public class cPlayerInfo
        {

            // アクターのデータ
            public cStatusInfo Status = new cStatusInfo();

            public Vector3 Angle;
            public Vector3 AngleFront;
            public Vector3 AngleCenter;
            public Vector3 AngleRear;
            public Vector3 AngleBody;

            /// <summary>
            /// 使用カードID。
            /// </summary>
            public int[] TrainCard = new int[5];
            public ick.type.XYs32 Pos; //マップ座標
            public int now_view = 0; // 表示駅。
            public int SyncParam = 0; // 演出再生に合わせて、プレイヤー座標を差し替えた時に判定する値
        }

        /// <summary>
        /// クエストスタート時の情報。
        /// </summary>
        public class cQuestStartInfo
        {
            public int LimitTurn;       // 制限ターン数値。

            public int Rule;            // 勝利条件ルール

            public int numCoin;
            public int StartStation;            // スタート駅。

            public int[] Destination;           // 目的地
            public int[] DestinationPoint;      // 目的地の点数
            public bool[] DestinationFlag;      // 停車チェックフラグ

            public int[] DestinationCount;      // こだま止まり、こだま通過

            public bool LastDestinationFlag;    // 最終目的地に強引に行く継続のチェック ここのフラグ操作ではリザルトに送るのが難しい為リザルトから操作
            
            /// <summary>
            /// チャレンジレベル
            /// </summary>
            public int ChallengeLevel = 0;

            /// <summary>
            /// チャレンジミッションID
            /// </summary>
            public int ChallengeNum = 0;

            /// <summary>
            /// チャレンジミッションクリア目的地数
            /// </summary>
            public int ClearPoint = 0;

            public int[] now目的地s
            {
                get
                {
                    // With LastDestinationFlag false the final destination is left out.
                    // Destination [10, 20, 30] gives [10, 20], and with the flag true it gives all
                    // three.
                    int targetIndex = this.LastDestinationFlag == true ? this.Destination.Length : this.Destination.Length - 1 ;
	                // A single destination would leave nothing to return, so it is returned as it
	                // is. Destination [10] with the flag false gives [10].
	                if( targetIndex <= 0 )
	                {
		                targetIndex = this.Destination.Length;
	                }
	                int[] list = new int[ targetIndex ];
	                // A copy is returned on each read, so callers cannot change Destination
	                // through it.
	                Array.Copy( this.Destination, list, targetIndex );
                    return list;
                }
            }

            public bool visible目的地(int idx)
            {
                int targetIndex = this.LastDestinationFlag == true ? this.Destination.Length : this.Destination.Length - 1;
	            if( targetIndex <= 0 )
	            {
		            targetIndex = this.Destination.Length;
	            }
                // Uses the same cut-off as now目的地s, so an index is visible exactly when now目的地s
                // would include it.
                return idx < targetIndex;
            }
            public bool is最終目的駅(int idx)
            {
                if (Destination.Length <= 0) return false;
                // True only for the last index. With no destinations, every index gives false.
                return Destination.Length - 1 == idx;
            }
            public bool is最終目的駅byID(int id)
            {
                if (Destination.Length <= 0) return false;
                // Compares the station ID at the last position. If the same ID appears earlier in
                // the list, that position also gives true.
                return Destination[Destination.Length - 1] == id;
            }
        }

        /// <summary>
        /// チャレンジミッション
        /// </summary>
        public class cChallengeMission
        {
            public int Result;
            public int ChallengeMissionNum;     // データ数
            public int ExChallengeMissionNum;     // データ数
            public int StoryChallengeMissionNum;     // データ数
            public cServerConnectManager.cChallengeMissionSaveData[] challenge_mission_data;
            public cServerConnectManager.cChallengeMissionSaveData[] ex_challenge_mission_data;
            public cServerConnectManager.cChallengeMissionSaveData[] story_challenge_mission_data;
	        public cChallengeMission( cServerConnectManager.cReceiveGetChallengeMissionInfo other)
	        {
		        // A null response leaves every field at its default, with all three arrays null.
		        if( other == null )
		        {
			        return;
		        }
		        // 成否情報
		        this.Result = other.result;
                List<cServerConnectManager.cChallengeMissionSaveData> challenge_mission_data_new = new List<cServerConnectManager.cChallengeMissionSaveData>();
                List<cServerConnectManager.cChallengeMissionSaveData> ex_challenge_mission_data_new = new List<cServerConnectManager.cChallengeMissionSaveData>();
                List<cServerConnectManager.cChallengeMissionSaveData> story_challenge_mission_data_new = new List<cServerConnectManager.cChallengeMissionSaveData>();
                this.ChallengeMissionNum = 0;
                this.ExChallengeMissionNum = 0;
                this.StoryChallengeMissionNum = 0;
                int normal_num = 0;
                int ex_num = 0;
                int story_num = 0;

                // Copies the first challenge_mission_num entries of the normal list. The ex and
                // story lists stay empty, so their counts are 0 and their arrays have length 0.
                for ( int i = 0; i < other.challenge_mission_num; i++)
                {
                    var data = other.challenge_mission_data[i];
                    challenge_mission_data_new.Add(data);
                    normal_num++;
                }

                this.ChallengeMissionNum = normal_num;
                this.ExChallengeMissionNum = ex_num;
                this.StoryChallengeMissionNum = story_num;
                this.challenge_mission_data = challenge_mission_data_new.ToArray();
                this.ex_challenge_mission_data = ex_challenge_mission_data_new.ToArray();
                this.story_challenge_mission_data = story_challenge_mission_data_new.ToArray();
	        }
        }

        /// <summary>
        /// チャレンジミッション
        /// </summary>
        public class cChallengeInput
        {
            public int ChallengeInputLevel = 0;

            public int ChallengeInputNum = 0;
        }
    }

    /// <summary>
    /// レシートデータクラス
    /// </summary>
    public class cReceiptDataInfo
    {
        /// <summary>
        /// The receipts are written to a file separate from the settings save, in the same
        /// persistent directory.
        /// </summary>
        protected const string FILE_NAME = "ReceiptData";

        /// <summary>
        /// レシートの格納先のディクショナリー
        /// </summary>
        protected Dictionary<ulong, cReceipInfo> ReceiptInfo = new Dictionary<ulong, cReceipInfo>();
        /// <summary>
        /// レシートの格納先を定義
        /// </summary>
        public class cReceipInfo
        {
            /// <summary>
            /// 商品コード
            /// </summary>
            public string ProductCode { get; set; }

            /// <summary>
            /// レシート
            /// </summary>
            public string Receip { get; set; }

            /// <summary>
            /// シグネチャ
            /// </summary>
            public string Signature { get; set; }

            /// <summary>
            /// オーダー番号
            /// </summary>
            public ulong OrderID { get; set; }

            /// <summary>
            /// 消化の有無
            /// </summary>
            public bool IsConsumePurchase { get; set ;}
        }
        /// <summary>
        /// レシートデータを追加する
        /// </summary>
        /// <param name="order_id">オーダーID。</param>
        /// <param name="product_code">商品コード。</param>
        /// <param name="receip">レシート。</param>
        /// <param name="signature">シグネチャ。</param>
        public void Add(ulong order_id, string product_code, string receip, string signature)
        {
            cReceipInfo info = new cReceipInfo();
            info.OrderID = order_id;
            info.ProductCode = product_code;
            info.Receip = receip;
            info.Signature = signature;
            // A new receipt always starts unconsumed, so the next pass of Action_StoneDecide sends
            // a consume request for it first.
            info.IsConsumePurchase = false;

            Debug.Log("[Info] レシート情報の保存 OrderID:" + info.OrderID + " ProductCode:" + info.ProductCode);
            Add(info);
        }

        /// <summary>
        /// 情報を追加する。
        /// </summary>
        /// <param name="info"> 情報。</param>
        public void Add(cReceipInfo info)
        {
            if (info == null)
            {
                return;
            }

            // 詳細不明のバグ対応
            if (ReceiptInfo.ContainsKey(info.OrderID))
            {
                Debug.LogWarning(info.OrderID + "→ Key が存在しています。");
            }

            // A duplicate order ID replaces the earlier receipt after the warning, so only the
            // newest data for an order is kept.
            ReceiptInfo[info.OrderID] = info;

            Debug.Log("[Info] レシートに情報を追加 OrderID:" + info.OrderID);
        }

        /// <summary>
        /// レシートを消化済みに更新
        /// </summary>
        /// <param name="order_id">オーダーID。</param>
        public void SetConsumePurchase(ulong order_id)
        {
            cReceipInfo info = GetReceiptInfo(order_id);

            // An unknown order ID is ignored. The caller must call Save afterwards for the change
            // to reach the file.
            if (info == null) return;

            info.IsConsumePurchase = true;

        }

        /// <summary>
        /// オーダーIDからレシート情報を取得する。
        /// </summary>
        /// <param name="order_id">オーダーID。</param>
        public cReceipInfo GetReceiptInfo(ulong order_id)
        {
            // Returns null for an unknown order ID instead of throwing.
            if (ReceiptInfo.ContainsKey(order_id) == false)
            {
                return null;
            }

            return ReceiptInfo[order_id];
        }

        /// <summary>
        /// レシートインフォの配列形式。
        /// </summary>
        public cReceipInfo[] GetReceiptInfos()
        {
            // Returns a new array in the dictionary's enumeration order, so changing the store
            // afterwards does not affect it.
            cReceipInfo[] values = new cReceipInfo[ReceiptInfo.Values.Count];
            ReceiptInfo.Values.CopyTo(values, 0);

            return values;
        }

        /// <summary>
        /// 情報を削除する。
        /// </summary>
        /// <param name="order_id"> オーダーID。</param>
        public void Remove(ulong order_id)
        {
            // Removing an absent order ID does nothing. As with the other changes, Save must
            // follow for the file to match.
            if (ReceiptInfo.ContainsKey(order_id) == false)
            {
                return;
            }

            ReceiptInfo.Remove(order_id);
        }

        /// <summary>
        /// 保存しているレシート数
        /// </summary>
        public int ReceiptCount()
        {
            if (ReceiptInfo == null) return 0;
            return ReceiptInfo.Count;
        }

        /// <summary>
        /// ファイルに保存。
        /// </summary>
        public void Save()
        {
            // ディレクトリ用のパスを取得。
            string writePath = cIOManager.GetDirectory(cIOManager.eDirectory.Persitent);

            // ディレクトリが存在しない場合は、作成。
            if (System.IO.Directory.Exists(writePath) != true)
            {
                // Unlike the manager's Action_Save, this runs entirely on the calling thread and
                // writes synchronously.
                System.IO.Directory.CreateDirectory(writePath);
            }

            writePath += FILE_NAME + cnxDefine.BIN_EXTENSION;

            // セーブデータを更新。
            cReceipInfo[] data = GetReceiptInfos();

            Debug.Log("[INFO] cReceipInfo");

            // The file holds the array snapshot, not the dictionary, and Action_Load rebuilds the
            // keys from each entry's OrderID.
            cIOManager.Write(writePath, data);
        }

        /// <summary>
        /// ファイルから読み込む。
        /// </summary>
        public void Load( UnityEngine.Events.UnityAction finish_event )
        {
            // Starts the load at once through the thread manager, outside the manager's job queue,
            // and passes no completion callback.
            cSystem.ThreadMgr.Play(Action_Load(finish_event), null);
        }

        /// <summary>
        /// ファイルをロードするスレッド。
        /// </summary>
        /// <param name="finish_event"> 読み込み終了後に呼ばれるイベント。</param>
        public IEnumerator Action_Load( UnityEngine.Events.UnityAction finish_event )
        {
            cReceipInfo[] values = null;

            // ディレクトリ用のパスを取得。
            yield return Ninja.JumpToUnity;
            // Only the directory lookup is moved to the Unity thread.
            string readPath = cIOManager.GetDirectory(cIOManager.eDirectory.Persitent);
            yield return Ninja.JumpBack;

            // ディレクトリが存在しているか確認。
            // 存在しなければ、何もしない。
            if (System.IO.Directory.Exists(readPath) == true)
            {
                readPath += FILE_NAME + cnxDefine.BIN_EXTENSION;

                // ファイルが存在しているか確認。
                if (System.IO.File.Exists(readPath) == true)
                {
                    // レシートを読み込み。
                    values = cIOManager.Read<cReceipInfo[]>(readPath);
                }
            }

            // データを一時的に保持。
            if (values == null || values.Length <= 0)
            {
                // A missing directory, a missing file or an empty array leaves the in-memory
                // receipts as they are. The callback is invoked without first jumping to the Unity
                // thread.
                finish_event?.Invoke();
                yield break;
            }

            foreach (var value in values)
            {
                // Loaded entries are merged into the existing store. An entry with the same order
                // ID overwrites the one in memory, and others are kept.
                ReceiptInfo[value.OrderID] = value;
            }

            finish_event?.Invoke();
        }
    }

    /// <summary>
    /// ユーザ情報を保存するデータ型。
    /// </summary>
    public sealed class cUserDataInfo
    {
        /// <summary>
        /// プロパティ
        /// </summary>
        public cLoginInfo Login { get; private set; }
        /// <summary>
        /// The only settable sub-object, so Notify can update its balances in place after a
        /// purchase.
        /// </summary>
        public cUserInfo Basic { get; set; }
        public cDeckInfo Deck { get; private set; }
        public cPresentInfo Present { get; private set; }
        public cNewsInfo News { get; private set; }
        public cUserCard UserCard { get; private set; }
        public cUserItem UserItem { get; private set; }

        public cUserFriend UserFriend { get; private set; }
        public cUserStopStation UserStopStation { get; private set; }
        public cUserCheckInStation UserCheckInStation { get; private set; }
        public cGreenWindowInfo GreenWindowInfo{ get; private set; }
        public cPaymentInfo PaymentInfo { get; private set; }
        public cDailyMission DailyMission { get; private set; }

        /// <summary>
        /// cReceiveGetMuseumの情報を保持
        /// </summary>
        public cServerConnectManager.cReceiveGetMuseum MusiumData { get; set; }

        /// <summary>
        /// ゲーム終了時の自分の確定順位
        /// </summary>
        public int GameResultRanking { get; set; } = 0;

        /// <summary>
        /// Every Init method here follows the same rule: null input leaves the current sub-object
        /// untouched, and anything else replaces it with a newly built wrapper.
        /// </summary>
        public void InitUserData(cServerConnectManager.cUserInfo data)
        {
            if (data == null)
            {
                return;
            }

            // The cUserInfo constructor reads Login.UserId, so InitLoginData must run before this.
            this.Basic = new cUserInfo(data);
        }

        public void InitLoginData(cServerConnectManager.cReceiveUserLogin data)
        {
            if (data == null)
            {
                return;
            }

            this.Login = new cLoginInfo(data);
        }

        public void InitDeckData(cServerConnectManager.cReceiveGetDeckInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.Deck = new cDeckInfo(data);
        }

        public void InitPresentData(cServerConnectManager.cReceiveGetPresentInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.Present = new cPresentInfo(data);
        }

        /// <summary>
        /// Builds Present from a bare array, so PresentDataNum comes from its length and Result
        /// stays 0.
        /// </summary>
        public void InitPresentData(cServerConnectManager.cPresentSaveData[] data)
        {
            if (data == null)
            {
                return;
            }

            this.Present = new cPresentInfo(data);
        }

        public void InitNewsData(cServerConnectManager.cReceiveGetNewsInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.News = new cNewsInfo(data);
        }

        public void InitUserCard(cServerConnectManager.cReceiveGetCard data)
        {
            if (data == null)
            {
                return;
            }

            this.UserCard = new cUserCard(data);
        }

        public void InitUserItem(cServerConnectManager.cReceiveGetItem data)
        {
            if (data == null)
            {
                return;
            }

            this.UserItem = new cUserItem(data);
        }

        public void InitUserItem(cServerConnectManager.cReceiveGetItem.cGetItemData[] data, int item_num)
        {
            if (data == null)
            {
                return;
            }

            // Num is taken from item_num as given, not from the array's length.
            this.UserItem = new cUserItem(data, item_num);
        }

        public void InitUserFriend(cServerConnectManager.cReceiveGetFriendInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.UserFriend = new cUserFriend(data);
        }

        public void InitUserStopStation(cServerConnectManager.cReceiveGetUserStopStation data)
        {
            if (data == null)
            {
                return;
            }

            this.UserStopStation = new cUserStopStation(data);
        }

        public void InitUserCheckInStation(cServerConnectManager.cReceiveCheckInStationInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.UserCheckInStation = new cUserCheckInStation(data);
        }

        public void InitGachaData(cServerConnectManager.cReceiveReGetGreenWindowInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.GreenWindowInfo = new cGreenWindowInfo(data);
        }

        public void InitDailyMissionData(cServerConnectManager.cReceiveDailyMissionInfo data)
        {
            if (data == null)
            {
                return;
            }

            this.DailyMission = new cDailyMission(data);
        }

        /// <summary>
        /// ショップ情報を初期化。各商品のアイテム情報を配列にまとめる。
        /// </summary>
        public void InitPaymentInfo(cServerConnectManager.cReceiveGetPaymentInfo data)
        {
            if (data == null)
            {
                return;
            }

            // Regroups the ten numbered item fields of each shop entry into a ten-slot item_data
            // array. This changes the response object in place before cPaymentInfo keeps a
            // reference to it.
            for (int i = 0; i < data.shop_data.Length; i++)
            {
                // All ten slots are always created, so an entry with fewer items has slots holding
                // whatever the unused numbered fields contain.
                cServerConnectManager.citem_data[] items = new cServerConnectManager.citem_data[10];
                for (int j = 0; j < items.Length; j++)
                {
                    items[j] = new cServerConnectManager.citem_data();
                }
                data.shop_data[i].item_data = items;

                var shop = data.shop_data[i];

                items[0].item_id = shop.item_id_1;
                items[0].item_type = shop.item_type_1;
                items[0].item_num = shop.item_quantity_1;

                items[1].item_id = shop.item_id_2;
                items[1].item_type = shop.item_type_2;
                items[1].item_num = shop.item_quantity_2;

                items[2].item_id = shop.item_id_3;
                items[2].item_type = shop.item_type_3;
                items[2].item_num = shop.item_quantity_3;

                items[3].item_id = shop.item_id_4;
                items[3].item_type = shop.item_type_4;
                items[3].item_num = shop.item_quantity_4;

                items[4].item_id = shop.item_id_5;
                items[4].item_type = shop.item_type_5;
                items[4].item_num = shop.item_quantity_5;

                items[5].item_id = shop.item_id_6;
                items[5].item_type = shop.item_type_6;
                items[5].item_num = shop.item_quantity_6;

                items[6].item_id = shop.item_id_7;
                items[6].item_type = shop.item_type_7;
                items[6].item_num = shop.item_quantity_7;

                items[7].item_id = shop.item_id_8;
                items[7].item_type = shop.item_type_8;
                items[7].item_num = shop.item_quantity_8;

                items[8].item_id = shop.item_id_9;
                items[8].item_type = shop.item_type_9;
                items[8].item_num = shop.item_quantity_9;

                items[9].item_id = shop.item_id_10;
                items[9].item_type = shop.item_type_10;
                items[9].item_num = shop.item_quantity_10;
            }

            this.PaymentInfo = new cPaymentInfo(data);
        }

        public void AddUserCard(params cServerConnectManager.cGachaCardData[] data)
        {
            if (data == null)
            {
                return;
            }

            // Cards are added only once UserCard has been built by InitUserCard. Before that the
            // call is ignored.
            if (this.UserCard != null)
            {
                this.UserCard.Add(data);
            }
        }

        public void AddUserCard(cServerConnectManager.cTrainCardDataEvo data)
        {
            if (data == null)
            {
                return;
            }

            if (this.UserCard != null)
            {
                this.UserCard.Add(data);
            }
        }

        /// <summary>
        /// 所持アイテム情報を取得
        /// </summary>
        public cServerConnectManager.cReceiveGetItem.cGetItemData GetUserItemInfo(int item_id)
        {
            if (this.UserItem == null)
            {
                return null;
            }

            // A linear scan that returns the first item with the ID, or null when none matches.
            // UserItem.Data must be non-null once UserItem exists.
            foreach (cServerConnectManager.cReceiveGetItem.cGetItemData item in this.UserItem.Data)
            {
                if (item.item_id == item_id)
                {
                    return item;
                }
            }

            return null;
        }

        public sealed class cLoginInfo
        {
            public int MessageIdx = 0;
            public string Message;

            public cLoginInfo(cServerConnectManager.cReceiveUserLogin other)
            {
                if (other == null)
                {
                    return;
                }

                // Copies the login response. A null response leaves every value at its default,
                // with MessageIdx 0.
                this.Result         = other.result;
                this.UserId         = other.user_id;
                this.UserState      = other.user_state;
                this.ReadFlag       = other.read_flag;
                this.ProgressNum    = other.progress_num;
                this.MessageIdx     = other.notice_id;
                this.Message        = other.notice;
            }

            public int Result { get; private set; }
            public int UserId { get; private set; }
            public int UserState { get; private set; }
            public int ReadFlag { get; private set; }
            public int ProgressNum { get; set; }
        }

        public sealed class cUserInfo
        {
            public int FriendPoint = 0;             // 親愛度

            public int ResourceForceRepair = 0;     // 0:全駅で駅修理が出現しない 1:全駅で駅修理出現

            public uint PlayQuestId { get; set; }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int UserId { get; set; }
            public string Name { get; set; }
            public int Rank { get; set; }
            public int AvatarHead { get; set; }
            public int AvatarFace { get; set; }
            public int Mileage { get; set; }
            public int NextMileage { get; set; }
            public int PrevMileage { get; set; }
            public int Stamina { get; set; }
            public int StaminaMax { get; set; }
            public string StaminaEndTime { get; set; }
            public int DeckId { get; set; }
            public int FriendNum { get; set; }
            public int FriendMaxNum { get; set; }
            public int Coin { get; set; }
            public int Icoca { get; set; }
            public int PaymentIcoca { get; set; }
            public int FreeIcoca { get; set; }
            public int RoutFlag { get; set; }			// チュートリアルのフラグ
            public string TermId { get; set; }          // 期講事業の公式戦トーナメントID
            public int OsType { get; set; }             // 0 = and/1 = ios
            public string TakeoverCode { get; set; }    // 引継ぎコード

            public int StorageMax { get; set; }
            public int TitleHonorId { get; set; }
            public int AgreementFlag { get; set; }
            public int rank_type { get; set; }			// ランキングの種別
            public int AreaType { get; set; }			// フィルター 0:東京 1:大阪（デフォ東京のはず）

            /// <summary>
            /// Placeholder values for a user built without server data.
            /// </summary>
            public cUserInfo()
            {
               this.Name = "いい旅君";
               this.Coin = 10000;
               this.Rank = 1;
               this.rank_type = 6;
            }

            public cUserInfo(cServerConnectManager.cUserInfo other)
            {
                if (other == null)
                {
                    return;
                }

                // UserId comes from the stored login data, not from the response, so Login must
                // already be set or this line throws.
                this.UserId             = cSystem.PrefMgr.UserData.Login.UserId;
                this.Name               = other.nickname;
                this.Rank               = other.user_rank;
                this.AvatarHead         = other.avatar_head;
                this.AvatarFace         = other.avatar_face;
                this.Mileage            = other.mileage;
                this.NextMileage        = other.next_mileage;
                this.PrevMileage        = other.prev_mileage;
                this.Stamina            = other.stamina;
                this.StaminaMax         = other.stamina_max;
                this.StaminaEndTime     = other.stamina_end_time;
                this.DeckId             = other.deck_id;
                this.FriendNum          = other.friend_num;
                this.FriendMaxNum       = other.friend_max_num;
                this.Coin               = other.coin;
                this.Icoca              = other.icoca;
                this.PaymentIcoca       = other.payment_icoca;
                this.FreeIcoca          = other.free_icoca;
                this.RoutFlag           = other.rout_flag;
                this.TermId             = other.term_id;
                this.StorageMax         = other.storage_max;
                this.TitleHonorId       = other.master_title_id;
                this.AgreementFlag      = other.agreement_flag;
                this.FriendPoint        = other.friend_point;
                this.ResourceForceRepair = other.resource_force_repair;
                this.rank_type          = other.rank_type;
                this.AreaType           = other.area_type;
                // OsType reflects the platform running the app, not a value sent by the server.
                this.OsType             = (int)ToVal.OS(APPLICATION.platform);
                 this.TakeoverCode      = other.takeover_code;
            }
        }

        public sealed class cDeckInfo
        {
            public cDeckInfo(cServerConnectManager.cReceiveGetDeckInfo other)
            {
                if (other == null)
                {
                    return;
                }

                // Keeps a reference to the response's deck array rather than a copy.
                this.Result						= other.result;
                this.DeckDataNum				= other.deck_data_num;
                this.DeckSaveData				= other.deck_data;
            }

            /// <summary>
            /// API的な情報
            /// </summary>
            public int Result { get; private set; }
            public int DeckDataNum { get; private set; }
            public cServerConnectManager.cDeckSaveData[] DeckSaveData { get; private set; }
        }

        public class cDeckSaveData
        {
            /// <summary>
            /// デッキID
            /// </summary>
            public int deck_id { get; set; }

            /// <summary>
            /// トレインカードID3つ分
            /// </summary>
            public int[] train_card_ids { get; set; }
        }

        public sealed class cPresentInfo
        {
            public cPresentInfo(cServerConnectManager.cReceiveGetPresentInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result				= other.result;
                this.PresentDataNum		= other.present_num;
                this.PresentData		= other.present_data;
            }

            public cPresentInfo(cServerConnectManager.cPresentSaveData[] other)
            {
                if (other == null)
                {
                    return;
                }

                // Result stays 0 in this constructor, and the count comes from the array length.
                this.PresentData = other;
                this.PresentDataNum = other.Length;
            }


            /// <summary>
            /// API的な情報
            /// </summary>
            public int Result { get; private set; }
            public int PresentDataNum { get; private set; }
            public cServerConnectManager.cPresentSaveData[] PresentData { get; private set; }
        }

        public sealed class cNewsInfo
        {
            public cNewsInfo(cServerConnectManager.cReceiveGetNewsInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result				= other.result;
                this.NewsDataNum		= other.news_num;
                this.NewsData			= other.news_data;
            }

            /// <summary>
            /// API的な情報
            /// </summary>
            public int Result { get; private set; }
            public int NewsDataNum { get; private set; }
            public cServerConnectManager.cNewsSaveData[] NewsData { get; private set; }
        }

        public sealed class cUserCard
        {
            public cUserCard(cServerConnectManager.cReceiveGetCard other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.train_card_num;
                this.Data = other.train_card_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cReceiveGetCard.cTrainCardGetData[] Data { get; private set; }

            public void Add(params cServerConnectManager.cGachaCardData[] other)
            {
                if (other == null)
                {
                    return;
                }

                // Data must be non-null here, because the List constructor throws on a null
                // collection. The list and the array built from it replace Data, and Num is
                // recomputed.
                List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> work = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>(this.Data);
                foreach (cServerConnectManager.cGachaCardData gacha in other)
                {
                    // Each gacha card becomes a card entry stamped with the current time.
                    // favorite_flag is copied from the gacha data.
                    work.Add(new cServerConnectManager.cReceiveGetCard.cTrainCardGetData
                        {
                            deck_flag = gacha.deck_id,
                            favorite_flag = gacha.favorite_flag,
                            rank = gacha.str_step,
                            train_card_id = gacha.card_id,
                            user_train_card_id = gacha.sleeve_id,
                            get_date = cUnixTimeUtility.GetStringNow()
                        });
                }
                this.Data = work.ToArray();
                this.Num = this.Data.Length;
            }

            /// <summary>
            /// Unlike the array overload, a null card is not checked here, and favorite_flag stays
            /// at its default.
            /// </summary>
            public void Add(cServerConnectManager.cTrainCardDataEvo other)
            {
                List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> work = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>(this.Data);
                work.Add(new cServerConnectManager.cReceiveGetCard.cTrainCardGetData
                    {
                        deck_flag = other.deck_flag,
                        rank = other.rank,
                        train_card_id = other.train_card_id,
                        user_train_card_id = other.user_train_card_id,
                        get_date = cUnixTimeUtility.GetStringNow()
                    });
                this.Data = work.ToArray();
                this.Num = this.Data.Length;
            }

            public void Remove(int user_card_id)
            {
                List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData> work = new List<cServerConnectManager.cReceiveGetCard.cTrainCardGetData>(this.Data);
                // Removes every entry with the given user card ID, and none when there is no
                // match. Num is then recounted.
                work.RemoveAll(num => num.user_train_card_id == user_card_id);
                this.Data = work.ToArray();
                this.Num = this.Data.Length;
            }
        }

        public sealed class cUserItem
        {
            public cUserItem(cServerConnectManager.cReceiveGetItem other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.item_num;
                this.Data = other.item_data;
            }

            public cUserItem(cServerConnectManager.cReceiveGetItem.cGetItemData[] other, int item_num)
            {
                if (other == null) return;

                Data = other;
                // Result stays 0 in this constructor.
                Num  = item_num;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cReceiveGetItem.cGetItemData[] Data { get; private set; }
        }

        public sealed class cUserFriend
        {
            public cUserFriend(cServerConnectManager.cReceiveGetFriendInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.friend_num;
                this.Data = other.friend_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cFriendData[] Data { get; private set; }
        }

        public sealed class cUserStopStation
        {
            public cUserStopStation(cServerConnectManager.cReceiveGetUserStopStation other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.station_num;
                this.Data = other.station_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cReceiveGetUserStopStation.cGetUserStopStation[] Data { get; private set; }
        }

        public sealed class cUserCheckInStation
        {
            public cUserCheckInStation(cServerConnectManager.cReceiveCheckInStationInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.station_num;
                this.Data = other.station_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cReceiveCheckInStationInfo.cGetUserCheckInStation[] Data { get; private set; }
        }

        public sealed class cGreenWindowInfo
        {

            public cGreenWindowInfo(cServerConnectManager.cReceiveReGetGreenWindowInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.green_window_num;
                this.Data = other.green_window_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cReGachaData[] Data { get; private set; }
        }

        public sealed class cDailyMission
        {
            public cDailyMission(cServerConnectManager.cReceiveDailyMissionInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.daily_mission_num;
                this.Data = other.daily_mission_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.cDailyMissionSaveData[] Data { get; private set; }
        }

        public sealed class cPaymentInfo
        {
            public cPaymentInfo(cServerConnectManager.cReceiveGetPaymentInfo other)
            {
                if (other == null)
                {
                    return;
                }

                this.Result = other.result;
                this.Num = other.shop_data_num;
                this.Data = other.shop_data;
            }

            /// <summary>
            /// プロパティ
            /// </summary>
            public int Result { get; private set; }
            public int Num { get; private set; }
            public cServerConnectManager.PaymentInfo[] Data { get; private set; }
        }
    }

    /// <summary>
    /// セーブデータ情報。
    /// </summary>
    public sealed class cSaveDataInfo
    {
        /// <summary>
        /// プロパティ
        /// </summary>
        public int Version { get; set; }
        /// <summary>
        /// Holds the Init bit from eFlag once Initialize has run. Action_Load checks it before
        /// verifying Hash.
        /// </summary>
        public uint ManageFlag { get; set; }
        /// <summary>
        /// Set to a new random value on every save, so each save hashes differently.
        /// </summary>
        public int ManageValue { get; set; }
        /// <summary>
        /// A digest of this object computed while Hash itself is empty. Action_Save writes it and
        /// Action_Load recomputes it the same way to compare.
        /// </summary>
        public string Hash { get; set; }

        public SystemLanguage Language { get; set; }

        public float VolumeBGM { get; set; }
        public float VolumeSE { get; set; }
        public float VolumeVoice { get; set; }
        public float VolumeJingle { get; set; }
        public bool MuteBGM { get; set; }
        public bool MuteSE { get; set; }
        public bool MuteVoice { get; set; }
        public bool MuteJingle { get; set; }
        public bool MuteMaster { get; set; }

        /// <summary>
        /// ゲームには、外部サービスのユーザ番号は出てこない、連番で表示する
        /// </summary>
        public ulong UserNumber { get; set; }

        /// <summary>
        /// SF の UserID 保存用
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 最新版アプリバージョン情報
        /// </summary>
        public cServerConnectManager.cReceiveVersions AppVersion { get; set; }

        /// <summary>
        /// 初回起動処理の時にtrue
        /// </summary>
        public bool IsFinishedInit { get; set; } = false;

        /// <summary>
        /// 再開用
        /// </summary>
        public uint PlayingQuestID { get; set; }

        /// <summary>
        /// 再開して、クリアしてるフラグ 
        /// </summary>
        public bool QuestClear { get; set; }

        /// <summary>
        /// チュートリアルフラグ
        /// </summary>
        private cnxDefine.eTutorialType TutorialFlag { get; set; }

        /// <summary>
        /// マップの表示データフラグ。
        /// </summary>
        public cnxDefine.eMapType MapType { get; set; }

        /// <summary>
        /// チュートリアルフラグの状態を初期化。
        /// </summary>
        public void ResetTutorialFlag()
        {
            // Clears every tutorial bit.
            TutorialFlag = cnxDefine.eTutorialType.None;
        }

        /// <summary>
        /// チュートリアルフラグを上げる。
        /// </summary>
        /// <param name="flag">対象のフラグ。</param>
        public void AddTutorialFlag(cnxDefine.eTutorialType flag)
        {
            // OR-ing sets the given bits and leaves the others as they are.
            TutorialFlag |= flag;
        }

        /// <summary>
        /// チュートリアルフラグを下ろす。
        /// </summary>
        /// <param name="flag">対象のフラグ。</param>
        public void RemoveTutorialFlag(cnxDefine.eTutorialType flag)
        {
            // Clears only the given bits.
            TutorialFlag &= ~flag;
        }

        /// <summary>
        /// チュートリアルが終わっているか。
        /// </summary>
        /// <param name="flag">対象のフラグ。</param>
        public bool IsTutorialFinished(cnxDefine.eTutorialType flag)
        {
            // True only when every bit of flag is set. HasFlag with a zero value such as None
            // always returns true.
            return TutorialFlag.HasFlag(flag);
        }

        /// <summary>
        /// デフォルトで初期化するものが終わっているか。
        /// </summary>
        public bool IsDefaultTutorialFinished()
        {
            // True only when Register, Quest and Lot are all finished.
            return IsTutorialFinished(cnxDefine.eTutorialType.Register) &&
                   IsTutorialFinished(cnxDefine.eTutorialType.Quest) &&
                   IsTutorialFinished(cnxDefine.eTutorialType.Lot);
        }
    }
}
