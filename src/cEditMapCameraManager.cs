/*
 * Pools camera objects by resource name and moves one shared axis transform, which Creator hands
 * to each created camera that already has a cCamera component. Creator builds or finds a camera
 * for a key and parents it under this object. ChangeMainCamera swaps which pooled camera is
 * enabled and tagged MainCamera; it runs directly from SetMainCamera or later through the
 * Action_ChangeCamera coroutine. SetTarget and SetMultiTargetObj only record a destination, timing
 * and offsets; FixedUpdate then interpolates or snaps the axis toward one transform or the average
 * of several objects, adds a decaying shake, raises the move-finish event and mirrors the main
 * camera onto its SubCamera child. Timed single-target moves get their visible motion from an
 * iTween value tween calling CameraTarget_OnUpdate, while multi-target moves are interpolated
 * inside FixedUpdate itself.
 */
using System.Collections.Generic;
using UnityEngine;

using Library.DesignPattern;
using Library.Common;

[AddComponentMenu("Scripts/Manager/EditMapCameraManager")]
public sealed class cEditMapCameraManager : cFlyweight<GameObject, string, cEditMapCameraManager> {
    /// <summary>
    /// Indexes the two-slot target and offset arrays: Now is the transform currently followed, New
    /// is the destination of a move in progress.
    /// </summary>
    private enum eNowNew : byte {
        Now,
        New,
    }

    /// <summary>
    /// Pending delayed camera switch recorded by SetMainCamera and consumed by Action_ChangeCamera
    /// once ChangeDelay has counted down to zero or below.
    /// </summary>
    private sealed class cChangeInfo {
        public string CameraType { get; set; }
        public bool IsChangeActive { get; set; }
        public bool IsChangeAudioListener { get; set; }
        public float ChangeDelay { get; set; }
        public bool IgnoreTimeScale { get; set; }
    }

    public GameObject MainCamera { get; private set; }
    public GameObject SubCamera { get; private set; }
    /// <summary>
    /// Looks the cCameraEditMap up again on every read from the current MainCamera; while
    /// MainCamera is null it returns whatever was cached last, which may be null.
    /// </summary>
    public cCameraEditMap pCameraEditMap {
        get {
            if (MainCamera != null) {
                m_pCameraEditMap = MainCamera.GetComponent<cCameraEditMap>();
            }
            return m_pCameraEditMap;
        }
    }

    /// <summary>
    /// World position of the shared axis, or the origin while no axis exists.
    /// </summary>
    public Vector3 AxisPosition { get { return m_pAxis ? m_pAxis.position : Vector3.zero; } }
    public Transform NowTarget {
        get {
            return m_pTarget[(int)eNowNew.Now];
        }
    }

    public Transform NewTarget {
        get {
            return m_pTarget[(int)eNowNew.New];
        }
    }

    /// <summary>
    /// False from the moment a move is requested until FixedUpdate snaps to the destination or
    /// holds the axis still because nothing is moving.
    /// </summary>
    public bool IsAxisMoveFinished { get; private set; }
    public bool IsResetMoveEnable { get; set; }
    public bool IsCameraMoveEnable { get; set; }

    public GameObject InGoal { get; set; }

    public  bool LRmode;

    public bool m_CameraMoveEnable      = false;

    public  GameObject  m_selectedGameObject ;
    public  bool        m_selectedGameObjectFlag = false;
    public  bool        m_firstCameraPositionmoved  = false;
    public  bool        m_selectedObjectDragmoving  = false;

    public  bool        m_masterControllMode  = false;
    public  bool        m_deleteObjectMode  = false;
    public  bool        m_deleteObjectToDelete  = false;

    public  cSceneEditMap.createMode    m_CreateMode;

    public  bool        m_finish_loading_map = true;   //マップ読込が完了したか true＝完了
    public  int         m_finish_loading_map_delcount = 0;
    public  cSceneEditMap.FriendBeforeMode  beforeFriendMode; //フレンドマップから戻る時に使用

    public bool    m_CursorMode = false;
    public bool    m_btnUp      = false;
    public bool     m_DragMode  = false;

	public Vector3  m_CameraPosition =  new Vector3(14.0f,12.0f,-14.0f);
	public Vector3  m_CameraAxisPosition =  new Vector3(18.0f,0.0f,18.0f);
	public float    m_CameraSize    = 0.3f;

    public int      prutinumRankingID   = 5;

    private Transform m_pAxis;

    private Transform[] m_pTarget = new Transform[System.Enum.GetNames (typeof(eNowNew)).Length];
    private List<GameObject> m_lMultiTargetObj = new List<GameObject>();
    /// <summary>
    /// Seconds left before a requested move begins; FixedUpdate counts it down by the step delta.
    /// </summary>
    private float m_fTargetChangeDelayTime;
    /// <summary>
    /// Seconds elapsed in the current move; FixedUpdate treats a move as running while this is
    /// below m_fTargetChangeTime.
    /// </summary>
    private float m_fTargetChangeDurationTime = -2.0f;
    /// <summary>
    /// Total move length in seconds; -1 marks an instant move still waiting for its delay, and 0
    /// means no timed move.
    /// </summary>
    private float m_fTargetChangeTime;
    /// <summary>
    /// Offsets added to the Now and New positions; for multi-target moves the New slot holds the
    /// zoom offset from GetMultiOffset unless one is passed in.
    /// </summary>
    private Vector3[] m_vTargetOffset = new Vector3[System.Enum.GetNames (typeof(eNowNew)).Length];
    private Vector3  m_vTempPosition  = Vector3.zero;   // Fixにより m_pTarget[0].position が NaN になる事を防ぐ。
    private UnityEngine.Events.UnityEvent m_pTargetMoveFinish = new UnityEngine.Events.UnityEvent();

    private cChangeInfo m_pChangeInfo;

    /// <summary>
    /// Ease curve passed to iTween for timed single-target moves.
    /// </summary>
    [SerializeField] private iTween.EaseType curve = iTween.EaseType.easeOutCubic;
    /// <summary>
    /// Direction scaled by (zoom - 1) in GetMultiOffset; the two values below are the lower clamp
    /// and the upper clamp, where an upper value of 0 means no upper limit.
    /// </summary>
    private Vector3 m_vMOOffset = new Vector3(0.0f, 50.0f, 90.0f);
    private float m_fMOZoomMin = 1.0f;
    private float m_fMOZoomMax = 0.0f;

    /// <summary>
    /// Added to the axis position each fixed step, then multiplied by -m_fShakeDefuse, so it flips
    /// sign every step.
    /// </summary>
    private Vector3 m_fShake = Vector3.zero;
    private float m_fShakeDefuse;
    private cCameraEditMap m_pCameraEditMap;

    /// <summary>
    /// Creates the Axis child that Creator hands to each camera's cCamera and that all the movement
    /// logic below positions.
    /// </summary>
    private void Awake()
    {
        GameObject axis = new GameObject("Axis");
        axis.SafeSetParent(transform);

        m_pAxis    = axis.transform;
        m_vTempPosition = Vector3.zero;

        InGoal = null;
    }

    /// <summary>
    /// Starts the polling coroutine that applies delayed SetMainCamera requests.
    /// </summary>
    private void Start()
    {
        IsResetMoveEnable   = false;
        IsCameraMoveEnable  = false;
        StartCoroutine(Action_ChangeCamera());
    }

    /// <summary>
    /// Runs the axis movement each physics step; inside FixedUpdate Unity's Time.deltaTime reports
    /// the fixed step length, so delays and durations advance by that amount.
    /// </summary>
    private void FixedUpdate()
    {
        // Refreshes the remembered point from the followed transform, so after a single-target
        // move finishes the axis keeps tracking the Now target.
        if (m_pTarget[0] != null) {
            m_vTempPosition = m_pTarget[0].position;
        }

        // A move is active when there is a single or multi destination and elapsed time is below
        // the total, or when an instant move (-1) is pending. Example: SetTarget(t, 0, offset,
        // 0.5f) leaves the time at -1, so this stays true while the 0.5 s delay drains.
        bool is_move_target = (
                                (m_pTarget[1] != null || m_lMultiTargetObj.Count > 0) &&
                                m_fTargetChangeDurationTime < m_fTargetChangeTime) ||
                             m_fTargetChangeTime == -1.0f;

        if (is_move_target) {
            // Once the remaining delay would run out this step, the instant move becomes a
            // zero-length move, which the finish branch below completes in the same step.
            if (m_fTargetChangeTime == -1.0f && m_fTargetChangeDelayTime - Time.deltaTime <= 0.0f) {
                m_fTargetChangeTime = 0.0f;
            }
            float delta_time = Time.deltaTime;
            // Still inside the delay: only the delay shrinks and the axis is not moved by this
            // branch.
            if (m_fTargetChangeDelayTime - delta_time > 0.0f) {
                m_fTargetChangeDelayTime -= delta_time;
            } else if (m_fTargetChangeDurationTime + delta_time >= m_fTargetChangeTime) {
                // 指定時間後
                m_fTargetChangeDurationTime = m_fTargetChangeTime;

                // Single target arrives: snap to it and promote New to Now, so later steps reach
                // the idle branch and keep following it.
                if (m_pTarget[1] != null) {
                    m_pAxis.SetPosition(m_pTarget[1].position + m_vTargetOffset[1] + m_fShake);

                    m_pTarget[0]        = m_pTarget[1];
                    m_pTarget[1]        = null;
                    m_vTargetOffset[0]  = m_vTargetOffset[1];
                    m_vTargetOffset[1]  = Vector3.zero;
                } else if (m_lMultiTargetObj.Count > 0) {
                    // Average of the live multi targets, e.g. (0,0,0) and (4,0,2) give (2,0,1);
                    // destroyed entries are removed, walking backward so RemoveAt does not skip
                    // elements.
                    Vector3 position = Vector3.zero;
                    for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i) {
                        if (m_lMultiTargetObj[i] == null) {
                            m_lMultiTargetObj.RemoveAt(i);
                        } else {
                            position += m_lMultiTargetObj[i].transform.position;
                        }
                    }

                    if (m_lMultiTargetObj.Count > 0) {
                        m_pAxis.SetPosition(position / m_lMultiTargetObj.Count + m_vTargetOffset[1] + m_fShake);
                    } else {
                        m_pAxis.SetPosition(m_vTargetOffset[1] + m_fShake);
                    }
                    m_vTempPosition = position / m_lMultiTargetObj.Count + m_vTargetOffset[1];

                    // With both slots cleared and elapsed equal to total, later steps take the
                    // idle branch and hold this point; the axis stops tracking the group until a
                    // new call.
                    m_pTarget[0]        = null;
                    m_pTarget[1]        = null;
                    m_vTargetOffset[0]  = Vector3.zero;
                    m_vTargetOffset[1]  = Vector3.zero;
                } else {
                    // No destination at all, as after SetTarget with null: end at the remembered
                    // point plus the New offset.
                    m_pAxis.SetPosition(m_vTempPosition + m_vTargetOffset[1] + m_fShake);
                }

                // Listeners fire once per finished move, from the step that snaps the axis.
                IsAxisMoveFinished = true;
                if (m_pTargetMoveFinish != null) {
                    m_pTargetMoveFinish.Invoke();
                }
            } else {
                // 指定時間内
                m_fTargetChangeDurationTime += delta_time;
                if (m_fTargetChangeDurationTime > m_fTargetChangeTime) {
                    m_fTargetChangeDurationTime = m_fTargetChangeTime;
                }

                // Progress of the move as a lerp factor; e.g. a 2 s move with 0.5 s elapsed gives
                // 0.25, a quarter of the way from now_pos to new_pos.
                float time_rate = m_fTargetChangeDurationTime / m_fTargetChangeTime;
                Vector3 now_pos = m_vTempPosition + m_vTargetOffset[0];
                Vector3 new_pos = now_pos;
                if (m_pTarget[1] != null) {
                    new_pos = m_pTarget[1].position + m_vTargetOffset[1];
                } else if (m_lMultiTargetObj.Count > 0) {
                    Vector3 position = Vector3.zero;
                    for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i) {
                        if (m_lMultiTargetObj[i] == null) {
                            m_lMultiTargetObj.RemoveAt(i);
                        } else {
                            position += m_lMultiTargetObj[i].transform.position;
                        }
                    }
                    new_pos = position / m_lMultiTargetObj.Count + m_vTargetOffset[1];
                } else {
                    new_pos = m_vTempPosition + m_vTargetOffset[1];
                }

                // For multi targets the computed point places the axis here; for a single target
                // the visible axis movement comes from the iTween callback CameraTarget_OnUpdate.
                Vector3 lerp = cUtility.LerpVector3(now_pos, new_pos, time_rate);
                // Rejects NaN components, which appear when every multi target has been destroyed
                // and the empty sum is divided by a count of zero.
                if (!float.IsNaN(lerp.x) && !float.IsNaN(lerp.y) && !float.IsNaN(lerp.z)) {
                    if (m_pTarget[1] == null) {
                        m_pAxis.SetPosition(lerp + m_fShake);
                    }
                }
            }
        } else {
            // 移動しない場合！
            if (!float.IsNaN(m_vTempPosition.x) && !float.IsNaN(m_vTempPosition.y) && !float.IsNaN(m_vTempPosition.z)) {
                // Idle: hold at the followed or remembered point plus the Now offset; a NaN
                // remembered point falls back to the offset alone.
                m_pAxis.SetPosition(m_vTempPosition + m_vTargetOffset[0] + m_fShake);
            } else {
                m_pAxis.SetPosition(m_vTargetOffset[0] + m_fShake);
            }
            
            IsAxisMoveFinished = true;
        }

        // Example: shake (0.4,0,0) with defuse 0.5 becomes (-0.2,0,0), then (0.1,0,0), so the axis
        // jitters with shrinking swings; a defuse of 1 keeps the size and one above 1 grows it.
        if (m_fShake != Vector3.zero) {
            m_fShake *= (-m_fShakeDefuse);
        }

        // SubCamera is only assigned together with MainCamera in ChangeMainCamera; it copies the
        // main camera's pose and projection every step, so both objects must carry a Camera
        // component.
        if (SubCamera != null) {
            SubCamera.transform.SetPosition(MainCamera.transform.position);
            SubCamera.transform.SetAngle(MainCamera.transform.localEulerAngles);

            Camera camera = MainCamera.GetComponent<Camera>();
            Camera subCam = SubCamera.GetComponent<Camera>();

            subCam.orthographicSize = camera.orthographicSize;
            subCam.nearClipPlane    = camera.nearClipPlane;
            subCam.farClipPlane     = camera.farClipPlane;
            subCam.fieldOfView      = camera.fieldOfView;
        }
    }

    /// <summary>
    /// Pool factory for a key: instantiate the Resources prefab of that name, else fall back to a
    /// scene object with that name; either result is reparented here and gets a cCamera if it has
    /// none. Returns null when neither source has the name.
    /// </summary>
    protected override GameObject Creator (string rtti)
    {
        GameObject result = Resources.Load<GameObject> (rtti);
        if (result != null) {
            result = cSystem.PrefabFty.Create (result);
            // Only cameras that already carry cCamera receive the axis; a cCamera added further
            // down is not given it.
            cCamera cType = result.GetComponent<cCamera>();
            if (cType != null) {
                cType.Axis = m_pAxis;
            }
        }

        if (result == null) {
            result = GameObject.Find (rtti);        // For編集部Scene
            if (result != null) {
                cCamera cType = result.GetComponent<cCamera>();
                if (cType != null) {
                    cType.Axis = m_pAxis;
                }
            }
        }

        if (result != null) {
            // Keeping cameras as children of this object is what lets DisposeAll find and destroy
            // them.
            result.transform.parent = transform;

            cCamera behavior = result.GetComponent<cCamera>();
            if (behavior == null) {
                result.AddComponent<cCamera>();
            }
        }

        return result;
    }

    /// <summary>
    /// Destroys through the prefab factory and clears the caller's reference; a null reference is
    /// ignored.
    /// </summary>
    protected override void Deletor (ref GameObject obj)
    {
        if (obj == null) {
            return;
        }

        cSystem.PrefabFty.Destroy (ref obj);
        obj = null;
    }

    /// <summary>
    /// Objects the pool does not know are destroyed outright; known ones go back through Release.
    /// </summary>
    public override void Dispose (ref GameObject obj)
    {
        if (!IsContains (ref obj)) {
            Deletor (ref obj);
            return;
        }

        Release (ref obj, false);
    }

    /// <summary>
    /// Same as Dispose except that Release receives true.
    /// </summary>
    public override void ForceDispose (ref GameObject obj)
    {
        // 貸し出し中かどうかを調査する
        if (!IsContains (ref obj)) {
            Deletor (ref obj);
            return;
        }

        Release (ref obj, true);
    }

    /// <summary>
    /// After the base pool cleanup, destroys every remaining child except the axis, then resets
    /// targets, offsets and the axis to the origin. Going from last child to first keeps the
    /// remaining indices valid as children are removed.
    /// </summary>
    public override void DisposeAll ()
    {
        base.DisposeAll ();

        for (int i = transform.childCount - 1; i >= 0; --i) {
            Transform child = transform.GetChild (i);
            if (child == null || child == m_pAxis) {
                continue;
            }

            cSystem.PrefabFty.DestroyImmediate<Transform> (child, false);
        }

        m_vTempPosition = Vector3.zero;
        for (int i = 0; i < System.Enum.GetNames (typeof(eNowNew)).Length; ++i) {
            m_pTarget[i] = null;
            m_vTargetOffset[i] = Vector3.zero;
        }

        if (m_pAxis)
            m_pAxis.SetPosition (0, 0, 0);
    }

    // カメラの切り替え処理
    private void ChangeMainCamera (string type, bool active, bool is_change_listener)
    {
        // ChangeActiveカメラの設定
        System.Action<GameObject, bool, bool, string> fn = (g, camera_act, chg_listener, tagName) => {
            // Applies one camera's state: enables or disables its Camera and AudioListener,
            // notifies cCamera, retags it, and passes the inverse of the listener flag to the
            // audio manager; the later call for the new camera decides the audio manager's final
            // state.
            if (!g) return;
            Camera camera = g.GetComponent<Camera>();
            AudioListener listener = g.GetComponent<AudioListener>();
            cCamera behavior = g.GetComponent<cCamera>();

            if (camera) camera.enabled = camera_act;
            if (listener) listener.enabled = chg_listener;
            if (behavior) behavior.OnChangedMain();
            g.tag = tagName;
            cSystem.AudioMgr.ActiveListener(!chg_listener);
        };

        // An unknown key or the camera already in use leaves everything unchanged.
        GameObject mainCam = GetValue(type);
        if (mainCam == null || MainCamera == mainCam) return; // キーが存在しない場合

        // The outgoing camera gets the inverse flags and loses the MainCamera tag, so Camera.main,
        // used by GetMultiOffset, resolves to the new one.
        if (MainCamera != null) fn(MainCamera, !active, !is_change_listener, "Untagged");
        MainCamera = mainCam;
        // The SubCamera child is looked up again on each switch, so FixedUpdate mirrors whichever
        // camera is now main.
        SubCamera = MainCamera.Child ("SubCamera");

        // メインカメラの設定
        fn(MainCamera, active, is_change_listener, "MainCamera");
    }

    /// <summary>
    /// Sets the point the axis holds or interpolates from; while a Now target is set, FixedUpdate
    /// overwrites it on the next step.
    /// </summary>
    public void SetAxisPosition (Vector3 pos)
    {
        m_vTempPosition = pos;
    }

    /// <summary>
    /// A time of exactly 0 switches at once; any other time queues the request, replacing one
    /// already queued, and a negative time is clamped to 0 so it applies on the coroutine's next
    /// frame. An immediate switch does not cancel a queued one.
    /// </summary>
    public void SetMainCamera (string type, bool active = true, bool is_change_listener = false, float time = 0.0f, bool ignore_time_scale = true)
    {
        // カメラ乗り換え（メインとして使う）
        if (time == 0.0f) {
            ChangeMainCamera (type, active, is_change_listener);
        } else {
            m_pChangeInfo = new cChangeInfo () {
                CameraType = type,
                IsChangeActive = active,
                IsChangeAudioListener = is_change_listener,
                ChangeDelay = time < 0.0f ? 0.0f : time,
                IgnoreTimeScale = ignore_time_scale
            };
        }
    }

    /// <summary>
    /// Stops the edit-map camera's own view motion without changing the axis target.
    /// </summary>
    public void SingleMoveStop()
    {
        if (MainCamera == null) {
            Debug.LogWarning ("ターゲットが存在しません。");
            return;
        }

        cCameraEditMap camera = MainCamera.GetComponent<cCameraEditMap>();
        if (camera != null) {
            camera.StopView();
        }
    }

    /// <summary>
    /// Records a new destination for FixedUpdate. Example: SetTarget(t, 1.5f, offset) runs a 1.5 s
    /// eased tween from the current axis position to t plus offset; with time 0 the axis snaps once
    /// the delay has passed.
    /// </summary>
    public void SetTarget (Transform target, float time = 0.0f, Vector3 offset = default(Vector3), float delay_time = 0.0f)
    {
        if (MainCamera == null) {
            Debug.LogWarning ("ターゲットが存在しません。");
            return;
        }

        cCameraEditMap camera = MainCamera.GetComponent<cCameraEditMap>();
        if (camera != null) {
            camera.StopView();
        }

        // A single target replaces any multi-target group.
        m_lMultiTargetObj.Clear();
        m_pTarget[(int)eNowNew.New] = target;       // ※ターゲットに移動する時は、こっちが入る
        m_fTargetChangeDelayTime = delay_time;
        m_fTargetChangeDurationTime = 0.0f;
        m_fTargetChangeTime = (time == 0.0f) ? -1.0f : time;
        // Passing null while following a target starts from that target's last position and keeps
        // the Now offset; otherwise the move starts from the axis's current position with no Now
        // offset.
        if (target == null && m_pTarget[(int)eNowNew.Now]) {
            // ターゲット移動なし
            m_vTempPosition = m_pTarget[(int)eNowNew.Now].position;
            m_pTarget[(int)eNowNew.Now] = null;
        } else if (m_pAxis) {
            // １つ前にターゲット移動した時
            m_pTarget[(int)eNowNew.Now] = null;
            m_vTempPosition = m_pAxis.position;
            m_vTargetOffset[(int)eNowNew.Now] = Vector3.zero;
        }
        m_vTargetOffset[(int)eNowNew.New] = offset;
        IsAxisMoveFinished = false;

        // iTween.Stop ends any earlier tween on this object, so two CameraTarget_OnUpdate streams
        // do not overlap; the tween uses the same delay that FixedUpdate counts down.
        if (time > 0.0f) {
            iTween.Stop(gameObject);
            var args = new System.Collections.Hashtable () {
                { "from", 0.0f },
                { "to", 1.0f },
                { "onstarttarget", gameObject },
                { "onupdatetarget", gameObject },
                { "oncompletetarget", gameObject },
                { "onupdate", "CameraTarget_OnUpdate" },
                { "time", time },
                { "delay", delay_time },
                { "easetype", this.curve }
            };
            iTween.ValueTo (gameObject, args);
        }
    }

    /// <summary>
    /// iTween update callback: value runs from 0 to 1 along the ease curve and places the axis
    /// between the start point and the New target's current position, so a target that moves during
    /// the tween is still reached.
    /// </summary>
    private void CameraTarget_OnUpdate (float value)
    {
        Vector3 now_pos    = m_vTempPosition + m_vTargetOffset[(int)eNowNew.Now];
        Vector3 new_pos = now_pos;
        if (m_pTarget[(int)eNowNew.New] != null) {
            new_pos = m_pTarget[(int)eNowNew.New].position + m_vTargetOffset[(int)eNowNew.New];
        } else {
            new_pos = m_vTempPosition + m_vTargetOffset[(int)eNowNew.New];
        }

        Vector3 lerp = cUtility.LerpVector3(now_pos, new_pos, value);
        m_pAxis.transform.position = lerp + m_fShake;
    }

    // ターゲットとなるオブジェクトへ追従停止
    public void SetTargetStop()
    {
        // Freezes the axis in place: with both slots and the group cleared and time 0, FixedUpdate
        // takes the idle branch and holds m_vTempPosition plus the Now offset.
        m_lMultiTargetObj.Clear();
        m_fTargetChangeTime = 0.0f;
        m_vTempPosition = AxisPosition;
        m_pTarget[0] = null;
        m_pTarget[1] = null;

        IsAxisMoveFinished = false;
    }

    /// <summary>
    /// Adds an object to the group whose average the axis moves to and drops both single-target
    /// slots. Duplicates are skipped unless addflag is true, in which case the object counts twice
    /// in the average. No tween is started; FixedUpdate interpolates the whole move, and a time of
    /// 0 snaps after the delay.
    /// </summary>
    public void SetMultiTargetObj (GameObject target, float time, Vector3 offset, float delay_time = 0.0f, bool addflag = false)
    {
        m_pTarget[(int)eNowNew.New] = null;       // ※ターゲットに移動する時は、こっちが入る
        m_pTarget[(int)eNowNew.Now] = null;

        if (!m_lMultiTargetObj.Contains(target) || addflag == true) {
            m_lMultiTargetObj.Add(target);
        }
        m_fTargetChangeDelayTime = delay_time;
        m_fTargetChangeDurationTime = 0.0f;
        m_fTargetChangeTime = (time == 0.0f) ? -1.0f : time;

        if (target == null && m_pTarget[(int)eNowNew.Now]) {
            // ターゲット移動なし
            m_vTempPosition = m_pTarget[(int)eNowNew.Now].position;
            m_pTarget[(int)eNowNew.Now] = null;
        }

        // The group move always starts from the axis's current position.
        if (m_pAxis) {
            // １つ前にターゲット移動した時
            m_vTempPosition = m_pAxis.position;
            m_vTargetOffset[(int)eNowNew.Now] = Vector3.zero;
        }

        // A zero offset asks for an automatic zoom offset from how far apart the group, including
        // the new object, lies on screen.
        if (offset == Vector3.zero) {
            m_vTargetOffset[1] = GetMultiOffset();
        } else {
            m_vTargetOffset[1] = offset;
        }
        IsAxisMoveFinished = false;
    }

    public void ClearMultiTargetObj()
    {
        m_lMultiTargetObj.Clear();
    }

    public void DelMultiTargetObj (GameObject target)
    {
        m_lMultiTargetObj.Remove(target);
    }

    /// <summary>
    /// Measures the group's spread in Camera.main viewport space and turns it into an offset along
    /// m_vMOOffset. Example: x from 0.0 to 1.4 gives x_zoom 2; with a y spread of 0.5 the zoom is 2
    /// and the result is 1 × (0,50,90). With the default minimum of 1, a spread within 0.7 of the
    /// width and the full height yields zero.
    /// </summary>
    private Vector3 GetMultiOffset()
    {
        float min_x = 1.0f;
        float max_x = 0.0f;
        float min_y = 1.0f;
        float max_y = 0.0f;
        for (int i = m_lMultiTargetObj.Count - 1; i >= 0; --i) {
            if (m_lMultiTargetObj[i] == null) {
                m_lMultiTargetObj.RemoveAt(i);
            } else {
                Vector3 pos = Camera.main.WorldToViewportPoint(m_lMultiTargetObj[i].transform.position);
                if (pos.x < min_x) min_x = pos.x;
                if (pos.x > max_x) max_x = pos.x;
                if (pos.y < min_y) min_y = pos.y;
                if (pos.y > max_y) max_y = pos.y;
            }
        }

        // With no live targets the bounds keep their starting values (min 1, max 0).
        if (min_x > max_x) {
            return Vector3.zero;
        }

        float x_zoom = (max_x - min_x) / 0.7f;
        float y_zoom = (max_y - min_y) / 1.0f;
        float zoom = (x_zoom > y_zoom) ? x_zoom : y_zoom;
        if (zoom < m_fMOZoomMin) zoom = m_fMOZoomMin;
        if (zoom > m_fMOZoomMax && m_fMOZoomMax != 0.0f) zoom = m_fMOZoomMax;

        return (zoom - 1.0f) * m_vMOOffset;
    }

    /// <summary>
    /// zoommax 0 disables the upper clamp; a zero offset keeps the current direction.
    /// </summary>
    public void SetMultiOffset (Vector3 offset, float zoommin = 1.0f, float zoommax = 0.0f)
    {
        if (offset != Vector3.zero) m_vMOOffset = offset;
        m_fMOZoomMin = zoommin;
        m_fMOZoomMax = zoommax;
    }

    /// <summary>
    /// Replaces any running shake; its decay happens in FixedUpdate.
    /// </summary>
    public void SetShake (Vector3 shake, float defuse)
    {
        m_fShake = shake;
        m_fShakeDefuse = defuse;
    }

    public void SetLookAtEnable (bool active)
    {
        // Reads through pCameraEditMap so the cached field is filled first.
        pCameraEditMap.IsLookAtEnable = active;
    }

    /// <summary>
    /// Forwards to cCameraEditMap on the main camera only when it also carries cCamera; any missing
    /// piece makes this do nothing.
    /// </summary>
    public void SetManiCameraPos (Vector3 offset, float time)
    {
        if (MainCamera == null) return;
        cCamera main = MainCamera.GetComponent<cCamera>();
        if (main == null) return;
        cCameraEditMap editCamera = main.GetComponent<cCameraEditMap>();
        if (editCamera == null) return;
        editCamera.SetCameraPos (offset, time);
    }

    /// <summary>
    /// Passes a state name to the main camera's cCamera; does nothing without one.
    /// </summary>
    public void NotifyTransitionFSM (string name)
    {
        if (MainCamera == null) return;

        cCamera camera = MainCamera.GetComponent<cCamera>();
        if (camera == null) return;

        camera.TransitionFSM (name);
    }

    protected override bool Checker (ref GameObject obj1, ref GameObject obj2)
    {
        return obj1.Equals (obj2);
    }

    /// <summary>
    /// Keys match by ordinal, case-sensitive string comparison.
    /// </summary>
    protected override bool EqualKey (string rtti1, string rtti2)
    {
        return rtti1.Equals (rtti2);
    }

    /// <summary>
    /// Started once in Start and loops every frame; IgnoreTimeScale makes the countdown use
    /// cRealTime.DeltaTime instead of Time.deltaTime.
    /// </summary>
    private System.Collections.IEnumerator Action_ChangeCamera()
    {
        while (true) {
            yield return null;   // 1frame
            
            if (m_pChangeInfo == null) {
                continue;
            }

            m_pChangeInfo.ChangeDelay -= m_pChangeInfo.IgnoreTimeScale ? cRealTime.DeltaTime : Time.deltaTime;
            if (m_pChangeInfo.ChangeDelay > 0.0f) {
                continue;
            }

            ChangeMainCamera (m_pChangeInfo.CameraType, m_pChangeInfo.IsChangeActive, m_pChangeInfo.IsChangeAudioListener);

            // Cleared after applying, so each queued request fires once.
            m_pChangeInfo = null;
        }
    }

    // MoveFinishEvent 系
    public void ClearMoveFinishEvent()
    {
        if (m_pTargetMoveFinish != null) {
            m_pTargetMoveFinish.RemoveAllListeners();
        }
    }

    public void AddMoveFinishEvent (UnityEngine.Events.UnityAction call)
    {
        if (m_pTargetMoveFinish != null) {
            m_pTargetMoveFinish.AddListener (call);
        }
    }

    /// <summary>
    /// Leaves call as the only listener.
    /// </summary>
    public void SetMoveFinishEvent (UnityEngine.Events.UnityAction call)
    {
        ClearMoveFinishEvent();
        AddMoveFinishEvent (call);
    }

    public void RemoveMoveFinishEvent (UnityEngine.Events.UnityAction call)
    {
        if (m_pTargetMoveFinish != null) {
            m_pTargetMoveFinish.RemoveListener (call);
        }
    }
}
