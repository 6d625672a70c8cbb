/*
 * Runs the layout-parts shop screen. It builds a scrolling list of shop entries for the selected
 * tab, shows a purchase popup with a quantity stepper limited by the user's money and the
 * placement limit, and sends the purchase to the server. Server replies come back through Notify.
 * A finished purchase triggers a user-info refresh, and that refresh rebuilds the list. A shop
 * greeting line is typed out one character at a time with a matching voice clip. m_shop_list_id
 * and m_selected_num are the shared state: the list click sets the entry, the stepper changes the
 * count, and the purchase request reads both.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Library.Common;

public class cEditShop : cActor
{
	//タブのタイプリストを一応何かしらの用途で使う可能性があるのでおいておく
	private string[] type_name = new string[]{ "NONE","線路","建物","自然","道路","その他"};
	/// <summary>
	/// Matches the money_type values in the shop data; strShopIcon and SelectNumCheck switch on
	/// these numbers.
	/// </summary>
	private enum eMONEY_TYPE{
		eIC = 1,
		eコイン = 2,
		eフレンドポイント = 5,
		e駅メダル = 6,
	}
	private enum ePartsType{
		線路 = 1,
		建物 = 2,
		自然 = 3,
		道路 = 4,
		その他 = 5,
	}

	/// <summary>
	/// Each index is used twice: the value is a serif id for GetSerifData, and index+124 is the
	/// voice clip number in shopVoice. Index 0 is used only by Start.
	/// </summary>
	private int[] serif_r_id = new int[]{1101,1102,1103,1104};		/// <summary>
	/// shopのセリフのRのid 対応表
	///□通常セリフタイプ
	///	//シンプルに
	///	 ボタンを選んでください。「○○のタブをみています。」<br>
	///	 商品を選んでください。「～の○○を見ています。全部で××個あります。」<br>
	///	 商品を選びました。「～の○○ですね。これは~コインCoinで購入できます。」<br>
	///<br>
	///	//Simpleに
	///	OPEN	「○○のタブをみています(commentあり))」<br>
	///	ID	「～の○○を見ています。全部で××個あります。(commentあり)」<br>
	///	OPENorCLOSE_UnckeckButton	「○○ですね。これは~コインCoinで購入できます。(commentあり)」<br>
	///	（収納）	「まだあります（ショップの下にあるテナントは押しても収納できません）」<br>
	///<br>
	///	商品をもり過ぎ<br>
	///	 「それ以上置くことが出来ません」
	///<br>
	//		Simple用テキスト編集
	//		No	Name	内容
	//	1101	線路	「ご確認を頼めっこ！　↑●●を見ておるのじゃな」
	//	1102	建物	「建物をご確認を頼めっこ！　↑●●系のお品書きじゃな」
	//	1103	自然	「自然のテナントをみちょるようじゃの」
	//	1104	道路	「おぉ、みんなすきな道路を出してくれるのか」
	///
	///	+通常
	///		ボタンを押せないセリフ<br>
	///			<br>
	///		「○○が集まりません。友達と一緒に集めるとポイントが溜まるぞ」<br>
	///	<br>
	///
	///□CheckSerif
	///<br>
	///	まだ取得したことのない商品があるなら<br>
	///		「NEW!商品がアイテムマーケットに追加されています。」<br>
	///<br>
	///	
	/// </summary>

	private cSceneEditMap m_SceneEdit;

	[SerializeField]
	private Transform m_tfListButton;					/// 商品一覧のベース
	[SerializeField]
	private Transform m_tfLockListButton;				/// 商品一覧用アンロックベース
	[SerializeField]
	private Transform m_tfListContent;					/// 商品一覧中身	
	[SerializeField]
	private Transform m_tfPurchaseSelectPop;			/// 決定ポップアップ
	[SerializeField]
	private Transform m_tfPurchaseRankLowPop;				/// ランクが足りないポップ	
	[SerializeField]
	private Text m_txSerif;								/// 中身	
	[SerializeField]
	private Transform[] m_tfTabs;						/// タブ

	[SerializeField]
	private Button m_btUp;
	[SerializeField]
	private Button m_btDown;

	private cConnectInfo m_ConnectInfo = new cConnectInfo();

	/// <summary>
	/// Filled lazily by SetAtlasData the first time a sprite is requested, then reused.
	/// </summary>
	private Sprite[] m_atlas = null;
	/// <summary>
	/// 1-based tab number; SetTab indexes m_tfTabs with this value minus 1.
	/// </summary>
	private int m_SelectTabType = 1;
	private string m_Serif ="線路を閲覧中です。";
	private int m_parts_id = 0;
	/// <summary>
	/// Shop entry id of the last clicked list button; SelectNumCheck and OnPurchaseConnect read it,
	/// so OnListButtonClick must run first.
	/// </summary>
	private int m_shop_list_id = 0;

	private GameObject m_UpdownUI = null;
	/// <summary>
	/// Stays 0 until the GetItem reply arrives in Notify, so medal-priced items cannot be afforded
	/// before then.
	/// </summary>
	private int m_PossessedMedalCount = 0;

	/// <summary>
	/// Purchase quantity; the code keeps it at 1 or more.
	/// </summary>
	private int m_selected_num = 1;

	private bool m_serif_new = false;
	private bool m_SerifUpdateNow = false;
	/// <summary>
	/// Counts pending corSerifSet runs so that only one typing pass runs at a time.
	/// </summary>
	private int corutine_cnt = 0;

	/// <summary>
	/// Playback handle from the last voice, used to stop it later; -1 means there is none.
	/// </summary>
	private int m_SoundResult = -1;

	private bool m_up_push = false;
	private bool m_down_push = false;
	/// <summary>
	/// Frame counter and frame interval for hold-to-repeat on the stepper buttons; PushUp resets
	/// them to 0 and 10.
	/// </summary>
	private int m_invoke_cnt = 0;
	private float m_invoke_speed = 10;

	/// <summary>
	/// Requests the user's items first so that the medal count can fill in later. The opening line
	/// comes from serif index 0, and SetShopList(true) keeps it from being replaced by a random
	/// line.
	/// </summary>
	protected override void Start () {
		m_SceneEdit = GameObject.Find ("SceneEditMap").GetComponent<cSceneEditMap>();

		// The prefab is only a wrapper: its UpdownUI child is moved under this shop, and then the
		// wrapper is destroyed.
		GameObject prefab = GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
		m_UpdownUI = prefab.Child("UpdownUI");
		m_UpdownUI.SafeSetParent(transform);
		m_UpdownUI.Child("UnderUI").SetActive(false);
		GameObject.Destroy(prefab.gameObject);
		cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);

		m_Serif = cSystem.DatabaseMgr.GetSerifData(serif_r_id[0]).serif_body;
		shopVoice(0);
		SetShopList(true);
	}

	/// <summary>
	/// Hold-to-repeat: each held frame lowers the interval by 0.1, down to 2, and a step fires when
	/// the counter is a multiple of the truncated interval. For example, frame 9 has an interval of
	/// 9.1, which truncates to 9, so 9 % 9 == 0 and the first step fires. After about 80 frames a
	/// step fires every second frame.
	/// </summary>
	public void Update(){
		if (m_up_push) {
			m_invoke_speed -= 0.1f;
			m_invoke_cnt++;
			if (m_invoke_speed < 2) {
				m_invoke_speed = 2;
			}
			if (m_invoke_cnt % (int)m_invoke_speed == 0) {
				SetSelectedNumUp ();
			}


		} else if (m_down_push) {
			m_invoke_speed -= 0.1f;
			m_invoke_cnt++;
			if (m_invoke_speed < 2) {
				m_invoke_speed = 2;
			}
			if (m_invoke_cnt % (int)m_invoke_speed == 0) {
				SetSelectedNumDown ();
			}


		}


	}


	public void PushDownUp() {
		m_up_push = true;
	}
	public void PushDownDown() {
		m_down_push = true;
	}
	/// <summary>
	/// Called when either stepper button is released, and also by SelectNumCheck to stop repeating
	/// at a limit.
	/// </summary>
	public void PushUp() {
		m_up_push = false;
		m_down_push = false;

		m_invoke_speed	= 10;
		m_invoke_cnt	= 0;
	}

	/// <summary>
	/// Swaps the off and on tab sprites using zero-padded names (tab 3 uses "shop_tab_on_03") and
	/// then rebuilds the list for the new tab.
	/// </summary>
	public void SetTab(int tab_type){
		//同じなら処理しない

		if (m_SelectTabType == tab_type) {
			return;
		}

		m_tfTabs [m_SelectTabType - 1].GetComponent<Image> ().sprite = SetAtlasData ("shop_tab_off_" + m_SelectTabType.ToString ("D2"));
		m_tfTabs [m_SelectTabType - 1].GetComponent<Image> ().SetNativeSize ();
		m_tfTabs [tab_type - 1].GetComponent<Image> ().sprite = SetAtlasData ("shop_tab_on_" + tab_type.ToString("D2"));
		m_tfTabs [tab_type - 1].GetComponent<Image> ().SetNativeSize ();
		m_SelectTabType = tab_type;

		SetShopList();
	}

	/// <summary>
	/// Array.Find returns null when no sprite has the name, so the Image is left with no sprite.
	/// </summary>
	public Sprite SetAtlasData(string SpriteName) {
		if( m_atlas == null )
			m_atlas = Resources.LoadAll<Sprite>("Texture/UI/atlas/EditMap");
		return System.Array.Find(m_atlas, sprite => sprite.name.Equals(SpriteName));
	}
	
	/// <summary>
	/// Maps a money_type to the icon sprite name; any other value gives an empty string.
	/// </summary>
	public string strShopIcon(int type){
		string retStr = string.Empty;
		switch (type) {
		case(int)eMONEY_TYPE.eIC:
			retStr = "shop_icon_credit_01";
			break;
		case(int)eMONEY_TYPE.eコイン:
			retStr = "shop_icon_credit_02";
			break;
		case(int)eMONEY_TYPE.eフレンドポイント:
			retStr = "shop_icon_credit_04";
			break;
		case(int)eMONEY_TYPE.e駅メダル:
			retStr = "shop_icon_credit_03";
			break;
		}
		return retStr;
	}

	/// <summary>
	/// Rebuilds the list for m_SelectTabType from the database. Destroy is deferred to the end of
	/// the frame, so childCount and the indices stay valid while the loop runs.
	/// </summary>
	public void   SetShopList(bool def_serif = false) {
		//オブジェクト削除
		for (int i = 0; i < m_tfListContent.childCount; i++) {
			GameObject.Destroy (m_tfListContent.GetChild (i).gameObject);
		}
		//対象のタイプを取ってきてリスト表示

		cServerConnectManager.cPartsShops[] w_Data	= cSystem.DatabaseMgr.GetPartsShopList (m_SelectTabType);
		bool next_get = false;
		foreach( cServerConnectManager.cPartsShops data in w_Data ){
			
			Transform tfNewObject = m_tfListButton;
			// Entries above the user's rank get the lock template, with only a name and a click
			// handler. The click still goes to OnListButtonClick, which shows the rank popup.
			if( data.required_rank > cSystem.PrefMgr.UserData.Basic.Rank){
				tfNewObject = m_tfLockListButton;
				Transform tf_button = GameObject.Instantiate( tfNewObject );
				tf_button.name = data.id.ToString();
				tf_button.SafeSetActivate( true );
				tf_button.SafeSetParent( m_tfListContent );
				// The shop id is stored in the object name, and the handler parses it back from
				// there, so each lambda reads the id of its own button.
				tf_button.GetComponent<Button>().onClick.AddListener(() => OnListButtonClick(int.Parse(tf_button.name)));
			}else{
				cServerConnectManager.cHomeLayoutParts w_Parts	= cSystem.DatabaseMgr.GetHomeLayoutParts( data.parts_id );
				cServerConnectManager.cHomeLayoutPartsTypes w_PartTypeData = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(w_Parts.parts_type);

				Transform tf_button = GameObject.Instantiate( tfNewObject );
				tf_button.name = data.id.ToString();
				tf_button.SafeSetActivate( true );
				tf_button.SafeSetParent( m_tfListContent );
				// Uses the "#,0" format, so a price of 1234 shows as "1,234".
				tf_button.GetComponentInChild<Text>("Text").text = data.required_num.ToString("#,0");

				tf_button.Child("New").SafeSetActivate(data.new_flag==0?false:true);

				tf_button.GetComponentInChild<Image>("typeIcon").sprite = SetAtlasData(strShopIcon(data.money_type));
				tf_button.GetComponentInChild<Text>("num").text = m_SceneEdit.CheckShopPartsId(data.parts_id).ToString() ;
				tf_button.GetComponent<Button>().onClick.AddListener(() => OnListButtonClick(int.Parse(tf_button.name)));

				bool _is_enable = true;
				//設置限界に達していたらボタンを押せなくする
				if( w_PartTypeData.parts_limit > 0 && w_PartTypeData.parts_limit <= m_SceneEdit.CheckShopPartsId(data.parts_id) ){
					_is_enable = false;
				}
				tf_button.GetComponent<Button>().interactable = _is_enable;
				const string c_AssetIconPath = "editmap/mapchip_icon/";
				string data_name = string.Format("{0}_icon", w_Parts.data_name);

				Transform ItemImage = tf_button.Child("ItemImage");

				cGraphicAutoBind asset = cGraphicAutoBind.Create( ItemImage, c_AssetIconPath + data_name, data_name);
				asset.OnLoadFinished = delegate(){
					ItemImage.GetComponent<Graphic>().SetNativeSize();
				};

				// Remembers whether any unlocked entry is flagged new; this widens the random line
				// choice below.
				if( data.new_flag != 0 ){
					next_get = true;
				}

			}

		}//foreach

		// Random.Range with ints excludes the maximum, so with four ids this picks index 2 or 3,
		// or index 1 to 3 when a new item exists. Index 0 is never picked here.
		int rand_id = 2;
		if( next_get){
			rand_id = 1;
		}

		int serif_id = Random.Range( rand_id, serif_r_id.Length );
		int data_id = serif_r_id[serif_id];
		// With def_serif true, the current line is typed again with no new voice.
		if(!def_serif){
			shopVoice(serif_id);
			m_Serif = cSystem.DatabaseMgr.GetSerifData (data_id).serif_body;
		}
		StartCoroutine ("corSerifSet");

	}

	/// <summary>
	/// Stops the previous voice if its handle is known. It then spawns a self-destroying cPlaySound
	/// whose play event stores the new handle. Index 2, for example, loads "voice/voice_126".
	/// </summary>
	private void shopVoice(int _id){
		const float c_SoundVolume = 0.5f;
		string asset_path = "voice/voice_" + (_id+124);
		string sound_name = "voice_" + (_id+124);
		const bool c_IsLoop = false;

		if( m_SoundResult != -1){
			cSystem.AudioMgr.Stop( m_SoundResult );
		}
		m_SoundResult = -1;

		GameObject go = new GameObject("Sound_Voice");
		cPlaySound ps = go.AddComponent<cPlaySound>();
		ps.AssetBundleName = asset_path;
		ps.SoundName = sound_name;
		ps.RegisterPitch = 1.0f;
		ps.IsRegisterLoop = c_IsLoop;
		ps.IsFinishedDestroy = true;
		ps.RegisterVolume = c_SoundVolume;
		ps.Delay = 0;
		ps.AddPlayEvent (id => {m_SoundResult = id;});
		ps.Play();
	
	}
	


	/// <summary>
	/// Stores the id for the stepper and purchase code. The rank is checked again here, because
	/// locked buttons also call this method.
	/// </summary>
	public void OnListButtonClick(int id){

		//購入ポップアップ表示
		cServerConnectManager.cPartsShops p_Data = cSystem.DatabaseMgr.GetPartsShop(id);
		m_shop_list_id = id;
		cServerConnectManager.cHomeLayoutParts w_Parts	= cSystem.DatabaseMgr.GetHomeLayoutParts( p_Data.parts_id );
		if( p_Data.required_rank <= cSystem.PrefMgr.UserData.Basic.Rank ){
			m_tfPurchaseSelectPop.SafeSetActivate (true);

			m_tfPurchaseSelectPop.GetComponentInChild<Text>("Frame/ItemFrame/ItemName").text = w_Parts.name;
			m_tfPurchaseSelectPop.GetComponentInChild<Text>("Frame/ItemFrame/Self").text = w_Parts.description;
			m_tfPurchaseSelectPop.GetComponentInChild<Text>("Frame/ItemFrame/List_Button/Text").text = p_Data.required_num.ToString("#,0");

			m_tfPurchaseSelectPop.GetComponentInChild<Image>("Frame/ItemFrame/List_Button/typeIcon").sprite = SetAtlasData(strShopIcon(p_Data.money_type));
			m_tfPurchaseSelectPop.GetComponentInChild<Text>("Frame/ItemFrame/List_Button/num").text = m_SceneEdit.CheckShopPartsId( p_Data.parts_id ).ToString() ;

			m_tfPurchaseSelectPop.Child("Frame/ItemFrame/List_Button/New").SafeSetActivate(p_Data.new_flag==0?false:true);

			const string c_AssetIconPath = "editmap/mapchip_icon/";
			string data_name = string.Format("{0}_icon", w_Parts.data_name);

			Transform _ItemImage = m_tfPurchaseSelectPop.Child("Frame/ItemFrame/List_Button/ItemImage");

			cGraphicAutoBind asset = cGraphicAutoBind.Create( _ItemImage, c_AssetIconPath + data_name, data_name);
			asset.OnLoadFinished = delegate(){
				_ItemImage.GetComponent<Graphic>().SetNativeSize();
			};

			// Refreshes the cost, quantity and button states for the current m_selected_num.
			SelectNumCheck();


		}else{
			m_tfPurchaseRankLowPop.SafeSetActivate (true);
			m_tfPurchaseRankLowPop.GetComponentInChild<Text> ("Frame/Text").text = string.Format ("Rank{0}で購入可能になります。", p_Data.required_rank);
		}

	}

	/// <summary>
	/// A second start while a run is pending resets the counter to 1 and exits, so it is dropped.
	/// If typing is still running, the coroutine waits one frame and then continues.
	/// </summary>
	public IEnumerator corSerifSet(){
		corutine_cnt++;
		if (corutine_cnt > 1) {
			corutine_cnt = 1;
			yield break;
		}

		if (m_SerifUpdateNow)
		{
			yield return null;
		}
		m_SerifUpdateNow = true;
		m_txSerif.text = "";
		for (int i = 0; i < m_Serif.Length; i++)
		{
			// Schedules each character with a delay of 0.01*i seconds and marks the final one, so
			// a 50-character line finishes after about 0.49 seconds.
			StartCoroutine(this.DelayMethod(0.01f * i, OneSerif, m_Serif[i], i == (m_Serif.Length - 1)));
		}

	}
	/// <summary>
	/// The last character clears the busy flag and the counter, which allows the next corSerifSet
	/// run.
	/// </summary>
	public void OneSerif(char str, bool last){
		m_txSerif.text += str;
		if (last)
		{
			m_SerifUpdateNow = false;
			corutine_cnt = 0;
		}
	}

	/// <summary>
	/// No upper clamp here; SelectNumCheck brings the count back down when money runs out.
	/// </summary>
	public void SetSelectedNumUp(){
		m_selected_num++;
		SelectNumCheck ();

	}
	public void SetSelectedNumDown(){
		m_selected_num--;
		if (m_selected_num < 1) {
			m_selected_num = 1;
		}
		SelectNumCheck ();
	}

	/// <summary>
	/// Recomputes the quantity UI for m_shop_list_id. The up button stays enabled only when one
	/// more unit is affordable and under the placement limit. Purchase is enabled only when the
	/// current total is affordable.
	/// </summary>
	public void SelectNumCheck(){
		cServerConnectManager.cPartsShops p_Data = cSystem.DatabaseMgr.GetPartsShop(m_shop_list_id);
		cServerConnectManager.cHomeLayoutPartsTypes w_PartTypeData = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(cSystem.DatabaseMgr.GetHomeLayoutParts(p_Data.parts_id).parts_type);

		m_tfPurchaseSelectPop.GetComponentInChild<Image>("Select/Cost/CostFrame/typeIcon").sprite = SetAtlasData(strShopIcon(p_Data.money_type));

		//誤検出防止の為　値を減らさない
		int w_Money = 0;
		bool _is_enable_up = false;
		// For example, with a price of 100, 350 coins and a quantity of 3, 100*4 = 400 > 350, so
		// the up button is disabled.
		switch (p_Data.money_type) {
		case(int)eMONEY_TYPE.eIC:
			_is_enable_up = ((p_Data.required_num*(m_selected_num+1)) <= cSystem.PrefMgr.UserData.Basic.Icoca);
			w_Money = cSystem.PrefMgr.UserData.Basic.Icoca;
			break;
		case(int)eMONEY_TYPE.eコイン:
			_is_enable_up = ((p_Data.required_num*(m_selected_num+1)) <= cSystem.PrefMgr.UserData.Basic.Coin);
			w_Money = cSystem.PrefMgr.UserData.Basic.Coin;
			break;
		case(int)eMONEY_TYPE.e駅メダル:
			_is_enable_up = ((p_Data.required_num*(m_selected_num+1)) <= m_PossessedMedalCount);
 			w_Money = m_PossessedMedalCount;
			break;
		case(int)eMONEY_TYPE.eフレンドポイント:
			_is_enable_up = ((p_Data.required_num*(m_selected_num+1)) <= cSystem.PrefMgr.UserData.Basic.FriendPoint);
			w_Money = cSystem.PrefMgr.UserData.Basic.FriendPoint;
			break;
		}

		//文字の表示直前で上限チェック
		if( p_Data.required_num * m_selected_num > w_Money){
			m_selected_num--;
			if (m_selected_num < 1) {
				m_selected_num = 1;
			}
		}

		//決定価格
		m_tfPurchaseSelectPop.GetComponentInChild<Text>("Select/Cost/CostFrame/CostNum").Text(p_Data.required_num * m_selected_num, null);

		//個数	
		m_tfPurchaseSelectPop.GetComponentInChild<Text>("Select/SelectNum/SelectFrame/Text").text = m_selected_num.ToString();

		//上限チェック
		if( w_PartTypeData.parts_limit > 0 && m_selected_num+m_SceneEdit.CheckShopPartsId( p_Data.parts_id ) >= w_PartTypeData.parts_limit ){
			_is_enable_up = false;
		}

		m_tfPurchaseSelectPop.GetComponentInChild<Button>("Select/Purchase").interactable = ((p_Data.required_num*(m_selected_num)) <= w_Money);
		m_btUp.interactable = _is_enable_up;

		m_btDown.interactable = (m_selected_num==1)?false:true;

		m_tfPurchaseSelectPop.GetComponentInChild<Text>("Select/SelectNum/SelectFrame/Text").text = m_selected_num.ToString();

		//同じ値段なら　＋を押させない
		if (!_is_enable_up) {
			PushUp ();
		}
		//1個以下にしない
		if (m_selected_num == 1) {
			PushUp ();
		}

	}
	//ポップアップボタン
	public void OnSelectCancel(){
		//数を初期化
		m_selected_num = 1;
		m_tfPurchaseSelectPop.GetComponentInChild<Text>("Select/SelectNum/SelectFrame/Text").text = m_selected_num.ToString();
		m_tfPurchaseSelectPop.SafeSetActivate (false);
		m_tfPurchaseRankLowPop.SafeSetActivate (false);
	}
	/// <summary>
	/// Resets the popup to its Select panel for the next purchase after the completion view.
	/// </summary>
	public void OnSelectContinue(){
		//数を初期化
		m_selected_num = 1;
		m_tfPurchaseSelectPop.GetComponentInChild<Text>("Select/SelectNum/SelectFrame/Text").text = m_selected_num.ToString();
		m_tfPurchaseSelectPop.SafeSetActivate (false);
		m_tfPurchaseSelectPop.Child ("Select").SafeSetActivate (true);
		m_tfPurchaseSelectPop.Child ("PurchaseComplete").SafeSetActivate (false);
	}

	//今選択してる状態で左下の設置モードへ
	public void NowSet(){
		m_SceneEdit.OnPMTransition();
		m_SceneEdit.OnShopPartsSet();
		Destroy(this.transform.gameObject);
	}
	//PMシーンに戻る
	public void ScenePMBack(){
		if (m_SoundResult != -1) {
			cSystem.AudioMgr.Stop (m_SoundResult);
		}
		m_SceneEdit.OnPMBack();
		Destroy(this.transform.gameObject);
	}

	/// <summary>
	/// Logs and sends the purchase with the current shop id and quantity, then shows the loading
	/// overlay; the LayoutPartsBuy branch of Notify hides it.
	/// </summary>
	public void OnPurchaseConnect(){
		string _log = string.Format("レイアウトショップ：購入_parts [{0}] num [{1}] ",m_shop_list_id, m_selected_num);
		//ログ
		cSystem.SetBehaviorLog(cnxDefine.eFNC.FNC_SHOPPURCHASE, _log );
		cSystem.ServerMgr.Connect_LayoutPartsBuy(this, cSystem.PrefMgr.UserData.Basic.UserId,m_shop_list_id, m_selected_num );

		GameObject canvas = GameObject.Find("CanvasFront");
		GameObjectExt.Child(canvas, "loading").SetActive(true);
	}

	/// <summary>
	/// Handles server replies by connect type, then audio bundles loaded through
	/// cAssetBundleManager, then calls the base handler.
	/// </summary>
	public override bool Notify(cMonoBehaviourEx subject){
		if (subject != null && subject.SubjectData != null) {
			if (subject is cServerConnectManager) {
				for (int i = 0; i < subject.SubjectData.Count (); i++) {
					switch (subject.SubjectData [i].Command) {
					case Library.Common.cnxDefine.eSendType.ConnectFinished:
						m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData [i].Argument [0];
						m_ConnectInfo.Data = subject.SubjectData [i].Argument [1];
						m_ConnectInfo.IsConnect = (bool)subject.SubjectData [i].Argument [2];
						switch (m_ConnectInfo.Type) {
						case cServerConnectManager.eConnectType.GetItem:
							//完了時の処理

							//アイテム情報を受け取って保存する
							cServerConnectManager.cReceiveGetItem w_UserItem = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetItem;
							cSystem.PrefMgr.UserData.InitUserItem (w_UserItem);
							//駅メダルの数を取得
							for (int ca_i = 0; ca_i < cSystem.PrefMgr.UserData.UserItem.Num; ca_i++) {
								if (cSystem.PrefMgr.UserData.UserItem.Data [ca_i].item_type == 11) {
									m_PossessedMedalCount = cSystem.PrefMgr.UserData.UserItem.Data [ca_i].item_num;
								}
							}
							m_PossessedMedalCount = Mathf.Max (0, m_PossessedMedalCount);
							break;
						// Shows the completion view, then asks for fresh user info and items. The
						// GetUserInfo reply rebuilds the list with updated money and owned counts.
						case cServerConnectManager.eConnectType.LayoutPartsBuy:
							cServerConnectManager.cReceiveLayoutPartsBuy w_CallbackData = m_ConnectInfo.Data as cServerConnectManager.cReceiveLayoutPartsBuy;

							m_tfPurchaseSelectPop.Child ("Select").SafeSetActivate (false);
							m_tfPurchaseSelectPop.Child ("PurchaseComplete").SafeSetActivate (true);

							//ユーザー更新
							cSystem.ServerMgr.Connect_GetUserInfo((cMonoBehaviourEx)this, cSystem.PrefMgr.UserData.Basic.UserId);
							//所持駅メダル集計
							cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);
							m_SceneEdit.ShopAddParts(w_CallbackData);

							GameObject canvas = GameObject.Find("CanvasFront");
							GameObjectExt.Child(canvas, "loading").SetActive(false);

							break;
						case cServerConnectManager.eConnectType.LayoutPartsGet:
							break;
						case cServerConnectManager.eConnectType.GetUserInfo:
							cServerConnectManager.cReceiveGetUserInfo w_GetUserDate	= m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
							cSystem.PrefMgr.UserData.InitUserData( w_GetUserDate.user_data );
							m_UpdownUI.GetComponent<cUISetting>().SetTopUI();
							// Passing false picks a new random line and voice after the refresh.
							SetShopList (false);
							break;
						}
						break;
					case Library.Common.cnxDefine.eSendType.ConnectError:
						//エラー時の処理

						break;
					case Library.Common.cnxDefine.eSendType.ConnectTimeOut:
						//タイムアウト時の処理

						break;
					case Library.Common.cnxDefine.eSendType.ServerError:
						m_tfPurchaseSelectPop.Child ("Select").SafeSetActivate (false);
						m_tfPurchaseSelectPop.Child ("PurchaseError").SafeSetActivate (true);
						break;
					}

				}
			} else if (subject is cAssetBundleManager) {
				for (int i2 = 0; i2 < subject.SubjectData.Count (); i2++) {
					cnxDefine.eSendType w_SendType = subject.SubjectData [i2].Command;

					switch (w_SendType) {
					case Library.Common.cnxDefine.eSendType.GetAssetBundle:


						GameObject _obj = (subject.SubjectData [i2].Argument [0] as GameObject);
						if(_obj != null)
						{
							AudioSource _src = _obj.GetComponent<AudioSource>();
							if(_src != null)
							{
								// Clips whose names start with "bgm" switch the mixer snapshot and
								// play as background music; other clips are only registered.
								if(_src.name.StartsWith("bgm"))
								{
									cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
									cSystem.AudioMgr.ActiveListener(true);
									cSystem.AudioMgr.RegisterDirect(_src);
									cSystem.AudioMgr.PlayBGM(_src.name);
								}
								else
								{
									cSystem.AudioMgr.RegisterDirect(_src);
								}
							}
						}

						break;
					default:
						break;
					}
				}
			}
		}
		return base.Notify(subject);

	}



	/// <summary>
	/// Holds the type, payload and flag of the most recent ConnectFinished reply for the switch in
	/// Notify. Reset clears the payload and sets the flag to true, but leaves Type unchanged.
	/// </summary>
	private sealed class cConnectInfo
	{
		public cConnectInfo()
		{
			Reset ();
		}
		public cServerConnectManager.eConnectType Type{ get; set;}
		public object Data{ get; set;}
		public bool IsConnect{ get; set;}

		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}
	}

}
