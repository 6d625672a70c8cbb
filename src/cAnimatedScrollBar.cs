/*
 * Steps a ScrollRect in fixed pixel amounts and shows or hides its two arrow buttons. Start picks
 * the axis from the ScrollRect, with horizontal taking priority when both axes are enabled.
 * OnScrollUp and OnScrollDown turn m_ScrollWidth pixels into a normalized step and adjust a shared
 * target. Each then restarts a single coroutine that applies the step and eases the view there.
 * Every frame, SetScrollSuggestion hides both arrows when the active item count is at most
 * m_DrawMax, and otherwise hides the arrow at whichever end the view has reached.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class cAnimatedScrollBar : MonoBehaviour
{
	[Header("表示される数")]
	[SerializeField]
	private int m_DrawMax = 1;			//表示される数
	[Header("スクロールオブジェクト")]
	[SerializeField]
	private RectTransform m_Field;		//スクロールオブジェクト
	[SerializeField]
	private GameObject m_First;
	[SerializeField]
	private GameObject m_Last;
	[Header("スクロール幅")]
	[SerializeField]
	private int m_ScrollWidth = 50;		// スクロール幅
	
	[Header("オブジェクトサイズ")]
	[SerializeField]
	private int m_ScrollObjSize;	// オブジェクトのサイズ
	[Header("インフィニティフラグ")]
	[SerializeField]
	private bool m_Infinity;		// インフィニティフラグ

	private static readonly float SWITCH_SCROLL_DURATION = 0.2f;	// スクロール用の経過時間

	/// <summary>
	/// Normalized position the easing aims for; it persists between calls, so quick repeated
	/// presses add up.
	/// </summary>
	private float m_CurrentScrollTerget = 1f;	// スクロールのターゲット

	private float m_AddScroll;
	private float _invokeInterval = 0.2f;
	private float _waitTime = 0.2f;
	private eScrollType m_ScrollType;
	private ScrollRect m_Scroll;
	private IEnumerator m_UpdateScrollEnumerator;
	private bool m_UpFlag = false;
	private bool m_DownFlag = false;

	public enum eScrollType
	{
		horizontal,
		vertical,
	}

	//カーソル当たったとき（ボタンpress時も感知）
	private void OnScrollUpEnter()
	{
		_waitTime = _invokeInterval;
		m_UpFlag = true;
	}
	private void OnScrollUpExit()
	{
		m_UpFlag = false;
	}
	private void OnScrollDownEnter()
	{
		_waitTime = _invokeInterval;
		m_DownFlag = true;
	}
	private void OnScrollDownExit()
	{
		m_DownFlag = false;
	}

	void Start()
	{
		m_Scroll = this.transform.GetComponent<ScrollRect>();
		// With neither axis enabled, m_ScrollType keeps its default of horizontal.
		if( m_Scroll.horizontal )
		{
			m_ScrollType = eScrollType.horizontal;
		}
		else if( m_Scroll.vertical )
		{
			m_ScrollType = eScrollType.vertical;
		}
	
		//Press時の入力を承りたいのでEventTriggerをくっつける
		m_First.AddComponent<EventTrigger>();
		m_Last.AddComponent<EventTrigger>();
	}

	//スクロール位置に応じて矢印の表示を更新する
	void Update()
	{
		this.SetScrollSuggestion();
	}

	public void OnScrollUp()
	{
		float _scroll = 0;
		// Up is a negative step horizontally but a positive step vertically, since a ScrollRect's
		// horizontal 0 is the left edge and its vertical 1 is the top.
		if( m_ScrollType == eScrollType.horizontal )
		{
			_scroll = m_Scroll.horizontalNormalizedPosition;

			if( m_ScrollObjSize > 0 )
			{
				// The step is pixels over scrollable distance: 50 px with 10 active items of 100
				// px in a 500 px viewport gives 50 / (1000 - 500) = 0.1.
				m_AddScroll = m_ScrollWidth / ( ( (float)GetActiveCount() * (float)m_ScrollObjSize ) - m_Scroll.GetComponent<RectTransform>().sizeDelta.x );
			}
			else
			{
				m_AddScroll = m_ScrollWidth / ( m_Field.sizeDelta.x - m_Scroll.GetComponent<RectTransform>().sizeDelta.x );
			}

			m_AddScroll = m_AddScroll * -1;

			// The target is reset to the live position when the view already sits past it in the
			// step's direction or is more than two steps away, for example after a drag; otherwise
			// presses keep stacking on the old target.
			if( _scroll < m_CurrentScrollTerget ||
			    Mathf.Abs( m_CurrentScrollTerget - _scroll ) > Mathf.Abs( m_AddScroll * 2 ))
			{
				m_CurrentScrollTerget = _scroll;
			}
		}
		else if( m_ScrollType == eScrollType.vertical )
		{
			_scroll = m_Scroll.verticalNormalizedPosition;

			if( m_ScrollObjSize > 0 )
			{
				m_AddScroll = m_ScrollWidth / ( ( (float)GetActiveCount() * (float)m_ScrollObjSize ) - m_Scroll.GetComponent<RectTransform>().sizeDelta.y );
			}
			else
			{
				m_AddScroll = m_ScrollWidth / ( m_Field.sizeDelta.y - m_Scroll.GetComponent<RectTransform>().sizeDelta.y );
			}

			if( _scroll > m_CurrentScrollTerget ||
			    Mathf.Abs( m_CurrentScrollTerget - _scroll ) > Mathf.Abs( m_AddScroll * 2 ))
			{
				m_CurrentScrollTerget = _scroll;
			}
		}

		// Only one easing runs at a time; the old one is stopped so it can't fight the new target.
		if( m_UpdateScrollEnumerator != null )
		{
			StopCoroutine( m_UpdateScrollEnumerator );
		}
		m_UpdateScrollEnumerator = UpdateScrollToCurrentItem();
		StartCoroutine( m_UpdateScrollEnumerator );
	}

	public void OnScrollDown()
	{
		float _scroll = 0;
		if( m_ScrollType == eScrollType.horizontal )
		{
			_scroll = m_Scroll.horizontalNormalizedPosition;

			if( m_ScrollObjSize > 0 )
			{
				m_AddScroll = m_ScrollWidth / ( ( (float)GetActiveCount() * (float)m_ScrollObjSize ) - m_Scroll.GetComponent<RectTransform>().sizeDelta.x );
			}
			else
			{
				m_AddScroll = m_ScrollWidth / ( m_Field.sizeDelta.x - m_Scroll.GetComponent<RectTransform>().sizeDelta.x );
			}

			if( _scroll > m_CurrentScrollTerget ||
			    Mathf.Abs( m_CurrentScrollTerget - _scroll ) > Mathf.Abs( m_AddScroll * 2 ))
			{
				m_CurrentScrollTerget = _scroll;
			}
		}
		else if( m_ScrollType == eScrollType.vertical )
		{
			_scroll = m_Scroll.verticalNormalizedPosition;

			if( m_ScrollObjSize > 0 )
			{
				m_AddScroll = m_ScrollWidth / ( ( (float)GetActiveCount() * (float)m_ScrollObjSize ) - m_Scroll.GetComponent<RectTransform>().sizeDelta.y );
			}
			else
			{
				m_AddScroll = m_ScrollWidth / ( m_Field.sizeDelta.y - m_Scroll.GetComponent<RectTransform>().sizeDelta.y );
			}

			m_AddScroll = m_AddScroll * -1;

			if( _scroll < m_CurrentScrollTerget ||
			    Mathf.Abs( m_CurrentScrollTerget - _scroll ) > Mathf.Abs( m_AddScroll * 2 ))
			{
				m_CurrentScrollTerget = _scroll;
			}
		}

		if( m_UpdateScrollEnumerator != null )
		{
			StopCoroutine( m_UpdateScrollEnumerator );
		}
		m_UpdateScrollEnumerator = UpdateScrollToCurrentItem();
		StartCoroutine( m_UpdateScrollEnumerator );
	}

	// スクロール処理
	private IEnumerator UpdateScrollToCurrentItem()
	{
		// The step is added once per coroutine start, and the view then eases from where it is now
		// to the new target over 0.2 seconds with a cubic ease-out.
		m_CurrentScrollTerget += m_AddScroll;
		float _start = 0;
		float _end = m_CurrentScrollTerget;

		if( m_ScrollType == eScrollType.horizontal )
		{
			_start = m_Scroll.horizontalNormalizedPosition;
		}
		else if( m_ScrollType == eScrollType.vertical )
		{
			_start = m_Scroll.verticalNormalizedPosition;
		}
		float rate = 0;
		while (rate < SWITCH_SCROLL_DURATION)
		{
			rate += Time.deltaTime;
			var _pos = iTween.easeOutCubic( _start, _end, rate / SWITCH_SCROLL_DURATION );

			if( m_ScrollType == eScrollType.horizontal )
			{
				m_Scroll.horizontalNormalizedPosition = _pos;
			}
			else if( m_ScrollType == eScrollType.vertical )
			{
				m_Scroll.verticalNormalizedPosition = _pos;
			}
			yield return null;
		}
	}

	//向きに応じた表示非表示判定
	public void SetScrollSuggestion()
	{
		var _scroll = 0f;
		if( m_ScrollType == eScrollType.horizontal )
		{
			_scroll = m_Scroll.horizontalNormalizedPosition;
		}
		else if( m_ScrollType == eScrollType.vertical )
		{
			_scroll = m_Scroll.verticalNormalizedPosition;
		}

		// Both arrows hide while every active item fits in the drawn count.
		if( GetActiveCount() <= m_DrawMax )
		{
			m_First.SetActive( false );
			m_Last.SetActive( false );
		}
		else if( m_ScrollType == eScrollType.horizontal )
		{
			// At the left end, the first arrow's fade is cleared through SetHide before it is
			// deactivated, so it is transparent when it reappears.
			if( _scroll <= 0 )
			{
				m_First.GetComponent<cAnimatedScrollButton>().SetHide();
				m_First.SetActive( false );
				m_Last.SetActive( true );
				m_UpFlag = false;
			}
			else if( _scroll >= 1 )
			{
				m_Last.GetComponent<cAnimatedScrollButton>().SetHide();
				m_First.SetActive( true );
				m_Last.SetActive( false );
				m_DownFlag = false;
			}
			else
			{
					m_First.SetActive( true );
					m_Last.SetActive( true );
			}
		}
		else if( m_ScrollType == eScrollType.vertical )
		{
			// Vertically the ends swap, because 1 is the top and so hides m_First.
			if( _scroll >= 1 )
			{
				m_First.GetComponent<cAnimatedScrollButton>().SetHide();
				m_First.SetActive( false );
				m_Last.SetActive( true );
				m_UpFlag = false;
			}
			else if( _scroll <= 0 )
			{
				m_Last.GetComponent<cAnimatedScrollButton>().SetHide();
				m_First.SetActive( true );
				m_Last.SetActive( false );
				m_DownFlag = false;
			}
			else
			{
					m_First.SetActive( true );
					m_Last.SetActive( true );
			}
		}
	}

	// スクロールバー内で SetActive が true の オブジェクトの数を返す
	private int GetActiveCount()
	{
		int _rtnInt = 0;
		// In m_Infinity mode an active child counts only if it has an active child of its own or
		// has no children. The inner loop stops at the first active grandchild, so each child adds
		// at most one; a child whose three children are all inactive adds nothing.
		for( int i = 0; i < m_Scroll.content.childCount; i++ )
		{
			if( m_Scroll.content.GetChild( i ).gameObject.GetActive() )
			{
				if( m_Infinity )
				{
					int _count = 0;
					foreach( Transform t in m_Scroll.content.GetChild( i ).transform )
					{
						_count++;
						if( t.gameObject.GetActive() )
						{
							_rtnInt++;
							break;
						}
					}

					// _count が 0 = 子オブジェクトがなかったら
					if( _count == 0 )
					{
						// カウント追加
						_rtnInt++;
					}
				}
				else
				{
					_rtnInt++;
				}
			}
		}
		return _rtnInt;
	}
}
