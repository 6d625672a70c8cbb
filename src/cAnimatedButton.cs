/*
 * Gives a uGUI Button a press-and-bounce animation, a grey disabled tint and a hover highlight.
 * Start resolves the graphic and records its original color and scale. It then spawns a highlight
 * prefab as a child that mirrors the button's sprite or texture and its size. Pointer and
 * selection events show or hide the highlight, shrink the button on press and set a timer on
 * release, and Update eases the scale back with an elastic curve from that timer. Update also
 * follows the Button's interactable state, re-syncs the highlight when the image changes, and
 * hover and press write the shared cSystem.m_OnCursor flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cAnimatedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
{
	private readonly Color DISABLED_COLOR = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f);
	/// <summary>
	/// Applied per axis to the scale recorded in Start, so a button at (2, 1, 1) presses down to
	/// (1.72, 0.86, 0.86).
	/// </summary>
	private readonly Vector3 PRESSED_SCALE = new Vector3(0.86f, 0.86f, 0.86f);
	private readonly float CLICKED_ANIMATION_DURATION = 0.5f;
	private readonly string HIGHLIGHT_PREFAB_PATH = "Prefab/UI/ButtonHighlight";

	[SerializeField]
	private bool m_OverrideColor = true;

	private RawImage m_RawImage;
	private Image m_Image;
	private Button m_Button;
	private Color m_OriginalColor;
	private Vector3 m_OriginalScale;
	private Vector3 m_PressedScale;
	private bool m_Pressed = false;
	private bool m_Interactable = true;
	private bool m_Focus = false;
	private bool m_FocusPre = false;
	/// <summary>
	/// Release timer: Update eases the scale from pressed back to original by its fraction
	/// complete, and OnPointerEnter shows no highlight until it has completed.
	/// </summary>
	private Timer m_Timer = new Timer();
	/// <summary>
	/// Read only in Start, so SetLastSibling or a parent layout group must set it before then;
	/// while false, the highlight is moved behind the button's other children.
	/// </summary>
	private bool m_LastSiblingFlag = false;
	private GameObject m_HighlightChild;

	void Start()
	{
		m_RawImage = GetComponent<RawImage>();
		m_Image = GetComponent<Image>();
		m_Button = GetComponent<Button>();

		// When the Button tints a separate target graphic, that graphic is adopted and the
		// built-in tint is switched off, so only SetImageColor changes its color.
		if (!m_Image && m_Button.transition == Selectable.Transition.ColorTint)
		{
			m_Image = m_Button.targetGraphic as Image;
			if (!m_Button.interactable)
			{
				ColorBlock colors = m_Button.colors;
				colors.disabledColor = colors.normalColor;
				m_Button.colors = colors;
			}
			m_Button.transition = Selectable.Transition.None;
		}

		// Captured after the graphic is resolved, so the restore color comes from an adopted
		// target graphic if there is one, or white when neither image type exists.
		m_OriginalColor = GetImageColor();
		m_OriginalScale = transform.localScale;
		m_PressedScale = new Vector3(PRESSED_SCALE.x * m_OriginalScale.x, PRESSED_SCALE.y * m_OriginalScale.y, PRESSED_SCALE.z * m_OriginalScale.z);

		if( !m_Button.IsInteractable() )
		{
			SetImageColor( false );
			m_Interactable = false;
		}

		//高輝度Prefab生成
		var _highLightPref = Resources.Load<GameObject>( HIGHLIGHT_PREFAB_PATH );
		// Must run before the sibling check below, because a zero-sized button inside a layout
		// group both takes the group's size and sets m_LastSiblingFlag.
		var targetTrans = LayOutGroupCheck( this.transform );
		m_HighlightChild = Instantiate( _highLightPref, targetTrans, false ) as GameObject;
		m_HighlightChild.SetActive( false );
		//ボタンのAnchorMin/MaxにPrefabを追従させる
		m_HighlightChild.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		if( !m_LastSiblingFlag )
		{
			m_HighlightChild.transform.SetAsFirstSibling();
		}

		UpdateImage();
	}

	void OnEnable()
	{
		// m_Button is assigned only in Start, and OnEnable runs before it on first enable, so the
		// scale is restored only on later enables, once the original scale is known.
		m_Timer.Reset();
		if( m_Button )
		{
			transform.localScale = m_OriginalScale;
		}
	}

	void Update()
	{
		// Polls interactable every frame, so changes made directly on the Button still reset the
		// scale, switch the tint and hide the highlight.
		if (m_Interactable != m_Button.IsInteractable())
		{
			m_Interactable = m_Button.IsInteractable();
			transform.localScale = m_OriginalScale;
			SetImageColor(m_Interactable);

			if( !m_Interactable && m_HighlightChild )
			{
				m_HighlightChild.SetActive( false );
			}
		}

		// Compares by reference, so assigning a new sprite or texture at runtime re-syncs the
		// highlight on the next frame.
		if( ( m_Image && m_HighlightChild.GetComponent<Image>() && ( m_Image.sprite != m_HighlightChild.GetComponent<Image>().sprite ) ) ||
			( m_RawImage && m_HighlightChild.GetComponent<RawImage>() && ( m_RawImage.texture != m_HighlightChild.GetComponent<RawImage>().texture ) ) )
		{
			UpdateImage();
		}

		if ( m_Timer.Update(Time.deltaTime) || !m_Timer.HasCompleted())
		{
			Vector3 scale = 
				new Vector3(
					iTween.easeOutElastic(m_PressedScale.x, m_OriginalScale.x, m_Timer.GetPercentageComplete()),
					iTween.easeOutElastic(m_PressedScale.y, m_OriginalScale.y, m_Timer.GetPercentageComplete()),
					iTween.easeOutElastic(m_PressedScale.z, m_OriginalScale.z, m_Timer.GetPercentageComplete()));
			transform.localScale = scale;
		}

		// Saved last, so IsFocusPre reports the focus as it stood at the end of the previous
		// frame, while events since then may have changed m_Focus.
		m_FocusPre = m_Focus;
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() && m_Timer.HasCompleted() )
		{
			m_HighlightChild.SetActive( true );
			m_Focus = true;
			cSystem.m_OnCursor = true;
		}
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() )
		{
			SetImageColor( true );
			m_HighlightChild.SetActive( false );
			m_Focus = false;
			cSystem.m_OnCursor = false;
		}
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() )
		{
			SetImageColor( true );
			// Snaps to the pressed scale; the bounce back starts only when OnPointerUp sets the
			// timer.
			transform.localScale = m_PressedScale;
			m_Timer.Reset();
			m_HighlightChild.SetActive( false );
			m_Pressed = true;
			cSystem.m_OnCursor = true;
		}
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		// m_Pressed makes a release count only when the press also began on this button while it
		// was interactable.
		if( m_Button.IsInteractable() && m_Pressed )
		{
			SetImageColor( true );
			m_Timer.Set(CLICKED_ANIMATION_DURATION);
			m_HighlightChild.SetActive( false );
			m_Pressed = false;
			m_Focus = false;
			cSystem.m_OnCursor = false;
		}
	}

	private void SetImageColor(bool enabled)
	{
		if (m_OverrideColor)
		{
			if (m_Image)
			{
				m_Image.color = enabled ? m_OriginalColor : DISABLED_COLOR;
			}
			else if (m_RawImage)
			{
				m_RawImage.color = enabled ? m_OriginalColor : DISABLED_COLOR;
			}
		}
	}

	//画像の見た目の再反映
	private void UpdateImage()
	{
		var _setImage = m_HighlightChild.GetComponent<Image>();
		if( m_Image )
		{
			_setImage.sprite = m_Image.sprite;
			_setImage.type = m_Image.type;
			_setImage.preserveAspect = m_Image.preserveAspect;
		}
		else if( m_RawImage )
		{
			//sparseColorを引き継げないのでRawImage付け替えて解決
			if (_setImage)
			{
				Color _color = _setImage.color;
				// Unity allows one Graphic per GameObject, so the Image is removed immediately
				// rather than at the end of the frame, which lets AddComponent<RawImage> succeed;
				// the old color is carried over.
				DestroyImmediate(_setImage);
				m_HighlightChild.AddComponent<RawImage>();
				m_HighlightChild.GetComponent<RawImage>().color = _color;
			}
		
			m_HighlightChild.GetComponent<RawImage>().texture = m_RawImage.texture;
			m_HighlightChild.GetComponent<RawImage>().uvRect = m_RawImage.uvRect;
		}

		// A zero sizeDelta means the button's size comes only from its anchors, so the highlight
		// then copies those anchors to stretch the same way.
		m_HighlightChild.GetComponent<RectTransform>().sizeDelta = this.GetComponent<RectTransform>().sizeDelta;

		// RectTransform の サイズで生成される Highlight が 0 だったら
		if( m_HighlightChild.GetComponent<RectTransform>().sizeDelta == Vector2.zero )
		{
			// ボタンの サイズ で Highlight の サイズ を決める
			m_HighlightChild.GetComponent<RectTransform>().anchorMax = this.GetComponent<RectTransform>().anchorMax;
			m_HighlightChild.GetComponent<RectTransform>().anchorMin = this.GetComponent<RectTransform>().anchorMin;
		}
	}

	// 親レイアウトオブジェクトの 指定コンポーネント を参照して サイズ を返す
	private Vector2 GetComponentSizeDelta()
	{
		// Checked in the order grid, vertical, horizontal: the first group found supplies the size
		// and sets m_LastSiblingFlag, and with no group the result is (0, 0). A grid with cellSize
		// (120, 40) gives (120, 40).
		if( transform.parent.GetComponent<GridLayoutGroup>() != null )
		{
			m_LastSiblingFlag = true;

			GridLayoutGroup _hlapi = transform.parent.GetComponent<GridLayoutGroup>();
			return _hlapi.cellSize;
		}

		if( transform.parent.GetComponent<VerticalLayoutGroup>() != null )
		{
			m_LastSiblingFlag = true;

			VerticalLayoutGroup _hlapi = transform.parent.GetComponent<VerticalLayoutGroup>();
			return new Vector2( _hlapi.preferredWidth, _hlapi.preferredHeight );
		}

		if( transform.parent.GetComponent<HorizontalLayoutGroup>() != null )
		{
			m_LastSiblingFlag = true;

			HorizontalLayoutGroup _hlapi = transform.parent.GetComponent<HorizontalLayoutGroup>();
			return new Vector2( _hlapi.preferredWidth, _hlapi.preferredHeight );
		}
		return new Vector2();
	}

	//自身のサイズが0なら親レイアウトグループのサイズを割り当てる
	private Transform LayOutGroupCheck(Transform trans)
	{
		var rtn = trans.GetComponent<RectTransform>();
		// Only a button whose width and height are both zero or less takes the parent layout's
		// size, so (0, 30) keeps its own size. The transform returned is always the button's own,
		// which becomes the highlight's parent.
		if( rtn.sizeDelta.x <= 0 )
		{
			if( rtn.sizeDelta.y <= 0 )
			{
				// 親レイアウトグループのサイズを割り当てる
				rtn.sizeDelta = GetComponentSizeDelta();
			}
		}
		return rtn.transform;
	}

	public void OnSelect(BaseEventData eventData)
	{
		// The event data is unused, so passing null lets keyboard and gamepad selection share the
		// hover behaviour.
		OnPointerEnter(null);
	}

	public void OnDeselect(BaseEventData eventData)
	{
		OnPointerExit(null);
	}

	public void OnSubmit(BaseEventData eventData)
	{
		if (m_Button.IsInteractable())
		{
			// Submit has no press phase; the bounce curve starts from m_PressedScale, so setting
			// the timer alone plays the same shrink-and-bounce as a click.
			SetImageColor(true);
			m_Timer.Set(CLICKED_ANIMATION_DURATION);
		}
	}

	// フォーカスフラグを返す
	public bool IsFocus()
	{
		return m_Focus;
	}

	// フォーカスフラグの1フレーム前を返す
	public bool IsFocusPre()
	{
		return m_FocusPre;
	}

	//HilightのAnchorを一番後ろに持ってくるフラグをオン
	public void SetLastSibling()
	{
		m_LastSiblingFlag = true;
	}

	private Color GetImageColor()
	{
		if (m_Image)
		{
			return m_Image.color;
		}
		else if (m_RawImage)
		{
			return m_RawImage.color;
		}
		return Color.white;
	}
}
