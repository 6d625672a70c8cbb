/*
 * Runs the in-app purchase shop screen: it fetches the list of products for sale from the server,
 * builds one tappable cell per product, and drives a store purchase through a PlayMaker FSM.
 * Control moves by FSM events: a GetPaymentInfo reply stores the list and fires "TRANSITION",
 * ListUpdate builds the cells, a tap records ProductCode and fires "SWITCH_2", and a
 * PaymentReserve reply with a nonzero reserve id hands the product and order id to the purchase
 * manager. Store results come back through Notify, which saves the receipt on success and ends in
 * ConnectComplete. ConnectComplete picks the outcome popup from m_IsSuccess, m_OrderID and the
 * stored receipts. ProductCode, m_OrderID, m_IsSuccess, m_ErrorMessage and m_NewsSortList are the
 * state these steps share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Prime31;
using UnityEngine.UI;
using UnityEngine.Events;
using static Library.Common.cnxDefine;

/// <summary>
/// シーン：ICショップ画面
/// </summary>
[DisallowMultipleComponent]
public class cSceneIC_Shop : cScene
{
	//**************************************************
	//	新課金
	//**************************************************
	private const int ICOCA = 0;		//通貨：ICOCA
	private const int COIN  = 1;		//通貨：コイン
	private const int TICKET = 2;		//通貨：チケット

	[Header("ICをチャージする")]
	[SerializeField, Tooltip("ICクレジットスクロール")]
	private GameObject m_BuyScrollContents = null;		//ICクレジットスクロール
	/// <summary>
	/// Cloned onto the failure popup when no order id was reserved; the pIC_Credit property below
	/// can fill it from the scene hierarchy.
	/// </summary>
	[Header("ICクレジットのベース画像")]
	[SerializeField, Tooltip("ICクレジットのベース画像")]
	private GameObject m_pIC_Credit;

	private const int ERROR_CODE_ICOCA	= (38001);	// 課金・ICエラー
	private const int ERROR_CODE_COIN	= (38002);	// 課金・コインエラー
	private const int ERROR_CODE_ITEM	= (38003);	// 課金・アイテムエラー
	private const int ERROR_CODE_COST	= (38004);	// 課金・課金エラー

	private const int EXTENSION_ID = 3;
	private const int GOOGLE_ID = 1;

	/// <summary>
	/// Set in Start; ConnectComplete calls SetTopUI on it when it is present.
	/// </summary>
	private cUISetting m_UpdownUI = null;

	/// <summary>
	/// Bound to the FSM's AllocationSwitcher variable the first time Start runs.
	/// </summary>
	FsmInt m_AllocateValue = null;

	//----------------------------------------
	// 通信
	//----------------------------------------

	/// <summary>
	/// 接続情報格納クラス
	/// </summary>
	private sealed class cConnectInfo
	{
		/// <summary>
		/// Data starts null and IsConnect starts true until a reply arrives.
		/// </summary>
		public cConnectInfo() { Reset(); }

		/// <summary>
		/// 通信種別
		/// </summary>
		public cServerConnectManager.eConnectType Type { get; set; }
		/// <summary>
		/// 受信データ
		/// </summary>
		public System.Object Data { get; set; }
		/// <summary>
		/// 接続に成功したか
		/// </summary>
		public bool IsConnect { get; set; }

		/// <summary>
		/// 情報の初期化
		/// </summary>
		public void Reset()
		{
			this.Data = null;
			this.IsConnect = true;
		}
	}

	/// <summary>
	/// 通信制御オブジェクト
	/// </summary>
	private cSceneIC_Shop.cConnectInfo m_ConnectInfo = new cSceneIC_Shop.cConnectInfo();
	/// <summary>
	/// 現在処理中のコールチン管理
	/// </summary>
	private int m_NowCoroutineId = -1;

	// 割り当て種別
	private enum eAllocationType
	{
		Home = 0,
		Garage,
		Green,
		Diary,
		Avatar,
		Menu,
		Challenge
	};

	/// <summary>
	/// Runs setup in a fixed order: find or spawn the shared UpdownUI canvas, reset
	/// AllocationSwitcher to Home, load the OK and cancel sound prefabs, switch to home BGM, build
	/// the terms web view URL and hide the Event canvas. Only then does it fire "TRANSITION".
	/// </summary>
	protected override void Start ()
	{
		base.Start ();

		// The UpdownUI prefab is instantiated only when no object of that name exists, so an
		// existing canvas is reused; the cUISetting is taken from its child named "UpdownUI".
		GameObject canvas = GameObject.Find ("UpdownUI");
		if (canvas == null) {
			canvas = Instantiate ((GameObject)Resources.Load ("Prefab/UI/UpdownUI"));
		}
		m_UpdownUI = canvas.transform.Find ("UpdownUI").GetComponent<cUISetting>();
		// The null check means the FSM variable is looked up and forced to Home only on the first
		// Start of this component.
		if (this._PlayMakerFSM != null && m_AllocateValue == null) {

			m_AllocateValue = this._PlayMakerFSM.FsmVariables.GetFsmInt ("AllocationSwitcher");
			m_AllocateValue.Value = (int)eAllocationType.Home;

		}

		m_SoundPrefabOk = Resources.Load ("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load ("Prefab/Audio/SE/se2") as GameObject;

		cSystem.ChangeSound (this, cSystem.eBgmType.Home);

		// 著作権とか利用規約とか
		m_WebViewURL = cSystem.ServerMgr.GetDomain (cServerConnectManager.eUrlType.Domain);
		m_WebViewURL += CVal.WV_LAWS;

		cSystem.SetBehaviorLog (724101, "ショップ購入：遷移", false);

		GameObject eve = GameObject.Find ("Event");
		if( eve != null ){
			eve.GetComponent<cEvent> ().EventCanvasActive (false);
		}

		// Fired after all setup above, so the FSM's first state sees the loaded sounds, the URL
		// and the UI reference.
		TransitionFSM ("TRANSITION");
	}

	/// <summary>
	/// イベント通知
	/// 必要な場合はoverride。
	/// override先で必ず基底クラスのNotify（自分も）呼ぶように！
	/// ※イベントされたクラス型でNotify取っても、基底クラスで宣言されたオブジェクトはNotifyされない。
	/// </summary>
	public override bool Notify( cMonoBehaviourEx subject )
	{
		// Dispatches on sender type. The purchase-manager check stands alone, while the server,
		// avatar and asset bundle checks form an else-if chain. base.Notify is called at the end
		// in every case, including when subject or its data is null.
		if (subject && subject.SubjectData != null) {
			if ( subject is cPurchaseManager ) {
				for (int i = 0; i < subject.SubjectData.Count (); i++) {
					switch (subject.SubjectData [i].Command) {
					// The receipt is stored and saved before the server call. ConnectComplete
					// later checks whether an entry for m_OrderID is still there to choose between
					// success and ErrCode 2. Placeholder strings are kept when Argument[0] is not
					// a GooglePurchase.
					case eSendType.PurchaseSucceeded: {//Android
							string receipt = "receipt dummy";
							string signature = "signature dummy";

							GooglePurchase gp = subject.SubjectData[i].Argument[0] as GooglePurchase;
							if (gp != null) {
								receipt = gp.originalJson;
								signature = gp.signature;
							}

							cSystem.PrefMgr.ReceiptData.Add((ulong)m_OrderID, ProductCode, receipt, signature);
							cSystem.PrefMgr.ReceiptData.Save();


							m_IsSuccess = true;
							// ConnectComplete runs inside the callback, so it waits until
							// Connect_StoneDecide has finished.
							cSystem.PrefMgr.Connect_StoneDecide(() => {
								ConnectComplete();
							});

							Debug.Log ("[Info] 課金成功 (And/iOS)");
					}
						break;
					// Hides the connecting indicator and keeps the store's error text for the log
					// that ConnectComplete writes. m_IsSuccess false sends ConnectComplete down
					// its failure branch.
					case eSendType.PurchaseFailed: {
							cScene scene = cSystem.SceneCtrl.Scene;
							if( scene != null ){
								scene.InvisibleConnect ();
							}
							m_ErrorMessage = subject.SubjectData [i].Argument [0] as string;
							Debug.Log ("[Info] 課金失敗 (And/iOS)");
							m_IsSuccess = false;
							ConnectComplete ();
						}
						break;
					case eSendType.BillingSupported:
						//だみー
						Debug.Log ("[Info] 購入制限成功 (And/iOS)");
						break;
					case eSendType.BillingNotSupported:
						//だみー
						Debug.Log ("[Info] 購入制限失敗 (And/iOS)");
						break;
					case eSendType.RestoreFinished:
						//だみー
						Debug.Log ("[Info] リストア成功 (And/iOS)");
						break;
					case eSendType.RestoreFailed:
						//だみー
						Debug.Log ("[Info] リストア失敗 (And/iOS)");
						break;
					case eSendType.ProductListReceived: //iOS
						TransitionFSM ("TRANSITION");
						Debug.Log ("[Info] アイテム情報取得成功 (iOS)");
						break;
					case eSendType.ProductListRequestFailed: //iOS
						// Empties the cell list and destroys every child under the Buy ScrollView
						// path before moving on, so no old product cells stay tappable.
						SearchBtnAry.Clear ();
						Transform clearResult = this.transform.Find ("Canvas/Monetize/Buy/Panel/ScrollView");
						if (clearResult != null) {
							foreach (Transform childTran in clearResult) {
								GameObject.Destroy (childTran.gameObject);
							}
						}

						TransitionFSM ("TRANSITION");
						Debug.Log ("[Info] アイテム情報取得失敗 (iOS)");
						break;
					case eSendType.TransactionUpdated: //iOS
						//だみー
						Debug.Log ("[Info] トランザクション更新 (iOS)");
						break;
					case eSendType.ProductPurchaseAwaitingConfirmation: //iOS
						//だみー
						Debug.Log ("[Info] トランザクション更新待機 (iOS)");
						break;
					// A cancel only hides the indicator and fires "TRANSITION"; unlike a failure,
					// it shows no popup and does not run ConnectComplete.
					case eSendType.PurchaseCancelled: //iOS
						{
							cScene scene = cSystem.SceneCtrl.Scene;
							if( scene != null ){
								scene.InvisibleConnect ();
							}

							TransitionFSM ("TRANSITION");
							Debug.Log ("[Info] キャンセル (iOS)");
						}
						break;
					case eSendType.ReceiptSucceeded: //iOS
						//だみー
						Debug.Log ("[Info] レシート成功 (And/iOS)");

						break;
					case eSendType.ReceiptFailed: //iOS
						//だみー
						Debug.Log ("[Info] レシート失敗 (iOS)");

						break;
					case eSendType.PaymentQueueUpdatedDownloads: //iOS
						//だみー
						Debug.Log ("[Info] DL状況 (iOS)");
						break;
					case eSendType.ConsumePurchaseSucceeded:
						//だみー
						Debug.Log ("[Info] 消費通知成功2 (And)");
						break;
					case eSendType.ConsumePurchaseFailed:
						//だみー
						Debug.Log ("[Info] 消費通知失敗2 (And/iOS)");
						break;
					}
				}
			}

			if (subject is cServerConnectManager) {

				for (int i = 0; i < subject.SubjectData.Count (); i++) {
					switch (subject.SubjectData [i].Command) {
					// Argument 0, 1 and 2 carry the connect type, the reply and the success flag;
					// only GetPaymentInfo and PaymentReserve replies are acted on here.
					case eSendType.ConnectFinished:
						m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData [i].Argument [0];
						m_ConnectInfo.Data = subject.SubjectData [i].Argument [1];
						m_ConnectInfo.IsConnect = (bool)subject.SubjectData [i].Argument [2];

						switch (m_ConnectInfo.Type) {

						case cServerConnectManager.eConnectType.GetPaymentInfo: {

								// Cast with "as"; a null response skips the payment info update
								// and the FSM still moves on.
								cServerConnectManager.cReceiveGetPaymentInfo response = subject.SubjectData [i].Argument [1] as cServerConnectManager.cReceiveGetPaymentInfo;

								if (response != null) {
									cSystem.PrefMgr.UserData.InitPaymentInfo (response);
									Debug.Log ("[Info] 通信 GetPaymentInfo result:" + response.result + "\n");
								}

								TransitionFSM ("TRANSITION");

						}
						break;

						case cServerConnectManager.eConnectType.PaymentReserve: {

								cServerConnectManager.cReceivePaymentReserve response = subject.SubjectData [i].Argument [1] as cServerConnectManager.cReceivePaymentReserve;

								// The order id and success flag are reset before the reply is
								// read, so a null reply and a reserve_id of 0 both leave m_OrderID
								// at 0.
								m_OrderID = 0;
								m_IsSuccess = false;
								if (response != null) {
									m_OrderID = (uint)response.reserve_id;

								}
								if( response == null ){
									Debug.LogWarning("PaymentReserveの通信取得に失敗");
								}

									
									
								// A nonzero id starts the store purchase with ProductCode and the
								// id as a string, so reserve_id 512 is sent as "512". Otherwise a
								// retry popup fires "BACK" when it is closed.
								if (m_OrderID != 0) {
									Debug.Log ("[Info] 課金購入準備 OrderID:" + m_OrderID + " ProductCode:" + ProductCode);
										

									
									cSystem.PurchaseMgr.Purchase (this, ProductCode, m_OrderID.ToString());
								} else {
									CreatePopup_SingleButton (null, "購入手続きに失敗しました。\nしばらくしてからお試し下さい。", "OK",
										delegate() {
											TransitionFSM ("BACK");
										});
									
								}


							}
							break;
							
						}

						break;
					// A timeout changes nothing here; error, server error and master update
					// notices only hide the connecting indicator.
					case eSendType.ConnectTimeOut:
						break;
					case eSendType.ConnectError:
					case eSendType.ServerError:
					case eSendType.MasterUpdate:
						InvisibleConnect ();
						break;
					}
				}

			} 
			else if (subject is cSceneAvatar) {
				
				for (int i = 0; i < subject.SubjectData.Count (); i++) {
					switch (subject.SubjectData [i].Command) {
					case eSendType.GetAssetBundle:
						{ 
							// 背景音楽の取得終了時
							GameObject obj = subject.SubjectData [i].Argument [0] as GameObject;
							// An AudioSource whose object name starts with "bgm" switches to the
							// Main snapshot, enables the listener and plays as BGM; any other
							// source is only registered as a sound effect.
							if (obj != null) {
								AudioSource source = obj.GetComponent<AudioSource> ();
								if(source != null){
									if (source.name.StartsWith ("bgm") == true) {		// bgmか判定
										cSystem.AudioMgr.ChangeSnapshot (cAudioManager.eSnapshot.Main);
										cSystem.AudioMgr.ActiveListener (true);

										cSystem.AudioMgr.RegisterDirect (source);
										cSystem.AudioMgr.PlayBGM (source.name);
									} else {										// ＳＥ判定
										cSystem.AudioMgr.RegisterDirect (source);
									}
								}
							}
						}
						break;
					}

				}
			} 	else if (subject is cAssetBundleManager) {
				for (int i = 0; i < subject.SubjectData.Count (); i++) {
					switch (subject.SubjectData [i].Command) {
					case eSendType.GetAssetBundle:
						{ 
							// 背景音楽の取得終了時
							GameObject obj = subject.SubjectData [i].Argument [0] as GameObject;
							// Same audio routing as the avatar branch, for bundles delivered by
							// the asset bundle manager.
							if (obj != null) {
								AudioSource source = obj.GetComponent<AudioSource> ();
								if (source) {
									if (source.name.StartsWith ("bgm") == true) {		// bgmか判定
										cSystem.AudioMgr.ChangeSnapshot (cAudioManager.eSnapshot.Main);
										cSystem.AudioMgr.ActiveListener (true);

										cSystem.AudioMgr.RegisterDirect (source);
										cSystem.AudioMgr.PlayBGM (source.name);
									} else {										// ＳＥ判定
										cSystem.AudioMgr.RegisterDirect (source);
									}
								}
							}
						}
						break;
					}

				}
			}
			

		}
		return base.Notify (subject);
	}

	/// <summary>
	/// 購入一覧を取得
	/// </summary>
	private void Send_GetPaymentInfoApi() {

		// Asks the server for this user's product list for the device's OS type; the reply arrives
		// in Notify as a GetPaymentInfo ConnectFinished notice.
		cSystem.ServerMgr.Connect_GetPaymentInfo( this, cSystem.PrefMgr.UserData.Basic.UserId, cSystem.PrefMgr.UserData.Basic.OsType );

	}


	// リストの並び変え用
	List<cServerConnectManager.PaymentInfo> m_NewsSortList = new List<cServerConnectManager.PaymentInfo>();


	/// <summary>
	/// リストを整形する
	/// </summary>
	public void ListUpdate() {
		
		// Rebuilds the cells in order: load the prefab, destroy the old cells, copy PaymentInfo
		// into m_NewsSortList, sort it, make one cell per entry, then fire "TRANSITION".
		m_Prefab = (GameObject)Resources.Load("Prefab/UI/CellAppPurchase");
	
		// Without a scroll target nothing is rebuilt and no "TRANSITION" is fired.
		if( m_BuyScrollContents == null ){
			Debug.LogWarning("アイテムリストの設置先のScrollViewが見つかりません。");
			return;
		}
		
		SearchBtnAry.Clear ();
		foreach (Transform childTran in m_BuyScrollContents.transform) {
			GameObject.Destroy (childTran.gameObject);
		}

		// 並び変え用にリストを作成
		if (m_NewsSortList == null || m_NewsSortList.Count == 0) {
			// The copy happens only while the list is empty, so later calls reuse the first copy
			// and do not pick up a newer PaymentInfo.
			for (int i = 0; i < cSystem.PrefMgr.UserData.PaymentInfo.Num; i++) {

				m_NewsSortList.Add (cSystem.PrefMgr.UserData.PaymentInfo.Data [i]);
			}
		}

		// Sorts ascending by priority, using the difference as the compare result: priorities 3,
		// 1, 2 come out as 1, 2, 3.
		m_NewsSortList.Sort (delegate(cServerConnectManager.PaymentInfo a, cServerConnectManager.PaymentInfo b) {
			return a.priority - b.priority;
		});

		//そろったリストを再生成する
		int cCount = 0;
		for (int i = 0; i < m_NewsSortList.Count; i++) {
			GameObject instance = Instantiate (m_Prefab);

			setCellData (instance, instance, m_NewsSortList [i]);

			// タップエリアの処理
			Transform areaChild = instance.transform.Find ("Background");
			Button wkBtn = areaChild.GetComponent<Button> ();
			// ix is a copy made for each pass; a lambda capturing i itself would read
			// m_NewsSortList.Count after the loop and index past the end.
			int ix = i;
			// Each tap passes the product id and price to OnSelectList and then plays the OK
			// sound.
			wkBtn.onClick.AddListener (() => OnSelectList (m_NewsSortList [ix].product_id, m_NewsSortList [ix].price));
			wkBtn.onClick.AddListener (() => OnPlaySE());

			SearchBtnAry.Add (instance);
			// SetParent with false keeps the prefab's local layout rather than its world position;
			// cCount tracks the same index as i.
			SearchBtnAry [cCount].transform.SetParent (m_BuyScrollContents.transform, false);
			cCount++;

		}
			
		TransitionFSM ("TRANSITION");

	}

	/// <summary>
	/// 道具のデータをリストにセットする
	/// </summary>
	void setCellData(GameObject obj, GameObject frame, cServerConnectManager.PaymentInfo data)
	{
		// Any null argument leaves the cell unfilled.
		if (obj == null) {
			return;
		}
		if (frame == null) {
			return;
		}
		if (data == null) {
			return;
		}

		// itemCount drives the badge below. The price is formatted with "#,0", so 12000 shows as
		// "12,000", and the icon is loaded from Resources under Texture/Item by icon_name.
		int itemCount = data.product_num;

		// 名称
		frame.GetComponentInChild<Text>("Title").text = data.name;

		GameObject itemNoObj = frame.Child("Count");
		// Counts of 0 or 1 hide the count badge, though its text is still written.
		if (itemCount <= 1) {
			itemNoObj.SetActive (false);
		}

		// 個数
		itemNoObj.GetComponentInChild<Text>("TXT_Num").Text (itemCount);

		// 価格
		frame.GetComponentInChild<Text>("Cost/TXT_Cost").text = data.price.ToString("#,0");

		// 説明文
		obj.GetComponentInChild<Text>("Message").text = data.description;

		// ICON
		frame.GetComponentInChild<RawImage>("Icon").texture = Resources.Load( "Texture/Item/" + data.icon_name ) as Texture2D;
	}


	//**************************************************
	//	課金システム関数等
	//**************************************************
	//商品IDを受け取って処理している。
	public string ProductCode
	{
		// The getter is private, so other classes can set the chosen product but only this class
		// reads it.
		private get; set;
	}
	/// <summary>
	/// OnSelectList clears this and the PurchaseFailed notice sets it. ConnectComplete adds it to
	/// the failure log and uses it to place the IC credit image.
	/// </summary>
	private string m_ErrorMessage;

	//リスト上でのタップ
	public void OnSelectList( string product_id, int price ){

		// Records the chosen product, clears old error text, logs the product, price and current
		// IC balance, then fires "SWITCH_2" to move the FSM on.
		ProductCode = product_id;
		m_ErrorMessage = string.Empty;
		cSystem.SetBehaviorLog (724102, "ショップ購入：購入_product[" + product_id + "]money[" + price + "]IC[" + cSystem.PrefMgr.UserData.Basic.Icoca + "]", true);

		TransitionFSM ("SWITCH_2");
	}

	//注文IDを発行（予約）してもらう
	private void Send_PaymentReserveApi() {

		// Requests an order id for ProductCode, so OnSelectList must have set it first; the reply
		// is handled in Notify under PaymentReserve.
		cSystem.ServerMgr.Connect_PaymentReserve( this, cSystem.PrefMgr.UserData.Basic.UserId, ProductCode, cSystem.PrefMgr.UserData.Basic.OsType );
	}

	/// <summary>
	/// Order id from PaymentReserve; 0 means no order was reserved, and it is the key of the saved
	/// receipt.
	/// </summary>
	private uint m_OrderID = 0;

	// 購入に成功したか
	private bool m_IsSuccess = false;

	/// <summary>
	/// Hides the connecting indicator, shows a success or failure popup chosen from m_IsSuccess,
	/// m_OrderID and ReceiptData, and then refreshes the top UI.
	/// </summary>
	public void ConnectComplete() {
		this.InvisibleConnect ();

		bool isReceiptInfoEmpty = cSystem.PrefMgr.ReceiptData.ReceiptCount () <= 0;

		// Success is shown only when the store reported success and no receipt for m_OrderID is
		// stored, either because ReceiptData is empty or because it lacks that order.
		if (m_IsSuccess == true && (isReceiptInfoEmpty == true || cSystem.PrefMgr.ReceiptData.GetReceiptInfo (m_OrderID) == null)) {
			// Itemの取得
			int openIndex = -1;
			for (int i = 0; i < m_NewsSortList.Count; i++) {
				if (m_NewsSortList [i].product_id != ProductCode) {
					continue;
				}
				openIndex = i;
				break;
			}
			
			string message = string.Empty;
			if (openIndex >= 0) {
				// IC
				if (m_NewsSortList [openIndex].quantity > 0) {
					message = "ICを　" + (m_NewsSortList [openIndex].quantity + m_NewsSortList [openIndex].bonus_quantity).ToString () + "枚\n";
				}
				// コイン
				if (m_NewsSortList [openIndex].coin > 0) {
					message += "コインを　" + (m_NewsSortList [openIndex].coin) + "枚\n";
				}
				// アイテム
				for (int i = 0; i < m_NewsSortList [openIndex].item_data.Length; i++) {
					// The item list ends at the first entry with item_id 0. Point items use
					// PrefMgr.item_name with 枚; others take their name from DatabaseMgr with 個.
					if (m_NewsSortList [openIndex].item_data [i].item_id == 0) {
						break;
					}
					if (m_NewsSortList [openIndex].item_data [i].item_type == (int)cSystem.eItemType.Point) {
						message += cSystem.PrefMgr.item_name + "を　" + m_NewsSortList [openIndex].item_data [i].item_num + "枚\n";
					} else {
						cServerConnectManager.cItemData item = cSystem.DatabaseMgr.GetItemInfo (m_NewsSortList [openIndex].item_data [i].item_id);
						message += item.item_name + "を　" + m_NewsSortList [openIndex].item_data [i].item_num + "個\n";
					}
				}
				message += "\n購入しました!";
			} else {
				Debug.LogWarning ("購入したプロダクトIDと一致する課金項目が見つからない為、個数を表示出来ません。 プロダクトID:" + ProductCode);
				message = "　　を購入しました!";
			}
				
			// ポップアップ作成
			cPopup popup = CreatePopup_SingleButton ("確認",
												message,
												"OK",
												delegate () {
													// OK fires "TRANSITION".
													TransitionFSM ("TRANSITION");
												});
			popup = null;
			
		} else {
			
			string message = string.Empty;
			// Failure messages are tested in this order. No order id gives ErrCode 1. A receipt
			// still stored for this order gives ErrCode 2 with its id. Other stored receipts give
			// ErrCode 3 listing their ids. Otherwise ErrCode 4 is shown and the consume request is
			// resent.
			if( m_OrderID == 0 ){
				message = "　　の購入に失敗しました!\nしばらくしてから再度お試しください。\nErrCode:1";
			}else if (cSystem.PrefMgr.ReceiptData.GetReceiptInfo (m_OrderID) != null) {
				message = "購入情報の送信に失敗しました!\nアプリを再起動しても反映されない場合は\n下記の番号と共にお問い合わせ下さい。" + "\n" +
							"[お問い合わせID: " + m_OrderID + "]\n" + "ErrCode:2";
			
			} else if (cSystem.PrefMgr.ReceiptData.ReceiptCount () > 0) {
				string IDstr = string.Empty;
				cPreferenceManager.cReceiptDataInfo.cReceipInfo[] wRIs = cSystem.PrefMgr.ReceiptData.GetReceiptInfos();
				if(wRIs != null){
					bool bFirst = true;
					IDstr = "\nアプリを再起動しても反映されない場合は\n下記の番号と共にお問い合わせ下さい。" + "\n" +
						"[お問い合わせID:";

					// Ids are joined with ", ", so stored orders 12 and 15 give "[お問い合わせID:12,
					// 15]".
					foreach(var wI in wRIs){
						if(bFirst == false){
							IDstr += ", ";
						}
						IDstr += wI.OrderID;
						bFirst = false;
					}
					IDstr += "]";
				}
				
				//過去に課金情報送信に失敗していて今回は最新の課金情報すら送信してないのでこれ。
				message = "前回の購入情報の送信に失敗しました!" + IDstr + "\nErrCode:3";
			
			} else {
				//見つからなかったので消費リクエストを再送信しています。
				message = "購入情報の送信に失敗しました!\nErrCode:4";
				Debug.Log ("[Info] TEST_消費リクエスト再送信:" + ProductCode);

				// Resends the consume request for ProductCode to the store.
				cSystem.PurchaseMgr.ConsumePurchase (this, ProductCode);

			}

			string strMat = string.Empty;
			string strLast = string.Empty;


			// The log prefix is always "[Android]", and a null ProductCode is replaced with an
			// empty string before it is logged.
			strMat = "[Android]";
			if (string.IsNullOrEmpty(ProductCode)) {
				ProductCode = string.Empty;
			}

			// With store error text, the log holds the message, the error, the product and the
			// order id; without it, "NoError" takes the place of both message and error.
			if (!string.IsNullOrEmpty (m_ErrorMessage)) {
				strLast = strMat +
							message + "\n" +
							m_ErrorMessage + "\n" +
							"ProductCode=" + ProductCode + "\n" +
							"m_OrderID=" + m_OrderID;
			} else {
				strLast = strMat +
							"NoError" + "\n" +
							"ProductCode=" + ProductCode + "\n" +
							"m_OrderID=" + m_OrderID;
			}

			cSystem.SetBehaviorLog (900004, strLast, true);
			// ポップアップ作成
			cPopup popup = CreatePopup_SingleButton ( "確認",
													message,
													"OK",
													delegate () {
														// OK fires "SWITCH_1".
														TransitionFSM ("SWITCH_1");
													});

			// The IC credit image is cloned onto the popup's Frame only when there is no order id.
			// It sits 10 units higher when error text is present and is scaled to 0.3.
			if (popup != null && m_OrderID == 0) {
				GameObject clone = GameObject.Instantiate( m_pIC_Credit );
				Transform trPop = popup.transform.Find ("Frame");
				if (trPop != null) {
					clone.SafeSetParent( trPop );
					if( !string.IsNullOrEmpty(m_ErrorMessage) ){
						clone.transform.localPosition = new Vector3 (-140, 62);
					}else{
						clone.transform.localPosition = new Vector3 (-140, 52);
					}
					clone.transform.localScale = VEC3.New(0.3f);

					clone.SetActive (true);
				}
			}
			popup = null;
		}	
		
		// Runs after both outcomes so the top bar is refreshed either way.
		if (m_UpdownUI != null) {
			m_UpdownUI.SetTopUI ();
		}

		Debug.Log ("[Info] 課金購入 完了");
	}
	/// <summary>
	/// Fills the success popup's text from the list entry matching ProductCode and logs the IC
	/// balance expected after adding its quantity; a balance of 50 with quantity 100 logs
	/// "ic[150]". Returns early if the text object is missing.
	/// </summary>
	public void OnPurchaseSucceededPopup(){
		//成功したときだけ必要だからスクリプトでやることに
		Transform childTran = this.transform.Find ("Canvas/Monetize/Popup/OK_ICOCA/Frame/Message/Message01/Message/Text");
		if (childTran == null) {
			return;
		}
		Text oText = childTran.GetComponent<Text> ();
		if (oText == null) {
			return;
		}
		int openIndex = -1;
		for (int i = 0; i < m_NewsSortList.Count; i++) {
			if (m_NewsSortList [i].product_id != ProductCode) {
				continue;
			}
			openIndex = i;
			break;
		}
		if (openIndex >= 0) {
			oText.text = "を" + m_NewsSortList [openIndex].quantity + "購入しました。";
			cSystem.SetBehaviorLog (724103, "ショップ購入：確定_ic[" + (cSystem.PrefMgr.UserData.Basic.Icoca + m_NewsSortList [openIndex].quantity) + "]", true);
		} else {
			Debug.LogWarning ("購入したプロダクトIDと一致する課金項目が見つからない為、個数を表示出来ません。 プロダクトID:" + ProductCode);
			oText.text = "を購入しました。";
		}

	}
	/// <summary>
	/// Loads the previous scene through SceneCtrl.
	/// </summary>
	public void OnBtnBack() {
		cSystem.SceneCtrl.LoadPrevLevel ();
	}


	// 規約、利用規約の関数
	#region WebView
	public void OnShowWebView(GameObject obj)
	{
		// Only one web view object exists at a time; any previous one is destroyed before a new
		// one is made under obj.
		if( m_WebViewObj != null ){
			GameObject.Destroy (m_WebViewObj);
		}
		// ポップアップ作成
		m_WebViewObj = new GameObject(WABVIEW_POPUP_OBJECT_NAME);
		m_WebViewObj.transform.SetParent (obj.transform, false);

		// WebViewサイズ設定
		RectTransform rt = obj.GetComponent<RectTransform>();
		var webView = m_WebViewObj.AddComponent<cWebViewController2>();
		// Margins come from obj's rect edges in screen space. Left is its left edge, top is
		// Screen.height minus its top edge, right is Screen.width minus its right edge, and bottom
		// is its bottom edge. For x 540, xMin -200 and scale 1, the left margin is 340.
		var margin = new Rect(obj.transform.position.x + (rt.rect.xMin * obj.transform.lossyScale.x),
							Screen.height - (obj.transform.position.y + (rt.rect.yMax * obj.transform.lossyScale.y)),
							Screen.width - (obj.transform.position.x + (rt.rect.xMax * obj.transform.lossyScale.x)),
							(obj.transform.position.y + (rt.rect.yMin * obj.transform.lossyScale.y)));
		webView.Margins = margin;
		webView.Show(m_WebViewURL);
	}
	public void OnHideWabViewPopUp(GameObject obj)
	{
		// Closes the view before destroying its object, and clears the field so OnShowWebView
		// starts fresh.
		if (m_WebViewObj == null) {
			return;
		}

		cWebViewController2 webView = m_WebViewObj.GetComponent<cWebViewController2 >();
		webView.Close();
		GameObject.Destroy(m_WebViewObj);
		m_WebViewObj = null;
	}

	public void OnShowWebViewSwitch ()
	{

	}
	#endregion

	// ポップアップ
	#region Popup
	public cPopup CreatePopup_SingleButton( string caption, string body, string button, UnityAction action )
	{
		// The caption is shown only when it is non-empty, and only the right button is visible; it
		// runs action and plays the OK sound. The popup is returned even when creation failed, so
		// a caller must check it before use.
		cPopup popup = CreateGeneralPurposePopup ();
		if (popup) {
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			popup.ActivateCaption( !string.IsNullOrEmpty( caption ) );
			if( !string.IsNullOrEmpty( caption ) ){
				popup.SetCaptionMessage (caption);
			}

			popup.ActivateBody (true);
			popup.SetBodyMessage (body);
			popup.SetBodyFontSize (28);

			popup.SetVisibleLeftButton (false);
			popup.SetVisibleRightButton (true);
			popup.SetVisibleCloseButton (false);

			popup.ClearLeftButtonEvent ();
			popup.ClearRightButtonEvent (); 
			popup.ClearCloseButtonEvent (); 

			popup.SetRightButtonMessage (button);
			popup.SetRightButtonEvent (action);
			popup.SetRightButtonClickEvent (OnPlaySE);

			popup.Open ();
		}

		return popup;
	}

	public cPopup CreatePopup_TwinButton( string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action )
	{
		// Same setup as the single-button popup but with both buttons: left runs left_action with
		// the cancel sound, and right runs right_action with the OK sound.
		cPopup popup = CreateGeneralPurposePopup ();
		if (popup) {
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			popup.ActivateCaption( !string.IsNullOrEmpty( caption ) );
			if( !string.IsNullOrEmpty( caption ) ){
				popup.SetCaptionMessage (caption);
			}
			popup.ActivateBody (true);
			popup.SetBodyMessage (body);
			popup.SetBodyFontSize (28);

			popup.SetVisibleLeftButton (true);
			popup.SetVisibleRightButton (true);
			popup.SetVisibleCloseButton (false);

			popup.ClearLeftButtonEvent ();
			popup.ClearRightButtonEvent (); 
			popup.ClearCloseButtonEvent (); 

			popup.SetLeftButtonMessage (left_button);
			popup.SetRightButtonMessage (right_button);

			popup.SetLeftButtonEvent (left_action);
			popup.SetRightButtonEvent (right_action);

			popup.SetLeftButtonClickEvent (OnPlaySECancel);
			popup.SetRightButtonClickEvent (OnPlaySE);

			popup.Open ();
		}

		return popup;
	}

	#endregion

	#region SE
	/// <summary>
	/// Each call instantiates a fresh copy of the OK sound prefab and passes its AudioSource to
	/// AudioMgr; nothing plays if the prefab did not load in Start.
	/// </summary>
	public void OnPlaySE(){
		if (m_SoundPrefabOk == null) {
			return;
		}
		// SE
		GameObject obj = GameObject.Instantiate( m_SoundPrefabOk );
		AudioSource audioSource = obj.GetComponent<AudioSource> ();
		cSystem.AudioMgr.Play (audioSource);
	}
	/// <summary>
	/// Same as OnPlaySE but with the cancel sound prefab.
	/// </summary>
	public void OnPlaySECancel(){
		if (m_SoundPrefabCancel == null) {
			return;
		}
		// SE
		GameObject obj = GameObject.Instantiate( m_SoundPrefabCancel );
		AudioSource audioSource = obj.GetComponent<AudioSource> ();
		cSystem.AudioMgr.Play (audioSource);
	}
	#endregion

	private bool m_FsmInvokeInit = true;
	/// <summary>
	/// Cells created by ListUpdate; the list is emptied when cells are rebuilt or when the product
	/// list request fails.
	/// </summary>
	private List<GameObject> SearchBtnAry = new List<GameObject>();

	private GameObject m_Prefab;
	// サウンドプレハブ
	GameObject m_SoundPrefabOk = null;
	GameObject m_SoundPrefabCancel = null;
	// WebView
	private string m_WebViewURL;
	/// <summary>
	/// Name given to the web view's host object.
	/// </summary>
	private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";
	private GameObject m_WebViewObj = null;

	private GameObject pIC_Credit
	{
		get
		{
			// Falls back to finding "Canvas/IC_Credit_Base" under this object when no image was
			// assigned in the inspector.
			if( m_pIC_Credit == null ){
				Transform attcSrc = this.transform.Find("Canvas/IC_Credit_Base");
				if (attcSrc != null) {
					m_pIC_Credit = attcSrc.gameObject;
				}
			}
			return m_pIC_Credit;
		}
	}
}
