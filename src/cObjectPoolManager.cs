/*
 * Keeps a two-level registry of pooled load records, keyed first by asset bundle name and then by
 * asset name. Entries that come from Resources or from data handed in directly go under the
 * NONE_ASSET_BUNDLE key. The SetObjectPool overloads add a cObjectPoolData component to this
 * manager's GameObject, initialize it and attach its event callbacks. They then either request a
 * load or pass in data that is already loaded, and the getters look up the record and delegate to
 * it for typed data, sprites, GameObjects or audio sources. Release tears a record down in a fixed
 * order: DestoryAwake callbacks, created object, bundle release, Destory callbacks, then the
 * component itself.
 */
using Library.Common;
using Library.DesignPattern;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// オブジェクトプールを管理するクラス
/// </summary>
[AddComponentMenu("Scripts/Manager/ObjectPoolManager")]
public class cObjectPoolManager : cSingleton<cObjectPoolManager>
{
    /// <summary>
    /// Sentinel bundle key for records not backed by an asset bundle; Release never asks the asset
    /// bundle manager to release it and never drops its inner map when that map becomes empty.
    /// </summary>
    public const string NONE_ASSET_BUNDLE = "NoneAssetBundle";

    /// <summary>
    /// Outer key is the bundle name, inner key the asset name; an inner value may be null, which
    /// Release removes and every getter treats as not registered.
    /// </summary>
    private Dictionary<string, Dictionary<string, cObjectPoolData>> PoolObject = new Dictionary<string, Dictionary<string, cObjectPoolData>>();

    /// <summary>
    /// Filled and emptied only through AddLoadList/SubLoadList and cleared by ReleaseAll; it is a
    /// plain List, so the same record can be added twice and Remove drops only the first match.
    /// </summary>
    private List<cObjectPoolData> LoadList = new List<cObjectPoolData>();

    public int LoadCount
    {
        get
        {
            return LoadList.Count;
        }
    }

    public void AddLoadList(cObjectPoolData poolData)
    {
        LoadList.Add(poolData);
    }

    public void SubLoadList(cObjectPoolData poolData)
    {
        LoadList.Remove(poolData);
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this GameObject across scene loads, and since every pooled record is
    /// a component added to it, records survive scene changes until released.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
        PoolObject.Clear();
    }

    /// <summary>
    /// Unregistered bundle/asset pairs are ignored; a registered null entry is just removed from
    /// the inner map.
    /// </summary>
    public void Release(string assetBundle, string asset)
    {
        //リソースが登録されているかチェック
        if (!PoolObject.ContainsKey(assetBundle)){ return; }
        if (!PoolObject[assetBundle].ContainsKey(asset)) { return; }

        if (PoolObject[assetBundle][asset] == null)
        {
            PoolObject[assetBundle].Remove(asset);
            return;
        }

        // DestoryAwake listeners run first, while CreateObj and the loaded data still exist.
        PoolObject[assetBundle][asset].Invoke(cObjectPoolData.eEvntType.DestoryAwake);

        if (PoolObject[assetBundle][asset].CreateObj != null)
        {
            Destroy(PoolObject[assetBundle][asset].CreateObj);
        }

        if (PoolObject[assetBundle][asset].Data != null)
        {
            // The bundle is released only when the record actually holds data, so a record that
            // never finished loading does not release a bundle it may not hold.
            if (assetBundle != NONE_ASSET_BUNDLE)
            {
                cSystem.AssetBundleMgr.Release(assetBundle, false);
            }
        }

        PoolObject[assetBundle][asset].Invoke(cObjectPoolData.eEvntType.Destory);

        // Clear runs before Destroy because Unity defers component destruction to the end of the
        // frame, and the record would otherwise keep its state until then.
        PoolObject[assetBundle][asset].Clear();
        Destroy(PoolObject[assetBundle][asset]);

        PoolObject[assetBundle].Remove(asset);
        
        // Once a real bundle has no assets left, its inner map is dropped; SetObjectPool recreates
        // it on demand.
        if (assetBundle != NONE_ASSET_BUNDLE && PoolObject[assetBundle].Count <= 0)
        {
            PoolObject.Remove(assetBundle);
        }
    }

    /// <summary>
    /// Snapshots the keys because Release removes from both dictionaries, and changing a Dictionary
    /// while enumerating it throws InvalidOperationException.
    /// </summary>
    public void ReleaseAll()
    {
        //シーン内でロードしたアセットバンドルを含むデータを全て削除
        List<string> tempString = new List<string>(PoolObject.Keys);
        foreach (string key in tempString)
        {
            // The inner map is read before any Release for this bundle, so it is still present
            // even though the last Release may remove the outer key.
            List<string> tmp = new List<string>(PoolObject[key].Keys);
            foreach (string subKey in tmp)
            {
                Release(key, subKey);
            }
        }
        tempString.Clear();

        LoadList.Clear();
    }

    /// <summary>
    /// Key-only lookups search only the sentinel bundle, so they find only entries registered
    /// without an asset bundle.
    /// </summary>
    public cObjectPoolData GetObjectPoolData(string key)
    {
        return GetObjectPoolData(NONE_ASSET_BUNDLE, key);
    }

    public cObjectPoolData GetObjectPoolData(string assetBundle, string asset)
    {
        //リソースが登録されているかチェック
        if (!PoolObject.ContainsKey(assetBundle)) { return null; }
        if (!PoolObject[assetBundle].ContainsKey(asset)) { return null; }

        return PoolObject[assetBundle][asset];
    }

    public Type GetObjectPoolData<Type>(string key) where Type : Object
    {
        return GetObjectPoolData<Type>(NONE_ASSET_BUNDLE, key);
    }

    /// <summary>
    /// Missing outer or inner keys and null entries all return null; the typed result comes from
    /// the record's GetLoadData.
    /// </summary>
    public Type GetObjectPoolData<Type>(string assetBundle, string asset) where Type : Object
    {
        Dictionary<string, cObjectPoolData> outObjectPoolData = null;
        if (!PoolObject.TryGetValue(assetBundle, out outObjectPoolData)) { return null; }

        cObjectPoolData objectPoolData = null;
        if (!outObjectPoolData.TryGetValue(asset, out objectPoolData)) { return null; }

        //リソースが登録されているかチェック
        if (objectPoolData == null) { return null; }

        return objectPoolData.GetLoadData<Type>();
    }

    public GameObject GetReAttachShaderGameObject(cnxDefine.cAssetBundleInfo assetBundleInfo)
    {
        if (assetBundleInfo == null) { Debug.LogWarning("AssetBundleInfoの情報の読み込みに失敗しました。"); return null; }

        return GetReAttachShaderGameObject(assetBundleInfo.AssetBundle, assetBundleInfo.Asset);
    }

    /// <summary>
    /// Returns the record's existing LoadGameObject, or asks the record to create it once and
    /// returns whatever it then holds, which can still be null.
    /// </summary>
    public GameObject GetReAttachShaderGameObject(string assetBundle, string asset)
    {
        //リソースが登録されているかチェック
        if (!PoolObject.ContainsKey(assetBundle)) { return null; }
        if (!PoolObject[assetBundle].ContainsKey(asset)) { return null; }

        cObjectPoolData objectPoolData = PoolObject[assetBundle][asset];

        if (objectPoolData == null) { return null; }

        GameObject loadGameObject = objectPoolData.LoadGameObject;

        if(loadGameObject != null) { return loadGameObject; }

        objectPoolData.CreateGameObject();

        return objectPoolData.LoadGameObject;
    }

    public Sprite GetSprite(cnxDefine.cAssetBundleInfo asset_bundle_info, string sprite_name = "")
    {
        if (asset_bundle_info == null) { Debug.LogWarning("AssetBundleInfoの情報の読み込みに失敗しました。"); return null; }

        return GetSprite(asset_bundle_info.AssetBundle, asset_bundle_info.Asset, sprite_name);
    }

    /// <summary>
    /// sprite_name is passed through unchanged, including the empty default, and the record decides
    /// which sprite that selects.
    /// </summary>
    public Sprite GetSprite(string asset_bundle, string asset, string sprite_name = "")
    {
        //リソースが登録されているかチェック
        if (!PoolObject.ContainsKey(asset_bundle)) { return null; }
        if (!PoolObject[asset_bundle].ContainsKey(asset)) { return null; }

        cObjectPoolData objectPoolData = PoolObject[asset_bundle][asset];

        if (objectPoolData == null) { return null; }

        return objectPoolData.GetLoadData_Sprite(sprite_name);
    }

    public AudioSource RegisterAudioSource(cnxDefine.cAssetBundleInfo assetBundleInfo)
    {
        if (assetBundleInfo == null) { Debug.LogWarning("AssetBundleInfoの情報の読み込みに失敗しました。"); return null; }

        return RegisterAudioSource(assetBundleInfo.AssetBundle,assetBundleInfo.Asset);
    }

    /// <summary>
    /// Delegates to the record for an AudioSource; returns null when the pair is unregistered or
    /// its entry is null.
    /// </summary>
    public AudioSource RegisterAudioSource(string assetBundle,string asset)
    {
        //リソースが登録されているかチェック
        if (!PoolObject.ContainsKey(assetBundle)) { return null; }
        if (!PoolObject[assetBundle].ContainsKey(asset)) { return null; }

        cObjectPoolData objectPoolData = PoolObject[assetBundle][asset];

        if (objectPoolData == null) { return null; }

        return objectPoolData.RegisterAudioSource();
    }

    /// <summary>
    /// Registers with type object and no multi-sprite loading; every other argument is forwarded
    /// unchanged.
    /// </summary>
    public cObjectPoolData SetObjectPool(string assetBundle, string asset, UnityAction<cObjectPoolData> loadComplete = null, UnityAction<cObjectPoolData> loadError = null, UnityAction<cObjectPoolData> loadTimeOut = null, UnityAction<cObjectPoolData> destoryAwake = null, UnityAction<cObjectPoolData> destory = null, object[] argument = null, bool interruptLoad = false, bool forthLoad = false, bool isrequestroad = true)
    {
        return SetObjectPool(assetBundle, asset, typeof(object), false, loadComplete, loadError, loadTimeOut, destoryAwake, destory, argument, interruptLoad, forthLoad, isrequestroad);
    }

    /// <summary>
    /// A registered non-null entry is returned without reloading when its data is loaded
    /// (LoadComplete fires on its existing callbacks) or while it is still loading. In both cases
    /// the callbacks passed in are not attached. The entry is released and rebuilt when forthLoad
    /// is true or its last load failed.
    /// </summary>
    public cObjectPoolData SetObjectPool(string assetBundle, string asset, System.Type type, bool load_multi_sprite = false, UnityAction<cObjectPoolData> loadComplete = null, UnityAction<cObjectPoolData> loadError = null, UnityAction<cObjectPoolData> loadTimeOut = null, UnityAction<cObjectPoolData> destoryAwake = null, UnityAction<cObjectPoolData> destory = null, object[] argument = null, bool interruptLoad = false, bool forthLoad = false, bool isrequestroad = true)
    {
        //リソースが登録されてなければ初回読み込みを開始する
        if (!PoolObject.ContainsKey(assetBundle))
        {
            PoolObject[assetBundle] = new Dictionary<string, cObjectPoolData>();
        }

        //二重登録防止
        if (PoolObject[assetBundle].ContainsKey(asset) && PoolObject[assetBundle][asset] != null)
        {
            bool isRelease = forthLoad;

            if (!isRelease)
            {
                if (PoolObject[assetBundle][asset].Data != null)
                {
                    PoolObject[assetBundle][asset].Invoke(cObjectPoolData.eEvntType.LoadComplete);
                    return PoolObject[assetBundle][asset];
                }
                else if (PoolObject[assetBundle][asset].IsLoadError)
                {
                    isRelease = true;
                }
                else
                {
                    return PoolObject[assetBundle][asset];
                }
            }

            if (isRelease)
            {
                Release(assetBundle, asset);
                // Release may have removed the bundle's inner map along with its last asset, so it
                // is recreated before the new record is stored.
                if (!PoolObject.ContainsKey(assetBundle)) { PoolObject[assetBundle] = new Dictionary<string, cObjectPoolData>(); }
            }
            else
            {
                return PoolObject[assetBundle][asset];
            }
        }

        // The record is a component on this manager's GameObject, so its lifetime follows the
        // manager unless Release destroys it.
        cObjectPoolData data = gameObject.AddComponent<cObjectPoolData>();

        // 初期値設定
        data.Initialize(this, assetBundle, asset, interruptLoad, argument, type, load_multi_sprite);

        // イベント登録
        data.Set(cObjectPoolData.eEvntType.LoadComplete, loadComplete);
        data.Set(cObjectPoolData.eEvntType.LoadError, loadError);
        data.Set(cObjectPoolData.eEvntType.LoadTimeOut, loadTimeOut);
        data.Set(cObjectPoolData.eEvntType.DestoryAwake, destoryAwake);
        data.Set(cObjectPoolData.eEvntType.Destory, destory);

        // With isrequestroad false the record is registered but no load is started.
        if (isrequestroad)
        {
            data.RequestLoad();
        }

        //登録
        PoolObject[assetBundle][asset] = data;

        return PoolObject[assetBundle][asset];
    }

    /// <summary>
    /// Loads synchronously with Resources.Load and registers the result under the sentinel bundle,
    /// with the path as key. An empty path or a missing resource calls loadError with null and
    /// returns null without registering anything. Unlike the data overload, forthLoad defaults to
    /// false here.
    /// </summary>
    public cObjectPoolData SetObjectPool(string path, UnityAction<cObjectPoolData> loadComplete = null, UnityAction<cObjectPoolData> loadError = null, UnityAction<cObjectPoolData> destoryAwake = null, UnityAction<cObjectPoolData> destory = null, object[] argument = null, bool forthLoad = false)
    {
        if (string.IsNullOrEmpty(path))
        {
            Debug.LogWarning("リソースファイルのパスが無効な為、オブジェクトプールに格納する事が出来ません。");
            if (loadError != null) { loadError(null); }
            return null;
        }

        Object data = Resources.Load(path);

        if (data == null)
        {
            Debug.LogWarning("リソースファイルの読み込みに失敗した為、オブジェクトプールに格納する事が出来ません。 path:" + path);
            if (loadError != null) { loadError(null); }
            return null;
        }

        return SetObjectPool(new object[] { data }, path, loadComplete, loadError, destoryAwake, destory, argument, forthLoad);
    }

    /// <summary>
    /// Example: if key "Icon" already holds loaded data and forthLoad is false, the existing
    /// record's LoadComplete callbacks fire and null is returned rather than the record. With
    /// forthLoad true, that record is released and a new one is made. A registered entry whose Data
    /// is null is simply replaced.
    /// </summary>
    public cObjectPoolData SetObjectPool(object[] data, string key, UnityAction<cObjectPoolData> loadComplete = null, UnityAction<cObjectPoolData> loadError = null, UnityAction<cObjectPoolData> destoryAwake = null, UnityAction<cObjectPoolData> destory = null, object[] argument = null, bool forthLoad = true)
    {
        if (data == null)
        {
            Debug.LogWarning("データがnullの為、オブジェクトプールに格納する事が出来ません。");
            if (loadError != null) { loadError(null); }
            return null;
        }

        if (string.IsNullOrEmpty(key))
        {
            Debug.LogWarning("登録キーがnullの為、オブジェクトプールに格納する事が出来ません。");
            if (loadError != null) { loadError(null); }
            return null;
        }

        //リソースが登録されてなければ初回読み込みを開始する
        if (!PoolObject.ContainsKey(NONE_ASSET_BUNDLE))
        {
            PoolObject[NONE_ASSET_BUNDLE] = new Dictionary<string, cObjectPoolData>();
        }

        //リソースが登録されているかチェック
        if (PoolObject[NONE_ASSET_BUNDLE].ContainsKey(key) && PoolObject[NONE_ASSET_BUNDLE][key] != null && PoolObject[NONE_ASSET_BUNDLE][key].Data != null)
        {
            if (!forthLoad)
            {
                PoolObject[NONE_ASSET_BUNDLE][key].Invoke(cObjectPoolData.eEvntType.LoadComplete);
                return null;
            }

            Release(NONE_ASSET_BUNDLE, key);

            if (!PoolObject.ContainsKey(NONE_ASSET_BUNDLE)) { PoolObject[NONE_ASSET_BUNDLE] = new Dictionary<string, cObjectPoolData>(); }
        }

        cObjectPoolData cpod = gameObject.AddComponent<cObjectPoolData>();
        // No load is requested; the given data is attached directly through SetLoadData.
        cpod.Initialize(this, NONE_ASSET_BUNDLE, key, false, argument, typeof(object), false);
        cpod.Set(cObjectPoolData.eEvntType.LoadComplete, loadComplete);
        cpod.Set(cObjectPoolData.eEvntType.LoadError, loadError);
        cpod.Set(cObjectPoolData.eEvntType.DestoryAwake, destoryAwake);
        cpod.Set(cObjectPoolData.eEvntType.Destory, destory);

        //登録
        cpod.SetLoadData(data);

        //ディクショナリに登録
        PoolObject[NONE_ASSET_BUNDLE][key] = cpod;

        return cpod;
    }
}
