/*
 * Tracks one pooled asset through its load from an AssetBundle. Initialize sets the bundle and
 * asset names. RequestLoad adds this object to the pool manager's load list and asks the asset
 * bundle manager to load. The reply comes back through Notify, which stores the data or sets the
 * error flag, fires the matching event and takes this off the load list. Listeners attach per
 * eEvntType through Add, Set, Remove and Clear. Once loaded, the GetLoadData methods read the
 * first object or a named sub-sprite, and CreateGameObject instantiates the prefab under a holder
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Library.Common;

/// <summary>
/// オブジェクトプールで管理するオブジェクトの基底クラス.
/// </summary>
public class cObjectPoolData : cMonoBehaviourEx
{
    /// <summary>
    /// イベントの種類を表すENumクラス.
    /// </summary>
    public enum eEvntType : int
    {
        /// <summary>
        /// Values run from 0 without gaps because each one is used directly as an index into
        /// m_Event.
        /// </summary>
        LoadComplete = 0,
        LoadError,
        LoadTimeOut,
        DestoryAwake,
        Destory,
    }

    /// <summary>
    /// オブジェクトプール本体のインスタンス.
    /// </summary>
    private cObjectPoolManager m_ObjPoolMgr;

    /// <summary>
    /// 読み込みを行った完了しているかどうか.
    /// </summary>
    [SerializeField]
    private bool m_LoadFinished;

    /// <summary>
    /// Gets or sets the type of the load.
    /// </summary>
    public System.Type LoadType { protected get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [load multi sprite].
    /// </summary>
    public bool LoadMultiSprite { protected get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is load finished.
    /// </summary>
    public bool IsLoadFinished
    {
        get
        {
            return this.m_LoadFinished;
        }
    }

    /// <summary>
    /// 読み込みに失敗したかどうか.
    /// </summary>
    [SerializeField]
    private bool m_LoadError;

    /// <summary>
    /// Gets a value indicating whether this instance is load error.
    /// </summary>
    public bool IsLoadError
    {
        get
        {
            return this.m_LoadError;
        }
    }

    /// <summary>
    /// 読み込んだAssetBundleの名前
    /// </summary>
    [SerializeField]
    private string m_AssetBundleName;

    /// <summary>
    /// Gets the name of the asset bundle.
    /// </summary>
    public string AssetBundleName
    {
        get
        {
            return this.m_AssetBundleName;
        }
    }

    /// <summary>
    /// 読み込んだデータの名前.
    /// </summary>
    [SerializeField]
    private string m_AssetName;

    /// <summary>
    /// Gets the name of the asset.
    /// </summary>
    public string AssetName
    {
        get
        {
            return this.m_AssetName;
        }
    }

    /// <summary>
    /// 読み込んだデータ.
    /// </summary>
    [SerializeField]
    private object[] m_Data;

    /// <summary>
    /// Gets the load data.
    /// </summary>
    public object[] Data
    {
        get
        {
            return this.m_Data;
        }
    }

    /// <summary>
    /// 割り込みで終わらせるかどうか.
    /// </summary>
    [SerializeField]
    private bool m_InterruptLoad;

    /// <summary>
    /// Gets a value indicating whether [interrupt load].
    /// </summary>
    public bool InterruptLoad
    {
        get
        {
            return this.m_InterruptLoad;
        }
    }

    /// <summary>
    /// 引数.
    /// </summary>
    [SerializeField]
    private object[] m_Argument;

    /// <summary>
    /// Gets the argument.
    /// </summary>
    public object[] Argument
    {
        get
        {
            return this.m_Argument;
        }
    }

    /// <summary>
    /// 生成したオブジェクト.
    /// </summary>
    public GameObject CreateObj { get; private set; }

    /// <summary>
    /// 読み込んだデータから生成したオブジェクトのキャッシュ.
    /// </summary>
    public GameObject LoadGameObject { get; private set; }

    /// <summary>
    /// イベントを管理する配列.
    /// </summary>
    PoolDataEvent[] m_Event = new PoolDataEvent[Enum.GetNames(typeof(eEvntType)).Length];

    /// <summary>
    /// Add creates one of these per event type the first time a listener is added for it.
    /// </summary>
    public class PoolDataEvent : UnityEvent<cObjectPoolData>
    {
    }

    /// <summary>
    /// Only these fields are reset; m_LoadError, CreateObj, LoadGameObject and registered listeners
    /// keep their earlier values.
    /// </summary>
    public void Initialize(cObjectPoolManager objPoolMgr, string assetBundleName, string assetName, bool interruptLoad, object[] argument, Type type, bool load_multi_sprite)
    {
        this.m_ObjPoolMgr = objPoolMgr;
        this.m_LoadFinished = false;
        this.m_AssetBundleName = assetBundleName;
        this.m_AssetName = assetName;
        this.m_Data = null;
        this.m_InterruptLoad = interruptLoad;
        this.m_Argument = argument;
        this.LoadType = type;
        this.LoadMultiSprite = load_multi_sprite;
    }

    /// <summary>
    /// 読み込んだ情報の保存
    /// </summary>
    public void SetLoadData(object[] data)
    {
        // キャッシュフラグを立てる
        this.m_LoadFinished = true;

        // データを格納
        this.m_Data = data;
        // LoadComplete fires after m_LoadFinished and m_Data are set, so listeners can read Data
        // at once.
        this.Invoke(eEvntType.LoadComplete);
    }

    /// <summary>
    /// Creates the game object.
    /// </summary>
    public void CreateGameObject()
    {
        // オブジェクトが生成済みなら何もしない.
        if (CreateObj != null && LoadGameObject != null)
        {
            // Both the instance and its holder exist, so a repeat call does nothing.
            return;
        }

        // ロードしたデータを生成したかどうか.
        bool CreateLoadData = false;

        // 読み込み中なら直接生成処理はしない.
        if (Data == null)
        {
            // Data stays null until Notify stores a successful load, so a call before then creates
            // nothing.
            return;
        }

        // データを初めて生成する場合.
        if (LoadGameObject == null)
        {
            // 生成したことを示すフラグを立てる.
            CreateLoadData = true;

            // 必要な情報を取得する.
            this.LoadGameObject = this.GetLoadData_GameObject(false);

            // データの生成に失敗した場合.
            if (this.LoadGameObject == null)
            {
                // Data is empty or its first element is not a GameObject; nothing is created, and
                // the next call tries again.
                Debug.LogWarning("先読みしようとしたデータの読み込みに失敗しました。 AssetBundle:" + this.AssetBundleName + " Asset:" + this.AssetName);
                return;
            }
        }

        // 読み込んだデータは空オブジェクトに紐づける.
        if (CreateObj == null)
        {
            // The holder is named bundle and asset joined by an underscore, so "ui" and "Button"
            // give "ui_Button". The instance under it stays inactive after this method.
            CreateObj = new GameObject(this.AssetBundleName + "_" + this.AssetName);

            // 親子紐づけ.
            cExtensions.SafeSetParent(CreateObj, this.transform);
        }

        // ゲームオブジェクト自体が生成された場合.
        if (CreateLoadData)
        {
            // RectTransform用の親子紐づけにはグローバル座標を引き継ぐ指定ができない.
            if (LoadGameObject.transform is RectTransform)
            {
                // Passing false keeps the instance's local position, rotation and scale under the
                // holder.
                LoadGameObject.transform.SetParent(CreateObj.transform, false);
            }
            else
            {
                // Here the world position is kept and the local values are adjusted to fit the
                // holder.
                LoadGameObject.transform.SetParent(CreateObj.transform);
            }
        }
    }

    /// <summary>
    /// オーディオをマネージャーに登録します
    /// </summary>
    /// <returns>The audio source.</returns>
    public AudioSource RegisterAudioSource()
    {
        // Returns the AudioSource on the loaded prefab itself, not on an instance, and only if
        // Data[0] is a GameObject that has one.
        GameObject ret = GetLoadData<GameObject>();

        if (ret == null)
        {
            return null;
        }

        // 読み込んだデータから使用に耐えうるコンポーネントを取得する
        AudioSource source = ret.GetComponent<AudioSource>();

        // コンポーネントに対応しているかもチェックする
        if (source == null)
        {
            return null;
        }

        // オーディオマネージャーに登録して返す
        cSystem.AudioMgr.RegisterDirect(source);

        return source;
    }

    /// <summary>
    /// 読み込んだデータを取得する.
    /// </summary>
    public Type GetLoadData<Type>() where Type : UnityEngine.Object
    {
        // Yields null before loading, and also when Data[0] is not of the asked type; once Data is
        // set it must hold at least one element. The type parameter named Type hides System.Type
        // in this method.
        if (Data == null)
        {
            return default(Type);
        }

        return Data[0] as Type;
    }

    /// <summary>
    /// 読み込んだ情報からGameObjectを生成する.
    /// </summary>
    public GameObject GetLoadData_GameObject(bool active)
    {
        // キャッシュされているならそれを返す
        if (this.LoadGameObject != null)
        {
            // This is the instance CreateGameObject stored. Without it, each call makes a new
            // instance that is not stored here.
            return this.LoadGameObject;
        }

        if (Data == null || Data.Length <= 0)
        {
            return null;
        }

        var prefab = Data[0] as GameObject;

        if (prefab == null)
        {
            return null;
        }

        GameObject data = GameObject.Instantiate(prefab);
        // Copying the prefab name drops the "(Clone)" suffix Unity gives instantiated objects.
        data.name = string.Copy(prefab.name);
        data.SetActive(active);

        return data;
    }

    /// <summary>
    /// 読み込んだ情報からSpriteを生成する.
    /// </summary>
    public Sprite GetLoadData_Sprite(string sprite_name)
    {
        if (Data == null)
        {
            return null;
        }

        // マルチスプライトモードだった時
        if (!string.IsNullOrEmpty(sprite_name) && Data is UnityEngine.Object[])
        {
            // Data is declared object[], but this check holds only when the array's runtime type
            // is UnityEngine.Object[]; otherwise a single Sprite in Data[0] is returned.
            return this.GetLoadData_MultiSprite(sprite_name);
        }

        // 単純なスプライトの時.
        if (Data.Length > 0 && Data[0] is Sprite)
        {
            return Data[0] as Sprite;
        }

        return null;
    }

    /// <summary>
    /// Gets the load data_ multi sprite.
    /// </summary>
    /// <returns>The load data_ multi sprite.</returns>
    public Sprite GetLoadData_MultiSprite(string sprite_name)
    {
        // Reached when Data is null or not a UnityEngine.Object[] array; a single Sprite in
        // Data[0] is still returned.
        UnityEngine.Object[] loaded_data = Data as UnityEngine.Object[];
        if (loaded_data == null)
        {
            // シンプルSpriteにしてちゃんと返しておく.
            if (Data != null && Data.Length > 0 && Data[0] is Sprite)
            {
                Debug.LogWarning("[WARNING] " + this.AssetBundleName + "の" + this.AssetName + "は、マルチスプライトではありませんでした。シンプルSpriteに変換して返します。" +
                    " 指定されてSprite名:" + sprite_name);

                return Data[0] as Sprite;
            }

            Debug.LogWarning("[WARNING] " + this.AssetBundleName + "の" + this.AssetName + "は、マルチスプライトでも画像でもありませんでした。" +
                " 指定されたSprite名:" + sprite_name);
            
            return null;
        }

        foreach (var sprite in loaded_data)
        {
            // 与えられた名前のスプライトとなる.
            if (sprite.name == sprite_name)
            {
                // The first object with a matching name wins; if it is not a Sprite, the cast
                // gives null.
                return sprite as Sprite;
            }
        }

        Debug.LogWarning("[WARNING] " + this.AssetBundleName + "の" + this.AssetName + "のマルチスプライトに" + sprite_name + "が含まれていませんでした。");

        // どれにも当てはまらなかった.
        return null;
    }
    /// <summary>
    /// Performs an action.
    /// </summary>
    public void RequestLoad()
    {
        cDatabaseManager.cAssetBundleDataInfo bundleInfo = cSystem.DatabaseMgr.GetAssetBundleInfo(this.AssetBundleName);

        if (bundleInfo != null)
        {
            // 登録してない場合には登録する
            if (this.m_ObjPoolMgr != null)
            {
                // Added to the load list before the request; Notify removes it when
                // cAssetBundleManager replies.
                this.m_ObjPoolMgr.AddLoadList(this);
            }

            cAssetBundleManager.tagRequestConfig config = cAssetBundleManager.tagRequestConfig.Create(bundleInfo.Hash, bundleInfo.CRC);
            // InterruptLoad picks the interrupt mode, and LoadMultiSprite asks for all sub-assets,
            // which GetLoadData_MultiSprite later searches by name.
            config.Interrupt = this.InterruptLoad ? cAssetBundleManager.eInterruptMode.Interrupt : cAssetBundleManager.eInterruptMode.UnInterrupt;
            config.IsRetrieveAllSubAsset = this.LoadMultiSprite;

            cSystem.AssetBundleMgr.RequestLoad(this, this.AssetBundleName, this.AssetName
                , this.LoadType, config);
        }
        else
        {
            // A bundle missing from the database info fails at once: the error flag is set and
            // LoadError fires before this method returns, and no request is sent.
            Debug.LogWarning("指定されたAssetBundleが「manifest.bytes」に記述されていません。" + "\n" + "読み込みに失敗したAssetBundle: " + this.AssetBundleName);
            this.m_LoadError = true;
            this.Invoke(eEvntType.LoadError);
        }
    }

    /// <summary>
    /// Action the specified type.
    /// </summary>
    public void Invoke(eEvntType type)
    {
        // A type with no event slot is skipped, so firing before any Add does nothing.
        if (this.m_Event[(int)type] != null)
        {
            // 登録されたコールバックを実行する.
            this.m_Event[(int)type].Invoke(this);
        }
    }

    /// <summary>
    /// Adds the specified type.
    /// </summary>
    public void Add(eEvntType type, UnityAction<cObjectPoolData> call)
    {
        // A null callback is ignored and creates no event.
        if (call == null)
        {
            return;
        }

        // nullならインスタンスを生成する.
        if (this.m_Event[(int)type] == null)
        {
            this.m_Event[(int)type] = new PoolDataEvent();
        }

        this.m_Event[(int)type].AddListener(call);
    }

    /// <summary>
    /// リスナを上書きします
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="call">Call.</param>
    public void Set(eEvntType type, UnityAction<cObjectPoolData> call)
    {
        // 現在のリスナをクリア
        this.Clear(type);

        // Replaces every listener for the type with the single call.
        this.Add(type, call);
    }

    /// <summary>
    /// 特定タイプのイベントを削除する.
    /// </summary>
    public void Clear(eEvntType type)
    {
        // イベントが登録されているならすべて削除しておく.
        if (this.m_Event[(int)type] != null)
        {
            this.m_Event[(int)type].RemoveAllListeners();
        }

        // Nulling the slot makes Invoke skip this type until the next Add.
        this.m_Event[(int)type] = null;
    }

    /// <summary>
    /// すべてのイベントを削除する.
    /// </summary>
    public void Clear()
    {
        // Walks all five enum values, clearing each slot.
        foreach (eEvntType type in System.Enum.GetValues(typeof(eEvntType)))
        {
            this.Clear(type);
        }
    }

    /// <summary>
    /// 指定したコールバックを削除する.
    /// </summary>
    public void Remove(eEvntType type, UnityAction<cObjectPoolData> call)
    {
        // イベントが登録されているなら指定したコールバックを削除しておく.
        if (this.m_Event[(int)type] != null)
        {
            // Without a registered event nothing happens, and a call that was never added leaves
            // the listeners unchanged.
            this.m_Event[(int)type].RemoveListener(call);
        }

    }

    /// <summary>
    /// 読み込んだ情報の通知先
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Unity's overloaded == makes a destroyed component equal null, so a reply that arrives
        // after destruction is ignored.
        if (this == null)
            return false;

        if (subject == null || subject.SubjectData == null)
            return false;

        // AssetBundleからの通知なら.
        if (subject is cAssetBundleManager)
        {
            // 通知の数だけ
            for (int i = 0; i < subject.SubjectData.Count(); i++)
            {
                // 命令で処理を分ける
                switch (subject.SubjectData[i].Command)
                {
                    // オブジェクト受信成功時
                    case cnxDefine.eSendType.GetAssetBundle:
                        // 読み込みに失敗していた場合.
                        if (subject.SubjectData[i].Argument == null || subject.SubjectData[i].Argument.Length <= 0)
                        {
                            // A null or empty argument counts as a failed load.
                            Debug.LogWarning("AssetBundleの読み込みに失敗しました。 AssetBundleName:" + this.AssetBundleName + " AssetName:" + this.AssetName);
                            this.m_LoadError = true;
                            this.Invoke(eEvntType.LoadError);
                        }
                        // 調査した結果データの読み込みに成功していた場合.
                        else
                        {
                            // Clears the flag so a load that succeeds after a failure reports no
                            // error.
                            this.m_LoadError = false;
                            this.SetLoadData(subject.SubjectData[i].Argument);
                        }

                        break;

                    case cnxDefine.eSendType.ConnectError:
                        this.m_LoadError = true;
                        this.Invoke(eEvntType.LoadError);
                        break;

                    // A timeout also sets m_LoadError, so IsLoadError is true, but it fires
                    // LoadTimeOut instead of LoadError.
                    case cnxDefine.eSendType.ConnectTimeOut:
                        this.m_LoadError = true;
                        this.Invoke(eEvntType.LoadTimeOut);
                        break;
                }
            }

            // 登録してある場合には削除する
            if (this.m_ObjPoolMgr != null)
            {
                // Removed from the load list after every notification from cAssetBundleManager,
                // whatever commands it carried, even none.
                this.m_ObjPoolMgr.SubLoadList(this);
            }
        }

        return base.Notify(subject);
    }
}
