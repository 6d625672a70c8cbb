/*
 * Abstract UI component that plays a sound when one chosen kind of pointer, selection or
 * navigation event reaches its GameObject. Each handler maps its event to an eTrigger value and
 * calls PlayWithCheck. PlayWithCheck calls the subclass's Play only when the component is enabled,
 * any Button on the object is enabled, and the value equals m_Trigger. Stop, Pause, Resume and the
 * live Volume and Pitch setters pass m_SoundId to cSystem.AudioMgr. Listeners added through the
 * PlayEvent methods receive the same ID from CallPlayEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Library.Common;

/**
 * @brief   【ベースクラス】UI音鳴らし汎用クラス
 *          継承して使用してください
 */
[DisallowMultipleComponent]
[AddComponentMenu ("Scripts/Behaviour/Base/UISound")]
public abstract class cUiSound : cMonoBehaviourEx, 
             IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
             IMoveHandler, ISelectHandler, IDeselectHandler, IUpdateSelectedHandler,
             ISubmitHandler, ICancelHandler {

    [SerializeField]
    protected bool m_UseData;           // 部品：データ使用フラグ

    [SerializeField]
    protected AudioSource m_SoundData;   // 部品：プレイ時に使用するオーディオソース

    [SerializeField]
    protected string m_AssetBundleName; // 部品：アセットバンドル名
    [SerializeField]
    protected string m_SoundName;       // 部品：使用する音の名前

    /// <summary>
    /// Only the event matching this value plays. The default is Click, so the other handlers do
    /// nothing until Trigger is changed.
    /// </summary>
    [SerializeField]
    protected Library.Common.cnxDefine.eTrigger m_Trigger = Library.Common.cnxDefine.eTrigger.Click;  // 部品：起動トリガ

    /// <summary>
    /// Range attributes limit only Inspector editing. From code, Volume and Pitch are clamped to
    /// the same ranges by their setters, while Delay only has a lower bound.
    /// </summary>
    [SerializeField]
    [Range (0f, 1f)]
    protected float m_Volume = 1;       // 部品：音量
    [SerializeField]
    [Range (-3f, 3f)]
    protected float m_Pitch = 1;        // 部品：再生速度
    [SerializeField]
    [Range (0f, 100f)]
    protected float m_Delay = 0;        // 部品：再生ディレイ時間
    

    /// <summary>
    /// Stays -1 until a subclass stores a played sound's ID; controls used before that pass -1 to
    /// AudioMgr.
    /// </summary>
    protected int m_SoundId = -1;       // 【内部変数】再生した音のID

    /// <summary>
    /// Not serialized, so listeners exist only at runtime and are added through the PlayEvent
    /// methods.
    /// </summary>
    cPlayCallBack m_OnPlayEvent = new cPlayCallBack ();    // 部品：再生開始時のコールバック

    #region 【クラス】cPlayCallBack
    /// <summary>
    /// Concrete UnityEvent&lt;int&gt;; its listeners receive m_SoundId.
    /// </summary>
    sealed class cPlayCallBack : UnityEvent<int> { }
    #endregion

    #region 【プロパティ】

    #region 【プロパティ】アセットバンドル名
    /// <summary>
    /// アセットバンドル名のセット
    /// </summary>
    public string AssetBundleName {
        set {
            m_AssetBundleName = value;
        }
    }
    #endregion

    #region 【プロパティ】サウンド名
    /// <summary>
    /// サウンド名のセット
    /// </summary>
    public string SoundName {
        set {
            m_SoundName = value;
        }
    }
    #endregion

    #region 【プロパティ】起動トリガー
    /// <summary>
    /// 起動トリガーの設定を行う
    /// </summary>
    public Library.Common.cnxDefine.eTrigger Trigger {
        get {
            return m_Trigger;
        }
        set {
            m_Trigger = value;
        }
    }
    #endregion

    #region 【プロパティ】ボリューム
    /// <summary>
    /// ボリュームの設定を行う
    /// </summary>
    public float Volume {
        get {
            return m_Volume;
        }
        // Example: 1.4 is stored as 1 and -0.2 as 0, and the clamped value is then sent to
        // AudioMgr for the current m_SoundId.
        set {
            // 音量をリアルタイム変更して試す場合
            m_Volume = Mathf.Clamp01 (value);
            cSystem.AudioMgr.SetVolume (m_SoundId, m_Volume);
        }
    }
    /// <summary>
    /// ボリュームの設定を行う
    /// </summary>
    public float RegisterVolume {
        // Uses the same clamp as Volume but sends nothing to AudioMgr; only the stored value
        // changes.
        set {
            // 事前登録するバージョン
            m_Volume = Mathf.Clamp01 (value);
        }
    }
    #endregion

    #region 【プロパティ】ピッチ(再生速度)
    /// <summary>
    /// ピッチ(再生速度)の設定を行う
    /// </summary>
    public float Pitch {
        get {
            return m_Pitch;
        }
        // Clamps to the range -3 to 3, so 5 becomes 3 and -4 becomes -3, before sending to
        // AudioMgr; RegisterPitch clamps the same way without sending.
        set {
            // ピッチをリアルタイム変更して試す場合
            m_Pitch = Mathf.Max (-3f, Mathf.Min (3f, value));
            cSystem.AudioMgr.SetPitch (m_SoundId, m_Pitch);
        }
    }
    /// <summary>
    /// ピッチ(再生速度)の設定を行う
    /// </summary>
    public float RegisterPitch {
        set {
            // 事前登録するバージョン
            m_Pitch = Mathf.Max (-3f, Mathf.Min (3f, value));
        }
    }
    #endregion

    #region 【プロパティ】ディレイ時間
    /// <summary>
    /// ディレイ時間の設定取得を行う
    /// </summary>
    public float Delay
    {
        get {
            return m_Delay;
        }
        // Only a lower bound applies: negatives become 0, while values above the Inspector's 100
        // are kept.
        set {
            // ディレイ時間の設定をリアルタイムで試す場合
            m_Delay = Mathf.Max (0, value);
        }
    }
    #endregion

    #region 【プロパティ】Private プロパティ 再生可能状態取得

    /// <summary>
    /// Button.enabled is the component's enabled flag, not its interactable state, so an enabled
    /// but non-interactable Button still allows playback. GetComponent runs on every check.
    /// </summary>
    bool CanPlay {
        get {
            // サウンドのコンポーネントが無効化されていたら再生できない
            if (enabled == false)
                return false;

            // サウンドにボタンがアタッチされていたら、ボタンが有効化されているかチェックする
            Button soundButton = GetComponent<Button>();
            return soundButton == null || soundButton.enabled;
        }
    }
    #endregion
    #endregion

    #region 【インスタンスメソッド】

    #region 【メソッド】再生チェック
    /// <summary>
    /// 再生チェック
    /// </summary>
    /// <param name="trigger">起動条件</param>
    void PlayWithCheck (Library.Common.cnxDefine.eTrigger trigger)
    {
        // 再生可能、かつトリガーが設定されているトリガーと同じなら再生する
        if (CanPlay && trigger == m_Trigger) {
            Play ();
        }
    }
    #endregion

    #region 【メソッド】ストップ
    /// <summary>
    /// ストップ
    /// </summary>
    public void Stop ()
    {
        // Stop, Pause and Resume act on whichever ID m_SoundId holds at the moment of the call.
        cSystem.AudioMgr.Stop (m_SoundId);
    }
    #endregion

    #region 【メソッド】ポーズ
    /// <summary>
    /// ポーズ
    /// </summary>
    public void Pause ()
    {
        cSystem.AudioMgr.Pause (m_SoundId);
    }
    #endregion

    #region 【メソッド】リジューム
    /// <summary>
    /// リジューム
    /// </summary>
    public void Resume ()
    {
        cSystem.AudioMgr.Resume (m_SoundId);
    }

    #endregion
    #region 【メソッド】通知受取時用コールバック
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
    #endregion

    // 以下Unity標準機能から実行されるイベント
    #region 【メソッド】ポインターエンター(IPointerEnterHandler)
    /// <summary>
    /// ポインターエンター
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnPointerEnter (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.HoverEnter);
    }
    #endregion

    #region 【メソッド】ポインターリーブ(IPointerExitHandler)
    /// <summary>
    /// ポインターリーブ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnPointerExit (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.HoverLeave);
    }
    #endregion

    #region 【メソッド】ポインターダウン(IPointerDownHandler)
    /// <summary>
    /// ポインターダウン
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnPointerDown (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.PressDown);
    }
    #endregion

    #region 【メソッド】ポインターアップ(IPointerUpHandler)
    /// <summary>
    /// ポインターアップ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnPointerUp (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.PressUp);
    }
    #endregion

    #region 【メソッド】クリック(IPointerClickHandler)
    /// <summary>
    /// クリック
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnPointerClick (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Click);
    }
    #endregion

    #region 【メソッド】ビギンドラッグ(cnxDefine.eTrigger.DragEnter)
    /// <summary>
    /// ビギンドラッグ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnBeginDrag (PointerEventData e)
    {
        // The drag, drop and scroll handlers are not among the interfaces this class declares, so
        // the event system calls them only if a subclass adds the matching handler interfaces;
        // otherwise they run only when called directly.
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.DragEnter);
    }
    #endregion

    #region 【メソッド】エンドドラッグ(cnxDefine.eTrigger.DragLeave)
    /// <summary>
    /// エンドドラッグ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnEndDrag (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.DragLeave);
    }
    #endregion

    #region 【メソッド】ドラッグ(cnxDefine.eTrigger.DragOver)
    /// <summary>
    /// ドラッグ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnDrag (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.DragOver);
    }
    #endregion

    #region 【メソッド】ドロップ(cnxDefine.eTrigger.DragDrop)
    /// <summary>
    /// ドロップ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnDrop (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.DragDrop);
    }
    #endregion

    #region 【メソッド】スクロール(cnxDefine.eTrigger.Scroll)
    /// <summary>
    /// スクロール
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnScroll (PointerEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Scroll);
    }
    #endregion

    #region 【メソッド】ムーブ(cnxDefine.eTrigger.Move)
    /// <summary>
    /// ムーブ
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnMove (AxisEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Move);
    }
    #endregion

    #region 【メソッド】オンセレクト(cnxDefine.eTrigger.SelectEnter)
    /// <summary>
    /// オンセレクト
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnSelect (BaseEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.SelectEnter);
    }
    #endregion

    #region 【メソッド】オンデセレクト(cnxDefine.eTrigger.SelectLeave)
    /// <summary>
    /// オンデセレクト
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnDeselect (BaseEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.SelectLeave);
    }
    #endregion

    #region 【メソッド】オンアップデート(cnxDefine.eTrigger.Select)
    /// <summary>
    /// オンアップデート
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnUpdateSelected (BaseEventData e)
    {
        // Unity calls OnUpdateSelected every frame while the object is selected, so with the
        // Select trigger, Play runs every frame for as long as the selection lasts.
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Select);
    }
    #endregion

    #region 【メソッド】サブミット(cnxDefine.eTrigger.Submit)
    /// <summary>
    /// サブミット
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnSubmit (BaseEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Submit);
    }
    #endregion

    #region 【メソッド】キャンセル(cnxDefine.eTrigger.Cancel)
    /// <summary>
    /// キャンセル
    /// </summary>
    /// <param name="e">イベントデータ</param>
    public void OnCancel (BaseEventData e)
    {
        PlayWithCheck (Library.Common.cnxDefine.eTrigger.Cancel);
    }
    #endregion

    #region 【メソッド】再生イベントの発火
    /// <summary>
    /// 再生イベントの発火
    /// </summary>
    protected void CallPlayEvent ()
    {
        // Protected, so only subclasses can fire it; listeners receive the current m_SoundId.
        m_OnPlayEvent.Invoke (m_SoundId);
    }
    #endregion

    #region 【メソッド】再生イベントを全消し
    /// <summary>
    /// 再生イベントを全消し
    /// </summary>
    public void ClearPlayEvent ()
    {
        // 全消し
        m_OnPlayEvent.RemoveAllListeners ();
    }
    #endregion

    #region 【メソッド】再生イベントをセット(既存は全消し)
    /// <summary>
    /// 再生イベントをセット(既存は全消し)
    /// </summary>
    /// <param name="calls">再生ごとの処理</param>
    public void SetPlayEvent (params UnityAction<int>[] calls)
    {
        // Clearing first drops all earlier listeners; passing a null array therefore leaves the
        // event empty.
        ClearPlayEvent ();
        AddPlayEvent (calls);
    }
    #endregion

    #region 【メソッド】再生イベントを追加
    /// <summary>
    /// 再生イベントを追加
    /// </summary>
    /// <param name="calls">再生ごとの処理</param>
    public void AddPlayEvent (params UnityAction<int>[] calls)
    {
        // A null array or null entries are skipped rather than throwing.
        if (calls != null) {
            foreach (UnityAction<int> call in calls) {
                if (call != null) {
                    m_OnPlayEvent.AddListener (call);
                }
            }
        }
    }
    #endregion

    #region 【メソッド】再生イベントを削除
    /// <summary>
    /// 再生イベントを削除
    /// </summary>
    /// <param name="calls">再生ごとの処理</param>
    public void RemovePlayEvent (params UnityAction<int>[] calls)
    {
        if (calls != null) {
            foreach (UnityAction<int> call in calls) {
                if (call != null) {
                    // Null entries are skipped in the same way as in AddPlayEvent.
                    m_OnPlayEvent.RemoveListener (call);
                }
            }
        }
    }
    #endregion

    #endregion
    #region 【インスタンスメソッド】【抽象メソッド】 
    #region 【メソッド】再生
    /// <summary>
    /// Subclasses implement playback here. Storing the sound's ID in m_SoundId is what lets Stop,
    /// Pause, Resume, Volume and Pitch reach it, and CallPlayEvent passes that ID to listeners.
    /// </summary>
    public abstract void Play ();

    #endregion
    #endregion
}
