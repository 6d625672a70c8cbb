#define PLAYMAKER

using System;
using System.Collections;
#if PLAYMAKER
using HutongGames.PlayMaker;
#endif
using UnityEngine;
using UnityEngine.Events;
using Library.Common;
using Library.DesignPattern;
using System.Linq;

[AddComponentMenu("Scripts/Manager/CameraManager")]
public sealed class cCameraManager : cFlyweight<GameObject, string, cCameraManager>
{
    /* ----- [ Enumerator ] ----- */

    enum eNowNew : byte
    {
        Now,
        New
    };

    // チェンジ情報
    private sealed class cChangeInfo
    {
        public string CameraType { get; set; }      // カメラタイプ
        public bool IsChangeActive { get; set; }    // 切り替え時アクティブ切り替え
        public bool IsChangeAudioListener { get; set; } // 切り替え時音声リスナー切り替え
        public float ChangeDelay { get; set; }      // 切り替えるまでの時間
        public bool IgnoreTimeScale { get; set; }  //TimeScaleに依存しないか
    }
    #region フィールド

    // カメラ位置のピボット
    [SerializeField]
    private Transform m_pAxis = null;
    // ターゲットの変更遅延時間
    private float m_fTargetChangeDelayTime = 0f;
    // ターゲットの変更に掛ける時間
    private float m_fTargetChangeTime = 0f;
    // ターゲットの変更の遷移時間
    private float m_fTargetChangeDurationTime = -2f;
    [SerializeField]
    private iTween.EaseType curve = iTween.EaseType.easeOutCubic;
    // ターゲット
    private Transform[] m_pTarget = new Transform[System.Enum.GetNames(typeof(eNowNew)).Length];
    private Vector3[] m_vTargetOffset = new Vector3[System.Enum.GetNames(typeof(eNowNew)).Length];
    private Vector3 m_vTempPosition = Vector3.zero;
    private UnityEvent m_pTargetMoveFinish = new UnityEvent();

    // カメラ切り替え情報コンテナ
    private cChangeInfo m_pChangeInfo = null;

    // 複数ターゲットリスト
    private System.Collections.Generic.List<GameObject> m_lMultiTargetObj
        = new System.Collections.Generic.List<GameObject>();
    private Vector3 m_vMOOffset = new Vector3(0f, 50f, 90f);
    private float m_fMOZoomMin = 1f;
    private float m_fMOZoomMax = 0f;

    private cCameraMain m_pCameraMain = null;

    // チェンジ時のUnityAction
    private static UnityAction<GameObject, bool, bool, string> aep = (g, camera_act, chg_listener, tagName) =>
    {
        if (!g) return;

        var camera = g.GetComponent<Camera>();
        var listener = g.GetComponent<AudioListener>();
        var cam = g.GetComponent<cCamera>();

        if (camera)
        {
            camera.enabled = camera_act; // カメラのアクティブ化
        }
        if (listener)
        {
            listener.enabled = chg_listener; // リスナー切り替え
        }
        if(cam)
        {
            cam.OnChangedMain();
        }

        g.tag = tagName;
        cSystem.AudioMgr.ActiveListener(!chg_listener);
    };

    private Vector3 m_fShake = Vector3.zero;
    private float m_fShakeDefuse;

    #endregion
    #region プロパティ
    /* [ KeyProperty ] */

    public GameObject MainCamera
    {
        get;
        private set;
    }
    /* [ Property ] */

    public cCameraMain pCameraMain
    {
        get
        {
            if (MainCamera != null) m_pCameraMain = MainCamera.GetComponent<cCameraMain>();
            return m_pCameraMain;
        }
    }

    public Vector3 AxisPosition { get { return m_pAxis ? m_pAxis.position : Vector3.zero; } }

    public Transform NowTarget { get { return m_pTarget[(int)eNowNew.Now]; } }

    public Transform NewTarget { get { return m_pTarget[(int)eNowNew.New]; } }
    /// <summary>
    /// カメラ移動完了判定
    /// </summary>
    public bool IsAxisMoveFinished
    {
        get;
        private set;
    }
    public bool IsResetMoveEnable
    {
        get;
        set;
    }
    public bool IsCameraMoveEnable
    {
        get;
        set;
    }
    public GameObject InGoal
    {
        get;
        set;
    }
    #endregion
    #region MonoBehaviour準拠
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        GameObject axis = new GameObject("Axis");
        axis.SafeSetParent(this.transform);
        m_pAxis = axis.transform;
        m_vTempPosition = Vector3.zero;
        InGoal = null;
    }
    /// <summary>
    /// メインスレッド前実走
    /// </summary>
    void Start ()
    {
        IsResetMoveEnable = false;
        IsCameraMoveEnable = false;
        StartCoroutine(this.Action_ChangeCamera());
    }
    // [物理演算スレッド]物理演算前の実走(物理用の更新間隔分実行される)
    void FixedUpdate()
    {
        if (m_pTarget[(int)eNowNew.Now] != null)
        {
            m_vTempPosition = m_pTarget[(int)eNowNew.Now].position;
        }

        if ((m_pTarget[(int)eNowNew.New] != null || m_lMultiTargetObj.Count > 0) &&
           m_fTargetChangeDurationTime < m_fTargetChangeTime ||
           m_fTargetChangeTime == -1f)
        {
            /* ----- [ カメラの移動にかける時間が0ならば瞬時(0秒)にする] ----- */
            if (m_fTargetChangeTime == -1f && this.m_fTargetChangeDelayTime - UnityEngine.Time.deltaTime <= 0f) m_fTargetChangeTime = 0f;

            /* ----- [ 経過時間の取得 ] ----- */
            float delta = UnityEngine.Time.deltaTime;

            /* ----- [ カメラのディレイ時間が残っている場合 ] ----- */
            if (this.m_fTargetChangeDelayTime - delta > 0f)
            {
                this.m_fTargetChangeDelayTime -= delta; // デルタタイムを減算
            }
            /* ----- [ カメラの動作経過時間 + 経過時間 > カメラ動作終了時間の場合 ] ----- */
            else if (this.m_fTargetChangeDurationTime + delta >= this.m_fTargetChangeTime)
            {
                this.m_fTargetChangeDurationTime = this.m_fTargetChangeTime;
                /* ----- [ 直ちにターゲットの位置へカメラを移動 ] ----- */
                if (this.m_pTarget[(int)eNowNew.New] != null)
                {
                    this.m_pAxis.SetPosition(
                        this.m_pTarget[(int)eNowNew.New].position + this.m_vTargetOffset[(int)eNowNew.New] + m_fShake);
                    m_pTarget[(int)eNowNew.Now] = m_pTarget[(int)eNowNew.New];
                    m_pTarget[(int)eNowNew.New] = null;
                    m_vTargetOffset[(int)eNowNew.Now] = m_vTargetOffset[(int)eNowNew.New];
                    m_vTargetOffset[(int)eNowNew.New] = Vector3.zero;
                }
                else if (m_lMultiTargetObj.Count > 0)
                {
                    Vector3 tpos = Vector3.zero;
                    for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i)
                    {
                        if (m_lMultiTargetObj[i] == null) m_lMultiTargetObj.RemoveAt(i);
                        else tpos += m_lMultiTargetObj[i].transform.position;
                    }
                    if (m_lMultiTargetObj.Count > 0) this.m_pAxis.SetPosition(tpos / m_lMultiTargetObj.Count + this.m_vTargetOffset[(int)eNowNew.New] + m_fShake);
                    else this.m_pAxis.SetPosition(this.m_vTargetOffset[(int)eNowNew.New] + m_fShake);
                    m_vTempPosition = tpos / m_lMultiTargetObj.Count + this.m_vTargetOffset[(int)eNowNew.New];
                    m_pTarget[(int)eNowNew.Now] = null;
                    m_pTarget[(int)eNowNew.New] = null;
                    m_vTargetOffset[(int)eNowNew.Now] = Vector3.zero;
                    m_vTargetOffset[(int)eNowNew.New] = Vector3.zero;
                }
                else
                {
                    this.m_pAxis.SetPosition(
                        this.m_vTempPosition + this.m_vTargetOffset[(int)eNowNew.New] + m_fShake);
                }
                this.IsAxisMoveFinished = true;
                if(m_pTargetMoveFinish != null)
                {
                    m_pTargetMoveFinish.Invoke();
                }
            }
            /* ----- [ 上記以外 ] ----- */
            else
            {
                /* ----- [ デルタタイムを経過時間に加算 ] ----- */
                this.m_fTargetChangeDurationTime += delta;
                this.m_fTargetChangeDurationTime = Mathf.Min(this.m_fTargetChangeDurationTime, this.m_fTargetChangeTime);
                /* ----- [ 移動中割合の取得 ] ----- */
                float rate = (this.m_fTargetChangeDurationTime / this.m_fTargetChangeTime);
                /* ----- [ 変更先のターゲットの位置を算出 ] ----- */
                Vector3 p1 = this.m_vTempPosition + this.m_vTargetOffset[(int)eNowNew.Now];
                Vector3 p2 = p1;
                if (m_pTarget[(int)eNowNew.New] != null)
                {
                    p2 = m_pTarget[(int)eNowNew.New].position + m_vTargetOffset[(int)eNowNew.New];
                }
                else if (m_lMultiTargetObj.Count > 0)
                {
                    Vector3 tpos = Vector3.zero;
                    for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i)
                    {
                        if (m_lMultiTargetObj[i] == null) m_lMultiTargetObj.RemoveAt(i);
                        else tpos += m_lMultiTargetObj[i].transform.position;
                    }
                    p2 = tpos / m_lMultiTargetObj.Count + this.m_vTargetOffset[(int)eNowNew.New];
                }
                else
                {
                    p2 = m_vTempPosition + this.m_vTargetOffset[(int)eNowNew.New];
                }
                Vector3 p3 = cUtility.LerpVector3(p1, p2, rate);
                if (!float.IsNaN(p3.x) && !float.IsNaN(p3.y) && !float.IsNaN(p3.z))
                {
                    if (m_pTarget[(int)eNowNew.New] == null)
                    {
                        this.m_pAxis.SetPosition(p3 + m_fShake);
                    }
                }
            }
        }
        else
        {
            /* ----- [ 現在と変更先とも参照が無い場合 ] ----- */
            if (!float.IsNaN(m_vTempPosition.x) && !float.IsNaN(m_vTempPosition.y) && !float.IsNaN(m_vTempPosition.z))
            {
                m_pAxis.SetPosition(m_vTempPosition + m_vTargetOffset[(int)eNowNew.Now] + m_fShake);
            }
            else
            {
                m_pAxis.SetPosition(m_vTargetOffset[(int)eNowNew.Now] + m_fShake);
            }
            this.IsAxisMoveFinished = true;
        }

        if (m_fShake != Vector3.zero)
        {
            m_fShake = m_fShake * -m_fShakeDefuse;
        }
    }
    #endregion

    #region 生成・削除メソッド
    /// <summary>
    /// 生成メソッド
    /// </summary>
    /// <param name="rtti">RTTI</param>
    /// <returns>Prefab.Camera</returns>
    //--------------------------------------------------
    protected override GameObject Creator(string rtti)
    //--------------------------------------------------
    {
        GameObject obj = Resources.Load<GameObject>(rtti);
        if (obj != null)
        {
            obj = cSystem.PrefabFty.Create(obj);
            cCamera cmr = obj.GetComponent<cCamera>();
            if (cmr != null) cmr.Axis = this.m_pAxis;
        }

        if (obj == null)
        {
            obj = GameObject.Find(rtti);
            if (obj != null)
            {
                cCamera cmr = obj.GetComponent<cCamera>();
                if (cmr != null) cmr.Axis = this.m_pAxis;
            }
        }

        if (obj != null) obj.transform.parent = this.transform;

        if (obj != null)
        {
            cCamera cam = obj.GetComponent<cCamera>();
            if (cam == null)
            {
                obj.AddComponent<cCamera>();
            }
        }
        return obj;
    }

    /// <summary>
    /// 削除メソッド(内部のみ使用可)
    /// </summary>
    /// <param name="obj">PlayerID</param>
    //--------------------------------------------------
    protected override void Deletor(ref GameObject obj)
    //--------------------------------------------------
    {
        if (obj == null)
        {
            return;
        }
        cSystem.PrefabFty.Destroy(ref obj);
        obj = null;
    }
    /// <summary>
    /// 破棄メソッド
    /// </summary>
    /// <param name="obj">インスタンスのID</param>
    //--------------------------------------------------
    public override void Dispose(ref GameObject obj)
    //--------------------------------------------------
    {
        /* ----- [ 指定したインスタンスが本体に入っていない場合は削除 ] ----- */
        if (!this.IsContains(ref obj))
        {
            this.Deletor(ref obj);
        }
        /* ----- [ 上記以外は通常のRelease関数で対処 ] ----- */
        else
        {
            this.Release(ref obj, false);
        }
    }
    /// <summary>
    /// 強制破棄メソッド
    /// </summary>
    /// <param name="obj">インスタンスのID</param>
    //--------------------------------------------------
    public override void ForceDispose(ref GameObject obj)
    //--------------------------------------------------
    {
        /* ----- [ 指定したインスタンスが本体に入っていない場合は削除 ] ----- */
        if (!this.IsContains(ref obj))
        {
            this.Deletor(ref obj);
        }
        /* ----- [ 上記以外は強制Release関数で対処 ] ----- */
        else
        {
            this.Release(ref obj, true);
        }
    }
    //------------------------------------------------------
    public override void DisposeAll()
    //------------------------------------------------------
    {
        base.DisposeAll();
        for (int i = this.transform.childCount - 1; i >= 0; --i)
        {
            Transform t = this.transform.GetChild(i);
            if (t == null) continue;
            if (t == this.m_pAxis) continue;
            cSystem.PrefabFty.DestroyImmediate<Transform>(t, false);
        }

        m_vTempPosition = Vector3.zero;
        for (int i = 0; i < Enum.GetNames(typeof(eNowNew)).Length; ++i)
        {
            m_pTarget[i] = null;
            m_vTargetOffset[i] = Vector3.zero;
        }
        if (this.m_pAxis) this.m_pAxis.SetPosition(0f, 0f, 0f);

    }
    #endregion
    #region private メソッド
    /// <summary>
    /// カメラの切り替え
    /// </summary>
    /// <param name="type">カメラの型</param>
    /// <param name="active">アクティブ状態判定変数</param>
    /// <param name="is_change_listener">リスナー切り替え判定</param>
    private void ChangeMainCamera(string type, bool active, bool is_change_listener)
    {
        GameObject obj = this.GetValue(type);

        if (obj == null || this.MainCamera == obj) return;

        if (this.MainCamera != null) aep(this.MainCamera, !active, !is_change_listener, "Untagged");
        this.MainCamera = obj; // 現在のカメラを置換えする
        aep(this.MainCamera, active, is_change_listener, "MainCamera");
    }

    /// <summary>
    /// 負荷をかけず、カメラの位置を更新する
    /// </summary>
    public void SetAxisPosition(Vector3 pos)
    {
        this.m_vTempPosition = pos;
    }
    /// <summary>
    /// カメラを切り替える
    /// </summary>
    /// <param name="type">カメラの型</param>
    /// <param name="active">アクティブ状態判定変数</param>
    /// <param name="is_change_listener">リスナー切り替え判定</param>
    /// <param name="time">切り替える時間</param>
    /// <param name="ignore_time_scale">Timeスケールの影響はあるか</param>
    public void SetMainCamera(string type, bool active = true, bool is_change_listener = false, float time = 0f, bool ignore_time_scale = true)
    {
        if (time == 0f)
        {
            this.ChangeMainCamera(type, active, is_change_listener);
        }
        else
        {
            this.m_pChangeInfo = new cChangeInfo {
                CameraType = type,
                IsChangeActive = active,
                IsChangeAudioListener = is_change_listener,
                ChangeDelay = time < 0f ? 0f : time,
                IgnoreTimeScale = ignore_time_scale
            };
        }
    }

    /// <summary>
    /// カメラ注視点変更
    /// </summary>
    /// <param name="target">交替するターゲット</param>
    /// <param name="time">交替にかける時間</param>
    public void SetTarget(Transform target, float time = 0f, Vector3 offset = default(Vector3), float delay_time = 0f)
    {
        if (MainCamera == null)
        {
            Debug.LogWarning("ターゲットが存在しません。");
            return;
        }
        cCameraMain cmr = MainCamera.GetComponent<cCameraMain>();
        if (cmr != null)
        {
            cmr.StopView();
        }

        /* ----- [ 変更先のターゲットをセット ] ----- */
        m_lMultiTargetObj.Clear();
        this.m_pTarget[(int)eNowNew.New] = target;
        /* ----- [ 移動にかかる時間と移動の遷移時間 ] ----- */
        this.m_fTargetChangeDelayTime = delay_time;
        this.m_fTargetChangeDurationTime = 0f;
        /* ----- [ 移動開始から終了までにかける時間の設定 ] ----- */
        this.m_fTargetChangeTime = time == 0f ? -1f : time;
        /* ----- [ 変更元のターゲットがnullの場合 ] ----- */
        /* ---------- [ 直前の位置情報を参照する ] ---------- (targetがnull = 移動先が無い) */
        if (target == null && m_pTarget[(int)eNowNew.Now])
        {
            m_vTempPosition = m_pTarget[(int)eNowNew.Now].position;
            m_pTarget[(int)eNowNew.Now] = null;
        }
        else if (m_pAxis)
        {
            m_pTarget[(int)eNowNew.Now] = null;
            m_vTempPosition = m_pAxis.position;
            m_vTargetOffset[(int)eNowNew.Now] = Vector3.zero;
        }
        this.m_vTargetOffset[(int)eNowNew.New] = offset;
        this.IsAxisMoveFinished = false;

        if(time > 0f)
        {
            Hashtable ht = new Hashtable();

            ht.Add("from", 0f);
            ht.Add("to", 1f);
            ht.Add("onstarttarget", this.gameObject);
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("onupdate", "CameraTarget_OnUpdate");
            ht.Add("time", time);
            ht.Add("delay", delay_time);
            ht.Add("easetype", curve);

            iTween.Stop(this.gameObject);
            iTween.ValueTo(this.gameObject, ht);
        }
    }
    void CameraTarget_OnUpdate(float value)
    {
        var p1 = this.m_vTempPosition + this.m_vTargetOffset[(int)eNowNew.Now];
        var p2 = p1;
        if (this.m_pTarget[(int)eNowNew.New] != null)
        {
            p2 = this.m_pTarget[(int)eNowNew.New].position + this.m_vTargetOffset[(int)eNowNew.New];
        }
        else
        {
            p2 = this.m_vTempPosition + this.m_vTargetOffset[(int)eNowNew.New];
        }
        var p3 = cUtility.LerpVector3(
            p1,
            p2,
            value
        );
        this.m_pAxis.transform.position = p3 + m_fShake;
    }

    public void SetTargetStop()
    {
        m_lMultiTargetObj.Clear();
        this.m_fTargetChangeTime = 0f;
        this.m_vTempPosition = this.AxisPosition;
        this.m_pTarget[(int)eNowNew.New] = null;
        this.m_pTarget[(int)eNowNew.Now] = null;
        this.IsAxisMoveFinished = false;
    }
    public void SetMultiTargetObj(GameObject target, float time, Vector3 offset,
        float delay_time = 0f, bool addflag = false)
    {
        m_pTarget[(int)eNowNew.New] = null;
        m_pTarget[(int)eNowNew.Now] = null;
        if(!m_lMultiTargetObj.Contains(target) || addflag)
            m_lMultiTargetObj.Add(target);
        /* ----- [ 移動にかかる時間と移動の遷移時間 ] ----- */
        this.m_fTargetChangeDelayTime = delay_time;
        this.m_fTargetChangeDurationTime = 0f;
        /* ----- [ 移動開始から終了までにかける時間の設定 ] ----- */
        this.m_fTargetChangeTime = time == 0f ? -1f : time;
        /* ----- [ 変更元のターゲットがnullの場合 ] ----- */
        /* ---------- [ 直前の位置情報を参照する ] ---------- (targetがnull = 移動先が無い) */
        if (target == null && m_pTarget[(int)eNowNew.Now])
        {
            m_vTempPosition = m_pTarget[(int)eNowNew.Now].position;
            m_pTarget[(int)eNowNew.Now] = null;
        }
        /* ---------- [ 直前の位置情報が取得できない場合、カメラの残存位置を参照する ] ---------- */
        if (m_pAxis)
        {
            m_vTempPosition = m_pAxis.position;
            m_vTargetOffset[(int)eNowNew.Now] = Vector3.zero;
        }
        if (offset == Vector3.zero) m_vTargetOffset[(int)eNowNew.New] = GetMultiOffset();
        else m_vTargetOffset[(int)eNowNew.New] = offset;
        this.IsAxisMoveFinished = false;
    }
    public void ClearMultiTargetObj()
    {
        m_lMultiTargetObj.Clear();
    }
    public void DelMultiTargetObj(GameObject target)
    {
        m_lMultiTargetObj.Remove(target);
    }
    Vector3 GetMultiOffset()
    {
        float minx = 1f, maxx = 0f, miny = 1f, maxy = 0f;
        for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i)
        {
            if (m_lMultiTargetObj[i] == null) m_lMultiTargetObj.RemoveAt(i); // nullのオブジェクトは除外
            else
            {
                Vector3 npos = Camera.main.WorldToViewportPoint(m_lMultiTargetObj[i].transform.position); // 視点スクリーンの取得
                if (npos.x < minx) minx = npos.x;
                if (npos.x > maxx) maxx = npos.x;
                if (npos.y < miny) miny = npos.y;
                if (npos.y > maxy) maxy = npos.y;
            }
        }
        if (minx > maxx) return Vector3.zero;
        float sx = (maxx - minx) / 0.7f, sy = (maxy - miny) / 1.0f; // 最小サイズと比較するレート算出
        float s = (sx > sy ? sx : sy);
        if (s < m_fMOZoomMin) s = m_fMOZoomMin;
        if (s > m_fMOZoomMax && m_fMOZoomMax != 0f) s = m_fMOZoomMax;
        return (s - 1.0f) * m_vMOOffset;
    }
    public void SetMultiOffset(Vector3 offset, float zoommin = 1f, float zoommax = 0f)
    {
        if (offset != Vector3.zero) m_vMOOffset = offset;
        m_fMOZoomMin = zoommin;
        m_fMOZoomMax = zoommax;
    }

    public void SetShake(Vector3 shake, float defuse)
    {
        m_fShake = shake;
        m_fShakeDefuse = defuse;
    }

    public void SetLookAtEnable(bool active)
    {
        cCameraMain cmr = pCameraMain;
        if (cmr != null) cmr.IsLookAtEnable = active;
    }

    public void SetManiCameraPos(Vector3 offset, float time)
    {
        if (MainCamera == null) return;
        cCamera cam = MainCamera.GetComponent<cCamera>();
        if (cam == null) return;
        cCameraMain camMain = cam.GetComponent<cCameraMain>();
        if (camMain == null) return;
        camMain.SetCameraPos(offset, time);
    }

    public void NotifyTransitionFSM(string name)
    {
        if (MainCamera == null) return;
        cCamera cam = MainCamera.GetComponent<cCamera>();
        if (cam == null) return;
        cam.TransitionFSM(name);
    }
    #endregion
    #region 継承関数
    /// <summary>
    /// ２つのカメラ情報を比較する
    /// </summary>
    /// <param name="obj1">カメラ情報１</param>
    /// <param name="obj2">カメラ情報２</param>
    /// <returns>結果</returns>
    //-------------------------------------------------------------------
    protected override bool Checker(ref GameObject obj1, ref GameObject obj2)
    //-------------------------------------------------------------------
    {
        return ((object)obj1).Equals(obj2);
    }

    /// <summary>
    /// RTTIの同一性をチェックするメソッド
    /// </summary>
    /// <param name="rtti1">カメラRTTI</param>
    /// <param name="rtti2">カメラRTTI</param>
    /// <returns>結果</returns>
    //------------------------------------------------------------------
    protected override bool EqualKey(string rtti1, string rtti2)
    //------------------------------------------------------------------
    {
        return rtti1.Equals(rtti2);
    }
    #endregion
    #region IEnumerator

    private IEnumerator Action_ChangeCamera()
    {
        while (true)
        {
            yield return null;
            // カメラ切り替え情報が無い場合、スルーする
            if (this.m_pChangeInfo == null) continue;
            // 切り替え遅延を減算する
            if ((this.m_pChangeInfo.ChangeDelay -= m_pChangeInfo.IgnoreTimeScale ? cRealTime.DeltaTime : UnityEngine.Time.deltaTime) > 0f) continue;
            // カメラを切り替える
            this.ChangeMainCamera(m_pChangeInfo.CameraType, m_pChangeInfo.IsChangeActive, 
                m_pChangeInfo.IsChangeAudioListener);
            // 切り替え情報は用済み
            this.m_pChangeInfo = null;
        }
    }
    #endregion
    #region イベント
    public void ClearMoveFinishEvent()
    {
        if(m_pTargetMoveFinish != null)
        {
            m_pTargetMoveFinish.RemoveAllListeners();
        }
    }
    public void AddMoveFinishEvent(UnityAction call)
    {
        if (m_pTargetMoveFinish != null)
        {
            m_pTargetMoveFinish.AddListener(call);
        }
    }
    public void SetMoveFinishEvent(UnityAction call)
    {
        ClearMoveFinishEvent();
        AddMoveFinishEvent(call);
    }
    public void RemoveMoveFinishEvent(UnityAction call)
    {
        if (m_pTargetMoveFinish != null)
        {
            m_pTargetMoveFinish.RemoveListener(call);
        }
    }
    #endregion
}
