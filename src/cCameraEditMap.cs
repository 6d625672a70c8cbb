/*
 * Moves an edit-map camera from pointer drags, two-finger pinches, a cursor's edge position and
 * timed offset changes. Pointer down and up events reach one cInfo per mouse button; each resets a
 * draggable content RectTransform to the origin and then tracks how far it has been dragged.
 * FixedUpdate turns button 0's drag offset into ground-plane motion along the camera's right and
 * flattened forward axes, clamps it to the axis rectangle, and moves Axis and the camera together.
 * A pinch changes m_fZoomOffset, which SetCameraZoom maps to field of view or orthographic size
 * before re-deriving the position limits. m_bUpdateWait, set by OnWaitView and cleared by
 * OnOperateWait or OnOperate, suspends input and keeps the camera at Axis plus the offset.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using System;
using Library.Common;

public sealed class cCameraEditMap : cCamera, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Per-button press state: BeginTouch resets the content to the origin at scale 1, Update
	/// measures its distance from the origin each fixed step to set IsMove, and TransitionMove runs
	/// the hold timer.
	/// </summary>
	[System.Serializable]
	private sealed class cInfo {
		
		public bool IsPressed {get; private set;}
		
		public float DurationTime {
			get {
				// The time held since the press, at most m_Time.
				float elapsedTime = m_DurationTime - (m_TargetTime - m_Time);
				// Press at 10.0 with m_Time 0.2 gives a target of 10.2; with m_DurationTime at
				// 10.15 the result is 10.15 - 10.0 = 0.15.
				if (elapsedTime > m_Time)
					return m_Time;
				return elapsedTime;
			}
		}
		
		public RectTransform Transform {
			get { return m_Content; }
		}
		
		public bool IsMove {get; private set;}
		public bool IsFirstMove {get; private set;}
		
		/// <summary>
		/// The content grows 0.005 in scale per unit of drag distance, so a distance of 100 gives
		/// scale 1.5.
		/// </summary>
		private readonly float SCALE_OFFSET = 0.005f;
		
		[SerializeField] private RectTransform m_Content = null;
		[SerializeField] private float m_Time = 0.2f;
		[SerializeField] private bool m_RealTime = true;
		
		private ScrollRect m_pScrollView = null;
		private ScrollRect m_pScrollRect = null;
		public PointerEventData m_pPed = null;
		
		private Vector3 m_vStartPointerPosition = Vector3.zero;
		private float	m_fMoveMagnitude = 0.0f;
		private bool	m_bTempFirstMove = false;

		/// <summary>
		/// Despite the name this holds drag distances: [0] from the latest Update and [1] from the
		/// one before. IsMove is false only when both equal the current distance.
		/// </summary>
		private float[] m_fBeforeScale = new float[2];

		/// <summary>
		/// Searches m_Content's parents for a ScrollRect and caches it once one is found.
		/// </summary>
		private ScrollRect pScrollRect {
			get {
				if ( m_pScrollRect == null ) {
					m_pScrollRect = m_Content.GetComponentInParent<ScrollRect>();
				}
				return m_pScrollRect;
			}
		}

		//カメラ取得.
		private cCameraEditMap pCameraMain {
			get {
				if ( m_pCameraMain == null ) {
					GameObject CameraMain = cSystem.EditMapCameraMgr.MainCamera;
					if ( CameraMain != null ) {
						m_pCameraMain = CameraMain.GetComponent<cCameraEditMap>();
					}

				}
				return m_pCameraMain;
			}
		}

		private cCameraEditMap m_pCameraMain = null;
		
		private float m_DurationTime;
		private float m_TargetTime;

		/// <summary>
		/// Stops scroll inertia, then seeds both history slots with the current distance so the
		/// next Update reports no movement unless the content moves again.
		/// </summary>
		public void StopViewMovement()
		{
			if ( !m_pScrollView ) m_pScrollView = pScrollRect;
			if ( m_pScrollView ) {
				m_pScrollView.StopMovement();
			}

			float Distance = Vector3.Distance( Vector3.zero, m_Content.localPosition );
			m_fBeforeScale[0] = m_fBeforeScale[1] = Distance;
		}
		
		public void BeginTouch(PointerEventData e) {

			if ( e == null ) {
				return;
			}
			// Returns before SetTarget, so a disabled camera keeps any target already set.
			if ( cSystem.EditMapCameraMgr.IsCameraMoveEnable == false ) {
				return;
			}
			cSystem.EditMapCameraMgr.SetTarget( null, 0.0f,Vector3.zero, 0.0f );//カメラ座標動かしてたら戻す.

			if ( m_Content == null ) {
				return;
			}
			//ビュー移動止める.
			StopViewMovement();

			m_pPed = e;
			
			Vector2 localPoint = new Vector2();

			// The start point is taken in the local space of a child named "Canvas" under the main
			// edit camera; without that child it stays zero.
			Transform parentTransform = pCameraMain.transform.Find( "Canvas" );
			if ( parentTransform != null ) {

								RectTransformUtility.ScreenPointToLocalPointInRectangle( parentTransform.transform as RectTransform, m_pPed.position, pCameraMain.pCamera, out localPoint );
			}
			m_vStartPointerPosition = localPoint;
			
			// リセット
			m_fBeforeScale[0] = m_fBeforeScale[1] = 1.0f;
			// Putting the content back at the origin makes each drag's offset a total measured
			// from zero; the history of 1.0 means the first Update after the press sees a change.
			m_Content.SetLocalPosition(Vector3.zero);
			m_Content.SetLocalScale(m_fBeforeScale[0]);

			// IsFirstMove becomes visible after the next Update and is cleared by the one after,
			// so FixedUpdate rebases on Axis once per press.
			IsFirstMove = m_bTempFirstMove = true;
			IsPressed = true;
			
			// m_Time is measured in real time or scaled game time, depending on m_RealTime.
			float CurrentTime = m_RealTime ? cRealTime.Time : Time.time;
			m_DurationTime = CurrentTime;
			m_TargetTime = CurrentTime + m_Time;
		}
		
		/// <summary>
		/// Only clears IsPressed; m_pPed is kept, so Update keeps tracking the content and the end
		/// of a pinch can restart a touch with it.
		/// </summary>
		public void NotTouch(PointerEventData e) {
			IsPressed = false;

		}

		/// <summary>
		/// Called every frame while button 0 is held. Once more than m_Time has accumulated, about
		/// 12 frames at 60 fps for 0.2 s, the press ends and the manager's state machine is sent
		/// "MOVE".
		/// </summary>
		public void TransitionMove()
		{
			float CurrentTime = m_RealTime ? cRealTime.Time : Time.time;
			float DeltaTime = m_RealTime ? cRealTime.DeltaTime : Time.deltaTime;
			m_DurationTime += DeltaTime;
			if ( m_DurationTime > m_TargetTime )
			{
				IsPressed = false;
				cSystem.EditMapCameraMgr.NotifyTransitionFSM("MOVE");
				return;

			}

		}
		
		/// <summary>
		/// 動いたか判定
		/// </summary>
		public void Update() {
			// Before any press there is nothing to track, so movement is always reported false.
			if ( m_pPed == null ) {
				IsMove = false;
				return;
			}
			float Distance = Vector3.Distance( Vector3.zero, m_Content.localPosition );


			m_Content.SetLocalScale(Distance * SCALE_OFFSET + 1.0f);
			
			// An exact float comparison: the drag counts as stopped only when the distance is the
			// same over three consecutive steps.
			if (m_fBeforeScale[0] == m_fBeforeScale[1] && m_fBeforeScale[0] == Distance) {

				IsMove = false;
			}
			else {

				IsMove = true;
			}
			m_fBeforeScale[1] = m_fBeforeScale[0];
			m_fBeforeScale[0] = Distance;
			
			IsFirstMove    = m_bTempFirstMove;
			m_bTempFirstMove = false;
		}
	}
	

	private cCameraEditMap.eZoomState	m_ZoomState = cCameraEditMap.eZoomState.ZoomNone;

	private const float			DOUBLE_TAP_TIME_NONE		= -1.0f;
	/// <summary>
	/// Number of zoom steps in ChangeCameraZoom, and the limit multiplier in SetPositionLimit for
	/// RAYOUT mode.
	/// </summary>
	private const int			ZOOM_SPLIT		= 3;//ズーム分割数.
	private const float			ZOOM_TIME		= 0.25f;//ズーム時間.

	[SerializeField]
		 private Vector3 m_PositionOffset = new Vector3( 0.0f, 100.0f, 75.0f );

	[SerializeField] private bool m_ReverseOperation = false;
	
	[SerializeField] private float m_MoveValue = 0.1f;
	
	/// <summary>
	/// One slot per InputButton value, indexed by (int)e.button; Start fills empty slots.
	/// </summary>
	[SerializeField] private cInfo[] m_PointerInfo = new cInfo[System.Enum.GetNames(typeof(PointerEventData.InputButton)).Length];

	[SerializeField] private Slider m_ZoomSlider = null;

	//軸座標制限.
	[SerializeField]
		private bool m_AxisPositionLimit = true;
	
	/// <summary>
	/// Read as bounds, not as position and size: x is the minimum X, width the maximum X, y the
	/// maximum Z and height the minimum Z.
	/// </summary>
	[SerializeField]
		 private Rect m_AxisPositionLimitValue = new Rect( 200, -200, 200, -200);

	/// <summary>
	/// Base bounds copied in Start; SetPositionLimit always widens from this copy, so repeated
	/// zooms do not compound.
	/// </summary>
	private Rect m_subAxisPositionLimitValue;//サブ

	/// <summary>
	/// Axis position at the start of a drag; each step adds the content's total offset to it rather
	/// than a per-step delta.
	/// </summary>
	private Vector3	m_MoveBase = Vector3.zero;//移動基盤座標.

	/// <summary>
	/// Offset tween state filled by SetCameraPos and advanced in FixedUpdate.
	/// </summary>
	private Vector3 m_vTargetOffset = Vector3.zero;
	private Vector3 m_vTempPosition = Vector3.zero;
	private float	m_fTargetChangeTime = 0.0f;
	private float	m_fTargetChangeDurationTime = -2.0f;
	private bool	m_bChangePos = false;


	/// <summary>
	/// While true, FixedUpdate skips all input and only pins the camera to Axis plus the offset.
	/// </summary>
	private bool m_bUpdateWait = false;
	
	/// <summary>
	/// Finger distance in pixels at the previous pinch step.
	/// </summary>
	private float m_fZoomTouch = 0.0f;
	public  float	m_fZoomOffset = 1.0f;								// 現在のズーム
	[SerializeField]	private float	m_ZoomStep = 0.5f;					// ズームの単位刻み	小数点第一位まで

	private bool	m_bMultiTouched = false;							// マルチタッチになったか.
	/// <summary>
	/// Set on pointer down, cleared on pointer up and early in each FixedUpdate that handles input.
	/// </summary>
	private bool	m_TouchFlag = false;

	/// <summary>
	/// カメラ座標情報公開.
	/// </summary>
	public bool IsEnableTouch {get; set;}
	public  Vector3 PosOffset {
		get { return m_PositionOffset; }
	}

	//カメラ情報.
	private Camera m_pCamera = null;
	/// <summary>
	/// Looks up the Camera on this object and caches it once found.
	/// </summary>
	public Camera pCamera {
		get {
			if ( m_pCamera == null ) {
				m_pCamera = GetComponent<Camera>();
			}
			return m_pCamera;
		}
	}

	[SerializeField] private Cursor m_pCursor = null;

	public void SetCursorPos( Vector3 pos )
	{
		m_pCursor.SetPosition( pos );
	}

	/// <summary>
	/// カメラズーム制限取得.
	/// </summary>
	public float zoomLimitMin {get; set;}
	public float zoomLimitMax {get; set;}
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	/// <summary>
	/// Fills pointer slots, places the camera at Axis plus offset, sets the zoom limits to
	/// 0.16–0.50, snapshots the base bounds and enters "TRANSITION".
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (m_PointerInfo != null) {
			for (int i = 0; i < m_PointerInfo.Length; i++) {

				if (m_PointerInfo[i] == null)
					m_PointerInfo[i] = new cInfo();

			}
		}

		if ( Axis != null ) {
			this.SetPosition( Axis.position + m_PositionOffset );
		}

		IsEnableTouch = true;
		zoomLimitMin = 0.16f;
		zoomLimitMax = 0.50f;
		m_subAxisPositionLimitValue = m_AxisPositionLimitValue;
		TransitionFSM("TRANSITION");
	}

	private void Update()
	{
		// Only button 0 runs the hold timer.
		if (m_PointerInfo[0].IsPressed) {
			m_PointerInfo[0].TransitionMove();
		}
	}
	
	protected override void FixedUpdate()
	{
		// When waiting or touch is disabled, the camera still follows Axis, but pinch, drag and
		// offset tweening are all skipped.
		if ( m_bUpdateWait || !IsEnableTouch ) {
			this.SetPosition( m_PositionOffset + Axis.position );
			base.FixedUpdate();
			return;
		}
		
		base.FixedUpdate();
		
		if (m_TouchFlag == true)
		{
			if (m_bUpdateWait == false) {

				m_TouchFlag = false;
			}
		}

			if (m_PointerInfo != null ){
				
				for (int j = 0; j < m_PointerInfo.Length; j++) {
				m_PointerInfo[j].Update();
			}
		}

		Vector2[] vTouchBase2D = {Vector2.zero,Vector2.zero};
		
		if ( Input.touches.Length >= 2 )
		{

			// On the first two-finger step, or when the second finger has just landed, only a
			// baseline is recorded, so the zoom does not jump.
			if ( !m_bMultiTouched || Input.touches[1].phase == TouchPhase.Began ){
				m_fZoomTouch = ( Input.touches[0].position - Input.touches[1].position ).magnitude;
			}
			else if ( Input.touches[0].phase == TouchPhase.Moved ||
					  Input.touches[1].phase == TouchPhase.Moved ) {
				float fZoom = ( Input.touches[0].position - Input.touches[1].position ).magnitude;
				// Spreading the fingers lowers the offset: 100 extra pixels turn 0.40 into 0.30
				// before clamping to the limits.
				m_fZoomOffset -= ( fZoom - m_fZoomTouch ) / 1000;
				if ( m_fZoomOffset < zoomLimitMin ) m_fZoomOffset = zoomLimitMin;
				if ( m_fZoomOffset > zoomLimitMax ) m_fZoomOffset = zoomLimitMax;
				SetCameraZoom( m_fZoomOffset );
				m_fZoomTouch = fZoom;
			}

			m_bMultiTouched = true;
		}

		// After a pinch, dragging is blocked until every finger lifts; BeginTouch then resets the
		// content and rebases the next drag.
		if ( m_bMultiTouched ) {
			if (  Input.touches.Length <= 0 ) {
				m_bMultiTouched = false;
				
				if (m_PointerInfo != null ){
					
					if (m_PointerInfo[0] != null ){
						 m_PointerInfo[0].BeginTouch(m_PointerInfo[0].m_pPed);
					}
				}
			}
		}
		else
		{

			if (m_TouchFlag == false) {

				bool flagOverCursor = false;

				if ( m_pCursor != null ) {
					flagOverCursor = m_pCursor.GetOverFlag;
				}

				// Publishes whether the cursor is asking for movement this step.
				cSystem.EditMapCameraMgr.m_firstCameraPositionmoved = flagOverCursor;

				if ((m_PointerInfo != null && m_PointerInfo[0] != null) || flagOverCursor) {
					
					if (m_PointerInfo[0].IsMove || flagOverCursor) {				
						
						if ( cSystem.EditMapCameraMgr.IsCameraMoveEnable ) {//機能オン.

							Vector3 Move;
							Move = new Vector3();							
							if (m_PointerInfo[0].IsFirstMove) {
								cSystem.EditMapCameraMgr.SetTarget( null, 0.0f, Vector3.zero, 0.0f );//カメラ座標動かしてたら戻す.
								
								m_MoveBase = Axis.position;
							}
							
							if ( flagOverCursor == true ) {
								
								m_pCursor.SetOverFlag( false );
								// The cursor path uses the cursor's position as the offset without
								// reversal; the drag path reverses it so the map follows the
								// finger.
								Move = m_pCursor.GetOverPos;
								cSystem.CameraMgr.SetTarget( null, 0.0f, Vector3.zero, 0.0f );//カメラ座標動かしてたら戻す.
								
								m_MoveBase = Axis.position;
								m_ReverseOperation = false;
							}
							else
							{
								Move = m_PointerInfo[0].Transform.localPosition;
								m_ReverseOperation = true;
							}
							
							Vector3 Calc = m_MoveBase;
							Vector3[]	vec3 = {Vector3.zero, Vector3.zero};
							// A content x of 50 with m_MoveValue 0.1 and zoom 0.34 moves 50 × 0.1
							// × 1.0 = 5 units, so zoomed-out views pan faster.
							vec3[1].x = Move.x * m_MoveValue * ( 0.66f + m_fZoomOffset );
							vec3[1].z = Move.y * m_MoveValue * ( 0.66f + m_fZoomOffset );

							if ( m_ReverseOperation ) {
								vec3[1].x *= -1; 
								vec3[1].z *= -1; 
							}

							// Forward is flattened onto XZ so a tilted camera moves along the
							// ground: screen x maps to camera right and screen y to the flat
							// forward.
							Vector3 Forward = Vector3.Scale(this.pCamera.transform.forward, new Vector3(1, 0, 1)).normalized;
							vec3[1] = this.pCamera.transform.right * vec3[1].x + Forward * vec3[1].z;
							
							Calc += vec3[1];


							if ( m_AxisPositionLimit ) {
								if ( Calc.x < m_AxisPositionLimitValue.x ) {
									Calc.x = m_AxisPositionLimitValue.x;
								}
								if ( Calc.x > m_AxisPositionLimitValue.width ) {
									Calc.x = m_AxisPositionLimitValue.width;
								}
								if ( Calc.z > m_AxisPositionLimitValue.y ) {
									Calc.z = m_AxisPositionLimitValue.y;
								}
								if ( Calc.z < m_AxisPositionLimitValue.height ) {
									Calc.z = m_AxisPositionLimitValue.height; 
								}
							}



							// The manager, the camera and Axis all receive the same clamped
							// position.
							cSystem.EditMapCameraMgr.SetAxisPosition( Calc );
							this.SetPosition( m_PositionOffset + Calc );
							Axis.position = Calc;

							// Only in MAIN mode with an enabled cSceneEditMap on "SceneMain" are
							// the offset and axis position stored in the manager.
							if( cSystem.EditMapCameraMgr.m_CreateMode == cSceneEditMap.createMode.MAIN ) {
								GameObject go = GameObject.Find("SceneMain");
								if (go != null && go.GetComponent<cSceneEditMap>() != null && go.GetComponent<cSceneEditMap>().enabled == true) {
									cSystem.EditMapCameraMgr.m_CameraPosition = m_PositionOffset;
									cSystem.EditMapCameraMgr.m_CameraAxisPosition = Calc;
								}
							}
							// A drag marks the camera as moved only if Axis actually left the
							// drag's base position.
							if ( flagOverCursor == false ){
								if ( m_MoveBase != Axis.position ) {
									cSystem.EditMapCameraMgr.m_firstCameraPositionmoved = true;
								}
							}

						}
						else {
							this.SetPosition( m_PositionOffset + Axis.position );
						}
					}
					else {
						if ( Axis != null ) {
							this.SetPosition( m_PositionOffset + Axis.position );
						}
					}
				}
			}

			// Linear tween from m_vTempPosition to m_vTargetOffset using Time.deltaTime. With a
			// time of 0 the first step lands on the target, since 0 + dt ≥ 0; with a time of 1 and
			// dt 0.02 the first weight is 0.02.
			if ( m_bChangePos ) {
				float fDeltaTime = Time.deltaTime;
				if ( ( m_fTargetChangeDurationTime + fDeltaTime ) >= m_fTargetChangeTime ) {
					m_PositionOffset = m_vTargetOffset;
					m_bChangePos = false;
				}
				else {
					m_fTargetChangeDurationTime += fDeltaTime;
					if ( m_fTargetChangeDurationTime > m_fTargetChangeTime ) m_fTargetChangeDurationTime = m_fTargetChangeTime;
					float fWeight = m_fTargetChangeDurationTime / m_fTargetChangeTime;
					
					Vector3 StartPos;
					Vector3 EndPos;
					
					StartPos = m_vTempPosition;
					EndPos = StartPos;
					EndPos = m_vTargetOffset;
					
					Vector3 ResultPos = cUtility.LerpVector3( StartPos, EndPos, fWeight );
					
					if ( !float.IsNaN( ResultPos.x ) && !float.IsNaN( ResultPos.y ) && !float.IsNaN( ResultPos.z ) ) {
						m_PositionOffset = ResultPos;
					}
				}
			}
		}
	}//FixedUpdate()

	//エディタMap用カメラズーム制限.
	public void SetCameraZooomeLimit( float min, float max ) {
		zoomLimitMax = max;
		zoomLimitMin = min;
	}
	
	//座標制限.
	public void SetPositionLimit()
	{
		// Widens the base bounds as zoom drops below the maximum. In RAYOUT with a max of 0.5 and
		// an offset of 0.3 the margin is 0.2 × 3 = 0.6 on each side. Other modes use a factor of
		// 5, add 1.5 to the X range and take 0.5 off each Z bound.
		float MoveZOffset = 0.0f;
		if( cSystem.EditMapCameraMgr.m_CreateMode == cSceneEditMap.createMode.RAYOUT ) {
			MoveZOffset = ( zoomLimitMax - m_fZoomOffset ) * ZOOM_SPLIT;
			m_AxisPositionLimitValue = new Rect(
				 m_subAxisPositionLimitValue.x - MoveZOffset,
				 m_subAxisPositionLimitValue.width + MoveZOffset,
				
				 m_subAxisPositionLimitValue.y + MoveZOffset,
				 m_subAxisPositionLimitValue.height - MoveZOffset
			 );
		}
		else {
			MoveZOffset = ( zoomLimitMax - m_fZoomOffset ) * 5;
			m_AxisPositionLimitValue = new Rect(
				 m_subAxisPositionLimitValue.x - MoveZOffset - 1.5f,
				 m_subAxisPositionLimitValue.width + MoveZOffset + 1.5f,
				
				 m_subAxisPositionLimitValue.y + MoveZOffset - 0.5f,
				 m_subAxisPositionLimitValue.height - MoveZOffset + 0.5f
			 );
		}
	}
	
	public void SetCameraPos( Vector3 offset, float time = 0f )
	{
		// The tween starts from the current offset; FixedUpdate interpolates toward the new one.
		m_vTempPosition = m_PositionOffset;
		m_vTargetOffset = offset;
		m_fTargetChangeTime = time;
		m_fTargetChangeDurationTime = 0.0f;
		m_bChangePos = true;
	}
	
	public void StopView()
	{
		if (m_PointerInfo != null ){
			
			if (m_PointerInfo[0] != null ){
				m_PointerInfo[0].StopViewMovement();
			}
		}
	}
	
	public void SetCameraZoom( float zoom ) {
		m_fZoomOffset = zoom;
			
		if ( pCamera != null ) {
			if ( pCamera.orthographic == true ) {
				// The orthographic size is 6 × zoom and the FOV is 60 × zoom, so zoom 0.5 gives
				// size 3 or FOV 30.
				pCamera.orthographicSize = 60.0f * m_fZoomOffset * 0.1f;
			}
			else {
				pCamera.fieldOfView = 60.0f * m_fZoomOffset;
			}
			
		}
		//座標制限.
		SetPositionLimit();
		if( cSystem.EditMapCameraMgr.m_CreateMode == cSceneEditMap.createMode.MAIN ) {
			GameObject go = GameObject.Find("SceneMain");
			if (go != null && go.GetComponent<cSceneEditMap>() != null && go.GetComponent<cSceneEditMap>().enabled == true) {
				cSystem.EditMapCameraMgr.m_CameraSize = zoom;
			}
		}
	}

	public void SetCameraSliderZoom( float value ) {

		// The slider is inverted, so its max value gives its min value. The result is applied
		// directly as size or FOV, and m_fZoomOffset is left unchanged.
		float zoom = m_ZoomSlider.maxValue + m_ZoomSlider.minValue - value;
					
		if ( pCamera != null ) {
			if ( pCamera.orthographic == true ) {
				pCamera.orthographicSize = zoom;
			}
			else {
				pCamera.fieldOfView = zoom;
			}
			
		}
		//座標制限.
		SetPositionLimit();
	}


	// ズームの切り替え.
	public void ChangeCameraZoom()
    {
		if ( pCamera == null ) {
			return;
		}
		// Inverse of SetCameraZoom's mapping: it turns the size or FOV back into a zoom offset.
		System.Func<float, float> func = (value) =>
		{
			if ( pCamera != null ) {
				if ( pCamera.orthographic == true ) {
					return value / 60.0f * 10;
				}
				else {
					return value / 60.0f;
				}
			}
			return 0;
		};

		float MinValue = zoomLimitMin;//最小値
		float MaxValue = zoomLimitMax;//最大値
		float CurrentValue = 0;//カレント値.
		if ( pCamera.orthographic == true ) {
			CurrentValue = ToRoundDown( func(pCamera.orthographicSize), 2 );
		}
		else {
			CurrentValue = ToRoundDown( func(pCamera.fieldOfView), 2 );
		}

		int iDivision = ZOOM_SPLIT;
		if(iDivision < 2) iDivision = 2;

		//間隔
		float fRange = (MaxValue - MinValue) / (iDivision - 1);

		//配列を用意する
		float[] fParam = new float[iDivision];

		//一番目の配列に数値を入れておく
		fParam[0] = MinValue;

		//配列に続けて数値を格納してゆく
		for(int i = 1; i < iDivision; i++) {

			fParam[i] = fParam[i - 1] + fRange;
		}

		// Picks the step below the current one and wraps from the minimum to the maximum: 0.50
		// gives 0.33, 0.33 gives 0.16 and 0.16 gives 0.50. A value above the maximum exits the
		// loop with i == 3 and gets index 1.
		int index = 0;
		//現在値がMinValue以下の場合
		if(CurrentValue <= MinValue) {
			index = iDivision - 1;
		} else {

			//配列の数値と比較し現在値より大きい値を見つける
			int i = 1;
			for(i = 1; i < iDivision; i++) {

				if(CurrentValue <= fParam[i]) {

					index = i - 1;
					break;

				} else {

					continue;
				}
			}

			//見つからなかった場合
			if(i == iDivision) {

				index = iDivision - 1 - 1;
			}
		}

		//カメラのfovを入れる時間を求める
		float time = ZOOM_TIME;

		//列挙子の数値が0の場合は最大値と最小値のパラメータ間の時間をかける
		if(CurrentValue <= MinValue) {

			// Wrapping from min to max takes 0.25 × 2 = 0.5 s; otherwise the time is proportional,
			// so 0.50 to 0.33 is 0.17 / 0.17 × 0.25 = 0.25 s.
			time *= (iDivision - 1);

		//列挙子の数値が1以上の場合はその数値と比較してり前列挙子の数値との差分の割合から時間を求める
		} else {
			float fDef = (float)(CurrentValue - fParam[index]);
			time *= fDef / fRange;
		}


		///カメラの視野角を変化させる.
		if ( pCamera.orthographic == true ) {
			cTweenOrthoSize.Begin(pCamera.gameObject, time, 60.0f * fParam[index] * 0.1f );
		}
		else {
			cTweenFOV.Begin(pCamera.gameObject, time, 60.0f * fParam[index] );
		}

		// Set at once, while the tween is still running; the position limits are not recomputed
		// here.
		m_fZoomOffset = fParam[index];
	}
	
	/// <summary>
	/// Truncates toward zero at iDigits decimals: 0.339 gives 0.33 and -0.339 gives -0.33.
	/// </summary>
	public float ToRoundDown( float dValue, int iDigits ) {
		float iCoef = Mathf.Pow(10, iDigits);
		return dValue > 0 ? Mathf.Floor(dValue * iCoef) / iCoef : Mathf.Ceil(dValue * iCoef) / iCoef;
	}
	
	public void OnPointerClick(PointerEventData e)
	{
	}
	
	public void OnPointerDown(PointerEventData e)
	{
		// Indexed by the pressed button, so only that slot starts a touch.
		m_TouchFlag = true;

			if (m_PointerInfo != null && m_PointerInfo[(int)e.button] != null )
			{
				m_PointerInfo[(int)e.button].BeginTouch(e);
			}
		cSystem.EditMapCameraMgr.m_firstCameraPositionmoved = false;

	}
	
	public void OnPointerUp(PointerEventData e)
	{
		m_TouchFlag = false;

			if (m_PointerInfo != null && m_PointerInfo[(int)e.button] != null) {
				m_PointerInfo[(int)e.button].NotTouch(e);
			}
		cSystem.EditMapCameraMgr.m_firstCameraPositionmoved = false;
	}
	
	//操作制限.
	void OnWaitView() {
		// Suspends input handling and stops any scroll inertia left on the content.
		m_bUpdateWait = true;

		if (m_PointerInfo != null ){

			if (m_PointerInfo[0] != null ){
				m_PointerInfo[0].StopViewMovement();
			}
		}


	}

	void OnOperateWait() {
		// Resumes input, resets the content scale to 1 and clears the manager's pending
		// move-finish events.
		System.Action act = () => 
		{
			m_bUpdateWait = false;

			if (m_PointerInfo != null ){
				
					if (m_PointerInfo[0] != null && m_PointerInfo[0].Transform != null ){

						m_PointerInfo[0].Transform.SetLocalScale( 1.0f );
					}
			}

			cSystem.EditMapCameraMgr.ClearMoveFinishEvent();
		};


		// If the axis is still moving, resuming waits until the manager fires its move-finish
		// event.
		if( cSystem.EditMapCameraMgr.IsAxisMoveFinished ) {
			act();
		}
		else {
			cSystem.EditMapCameraMgr.AddMoveFinishEvent( ()=> { act(); } );
		}
	}

	void OnOperate() {
		// Resumes at once, without the scale reset or waiting for axis movement.
		m_bUpdateWait = false;
	}

	public void OnZoomInStart() {
		// These handlers only record the zoom state in m_ZoomState.
		m_ZoomState = cCameraEditMap.eZoomState.ZoomIn;
	}

	public void OnZoomOutStart() {
		m_ZoomState = cCameraEditMap.eZoomState.ZoomOut;
	}
	public void OnZoomEnd() {
		m_ZoomState = cCameraEditMap.eZoomState.ZoomNone;
	}
	public void OnZoomSlider() {
		m_ZoomState = cCameraEditMap.eZoomState.ZoomSlider;
	}

    private enum eZoomState
    {
		ZoomNone = 0,
        ZoomIn = 1,         //ズームインする
        ZoomOut = 2,        //ズームアウトする
		ZoomSlider = 3,		//スライダーを動かす.
    }

}//cCameraEditMap()
