/*
 * Loads each asset bundle once per name and hands its assets to requesting components. AddRequest
 * keeps one cBundle per name in m_Bundles and each running load or download in m_Connects under a
 * prefixed key; that key is also the ConnectInfo reserved with cSystem.ConnectMgr, and it is how
 * Notify finds the entry again. ConnectBegin starts the read from the cache file or the URL.
 * AssetBundleLoad or ConnectFinished leads to Finished and delivery, and ConnectError or
 * ConnectTimeOut leads to Failed. A request for a loaded bundle waits in m_Ready for the next
 * Update. Release and DisposeAll unload by name and by name prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Library.Common;
using Library.DesignPattern;

/// <summary>
/// アセットバンドルマネージャー.
/// Bundles come through cConnectionManager: from the cache folder when RequestDownload has put the
/// file there, else from BaseURL + ResourceVersion + "/" + platform + "/" + name. A requester gets
/// its assets in Notify as GetAssetBundle (Argument = the asset; a sub-asset request gives every
/// sub-asset as UnityEngine.Object[]), or ConnectError / ConnectTimeOut (Argument = bundle
/// name, reason). A delivered load counts one reference on the bundle; Release gives it back.
/// </summary>
[AddComponentMenu("Scripts/Manager/AssetBundleManager")]
public sealed class cAssetBundleManager : cSingleton<cAssetBundleManager>
{
    /// <summary>
    /// 読み込み後の待ち時間(秒). Handed to each connection as tmTantalize (debug menu).
    /// </summary>
    public static float s_secTantalize = 0f;

    /// <summary>
    /// 割り込み種別. NextConnect, Interrupt and Disable (forced, for UI) go ahead of the waiting
    /// requests; Auto and UnInterrupt queue at the end. A running load is never cut.
    /// </summary>
    public enum eInterruptMode
    {
        Auto,
        UnInterrupt,
        NextConnect,
        Interrupt,
        Disable,
    }

    /// <summary>
    /// 読み込み要求の設定.
    /// </summary>
    public sealed class tagRequestConfig
    {
        /// <summary>
        /// Hash and CRC go to CreateLoadFromCacheOrDownload only; a bundle read from its file in
        /// the cache folder is loaded without them.
        /// </summary>
        public Hash128 Hash;
        public uint CRC;
        public eInterruptMode Interrupt = eInterruptMode.Auto;
        /// <summary>秒. 0以下はタイムアウトなし.</summary>
        public float TimeoutTime = -1f;
        /// <summary>アセットのサブアセットを全て渡す (multi-sprite assets).</summary>
        public bool IsRetrieveAllSubAsset;

        /// <summary>
        /// Interrupt stays Auto and TimeoutTime stays -1, so a config from Create queues at the end
        /// with no timeout.
        /// </summary>
        public static tagRequestConfig Create(Hash128 hash, uint crc)
        {
            tagRequestConfig config = new tagRequestConfig();
            config.Hash = hash;
            config.CRC = crc;
            return config;
        }

        public bool IsInterrupt
        {
            // UnInterrupt counts as not interrupting, the same as Auto; only these three modes
            // make Connect reserve the request ahead of the others.
            get { return Interrupt == eInterruptMode.NextConnect || Interrupt == eInterruptMode.Interrupt || Interrupt == eInterruptMode.Disable; }
        }
    }

    /// <summary>
    /// One requester's wish on a bundle; AddRequest makes one only when there is an observer to
    /// tell.
    /// </summary>
    private sealed class cRequest
    {
        public cMonoBehaviourEx Observer;
        public string Asset;
        public Type Type;
        public bool SubAssets;
    }

    /// <summary>
    /// The first request for a name makes this entry and its Config; later requests for the same
    /// name keep the first Config. Loading is true from that request until Finished or Failed.
    /// RefCount counts deliveries that found an asset, and Waiting holds the requests made while
    /// loading.
    /// </summary>
    private sealed class cBundle
    {
        public string Name;
        public tagRequestConfig Config;
        public AssetBundle Bundle;
        public bool Loading;
        public int RefCount;
        public List<cRequest> Waiting = new List<cRequest>();
    }

    private sealed class cDownload
    {
        public string Name;
        public cMonoBehaviourEx Observer;
    }

    /// <summary>
    /// The prefixes keep a load and a download of the same name apart in m_Connects, and Connect
    /// reads the load prefix to allow the cache.
    /// </summary>
    private const string KEY_LOAD = "AssetBundle:";
    private const string KEY_DOWNLOAD = "Download:";

    private readonly Dictionary<string, cBundle> m_Bundles = new Dictionary<string, cBundle>();
    /// <summary>
    /// Each value is a cBundle or a cDownload. An entry leaves when its connection finishes or
    /// fails, so RequestCount does not count bundles already loaded.
    /// </summary>
    private readonly Dictionary<string, object> m_Connects = new Dictionary<string, object>();
    /// <summary>
    /// Requests for bundles already loaded, delivered by Update; Unload drops those that belong to
    /// the bundle it unloads.
    /// </summary>
    private readonly List<KeyValuePair<cBundle, cRequest>> m_Ready = new List<KeyValuePair<cBundle, cRequest>>();
    /// <summary>
    /// The last item that began, used by RetryLastConnect while that item still runs.
    /// </summary>
    private cConnectionItem m_LastItem;
    /// <summary>
    /// The cBundle or cDownload of the most recent failure; RetryLastConnect takes it and clears
    /// it, and a later failure replaces it.
    /// </summary>
    private object m_LastFailed;

    /// <summary>ダウンロード先のURL.</summary>
    public string BaseURL { get; set; }

    /// <summary>リソースのバージョン (サーバーから).</summary>
    public long ResourceVersion { get; set; }

    /// <summary>終わっていない読み込み・ダウンロードの数.</summary>
    public int RequestCount
    {
        get { return m_Connects.Count; }
    }

    //───────────────────────────────────────
    // 読み込み要求
    //───────────────────────────────────────
    public void RequestLoad<T>(cMonoBehaviourEx observer, string asset_bundle_name, string asset_name, tagRequestConfig config) where T : UnityEngine.Object
    {
        RequestLoad(observer, asset_bundle_name, asset_name, typeof(T), config);
    }

    /// <summary>sub_asset_name (a sprite in a multi-sprite asset) is picked by the requester from the sub-assets.</summary>
    public void RequestLoad<T>(cMonoBehaviourEx observer, string asset_bundle_name, string asset_name, string sub_asset_name, tagRequestConfig config) where T : UnityEngine.Object
    {
        // Any non-empty sub_asset_name only turns SubAssets on. The name is not stored, so every
        // sub-asset of the asset is delivered.
        AddRequest(observer, asset_bundle_name, asset_name, typeof(T), !string.IsNullOrEmpty(sub_asset_name), config);
    }

    public void RequestLoad<T>(cMonoBehaviourEx observer, cnxDefine.cAssetBundleInfo info, tagRequestConfig config) where T : UnityEngine.Object
    {
        // A cSubAssetBundleInfo passed here loads as a plain asset, since SubAsset is not read.
        RequestLoad(observer, info.AssetBundle, info.Asset, typeof(T), config);
    }

    public void RequestLoad<T>(cMonoBehaviourEx observer, string asset_bundle_name, string asset_name, Hash128 hash, uint crc,
                               bool sub_assets = false, bool no_time_out = false, float time_out = -1f, bool interrupt = false) where T : UnityEngine.Object
    {
        tagRequestConfig config = tagRequestConfig.Create(hash, crc);
        config.Interrupt = interrupt ? eInterruptMode.Interrupt : eInterruptMode.Auto;
        // no_time_out wins: no_time_out true with time_out 5 gives -1, which means no timeout.
        config.TimeoutTime = no_time_out ? -1f : time_out;
        config.IsRetrieveAllSubAsset = sub_assets;
        // sub_assets travels through config.IsRetrieveAllSubAsset rather than the flag argument;
        // AddRequest ORs the two, so it still takes effect.
        AddRequest(observer, asset_bundle_name, asset_name, typeof(T), false, config);
    }

    public void RequestLoad(cMonoBehaviourEx observer, string asset_bundle_name, string asset_name, Type type, tagRequestConfig config)
    {
        AddRequest(observer, asset_bundle_name, asset_name, type, false, config);
    }

    /// <summary>バンドルだけを読み込む (IsLoadFinished で待つ).</summary>
    public void RequestLoad(string asset_bundle_name, tagRequestConfig config)
    {
        // With no observer no cRequest is made, so nothing is delivered and the bundle's RefCount
        // stays 0.
        AddRequest(null, asset_bundle_name, null, null, false, config);
    }

    /// <summary>
    /// ファイルをキャッシュフォルダへダウンロード. The observer gets ConnectFinished (Argument[0] = name)
    /// or ConnectError / ConnectTimeOut.
    /// </summary>
    public void RequestDownload(cMonoBehaviourEx observer, string file_name)
    {
        cDownload download = new cDownload();
        download.Name = file_name;
        download.Observer = observer;
        string key = KEY_DOWNLOAD + file_name;
        // The indexer replaces a running download of the same name, so only the latest observer
        // hears of it.
        m_Connects[key] = download;
        // Downloads never interrupt and have no timeout.
        Connect(key, false, -1f);
    }

    private void AddRequest(cMonoBehaviourEx observer, string asset_bundle_name, string asset_name, Type type, bool sub_assets, tagRequestConfig config)
    {
        // An empty or null name is dropped without any notification to the observer.
        if (string.IsNullOrEmpty(asset_bundle_name)) { return; }
        if (config == null) { config = new tagRequestConfig(); }

        cRequest request = null;
        if (observer != null)
        {
            request = new cRequest();
            request.Observer = observer;
            request.Asset = asset_name;
            // A missing type, or one that is not a UnityEngine.Object, falls back to
            // UnityEngine.Object, which matches any asset.
            request.Type = (type != null && typeof(UnityEngine.Object).IsAssignableFrom(type)) ? type : typeof(UnityEngine.Object);
            request.SubAssets = sub_assets || config.IsRetrieveAllSubAsset;
        }

        cBundle bundle;
        if (m_Bundles.TryGetValue(asset_bundle_name, out bundle))
        {
            // A bundle-only request for a known name has nothing to add: it neither restarts a
            // load nor counts a reference.
            if (request == null) { return; }
            if (bundle.Loading)
            {
                bundle.Waiting.Add(request);
            }
            else
            {
                // 読み込み済み: delivered on the next Update, as a load would be.
                m_Ready.Add(new KeyValuePair<cBundle, cRequest>(bundle, request));
            }
            return;
        }

        bundle = new cBundle();
        bundle.Name = asset_bundle_name;
        bundle.Config = config;
        bundle.Loading = true;
        if (request != null) { bundle.Waiting.Add(request); }
        // The entries are stored before Connect, so that Notify can already find them by key.
        m_Bundles[asset_bundle_name] = bundle;

        string key = KEY_LOAD + asset_bundle_name;
        m_Connects[key] = bundle;
        Connect(key, config.IsInterrupt, config.TimeoutTime);
    }

    private void Connect(string key, bool is_interrupt, float time_out)
    {
        cConnectionManager.tagConnectConfig connect_config = cConnectionManager.tagConnectConfig.Create();
        connect_config.IsInterruptRequest = is_interrupt;
        connect_config.TimeoutTime = time_out;
        connect_config.ConnectInfo = key;
        // Bundles may come from the cache without the network.
        connect_config.CacheOrDownload = key.StartsWith(KEY_LOAD);
        cSystem.ConnectMgr.ReserveRequest(this, connect_config);
    }

    //───────────────────────────────────────
    // 状態
    //───────────────────────────────────────
    /// <summary>読み込みが終わったか (成功でも失敗でも). An unknown name counts as finished.</summary>
    public bool IsLoadFinished(string asset_bundle_name)
    {
        cBundle bundle;
        // A name whose load failed has been removed, so it too reads as finished; IsLoadFinished
        // alone does not tell success from failure.
        if (!m_Bundles.TryGetValue(asset_bundle_name, out bundle)) { return true; }
        return !bundle.Loading;
    }

    public int GetReferenceCount(string asset_bundle_name)
    {
        cBundle bundle;
        return m_Bundles.TryGetValue(asset_bundle_name, out bundle) ? bundle.RefCount : 0;
    }

    /// <summary>
    /// 参照を一つ返す. The bundle (or those under name + "/") is unloaded when no reference is left.
    /// </summary>
    public void Release(string asset_bundle_name, bool unload_all_loaded_objects)
    {
        // Matches the name and the names under it: Release("ui") counts down "ui" and "ui/home"
        // but not "uix".
        foreach (cBundle bundle in FindBundles(asset_bundle_name))
        {
            // A bundle still loading has no reference to give back and is skipped.
            if (bundle.Loading) { continue; }
            // Each matching bundle loses one reference. A bundle never delivered to anyone goes
            // from 0 to -1 and is unloaded too.
            if (--bundle.RefCount <= 0)
            {
                Unload(bundle, unload_all_loaded_objects);
            }
        }
    }

    /// <summary>名前 (またはその下) のバンドルを参照に関わらず破棄.</summary>
    public void DisposeAll(string asset_bundle_name)
    {
        foreach (cBundle bundle in FindBundles(asset_bundle_name))
        {
            if (bundle.Loading) { continue; }
            Unload(bundle, true);
        }
    }

    private List<cBundle> FindBundles(string name)
    {
        List<cBundle> found = new List<cBundle>();
        if (string.IsNullOrEmpty(name)) { return found; }
        foreach (cBundle bundle in m_Bundles.Values)
        {
            if (bundle.Name == name || bundle.Name.StartsWith(name + "/"))
            {
                found.Add(bundle);
            }
        }
        return found;
    }

    private void Unload(cBundle bundle, bool unload_all_loaded_objects)
    {
        if (bundle.Bundle != null)
        {
            // With unload_all_loaded_objects true, Unity also destroys the assets already loaded
            // from the bundle, so the requesters' objects go with it.
            bundle.Bundle.Unload(unload_all_loaded_objects);
        }
        m_Bundles.Remove(bundle.Name);
        // Pending deliveries of the bundle are dropped, so their observers get no notification.
        m_Ready.RemoveAll(pair => pair.Key == bundle);
    }

    /// <summary>
    /// 最後の通信をやり直す. While a connection runs (its timeout) its download is made again; after
    /// a failure the failed load or download is requested again ahead of the others.
    /// </summary>
    public void RetryLastConnect()
    {
        // A connection still in m_Connects has not finished, so its item is made to load again
        // under the same key.
        if (m_LastItem != null && m_LastItem.IsConnect && m_Connects.ContainsKey(m_LastItem.ConnectInfo))
        {
            Begin(m_LastItem, m_Connects[m_LastItem.ConnectInfo]);
            return;
        }
        object failed = m_LastFailed;
        m_LastFailed = null;
        cBundle bundle = failed as cBundle;
        // Retried only when no new request has taken the name since the failure.
        if (bundle != null && !m_Bundles.ContainsKey(bundle.Name))
        {
            // Waiting still holds the requests that were told of the failure, so a successful
            // retry delivers to them as well.
            bundle.Loading = true;
            m_Bundles[bundle.Name] = bundle;
            m_Connects[KEY_LOAD + bundle.Name] = bundle;
            // The retry goes ahead of the waiting requests as an interrupt, with the timeout of
            // the bundle's first config.
            Connect(KEY_LOAD + bundle.Name, true, bundle.Config.TimeoutTime);
        }
        cDownload download = failed as cDownload;
        if (download != null)
        {
            m_Connects[KEY_DOWNLOAD + download.Name] = download;
            Connect(KEY_DOWNLOAD + download.Name, true, -1f);
        }
        // Resumed whether or not anything had failed; only the first branch returns without it.
        cSystem.ConnectMgr.PauseNetwork = false;
    }

    //───────────────────────────────────────
    // 通信からの通知
    //───────────────────────────────────────
    public override bool Notify(cMonoBehaviourEx subject)
    {
        cConnectionItem item = subject as cConnectionItem;
        object target;
        // Subjects that are not this manager's connections, or whose key has already left
        // m_Connects, are passed on untouched.
        if (item == null || subject.SubjectData == null || item.ConnectInfo == null ||
            !m_Connects.TryGetValue(item.ConnectInfo, out target))
        {
            return base.Notify(subject);
        }

        // Every command of one notification is handled, in order.
        for (int i = 0; i < subject.SubjectData.Count(); ++i)
        {
            object[] args = subject.SubjectData[i].Argument;
            object arg0 = (args != null && args.Length > 0) ? args[0] : null;
            switch (subject.SubjectData[i].Command)
            {
            case cnxDefine.eSendType.ConnectBegin:
                m_LastItem = item;
                // s_secTantalize is read as each connection begins, so a change affects only later
                // connections.
                item.tmTantalize = s_secTantalize;
                Begin(item, target);
                break;

            case cnxDefine.eSendType.AssetBundleLoad:
                // A load whose Argument holds no AssetBundle fails in Finished with the reason "no
                // asset bundle".
                Finished(item.ConnectInfo, target, null, arg0 as AssetBundle);
                break;

            case cnxDefine.eSendType.ConnectFinished:
                Finished(item.ConnectInfo, target, arg0 as WWW, null);
                break;

            case cnxDefine.eSendType.ConnectError:
            case cnxDefine.eSendType.ConnectTimeOut:
                Failed(item.ConnectInfo, target, subject.SubjectData[i].Command, arg0);
                break;
            }
        }
        return base.Notify(subject);
    }

    private void Begin(cConnectionItem item, object target)
    {
        cBundle bundle = target as cBundle;
        if (bundle != null)
        {
            string local_path = GetCachePath(bundle.Name);
            if (File.Exists(local_path))
            {
                item.CreateLoadFromFile(local_path);
            }
            else
            {
                item.CreateLoadFromCacheOrDownload(GetURL(bundle.Name), bundle.Config.Hash, bundle.Config.CRC);
            }
            return;
        }
        cDownload download = target as cDownload;
        if (download != null)
        {
            item.CreateWWW(GetURL(download.Name));
        }
    }

    private void Finished(string key, object target, WWW www, AssetBundle loaded)
    {
        cBundle bundle = target as cBundle;
        if (bundle != null)
        {
            // ConnectFinished carries a WWW; its assetBundle is taken when no AssetBundle came
            // directly.
            if (loaded == null && www != null) { loaded = www.assetBundle; }
            if (loaded == null)
            {
                Failed(key, target, cnxDefine.eSendType.ConnectError, "no asset bundle");
                return;
            }
            m_Connects.Remove(key);
            bundle.Bundle = loaded;
            bundle.Loading = false;
            // Copied and cleared first, so that whatever observers do while being notified cannot
            // change the list being walked; new requests now go to m_Ready, since Loading is
            // false.
            List<cRequest> waiting = new List<cRequest>(bundle.Waiting);
            bundle.Waiting.Clear();
            foreach (cRequest request in waiting)
            {
                Deliver(bundle, request);
            }
            return;
        }

        cDownload download = target as cDownload;
        if (download != null)
        {
            if (www == null)
            {
                Failed(key, target, cnxDefine.eSendType.ConnectError, "no data");
                return;
            }
            string local_path = GetCachePath(download.Name);
            // Names with folders, such as "ui/home", need their subfolders made first; an existing
            // file is overwritten.
            Directory.CreateDirectory(Path.GetDirectoryName(local_path));
            File.WriteAllBytes(local_path, www.bytes);
            m_Connects.Remove(key);
            Send(download.Observer, cnxDefine.eSendType.ConnectFinished, download.Name);
        }
    }

    private void Failed(string key, object target, cnxDefine.eSendType command, object reason)
    {
        m_Connects.Remove(key);
        // Kept for RetryLastConnect, for loads and downloads alike.
        m_LastFailed = target;

        cBundle bundle = target as cBundle;
        if (bundle != null)
        {
            bundle.Loading = false;
            // Removed so that a new request for the name starts a fresh load.
            m_Bundles.Remove(bundle.Name);
            foreach (cRequest request in bundle.Waiting.ToArray())
            {
                Send(request.Observer, command, bundle.Name, reason);
            }
            return;
        }
        cDownload download = target as cDownload;
        if (download != null)
        {
            Send(download.Observer, command, download.Name, reason);
        }
    }

    /// <summary>アセットを取り出して要求元へ. An asset that is not in the bundle gives an empty Argument.</summary>
    private void Deliver(cBundle bundle, cRequest request)
    {
        // An observer that is null, or a bundle with nothing loaded, gets no notification.
        if (request.Observer == null || bundle.Bundle == null) { return; }
        object[] assets;
        if (request.SubAssets)
        {
            // UnityEngine.Object[] is kept as it is: the requesters tell a multi-sprite result by it.
            assets = bundle.Bundle.LoadAssetWithSubAssets(request.Asset, request.Type);
        }
        else
        {
            UnityEngine.Object asset = bundle.Bundle.LoadAsset(request.Asset, request.Type);
            assets = (asset != null) ? new object[] { asset } : new object[0];
        }
        // Only a delivery that found an asset adds a reference. A Release after an empty delivery
        // takes a reference that another requester holds.
        if (assets != null && assets.Length > 0)
        {
            bundle.RefCount++;
        }
        Send(request.Observer, cnxDefine.eSendType.GetAssetBundle, assets ?? new object[0]);
    }

    private void Send(cMonoBehaviourEx observer, cnxDefine.eSendType command, params object[] args)
    {
        if (observer == null) { return; }
        // m_pSubjectData is cleared before and after, so the observer sees only this one command.
        m_pSubjectData.Clear();
        m_pSubjectData.Add(command, args);
        observer.Notify(this);
        m_pSubjectData.Clear();
    }

    private void Update()
    {
        if (m_Ready.Count == 0) { return; }
        // Copied first, because a delivery may add to m_Ready through a new request; those
        // requests wait for the following Update.
        KeyValuePair<cBundle, cRequest>[] ready = m_Ready.ToArray();
        m_Ready.Clear();
        foreach (KeyValuePair<cBundle, cRequest> pair in ready)
        {
            Deliver(pair.Key, pair.Value);
        }
    }

    private string GetURL(string name)
    {
        // Nothing is put between BaseURL and the version, so BaseURL must end with its separator:
        // BaseURL B, version 12 and name "ui/home" give B + "12/" + APPLICATION.platform +
        // "/ui/home".
        return BaseURL + ResourceVersion + "/" + APPLICATION.platform + "/" + name;
    }

    private static string GetCachePath(string name)
    {
        // The name is appended as it is, so the cache directory must end with a separator, and a
        // name with folders lands in subfolders.
        return cIOManager.GetDirectory(cIOManager.eDirectory.Cache) + name;
    }
}
