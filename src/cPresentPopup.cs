using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// 	Popupを制御
public	class 	cPresentPopup	: cMonoBehaviourEx
{
	/// <summary>
	/// Open overwrites the actions each call and clears listeners only in Close, so reopening
	/// without closing stacks another listener on each button.
	/// </summary>
	public cPresentPopup()
	{ }


	// ------------------------------------------------------------
	void Awake()
	{
		//ポップアップにボタンが設定されていなかったら
		if( m_Ok == null )
		{
			//Okの子オブジェクトを探す（名前で
			Transform okTransform = transform.Find("Ok");
			//Okの子オブジェクトが見つかって
			if( okTransform != null )
			{
				//見つかったオブジェクトのボタンコンポーネントを取得
				m_Ok = okTransform.GetComponent<UnityEngine.UI.Button>();
			}
		}
	}


	//	表示の設定
	// ------------------------------------------------------------
	//! ポップアップを開く
	//  init_action: 開いたあと送られてくる。子の情報を設定する
	//  ok_action  : 開いたあとOkボタンを押下すると送られてくる
	public void Open( UnityAction<GameObject> init_action, UnityAction ok_action, UnityAction cancel_action,
		UnityAction other_action )
	{
		// 表示する
		gameObject.SetActive(true);

		//初期化アクションが設定されていたら（nullでない）
		if(init_action != null)
		{
			//アクションに子GameObjectを送る
			init_action(gameObject);
		}

		//Okボタンが設定されていたら(nullでない）
		if( m_Ok != null )
		{
			//okボタンが押された時に送るアクションを設定
			m_OkAction = ok_action;
			//Okボタンが押されたら処理を呼んでもらうように設定
			m_Ok.onClick.AddListener(OnClickButtonOk);
		}

		//キャンセル・その他ボタンも同じように設定
		m_CancelAction = cancel_action;
		m_OtherAction = other_action;
		if( m_Cancel != null ) m_Cancel.onClick.AddListener(OnClickButtonCancel);
		if( m_Other != null ) m_Other.onClick.AddListener(OnClickButtonOther);
	}

	//Okボタンが押された時に呼ばれる
	private void OnClickButtonOk()
	{
		//initで渡されたアクションが設定されていたら（nullでない）
		if( m_OkAction != null )
		{
			//アクションを呼ぶ
			m_OkAction();
		}

		// 閉じる
		Close();
	
	}

	// キャンセルボタンが押されたときに呼ばれる
	private void OnClickButtonCancel()
	{
		//initで渡されたアクションが設定されていたら（nullでない）
		if( m_CancelAction != null )
		{
			//アクションを呼ぶ
			m_CancelAction();
		}

		// ポップアップを消す
		Close();

	}

	//その他ボタンが押されたとき呼ばれる
	private void OnClickButtonOther()
	{
		//initで渡されたアクションが設定されていたら（nullでない）
		if( m_OtherAction != null )
		{
			//アクションを呼ぶ
			m_OtherAction();
		}

		// ポップアップを消す
		Close();

	}


	//! テキストを設定する
	public void SetDataText( cServerConnectManager.cPresentSaveData  PresentData )
	{

	}

	//! テキストを設定する
	public void SetDataText()
	{
	}


	//	非表示
	// ------------------------------------------------------------
	private void Close()
	{
		// ポップアップをさげる
		gameObject.SetActive(false);

		//ボタンに設定したイベント（処理）を削除する
		if( m_Ok != null )
		{
			// Removing every listener here is what keeps the AddListener in Open from firing the
			// OK handler more than once on the next open.
			m_Ok.onClick.RemoveAllListeners();

		}
		if( m_Cancel != null ) m_Cancel.onClick.RemoveAllListeners();
		if( m_Other != null ) m_Other.onClick.RemoveAllListeners();

	}

	// ------------------------------------------------------------
	[SerializeField]
	private UnityEngine.UI.Button m_Ok;	// OKボタン
	[SerializeField]
	private UnityEngine.UI.Button m_Cancel;	// キャンセルボタン
	[SerializeField]
	private UnityEngine.UI.Button m_Other;	// その他ボタン


	//	内部パラメータ
	// ------------------------------------------------------------
	private UnityAction	m_OkAction;		// OKのアクション
	private UnityAction	m_CancelAction;	// キャンセルのアクション
	private UnityAction	m_OtherAction;	// その他のアクション
}
