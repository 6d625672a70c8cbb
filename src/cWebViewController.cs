/*
 * Shows a WebViewObject page inset by margins that are given in the CanvasScaler's reference
 * resolution and converted to screen pixels. Show finds or creates the WebViewObject and scales
 * m_Margins by the ratio between the reference resolution and the screen. It turns the scaled
 * width and height into right and bottom insets, then calls Init, LoadURL, SetMargins and
 * SetVisibility in that order. The injected script posts 'clicked' on page clicks, and CallFromJS
 * only logs it. Close hides the view without destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// このクラスはUGUIのmonoBehaviorに追加してください
/// このmonoBehaviorはフルスクリーンモードで作られているCanvas以下で使ってください
/// 　ほかの設定ではWebViewObjectの表示領域を設定するのが大変です
/// </summary>
[RequireComponent( typeof( WebViewObject ) ), AddComponentMenu( "Scripts/Behaviour/Common/WebViewController" ) ]
public class cWebViewController : cMonoBehaviourEx {

	[SerializeField]
	private UnityEngine.UI.Text m_Viewer;
	private WebViewObject m_WebViewObject;
	/// <summary>
	/// x and y are the left and top insets; with a CanvasScaler, width and height become the view's
	/// size, from which the right and bottom insets are derived.
	/// </summary>
	[SerializeField]
	private Rect m_Margins = new Rect( 0, 100, 0, 0 );

	public Rect Margins{ set{ m_Margins = value; } }

	protected virtual void Start()
	{
		m_WebViewObject = GetComponent<WebViewObject>();
	}

	/// <summary>
	/// Window-Web表示
	/// </summary>
	public void Show( string URL, string obj )
	{
    	// The lookup is repeated here because Show can run before Start.
    	m_WebViewObject = GetComponent<WebViewObject>();
        if( m_WebViewObject == null )
        {
        	// A missing component is put on a new GameObject named obj, not on this one.
        	m_WebViewObject = new GameObject( obj ).AddComponent<WebViewObject>();
        }

		Rect margins = m_Margins;

		//canvasscaler
		CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
		float l = 0f, b = 0f;

		if( scaler != null )
		{
			// The rate is reference size divided by screen size, per axis: reference 750x1334 on a
			// 375x667 screen gives 2 and 2.
			Library.Common.SizeF cvRate =
				new Library.Common.SizeF(	scaler.referenceResolution.x / (float)Screen.width,
											scaler.referenceResolution.y / (float)Screen.height );

			// Smaller on both axes: every margin is multiplied, so a top margin of 100 becomes 200
			// on the screen above.
			if( Screen.width		<	scaler.referenceResolution.x && 
				Screen.height	<	scaler.referenceResolution.y )
			{
				margins.x *= cvRate.w;
				margins.y *= cvRate.h;
				margins.width *= cvRate.w;
				margins.height *= cvRate.h;
			}
			else
			if( Screen.width		>	scaler.referenceResolution.x && 
				Screen.height	>	scaler.referenceResolution.y )
			{
				margins.x /= cvRate.w;
				margins.y /= cvRate.h;
				margins.width /= cvRate.w;
				margins.height /= cvRate.h;
			}
			else
			if( Screen.width		<	scaler.referenceResolution.x && 
				Screen.height	>=	scaler.referenceResolution.y )
			{
				margins.x *= cvRate.w;
				margins.y /= cvRate.h;
				margins.width *= cvRate.w;
				margins.height /= cvRate.h;
			}
			else
			if( Screen.width		>	scaler.referenceResolution.x && 
				Screen.height	>=	scaler.referenceResolution.y )
			{
				margins.x /= cvRate.w;
				margins.y /= cvRate.h;
				margins.width /= cvRate.w;
				margins.height /= cvRate.h;
			}
			else
			if( Screen.width	>=	scaler.referenceResolution.x || 
				Screen.height	< scaler.referenceResolution.y )
			{
				margins.x /= cvRate.w;
				margins.y *= cvRate.h;
				margins.width /= cvRate.w;
				margins.height *= cvRate.h;
			}
			else
			if( Screen.width		>=	scaler.referenceResolution.x || 
				Screen.height	>	scaler.referenceResolution.y )
			{
				margins.x /= cvRate.w;
				margins.y /= cvRate.h;
				margins.width /= cvRate.w;
				margins.height /= cvRate.h;
			}
			else
			{
				margins.x /= cvRate.w;
				margins.y /= cvRate.h;
				margins.width /= cvRate.w;
				margins.height /= cvRate.h;
			}

			// The right and bottom insets are the screen size minus the far edge; for example, a
			// 1080-wide screen with x 0 and width 1080 gives l 0.
			l = (float)Screen.width - ( margins.x + margins.width );
			b = (float)Screen.height - ( margins.y + margins.height );
		}

        // Init registers CallFromJS before the page loads, so messages from the injected script
        // reach it.
        m_WebViewObject.Init( CallFromJS );
        m_WebViewObject.LoadURL(URL);
        // The int casts truncate, and without a CanvasScaler the right and bottom insets stay 0.
        m_WebViewObject.SetMargins( ( int )margins.x, ( int )margins.y, ( int )l, ( int )b ); // UIの分だけ画面下のほうでWebViewを表示する
        m_WebViewObject.SetVisibility( true );

        // The script adds a click listener once the page has loaded, and each click posts
        // 'clicked' back to CallFromJS.
        m_WebViewObject.EvaluateJS( @"
			window.addEventListener('load', function()
			{
				window.addEventListener('click', function()
				{
					Unity.call('clicked');
				}, false);
			}, false);
		" );
	}

	/// <summary>
	/// Window-Close
	/// </summary>
	public void Close()
	{
        // Close only hides the view, so the next Show reuses the same WebViewObject.
        if( m_WebViewObject != null )
        {
            m_WebViewObject.SetVisibility( false );
        }
	}

	/// <summary>
	/// コールバック
	/// </summary>
	/// <param name="message">Message.</param>
	void CallFromJS( string message )
	{
		Debug.Log("[WEBVIEW] Call => " + message);
	}
}
