using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Library.Common;

public sealed class cCameraMain : cCamera, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
{
	public Cursor pCursor
	{ 
		get 
		{ 
			return m_pCursor;
		} 
	}

	[SerializeField]
	private cCameraMain.cInfo[] m_PointerInfo = new cCameraMain.cInfo[ Enum.GetNames( typeof( UnityEngine.EventSystems.PointerEventData.InputButton ) ).Length ];

    [SerializeField]
	private Vector3 m_PositionOffset = new Vector3( 0.0f, 100.0f, 75.0f );

    [SerializeField]
	private float   m_MoveValue      = 0.1f;

    [SerializeField]
    private bool m_AxisPositionLimit = true;

    [SerializeField]
    private Rect m_AxisPositionLimitValue = new Rect( 2.5f, -6.0f, 218.0f, -109.0f );

    public bool IsEnableTouch { get; set; }
    public float zoomLimitMin { get; set; }
    public float zoomLimitMax { get; set; }
    private Vector3 m_MoveBase       = Vector3.zero;

    private Vector3 m_vTargetOffset     = Vector3.zero;
    private Vector3 m_vTempPosition     = Vector3.zero;
    private float   m_fTargetChangeTime = 0.0f;
    private float m_fTargetChangeDurationTime = -2.0f;
#if UNITY_EDITOR
    [SerializeField]
#endif
    private bool    m_bChangePos = false;
    private bool    m_bUpdateWait = false;        //更新を行うか。
    private bool CameraFarstMove = false;
    private float   m_fZoomOffset = 1.0f;

    private const float DOUBLE_TAP_TIME_NONE = -1.0f;
    private const int ZOOM_SPLIT = 3;
    private const float ZOOM_TIME = 0.25f;

    private float       m_fZoomTouch = 0.0f;
    private bool        m_bMultiTouched = false;
    private bool        m_TouchFlag = false;
    private Cursor      m_pCursor;

    private cSceneMaingame m_pSceneMaingame = null;
    private cMaingameUI m_pMaingameUI;
    private Camera      m_pCamera;
    public Camera       pCamera
    {
        get
        {
            if ( m_pCamera == null )
            {
                m_pCamera = GetComponent<Camera>();
            }

            return m_pCamera;
        }
    }

    [SerializeField]
    private bool m_ReverseOperation = false;    //反対に動かすかどうか。

    public Vector3 PosOffset { get { return m_PositionOffset; } }


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        // ゲーム画面の取得
        m_pSceneMaingame = cSystem.SceneCtrl.GetScene<cSceneMaingame>();

        if ( m_PointerInfo != null )
        {
            for ( int i = 0; i < m_PointerInfo.Length; i++ )
            {
                if ( m_PointerInfo[i] == null )
                {
                    m_PointerInfo[i] = new cCameraMain.cInfo();
                }
            }
        }

        if ( Axis != null )
        {
            this.SetPosition( Axis.position + m_PositionOffset );
        }

        IsEnableTouch = true;
        zoomLimitMin = 0.16f;
        zoomLimitMax = 1.0f;

        TransitionFSM("TRANSITION");
        
    } //Start()

    void Update()
    {
        if (m_PointerInfo[0].IsPressed)
        {
            m_PointerInfo[0].TransitionMove();
        }
    }

    protected override void FixedUpdate()
	{
        if (m_bUpdateWait || !IsEnableTouch)
        {
            this.SetPosition(m_PositionOffset + Axis.position);

            base.FixedUpdate();
            return;
        }
        base.FixedUpdate();

        if (m_TouchFlag && !m_bUpdateWait)
        {
            m_TouchFlag = false;
        }


        if (m_PointerInfo != null)
        {
            for (int i = 0; i < m_PointerInfo.Length; i++)
            {
                m_PointerInfo[i].Update();
            }
        }

        Vector2[] sPos = new Vector2[2] { new Vector2(), new Vector2() };

        if (Input.touches.Length >= 2)  //マルチタッチ
        {
            if (Input.touches[1].phase == TouchPhase.Began)
            {
                m_fZoomTouch = (Input.touches[0].position - Input.touches[1].position).magnitude;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved ||
                   Input.touches[1].phase == TouchPhase.Moved)
            {
                float fZoomOffset = (Input.touches[0].position - Input.touches[1].position).magnitude;
                m_fZoomOffset -= (fZoomOffset - m_fZoomTouch) / 1000.0f;

                //Limit.
                if (m_fZoomOffset < zoomLimitMin)
                {
                    m_fZoomOffset = zoomLimitMin;
                }
                if (m_fZoomOffset > zoomLimitMax)
                {
                    m_fZoomOffset = zoomLimitMax;
                }

                SetCameraZoom(m_fZoomOffset);

                m_fZoomTouch = fZoomOffset;
            }

            m_bMultiTouched = true;
        }

        if (m_bMultiTouched)
        {
            if (Input.touches.Length <= 0)
            {
                m_bMultiTouched = false;

                if (m_PointerInfo != null && m_PointerInfo[0] != null)
                {
                    m_PointerInfo[0].BeginTouch(m_PointerInfo[0].m_pPed);
                }
            }
        }
        else
        {
            if (!m_TouchFlag)
            {
                bool overFlag = false;
                if (m_pCursor != null)
                {
                    overFlag = m_pCursor.GetOverFlag;
                }

                // カメラをパタパタさせないように、2-11攻略するまでは
                // ドローンをまわして検知させるカーソルは非表示。
                if (cSystem.PrefMgr.UserData.Login.ProgressNum < 99)
                {
                    overFlag = false;
                }

                if (m_PointerInfo != null && m_PointerInfo[0] != null || overFlag)
                {

                    if (m_PointerInfo[0].IsMove || overFlag)
                    {
                        //移動
                        if (cSystem.CameraMgr.IsCameraMoveEnable)
                        {
                            if (m_PointerInfo[0].IsFirstMove)
                            {
                                cSystem.CameraMgr.SetTarget(null, 0.0f, Vector3.zero, 0.0f);

                                //移動初回のとき、基準位置を保存する。
                                m_MoveBase = Axis.position;

                            }

                            Vector3 vBefore;
                            vBefore = new Vector3();

                            if (overFlag)
                            {
                                if (_PlayMakerFSM.ActiveStateName == "OperateWait" || _PlayMakerFSM.ActiveStateName == "Operate")
                                {
                                    m_pCursor.SetOverFlag(false);
                                    vBefore = m_pCursor.GetOverPos;

                                    m_ReverseOperation = false;


                                    cSystem.CameraMgr.SetTarget(null, 0.0f, Vector3.zero, 0.0f);

                                    //移動初回のとき、基準位置を保存する。
                                    m_MoveBase = Axis.position;

                                    TransitionFSM("MOVE");
                                }
                            }
                            else
                            {
                                vBefore = m_PointerInfo[0].Transform.localPosition;
                                m_ReverseOperation = true;
                            }

                            Vector3 vMoveBase = m_MoveBase;

                            // カメラベース
                            Vector3 vUpdate = Vector3.zero;
                            vUpdate.x = vBefore.x * m_MoveValue * (0.66f + m_fZoomOffset); //0.66 ~= 2/3
                            vUpdate.z = vBefore.y * m_MoveValue * (0.66f + m_fZoomOffset);

                            if (m_ReverseOperation)
                            {
                                vUpdate.x *= -1.0f;
                                vUpdate.z *= -1.0f;
                            }
                            Vector3 vZ = Vector3.Scale( this.pCamera.transform.forward, new Vector3( 1.0f, 0.0f, 1.0f ) ).normalized;
                            vUpdate = this.pCamera.transform.right * vUpdate.x + vZ * vUpdate.z;

                            vMoveBase += vUpdate;


                            if (m_AxisPositionLimit)
                            {
                                if (vMoveBase.x < m_AxisPositionLimitValue.x)
                                {
                                    vMoveBase.x = m_AxisPositionLimitValue.x;
                                }
                                if (vMoveBase.x > m_AxisPositionLimitValue.width)
                                {
                                    vMoveBase.x = m_AxisPositionLimitValue.width;
                                }


                                if (vMoveBase.z > m_AxisPositionLimitValue.y)
                                {
                                    vMoveBase.z = m_AxisPositionLimitValue.y;
                                }
                                if (vMoveBase.z < m_AxisPositionLimitValue.height)
                                {
                                    vMoveBase.z = m_AxisPositionLimitValue.height;
                                }
                            }

                            cSystem.CameraMgr.SetAxisPosition(vMoveBase);

                            this.SetPosition(m_PositionOffset + vMoveBase);

                            Axis.position = vMoveBase;
                        }
                        else
                        {
                            this.SetPosition(m_PositionOffset + Axis.position);
                        }
                    }
                    else
                    {
                        if (Axis != null)
                        {
                            this.SetPosition(m_PositionOffset + Axis.position);
                        }
                    }
                }

                if (m_bChangePos)
                {
                    var du = Time.deltaTime;

                    if ((m_fTargetChangeDurationTime + du) >= m_fTargetChangeTime)
                    {
                        m_PositionOffset = m_vTargetOffset;
                        m_bChangePos = false;
                    }
                    else
                    {
                        m_fTargetChangeDurationTime += du;

                        if (m_fTargetChangeDurationTime > m_fTargetChangeTime)
                        {
                            m_fTargetChangeDurationTime = m_fTargetChangeTime;
                        }


                        var t = m_fTargetChangeDurationTime / m_fTargetChangeTime;


                        var v1 = m_vTempPosition;
                        var v2 = v1;
                        v2 = m_vTargetOffset;

                        var v = cUtility.LerpVector3(v1, v2, t);

                        if (float.IsNaN(v.x) == false && float.IsNaN(v.y) == false && float.IsNaN(v.z) == false)
                        {
                            m_PositionOffset = v;
                        }
                    }
                } //if
            }
        }
    }

	public void SetCameraPos( Vector3 offset, float time )
	{
        m_vTempPosition = m_PositionOffset;
		this.m_vTargetOffset = offset;
		this.m_fTargetChangeTime = time;
		this.m_fTargetChangeDurationTime = 0.0f;
		this.m_bChangePos = true;
	}

    //カメラ移動のストップ（演出時にユーザーの操作で動かないようにする）
    public void StopView()
    {
        if (m_PointerInfo != null && m_PointerInfo[0] != null)
        {
            m_PointerInfo[0].StopViewMovement();
        }
    }

    public void SetCameraZoom(float zoom)
    {
        m_fZoomOffset = zoom;

        if ( this.pCamera != null )
        {
            if ( this.pCamera.orthographic )
            {
                this.pCamera.orthographicSize = 60.0f * m_fZoomOffset * 0.1f;
            }
            else
            {
                this.pCamera.fieldOfView = 60.0f * m_fZoomOffset;
            }
        }
    }//SetCameraZoom()


    public void ChangeCameraZoom()
    {
        if ( this.pCamera == null )
        {
            return;
        }

        Func<float, float> fun = ( value ) =>
             {
                 if ( this.pCamera != null )
                 {
                     if ( this.pCamera.orthographic )
                     {
                         return ( value / 60.0f ) * 10.0f;
                     }
                     else
                     {
                         return ( value / 60.0f );
                     }
                 }

                 return 0.0f;
             };


        float fMinValue = zoomLimitMin;
        float fMaxValue = zoomLimitMax;



        float fNowValue = 0;

        if ( this.pCamera.orthographic )
        {
            fNowValue = ( ToRoundDown( fun( this.pCamera.orthographicSize ), 2 ) );
        }
        else
        {
            fNowValue = ( ToRoundDown( fun( this.pCamera.fieldOfView ), 2 ) );
        }

        int nSplitValue = cCameraMain.ZOOM_SPLIT;

        if ( nSplitValue < 2 )
        {
            nSplitValue = 2;
        }

        float fOffsetValue = ( fMaxValue - fMinValue ) / ( nSplitValue - 1 );


        float[] fZoomValue = new float[nSplitValue];

        fZoomValue[0] = fMinValue;

        for ( int i = 1; i < nSplitValue; i++ )
        {
            fZoomValue[i] = fZoomValue[i - 1] + fOffsetValue;
        }


        //現在の画角から移動する角度を出す
        int nResult = 0;

        if ( fNowValue <= fMinValue )
        {
            nResult = nSplitValue - 1;
        }
        else
        {
            int i = 1;

            for ( i = 1; i < nSplitValue; i++ )
            {
                if ( fNowValue > fZoomValue[i] )
                {
                    continue;
                }

                //結果
                nResult = i - 1;
                break;
            }//for

            if ( i == nSplitValue )
            {
                nResult = ( nSplitValue - 1 ) - 1;//0から始まるため-1	//逆移動のため-2
            }
        }

        float fTweenTime = cCameraMain.ZOOM_TIME;

        if ( fNowValue <= fMinValue )
        {
            fTweenTime *= ( nSplitValue - 1 );
        }
        else
        {
            float fOffsetAngle = fNowValue - fZoomValue[nResult];
            fTweenTime *= ( fOffsetAngle / fOffsetValue );
        }


        if ( this.pCamera.orthographic )
        {
            cTweenOrthoSize.Begin( this.pCamera.gameObject, fTweenTime, ( 60.0f * fZoomValue[nResult] ) * 0.1f );
        }
        else
        {
            cTweenFOV.Begin( this.pCamera.gameObject, fTweenTime, 60.0f * fZoomValue[nResult] );
        }

        m_fZoomOffset = fZoomValue[nResult];

    } //ChangeCameraZoom()

    public float ToRoundDown( float dValue, int iDigits )
    {
        float dCoef = Mathf.Pow( 10f, iDigits );

        return dValue > 0 ? Mathf.Floor( dValue * dCoef ) / dCoef :
                            Mathf.Ceil( dValue * dCoef ) / dCoef;
    } //ToRoundDown()

    public void OnPointerClick(PointerEventData e)
	{
    }

    public void OnPointerDown(PointerEventData e)
	{
        m_TouchFlag = true;

        if ( m_PointerInfo != null && m_PointerInfo[ (int)e.button ] != null )
		{
            m_PointerInfo[ (int)e.button ].BeginTouch( e );
		}
	}

    public void OnPointerUp(PointerEventData e)
	{
        m_TouchFlag = false;

		if ( m_PointerInfo != null && m_PointerInfo[ (int)e.button ] != null )
		{
            m_PointerInfo[ (int)e.button ].NotTouch( e );
		}
	}

    public void ChangeCursorTarget(int player_index)
    {
    }

    /// <summary>
    /// 視点を一時止める
    /// </summary>
    private void OnWaitView()
    {
        m_bUpdateWait = true;

        StopView();

    }

    /// <summary>
    /// オペレーションを一時止める（カメラが動いている場合はその間）
    /// </summary>
    private void OnOperateWait()
    {
        System.Action act = () =>
            {
                m_bUpdateWait = false;

                if ( m_PointerInfo != null && m_PointerInfo[0] != null && m_PointerInfo[0].Transform != null )
                {
                    m_PointerInfo[0].Transform.SetLocalScale( 1.0f );
                }

                cSystem.CameraMgr.ClearMoveFinishEvent();
            };

        if ( cSystem.CameraMgr.IsAxisMoveFinished )
        {
            act();
        }
        else
        {
            cSystem.CameraMgr.AddMoveFinishEvent( () =>
                {
                    act();
                } );
        }
    }

    /// <summary>
    /// オペレーション再開（通常操作）
    /// </summary>
    private void OnOperate()
    {
        m_bUpdateWait = false;

        m_pSceneMaingame.onClickMissionRightButton();

        cSystem.CameraMgr.IsCameraMoveEnable = true;
    }

#region Inner classes

    [Serializable]
    private sealed class cInfo
    {
        public PointerEventData m_pPed                      = null;
        public bool             IsPressed                   { get; private set; }
        public float            DurationTime
        {
            get
            {
                float time = m_DurationTime - ( m_TargetTime - m_Time );

                if ( time > m_Time )
                {
                    return m_Time;
                }
                return time;
            }
        }

        [SerializeField]
        private RectTransform   m_Content                   = null;

        [SerializeField]
        private float           m_Time                      = 0.2f;

        [SerializeField]
        private bool            m_RealTime                  = true;

        private UnityEngine.UI.ScrollRect   m_pScrollView   = null;
        private float           m_fMoveMagnitude            = 0.0f;
        private readonly float  SCALE_OFFSET                = 0.005f;
        private Vector3         m_vStartPointerPosition     = Vector3.zero;
        private float[]         m_fBeforeScale              = new float[2];
        private float           m_DurationTime              = 0.0f;
        private float           m_TargetTime                = 0.0f;

        private bool            m_bTempFirstMove            = false;
        public RectTransform    Transform                   { get { return m_Content; } }
        public bool             IsMove                      { get; private set; }
        public bool             IsFirstMove                 { get; private set; }

        private UnityEngine.UI.ScrollRect   m_pScrollRect   = null;
        private UnityEngine.UI.ScrollRect   pScrollRect
        {
            get
            {
                if ( m_pScrollRect == null )
                {
                    m_pScrollRect = m_Content.GetComponentInParent<UnityEngine.UI.ScrollRect>();
                }

                return m_pScrollRect;
            }
        }

        private cCameraMain m_pCameraMain = null;
        private cCameraMain pCameraMain
        {
            get
            {
                if ( m_pCameraMain == null )
                {
                    var cameraObj = cSystem.CameraMgr.MainCamera;

                    if ( cameraObj != null )
                    {
                        m_pCameraMain = cameraObj.GetComponent<cCameraMain>();
                    }
                }

                return m_pCameraMain;
            }
        }

        public void StopViewMovement()
        {
            if ( !m_pScrollView )
            {
                m_pScrollView = pScrollRect;
            }
            if ( m_pScrollView )
            {
                m_pScrollView.StopMovement();
            }

            float f = Vector3.Distance( Vector3.zero, m_Content.localPosition );
            m_fBeforeScale[0] = f;
            m_fBeforeScale[1] = f;
        }

        public void BeginTouch( PointerEventData e )
        {
            if ( e == null )
            {
                return;
            }

            //動いている最中は初期化処理を行わない。
            if ( !cSystem.CameraMgr.IsCameraMoveEnable )
            {
                return;
            }

            cSystem.CameraMgr.SetTarget( null, 0.0f, Vector3.zero, 0.0f );


            if ( m_Content == null )
            {
                return;
            }

            StopViewMovement();


            m_pPed = e;

            //vStartPointerPosition
            Vector2 pos = Vector2.zero;

            
            Transform canvasObj = pCameraMain.transform.Find( "Canvas" );

            if ( canvasObj != null )
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle( canvasObj.transform as RectTransform, m_pPed.position, pCameraMain.pCamera, out pos );
            }

            m_vStartPointerPosition = pos;

            m_fBeforeScale[1] = m_fBeforeScale[0] = 1.0f;

            m_Content.SetLocalPosition(Vector3.zero);
            m_Content.SetLocalScale( m_fBeforeScale[0] );

            //カメラ内のオブジェクトの移動初回かどうか。
            //カメラを触った時に対象オブジェクトに直接触れていたら、
            //瞬間移動でカメラを見れるようにする。
            IsFirstMove = m_bTempFirstMove = true;

            IsPressed = true;

            float currentTime = ( m_RealTime ? cRealTime.Time : Time.time );
            m_DurationTime = currentTime;
            m_TargetTime = currentTime + m_Time;
        }

        public void NotTouch( PointerEventData e )
        {
            IsPressed = false;
        }

        public void TransitionMove()
        {
            float currentTime = ( m_RealTime ? cRealTime.Time : Time.time );
            float deltaTime = ( m_RealTime ? cRealTime.DeltaTime : Time.deltaTime );

            m_DurationTime += deltaTime;
            if ( m_DurationTime > m_TargetTime )
            {
                IsPressed = false;
                cSystem.CameraMgr.NotifyTransitionFSM( "MOVE" );
            }
        }

        public void Update()
        {
            if ( m_pPed == null
            || cSystem.m_ResetUpdateFlag == false )
            {
                IsMove = false;

            }
            else
            {
                float f = Vector3.Distance( Vector3.zero, m_Content.localPosition );
                m_Content.SetLocalScale( f * SCALE_OFFSET + 1.0f );

                if ( m_fBeforeScale[0] == m_fBeforeScale[1] && m_fBeforeScale[0] == f )
                {
                    IsMove = false;
                } //if
                else
                {
                    IsMove = true;
                } //else

                m_fBeforeScale[1] = m_fBeforeScale[0];
                m_fBeforeScale[0] = f;

                //移動初回のフラグ
                IsFirstMove = m_bTempFirstMove;
                m_bTempFirstMove = false;

                if ( cSystem.m_TrainResetFlag == false )
                {
                    cSystem.m_ResetUpdateFlag = false;
                }
            }
        }
    } //cInfo

#endregion
};
