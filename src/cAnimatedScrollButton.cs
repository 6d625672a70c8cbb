/*
 * Animates a scroll arrow whose "Cursor" child carries the visual: hovering fades the cursor and
 * the button image in, leaving fades them out, and a click bounces the cursor's scale. Start
 * records the original color and scale and makes both images transparent. m_ColorSet holds the
 * fade direction, and m_TimerColor drives the fade in Update. A second timer drives the elastic
 * scale from pressed back to original. cAnimatedScrollBar calls SetHide to clear the fade
 * instantly when it switches an arrow off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cAnimatedScrollButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
{
	/// <summary>
	/// Alpha 0, so this color is fully transparent.
	/// </summary>
	private readonly Color DISABLED_COLOR = new Color(200f / 255f, 200f / 255f, 200f / 255f, 0);
	private readonly Vector3 PRESSED_SCALE = new Vector3(0.86f, 0.86f, 0.86f);
	private readonly float CLICKED_ANIMATION_DURATION = 0.5f;

	private GameObject m_ImageCursorObj;
	private Image m_Image;
	private Image m_ImageCursor;
	private Button m_Button;
	private Color m_OriginalColor;
	private Vector3 m_OriginalScale;
	private Vector3 m_PressedScale;
	private bool m_Pressed = false;
	private bool m_Interactable = true;
	private bool m_Focus = false;
	/// <summary>
	/// True while faded in or fading in; the enter and exit handlers check it, so repeated events
	/// don't restart a fade already heading the same way.
	/// </summary>
	private bool m_ColorSet;

	private Timer m_Timer = new Timer();
	private Timer m_TimerColor = new Timer();

	void Start()
	{
		m_Image = GetComponent<Image>();
		m_Button = GetComponent<Button>();
		// A child named Cursor must exist, since it receives both the scale animation and the
		// fade.
		m_ImageCursorObj = this.transform.Find( "Cursor" ).gameObject;

		if( !m_Image && m_Button.transition == Selectable.Transition.ColorTint )
		{
			m_Image = m_Button.targetGraphic as Image;
			if( !m_Button.interactable )
			{
				ColorBlock colors = m_Button.colors;
				colors.disabledColor = colors.normalColor;
				m_Button.colors = colors;
			}
			m_Button.transition = Selectable.Transition.None;
		}
		if( !m_ImageCursor )
		{
			m_ImageCursor = m_ImageCursorObj.GetComponent<Image>();
		}

		m_OriginalColor = m_Image? m_Image.color: Color.white;
		m_OriginalScale = this.transform.localScale;
		m_PressedScale = new Vector3(PRESSED_SCALE.x * m_OriginalScale.x, PRESSED_SCALE.y * m_OriginalScale.y, PRESSED_SCALE.z * m_OriginalScale.z);

		if( m_Image ) m_Image.color = new Color( m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0 );
		m_ImageCursor.color = new Color( m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0 );
		this.SetImageColor( false );
		m_Interactable = false;
	}

	void OnEnable()
	{
		m_Timer.Reset();
		if( m_Button )
		{
			m_ImageCursorObj.SetLocalScale( m_OriginalScale );
		}
	}

	void Update()
	{
		if ( m_Timer.Update(Time.deltaTime) || !m_Timer.HasCompleted())
		{
			Vector3 scale = 
				new Vector3(
					iTween.easeOutElastic(m_PressedScale.x, m_OriginalScale.x, m_Timer.GetPercentageComplete()),
					iTween.easeOutElastic(m_PressedScale.y, m_OriginalScale.y, m_Timer.GetPercentageComplete()),
					iTween.easeOutElastic(m_PressedScale.z, m_OriginalScale.z, m_Timer.GetPercentageComplete()));
			m_ImageCursorObj.SetLocalScale( scale );
		}

		if ( m_TimerColor.Update(Time.deltaTime) || !m_TimerColor.HasCompleted())
		{
			// Only alpha animates: fading in goes from 0 to the original alpha and fading out goes
			// the reverse, both with a cubic ease-out over CLICKED_ANIMATION_DURATION.
			var _color = new Color( m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0 );
			if( m_ColorSet )
			{
				var _value = iTween.easeOutCubic( 0, m_OriginalColor.a, m_TimerColor.GetPercentageComplete() );
				_color.a = _value;
				m_ImageCursor.color = _color;
				if( m_Image ) m_Image.color = _color;
			}
			else
			{
				var _value = iTween.easeOutCubic( m_OriginalColor.a, 0, m_TimerColor.GetPercentageComplete() );
				_color.a = _value;
				m_ImageCursor.color = _color;
				if( m_Image ) m_Image.color = _color;
			}
		}
	}

	public void OnPointerEnter( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() && !m_ColorSet )
		{
			m_Timer.Reset();
			m_TimerColor.Reset();
			SetImageColor( true );
			m_Focus = true;
		}
	}

	public void OnPointerExit( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() && m_ColorSet )
		{
			m_Timer.Reset();
			m_TimerColor.Reset();
			SetImageColor( false );
			m_Focus = false;
		}
	}

	public void OnPointerDown( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() )
		{
			// Press and release scale only the Cursor child; colors follow hover alone.
			m_ImageCursorObj.SetLocalScale( m_PressedScale );
			m_Timer.Reset();
			m_Pressed = true;
		}
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		if( m_Button.IsInteractable() && m_Pressed )
		{
			m_Timer.Set(CLICKED_ANIMATION_DURATION);
			m_Pressed = false;
			m_Focus = false;
		}
	}

	public void SetHide()
	{
		m_Timer.Reset();
		m_TimerColor.Reset();
		// Sets alpha 0 at once with no fade and clears m_ColorSet, so the next hover fades in
		// again.
		if( m_ImageCursor )
		{
			var _color = new Color( m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, 0 );
			m_ImageCursor.color = _color;
			if( m_Image ) m_Image.color = _color;
			m_ColorSet = false;
		}
	}

	private void SetImageColor(bool enabled)
	{
		// The image jumps to the original or transparent color here, and Update's fade then writes
		// over it while m_TimerColor runs.
		if (m_Image)
		{
			m_Image.color = enabled ? m_OriginalColor : DISABLED_COLOR;
		}

		if( m_ImageCursor )
		{
			m_ColorSet = enabled;
			m_TimerColor.Set(CLICKED_ANIMATION_DURATION);
		}
	}

	public void OnSelect(BaseEventData eventData)
	{
	}

	public void OnDeselect(BaseEventData eventData)
	{
	}

	public void OnSubmit(BaseEventData eventData)
	{
		if (m_Button.IsInteractable())
		{
			m_Timer.Set(CLICKED_ANIMATION_DURATION);
		}
	}

	// フォーカスフラグを返す
	public bool IsFocus()
	{
		return m_Focus;
	}
}
