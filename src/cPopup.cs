using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Library;
using Library.Common;

//! ポップアップ
[AddComponentMenu("Scripts/Behaviour/Common/cPopup")]
	
public class cPopup : cActor
{
    
	//! 生成タイプ
	public	ePopType	PopType { private get; set; }
	//! 縦幅を手動で変更する
	public	bool		IsManualHeightChange { private get; set; }

	// 縦幅の初期値
	private	static readonly float DEFAULT_HEIGHT = 280f;
	// 縦幅の最小値
	public	static readonly float MIN_HEIGHT = 500f;
	// 縦幅の最大値
	private	static readonly float MAX_HEIGHT = 1000f;
	// 行数の最小値
	private	static readonly int MIN_COLSPAN = 8;
	// 行数の最大値
	private	static readonly int MAX_COLSPAN = 24;
	// 改行コードのエスケープシーケンス
	private static readonly string	LINE_END_ESCAPE_SEQUENCE  = "\n";

	// 基本情報
	[System.Serializable]
	private class	cInfoBase
	{
		public	bool		Enabled { set { m_Enabled = value; SwitchEnabled(); } }

		[SerializeField][DisappearAttachedField]
		private	GameObject	m_Data;
		[SerializeField]
		private	bool		m_Enabled	= true;

		public	T		GetComponent<T>()			where T : class			{ return (m_Data) ? m_Data.GetComponent<T>() : null; }
		public	T		GetComponentInChildren<T>()	where T : class			{ return (m_Data) ? m_Data.GetComponentInChildren<T>() : null; }
		public	T[]		GetComponentsInChildren<T>()	where T : class		{ return (m_Data) ? m_Data.GetComponentsInChildren<T>() : null; }
		public	void	SwitchEnabled()
		{
			if(m_Data && m_Data.activeSelf != m_Enabled)	m_Data.SetActive(m_Enabled);
		}
	}

	// 単行テキスト情報
	[System.Serializable]
	private class	cSinglelineInfo : cInfoBase
	{
		public string	Text { get { return m_Text; } }

		[SerializeField]
		private	string	m_Text	= string.Empty;
	}

	// 複数行テキスト情報
	[System.Serializable]
	private sealed class	cMultilineInfo : cInfoBase
	{
		public	string	Text { get { return m_Text; } }

		[SerializeField][Multiline]
		private	string	m_Text	= string.Empty;
	}

	// ボタン情報
	[System.Serializable]
	private sealed class	cButtonInfo : cSinglelineInfo
	{
		public	cText		ButtonObj { get { return m_ButtonObj; } }
		public	UnityEvent	OnClick { get { return m_OnClick; } }

		[SerializeField][DisappearAttachedField]
		private	cText		m_ButtonObj	= null;
		[SerializeField]
		private	UnityEvent	m_OnClick	= null;
	}

	// アクションイベント種類
	public enum	eActionEventType
	{
		Open = 0,
		Opened,
		Close,
		Closed,
	}

	// 生成タイプ
	public enum	ePopType
	{
		[LabeledEnum("SCALE_FADE")]
		ScaleFade = 0,
		[LabeledEnum("MOMENT")]
		Moment,
		[LabeledEnum("SCALE_TV")]
		ScaleTV,
	}


	[SerializeField]
	private	RectTransform	m_Frame				= null;		// フレームオブジェクト
	[SerializeField]
	private	float			m_FrameHeight		= DEFAULT_HEIGHT;	// フレームの縦幅
	[Space(20)][SerializeField]
	private	cSinglelineInfo	m_Caption			= null;		// 見出し
	[SerializeField]
	private	cMultilineInfo	m_Message			= null;		// メッセージ
	[SerializeField]
	private	cButtonInfo		m_LeftButton		= null;		// 左ボタン
	[SerializeField]
	private	cButtonInfo		m_RightButton		= null;		// 右ボタン
	[SerializeField]
	private	cButtonInfo		m_CloseButton		= null;		// クローズボタン
	[SerializeField]
	private	bool			m_AutoClose			= true;		// 自動でクローズするかどうか
	[SerializeField]
	private bool			m_AutoDestroy		= true;		// 自動で削除するかどうか
	private	bool			m_bOpen				= false;	// 開いているかどうか
	private	bool			m_VisibleLeftButton	= true;		// 左ボタンを表示するかどうか
	private	bool			m_VisibleRightButton= true;		// 右ボタンを表示するかどうか
	private	bool			m_VisibleCloseButton= true;		// クローズボタンを表示するかどうか
	private	UnityEvent[]	m_ActionEvent		= new UnityEvent[System.Enum.GetNames(typeof(eActionEventType)).Length];	// アクションイベント

	private	eLeftRight		m_ClickType	= eLeftRight.None;	// どのボタンでポップアップを閉じたのかの判定に使用


    public bool IsAutoClose
    {
        get { return m_AutoClose; }
        set { m_AutoClose = value; }

    }
    public bool IsAutoDestroy
    {
        set { m_AutoDestroy = value; }
    }

	public bool	IsOpen { get { return m_bOpen; } }	// 開いているかどうか
    public int UniqueID { private get; set; }
    public string UniqueKey { get; set; }

    //! 起動時
    protected override void Awake()
	{
		base.Awake();

        // 左ボタン
        if( m_LeftButton != null )
		{
			Button	LeftButton = m_LeftButton.GetComponent<Button>();
			if( LeftButton )
			{
				LeftButton.onClick.RemoveAllListeners();
				LeftButton.onClick.AddListener( OnClick_LeftButton );
			}
		}
		
		// 右ボタン
		if( m_RightButton != null )
		{
			Button	RightButton = m_RightButton.GetComponent<Button>();
			if( RightButton )
			{
				RightButton.onClick.RemoveAllListeners();
				RightButton.onClick.AddListener( OnClick_RightButton );
			}
		}
		
		// 閉じるボタン
		if( m_CloseButton != null )
		{
			Button	CloseButton = m_CloseButton.GetComponent<Button>();
			if( CloseButton )
			{
				CloseButton.onClick.RemoveAllListeners();
				CloseButton.onClick.AddListener( OnClick_CloseButton );
			}
		}

		// アクションイベント
		if(m_ActionEvent != null)
		{
			foreach(eActionEventType i in System.Enum.GetValues(typeof(eActionEventType)))
			{
				m_ActionEvent[(int)i]	= new UnityEvent();
			}
		}
		PopType	= ePopType.ScaleFade;
	}

	//! ポップアップを表示する
	public void Open()
	{
		if(IsOpen)	return;

		// 縦幅を設定
		float	value	= MIN_HEIGHT;
		if(IsManualHeightChange)
		{
			value	= m_FrameHeight;
		}
		else
		{
			// 表示テキストの行数を取得して縦幅を計算する
			string	text	= m_Message.GetComponentInChildren<cText>().Data.text;
			int	colspan	= text.Length - text.Replace(LINE_END_ESCAPE_SEQUENCE, string.Empty).Length + 1;
			if(colspan < MIN_COLSPAN)	colspan	= MIN_COLSPAN;
			else if(colspan > MAX_COLSPAN)	colspan	= MAX_COLSPAN;
			value	= (1f - (float)(MAX_COLSPAN - colspan) / (float)(MAX_COLSPAN - MIN_COLSPAN)) * (MAX_HEIGHT - MIN_HEIGHT) + MIN_HEIGHT;
		}
		if(m_Frame)
		{
			m_Frame.sizeDelta	= new Vector2(m_Frame.sizeDelta.x, value);
		}
		if(m_Message != null)
		{
			RectTransform	rect	= m_Message.GetComponent<RectTransform>();
			if(rect)
			{
				rect.sizeDelta	= new Vector2(rect.sizeDelta.x, value - (MIN_HEIGHT - DEFAULT_HEIGHT));
			}
		}

		// 生成する
		TransitionFSM(LabeledEnumAttribute.GetLabel<ePopType>(PopType));
		m_bOpen	= true;
	}

	//! ポップアップを閉じる
	public void Close()
	{
		if(!IsOpen)	return;

		// 破棄する
		TransitionFSM("TRANSITION");
		m_bOpen	= false;
	}

    //! ポップアップを開いた時の処理
    public void OnOpen()
	{
		// ボタンを押せないようにする設定なら・・・
		if(m_VisibleRightButton && !m_VisibleLeftButton)
		{
			m_VisibleCloseButton	= true;
			SetCloseButtonEvent(m_RightButton.OnClick.Invoke);
		}

		// ボタンを表示するかどうかを設定する
		if(m_LeftButton != null)	m_LeftButton.Enabled	= m_VisibleLeftButton;
		if(m_RightButton != null)	m_RightButton.Enabled	= m_VisibleRightButton;
		if(m_CloseButton != null)	m_CloseButton.Enabled	= m_VisibleCloseButton;
		m_VisibleLeftButton	= true;		// デフォルト表示に戻す
		m_VisibleRightButton= true;
		m_VisibleCloseButton= true;

		UnityEvent	ev	= GetActionEvent(eActionEventType.Open);
		if(ev != null)	ev.Invoke();
		ClearActionEvent(eActionEventType.Open);	// ActionEventはすべて削除し再度登録できるようにしておく
	}
	
	//! ポップアップを閉じ始めた時の処理
	public void OnClose()
	{
		UnityEvent	ev	= GetActionEvent(eActionEventType.Close);
		if(ev != null)	ev.Invoke();
		ClearActionEvent(eActionEventType.Close);	// 実行後クリアする
	}
	
	//! ポップアップを閉じた時の処理
	public void OnClosed()
	{
		switch(m_ClickType)
		{
		case	eLeftRight.Left:	// 左ボタンがクリックされた場合

			if(m_LeftButton != null && m_LeftButton.OnClick != null)
			{	// 左ボタンが押された時のイベントがあれば実行する
				m_LeftButton.OnClick.Invoke();
			}
			break;
			
		case	eLeftRight.Right:	// 右ボタンがクリックされた場合

			if(m_RightButton != null && m_RightButton.OnClick != null)
			{	// 右ボタンが押された時のイベントがあれば実行する
				m_RightButton.OnClick.Invoke();
			}
			break;
			
		case	eLeftRight.Close:	// 閉じるボタンがクリックされた場合

			if(m_CloseButton != null && m_CloseButton.OnClick != null)
			{	// 閉じるボタンがされた時のイベントがあれば実行する
				m_CloseButton.OnClick.Invoke();
			}
			break;
		}
		m_ClickType	= eLeftRight.None;
		m_RightButton.Enabled = true;
        PopType			= ePopType.ScaleFade;
		m_FrameHeight	= DEFAULT_HEIGHT;

		UnityEvent	ev	= GetActionEvent(eActionEventType.Closed);
		if(ev != null)	ev.Invoke();
		ClearActionEvent(eActionEventType.Closed);	// 実行後クリアする

		// 自動破棄設定になっているなら・・・
		if(m_AutoDestroy)
		{
			// 自身を破棄する
			Destroy(gameObject);
        }
	}

	//! ポップアップを開いた時の処理
	public void OnOpend()
	{
		UnityEvent	ev	= GetActionEvent(eActionEventType.Opened);
		if(ev != null)	ev.Invoke();
		ClearActionEvent(eActionEventType.Opened);	// 実行後クリアする
	}

	//! アクションイベントを取得する
	private UnityEvent	GetActionEvent(eActionEventType type)
	{
		return (m_ActionEvent != null) ? m_ActionEvent[(int)type] : null;
	}

	//! 左ボタンのイベントをすべて削除する
	public void	ClearLeftButtonEvent()
	{
		m_LeftButton.OnClick.RemoveAllListeners();
	}

	//! 右ボタンのイベントをすべて削除する
	public void	ClearRightButtonEvent()
	{
		m_RightButton.OnClick.RemoveAllListeners();
	}

	//! 閉じるボタンのイベントをすべて削除する
	public void	ClearCloseButtonEvent()
	{
		m_CloseButton.OnClick.RemoveAllListeners();
	}

	//! アクションイベントをすべて削除する
	public void	ClearActionEvent(eActionEventType type)
	{
		UnityEvent	ev	= GetActionEvent(type);
		if(ev == null)	return;
		ev.RemoveAllListeners();
	}

	//! 左ボタンのイベントを追加する
	public void	SetLeftButtonEvent(UnityAction action)
	{
		m_LeftButton.OnClick.AddListener(action);
	}

	//! 右ボタンのイベントを追加する
	public void	SetRightButtonEvent(UnityAction action)
	{
		m_RightButton.OnClick.AddListener(action);
	}

	//! 閉じるボタンのイベントを追加する
	public void	SetCloseButtonEvent(UnityAction action)
	{
		m_CloseButton.OnClick.AddListener(action);
	}

	//! アクションイベントを追加する
	public void	AddActionEvent(eActionEventType type, UnityAction action)
	{
		UnityEvent	ev	= GetActionEvent(type);
		if(ev == null)	return;
		ev.AddListener(action);
	}

	//! 左ボタンのクリック時のイベントを追加する
	public void	SetLeftButtonClickEvent(UnityAction action)
	{
		if(m_LeftButton != null)
		{
			Button	LeftButton = m_LeftButton.GetComponent<Button>();
			if(LeftButton)
			{
				LeftButton.onClick.AddListener(action);
			}
		}
	}

	//! 右ボタンのクリック時のイベントを追加する
	public void	SetRightButtonClickEvent(UnityAction action)
	{
		if(m_RightButton != null)
		{
			Button	RightButton = m_RightButton.GetComponent<Button>();
			if(RightButton)
			{
				RightButton.onClick.AddListener(action);
			}
		}
	}

	//! アクションイベントを設定する(既存のイベントは削除する)
	public void	SetActionEvent(eActionEventType type, UnityAction action)
	{
		ClearActionEvent(type);
		AddActionEvent(type, action);
	}

	//! 左ボタンのイベントを削除する
	public void	RemoveLeftButtonEvent(UnityAction action)
	{
		m_LeftButton.OnClick.RemoveListener(action);
	}

	//! 右ボタンのイベントを削除する
	public void	RemoveRightButtonEvent(UnityAction action)
	{
		m_RightButton.OnClick.RemoveListener(action);
	}

	//! 閉じるボタンのイベントを削除する
	public void	RemoveCloseButtonEvent(UnityAction action)
	{
		m_CloseButton.OnClick.RemoveListener(action);
	}

	//! アクションイベントを削除する
	public void	RemoveActionEvent(eActionEventType type, UnityAction action)
	{
		UnityEvent	ev	= GetActionEvent(type);
		if(ev == null)	return;
		ev.RemoveListener(action);
	}

	//! 縦幅を設定する
	public void	SetFrameHeight(float height)
	{
		m_FrameHeight	= height;
	}

	//! 見出しのテキストを変更する
	public void	SetCaptionMessage(string msg)
	{
		if(m_Caption != null)
		{
			cText[]	texts	= m_Caption.GetComponentsInChildren<cText>();
			if(texts != null)
			{
				foreach(cText text in texts)
				{
					if(text)	text.SetMessage(msg);
				}
			}
		}
	}

	//! 見出しを有効か(表示するかどうか)を設定する
	public void	ActivateCaption(bool flag)
	{
        if(m_Caption != null)	m_Caption.Enabled	= flag;

    }

    //! メッセージのテキストを変更する
    public void	SetBodyMessage(string msg)
	{
		if(m_Message != null)
		{
			cText[]	texts	= m_Message.GetComponentsInChildren<cText>();
			if(texts != null)
			{
				foreach(cText text in texts)
				{
					if(text)	text.SetMessage(msg);
				}
			}
		}
	}

    //! メッセージを有効か(表示するかどうか)を設定する
    public void ActivateBody(bool flag)
    {
        if (m_Message != null) m_Message.Enabled = flag;
    }

	//! メッセージのフォント調整を設定する
	public void SetBodyFontSize(int size)
	{
		if(m_Message != null)
		{
			Text	text	= m_Message.GetComponentInChildren<Text>();
			if(text != null)
			{
				text.fontSize	= size;
			}
		}
	}

    //! 左ボタンのテキストを変更する
    public void	SetLeftButtonMessage(string msg)
	{
		if(m_LeftButton != null && m_LeftButton.ButtonObj != null)
		{
			m_LeftButton.ButtonObj.SetMessage(msg);
		}
	}

	//! 右ボタンのテキストを変更する
	public void	SetRightButtonMessage(string msg)
	{
		if(m_RightButton != null && m_RightButton.ButtonObj != null)
		{
			m_RightButton.ButtonObj.SetMessage(msg);
		}
	}

	//! 左ボタンを表示するかどうかを設定する
	public void	SetVisibleLeftButton(bool flag)
	{
		m_VisibleLeftButton	= flag;
	}

	//! 右ボタンを表示するかどうかを設定する
	public void	SetVisibleRightButton(bool flag)
	{
		m_VisibleRightButton= flag;
	}

	//! 閉じるボタンを表示するかどうかを設定する
	public void	SetVisibleCloseButton(bool flag)
	{
		m_VisibleCloseButton= flag;
	}


#if true

	// 設定値を検証する(Editor上から値を変えると呼ばれる)
	private void OnValidate()
	{
		// 縦幅
		if(m_FrameHeight < MIN_HEIGHT)	m_FrameHeight	= MIN_HEIGHT;
		else if(m_FrameHeight > MAX_HEIGHT)	m_FrameHeight	= MAX_HEIGHT;
		if(m_Frame)
		{
			m_Frame.sizeDelta	= new Vector2(m_Frame.sizeDelta.x, m_FrameHeight);
		}
		
		// 見出し
		if(m_Caption != null)
		{
			m_Caption.SwitchEnabled();
			SetCaptionMessage(m_Caption.Text);	// ここを変更すると同時に表示更新
		}
		
		// メッセージ
		if(m_Message != null)
		{
			m_Message.SwitchEnabled();
			cText	text	= m_Message.GetComponent<cText>();
			if(text)
			{
				text.SetMessage(m_Message.Text);	// ここを変更すると同時に表示更新
			}

			RectTransform rect	= m_Message.GetComponent<RectTransform>();
			if(rect)
			{
				rect.sizeDelta	= new Vector2(rect.sizeDelta.x, m_FrameHeight - (MIN_HEIGHT - DEFAULT_HEIGHT));
			}
		}
		
		// 左ボタン
		if(m_LeftButton != null)
		{
			m_LeftButton.SwitchEnabled();
			if(m_LeftButton.ButtonObj)
			{
				m_LeftButton.ButtonObj.SetMessage(m_LeftButton.Text);		// ここを変更すると同時に表示更新
			}
			Button	LeftButton = m_LeftButton.GetComponent<Button>();
			if(LeftButton)
			{
				LeftButton.onClick.RemoveAllListeners();
				LeftButton.onClick.AddListener( OnClick_LeftButton );
			}
		}
		
		// 右ボタン
		if(m_RightButton != null)
		{
			m_RightButton.SwitchEnabled();
			if(m_RightButton.ButtonObj)
			{
				m_RightButton.ButtonObj.SetMessage(m_RightButton.Text);	// ここを変更すると同時に表示更新
			}
			Button	RightButton = m_RightButton.GetComponent<Button>();
			if(RightButton)
			{
				RightButton.onClick.RemoveAllListeners();
				RightButton.onClick.AddListener( OnClick_RightButton );
			}
		}
		
		// 閉じるボタン
		if(m_CloseButton != null)
		{
			m_CloseButton.SwitchEnabled();
			Button	CloseButton = m_CloseButton.GetComponent<Button>();
			if(CloseButton)
			{
				CloseButton.onClick.RemoveAllListeners();
				CloseButton.onClick.AddListener( OnClick_CloseButton );
			}
		}
	}

	// 破棄する時の初期化処理
	protected override void OnDestroy()
	{
        m_pSubjectData.Add(cnxDefine.eSendType.OnDestroy, new object[] { UniqueID });
        SendSubject();
        m_pSubjectData.Clear();

        base.OnDestroy();
	}

	// 左ボタンが押された時の処理
	public void OnClick_LeftButton()
	{
		m_ClickType	= eLeftRight.Left;
		if(m_AutoClose)
		{
			Close();
		}
	}
	
	// 右ボタンが押された時の処理
	public void OnClick_RightButton()
	{
        m_ClickType	= eLeftRight.Right;
		if(m_AutoClose)
		{
            Close();

		}
    }
	
	// クローズボタンが押された時の処理
	public void OnClick_CloseButton()
	{
		m_ClickType	= eLeftRight.Close;
		if(m_AutoClose)
		{
			Close();
		}
	}

    // ボタンを押すと左右クリック判定
    enum	eLeftRight
	{
		Left,		//! 左ボタン
		Right,		//! 右ボタン
		Close,		//! クローズボタン
		None,		//! ボタン以外
	}
#endif
}
