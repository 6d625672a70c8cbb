/*
 * Loads a sprite or texture from an asset bundle into the Graphic on the same GameObject and shows
 * a transparent placeholder until it arrives. Create removes any earlier binder and adds a
 * configured one, or only sets the placeholder when no bundle name is given. Start or OnEnable run
 * Initialize once, guarded by IsLoad, and Initialize puts the placeholder in place. LoadObject
 * overrides cAutoBind and sends one load request whose type follows the attached Image or
 * RawImage. When a cAssetBundleManager reports GetAssetBundle, Notify applies the asset, marks the
 * load finished and fires the finish callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Library.Common;
using System;

[RequireComponent(typeof(Graphic)), AddComponentMenu("Scripts/Behaviour/Common/Binder/GraphicAutoBind")]
public class cGraphicAutoBind : cAutoBind
{
    /// <summary>
    /// Chosen by GetLoadObjectType: Sprite for an Image, Texture for a RawImage, and Error when
    /// neither is attached, in which case LoadObject logs an error and requests nothing.
    /// </summary>
    private enum eLoadType
    {
        Error,
        Sprite,
        Texture,
    }

    //───■■─────■■─────■■─────■■─────■■───
    //変数宣言
    //───■■─────■■─────■■─────■■─────■■───
    [SerializeField]
    private string m_SpriteName = string.Empty;        // アセットバンドルのアセット名
    /// <summary>
    /// A non-empty name makes Notify search the loaded objects for a sprite with exactly this name
    /// instead of taking the first loaded sprite.
    /// </summary>
    public string SpriteName
    {
        get { return m_SpriteName; }
        set
        {
            m_SpriteName = value;
            // AddComponent on an active GameObject runs OnEnable, and so Initialize, before Create
            // assigns the name; recomputing the flag here keeps it from staying false, as computed
            // from the then empty name.
            m_LoadMultiSprite = !string.IsNullOrEmpty(value);
        }
    }

    [SerializeField]
    private bool m_SyncNativeSize = false;

    [SerializeField]
    private bool m_ForceAwakeAlphaOFF = false;          // オブジェクトが非アクティブ化している時に、色の初期化でαを0f固定にする
    public bool ForceAwakeAlphaOff
    {
        private get { return m_ForceAwakeAlphaOFF; }
        set { m_ForceAwakeAlphaOFF = value; }
    }

    [SerializeField]
    private bool m_InterruptLoad = false;
    /// <summary>
    /// When LoadObject builds its request, true maps to eInterruptMode.Disable and false maps to
    /// Auto; Create always sets it true.
    /// </summary>
    public bool InterruptLoad { set { m_InterruptLoad = value; } }

    /// <summary>
    /// The first Initialize call sets it, so later Start, OnEnable or Initialize calls skip the
    /// placeholder setup.
    /// </summary>
    public bool IsLoad { get; set; }

    //───■■─────■■─────■■─────■■─────■■───
    //共通プロパティ
    //───■■─────■■─────■■─────■■─────■■───
    public float FinishedAlpha { private get; set; }

    [SerializeField]
    private Sprite m_Transparency;
    /// <summary>
    /// Placeholder sprite for an Image; when null, Initialize uses cSystem.TransparencyImage.Sprite
    /// instead, and a RawImage always gets the shared placeholder texture.
    /// </summary>
    public Sprite Transparency { get { return m_Transparency; } set { m_Transparency = value; } }
    
    public string AssetName
    {
        get { return m_AssetName; }
        set
        {
            m_AssetName = value;
        }
    }

    private bool m_LoadMultiSprite = false;

    private Graphic m_Data = default(Graphic);
    /// <summary>
    /// Looks up the Graphic once and caches it; the RequireComponent attribute on the class means
    /// one is expected on this GameObject.
    /// </summary>
    private Graphic Data
    {
        get
        {
            if ( m_Data != null ) { return m_Data; }    // cache
            m_Data = GetComponent<Graphic>();
            return m_Data;
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //異常終了しない開始処理
    //───■■─────■■─────■■─────■■─────■■───
    protected override void Start()
    {
        base.Start();

        // 初期化
        Initialize();
    }

    /// <summary>
    /// On the first enable Unity runs this before Start, so IsLoad is already set when Start calls
    /// Initialize, though Start still calls base.Start again. After a disable and a re-enable,
    /// IsLoad stays true and nothing is rerun.
    /// </summary>
    protected void OnEnable()
    {
        if ( !IsLoad )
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
        // Runs once per component, so the placeholder is never put back on a later enable and a
        // loaded image stays visible.
        if ( IsLoad ) { return; }
        IsLoad = true;

        if (Data is Image)
        {
            if ( Transparency == null )
            {
                (Data as Image).sprite = cSystem.TransparencyImage.Sprite;
            }
            else
            {
                (Data as Image).sprite = Transparency;
            }
        }
        else if ( Data is RawImage)
        {
            (Data as RawImage).texture = cSystem.TransparencyImage.Texture;
        }
        else
        {
            Debug.LogWarning("[WARNING] cGraphicAutoBind => 不明なGraphic情報です (" + Data + ")");
        }

        // SpriteName が設定されてたら適用
        m_LoadMultiSprite = !string.IsNullOrEmpty(m_SpriteName);
    }

    /// <summary>
    /// Has no body; Create calls it before it destroys an existing binder.
    /// </summary>
    public void Restore() { }

    //───■■─────■■─────■■─────■■─────■■───
    //読み込み状態
    //───■■─────■■─────■■─────■■─────■■───
    protected override bool LoadObject()
    {
        // Returns true when base.LoadObject already reports done, and false while IsWaitLoad
        // holds, so no request is made yet.
        if ( base.LoadObject() ) { return true; }
        if ( IsWaitLoad ) { return false; }

        // アセットバンドルの中身からスプライトかテクスチャ判定
        eLoadType eType = GetLoadObjectType();

        // m_RequestObject limits the request to one per component, even when the bundle info
        // lookup fails and only a warning is logged.
        if ( !m_RequestObject )
        {
            // アセットバンドルを取りに行く
            var AssetBundleInfo = cSystem.DatabaseMgr.GetAssetBundleInfo(m_AssetBundleName);
            if (AssetBundleInfo != null)
            {
                var Config = cAssetBundleManager.tagRequestConfig.Create(AssetBundleInfo.Hash, AssetBundleInfo.CRC);
                Config.Interrupt = m_InterruptLoad ? cAssetBundleManager.eInterruptMode.Disable : cAssetBundleManager.eInterruptMode.Auto;
                switch (eType)
                {
                    case eLoadType.Sprite: cSystem.AssetBundleMgr.RequestLoad<Sprite>(this, m_AssetBundleName, m_AssetName, SpriteName, Config); break;
                    case eLoadType.Texture: cSystem.AssetBundleMgr.RequestLoad<Texture>(this, m_AssetBundleName, m_AssetName, Config);break;
                    default:
                        Debug.LogError("[ERROR] cGraphicAutoBind => 読み込めるタイプが存在しません。 (" + m_AssetBundleName + " / " + m_AssetName + ")");
                        // The Error case returns true before m_RequestObject is set, so the caller
                        // sees the load as ended although no asset will arrive.
                        return true;
                }
            }
            else
            {
                Debug.LogWarning("[WARNING] cGraphicAutoBind => " + m_AssetBundleName + "の" + m_AssetName + "が読み込めません。(" + cUtility.GetHierarchyName(this) + ")");
            }

            m_RequestObject = true;
        }

        // Stays false after the request until Notify sets IsLoadFinished.
        if ( IsLoadFinished ) { return true; }
        return false;
    }

    /// <summary>
    /// Swaps the placeholder only while the component is initialized and still loading, so a sprite
    /// that Notify has already applied is never replaced; before Initialize the sprite is only
    /// stored, and Initialize uses it later.
    /// </summary>
    public void SetTransparency(Sprite sprite)
    {
        Transparency = sprite;
        if(IsLoad && !IsLoadFinished && Data is Image && Transparency != null)
        {
            (Data as Image).sprite = Transparency;
        }
    }

    //───■■─────■■─────■■─────■■─────■■───
    //外部から参照
    //───■■─────■■─────■■─────■■─────■■───
    public static cGraphicAutoBind Create(Component cmp, Library.Common.cnxDefine.cAssetBundleInfo info)
    {
        return Create(cmp.Go(), info.AssetBundle, info.Asset);
    }

    public static cGraphicAutoBind Create(GameObject go, Library.Common.cnxDefine.cAssetBundleInfo info)
    {
        return Create(go, info.AssetBundle, info.Asset);
    }

    public static cGraphicAutoBind Create(Component cmp, Library.Common.cnxDefine.cSubAssetBundleInfo info)
    {
        return Create(cmp.Go(), info.AssetBundle, info.Asset, info.SubAsset);
    }

    public static cGraphicAutoBind Create(GameObject go, Library.Common.cnxDefine.cSubAssetBundleInfo info)
    {
        return Create(go, info.AssetBundle, info.Asset, info.SubAsset);
    }

    /// <summary>
    /// スプライトの指定が無い場合はサムネイル画像が使用されます。
    /// </summary>
    public static cGraphicAutoBind Create(Component cmp, string asset_bundle_name, string asset_name, string sprite_name = null)
    {
        return Create(cmp.Go(), asset_bundle_name, asset_name, sprite_name);
    }

    /// <summary>
    /// スプライトの指定が無い場合はサムネイル画像が使用されます。
    /// </summary>
    public static cGraphicAutoBind Create(GameObject go, string asset_bundle_name, string asset_name, string sprite_name = null, bool transparency_image = true)
    {
        // A null GameObject returns null and changes nothing.
        if ( go == null ) { return null; }

        // 元のSpriteAutoBindがあったら削除する
        cGraphicAutoBind AutoBind = go.GetComponent<cGraphicAutoBind>();
        // DestroyImmediate removes the old binder at once, so the GameObject holds at most one
        // binder when the new one is added below.
        if (AutoBind != null)
        {
            AutoBind.Restore();
            DestroyImmediate(AutoBind);
        }

        // 引数がnullの場合のみ、GraphicコンポーネントがImageだったら透過画像を張り付ける

        if (string.IsNullOrEmpty(asset_bundle_name))
        {
            Graphic Data = go.GetComponent<Graphic>();
            if(Data is Image)
            {
                Image ImageData = Data as Image;
                // When transparency_image is false, a sprite that is already set is kept and only
                // a null sprite gets the placeholder. The Component overload always passes the
                // default true.
                if ( ImageData.sprite == null || transparency_image ) { ImageData.sprite = cSystem.TransparencyImage.Sprite; }
            }
            else if( Data is RawImage)
            {
                RawImage RawImageData = Data as RawImage;
                if ( RawImageData.texture == null || transparency_image ) { RawImageData.texture = cSystem.TransparencyImage.Texture; }
            }
            else
            {
                Debug.LogWarning("[WARNING] cGraphicAutoBind => 不明なGraphic情報です (" + Data + ")");
            }

            AutoBind = null;
        }
        else
        {
            // アセットバンドルがあるならデータバンドルを作って情報を設定
            AutoBind = go.AddComponent<cGraphicAutoBind>();
            AutoBind.AssetBundleName = asset_bundle_name;
            AutoBind.AssetName = asset_name;
            // A null sprite_name leaves SpriteName empty, so Notify takes the first loaded sprite;
            // an empty string has the same effect through the setter.
            if (sprite_name != null) { AutoBind.SpriteName = sprite_name; }

            AutoBind.InterruptLoad = true;  // UI のアセットバンドルは、強制割り込みする
            AutoBind.AutoSync = false;
        }

        return AutoBind;
    }

    //───■■─────■■─────■■─────■■─────■■───
    //ローカル
    //───■■─────■■─────■■─────■■─────■■───
    /// <summary>
    /// 自分の持つ情報から読み込む対象を種類別に分ける
    /// </summary>
    private eLoadType GetLoadObjectType()
    {
        // Image is checked first, so a GameObject that has both an Image and a RawImage loads a
        // Sprite.
        var Image = GetComponent<Image>();
        if ( Image != null ) { return eLoadType.Sprite; }

        var RawImage = GetComponent<RawImage>();
        if (RawImage != null) return eLoadType.Texture;

        return eLoadType.Error;
    }

    //───■■─────■■─────■■─────■■─────■■───
    //他クラスから通知 Observer パターンのようなもの
    //───■■─────■■─────■■─────■■─────■■───
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Unity's overloaded equality makes this true for a destroyed component, so notifications
        // that arrive after destruction are ignored.
        if ( this == null ) { return false; }

        if (subject != null && subject.SubjectData != null && subject is cAssetBundleManager)
        {
            // Entries are handled in order, and only GetAssetBundle does work here; error and
            // timeout entries are passed over.
            for (int i = 0; i < subject.SubjectData.Count(); ++i)
            {
                switch (subject.SubjectData[i].Command)
                {
                    case cnxDefine.eSendType.GetAssetBundle:
                        // 画像を差し替え
                        if (Data)
                        {
                            switch (GetLoadObjectType())
                            {
                                case eLoadType.Sprite:
                                    var TargetImage = Data as Image;
                                    if (TargetImage && subject.SubjectData[i].Argument != null && subject.SubjectData[i].Argument.Length > 0)
                                    {
                                        // Example: with SpriteName "icon_b" and loaded objects
                                        // [icon_a, icon_b], icon_a is cleared on the name mismatch
                                        // and the loop stops at icon_b. Null and non-sprite
                                        // entries are skipped, and the names must match exactly.
                                        if ( m_LoadMultiSprite)
                                        {
                                            // 複数スプライトを格納したアセットの場合はスプライト名で指定された物を適用する
                                            Sprite LoadSprite = null;
                                            foreach (object Unit in subject.SubjectData[i].Argument)
                                            {
                                                if (Unit == null) { continue; }
                                                LoadSprite = Unit as Sprite;
                                                if (LoadSprite == null) { continue; }
                                                if (LoadSprite.name != m_SpriteName) { LoadSprite = null; continue; }
                                                break;
                                            }
                                            // If no sprite matched, the placeholder stays in place
                                            // and only a warning is logged.
                                            if ( LoadSprite == null)
                                            {
                                                Debug.LogWarning("[WARNING] " + m_AssetBundleName + "の" + m_AssetName + "に" + m_SpriteName + "が含まれていませんでした。");
                                            }else
                                            {
                                                TargetImage.sprite = LoadSprite;
                                            }
                                        }
                                        else if (subject.SubjectData[i].Argument[0] is Sprite)
                                        {
                                            // ソートはアセットバンドル側が順序基準に並び変えし、こっちは先着順が上位優先されるので特に問題は無い
                                            TargetImage.sprite = subject.SubjectData[i].Argument[0] as Sprite;
                                        }
                                        else
                                        {
                                            Debug.LogWarning("[WARNING] ImageにSpriteを設定できませんでした。(" + AssetBundleName + " : " + AssetName + " : " + SpriteName + ")");
                                        }
                                    }
                                    break;

                                case eLoadType.Texture:
                                    var TargetRawImage = Data as RawImage;
                                    if (TargetRawImage && subject.SubjectData[i].Argument != null && subject.SubjectData[i].Argument.Length > 0 && subject.SubjectData[i].Argument[0] is Texture)
                                    {
                                        // テクスチャは1枚だから先頭だけで問題なし
                                        TargetRawImage.texture = subject.SubjectData[i].Argument[0] as Texture;
                                    }
                                    else
                                    {
                                        Debug.LogWarning("[WARNING] RawImageにTextureを設定できませんでした。(" + AssetBundleName + " : " + AssetName + ")");
                                    }
                                    break;
                            }

                            // シェーダー指定
                            Material Material = Data.material;
                            // Replaces the material's shader with the one that Shader.Find returns
                            // for the same name.
                            if (Data.material && Data.material.shader)
                            {
                                Data.material.shader = Shader.Find(Data.material.shader.name);
                            }
                        }
                        // Reached even when no image was applied or Data is missing, so every
                        // GetAssetBundle entry fires the load-finished callbacks.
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

        // The base handling runs after this class's own work for every subject, including subjects
        // that are not a cAssetBundleManager.
        return base.Notify(subject);
    }
}
