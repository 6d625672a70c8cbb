/*
 * Drives a title list screen. Tab and paging handlers set the category, page index and a scroll
 * value, then request one page of titles from the server manager. Notify takes each finished
 * connection, fills the list controller, works out the last page index, puts back the scroll value
 * and advances the scene FSM. The handlers must set the page index and scroll value before calling
 * ConnectList, because the list response reads both back. Receiving a reward and saving a chosen
 * title both end by requesting the current page again, so the list and paging show the change.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using Library.Common;
using Library.DesignPattern;

[AddComponentMenu("Scripts/Scene/Scene TitleHonor"),DisallowMultipleComponent]
public class cSceneTitleHonor : cScene
{
	#region // 定数宣言
	/// <summary>
	/// Scroll value written to the scrollbar after any tab or page change. Reward and save requests
	/// keep the scrollbar's current value instead.
	/// </summary>
	private const float DEFAULT_SCROLL_VALUE	= 1.0f;	//!< デフォルトのスクロール位置
	#endregion
	
	#region // 列挙宣言
	//! fsmパラメータ定義列挙
	public enum eDefineList : int
	{
		/// <summary>
		/// Labels serve as keys in three ways: looked up through GetDefineString, compared with an
		/// FSM's ActiveStateName, or used as FSM variable names. The tab and page Active and
		/// Inactive entries share the same label strings.
		/// </summary>
		[LabeledEnum("UI_UPDOWN_RESOURCES_PATH")]												UpdownResourcesPath,				//!< 上下UIのリソースパス

		[LabeledEnum("RESOURCES_SPRITE_PATH_HEADER")]											ResourcesSpriteItemDirectoryHeader,	//!< アイテムイメージリソースパスのヘッダー
		[LabeledEnum("RESOURCES_SPRITE_NAME_HEADER")]											ResourcesSpriteItemNameHeader,		//!< アイテムイメージリソース名のヘッダー

		[LabeledEnum("POPUP_SET_TITLE_CONFIRM_CAPTION")]										PopupSetTitleConfirmCaption,		//!< 称号セット確認キャプション表示文字列
		[LabeledEnum("POPUP_SET_TITLE_CONFIRM_BODY_FOOTER")]										PopupSetTitleConfirmBodyFooter,		//!< 称号セット確認ボディ表示文字列のフッター

		[LabeledEnum("Active")]																	Tab_StateActive,					//!< アクティブ状態
		[LabeledEnum("Inactive")]																Tab_StateInactive,					//!< インアクティブ状態

		[LabeledEnum("Active")]																	Page_StateActive,					//!< アクティブ状態
		[LabeledEnum("Inactive")]																Page_StateInactive,					//!< インアクティブ状態

		[LabeledEnum("ItemCount")]																Reward_ItemCount,					//!< アイテム個数
		[LabeledEnum("ItemImage")]																Reward_ItemImage,					//!< アイテム画像
		[LabeledEnum("TitleHonor")]																Reward_TitleHonor,					//!< 称号

		[LabeledEnum("Popup_Reward")]															This_PopupReward,					//!< 報酬受取固有ポップアップ
		[LabeledEnum("List_Controller")]														This_ListController,				//!< リスト制御
		[LabeledEnum("System_BackButton")]														This_SystemBackButton,				//!< “←“ボタン
	}
	
	//! タブ定義
	public enum eCategoryType : int
	{
		/// <summary>
		/// Values start at 1. A tab's slot in m_Tab is its value minus one, and the raw value is
		/// sent to the server as the category.
		/// </summary>
		[LabeledEnum("Tab_All")]																All = 1,							//!< “すべて“タブ
		[LabeledEnum("Tab_NotReceipt")]															NotReceipt,							//!< “未取得“タブ
		[LabeledEnum("Tab_Receipt")]															Receipt,							//!< “取得スミ“タブ
	}

	//! ページング定義
	private enum ePagingType : int
	{
		/// <summary>
		/// Values start at 0 in button order, so each value indexes m_Page and the state arrays
		/// built in OnTitleHonor directly.
		/// </summary>
		[LabeledEnum("Page_First")]																First = 0,							//!< “|<“ボタン
		[LabeledEnum("Page_Prev")]																Prev,								//!< “<“ボタン
		[LabeledEnum("Page_Next")]																Next,								//!< “>“ボタン
		[LabeledEnum("Page_Last")]																Last,								//!< “>|“ボタン
	}

	#endregion
	
	#region // 内部変数・プロパティ宣言
	[Header("リスト")]
	[SerializeField, Tooltip("リスト最大アイテム数"), Range(1, 100)]		private int								m_MaxListItemCount								= 30;					//!< リスト最大アイテム数
	[SerializeField, Tooltip("リスト制御システム")]							private cItemControllerTitleHonorList	m_ItemController;													//!< リスト制御システム
	[SerializeField, Tooltip("リストのスクロールバー")]						private Scrollbar						m_ListScrollbar;													//!< スクロールバー

	[Header("ページング")]
	[SerializeField, Tooltip("ページ数示唆")]								private cNumber							m_PageSuggest;														//!< ページ数示唆
	[SerializeField]																private Button							m_First;															//!< “|<“ボタン
	[SerializeField]																private Button							m_Prev;																//!< “<“ボタン
	[SerializeField]																private Button							m_Next;																//!< “>“ボタン
	[SerializeField]																private Button							m_End;																//!< “>|“ボタン
																					/// <summary>
																					/// Sized from the count of enum names when the field
																					/// is set up, and filled in OnInitialize.
																					/// </summary>
																					private PlayMakerFSM[]					m_Tab											= new PlayMakerFSM[System.Enum.GetNames(typeof(eCategoryType)).Length];	//!< タブ
																					private PlayMakerFSM[]					m_Page											= new PlayMakerFSM[System.Enum.GetNames(typeof(ePagingType)).Length];	//!< ページングボタン

	[Header("ポップアップ")]
	[SerializeField, Tooltip("報酬受取")]									private PlayMakerFSM					m_RewardPopup;														//!< 報酬受取

	[Header("システム")]
	[SerializeField, Tooltip("戻るボタン")]									private GameObject						m_BackButton;														//!< 戻るボタン
	private GameObject				m_UpdownObject;																								//!< 上下UIのオブジェクトインスタンス
	private cUISetting				m_UpdownSetting;																							//!< 上下UIのセッティング
	private eCategoryType			m_CategoryType				= eCategoryType.All;	//!< 生成中タブ
	private int						m_PageIndex					= 0;					//!< ページインデックス
	/// <summary>
	/// Zero-based index of the last page, set from the server's total in the list response.
	/// </summary>
	private int						m_MaxPageIndex				= 0;					//!< 最大ページインデックス
	/// <summary>
	/// Value applied to the scrollbar when the next list response arrives.
	/// </summary>
	private float					m_TempScrollValue;									//!< 一時保存するスクロール位置
	#endregion

	#region // Private関数
	/// <summary>
	/// Stores the category so that paging and the reloads in Notify reuse it. The offset is page
	/// index times page size: page index 2 with 30 items asks for 30 titles from offset 60.
	/// </summary>
	void ConnectList(eCategoryType category_type)
	{
		m_CategoryType	= category_type;

		// Pairs with the InvisibleConnect call in the list response.
		VisibleConnectWithTouchNG();
		cSystem.ServerMgr.Connect_GetTitleHonorList(
			this,
			cSystem.PrefMgr.UserData.Basic.UserId,
			((int)category_type), (m_PageIndex * m_MaxListItemCount), m_MaxListItemCount);
	}
	//! 定義取得
	public string GetDefineString(eDefineList define_type)
	{
		// The scene database is tried first. The global database is used when the scene result is
		// null or empty. The result is null when neither database exists or neither has the key.
		string				fn_define_key	= LabeledEnumAttribute.GetLabel(define_type);	//!< 定義名
		string				fn_result		= null;											//!< 結果格納用

		if (cSystem.SceneDefine)
		{// シーン個別定義データベース
			fn_result	= cSystem.SceneDefine.GetValue(fn_define_key);
		};

		if (string.IsNullOrEmpty(fn_result) && cSystem.GlobalDefine)
		{// 全体共通定義データベース
			fn_result	= cSystem.GlobalDefine.GetValue(fn_define_key);
		};

		return(fn_result);
	}

	//! 初期化
	void OnInitialize()
	{
		string				fn_wk_str	= GetDefineString(eDefineList.UpdownResourcesPath);			//!< ワーク
		// Reuses a scene object named after the resource path's file name, so a path "A/B/Updown"
		// searches for "Updown". A new one is instantiated only when none is found.
		m_UpdownObject		= GameObject.Find(System.IO.Path.GetFileNameWithoutExtension(fn_wk_str));
		if (!m_UpdownObject)
		{
			m_UpdownObject	= Object.Instantiate(Resources.Load(fn_wk_str) as GameObject);
		};
		if (m_UpdownObject)
		{
			m_UpdownSetting	= m_UpdownObject.GetComponentInChildren<cUISetting>();
		};

		// Tab slots are filled by enum value minus one, so All (1) goes to slot 0. A label with no
		// FSM object leaves its slot empty.
		cUtility.FixedArray(ref m_Tab, System.Enum.GetNames(typeof(eCategoryType)).Length);			//!< タブ
		foreach (eCategoryType fn_enum_type in System.Enum.GetValues(typeof(eCategoryType)))
		{
			GameObject		fn_go_fsm	= GetGameObjectFSM(LabeledEnumAttribute.GetLabel(fn_enum_type));
			if (fn_go_fsm)
			{
				m_Tab[((int)fn_enum_type) - 1]	= fn_go_fsm.GetComponent<PlayMakerFSM>();
			};
		};
		cUtility.FixedArray(ref m_Page, System.Enum.GetNames(typeof(ePagingType)).Length);			//!< ページング
		foreach (ePagingType fn_enum_type in System.Enum.GetValues(typeof(ePagingType)))
		{
			GameObject		fn_go_fsm	= GetGameObjectFSM(LabeledEnumAttribute.GetLabel(fn_enum_type));
			if (fn_go_fsm)
			{
				// The paging enum starts at 0, so its value is the slot index without any shift.
				m_Page[(int)fn_enum_type]	= fn_go_fsm.GetComponent<PlayMakerFSM>();
			};
		};

		// m_ItemController, m_RewardPopup and m_BackButton must be assigned, because each one is
		// dereferenced here. After these are handed to the FSM variables, the FSM is advanced.
		SetValueFSM(LabeledEnumAttribute.GetLabel(eDefineList.This_ListController), m_ItemController.gameObject);
		SetValueFSM(LabeledEnumAttribute.GetLabel(eDefineList.This_PopupReward), m_RewardPopup.gameObject);
		SetValueFSM(LabeledEnumAttribute.GetLabel(eDefineList.This_SystemBackButton), m_BackButton);
		TransitionFSM("TRANSITION");
	}
	//! リスト生成前
	void OnCreateList()
	{
		// The list always starts on the All tab at page 0.
		OnTab_All();
	}
	//! タブ・ページングの状態更新
	void OnTitleHonor()
	{
		// A tab gets TRANSITION only when its state does not match the selection: the selected tab
		// if it is Inactive, and any other tab if it is Active. Tabs already in the right state
		// get no event.
		if (m_Tab != null)
		{
			for (int i = 0; i < m_Tab.Length; i++)
			{
				string		fn_event	= null;		//!< 送信イベント
				if ((i + 1) == (int)m_CategoryType)
				{// 選択中タブ
					if (m_Tab[i].ActiveStateName.Equals(LabeledEnumAttribute.GetLabel(eDefineList.Tab_StateInactive)))
					{
						fn_event	= "TRANSITION";
					};
				}
				else if (m_Tab[i].ActiveStateName.Equals(LabeledEnumAttribute.GetLabel(eDefineList.Tab_StateActive)))
				{// その他タブ
					fn_event	= "TRANSITION";
				};

				if (!string.IsNullOrEmpty(fn_event))
				{
					m_Tab[i].SendEvent(fn_event);
				};
			};
		};

		if (m_Page != null)
		{
			// Each slot of the parameter gives the state in which the paging button at that index
			// receives TRANSITION. Buttons in any other state are left alone.
			UnityEngine.Events.UnityAction<eDefineList[]>	fn_go_reset	= delegate(eDefineList[] fn_param)
			{
				cUtility.FixedArray(ref fn_param, System.Enum.GetNames(typeof(ePagingType)).Length);
				foreach (ePagingType fn_enum in System.Enum.GetValues(typeof(ePagingType)))
				{
					if (m_Page[(int)fn_enum] && m_Page[(int)fn_enum].ActiveStateName.Equals(LabeledEnumAttribute.GetLabel(fn_param[(int)fn_enum])))
					{
						m_Page[(int)fn_enum].SendEvent("TRANSITION");
					};
				};
			};

			// Both tests hold when there is only one page. With 25 titles and a page size of 30,
			// both index and max are 0, so all four buttons get TRANSITION if they are Active.
			if (m_PageIndex <= 0 && m_PageIndex >= m_MaxPageIndex)
			{// 先頭、終端ページ
				fn_go_reset.Invoke(new eDefineList[] { eDefineList.Page_StateActive, eDefineList.Page_StateActive, eDefineList.Page_StateActive, eDefineList.Page_StateActive });
			}
			else if (m_PageIndex <= 0)
			{// 先頭ページ
				// First page of several: First and Prev get the event if Active, Next and Last if
				// Inactive.
				fn_go_reset.Invoke(new eDefineList[] { eDefineList.Page_StateActive, eDefineList.Page_StateActive, eDefineList.Page_StateInactive, eDefineList.Page_StateInactive });
			}
			else if (m_PageIndex >= m_MaxPageIndex)
			{// 終端ページ
				fn_go_reset.Invoke(new eDefineList[] { eDefineList.Page_StateInactive, eDefineList.Page_StateInactive, eDefineList.Page_StateActive, eDefineList.Page_StateActive });
			}
			else
			{// その他ページ
				fn_go_reset.Invoke(new eDefineList[] { eDefineList.Page_StateInactive, eDefineList.Page_StateInactive, eDefineList.Page_StateInactive, eDefineList.Page_StateInactive });
			};
		};
	}
	//! メインシーンへ
	void OnGotoMain()
	{
		// The Home transition must be set before Main is loaded.
		cSystem.MainTransition	= cnxDefine.eMainTransition.Home;
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}
	//! “すべて“タブ
	void OnTab_All()
	{
		// Each tab handler goes back to page 0 and the default scroll. UpdatePageButtons still
		// uses the old last page index until the response sets a new one.
		m_PageIndex			= 0;
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(eCategoryType.All);
	}
	//! “未取得“タブ
	void OnTab_NotReceipt()
	{
		m_PageIndex			= 0;
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(eCategoryType.NotReceipt);
	}
	//! “取得スミ“タブ
	void OnTab_Receipt()
	{
		m_PageIndex			= 0;
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(eCategoryType.Receipt);
	}
	//! ページング 先頭ページへ
	void OnPage_First()
	{
		m_PageIndex			= 0;
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(m_CategoryType);
	}
	//! ページング 前ページへ
	void OnPage_Prev()
	{
		// Clamped at 0, so Prev on the first page requests page 0 again.
		m_PageIndex			= Mathf.Max(0, (m_PageIndex - 1));
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(m_CategoryType);
	}
	//! ページング 次ページへ
	void OnPage_Next()
	{
		// Clamped at the last page. With max 3 and index 3, the index stays 3.
		m_PageIndex			= Mathf.Min(m_MaxPageIndex, (m_PageIndex + 1));
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(m_CategoryType);
	}
	//! ページング 終端ページへ
	void OnPage_Last()
	{
		m_PageIndex			= m_MaxPageIndex;
		m_TempScrollValue	= DEFAULT_SCROLL_VALUE;
		UpdatePageButtons();

		ConnectList(m_CategoryType);
	}
	//! ページングボタンの更新
	void UpdatePageButtons()
	{
			// All four buttons must be assigned; if any one is missing, none are updated. With
			// index 0 and max 2, First and Prev are disabled and Next and End are enabled.
			if (m_First && m_Prev && m_Next && m_End)
			{
				m_First.interactable		= (m_PageIndex > 0);
				m_Prev.interactable			= (m_PageIndex > 0);
				m_Next.interactable			= (m_PageIndex < m_MaxPageIndex);
				m_End.interactable			= (m_PageIndex < m_MaxPageIndex);
			};
	}
	//! 称号報酬受取
	void OnReceipt()
	{
		// Without a list controller, no request is sent; the FSM is advanced so the flow goes on.
		if (!m_ItemController)
		{
			TransitionFSM("TRANSITION");
			return;
		};

		VisibleConnectWithTouchNG();
		// Keeps the current scroll position so the list does not jump after the reward reload. The
		// default is used when there is no scrollbar.
		m_TempScrollValue	= (m_ListScrollbar ? m_ListScrollbar.value : DEFAULT_SCROLL_VALUE);
		cSystem.ServerMgr.Connect_GetTitleHonorReward(
			this,
			cSystem.PrefMgr.UserData.Basic.UserId,
			m_ItemController.SelectedUserTitleHonorID);
	}
	//! 称号セット確認
	void OnSetting()
	{
		if (!m_ItemController)
		{
			TransitionFSM("TRANSITION");
			return;
		};

		// Master data is looked up by SelectedTitleHonorID. The reward request above and the
		// setting save send SelectedUserTitleHonorID instead.
		cServerConnectManager.cTitleHonorData		fn_title_honor_data		= cSystem.DatabaseMgr.GetTitleHonorData(m_ItemController.SelectedTitleHonorID);								//!< 称号取得情報
		if (fn_title_honor_data == null)
		{
			TransitionFSM("TRANSITION");
			return;
		};

		// Each early exit here sends TRANSITION to the FSM, the same as the cancel button.
		cPopup		fn_popup	= CreateGeneralPurposePopup();	//!< ポップアップ
		if (!fn_popup)
		{// ポップアップ作成に失敗
			TransitionFSM("TRANSITION");
			return;
		};

		// ポップアップ準備
		fn_popup.PopType					= cPopup.ePopType.ScaleTV;
		fn_popup.IsManualHeightChange		= false;		// ポップ設定優先
		fn_popup.ActivateCaption(true);		// キャプションペインの表示有無
		fn_popup.ActivateBody(true);		// ボディーペインの表示有無
		fn_popup.SetVisibleLeftButton(true);					// “左ボタン”の表示有無
		fn_popup.SetVisibleRightButton(true);					// “右ボタン”の表示有無
		fn_popup.SetVisibleCloseButton(false);					// “×ボタン”の表示有無

		fn_popup.SetCaptionMessage(GetDefineString(eDefineList.PopupSetTitleConfirmCaption));
		// Builds the title name in brackets, a line break, then the defined footer, all inside a
		// size-32 rich-text tag.
		fn_popup.SetBodyMessage("<size=32>"
															+ "【" + fn_title_honor_data.name + "】\n"
															+ GetDefineString(eDefineList.PopupSetTitleConfirmBodyFooter)
															+ "</size>");
		fn_popup.SetLeftButtonMessage(cSystem.LocalizeMgr.Localize("button_cancel"));		// 左ボタン文言の設定
		fn_popup.SetRightButtonMessage(cSystem.LocalizeMgr.Localize("button_ok"));		// 右ボタン文言の設定
		// Earlier registrations are cleared so that only the two handlers below run.
		fn_popup.ClearLeftButtonEvent();						// “左ボタン”のイベント登録の解除
		fn_popup.ClearRightButtonEvent();						// “右ボタン”のイベント登録の解除
		fn_popup.SetLeftButtonEvent(delegate {					// “左ボタン”のイベント登録
			TransitionFSM("TRANSITION");
		});
		// Confirming saves the scroll position the same way OnReceipt does. Notify handles the
		// answer under SaveUserInfo or SaveTitleHonorSetting.
		fn_popup.SetRightButtonEvent(delegate {					// “右ボタン”のイベント登録
			VisibleConnectWithTouchNG();
			m_TempScrollValue	= (m_ListScrollbar ? m_ListScrollbar.value : DEFAULT_SCROLL_VALUE);
			// The save route depends on the version check: one branch saves the whole basic user
			// data, with the selected title set in it first, the other saves only the selected
			// title. Both responses run the same update below.
			if(cVersionCheck.CheckVersion("1.0.0") >= 0)
			{
				cSystem.PrefMgr.UserData.Basic.TitleHonorId	= m_ItemController.SelectedTitleHonorID;	//!< 称号ID
				cSystem.ServerMgr.Connect_SaveUserInfo(
					this, cSystem.PrefMgr.UserData.Basic);
			}
			else
			{
				cSystem.ServerMgr.Connect_SaveTitleHonorSetting(this,
					cSystem.PrefMgr.UserData.Basic.UserId,
					m_ItemController.SelectedUserTitleHonorID);
			}
		});
		fn_popup.Open();
	}
	#endregion
	
	#region // 機能階層：通信
	//! オブザーバーからの通知受信デリゲートメソッド
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// Only cServerConnectManager subjects are handled here. For each ConnectFinished entry,
		// Argument[0] holds the connection type and Argument[1] holds the received payload.
		if (subject && (subject.SubjectData != null))
		{
			#region // 通信発生クラス別の処理
			if (subject is cServerConnectManager)
			{// サーバー通信処理(cServerConnectManager)関連
				for (int i = 0; i < subject.SubjectData.Count(); i++)
				{
					cSubjectData.cData			fn_data			= subject.SubjectData[i];			//!< 件数単位のデータ

					// 送ったコマンドで処理分け
					cnxDefine.eSendType			fn_send_type	= fn_data.Command;					//!< 送ったコマンド
					switch (fn_send_type)
					{
					case cnxDefine.eSendType.ConnectFinished:
					{
						// 受信したコマンドで処理分け
						cServerConnectManager.eConnectType		fn_con_type		= (cServerConnectManager.eConnectType)fn_data.Argument[0]; //!< 受け取ったコマンド
						switch (fn_con_type)
						{
						case cServerConnectManager.eConnectType.GetUserInfo:
						{// ユーザ情報取得
							cServerConnectManager.cReceiveGetUserInfo	fn_receive				= fn_data.Argument[1] as cServerConnectManager.cReceiveGetUserInfo;	//!< 受信データ

							// ユーザー情報初期化
							cSystem.PrefMgr.UserData.InitUserData(fn_receive.user_data);
							// Reloads the user data from the response, then refreshes the top UI
							// so it shows the new values.
							if (m_UpdownSetting)
							{// ユーザー情報が書き換わったので更新しておく
								m_UpdownSetting.SetTopUI();
							};
						}break;
						case cServerConnectManager.eConnectType.GetTitleHonorList:
						{// 称号リスト受信
							cServerConnectManager.cReceiveTitleHonorList	fn_receive	= fn_data.Argument[1] as cServerConnectManager.cReceiveTitleHonorList;	//!< 受信データ
							if (m_ItemController)
							{// リスト
								// The received page replaces the list data before ReUpdate is
								// called.
								m_ItemController.ListData		= fn_receive.title_data;
								m_ItemController.ReUpdate();
							};
							cExtensions.SafeSetActivate(m_ItemController, true, false);	// リストがアクティブ化

							// ページング
							m_MaxPageIndex	= Mathf.Max(0, (fn_receive.title_total - 1) / m_MaxListItemCount);
							UpdatePageButtons();
							// Shows the page number counting from 1, with the page count as
							// footer, such as "2 / 3".
							cNumber.Create(ref m_PageSuggest, (m_PageIndex + 1));
							if (m_PageSuggest)
							{
								m_PageSuggest.__Footer = (" / " + (m_MaxPageIndex + 1));
							};

							// スクロール位置の再設定
							if (m_ListScrollbar)
							{
								// Applies the saved value: the default after a tab or page change,
								// or the previous position after a reward or save.
								m_ListScrollbar.value = m_TempScrollValue;
							};
							
							// 後片付け/導線
							InvisibleConnect();
							// Clears the connection display and advances the FSM only after the
							// list, paging and scroll have all been updated.
							TransitionFSM("TRANSITION");
						}break;
						case cServerConnectManager.eConnectType.GetTitleHonorReward:
						{// 称号報酬受取
							cServerConnectManager.cReceiveTitleHonorReward	fn_receive		= fn_data.Argument[1] as cServerConnectManager.cReceiveTitleHonorReward;	//!< 受信データ
							// With no reward popup, the error is logged and false is returned.
							// base.Notify and the list reload are skipped in that case.
							if (!m_RewardPopup)
							{
								InvisibleConnect();	// 後片付け
								Debug.LogError("[ERROR] cSceneTitleHonor => 報酬受取固有ポップアップの参照( m_RewardPopup )が null です。");
								TransitionFSM("TRANSITION");
								return(false);
							};

							cExtensions.SafeSetActivate(m_RewardPopup, true, false);						// 報酬受取ポップアップ
							// Returns true only when the FSM variable exists and holds an object.
							// Each field below is filled only when this check passes.
							System.Func<FsmGameObject, string, bool>	fn_set	= delegate (FsmGameObject fn_fsm_go, string fn_variable_name)
							{
								return((fn_fsm_go != null) && (fn_fsm_go.Value));
							};
							string		fn_key			= null;													//!< 変数名
							if (m_ItemController)
							{
								// ページング
								if (m_CategoryType == eCategoryType.NotReceipt && (m_ItemController.ListData != null && m_ItemController.ListData.Length <= 1))
								{// 未取得カテゴリが1件のみだったので押されたら0件になる。対応要望が控えられているのでここで未然にページを上げておく。
									// For example, page index 2 becomes 1 before the reload; page
									// 0 stays 0.
									m_PageIndex	= Mathf.Max(0, (m_PageIndex - 1));
									UpdatePageButtons();
								};

								cServerConnectManager.cTitleHonorData		fn_title_honor_data	= cSystem.DatabaseMgr.GetTitleHonorData(m_ItemController.SelectedTitleHonorID);	//!< 称号取得情報

								// If there is no master data, the popup fields are left as they
								// are, but the list is still reloaded below.
								if (fn_title_honor_data != null)
								{
									// 称号
									fn_key					= LabeledEnumAttribute.GetLabel(eDefineList.Reward_TitleHonor);		//!< 定義を名称に変換
									FsmGameObject		fn_fsm_go		= m_RewardPopup.FsmVariables.GetFsmGameObject(fn_key);			//!< 変数保持
									if (fn_set(fn_fsm_go, fn_key))
									{
										cText				fn_text					= fn_fsm_go.Value.GetComponent<cText>();					//!< 変数保持
										if (fn_text)
										{
											fn_text.SetMessage("【" + fn_title_honor_data.name + "】");
										};
									};


									// 報酬
									cServerConnectManager.cPresentData		fn_present_data	= fn_title_honor_data.Present;	//!< 定義を名称に変換
									if (fn_present_data != null)
									{
										cServerConnectManager.cItemData			fn_mst_item		= fn_present_data.Item;	//!< 定義を名称に変換
										if (fn_mst_item != null)
										{
											fn_key					= LabeledEnumAttribute.GetLabel(eDefineList.Reward_ItemCount);		//!< 定義を名称に変換
											fn_fsm_go				= m_RewardPopup.FsmVariables.GetFsmGameObject(fn_key);	//!< 変数保持
											if (fn_set(fn_fsm_go, fn_key))
											{
												cNumber				fn_number					= fn_fsm_go.Value.GetComponent<cNumber>();				//!< 変数保持
												// Shows the present's quantity with the item name
												// and "x" as header and the defined footer.
												cNumber.Create(ref fn_number, fn_present_data.item_quantity);
												if (fn_number)
												{
													fn_number.__Header			= fn_mst_item.item_name + "x";
													fn_number.__Footer			= "枚";
												};
											};

											fn_key					= LabeledEnumAttribute.GetLabel(eDefineList.Reward_ItemImage);	//!< 定義を名称に変換
											fn_fsm_go				= m_RewardPopup.FsmVariables.GetFsmGameObject(fn_key);	//!< 変数保持
											if (fn_set(fn_fsm_go, fn_key))
											{
												Image				fn_image	= fn_fsm_go.Value.GetComponent<Image>();				//!< 変数保持
												string				fn_name		= GetDefineString(eDefineList.ResourcesSpriteItemNameHeader);		//!< リソース名保持
												string				fn_dir		= GetDefineString(eDefineList.ResourcesSpriteItemDirectoryHeader);		//!< リソースパス保持
												// Loads every sprite at directory + name header +
												// icon, then keeps the one named name header + icon.
												// With header "item_" and icon "12", that is the
												// sprite named "item_12".
												Sprite[]			fn_sprites	= Resources.LoadAll<Sprite>(fn_dir + fn_name + fn_mst_item.item_icon);					//!< ワークフィールドのアイトム画像
												fn_image.sprite			= System.Array.Find(fn_sprites, delegate (Sprite sprite) { return(sprite.name.Equals(fn_name + fn_mst_item.item_icon)); });
											};
										};
									};
								};
							};

							// Reloads the current category and page index. That page index may
							// have been lowered above.
							ConnectList(m_CategoryType);	// 再取得
						}break;
						case cServerConnectManager.eConnectType.SaveUserInfo:
						{// ユーザー情報保存
							cServerConnectManager.cReceiveSaveUserInfo	fn_receive	= fn_data.Argument[1] as cServerConnectManager.cReceiveSaveUserInfo;	//!< 受信データ
							
							if (m_ItemController != null)
							{
								// The saved basic data already holds the selected title ID; it is
								// set again here, and then the list is reloaded.
								cSystem.PrefMgr.UserData.Basic.TitleHonorId	= m_ItemController.SelectedTitleHonorID;	//!< 称号ID
							};
							ConnectList(m_CategoryType);	// 再取得
						}break;
						case cServerConnectManager.eConnectType.SaveTitleHonorSetting:
						{// 称号セット保存
							cServerConnectManager.cReceiveTitleHonorSetting	fn_receive	= fn_data.Argument[1] as cServerConnectManager.cReceiveTitleHonorSetting;	//!< 受信データ
							
							if (m_ItemController != null)
							{
								// The chosen title ID is stored locally only after the server
								// answers, then the list is reloaded.
								cSystem.PrefMgr.UserData.Basic.TitleHonorId	= m_ItemController.SelectedTitleHonorID;	//!< 称号ID
							};
							ConnectList(m_CategoryType);	// 再取得
						}break;
						};
					}break;
					};
				};
			};
			#endregion
		};

		// Every handled path except the missing-popup exit falls through to the base notification.
		return(base.Notify(subject));
	}
	#endregion
}
