/*
 * Shows a WebViewObject over a RectTransform's screen area and turns messages from the page into
 * actions. OpenWebView converts the RectTransform's edges into pixel insets, makes sure a
 * controller is present and calls Show. Show finds or adds a WebViewObject on the same GameObject,
 * loads the URL and applies the insets unchanged. Each message is split at its first '=' into a
 * command and an argument: 'url' opens externally, 'scene' loads a scene, and 'event' parses query
 * parameters to set mission and session data before choosing a scene. CloseWebView hides the view
 * and destroys both components.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// このクラスはUGUIのmonoBehaviorに追加してください
/// このmonoBehaviorはフルスクリーンモードで作られているCanvas以下で使ってください
/// 　ほかの設定ではWebViewObjectの表示領域を設定するのが大変です
/// </summary>
public class cWebViewController2 : cMonoBehaviourEx {

	/// <summary>
	/// Unlike cWebViewController, all four fields are insets (left, top, right, bottom) in pixels,
	/// passed straight to SetMargins.
	/// </summary>
	[SerializeField]
	private Rect m_Margins = new Rect( 0, 100, 0, 0 );

	public Rect Margins{ set{ m_Margins = value; } }

	protected virtual void Start()
	{
	}

	/// <summary>
	/// Window-Web表示
	/// </summary>
	public void Show( string URL )
	{
		WebViewObject webView = null;

        webView = GetComponent<WebViewObject>();
        if( webView == null )
        {
        	webView = gameObject.AddComponent<WebViewObject>();
        }

        webView.Init( (string message) =>
		{
			if( message == "clicked" )
			{
				return;
			}

			// The limit of 2 keeps any later '=' inside the argument, so "scene=a=b" gives "scene"
			// and "a=b"; a url, scene or event message without '=' has no str1[1].
			string[] str1 = message.Split( new char[] { '=' }, 2 );
			switch( str1[0] )
			{
			case "url":
				Application.OpenURL( str1[1] );
				break;

			case "scene":
				cSystem.SceneCtrl.LoadLevel( str1[1], true );
				break;

			case "event":
			{
				Dictionary<string, string> dic = new Dictionary<string, string>(); // textを格納するDictionary
				Debug.Log("[Info]str1 = " + str1[1]);
				// The whole message is split at '?', and only the text after the first '?' is
				// parsed; "event=x?sessionID=3&scnarioID=7&scene=Main" yields sessionID 3,
				// scnarioID 7 and scene Main.
				string[] str2 = message.Split('?'); // まず？によって切る。１つ目は関係ない
				string[] str3 = str2[1].Split('&'); //次に&によって切る(パラメーター数だけある)
				Debug.Log("[Info]sp1 = " + str2[1]);
				for (int i = 0; i < str3.Length; i++)
				{
					string[] str_and = str3[i].Split('=');          //さらに=によって切る
					Debug.Log("[Info]sp_and1 = " + str3[i]);
					// A repeated parameter name makes Add throw, and in "a=b=c" only "b" is stored
					// for "a".
					dic.Add(str_and[0], str_and[1]);                     //Dictonary(パラメーター名と値)に突っ込む
					Debug.Log("[Info]dic = " + dic[str_and[0]]);
				}

				// Stores on VELDANIA the challenge info for its current MissionLevelID and
				// MissionID, and the id of the event session numbered by the sessionID parameter,
				// which must parse as an int.
				VELDANIA.MstMission		= cSystem.DatabaseMgr.GetChallengeInfo( VELDANIA.MissionLevelID, VELDANIA.MissionID );
				VELDANIA.SessionID		= cSystem.DatabaseMgr.GetEventSessions( int.Parse( dic[ "sessionID" ] ) ).id;		// セッションIDの取得

				//シナリオ再生の有無を切り替える
				var isALookReady = false;
				// Checks the first scenario_num entries of scenario_id_list for the scnarioID
				// parameter; a match loads the scene directly, and otherwise NEXT_STORY_SCENE gets
				// both the scene and the scenario id.
				for( var i = 0; i < STORY.READ_DATA.scenario_num; i++ ) {

					if( STORY.READ_DATA.scenario_id_list[i] == int.Parse( dic[ "scnarioID" ] ) ) {
						isALookReady = true;
					}
				}
				
				if(!isALookReady) {
					STORY.NEXT_STORY_SCENE( dic[ "scene" ], int.Parse( dic[ "scnarioID" ] ) );
				} else {
					cSystem.SceneCtrl.LoadLevel( dic[ "scene" ], true );
				}

				break;
			}
			}
		});
        webView.LoadURL(URL);
        // The int casts truncate the insets.
        webView.SetMargins( ( int )m_Margins.x, ( int )m_Margins.y, ( int )m_Margins.width, ( int )m_Margins.height ); // UIの分だけ画面下のほうでWebViewを表示する
        webView.SetVisibility( true );

        webView.EvaluateJS( @"
			window.addEventListener('load', function()
			{
				window.addEventListener('click', function()
				{
//					Unity.call('clicked');
				}, false);
			}, false);
		" );
	}

	/// <summary>
	/// Window-Close
	/// </summary>
	public void Close()
	{
		// Close only hides the view, while CloseWebView also destroys the components.
		WebViewObject webView = null;
        webView = GetComponent<WebViewObject>();
        if( webView != null )
        {
            webView.SetVisibility( false );
        }
	}
	/// <summary>
	/// WebView指定
	/// </summary>
	public static void OpenWebView( RectTransform rt, string url )
	{
    	if( rt == null )
    	{
    		return;
    	}

    	cWebViewController2 controller = rt.GetComponent<cWebViewController2>();
		if( controller == null )
		{
			controller = rt.gameObject.AddComponent<cWebViewController2>();
		}

		RectTransform rtr = rt;
		// Assumes world positions are screen pixels, as in an overlay canvas. Example: on a
		// 1080x1920 screen, a 1000x1500 rect centred at (540, 960) with scale 1 gives left 40, top
		// 1920 - (960 + 750) = 210, right 1080 - (540 + 500) = 40 and bottom 960 - 750 = 210.
		Rect margins = new Rect( rt.transform.position.x + rtr.rect.xMin * rt.transform.lossyScale.x, Screen.height - ( rt.transform.position.y + rtr.rect.yMax * rt.transform.lossyScale.y ), Screen.width - ( rt.transform.position.x + rtr.rect.xMax * rt.transform.lossyScale.x ), rt.transform.position.y + rtr.rect.yMin * rt.transform.lossyScale.y );
		controller.Margins = margins;

		controller.Show( url );
	}

	/// <summary>
	/// Web閉じ
	/// </summary>
	public static void CloseWebView( RectTransform rt )
	{
    	if( rt == null )
    	{
    		return;
    	}

    	cWebViewController2 controller = rt.GetComponent<cWebViewController2>();
		if( controller != null )
		{
    		controller.Close();
		}

		// Unity's Destroy removes the components at the end of the frame, after Close has hidden
		// the view.
		WebViewObject obj = rt.GetComponent<WebViewObject>();
		Destroy( controller );
		Destroy( obj );
	}
}
