/*
 * Runs the first-launch registration scene, where the player reads the terms in a web view, types
 * a name and picks one of sixteen avatars before the entry is sent to the server. Server replies
 * arrive through Notify, which stores them in the shared m_ConnectInfo slot. Action_SetUserInfo
 * and then Action_SetTutorial read that slot, and m_FsmInvokeInit makes each of them send its
 * request only once. Typed names go through an emoji filter that Start builds from a resource
 * table keyed by UTF-16 values. Outcomes are reported by firing TransitionFSM events such as
 * TRANSITION, SWITCH_1 and SWITCH_2.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine.UI;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene FirstStart")]

//-----------------------------------------------------------
// 初回起動シーンを定義するクラス.
//-----------------------------------------------------------
public class cSceneFirstStart : cScene
{

    /// <summary>
    /// Holds the last server reply that Notify hands over, so the actions can pick it up on a later
    /// call. Reset clears Data so one reply is handled only once, while Type keeps its last value.
    /// </summary>
    private sealed class cConnectInfo
    {
        public cConnectInfo()
        {
            this.Reset();
        }
        public cServerConnectManager.eConnectType Type { get; set; }
        public object Data { get; set; }
        public bool IsConnect { get; set; }

        public void Reset()
        {
            this.Data = null;
            this.IsConnect = true;
        }
    }

    [SerializeField]
    UnityEngine.UI.InputField m_InputNameField = null;
    [SerializeField]
    UnityEngine.UI.Text m_InputName = null;
    [SerializeField]
    UnityEngine.UI.Image m_Avator = null;
    [SerializeField]
    UnityEngine.UI.Text m_LastName = null;
    [SerializeField]
    UnityEngine.UI.Text m_NamePop = null;
    [SerializeField]
    UnityEngine.UI.Image m_LastAvator = null;
    [SerializeField]
    GameObject m_AvatorObject = null;
    [SerializeField]
    private cMenuPopup m_WavViewPopup;
    [SerializeField]
    private Text HarukaText = null;
    [SerializeField]
    private Text NozomiText = null;
    [SerializeField]
    private Text FirstCheckNaviText = null;
    [SerializeField]
    private GameObject m_Cursor = null;
    [SerializeField]
    UnityEngine.UI.Text m_ErrorText = null;


    /// <summary>
    /// Id of the action now started with PlayCoroutine, or -1 when none is running. Once a reply
    /// has arrived it is passed to IsFirstActionCoroutine.
    /// </summary>
    private int m_NowCoroutineId = -1;
    /// <summary>
    /// True while the current action still has to send its request. Each action clears it after
    /// sending and sets it back to true before starting the next action, so that the next action
    /// sends its own request.
    /// </summary>
    private bool m_FsmInvokeInit = true;
    private string m_PlayerName = string.Empty;

    /// <summary>
    /// Number of avatar object names AvatarSelectCheck tries, from Avator1 to Avator16.
    /// </summary>
    private const int m_avatar_max = 16;

    private string m_Player_name;
    private bool m_Avator_bool;
    private int m_Avator_face;
    private int m_Avator_head;
    private float m_Alpha;
    private bool m_AlphaChange;
    private int progress;

    private cConnectInfo m_ConnectInfo = new cConnectInfo();


    /// <summary>
    /// Maps a UTF-16 value to that row's parsed codes in the order unicode, UTF-8, UTF-16. Start
    /// fills it and only OnInputNameValidate reads it.
    /// </summary>
    private Dictionary<ulong, ulong[]> m_EmojiCodeData = new Dictionary<ulong, ulong[]>();
    private cExcelData_EmojiCode m_EmojiCodeSetting = null;

    private enum eEmojiCode
    {
        Unicode,
        UTF8,
        UTF16
    }

    /******************************
	 * ウェブビュー
	 * *****************************/
	private GameObject m_WavViewObj = null;					//ウェブビューのオブジェクト
	private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";
	private string m_WavViewURL;							//ウェブビュー用URL


    //-----------------------------------------------------------
    // Start
    //-----------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        // 絵文字コードを取得
        m_EmojiCodeSetting = Resources.Load<cExcelData_EmojiCode>("Settings/EmojiCode");
        if (m_EmojiCodeSetting)
        {
            foreach (var param in m_EmojiCodeSetting.param)
            {
                ulong unicode;
                // TryParse sets the value to 0 when the text is not hex, so a bad column is stored
                // as 0 and the load goes on.
                ulong.TryParse(param.unicode, NumberStyles.HexNumber | NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out unicode);
                ulong utf8;
                ulong.TryParse(param.utf8, NumberStyles.HexNumber | NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out utf8);
                ulong utf16;
                ulong.TryParse(param.utf16, NumberStyles.HexNumber | NumberStyles.AllowHexSpecifier, NumberFormatInfo.CurrentInfo, out utf16);
                ulong[] data = new ulong[] { unicode, utf8, utf16 };

                // Rows are keyed by their utf16 value, the char (or pair of chars) that the name
                // validator is given; a later row with the same key replaces the earlier one and the
                // last row wins.
                if (m_EmojiCodeData.ContainsKey(utf16))
                {
                    m_EmojiCodeData[utf16] = data;
                }
                else
                {
                    m_EmojiCodeData.Add(utf16, data);
                }
            }
        }

        // inputfieldで絵文字を入力できないようにする
        if (m_InputNameField)
        {
            // The InputField calls this once for each character as it is added, so blocked
            // characters never reach the text. A low half whose high half was dropped goes with it.
            m_InputNameField.onValidateInput += (input, char_index, added_char) =>
            {
                if (char.IsLowSurrogate(added_char) && (char_index == 0 || !char.IsHighSurrogate(input[char_index - 1])))
                {
                    return (char)0;
                }
                return OnInputNameValidate(added_char);
            };
        }

        this.TransitionFSM("TRANSITION");

    }

//-----------------------------------------------------------
    // 「メインシーン」ボタンが押された時の処理.
    //-----------------------------------------------------------
    public void OnChangeScene_Main()
    {
        cSystem.SceneCtrl.LoadScene("Main", true, true);
    }

    //-----------------------------------------------------------
    // Updateになる予定の「メインシーン」ボタンが押された時の処理.
    //-----------------------------------------------------------
    public void OnChangeScene_Update()
    {
        cSystem.SceneCtrl.LoadScene("Main", true, true);
    }

    //-----------------------------------------------------------
    // 「タイトルシーン」ボタンが押された時の処理.
    //-----------------------------------------------------------
    public void OnChangeScene_Title()
    {
        cSystem.SceneCtrl.LoadScene("Title", true, true);
    }

    /// <summary>
    /// Each call moves m_Alpha by 0.02 toward 1 or toward 0 and turns around at either end, so
    /// about 50 calls make one sweep. The logo is scaled by 1 + m_Alpha/4, which lies between 1 and
    /// 1.25; for example, 0.5 gives 1.125.
    /// </summary>
    public void TouchScreen()
	{
		if (m_AlphaChange) {
			m_Alpha += 0.02f;
		} else if (!m_AlphaChange) {
			m_Alpha -= 0.02f;
		}

		if (m_Alpha > 1f) {
			m_Alpha = 1f;
			m_AlphaChange = false;
		} else if (m_Alpha < 0f) {
			m_Alpha = 0f;
			m_AlphaChange = true;
		}
		// The logo is looked up by its scene path on every call.
		var logo = GameObject.Find ("SceneTitle/Logo/RawImage").transform;
		logo.SetLocalScale (1f + m_Alpha / 4f, 1f + m_Alpha / 4f, 1f + m_Alpha / 4f);
	}

	private char OnInputNameValidate(char e)
	{
		// For example, a row whose utf16 value is 0xD83DDE00 blocks the char 0xD83D, because that
		// key shifted right by 16 bits is 0xD83D. A one-char row such as 0x2600 matches directly.
		// Any() scans every key for each typed char.
		ulong unicode = System.Convert.ToUInt64(e);
		// Returning '\0' from onValidateInput makes the InputField drop the typed character. The
		// lookup uses the UTF-16 value of that single char as the key; a high half is dropped when
		// a row's pair starts with it, as its low half comes only after it.
		return m_EmojiCodeData.ContainsKey(unicode) || m_EmojiCodeData.Keys.Any(key => key >> 16 == unicode) ? (char)0 : e;
	}

	public void NameInputCheck()
	{
		// Length counts UTF-16 units, so an eight-character name passes and a nine-character name
		// fails. An empty field gives 0 and the no-name message. Both errors fire SWITCH_1, and
		// only lengths 1 to 8 fire SWITCH_2.
		int num = m_InputName.text.Length;

        if(num > 8)
        {
            m_ErrorText.text = "文字数をオーバーしています。\n全角8文字以内で入力してください。";
            this.TransitionFSM("SWITCH_1");
        }else if(num <= 0)
        {
            m_ErrorText.text = "名前が入力されていません。\n全角8文字以内で入力してください。";
            this.TransitionFSM("SWITCH_1");
        }else
        {
            this.TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// Only sets the message; no transition is fired here.
    /// </summary>
    public void SetErrorText()
    {
        m_ErrorText.text = "禁止語句がふくまれているので\n別の名前を入力してください。";
    }

    public void NamePopup()
	{
		m_NamePop.text = m_InputName.text;
	}

    //確認ポップアップのテキスト入れ
	public void SetLastContentPopup()
	{
		m_LastName.text = m_InputName.text;

		Texture2D image = null;

		if (cSystem.PrefMgr.UserData.Basic != null)
        {
			// AvatarFace is padded to three digits, so face 7 loads Avatar_007. Without basic user
			// data, Avatar_001 is shown. The sprite covers the whole texture, with its pivot at
			// the lower-left corner.
			image = Resources.Load ("Texture/UI/Graphics/Common/AvatorIcon/all/Avatar_" + cSystem.PrefMgr.UserData.Basic.AvatarFace.ToString("000")) as Texture2D;
			Image m_UserIcon = m_LastAvator.GetComponent<Image>();
			m_UserIcon.sprite = Sprite.Create(image,new Rect(0, 0, image.width, image.height),Vector2.zero);
		}
		else
        {
			image = Resources.Load ("Texture/UI/Graphics/Common/AvatorIcon/all/Avatar_001") as Texture2D;
			Image m_UserIcon = m_LastAvator.GetComponent<Image>();
			m_UserIcon.sprite = Sprite.Create(image,new Rect(0, 0, image.width, image.height),Vector2.zero);
		}

        // The typed name is stored only when the confirm popup is filled in, into the basic user
        // data when there is one.
        if (cSystem.PrefMgr.UserData.Basic != null)
        {
            cSystem.PrefMgr.UserData.Basic.Name = m_InputName.text;
        }
    }

	/// <summary>
	/// Returns false while no user-entry reply has arrived and true once one has been handled. The
	/// first call sends the stored name, avatar face and head, platform type, agreement flag and
	/// area type.
	/// </summary>
	public bool Action_SetUserInfo()
	{
		// 一回のみ実行される処理 ------------------------------------------
		if( m_FsmInvokeInit )
		{
		    if(cSystem.PrefMgr.UserData.Basic != null)
            {
			    // Platform type for the server: 2 when APPLICATION.platform is "iOS", and 1 for
			    // any other value.
			    int type = 0;

			    if(APPLICATION.platform == "iOS")
				{
				    type = 2;
			    }
			    else
			    {
				    type = 1;
		    	}
			    cSystem.ServerMgr.Connect_UserEntry( this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Basic.Name, cSystem.PrefMgr.UserData.Basic.AvatarFace, cSystem.PrefMgr.UserData.Basic.AvatarHead, type,
					                                 cSystem.PrefMgr.UserData.Basic.AgreementFlag, cSystem.PrefMgr.UserData.Basic.AreaType );
            }
            else
            {
                // Without basic user data nothing is sent, and TRANSITION is fired at once.
                this.TransitionFSM("TRANSITION");
            }
			m_FsmInvokeInit = false;
		}

		// インタラクション処理 -----------------------------------------
        if (m_ConnectInfo.Data is cServerConnectManager.cReceiveUserEntry)
        {
            cServerConnectManager.cReceiveUserEntry result = m_ConnectInfo.Data as cServerConnectManager.cReceiveUserEntry;
            m_ConnectInfo.Reset();

			// Logs the registered name and avatar face under action id 100001.
			cSystem.SetBehaviorLog( 100001, "ユーザー登録_name["+ cSystem.PrefMgr.UserData.Basic.Name+"]avatar["+ cSystem.PrefMgr.UserData.Basic.AvatarFace +"]", false ); // メインゲーム用アクションログ登録

            if ( !this.IsFirstActionCoroutine(m_NowCoroutineId) )
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                // A reply code of 20003 fires SWITCH_1 and skips the tutorial save. Any other code
                // counts as a taken registration, including replies that Notify builds from a
                // server error.
                if (result.code == 20003)
                {
                    this.TransitionFSM("SWITCH_1");
                }
                else
                {
                    // ProgressNum is raised once the registration is taken, not on each try.
                    // Action_SetTutorial then sends this raised value.
                    cSystem.PrefMgr.UserData.Login.ProgressNum++;
                    m_NowCoroutineId = this.PlayCoroutine(this.Action_SetTutorial);
                }
            }
            return true;
        }
        return false;
    }

	//SetUserInfoトランジション用
	public void Action_ToSetUserInfo()
	{
		// The flag is set before Action_SetUserInfo starts, because that action sends it to the
		// server. Both mission flags are reset to 0 and saved to prefs first.
		cSystem.PrefMgr.UserData.Basic.AgreementFlag = 1;

		//ミッション用初期化
		PlayerPrefsWrapper.SetInt("MaingameMission1End", 0);
		PlayerPrefsWrapper.SetInt("MaingameMission2End", 0);
		PlayerPrefsWrapper.Save();

		// The returned id is kept so the running action can check itself with
		// IsFirstActionCoroutine.
		m_NowCoroutineId = this.PlayCoroutine (this.Action_SetUserInfo);
	}

    /// <summary>
    /// Works like Action_SetUserInfo. It sends the user's ProgressNum once, then returns false
    /// until a save-tutorial reply arrives. It then clears the reply, resets the id and the
    /// one-shot flag, and fires TRANSITION.
    /// </summary>
    public bool Action_SetTutorial()
    {
        // 一回のみ実行される処理 ------------------------------------------
        if (m_FsmInvokeInit)
        {
            cSystem.ServerMgr.Connect_SaveTutorialProgress(this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Login.ProgressNum);
            m_FsmInvokeInit = false;
        }

        // インタラクション処理 -----------------------------------------
        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveSaveTutorialProgress)
        {
            m_ConnectInfo.Reset();
            
            if (!this.IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_FsmInvokeInit = true;

                this.TransitionFSM("TRANSITION");
            }
            return true;
        }

        return false;
    }

    //アバター選択
    public void AvatarSelectCheck()
    {
        // Uses this component's own object: the cursor moves to its position, and its object name
        // picks the avatar. For example, "Avator5" sets face and head to 5, while any other name
        // leaves them unchanged.
        m_Cursor.transform.position = this.transform.position;

		for (int i = 0; i < m_avatar_max; i++)
		{
			if (this.name == "Avator"+ (i + 1))
			{
				cSystem.PrefMgr.UserData.Basic.AvatarFace = i + 1;
				cSystem.PrefMgr.UserData.Basic.AvatarHead = i + 1;
				break;
			}
		}	
    }

	/*************************
	 * ウェブビュー
	 * ************************/

	public void OnInitWebView()
	{
		string OkAtlasName = "Texture/UI/atlas/MenuAtlas";
		string OkSpriteName = "pop_text_menu_07";

		// The web view address is the server domain followed by CVal.WV_FORM_URL. It is stored for
		// OnShowWebView, which opens it later.
		string URL = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
		URL += CVal.WV_FORM_URL;

		m_WavViewURL = URL;
		m_WavViewPopup.SetPopupData(OkAtlasName, OkSpriteName,string.Empty);
	}

	//規約確認ポップアップ表示
	public void OnShowWebView(GameObject obj)
	{
		// Only one web view object is kept: any earlier one is destroyed before a new one is made
		// under obj.
		if(m_WavViewObj != null)
		{
			GameObject.Destroy( m_WavViewObj );
		}

		m_WavViewObj = new GameObject (WABVIEW_POPUP_OBJECT_NAME);
		m_WavViewObj.transform.SetParent (obj.transform, false);

		RectTransform rt = obj.GetComponent<RectTransform> ();

		cWebViewController2 viewerCom;
		viewerCom = m_WavViewObj.AddComponent<cWebViewController2>();
		// Margins are measured from each screen edge to obj's rect, with the world position
		// treated as pixels. For example, with the object at (500,400), a rect from -200 to 200 by
		// -300 to 300, scale 1 and a 1000x1000 screen, the margins are left 300, top 300, right
		// 300 and bottom 100.
		Rect margins = new Rect((obj.transform.position.x + rt.rect.xMin * obj.transform.lossyScale.x),
									Screen.height - (obj.transform.position.y + rt.rect.yMax * obj.transform.lossyScale.y),
									Screen.width - (obj.transform.position.x + rt.rect.xMax * obj.transform.lossyScale.x),
									(obj.transform.position.y + rt.rect.yMin * obj.transform.lossyScale.y) 
								);
		viewerCom.Margins = margins;
		viewerCom.Show (m_WavViewURL);
	}

	//規約確認ポップアップ非表示
	public void OnHideWabViewPopUp(GameObject obj)
	{
		// Does nothing when no web view is shown. Otherwise the controller is closed before its
		// object is destroyed, and the field is cleared so the next show creates a new one.
		if(m_WavViewObj == null)
		{
			return;
		}

		cWebViewController2 viewerCom = m_WavViewObj.GetComponent<cWebViewController2>();
		viewerCom.Close ();

		GameObject.Destroy( m_WavViewObj );
		m_WavViewObj = null;
	}

    public void OnNaviCharaText(int type)
    {
		// Only type 0 sets the text, with the same message in both area branches; other values
		// leave the text as it was.
		if (cSystem.m_AreaType == 0) {
			switch (type) {
			case 0:
				FirstCheckNaviText.text = "はじめまして！\nあなたが私たち「プラチナ・トレイン」に\n入社してきた新米運転士さんですね！\nまずは運転士としての登録をしましょう！";
				break;
			}
		} else {
			switch (type) {
			case 0:
				FirstCheckNaviText.text = "はじめまして！\nあなたが私たち「プラチナ・トレイン」に\n入社してきた新米運転士さんですね！\nまずは運転士としての登録をしましょう！";
				break;
			}
		}
    }

    public void OnHaruNozoText(int type)
    {
		// Types 0 to 3 pick the guide line for the terms, name, avatar and test steps; other
		// values leave the text unchanged. The two area branches differ only by a full stop in
		// case 0.
		if (cSystem.m_AreaType == 0) {
			switch (type) {
			case 0:
				HarukaText.text = "利用規約はしっかり読みましょう。\n運転士になるための心得ですよ。";
				break;
			case 1:
				HarukaText.text = "あなたのお名前を教えてください。";
				break;
			case 2:
				HarukaText.text = "アバターをえらんでください。\nアバターはあとから変更できます。";
				break;
			case 3:
				HarukaText.text = "では、\nいよいよ運転士の適正試験です！\n頑張りましょうね！";
				break;
			}
		} else {
			switch (type) {
			case 0:
				HarukaText.text = "利用規約はしっかり読みましょう\n運転士になるための心得ですよ。";
				break;
			case 1:
				HarukaText.text = "あなたのお名前を教えてください。";
				break;
			case 2:
				HarukaText.text = "アバターをえらんでください。\nアバターはあとから変更できます。";
				break;
			case 3:
				HarukaText.text = "では、\nいよいよ運転士の適正試験です！\n頑張りましょうね！";
				break;
			}
		}
    }

    /// <summary>
    /// リアクションを得るメソッド.
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <returns></returns>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Only notifications from the server manager that carry data are handled, item by item in
        // order. ConnectFinished reads Argument[0] as the connect type, [1] as the reply and [2]
        // as the connect flag.
        if (subject && subject.SubjectData != null && subject is cServerConnectManager)
        {
            for (int i = 0; i < subject.SubjectData.Count(); ++i)
            {
                switch (subject.SubjectData[i].Command)
                {
                    case Library.Common.cnxDefine.eSendType.ConnectFinished:
                        this.m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                        this.m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                        this.m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
                        break;
                    case Library.Common.cnxDefine.eSendType.ConnectError:
                        // Errors and timeouts fire TRANSITION and store no reply, so m_ConnectInfo
                        // keeps its earlier contents.
                        this.TransitionFSM("TRANSITION");
                        break;
                    case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
                        this.TransitionFSM("TRANSITION");
                        break;
                    case Library.Common.cnxDefine.eSendType.ServerError:
                        // For SaveUserInfo and UserEntry errors, the arguments are read as message
                        // [1], result [2] and code [3] and wrapped in a reply object, so the
                        // waiting action sees a reply and goes on. The network is unpaused and
                        // true is returned at once, which skips later items and base.Notify. Any
                        // other server error fires TRANSITION.
                        if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.SaveUserInfo)
                        {
                            this.m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            this.m_ConnectInfo.Data = new cServerConnectManager.cReceiveSaveUserInfo() { code = (int)subject.SubjectData[i].Argument[3], result = (int)subject.SubjectData[i].Argument[2], message = (string)subject.SubjectData[i].Argument[1] };
                            this.m_ConnectInfo.IsConnect = true;
                            cSystem.ConnectMgr.PauseNetwork = false;
                            return true;
                        }
                        else if ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.UserEntry)
                        {
                            this.m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            this.m_ConnectInfo.Data = new cServerConnectManager.cReceiveUserEntry() { code = (int)subject.SubjectData[i].Argument[3], result = (int)subject.SubjectData[i].Argument[2], message = (string)subject.SubjectData[i].Argument[1] };
                            this.m_ConnectInfo.IsConnect = true;
                            cSystem.ConnectMgr.PauseNetwork = false;
                            return true;
                        }
                        this.TransitionFSM("TRANSITION");
                        break;

                    case Library.Common.cnxDefine.eSendType.MasterUpdate:
                        break;
                }
            }

        }
        // Every path ends here except the two server-error returns above.
        return base.Notify(subject);
    }
}
