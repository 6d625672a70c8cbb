/*
 * Runs a per-frame scheduler of bool-returning delegates and wraps access to a PlayMakerFSM on the
 * same GameObject. PlayCoroutine appends a delegate under a rising integer ID. Start launches
 * Scheduler, which calls each unpaused, non-null delegate once per frame and drops it the first
 * time it returns true. Stop, Pause, Resume and IsFirstActionCoroutine find entries by ID through
 * GetCoroutineInfo. The FSM helpers send events and read or write typed FSM variables through a
 * name cache; before Awake has found the FSM, they do nothing or return a fixed fallback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * @brief   【クラス】演者クラス
 */ 
[AddComponentMenu("Scripts/Behaviour/Base/Actor")]
public partial class cActor : cMonoBehaviourEx {
    #region 【クラス】コルーチン情報クラス
    /// <summary>
    /// One scheduled entry: its ID, the delegate the Scheduler calls, a pause flag and a first-call
    /// flag.
    /// </summary>
    private sealed class cCoObject
    {
        public cCoObject (int id, Func<bool> function)
        {
            UniqueID = id;
            Function = function;

            // New entries start unpaused, so the next Scheduler pass that reaches them runs them.
            IsWait = false;
            // IsFirstAct stays true through the first call. A delegate that asks
            // IsFirstActionCoroutine with its own ID therefore gets true only during that call;
            // the Scheduler clears the flag after any call that returns false.
            IsFirstAct = true;
        }
       
        public int UniqueID
        {
            get;
            private set;
        }
        public Func<bool> Function
        {
            get;
            private set;
        }
        public bool IsWait
        {
            get;
            set;
        }
        public bool IsFirstAct
        {
            get;
            set;
        }
    }
    #endregion

    #region 【公開プロパティ】

    #region 【プロパティ】コルーチンID(ID_NONE)
    /// <summary>
    /// PlayCoroutine hands out IDs from 0 upward, so -1 marks "no routine", and GetCoroutineInfo
    /// returns null for it without searching.
    /// </summary>
    protected const int COROUTINE_ID_NONE = -1;
    #endregion

    #endregion

    #region 【非公開メンバ】
    /// <summary>
    /// Taken from the same GameObject in Awake. While it is null or destroyed, every FSM helper
    /// does nothing or returns its fallback.
    /// </summary>
    protected PlayMakerFSM _PlayMakerFSM;	// 部品：PlayMakerFSM

    /// <summary>
    /// Next ID to hand out. PlayCoroutine returns it and then increments it, so IDs rise in the
    /// order entries are added.
    /// </summary>
    private int _CountCoId;													// 【内部変数】コルーチン用カウンター
    /// <summary>
    /// Entries stay in ascending ID order because new ones are appended and removals never reorder
    /// the list; CountCoroutinesBefore and the Scheduler's index resync depend on that order.
    /// </summary>
    private List<cCoObject> _CoObjectList = new List<cCoObject>();			// 【内部変数】コルーチンリスト

    /// <summary>
    /// Name-to-variable cache filled by GetFsmVariable. Only names found in the FSM are stored, and
    /// entries are never removed.
    /// </summary>
    private Dictionary<string, HutongGames.PlayMaker.NamedVariable> m_RegisterFsmVariable = new Dictionary<string, HutongGames.PlayMaker.NamedVariable>();   // 【内部変数】FSM変数リスト
    #endregion

    #region 【インスタンスメソッド】

    #region 【メソッド】Awake
    /// <summary>
    /// Subclasses that override this must call base.Awake first, as cScene does, or _PlayMakerFSM
    /// is still null when they write FSM values.
    /// </summary>
    protected virtual void Awake()
    {
        _PlayMakerFSM = GetComponent<PlayMakerFSM>();
    }
    #endregion

    #region 【メソッド】Startイベント
    protected virtual void Start()
    {
        // Unity runs Scheduler up to its first yield inside this call. Its first pass therefore
        // happens now, and routines added after base.Start, like cAutoBind's, first run on the
        // next frame.
        StartCoroutine(Scheduler());
    }
    #endregion

    #region 【メソッド】コルーチンを呼び出す
    /// <summary>
    /// コルーチンを呼び出します
    /// </summary>
    /// <param name="function">コルーチンとして動作するfunction</param>
    /// <return>コルーチンとして動作するfunctionのID</return>
    public int PlayCoroutine(Func<bool> function)
    {
        // The entry is appended before the ID is returned and incremented. For example, with
        // _CountCoId at 3 the entry gets ID 3, the caller receives 3, and the counter becomes 4.
        // The delegate is not called here.
        _CoObjectList.Add(new cCoObject(_CountCoId, function));
        return _CountCoId++;
    }
    #endregion

    #region 【メソッド】コルーチンを終了させる
    /// <summary>
    /// コルーチンを終了させます
    /// </summary>
    /// <param name="id">IDを指定</param>
    public void StopCoroutine (int id)
    {
        int index;
        // The index is needed for RemoveAt. An unknown ID, an already finished one, or
        // COROUTINE_ID_NONE leaves the list untouched.
        cCoObject coinfo = GetCoroutineInfo (id, out index);

        if (coinfo == null || index == COROUTINE_ID_NONE) {
            return;
        }

        _CoObjectList.RemoveAt (index);
    }
    #endregion

    #region 【メソッド】コルーチンを一時停止する
    /// <summary>
    /// コルーチンを一時停止します
    /// </summary>
    /// <param name="id">IDを指定</param>
    public void PauseCoroutine (int id)
    {
        cCoObject coinfo = GetCoroutineInfo (id);

        if (coinfo == null) {
            return;
        }

        // A paused entry stays in the list and keeps its IsFirstAct value; the Scheduler skips it
        // until ResumeCoroutine clears the flag. Unknown IDs are ignored here and in
        // ResumeCoroutine.
        coinfo.IsWait = true;
    }
    #endregion

    #region 【メソッド】コルーチンを再開する
    /// <summary>
    /// コルーチンを再開します
    /// </summary>
    /// <param name="id">IDを指定</param>
    public void ResumeCoroutine (int id)
    {
        cCoObject coinfo = GetCoroutineInfo (id);

        if (coinfo == null) {
            return;
        }

        coinfo.IsWait = false;
    }
    #endregion

    #region 【メソッド】コルーチンが初回アクションか判定する
    /// <summary>
    /// Returns false both after the entry's first call has returned false and for an ID no longer
    /// in the list, such as a finished routine, so false alone does not tell these cases apart.
    /// </summary>
    public bool IsFirstActionCoroutine (int id)
    {
        cCoObject coinfo = GetCoroutineInfo (id);

        if (coinfo == null) {
            return false;
        }

        return coinfo.IsFirstAct;
    }
    #endregion

    #region 【メソッド】FSMの状態を遷移します
    /// <summary>
    /// FSMの状態を遷移します
    /// </summary>
    /// <param name="name">遷移名を指定します</param>
    public void TransitionFSM(string name)
    {
        // Unity's bool conversion is false for a missing or destroyed component, so in that case
        // the event is dropped silently.
        if (_PlayMakerFSM) {
            _PlayMakerFSM.SendEvent(name);
        }
    }
    #endregion

    #region 【メソッド】FSM変数の取得
    /// <summary>
    /// FSM変数を名前で取得 (m_RegisterFsmVariable に覚えておく). Null without an FSM, for an unknown
    /// name, or when the variable is of another type.
    /// </summary>
    private T GetFsmVariable<T>(string name) where T : HutongGames.PlayMaker.NamedVariable
    {
        HutongGames.PlayMaker.NamedVariable variable;
        // The cache is keyed by name only and the type check happens on return, so one cached
        // variable answers lookups for any T.
        if (!m_RegisterFsmVariable.TryGetValue(name, out variable))
        {
            if (!_PlayMakerFSM) { return null; }
            variable = _PlayMakerFSM.FsmVariables.GetVariable(name);
            // A missing name is not cached, so asking for it again repeats the FSM lookup.
            if (variable == null) { return null; }
            m_RegisterFsmVariable[name] = variable;
        }
        // A type mismatch gives null. For example, GetIntFSM on a float variable gets null here
        // and falls back to 0.
        return variable as T;
    }
    #endregion

    #region 【メソッド】MasterDataをFSMへ値を設定する

    #region int型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, int value)
    {
        // Each setter overload writes only when a variable of the matching Fsm type exists under
        // the name; otherwise the value is dropped with no error.
        HutongGames.PlayMaker.FsmInt data = GetFsmVariable<HutongGames.PlayMaker.FsmInt> (name);	
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region float型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, float value)
    {
        HutongGames.PlayMaker.FsmFloat data = GetFsmVariable<HutongGames.PlayMaker.FsmFloat> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion
    #region bool型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, bool value)
    {
        HutongGames.PlayMaker.FsmBool data = GetFsmVariable<HutongGames.PlayMaker.FsmBool> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region GameObject型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, GameObject value)
    {
        HutongGames.PlayMaker.FsmGameObject data = GetFsmVariable<HutongGames.PlayMaker.FsmGameObject> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region string型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, string value)
    {
        HutongGames.PlayMaker.FsmString data = GetFsmVariable<HutongGames.PlayMaker.FsmString> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Vector2型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Vector2 value)
    {
        HutongGames.PlayMaker.FsmVector2 data = GetFsmVariable<HutongGames.PlayMaker.FsmVector2> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Vector3型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Vector3 value)
    {
        HutongGames.PlayMaker.FsmVector3 data = GetFsmVariable<HutongGames.PlayMaker.FsmVector3> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Color型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Color value)
    {
        HutongGames.PlayMaker.FsmColor data = GetFsmVariable<HutongGames.PlayMaker.FsmColor> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Rect型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Rect value)
    {
        HutongGames.PlayMaker.FsmRect data = GetFsmVariable<HutongGames.PlayMaker.FsmRect> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Material型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Material value)
    {
        HutongGames.PlayMaker.FsmMaterial data = GetFsmVariable<HutongGames.PlayMaker.FsmMaterial> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Texture型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Texture value)
    {
        HutongGames.PlayMaker.FsmTexture data = GetFsmVariable<HutongGames.PlayMaker.FsmTexture> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Quaternion型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, Quaternion value)
    {
        HutongGames.PlayMaker.FsmQuaternion data = GetFsmVariable<HutongGames.PlayMaker.FsmQuaternion> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #region Object型
    /// <summary>
    /// MasterDataをFSMへ値を設定する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <param name="value">値</param>
    public void SetValueFSM (string name, UnityEngine.Object value)
    {
        HutongGames.PlayMaker.FsmObject data = GetFsmVariable<HutongGames.PlayMaker.FsmObject> (name);
        if (data != null) {
            data.Value = value;
        }
    }
    #endregion

    #endregion
    #region 【メソッド】FSMへ保存された値を出力する

    #region int型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public int GetIntFSM (string name)
    {
        // Every getter starts from a fixed fallback and keeps it when GetFsmVariable returns null.
        // The fallback is zero, false or null for every type except Color and Quaternion.
        int value = 0;	// 初期化はMasterDataIntValueの規定初期値
        HutongGames.PlayMaker.FsmInt data = GetFsmVariable<HutongGames.PlayMaker.FsmInt> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region float型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public float GetFloatFSM (string name)
    {
        float value = 0.0f;	// 初期化はMasterDataFloatValueの規定初期値
        HutongGames.PlayMaker.FsmFloat data = GetFsmVariable<HutongGames.PlayMaker.FsmFloat> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region bool型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public bool GetBoolFSM (string name)
    {
        bool value = false;	// 初期化はMasterDataBoolValueの規定初期値
        HutongGames.PlayMaker.FsmBool data = GetFsmVariable<HutongGames.PlayMaker.FsmBool> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region GameObject型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public GameObject GetGameObjectFSM (string name)
    {
        GameObject value = null;	// 初期化はMasterDataGameObjectValueの規定初期値
        HutongGames.PlayMaker.FsmGameObject data = GetFsmVariable<HutongGames.PlayMaker.FsmGameObject> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region string型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public string GetStringFSM (string name)
    {
        string value = null;	// 初期化はMasterDataStringValueの規定初期値
        HutongGames.PlayMaker.FsmString data = GetFsmVariable<HutongGames.PlayMaker.FsmString> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Vector2型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Vector2 GetVector2SM (string name)
    {
        Vector2 value = Vector2.zero;	// 初期化はMasterDataVector2Valueの規定初期値
        HutongGames.PlayMaker.FsmVector2 data = GetFsmVariable<HutongGames.PlayMaker.FsmVector2> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Vector3型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Vector3 GetVector3FSM (string name)
    {
        Vector3 value = Vector3.zero;	// 初期化はMasterDataVector3Valueの規定初期値
        HutongGames.PlayMaker.FsmVector3 data = GetFsmVariable<HutongGames.PlayMaker.FsmVector3> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Color型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Color GetColorFSM (string name)
    {
        // Here the fallback is white, so a missing colour variable reads as (1,1,1,1) rather than
        // transparent black.
        Color value = Color.white;	// 初期化はMasterDataColorValueの規定初期値
        HutongGames.PlayMaker.FsmColor data = GetFsmVariable<HutongGames.PlayMaker.FsmColor> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Rect型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Rect GetRectFSM (string name)
    {
        Rect value = new Rect ();	// 初期化はMasterDataRectValueの規定初期値
        HutongGames.PlayMaker.FsmRect data = GetFsmVariable<HutongGames.PlayMaker.FsmRect> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Material型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Material GetMaterialFSM (string name)
    {
        Material value = null;	// 初期化はMasterDataMaterialValueの規定初期値
        HutongGames.PlayMaker.FsmMaterial data = GetFsmVariable<HutongGames.PlayMaker.FsmMaterial> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Texture型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Texture GetTextureFSM (string name)
    {
        Texture value = null;	// 初期化はMasterDataTextureValueの規定初期値
        HutongGames.PlayMaker.FsmTexture data = GetFsmVariable<HutongGames.PlayMaker.FsmTexture> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion


    #region Quaternion型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public Quaternion GetQueaternionFSM (string name)
    {
        // The fallback is the identity rotation rather than the all-zero quaternion, so a missing
        // variable still yields a usable rotation.
        Quaternion value = Quaternion.identity;	// 初期化はMasterDataQuaternionValueの規定初期値
        HutongGames.PlayMaker.FsmQuaternion data = GetFsmVariable<HutongGames.PlayMaker.FsmQuaternion> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #region Object型
    /// <summary>
    /// FSMへ保存された値を出力する
    /// </summary>
    /// <param name="name">キー名( xmlで決めた命名規則に従ってください )</param>
    /// <return>値を返します</return>
    public UnityEngine.Object GetObjectFSM (string name)
    {
        UnityEngine.Object value = null;	// 初期化はMasterDataObjectValueの規定初期値
        HutongGames.PlayMaker.FsmObject data = GetFsmVariable<HutongGames.PlayMaker.FsmObject> (name);
        if (data != null) {
            value = data.Value;
        }

        return value;
    }
    #endregion

    #endregion

    #region 【メソッド】region コルーチン情報を取得する
    /// <summary>
    /// コルーチン情報を取得する
    /// </summary>
    /// <param name="id">コルーチンID</param>
    /// <return>コルーチン情報を返す</return>
    private cCoObject GetCoroutineInfo (int id)
    {
        // The found index is discarded; callers that only read or flip flags use this overload.
        int index = COROUTINE_ID_NONE;
        return GetCoroutineInfo (id, out index);
    }

    /// <summary>
    /// コルーチン情報を取得する
    /// </summary>
    /// <param name="id">コルーチンID</param>
    /// <param name="index">インデックス（検索結果を格納用）</param>
    /// <return>見つかったら要素の参照を返す、見つからなかったらnullを返す</return>
    private cCoObject GetCoroutineInfo (int id, out int index)
    {
        index = COROUTINE_ID_NONE;

        // -1 is never issued, so the search is skipped.
        if (id == COROUTINE_ID_NONE) {
            return null;
        }

        for (int idx = _CoObjectList.Count - 1; idx >= 0; idx--) {
            if (_CoObjectList [idx].UniqueID != id) {
                continue;
            }
            index = idx;
            return _CoObjectList [idx];
        }
        return null;
    }
    #endregion

    #region 【メソッド】スプライトアトラスから画像を読み込む
    /// <summary>
    /// Loads every Sprite under the Resources path atlas_name and returns the first whose name
    /// matches SpriteName exactly, case included, or null when none does. The whole set is loaded
    /// again on every call.
    /// </summary>
    public Sprite GetAtlasSprite (string atlas_name, string SpriteName)
    {
        Sprite[] sprites = Resources.LoadAll <Sprite> (atlas_name);
        return System.Array.Find (sprites, (sprite) => sprite.name.Equals (SpriteName));
    }
    #endregion

    /// <summary>
    /// Returns how many routines registered before the given id are still in the list.
    /// </summary>
    private int CountCoroutinesBefore (int id)
    {
        // Counts from the front while IDs are smaller. Because the list is in ascending ID order,
        // this equals the entry's current position, or the position it had before removal.
        // Example: IDs [1,4,9] with id 9 give 2, and with 9 removed, [1,4] still give 2.
        int count = 0;
        while (count < _CoObjectList.Count && _CoObjectList [count].UniqueID < id) {
            count++;
        }
        return count;
    }

    #region 【メソッド】スケジューラ
    /// <summary>
    /// Unity coroutine that loops forever, making one pass over the list per frame. Each pass skips
    /// paused entries and entries without a delegate and calls the rest once.
    /// </summary>
    IEnumerator Scheduler ()
    {
        while (true) {
            // The list is walked back to front, so removing the current entry does not shift
            // entries that have not been visited yet.
            for (int idx = _CoObjectList.Count - 1; idx >= 0; idx--) {

                if (_CoObjectList [idx] == null) {
                    _CoObjectList.RemoveAt (idx);
                }

                // 待機中なら実行しない
                if (_CoObjectList [idx].IsWait) {
                    continue;
                }

                // コルーチンデリゲートが登録されているか
                if (_CoObjectList [idx].Function != null) {
                    // コルーチンデリゲートを実行
                    cCoObject co = _CoObjectList [idx];
                    // A true result means finished, and the entry is removed by reference because
                    // the delegate may have added or removed entries and shifted its position. A
                    // false result keeps the entry and ends its first-call phase.
                    if (co.Function ()) {
                        // コルーチンデリゲートの実行完了(true)なら、リストから削除
                        _CoObjectList.Remove (co);
                    } else {
                        co.IsFirstAct = false;
                    }
                    // Resyncs idx to the entry's position so that idx-- reaches the entry just
                    // before it, even if the delegate stopped earlier ones. Example: IDs [3,4,7];
                    // 7 runs, stops 3 and returns true, leaving [4]; the count before 7 is 1,
                    // idx-- gives 0, and 4 still runs. A stale idx of 2 would point past the
                    // shortened list. Entries added during the call sit after it and wait for the
                    // next frame.
                    idx = CountCoroutinesBefore (co.UniqueID);

                }
            }

            // Resumes on the next frame. The loop never ends, so it runs until Unity stops this
            // object's coroutines, for example when the GameObject is deactivated or destroyed.
            yield return null;
        }
    }
    #endregion
    #endregion

}
