/*
 * Actor tied to an asset bundle name. On Start it registers LoadObject with the inherited
 * scheduler, which calls it every frame until it returns true; LoadObject is virtual, so an
 * override decides when that happens. OnDestroy releases the named bundle only when a load has
 * finished and loading was not skipped. Notify stops at a failed asset-bundle connect check before
 * deferring to the base.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/**
 * @brief   【クラス】オートバインド用クラス
 */
[AddComponentMenu("Scripts/Behaviour/Base/AutoBind")]
public class cAutoBind : cActor
{
    [SerializeField]
    private bool m_IsLoadFinished;           // 部品:ロード終了フラグ
    [SerializeField]
    private bool m_AutoSync;                 // 部品:自動同期フラグ
    [SerializeField]
    protected UnityEvent m_OnLoadFinishedEditor; // 部品:ロード終了時に発生するイベント【非推奨】
    
    [SerializeField]
    protected String m_AssetBundleName = string.Empty;   // 部品:アセットバンドル名
    [SerializeField]
    protected String m_AssetName = string.Empty;         // 部品:アセット名
    protected Action m_OnLoadFinished;                   // 部品:ロード終了時に発生するイベント|動的に扱う場合これを使う
    /// <summary>
    /// Holds the scheduler ID returned by PlayCoroutine; COROUTINE_ID_NONE means LoadObject has not
    /// been registered yet, which keeps Start from registering it twice.
    /// </summary>
    private int _CoID = COROUTINE_ID_NONE;
    protected bool m_RequestObject = false;
    private bool _IsNotLoad;

    private bool _IsWaitLoad;

    #region 【プロパティ】

    /// <summary>
    /// アセットバンドル名の取得設定を行う
    /// </summary>
    public string AssetBundleName
    {
        get {
            return m_AssetBundleName;
        }
        set {
            m_AssetBundleName = value;
        }
    }

    /// <summary>
    /// ロード終了フラグの取得設定を行う
    /// </summary>
    public bool IsLoadFinished
    {
        get {
            return m_IsLoadFinished;
        }
        set {
            m_IsLoadFinished = value;
        }
    }

    /// <summary>
    /// ロード終了時に発生するイベント|動的に扱う場合これを使う
    /// </summary>
    public Action OnLoadFinished
    {
        set {
            m_OnLoadFinished = value;
        }
    }

    /// <summary>
    /// 自動同期フラグのセット
    /// </summary>
    public bool AutoSync
    {
        set {
            m_AutoSync = value;
        }
    }

    /// <summary>
    /// ロードしないかどうか
    /// </summary>
    public bool IsNotLoad
    {
        // Readable only inside this class; other code can only set it.
        private get {
            return _IsNotLoad;
        }
        set {
            _IsNotLoad = value;
        }
    }

    public bool IsWaitLoad
    {
        protected get {
            return _IsWaitLoad;
        }
        set {
            _IsWaitLoad = value;
        }
    }
    #endregion

    /// <summary>
    /// Destoryイベント
    /// </summary>
    protected override void OnDestroy ()
    {
        base.OnDestroy ();

        if (IsLoadFinished && !IsNotLoad) {
            // ロードしてないのに、アンロードしてしまうと別のオブジェクトが巻き添えでUnloadされる可能性がある
            cSystem.AssetBundleMgr.Release (m_AssetBundleName, false);
        }
    }

    /// <summary>
    /// Startイベント
    /// </summary>
    protected override void Start ()
    {
        // base.Start runs first so the Scheduler is running; its first pass is already over, so
        // LoadObject is first called on the next frame.
        base.Start ();

        if (_CoID == COROUTINE_ID_NONE) {
            _CoID = PlayCoroutine (LoadObject);
        }
    }

    /// <summary>
    /// AssetBundleから先に読み込む場合（Startに渡す）
    /// </summary>
    virtual protected bool LoadObject ()
    {
        // Returning true ends the scheduled routine. With IsNotLoad false, this version returns
        // false every frame, so the entry stays scheduled until IsNotLoad is set or an override
        // returns true.
        return IsNotLoad;
    }
    
    /// <summary>
    /// 通知受取時用コールバック
    /// </summary>
    public override bool Notify (cMonoBehaviourEx subject)
    {
        // A false result from the check ends handling here with false, and the base handler is not
        // called.
        if (!Library.Common.cUtility.CheckNotifyAssetBundleConnectError (subject)) {
            return false;
        }
        return base.Notify (subject);
    }
}
