/*
 * Loads a texture from an asset bundle and sets it as the main texture of the MeshRenderer on the
 * same GameObject. Create replaces any existing binder with a configured one, or returns null when
 * no bundle name is given. Initialize only marks the component as set up, guarded by IsLoad.
 * LoadObject overrides cAutoBind and sends a single Texture request. When a cAssetBundleManager
 * reports GetAssetBundle, Notify applies the texture, sets IsLoadFinished and fires the finish
 * callbacks.
 */
using UnityEngine;
using Library.Common;
using System;

/// <summary>
/// マテリアルコンポーネントです。
/// サムネイル画像を張り付けます。
/// </summary>
//<summary>
//───請────────求───────────────────
//アセットバンドルDLシステム
//ミドルレイヤーではバインドを記録し、
//ＤＬ完了後に全バインドクラスを実行する。
//</summary>
[AddComponentMenu("Scripts/Behaviour/Common/Binder/MaterialAutoBind")]
public class cMaterialAutoBind : cAutoBind
{
    //───■■─────■■─────■■─────■■─────■■───
    //変数宣言
    //───■■─────■■─────■■─────■■─────■■───
    [SerializeField]
    private bool m_InterruptLoad = false;
    /// <summary>
    /// In the request, true maps to eInterruptMode.Disable and false maps to Auto; Create always
    /// sets it true.
    /// </summary>
    public bool InterruptLoad { set { m_InterruptLoad = value; } }

    public bool IsLoad { get; set; }

    public string AssetName
    {
        get { return m_AssetName; }
        set { m_AssetName = value; }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //変数宣言
    //───■■─────■■─────■■─────■■─────■■───
    MeshRenderer m_Data = default(MeshRenderer);
    /// <summary>
    /// Cached MeshRenderer lookup; nothing in this class requires a MeshRenderer, and Notify skips
    /// the texture when none is found.
    /// </summary>
    private MeshRenderer Data
    {
        get
        {
            if (m_Data != null) { return m_Data; }  // cache
            m_Data = GetComponent<MeshRenderer>();
            return m_Data;
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //初期化
    //───■■─────■■─────■■─────■■─────■■───
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // 初期化
        Initialize();
    }

    /// <summary>
    /// On the first enable this runs before Start; the IsLoad check keeps Initialize from running
    /// twice, though Start still calls base.Start again.
    /// </summary>
    protected void OnEnable()
    {
        if (!IsLoad)
        {
            base.Start();

            // 初期化
            Initialize();
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //前提を整える
    //───■■─────■■─────■■─────■■─────■■───
    public void  Initialize ()
    {
        if (IsLoad) { return; }
        IsLoad = true;
    }

    public void Restore() { }

    //───■■─────■■─────■■─────■■─────■■───
    //異常終了しない開始処理 ◯毎Flame の更新
    //───■■─────■■─────■■─────■■─────■■───
    protected override bool LoadObject()
    {
        // Returns true when the base reports done and false while IsWaitLoad holds; otherwise
        // m_RequestObject allows at most one Texture request, even when the bundle info lookup
        // fails.
        if (base.LoadObject()) { return true; }
        if (IsWaitLoad) { return false; }

        if (!m_RequestObject)
        {
            // アセットバンドルを取りに行く
            var AssetBundleInfo = cSystem.DatabaseMgr.GetAssetBundleInfo(m_AssetBundleName);
            if (AssetBundleInfo != null)
            {
                var Config = cAssetBundleManager.tagRequestConfig.Create(AssetBundleInfo.Hash, AssetBundleInfo.CRC);
                Config.Interrupt = m_InterruptLoad ? cAssetBundleManager.eInterruptMode.Disable : cAssetBundleManager.eInterruptMode.Auto;
                cSystem.AssetBundleMgr.RequestLoad<Texture>(this, m_AssetBundleName, m_AssetName, Config);
            }
            else
            {
                Debug.LogWarning("[WARNING] cMaterialAutoBind => " + m_AssetBundleName + "の" + m_AssetName + "が読み込めません。(" + cUtility.GetHierarchyName(this) + ")");
            }
            m_RequestObject = true;
        }
        if (IsLoadFinished) { return true; }
        return false;
    }

    //───■■─────■■─────■■─────■■─────■■───
    //外部から参照
    //───■■─────■■─────■■─────■■─────■■───
    public static cMaterialAutoBind Create(Component cmp, cnxDefine.cAssetBundleInfo info)
    {
        // A null info returns null and leaves the GameObject untouched.
        return (info != null) ? Create(cmp, info.AssetBundle, info.Asset) : null;
    }

    public static cMaterialAutoBind Create(GameObject cmp, cnxDefine.cAssetBundleInfo info)
    {
        return (info != null) ? Create(cmp, info.AssetBundle, info.Asset) : null;
    }

    public static cMaterialAutoBind Create(Component cmp, string asset_bundle_name, string asset_name)
    {
        return (cmp != null) ? Create(cmp.gameObject, asset_bundle_name, asset_name) : null;
    }

    /// <summary>
    /// A null GameObject returns null. Any existing binder is destroyed at once, so an empty bundle
    /// name leaves the GameObject with no binder at all.
    /// </summary>
    public static cMaterialAutoBind Create(GameObject go, string asset_bundle_name, string asset_name)
    {
        if (go == null) { return null; }

        // 元のMaterialAutoBindがあったら削除する
        cMaterialAutoBind MaterialAutoBind = go.GetComponent<cMaterialAutoBind>();
        if (MaterialAutoBind != null)
        {
            MaterialAutoBind.Restore();
            DestroyImmediate(MaterialAutoBind);
        }

        if (string.IsNullOrEmpty(asset_bundle_name))
        {
            MaterialAutoBind = null;
        }
        else
        {
            // アセットバンドルがあるならデータバンドルを作って情報を設定
            MaterialAutoBind = go.AddComponent<cMaterialAutoBind>();
            MaterialAutoBind.AssetBundleName = asset_bundle_name;
            MaterialAutoBind.AssetName = asset_name;

            MaterialAutoBind.InterruptLoad = true;  // UI のアセットバンドルは、強制割り込みする
            MaterialAutoBind.AutoSync = false;
        }

        return MaterialAutoBind;
    }

    //───■■─────■■─────■■─────■■─────■■───
    //他クラスから通知 Observer パターンのようなもの
    //───■■─────■■─────■■─────■■─────■■───
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Unity's overloaded equality makes this true for a destroyed component, so late
        // notifications are ignored.
        if (this == null) { return false; }

        if (subject != null && subject.SubjectData != null && subject is cAssetBundleManager)
        {
            for (int i = 0; i < subject.SubjectData.Count(); ++i)
            {
                switch (subject.SubjectData[i].Command)
                {
                    case cnxDefine.eSendType.GetAssetBundle:

                        if (Data)
                        {
                            // テクスチャを差し替え
                            MeshRenderer TargetMeshRenderer = Data;
                            // Only a Texture in the first argument is used; otherwise the renderer
                            // is left unchanged, but the load is still marked finished below.
                            if (TargetMeshRenderer && subject.SubjectData[i].Argument != null && subject.SubjectData[i].Argument.Length > 0 && subject.SubjectData[i].Argument[0] is Texture)
                            {
                                // Renderer.material gives this renderer its own material instance,
                                // so other renderers that share the original material keep their
                                // texture.
                                Data.material.mainTexture = subject.SubjectData[i].Argument[0] as Texture;
                            }
                        }

                        IsLoadFinished = true;
                        if (m_OnLoadFinished != null) { m_OnLoadFinished(); }
                        if (m_OnLoadFinishedEditor != null) { m_OnLoadFinishedEditor.Invoke(); }
                        break;

                    case cnxDefine.eSendType.ConnectError:      // DLの終了まで待つ
                        break;

                    case cnxDefine.eSendType.ConnectTimeOut:    // 時間を待ってもう一度
                        break;
                }
            }
        }

        return base.Notify(subject);
    }
}
