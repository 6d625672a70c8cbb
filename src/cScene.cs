/*
 * Abstract base for scene root actors. Awake makes sure a System object with cSystem exists, gives
 * cSystem the scene define data, writes editor and debug flags into the FSM, and finds the fade
 * image. Start asks the server manager for domain and app-version data when that has not been
 * done. Each frame it spawns a tap effect at new touches. It shows and hides a connect or loading
 * area through FSM events and tracks pop-ups by ID. From Notify it decides whether
 * OnTransitionTitleOrLogo goes to Logo or Title.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

/**
 * @brief   【クラス】シーン最上位クラス。遷移方法はここに記述
 */ 
public abstract class cScene : cActor {
    /// <summary>
    /// Found or created in Awake; Start contacts the server only when it is set.
    /// </summary>
    private cSystem m_System;
    
    [SerializeField]
    private cStringSetting m_DefineData;                     // 部品：システムデータ定義
    
    [SerializeField]
    protected GameObject m_TemporaryPlace;  // 父親が決まらなかったプレファブインスタンス生成用

    // モーダルレス機構
    [Header("ポップアップ関連")]
    [SerializeField]
    cPopup m_GeneralPurposePopup;         // 部品：モーダルレスポップアップ（汎用的に使い回す）
    [SerializeField]
    Canvas m_PopupTarget;                 // 部品：モーダルレスポップアップを生成するターゲットオブジェクト

    [Header("タップ演出")]
    [SerializeField]
    RectTransform m_TapEffect;            // 部品：演出用プレファブ
    [SerializeField]
    RectTransform m_TapCanvas;            // 部品：生成canvas
    
    [SerializeField]
    PlayMakerFSM m_ConnectArea;           // 部品：接続範囲オブジェクト
    /// <summary>
    /// True while one of the four connect or loading views is shown. It lets InvisibleConnect send
    /// TRANSITION only once, and it makes each Visible method hide the old view before showing a
    /// new one.
    /// </summary>
    bool _IsViewConnect;                 // 【内部変数】接続範囲を見ているか

    // モーダルレス機構用の変数
    Dictionary<int, cPopup> _PopupContainer = new Dictionary<int, cPopup>();
    /// <summary>
    /// Next pop-up ID, starting at 0; both the _PopupContainer keys and each pop-up's UniqueID come
    /// from it.
    /// </summary>
    int _PopupIdCounter;
    cFade _FadeObject;

    /// <summary>
    /// Set by Notify from server notifications and read by OnTransitionTitleOrLogo: true leads to
    /// the Logo scene, false to Title.
    /// </summary>
    bool _IsSessionError;

    /// <summary>
    /// Counts pop-ups created through CreateGeneralPurposePopup whose OnDestroy notification has
    /// not yet arrived.
    /// </summary>
    public int CurrentPopupCount
    {
        get
        {
            return _PopupContainer != null ? _PopupContainer.Count : 0;
        }
    }

    /// <summary>
    /// Unity message after a level loads. cSystem.CollectGarbage runs before this scene becomes
    /// SceneCtrl.Scene and the default frame rate is applied.
    /// </summary>
    protected virtual void OnLevelWasLoaded (int level)
    {
        cSystem.CollectGarbage (true);

        // シーンに反映
        cSystem.SceneCtrl.Scene = this;

        // 適用FPS変更
        cSystem.SceneCtrl.SetFrameRate (Library.Common.cnxDefine.DEFAULT_FPS);

    }

    /// <summary>
    /// Awakeイベント
    /// </summary>
	protected override void Awake ()
    {
        // Must come first, since it fills _PlayMakerFSM, which the SetValueFSM calls below need.
        base.Awake ();

        // 各シーンは起動するとき、一番最初にシステムが機能しているか確認する
        GameObject system = GameObject.Find ("System(Clone)");
        // Falls back from an instantiated prefab named System(Clone) to a plain System object, and
        // only when neither exists creates one with a cSystem component.
        if (!system) {
            system = GameObject.Find ("System");
        }
        if (!system) {
            system = new GameObject ("System");
            system.AddComponent<cSystem> ();
        }

        // 取得できた時だけデータを確保
        if (system) {
            m_System = system.GetComponent <cSystem> ();
        }

        // シーンにシステム設定データを適用
        cSystem.SceneDefine = m_DefineData;  

        // FSM側の準備
        if (_PlayMakerFSM != null) {
            // Editorならデバッグ機能使用可能
            SetValueFSM ("IsEditor", Application.isEditor);
            // Both flags go through the bool overload, so they are written only if the FSM has
            // bool variables with these exact names.
            SetValueFSM ("IsDebugBuild", Debug.isDebugBuild);
        }

        // The path is relative to this transform. Without a Fade/Image child, _FadeObject stays
        // null and is passed to the connect-error check as null.
        Transform imageTransform = transform.Find("Fade/Image");
        if (imageTransform)
        {
            _FadeObject = imageTransform.GetComponent<cFade>();
        }
    }

    /// <summary>
    /// Startイベント
    /// </summary>
	protected override void Start()
    {
        // After the scheduler starts, the domain and app-version requests go out only when
        // m_System is set and IsInitDomain is still false, so once that flag is true, later scenes
        // skip both.
        base.Start();

        // ドメイン情報が未取得なら取得する
        if ((m_System != null) && !cSystem.ServerMgr.IsInitDomain)
        {
            // ドメイン情報取得
            cSystem.ServerMgr.Connect_GlobalDomain();

            // App仕様確認
            cSystem.ServerMgr.Connect_GlobalAppVersion(m_System);
        }
    }

    protected virtual void Update ()
    {
        // 演出用のタップ情報を更新
        UpdateTapEffect ();
    }

    /// <summary>
    /// 演出用のタップ情報を更新
    /// </summary>
    void UpdateTapEffect ()
    {
        if (m_TapCanvas == null || m_TapEffect == null) {
            return;
        }

        // Only touches in the Began phase spawn an effect, so each tap yields one instance; mouse
        // clicks do not appear in Input.touches.
        foreach (Touch touch in Input.touches) {
            if (touch.phase == TouchPhase.Began) {
                RectTransform rect = Instantiate (m_TapEffect);
                rect.SafeSetParent (m_TapCanvas);

                // Pixel coordinates are scaled to the canvas size. Example: on a 1080x1920 screen
                // with a 720x1280 canvas, a touch at (540,960) becomes (360,640).
                Vector2 position = touch.position;

                // 座標変換
                position.x = position.x / Screen.width * m_TapCanvas.sizeDelta.x;
                position.y = position.y / Screen.height * m_TapCanvas.sizeDelta.y;

                // タップ位置にセット
                rect.SetAnchoredPosition (position);
            }
        }
    }

    /// <summary>
    /// 接続範囲を表示する
    /// </summary>
    public void VisibleConnectWithTouchOK ()
    {
        if (m_ConnectArea == null) {
            return;
        }

        // 既に見てたら一度無かったことにしてから接続オブジェクトを出す
        if (_IsViewConnect) {
            InvisibleConnect ();
        }

        // SWITCH_2 is the connect view with touch OK. The other Visible methods send SWITCH_1 for
        // connect with touch NG, SWITCH_4 for loading with touch OK and SWITCH_3 for loading with
        // touch NG.
        m_ConnectArea.SendEvent ("SWITCH_2");
        _IsViewConnect = true;
    }

    /// <summary>
    /// 接続範囲を表示する
    /// </summary>
    public void VisibleConnectWithTouchNG ()
    {
        if (m_ConnectArea == null) {
            return;
        }

        // 既に見てたら一度無かったことにしてから接続オブジェクトを出す
        if (_IsViewConnect) {
            InvisibleConnect ();
        }

        m_ConnectArea.SendEvent ("SWITCH_1");
        _IsViewConnect = true;
    }

    /// <summary>
    /// ローディングを表示する
    /// </summary>
    public void VisibleLoadingWithTouchOK ()
    {
        if (m_ConnectArea == null) {
            return;
        }

        // 既に見てたら一度無かったことにしてから接続オブジェクトを出す
        if (_IsViewConnect) {
            InvisibleConnect ();
        }

        m_ConnectArea.SendEvent ("SWITCH_4");
        _IsViewConnect = true;
    }

    /// <summary>
    /// ローディングを表示する
    /// </summary>
    public void VisibleLoadingWithTouchNG ()
    {
        if (m_ConnectArea == null) {
            return;
        }

        // 既に見てたら一度無かったことにしてから接続オブジェクトを出す
        if (_IsViewConnect) {
            InvisibleConnect ();
        }

        m_ConnectArea.SendEvent ("SWITCH_3");
        _IsViewConnect = true;
    }

    /// <summary>
    /// 接続範囲を非表示する
    /// </summary>
    public void InvisibleConnect ()
    {
        if (m_ConnectArea == null || !_IsViewConnect) {
            return;
        }

        // The same TRANSITION event is sent whichever of the four views was shown.
        m_ConnectArea.SendEvent ("TRANSITION");
        _IsViewConnect = false;
    }


    /// <summary>
    /// タイトルへ戻る（演出有り）
    /// </summary>
    public void MainSceneBack ()
    {
        // Sends BACK to the scene registered in SceneCtrl, which is not necessarily this instance.
        cSystem.SceneCtrl.Scene.TransitionFSM ("BACK");
    }

    public cPopup CreateGeneralPurposePopup()
    {
        if (!m_GeneralPurposePopup) { return null; }

        // 同一の要素は許可しない
        if (m_PopupTarget.transform.Find("GeneralPurposePopup(Clone)") != null)
        {
            // When a clone already exists, a call destroys it and returns null instead of making a
            // second one, so repeated calls alternate; callers must handle null.
            Destroy(m_PopupTarget.transform.Find("GeneralPurposePopup(Clone)").gameObject);
            return null;
        }
        cPopup newPopup = Instantiate(m_GeneralPurposePopup);
        // The key is the counter value before the increment below. For example, with
        // _PopupIdCounter at 2 the pop-up is stored under 2, gets UniqueID 2, and the counter
        // becomes 3.
        _PopupContainer.Add(_PopupIdCounter, newPopup);

        if (m_PopupTarget)
        {
            newPopup.SafeSetParent(m_PopupTarget);
        }

        // Registering this scene as observer lets Notify receive the pop-up's OnDestroy and drop
        // it from _PopupContainer.
        newPopup.AttachObserver (this);
        
        newPopup.UniqueID = _PopupIdCounter++;

        return newPopup;
    }

    public bool IsShowingPopup(string key)
    {
        // Matches by UniqueKey against active pop-ups anywhere under m_PopupTarget, including ones
        // not created through CreateGeneralPurposePopup; inactive ones are not found.
        cPopup[] popups = m_PopupTarget.GetComponentsInChildren<cPopup>();
        foreach (var popup in popups)
        {
            if (popup.UniqueKey == key)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 通知受取時用コールバック
    /// </summary>
    public override bool Notify (cMonoBehaviourEx subject)
    {
        // A false result ends handling here; the last argument tells the check whether this is the
        // maintenance scene.
        if (!cUtility.CheckNotifyConnectError (subject, _FadeObject, this is cSceneMaintenance)) {
            return false;
        }

        if (subject && (subject.SubjectData != null)) {
            if (subject is cServerConnectManager) {
                for (int i = 0; i < subject.SubjectData.Count(); i++) {
                    switch (subject.SubjectData[i].Command) {
					case cnxDefine.eSendType.ServerError:
						{//セッションError 無限ループ対策
							int num;
							// Each ServerError overwrites the flag. It is true only when the
							// SESSION_ERROR_CODE define parses as an int equal to Argument[3]:
							// with the define "7" and Argument[3] 7 it is true, and a define that
							// does not parse gives false.
							_IsSessionError = int.TryParse(cSystem.GlobalDefine.GetValue("SESSION_ERROR_CODE"), out num)
								&& (int)subject.SubjectData[i].Argument [3] == num;
                        } break;
					case cnxDefine.eSendType.AppUpdate:
                        {
                            // An app update clears the flag in the Logo, Transition and Title
                            // scenes and sets it in every other scene, so there the later
                            // transition goes to Logo.
                            _IsSessionError = this is cSceneLogo || this is cSceneTransition || this is cSceneTitle ? false : true;
                        } break;
                    default: break;
                    }
                }
            } else if (subject is cPopup) {
                for (int i = 0; i < subject.SubjectData.Count(); i++) {
                    switch (subject.SubjectData[i].Command) {
					case cnxDefine.eSendType.OnDestroy:
                        {
                            
                            // ポップアップを閉じたときにコンテナから消す
                            if (
                                (subject.SubjectData[i].Argument != null)
                                && (0 < subject.SubjectData[i].Argument.Length)
                                && _PopupContainer.ContainsKey ((int)(subject.SubjectData[i].Argument[0]))
                                ) {
                                // Argument[0] is treated as the pop-up's ID key; an empty argument
                                // list or an unknown key changes nothing.
                                _PopupContainer.Remove ((int)(subject.SubjectData[i].Argument [0]));
                            }
                        } break;
						default:
							break;
                    }
                }
            }
        }

        return base.Notify (subject);
    }

    public void OnTransitionTitleOrLogo()
    {
        if (_IsSessionError)
        {
            cSystem.SceneCtrl.LoadLevel ("Logo", true);   // ロゴシーンへ遷移
        }
        else
        {
            cSystem.SceneCtrl.LoadScene("Title", true, true, false);  // シーンをタイトルへ。
        }
    }

    public void OnEmitSound_Decide()
    { 
        cSystem.AudioMgr.GetValue("Prefab/Audio/SE/se1");
    }

    public void OnEmitSound_Cancel() 
    {
        cSystem.AudioMgr.GetValue("Prefab/Audio/SE/se2");
    }
}
