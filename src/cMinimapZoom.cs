/*
 * Pinch-zooms a scrolled minimap. With two or more touches down, the change in spread between the
 * first two becomes a zoom step. That step rescales the scroll content's position and the
 * contents' scale within zoomLimitMin..zoomLimitMax, after which the scene repositions the
 * minimap. The EventSystem is off during a pinch so the ScrollRect doesn't also drag, and the main
 * camera's touch input is off while this component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class cMinimapZoom : MonoBehaviour
{
	[SerializeField]
	private cSceneMaingame m_SceneMaingame;
	[SerializeField]
	private RectTransform m_Display;
	[SerializeField]
	private UnityEngine.UI.ScrollRect _scrollRect;
	[SerializeField]
	private Vector2 m_DefSize;
	
	[SerializeField]
	public float zoomLimitMin;
	[SerializeField]
	public float zoomLimitMax;
	

    enum eZoomState
    {
        ZoomNone,
        ZoomIn,
        ZoomOut,
		ZoomSlider
    }
    private float m_fZoomTouch;
    private bool m_bCameraTouch;
    private EventSystem _evtsys;
    private bool _bProced;
    eZoomState m_ZoomState;
    /// <summary>
    /// Used as the divisor in the next position rescale, so the zoom limits must keep it above
    /// zero.
    /// </summary>
    private float m_fZoomOffset = 0.7f;

    public float m_ZoomStep = 0.05f;

	[SerializeField]
	private UnityEngine.UI.Slider m_ZoomSlider;
	
	[SerializeField]
	private Transform m_Contents;

	private void Start()
	{
		// Raises the lower limit so the default height at minimum zoom never falls short of the
		// display: with m_DefSize.y 500, a display height of 400 and zoomLimitMin 0.5, 250 < 400,
		// so the limit becomes 0.8.
		if (m_DefSize.y * zoomLimitMin < m_Display.sizeDelta.y)
		{
			zoomLimitMin = m_Display.sizeDelta.y / m_DefSize.y;
		}
		
        this._evtsys = EventSystem.current;
	}
	

    void OnEnable()
    {
        // Saved so OnDisable can restore it; touch stays off meanwhile so pinches don't also move
        // the main camera.
        m_bCameraTouch = cSystem.CameraMgr.pCameraMain.IsEnableTouch;
        cSystem.CameraMgr.pCameraMain.IsEnableTouch = false;
    }
    void OnDisable()
    {
        if (m_bCameraTouch)
        {
            cSystem.CameraMgr.pCameraMain.IsEnableTouch = m_bCameraTouch;
        }
    }
	
	void zoom(float dlt) {
        var oldOffset = m_fZoomOffset;
        m_fZoomOffset = Mathf.Clamp(m_fZoomOffset + dlt, zoomLimitMin, zoomLimitMax);
        // Multiplying the position by new/old factor keeps the same relative spot in view: going
        // from 0.7 to 0.8 moves (-140, 70) to (-160, 80). When the clamp leaves the factor
        // unchanged, the position is left as is.
        if (oldOffset != m_fZoomOffset)
        {
            var ncTr = this._scrollRect.content;
            ncTr.localPosition *= m_fZoomOffset / oldOffset;
        }

        // Keeps the scroll position inside 0..1 on both axes after the rescale.
        var norPos = this._scrollRect.normalizedPosition;
        var clpPos = norPos;
        clpPos.x = Mathf.Clamp01(clpPos.x);
        clpPos.y = Mathf.Clamp01(clpPos.y);
        if (norPos != clpPos)
        {
            this._scrollRect.normalizedPosition = clpPos;
        }
		
		// スケーリング
        m_Contents.AddLocalScale( dlt );
		
		// 拡縮値を制限
		if (m_Contents.localScale.x < zoomLimitMin)
		{
        	m_Contents.SetLocalScale( zoomLimitMin );
		}
		else if (m_Contents.localScale.x > zoomLimitMax)
		{
        	m_Contents.SetLocalScale( zoomLimitMax );
		}
		
		m_SceneMaingame.SetMiniMapPosition();
    }
	
	/// <summary>
	/// Same steps as zoom, but dlt is the target factor itself rather than a change, and it is set
	/// directly as the contents' scale before the limit check.
	/// </summary>
	void zoomValue(float dlt) {
		
        var oldOffset = m_fZoomOffset;
        m_fZoomOffset = Mathf.Clamp(dlt, zoomLimitMin, zoomLimitMax);
        if (oldOffset != m_fZoomOffset)
        {
            var ncTr = this._scrollRect.content;
            ncTr.localPosition *= m_fZoomOffset / oldOffset;
        }

        var norPos = this._scrollRect.normalizedPosition;
        var clpPos = norPos;
        clpPos.x = Mathf.Clamp01(clpPos.x);
        clpPos.y = Mathf.Clamp01(clpPos.y);
        if (norPos != clpPos)
        {
            this._scrollRect.normalizedPosition = clpPos;
        }

        m_Contents.SetLocalScale( dlt );
		
		if (m_Contents.localScale.x < zoomLimitMin)
		{
        	m_Contents.SetLocalScale( zoomLimitMin );
		}
		else if (m_Contents.localScale.x > zoomLimitMax)
		{
        	m_Contents.SetLocalScale( zoomLimitMax );
		}
		
		m_SceneMaingame.SetMiniMapPosition();
	}

    void Update()
    {
        if (Input.touches.Length >= 2)
        {
            // _bProced records that the EventSystem must be switched back on once fewer than two
            // touches remain.
            this._evtsys.enabled = false;
            this._bProced = true;
            if (Input.touches[1].phase == TouchPhase.Began)
            {
                m_fZoomTouch = (Input.touches[0].position - Input.touches[1].position).magnitude;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved ||
                Input.touches[1].phase == TouchPhase.Moved)
            {
                var fNow = (Input.touches[0].position - Input.touches[1].position).magnitude;
                // Pixels of spread are divided by 1000: fingers moving from 300 to 400 pixels
                // apart give zoom(0.1), and moving closer gives a negative step.
                zoom((fNow - this.m_fZoomTouch) / 1000F);
                this.m_fZoomTouch = fNow;
            }
        }
        else if( this._bProced )
        {
            // ドラッグ操作の状態をもとに戻す
            this._evtsys.enabled = true;
            this._bProced = false;
        }
    }

    public void OnZoomInStart()
    {
        m_ZoomState = eZoomState.ZoomIn;
    }
    public void OnZoomOutStart()
    {
        m_ZoomState = eZoomState.ZoomOut;
    }
    public void OnZoomEnd()
    {
        m_ZoomState = eZoomState.ZoomNone;
    }
	
	public void OnZoomSlider()
    {
        m_ZoomState = eZoomState.ZoomSlider;
    }


	
}
