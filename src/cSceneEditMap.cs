/*
 * Runs a tile map editor and home view on a 25 by 25 grid in three create modes: layout editing
 * (RAYOUT), the player's home (MAIN) and a friend's home (FRIEND). Start sets up the camera and
 * loads the background. The background's load callback sends the mode's server request, and Notify
 * turns the reply into m_buildObject (parts on the map) and m_buildParts (stock), then asks for
 * one asset bundle per placed part. Each bundle that arrives back in Notify is instantiated,
 * positioned and marked loaded, and the map is flagged finished once all have arrived. Update then
 * drives the edit UI, the trains and the production billboards, and saving sends both lists back.
 */
using Library.Common;
using Library.DesignPattern;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene Edit Map")]
public class cSceneEditMap : cScene
{
    /// <summary>
    /// World point of the map axis on X and Z. Layout mode aims the camera's look-at axis at (18,
    /// 0, 18), and CreateBackGround moves the background prefab there in every mode.
    /// </summary>
    public const float MAP_OFFSET_X = 18.0f;
    public const float MAP_OFFSET_Y = 18.0f;
	/// <summary>
	/// World coordinate of grid cell 0 on both axes. A part at cell n starts at 13.5 + n × 0.375
	/// before its size offset, so cell 24 starts at 22.5.
	/// </summary>
	public const float CHIP_OFFSET_X = 13.5f;
	public const float CHIP_OFFSET_Y = 13.5f;
	/// <summary>
	/// Width of one grid cell in world units. The screen-to-cell math in setPaneltoFieldParts uses
	/// the same value as the integer ratio 375/1000, and the station and train code steps positions
	/// by it.
	/// </summary>
	public const float CHIP_X = 0.375f;
	public const float CHIP_Y = 0.375f;

    // 名前・コメント表示時の NG ワードマスク設定
    private const Switch.NGC.ePatternFlags NGC_PATTERN_FLAGS = (Switch.NGC.ePatternFlags)1;

    //===============================================================
    #region インスペクタ上設定項目

    // webview
    [Header("webview")]
    [SerializeField]
    RectTransform m_rtWebViewTgt;
    [SerializeField]
    Text m_WebViewTitle;
    /// <summary>
    /// Set by OnWebViewTitle and read by OnWebViewOpen, so the title call has to come first or the
    /// view opens with a null URL.
    /// </summary>
    private string m_WebURL;

    // イベントシステム（マウスクリック関連）
    private EventSystem m_eventsystem;

    /// <summary>
    /// ビルディングモード
    /// </summary>
    public enum buildingMode : int
    {
        MODE_MOVE,
        MODE_SELECT,
        MODE_RAIL,
        MODE_MAX
    }
    /// <summary>
    /// Only MODE_MOVE lets OnSetShopUI open the shop. Placing a part from the panel sets
    /// MODE_SELECT, and confirming, returning or deleting all puts it back to MODE_MOVE.
    /// </summary>
    private buildingMode m_mode;

    /// <summary>
    /// Latched true once m_load_cnt reaches m_load_cnt_max. From then on Update runs the train
    /// checks every frame outside layout mode; nothing shown resets it.
    /// </summary>
    private bool m_makeedTrain = false;

    /// <summary>
    /// Marks unsaved edits. Rotate, set, return, all-delete and the neighbour buttons set it, a
    /// LayoutUpdate reply clears it, and OnTopCheck asks whether to save before leaving while it is
    /// true.
    /// </summary>
    private bool m_changeObject = false;

    /// <summary>
    /// cMouseDrag of the part that was selected when a new part was added next to it or placed from
    /// the panel. After the next full load, Update passes it once to changeRoadRailConnect so its
    /// joint shape is redone to meet the new piece.
    /// </summary>
    private cMouseDrag m_beforeObject = null;

    /// <summary>
    /// Compared with EditMapCameraMgr.beforeFriendMode in setFriendHomeProfile. Only FriendList
    /// shows the back button; any other value moves the add-friend button into the back button's
    /// place.
    /// </summary>
    public enum FriendBeforeMode : int
    {
        None,			        //
        FriendList,		        // フレンドリスト
        FriendSearch,	        // フレンド検索
        Ranking,				// ランキング
    }

    /// <summary>
    /// クリエイトモード
    /// </summary>
    public enum createMode : int
    {
        /// <summary>
        /// MAIN shows the player's home with trains and production billboards, RAYOUT edits a
        /// layout with stock and drag tools, and FRIEND shows another user's home. The value is set
        /// in the inspector and copied to the camera manager in Start.
        /// </summary>
        MAIN,
        RAYOUT,
        FRIEND,
        MODE_MAX
    }

    // クリエイトモードの設定
    [Header("クリエイトモード関連")]
    [SerializeField]
    createMode m_cMode;

    // ロードモニター
    [SerializeField]
    GameObject m_loading;

    // クリエイトモードによってタイトル文字を表示
    [SerializeField]
    GameObject m_TitleText;

    // ボタンスクリーン関連
    [Header("ボタン関連")]
    [SerializeField]
    GameObject m_buttonScreen;

    /// <summary>
    /// Top and bottom button bars. In layout mode OnChangeCamera hides them while the driver view
    /// is on and shows them again when it is off.
    /// </summary>
    [SerializeField]
    private GameObject m_buttonTopUI;

    [SerializeField]
    private GameObject m_buttonBottomUI;

    /// <summary>
    /// CheckMoveMode makes this interactable only while some running normal train has reached world
    /// x 5.0.
    /// </summary>
    [SerializeField]
    private GameObject m_SiteChangeButton;

    /// <summary>
    /// These six buttons are disabled by Update in layout mode while any part is selected, so a
    /// selection has to be set or returned before the home, delete, shop, save or load actions
    /// work.
    /// </summary>
    [SerializeField]
    private Button m_HomeButton;
    [SerializeField]
    private Button m_DeletemodeButton;
    [SerializeField]
    private Button m_AllDeleteButton;
    [SerializeField]
    private Button m_ShopButton;
    [SerializeField]
    private Button m_SaveButton;
    [SerializeField]
    private Button m_LoadButton;

    /// <summary>
    /// Update shows this only when stock still holds the normalised form of the selected part and
    /// the part is not RED.
    /// </summary>
    [SerializeField]
    private GameObject m_NextButton;
    [SerializeField]
    private GameObject m_HomeInput;

    // ホーム画面
    [Header("スクリーン関連")]
    [SerializeField]
    GameObject m_homeScreen;

    // UIキャンバス
    [SerializeField]
    GameObject Canvas;

    // パーツリストスクリーン
    [Header("建物リスト関連")]
    [SerializeField]
    GameObject m_panelList;

    /// <summary>
    /// Update re-enables this list's ScrollRect when a drag that started from the panel ends.
    /// </summary>
    [SerializeField]
    public GameObject m_panelListBase;

    // カメラ
    [Header("カメラ関連")]
    [SerializeField]
    GameObject m_Camera;

    /// <summary>
    /// Hidden while the driver-view camera m_Camera is on outside layout mode, and shown again when
    /// it is off.
    /// </summary>
    [SerializeField]
    private GameObject m_MainCamera;

    /// <summary>
    /// Each cSelnoriaPopup here takes its callbacks by position; the methods below give each
    /// callback its own sound, FSM event and collider restore.
    /// </summary>
    [Header("ポップアップ関連")]
    [SerializeField]
    private GameObject m_goTop_pop;

    [SerializeField]
    private GameObject m_deleteAll_pop;

    [SerializeField]
    private GameObject m_save_pop;

    [SerializeField]
    private GameObject m_load_pop;

    [SerializeField]
    private GameObject m_goTopRealy;

    [SerializeField]
    private GameObject m_NoSave;

    /// <summary>
    /// Opened on connect errors, timeouts and server errors with a retry callback first and a
    /// TRANSITION callback second.
    /// </summary>
    [SerializeField]
    private cTinyPopup popup;

    /// <summary>
    /// Template that Notify clones for every real part carrying an item. The clones are tagged
    /// Enemy, which is how Update finds them each frame.
    /// </summary>
    [Header("フレンドホーム関連")]
    [SerializeField]
    private GameObject m_FriendBillBoard;
    [SerializeField]
    private cText m_TitleHonorText;	// 称号プレイト表示

    /// <summary>
    /// Sky child of the loaded background. CreateBackGround finds it after the load, and from then
    /// on Update turns it 0.01 degrees around Y every frame.
    /// </summary>
    private GameObject bg_Sky;
	#endregion

	//===============================================================
	#region メンバ

	/// <summary>
	/// 設置済みのオブジェクト
	/// </summary>
    private List<BuildObj> m_buildObjectBase = new List<BuildObj>();

    /// <summary>
    /// 設置済みのオブジェクト
    /// </summary>
    private List<BuildObj> m_buildObject = new List<BuildObj>();

    /// <summary>
    /// 残りのオブジェクト
    /// </summary>
    private List<BuildParts> m_buildParts = new List<BuildParts>();

    /// <summary>
    /// Part group shown in the stock panel. setPartsList lists only stock entries of this type, and
    /// OnPanelButton changes it.
    /// </summary>
    private cMouseDrag.partsType m_selectPartsTab = cMouseDrag.partsType.TYPE_RAIL;

    /// <summary>
    /// Last server reply as read by Notify; its Type picks which handler runs.
    /// </summary>
    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    /// <summary>
    /// Up to five train parent objects, filled by CreateTain in deck order while skipping empty or
    /// unknown cards. Slots beyond the number built stay null, and every train loop skips null
    /// slots.
    /// </summary>
    private GameObject[] m_train = new GameObject[5] { null, null, null, null, null };

    /// <summary>
    /// Counts train models whose load callback in CreateModel has run.
    /// </summary>
    private int m_load_cnt = 0;

    /// <summary>
    /// Number of train models to wait for. CreateTain recounts it from the deck; a deck with no
    /// cards gives 0, so trains count as ready at once.
    /// </summary>
    private int m_load_cnt_max = 5;

	/// <summary>
	/// クリエイトモード：遷移時に一回だけ設置用
	/// </summary>
    private int m_layout_id = 1;

    // フレーム
    private int m_frameCnt = 0;

	/// <summary>
	/// 一回だけ過去の情報を初期化
	/// </summary>
    private bool m_beforeObjectFlag = false;

    //===============================================================	
	public bool m_TriggerDragObjectBuild = false;

	/// <summary>
	/// キア止めされない特急列車表示カウンタ
	/// </summary>
    private int m_expStartCount = 0;

	/// <summary>
	/// キア止めされない特急列車表示カウンタ
	/// </summary>
    private int m_expStartCountMax = 0;

    /// <summary>
    /// Running id for entries made without server data (the fallback stock and the fallback
    /// layout); nothing shown lowers it.
    /// </summary>
    private int i_count = 0;

    /// <summary>
    /// パネルボタン
    /// </summary>
    [SerializeField]
    private GameObject[] m_buttonPanelTab = new GameObject[5];

    // クリック音
    private GameObject m_OkSE;
    /// <summary>
    /// Both sound prefabs are loaded from Resources in Start; OnClickPlaySeOk and OnClickPlaySeNg
    /// do nothing while theirs is null.
    /// </summary>
    private GameObject m_NgSE;

    // ホールドで投擲防止
    private bool m_DownFlag = false;

    private bool m_setObjectFlag = false;

    /// <summary>
    /// Update does nothing until LoadBuildObject sets this, so no UI, train or billboard work runs
    /// before the part list exists.
    /// </summary>
    private bool m_finish_loading = false;

    /// <summary>
    /// Part hit by the last cursor press; OnCursorUp clears its pressed state.
    /// </summary>
    private cMouseDrag m_MouseDrag;

    /// <summary>
    /// Sprite arrays loaded on first use by SetAtlasData and SetAtlasHomeData and kept for later
    /// lookups.
    /// </summary>
    private Sprite[] m_atlasTexture;

    private Sprite[] m_atlasHomeTexture;


    #endregion
    //===============================================================
    #region Unity基底メソッド

    private float m_amplitude = 0.02f;      // 振幅

	/// <summary>
	/// Sets up the camera for the create mode, then starts the load chain through CreateBackGround.
	/// In MAIN mode after a Challenge transition it returns before any of that, so no background,
	/// data or trains load, and Update stays idle for the same case.
	/// </summary>
	protected override void Start()
	{
        base.Start();

        // Clears camera state left by any earlier use before the mode's own settings are applied.
        cSystem.EditMapCameraMgr.DisposeAll();
        cSystem.EditMapCameraMgr.m_CreateMode = m_cMode;
        cSystem.EditMapCameraMgr.SetMainCamera("Main Camera", true, false, 0.0f, true);

        // Layout mode uses a fixed view aimed at the map axis. Zoom starts at the new maximum 0.5
        // and the limits passed are 0.16 to 0.8.
        if (m_cMode == createMode.RAYOUT)
        {
            cSystem.EditMapCameraMgr.SetTarget(null);
            cSystem.EditMapCameraMgr.SetAxisPosition (new Vector3 (MAP_OFFSET_X, 0f, MAP_OFFSET_Y));
            cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraPos(new Vector3(14, 12, -14));
      		cSystem.EditMapCameraMgr.pCameraEditMap.pCamera.farClipPlane = 45f;
            cSystem.EditMapCameraMgr.pCameraEditMap.zoomLimitMax = 0.5f;
       		cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZoom(cSystem.EditMapCameraMgr.pCameraEditMap.zoomLimitMax);
			cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZooomeLimit (0.16f, 0.8f);

            //ビヘイビアログ
            cSystem.SetBehaviorLog(1000001, "レイアウトモード：遷移", false);
        }
        else if (m_cMode == createMode.MAIN)
        {
            // Returning here also skips the loading monitor, the sound prefabs and the background.
            if (cSystem.MainTransition == cnxDefine.eMainTransition.Challenge)
            {
                return;
            }

            // MAIN restores the axis, position and zoom stored in the camera manager, so the home
            // view comes back where it was left.
            cSystem.EditMapCameraMgr.SetTarget(null);
            cSystem.EditMapCameraMgr.SetAxisPosition(cSystem.EditMapCameraMgr.m_CameraAxisPosition);
            cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraPos(cSystem.EditMapCameraMgr.m_CameraPosition);
            cSystem.EditMapCameraMgr.pCameraEditMap.pCamera.farClipPlane = 45f;
            cSystem.EditMapCameraMgr.pCameraEditMap.zoomLimitMax = 0.4f;
       		cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZoom(cSystem.EditMapCameraMgr.m_CameraSize);
            cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZooomeLimit(0.1f, 0.5f);
        }
        else
        {
            // FRIEND uses a fixed view with zoom 0.3 and limits 0.1 to 0.5.
            cSystem.EditMapCameraMgr.SetTarget(null);
            cSystem.EditMapCameraMgr.SetAxisPosition(new Vector3(18, 0, 18));
            cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraPos(new Vector3(14, 12, -14));
      		cSystem.EditMapCameraMgr.pCameraEditMap.pCamera.farClipPlane = 45f;
            cSystem.EditMapCameraMgr.pCameraEditMap.zoomLimitMax = 0.4f;
       		cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZoom(0.3f);
			cSystem.EditMapCameraMgr.pCameraEditMap.SetCameraZooomeLimit(0.1f, 0.5f);
        }

        cSystem.EditMapCameraMgr.SetLookAtEnable(true);
        // Camera movement starts enabled; outside layout mode Update turns it on again every
        // frame.
        OnCameraMoveEnable(true);

        m_eventsystem = EventSystem.current;

        // The loading monitor stays up until LoadBuildObject or a server reply hides it.
        m_loading.SafeSetActivate(true);

        // Clears the selection, drag, delete and load-finished flags kept on
        // cSystem.EditMapCameraMgr.
        InitEditMapCameraMgr();

        // The background's load callback is what sends the server request that fills the map, so
        // nothing else loads before this finishes.
        CreateBackGround();

        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

	}
	
	/// <summary>
	/// エディットマップ用カメラマネージャの状態を初期化する
	/// </summary>
    private void InitEditMapCameraMgr()
    {
        // Every flag the edit logic reads from the camera manager is cleared here.
        // m_finish_loading_map false keeps OnTopCheck and OnCheckRayOut sending BACK until the map
        // has loaded.
        cSystem.EditMapCameraMgr.m_CameraMoveEnable = false;
        cSystem.EditMapCameraMgr.m_selectedGameObject = null;
        cSystem.EditMapCameraMgr.m_selectedGameObjectFlag = false;
        cSystem.EditMapCameraMgr.m_firstCameraPositionmoved = false;
        cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = false;
        cSystem.EditMapCameraMgr.m_masterControllMode = false;
        cSystem.EditMapCameraMgr.m_deleteObjectMode = false;
        cSystem.EditMapCameraMgr.m_deleteObjectToDelete = false;
        cSystem.EditMapCameraMgr.m_finish_loading_map = false;
        cSystem.EditMapCameraMgr.m_finish_loading_map_delcount = 0;
    }

	// 部品リストを初期化
    public void partsSetting(cServerConnectManager.cReceiveLayoutPartsGet obj)
    {
		//クリエイトモードが部品リストを読むモードじゃなかったら通さない
        if (m_cMode != createMode.RAYOUT)
        {
            return;
        }

        // With server data, each received part becomes one stock entry keeping the server id and
        // its part id as index.
        if (obj != null)
        {
            for (int i = 0; i < obj.parts_data.Length; i++)
            {
                m_buildParts.Add(new BuildParts(obj.parts_data[i].id,obj.parts_data[i].parts_id));
            }
        
        }
        else
        {
			// 線路系
            for (int i = 0; i < 100; i++)
            {
                // Without data a fixed stock is built: 100 entries each for eleven part ids and 10
                // each for fourteen more, all with ids from i_count. The id 800 is in both groups,
                // so it gets 110 entries.
                m_buildParts.Add(new BuildParts(i_count++, 100));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 101));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 200));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 201));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 500));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 1));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 50));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 51));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 800));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 21));
            }
            for (int i = 0; i < 100; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 501));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 600));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 601));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 602));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 603));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 604));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 605));
            }
			//道路系(タグやコンポーザブル確認)
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 800));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 814));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 815));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 816));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 817));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 819));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 821));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 824));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 829));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 831));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 832));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 833));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 835));
            }
            for (int i = 0; i < 10; i++)
            {
                m_buildParts.Add(new BuildParts(i_count++, 838));
			}


        }
        // Redraws the stock panel from the refilled list.
        setPartsList();
    }

	//部品リストのゲームオブジェクトのセッティング
    public void setPartsList()
    {
		// Old buttons are found by their partsTab tag and destroyed. Destroy removes them at the
		// end of the frame, while the new buttons below are made at once.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("partsTab");
        List<BuildParts> buildPartsList = new List<BuildParts>();

		foreach (var drop in objs) {
				Destroy(drop);
		}

        // Groups stock entries of the selected tab by part index: the first entry of an index adds
        // a BuildParts whose count starts at 1, and later ones raise it. Three entries of index
        // 100 give one button showing 3. The group carries id 0, so placing from it takes a real
        // id through setPartsCount.
        foreach (BuildParts p_list in m_buildParts)
        {
            if (m_selectPartsTab == p_list.type)
            {

                bool flag = false;

                foreach (BuildParts parts in buildPartsList)
                {
                    if (parts.index == p_list.index)
                    {
                        parts.count = parts.count + 1;
                        flag = true;
                        break;
                    }
                }

                if (!flag)
                {
                    buildPartsList.Add(new BuildParts(0, p_list.index));
                }
            }
        }

        foreach (BuildParts parts in buildPartsList)
        {
			
			// Each button is a clone of the List_Button template, parented next to it so it joins
			// the same list layout and keeps its position and scale.
			GameObject m_baseResource = m_panelList.Child("List_Button");
			var dropClone = GameObject.Instantiate(m_baseResource) as GameObject;
			dropClone.transform.SetParent(m_baseResource.transform.parent);//ツリー構造をペアレントの子供にする。
			dropClone.transform.localPosition = m_baseResource.transform.localPosition;
			dropClone.transform.localScale = m_baseResource.transform.localScale;
			Text text = dropClone.Child("Text").GetComponent<Text>();
			text.text = "";
			Text num = dropClone.Child("num").GetComponent<Text>();
			num.text = "" + parts.count;
			dropClone.tag = "partsTab";
			{
			//画像自動バインド
				cServerConnectManager.cHomeLayoutParts elm = cSystem.DatabaseMgr.GetHomeLayoutParts (parts.index);
				// The icon is loaded from editmap/mapchip_icon/<data_name>_icon and sized to its
				// sprite once the load finishes.
				string s_asset_bundle_name = "editmap/mapchip_icon/";
				string s_asset_name = String.Format("{0}_icon",elm.data_name);
				Image ItemImage = dropClone.GetComponent<Image> ();
				var AutoBind = cGraphicAutoBind.Create (ItemImage, s_asset_bundle_name + s_asset_name, s_asset_name);
				AutoBind.OnLoadFinished = () => {
					ItemImage.GetComponent<Graphic>().SetNativeSize();
				};
			}
			Button button = dropClone.GetComponent<Button>();
			// A click places one piece of this index through setPaneltoFieldParts.
			AddPanelButtonOnClick(button, parts);

    		// cScrollDragOver gets this scene, the group and the button, so a drag out of the list
    		// can place the part.
    		cScrollDragOver scrollDragOver = dropClone.AddComponent<cScrollDragOver>();
			scrollDragOver.scene = this;
    		scrollDragOver.parts = parts;
    		scrollDragOver.obj = dropClone;
            dropClone.SetActive(true);
        }

    }

    
    /// <summary>
    /// Adds a trigger that places the part when the pointer leaves the button while the left mouse
    /// button is held at least 64 pixels above the screen bottom, then sets
    /// m_TriggerDragObjectBuild so Update keeps the new part following the drag.
    /// </summary>
    private void SetTriggerPanel(GameObject obj, BuildParts parts)
    {
        EventTrigger trigger = obj.AddComponent<EventTrigger>();
        trigger.triggers = new List<EventTrigger.Entry>();

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerExit;
        entry.callback.AddListener((x) => {
            
            // No placing while any part on the map is still waiting for its asset.
            if(!checkBuildObjectLoaded()) {
                return;
            }

            if(!Input.GetMouseButton(0)) {
                return;
            }

            if(Input.mousePosition.y < 64) {
                return;
            }

            setPaneltoFieldParts(parts);

            m_TriggerDragObjectBuild = true;
        });

        trigger.triggers.Add(entry);
    }

    //選択用
    private void AddPanelButtonOnClick(Button button, BuildParts parts)
    {
        // The listener captures this button's group, so each button places its own index.
        button.onClick.AddListener(() =>
        {
            if (!checkBuildObjectLoaded())
            {
                return;
            }

            setPaneltoFieldParts(parts);
        });
    }


	/// <summary>
	/// Takes one piece of parts.index from stock and drops it on the map as the selected part. With
	/// flag true the cell comes from the mouse position; otherwise it comes from the edit camera's
	/// position.
	/// </summary>
	public void setPaneltoFieldParts(BuildParts parts, bool flag = false)
    {
        // Placing always leaves delete mode and updates that button's sprite.
        cSystem.EditMapCameraMgr.m_deleteObjectMode = false;
        changeDeleteModeButton();

        m_beforeObject = null;
        if (cSystem.EditMapCameraMgr.m_selectedGameObject != null)
        {
            m_beforeObject = cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>();
        }

        // A RED selected part blocks adding another: the NG sound plays and nothing changes.
        if (m_beforeObject != null && m_beforeObject.colorbase == cMouseDrag.colorType.RED)
        {
            OnClickPlaySeNg();

            m_beforeObject = null;
            return;
        }

        // Removes the first stock entry with this index and reuses its id for the new part; -1
        // means none is left, and nothing is placed.
        int _id = setPartsCount(null,parts.index,-1);

        if (_id == -1)
        {
            m_beforeObject = null;
            return;
        }

        setPartsList();

        int _x = 0;
        int _y = 0;

        if (flag)
        {
            // Projects the mouse onto the screen depth of this object and converts it back to
            // world space.
            var vecview1 = Camera.main.WorldToScreenPoint(this.transform.position);
            Vector3 pp = new Vector3(Input.mousePosition.x, Input.mousePosition.y, vecview1.z);
            Vector3 vecview2 = Camera.main.ScreenToWorldPoint(pp);

            // Reduces to x = (int)((v − 13) × 1000) / 375, using integer division. World x 17.5
            // gives 4500 / 375 = 12. Since 375/1000 is CHIP_X, the result counts cells from world
            // 13.
            _x = (int)((vecview2.x + 0.5f - 13.5f) * 1000)/375;
            _y = (int)((vecview2.y + 0.5f - 13.5f) * 1000)/375;
        }
        else
        {
            var cam = cSystem.EditMapCameraMgr.MainCamera.GetComponent<Camera>();

            // Reduces to x = (int)((camX − 27.5) × 1000) / 375 and y = (int)((camZ + 0.5) × 1000)
            // / 375. Camera x 32 gives 4500 / 375 = 12. Integer division truncates toward zero.
            _x = (int)((cam.transform.position.x - 28f + CHIP_OFFSET_X + 0.5f - 13.5f) * 1000) / 375;
            _y = (int)((cam.transform.position.z + CHIP_OFFSET_Y + 0.5f - 13.5f) * 1000) / 375;
        }

        // BuildObj stores its third argument in y and its fourth in x, so _y and _x end up in the
        // fields of the same name.
        m_buildObject.Add(new BuildObj(_id, parts.index, _y, _x, 0, false));
        // Notify reads selectObject when the asset arrives, makes the new object the selection and
        // opens the button screen.
        m_buildObject[m_buildObject.Count - 1].selectObject = true;

        // The object appears only later, when Notify receives the requested bundle.
        setBuildObject_aseetbundle(m_buildObject[m_buildObject.Count - 1], true);
        setBuildColliderFlag(true);

        // Select mode keeps the shop closed until the piece is set or returned.
        m_mode = buildingMode.MODE_SELECT;

        OnClickPlaySeSet();
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void InitLayoutBuildObject(cServerConnectManager.cReceiveLayoutPartsGet obj)
    {
        if (obj != null)
        {
            foreach (var parts_data in obj.parts_data)
            {
                // layout_id above 0 means the part is on the map; the rest go to stock.
                // SaveLayoutData writes stock with layout_id 0, so a save and a reload keep the
                // same split.
                if (parts_data.layout_id > 0)
                {
                    m_buildObject.Add(new BuildObj(parts_data.id, parts_data.parts_id, parts_data.x, parts_data.y, parts_data.angle, false));
                }
                else
                {
                    m_buildParts.Add(new BuildParts(parts_data.id, parts_data.parts_id));
                }
            }
        }

        // LoadBuildObject and changeRailDirType both read the catalogue templates built here.
        InitBuildObjectBase();

        setPartsList();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitBuildObjectBase()
    {
        // One template per catalogue part, with id 0 and no position. BuildObj's constructor fills
        // type, sub_type and dir_type from the catalogue, so changeRailDirType can search
        // templates by direction. Each call appends, and ClearLayoutData empties the list before a
        // reload.
        cServerConnectManager.cHomeLayoutParts[] elm = cSystem.DatabaseMgr.GetHomeLayoutPartsList();

        foreach (var parts_data in elm)
        {
            // The width and height passed here are replaced by the constructor's own catalogue
            // values.
            m_buildObjectBase.Add(new BuildObj(0, parts_data.id, 0, 0, 0, false, parts_data.width,parts_data.height ));
        }
    }

    /// <summary>
    /// Builds the friend's placed parts and hands out the friend's layout items at random, one item
    /// per building or ETC part.
    /// </summary>
    public void InitFriendBuildObject(cServerConnectManager.cReceiveFriendLayoutGet obj)
    {
        if (obj != null && obj.parts_data != null)
        {
            List<int> parts = new List<int>();
            int i;
            for (i = 0; i < obj.parts_data.Length; i++)
            {
                var parts_data = obj.parts_data[i];
                m_buildObject.Add(new BuildObj(parts_data.id, parts_data.parts_id, parts_data.x, parts_data.y, parts_data.angle, false));
                cMouseDrag.partsType type = m_buildObject[m_buildObject.Count - 1].type;
                // Only building and ETC parts can carry an item; their list positions are
                // collected.
                if (type == cMouseDrag.partsType.TYPE_BUILDING || type == cMouseDrag.partsType.TYPE_ETC)
                {
                    parts.Add(i);
                }
            }
            foreach (var itemproduction_data in cSceneFriendHome.m_layout_item_data)
            {
                int id = -1;
                if (parts.Count == 0)
                {
                    break;
                }
                // Each item goes to a random remaining eligible part, which is then removed from
                // the pool, so no part gets two items. With 3 eligible parts and 5 items, the
                // first 3 items are placed and the break drops the rest.
                int temp = UnityEngine.Random.Range(0, parts.Count);
                id = parts[temp];
                m_buildObject[id].fpo.layout_item_id = itemproduction_data.layout_item_id;
                m_buildObject[id].fpo.item_id = itemproduction_data.item_id;
                m_buildObject[id].fpo.item_num = itemproduction_data.item_num;
                m_buildObject[id].fpo.item_type = itemproduction_data.item_type;
                parts.RemoveAt(temp);
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitBuildObject(cServerConnectManager.cReceiveLayoutGet obj)
    {
        // Fills the player's layout. Production entries are matched to parts by parts_data_id
        // equal to the part id.
        if (obj != null && obj.parts_data != null)
        {
            for (int i = 0; i < obj.parts_data.Length; i++)
            {

                var parts_data = obj.parts_data[i];
                m_buildObject.Add(new BuildObj(parts_data.id, parts_data.parts_id, parts_data.x, parts_data.y, parts_data.angle, false));
                if (obj.item_production_data != null)
                {

                    // FindIndex gives -1 when the part has no production entry, and then the part
                    // carries no item.
                    int productNumber = Array.FindIndex(obj.item_production_data, cur => cur.parts_data_id == m_buildObject[m_buildObject.Count - 1].id);
                    if (productNumber >= 0)
                    {


                        // layout_item_id takes the part's own id here. dtime is when the item
                        // becomes collectible, parsed from the server's available_at text.
                        m_buildObject[m_buildObject.Count - 1].fpo.layout_item_id = obj.item_production_data[productNumber].parts_data_id;
                        m_buildObject[m_buildObject.Count - 1].fpo.item_id = obj.item_production_data[productNumber].item_id;
                        m_buildObject[m_buildObject.Count - 1].fpo.item_num = obj.item_production_data[productNumber].item_num;
                        m_buildObject[m_buildObject.Count - 1].fpo.item_type = obj.item_production_data[productNumber].item_type;
                        m_buildObject[m_buildObject.Count - 1].fpo.dtime = System.DateTime.Parse(obj.item_production_data[productNumber].available_at);
                    }
                }
			}
		}
		else
		{
            // Without data a fixed start layout is built: a square loop with an index 3 piece at
            // each corner and 13 index 1 pieces on each side, a row of 25 index 51 pieces along
            // one edge, two 2×2 groups of 200 and 201, and one 800. Ids come from i_count except
            // for the last piece, which gets 0.
            m_buildObject.Add(new BuildObj(i_count++, 3, 5, 5, 180, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 6, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 7, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 8, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 9, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 10, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 11, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 12, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 13, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 14, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 15, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 16, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 17, 5, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 18, 5, 0, false));

            m_buildObject.Add(new BuildObj(i_count++, 3, 19, 5, 270, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 6, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 7, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 8, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 9, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 10, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 11, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 12, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 13, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 14, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 15, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 16, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 17, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 19, 18, 90, false));

            m_buildObject.Add(new BuildObj(i_count++, 3, 19, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 18, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 17, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 16, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 15, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 14, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 13, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 12, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 11, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 10, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 9, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 8, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 7, 19, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 6, 19, 0, false));

            m_buildObject.Add(new BuildObj(i_count++, 3, 5, 19, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 18, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 17, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 16, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 15, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 14, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 13, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 12, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 11, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 10, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 9, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 8, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 7, 90, false));
            m_buildObject.Add(new BuildObj(i_count++, 1, 5, 6, 90, false));

            m_buildObject.Add(new BuildObj(i_count++, 51, 0, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 1, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 2, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 3, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 4, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 5, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 6, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 7, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 8, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 9, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 10, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 11, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 12, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 13, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 14, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 15, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 16, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 17, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 18, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 19, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 20, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 21, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 22, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 23, 0, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 51, 24, 0, 0, false));

            m_buildObject.Add(new BuildObj(i_count++, 200, 17, 6, 0, false));
            // A non-zero item_id makes Notify put a billboard over this part once it loads in
            // FRIEND mode.
            if (m_cMode == createMode.FRIEND)
            {
                m_buildObject[m_buildObject.Count - 1].fpo.item_id = 1;
            }
            m_buildObject.Add(new BuildObj(i_count++, 201, 18, 6, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 201, 17, 7, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 200, 18, 7, 0, false));

            m_buildObject.Add(new BuildObj(i_count++, 200, 6, 17, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 201, 7, 17, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 201, 6, 18, 0, false));
            m_buildObject.Add(new BuildObj(i_count++, 200, 7, 18, 0, false));

            m_buildObject.Add(new BuildObj(0, 800, 12, 6, 0, false));
            if (m_cMode == createMode.FRIEND)
            {
                m_buildObject[m_buildObject.Count - 1].fpo.item_id = 1;
            }
        }

        // Templates are rebuilt after every layout fill, since ClearLayoutData empties them before
        // a reload.
        InitBuildObjectBase();
    }

    /// <summary>
    /// 部品のゲームオブジェクトを作る
    /// </summary>
    public void LoadBuildObject()
    {
        // In layout mode a hidden copy of every rail and road catalogue part is added with id -1
        // at cell (-99, -99). Because the id is negative, Notify tags the copies Respawn, and tag
        // searches and saving skip them.
        if (m_cMode == createMode.RAYOUT)
        {
            foreach (var elm in m_buildObjectBase)
            {
                if (elm.type == cMouseDrag.partsType.TYPE_RAIL || elm.type == cMouseDrag.partsType.TYPE_ROAD)
                {
                    m_buildObject.Add(new BuildObj(-1, elm.index, -99, -99, 0, false));
                }
            }
        }

        for (int i = 0; i < m_buildObject.Count; i++)
        {
            // One bundle request per entry; each result comes back through Notify.
            setBuildObject_aseetbundle(m_buildObject[i], false);
        }
    
        // Hidden although bundles are still arriving; the map counts as finished only when Notify
        // has placed them all.
        m_loading.SafeSetActivate(false);

        TransitionFSM("TRANSITION");
        // Lets Update run; the placing actions still check per part whether assets have loaded.
        m_finish_loading = true;

        // With nothing to load, no bundle arrival would ever mark the map finished, so it is
        // marked here.
        if (m_buildObject.Count == 0)
        {
            cSystem.EditMapCameraMgr.m_finish_loading_map = true;
        }
    }

    /// <summary>
    /// Asks the asset bundle manager for the part's prefab, editmap/mapchip/&lt;data_name&gt;. The
    /// result comes back to Notify, which matches it to an unloaded entry by name.
    /// </summary>
    public void setBuildObject_aseetbundle(BuildObj obj, bool flag)
    {
        m_setObjectFlag = flag;

        var asset = cSystem.DatabaseMgr.GetHomeLayoutParts(obj.index);
        string asset_bundle_name = "editmap/mapchip/" + asset.data_name;
        string asset_name = asset.data_name;

        // With no bundle info in the database nothing is requested and the entry stays unloaded,
        // which keeps checkBuildObjectLoaded false and blocks further placing.
        var row_info = cSystem.DatabaseMgr.GetAssetBundleInfo(asset_bundle_name);
        if (row_info != null)
        {
            var config = cAssetBundleManager.tagRequestConfig.Create(row_info.Hash, row_info.CRC);
            config.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, asset_bundle_name, asset_name, config);
        }
    }

    /// <summary>
    /// マウスドラッグ、カメラ制御を許可するか
    /// </summary>
    /// <param name="flg"></param>
    public void OnCameraMoveEnable(bool flg)
    {
        Action back = () =>
        {
            //END
        };

        // back is an empty action, run only when movement goes from on to off.
        if (cSystem.EditMapCameraMgr.m_CameraMoveEnable && !flg)
        {
            cSystem.EditMapCameraMgr.m_CameraMoveEnable = flg;

            back();
        }
        else
        {
            cSystem.EditMapCameraMgr.m_CameraMoveEnable = flg;
        }

        if (cSystem.EditMapCameraMgr.pCameraEditMap != null)
        {
            // Touch on the edit camera and the manager's public flag follow the stored value, so
            // all three agree.
            cSystem.EditMapCameraMgr.pCameraEditMap.IsEnableTouch = cSystem.EditMapCameraMgr.m_CameraMoveEnable;
        }

        cSystem.EditMapCameraMgr.IsCameraMoveEnable = cSystem.EditMapCameraMgr.m_CameraMoveEnable;

        // Enabling also pushes the camera manager's FSM with TRANSITION. Outside layout mode
        // Update calls this every frame with true.
        if (cSystem.EditMapCameraMgr.m_CameraMoveEnable)
        {
            cSystem.EditMapCameraMgr.NotifyTransitionFSM("TRANSITION");
        }
    }

	/// <summary>
	/// Per-frame work, in order: layout-mode selection UI, sky rotation, train start and placement
	/// once all models are in, production billboards, and layout-mode button locks and drag
	/// building.
	/// </summary>
	private void Update()
	{
		base.Update();
        // Matches the early return in Start for MAIN after a Challenge transition.
        if (cSystem.MainTransition == cnxDefine.eMainTransition.Challenge && m_cMode == createMode.MAIN)
        {
            return;
        }

        if (!m_finish_loading)
        {
            return;
        }


        if (m_cMode == createMode.RAYOUT)
        {

            if (null == cSystem.EditMapCameraMgr)
            {
                return;
            }


            // The title shows whether layout delete mode is on.
            if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
            {
                m_TitleText.GetComponent<Text>().text = "レイアウト削除モード";
            }
            else
            {
                m_TitleText.GetComponent<Text>().text = "レイアウトモード";
            }

            // Camera movement is off while a part is being dragged, so the drag does not also pan
            // the view.
            if (cSystem.EditMapCameraMgr.m_selectedObjectDragmoving)
            {
              OnCameraMoveEnable(false);
            }
            else
            {
              OnCameraMoveEnable(true);
            }

            // The camera manager raises this flag when a part is picked; it is consumed once here,
            // and the button screen opens.
            if (cSystem.EditMapCameraMgr.m_selectedGameObjectFlag)
            {
                changeDeleteModeButton();

                cSystem.EditMapCameraMgr.m_selectedGameObjectFlag = false;

                OnSelectObject();
            }

            // Delete mode: OnCursorDown stores the target, and the part goes back to stock through
            // OnButton_return before the flag is cleared.
            if(cSystem.EditMapCameraMgr.m_deleteObjectToDelete && cSystem.EditMapCameraMgr.m_selectedGameObject != null) {
                OnButton_return();
                cSystem.EditMapCameraMgr.m_deleteObjectToDelete = false;
            }

            // Runs once after a full load that followed adding a part, so the earlier piece is
            // reshaped to join the new one.
            if (m_beforeObject != null && m_beforeObjectFlag)
            {

                m_beforeObjectFlag = false;
                changeRoadRailConnect(m_beforeObject.gameObject);
            }

            if(cSystem.EditMapCameraMgr.m_selectedGameObject)
            {
                // Puts the button screen over the selected part: the viewport point (0..1) is
                // scaled to the canvas size and shifted so 0.5 is the canvas centre. Viewport
                // (0.75, 0.5) on a 1280×720 canvas gives (320, 0).
                RectTransform Ctr = Canvas.GetComponent<RectTransform>();

                Vector3 _pos = Camera.main.WorldToViewportPoint(cSystem.EditMapCameraMgr.m_selectedGameObject.transform.position);
                Vector3 newPos = new Vector3(_pos.x * Ctr.sizeDelta.x - Ctr.sizeDelta.x * 0.5f, _pos.y * Ctr.sizeDelta.y - Ctr.sizeDelta.y * 0.5f, 0);
                cMouseDrag md = cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>();
                Button button = m_buttonScreen.Child("Button_Set").GetComponent<Button>();


                // A RED part cannot be confirmed, so the Set button is disabled.
                if (md.colorbase == cMouseDrag.colorType.RED)
                {
                    button.interactable = false;
                }
                else
                {
                    button.interactable = true;
                }

                m_buttonScreen.SetLocalPosition (newPos);

                // The part is reduced to its straight ground form and then to its elevated
                // straight form, the same form setPartsCount stocks returned rails and roads in,
                // and stock of that index is counted.
                int _newindex = changeRailDirType(md.index, cMouseDrag.dirType.TYPE_LINE);
                _newindex =  changeRailDirType(_newindex, cMouseDrag.dirType.TYPE_TOPLINE1);

                int f = setPartsCount(null, _newindex, 0);
                if ((f == 0) || (md.colorbase == cMouseDrag.colorType.RED))
                {
                    m_NextButton.SetActive(false);
                }
                else
                {
                    m_NextButton.SetActive(true);

                }
            }
        }
        else
        {
            // Outside layout mode the camera is always movable.
            OnCameraMoveEnable(true);
        }

        // Slow constant sky spin once the background has loaded.
        if (bg_Sky != null)
        {
            bg_Sky.transform.AddAngleY(0.01f);
        }

        // Trains start only once every expected model has loaded, and the flag then stays set.
        if (m_load_cnt >= m_load_cnt_max)
        {
            m_makeedTrain = true;
        }
        if (m_makeedTrain)
        {
            if(m_cMode != createMode.RAYOUT)
            {
                checkRunTrain();
                checkCreateTain();
                CheckMoveMode();
            }
        }


        if ((m_cMode == createMode.FRIEND) || (m_cMode == createMode.MAIN))
        {
            // Billboards are found by the Enemy tag given to them in Notify.
            GameObject[] billboards = GameObject.FindGameObjectsWithTag("Enemy");
            List<int> id_list = new List<int>();
            foreach (var billboard in billboards)
            {
                cFriendBillBoard cfb = billboard.GetComponent<cFriendBillBoard>();
                // MAIN, not yet collectible: show the time left until dtime; once the server date
                // passes it, restore full colour and mark it get_ok.
                if (m_cMode == createMode.MAIN && !cfb.get_ok)
                {
                    GameObject text = billboard.Child("Text").gameObject;

                    if (text != null)
                    {
                        if (cSystem.GetServerDate() < cfb.dtime)
                        {
                            text.SafeSetActivate(true);
                            string Ntext = GetNokoriTime(cfb.dtime);
                            text.GetComponent<Text>().text = Ntext;
                            text.GetComponentInChild<Text>("Text2").text = Ntext;
                        }
                        else
                        {
                            text.SafeSetActivate(false);
                            GameObject fukidashi = billboard.Child("Fukidashi").gameObject;
                            if (fukidashi != null)
                            {
                                fukidashi.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                            GameObject item = billboard.Child("Item").gameObject;
                            if (item != null)
                            {
                                item.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            }
                            billboard.GetComponent<cFriendBillBoard>().get_ok = true;
                        }
                    }
                }
                else if (cfb.m_mode == cFriendBillBoard.ItemMode.IdleConnect)
                {
                    // Read as (MAIN and nothing collected yet this frame) or FRIEND. MAIN collects
                    // at most one billboard per frame; FRIEND collects every idle one.
                    if ((m_cMode == createMode.MAIN) && (id_list.Count == 0) || (m_cMode == createMode.FRIEND))
                    {
                        id_list.Add(cfb.layout_item_id);
                        cfb.m_mode = cFriendBillBoard.ItemMode.Move;
                        cfb.gameObject.Child("Fukidashi").SetActive(false);

                        // Each collected billboard flies to a point 60 px left of the right edge
                        // and 36 px up over 1.5 s and shrinks to nothing over 2 s.
                        // OnCompleteHandler is called on it when the move ends.
                        Vector3 canvasPos = new Vector3(Screen.width - 60, 36);
                        iTween.MoveTo(cfb.gameObject, iTween.Hash("position", canvasPos, "time", 1.5f, "oncomplete", "OnCompleteHandler", "oncompletetarget", cfb.gameObject));
                        iTween.ScaleTo(cfb.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 2.0f));
                    }
                }
            }

            if (id_list.Count > 0)
            {
                // Ids are joined with 、 for the behaviour log, e.g. 12、15.
                string id_log = id_list[0].ToString();
                for (int i = 1; i < id_list.Count; i++)
                {
                    id_log = id_log + "、" + id_list[i];
                }
                if (m_cMode == createMode.MAIN)
                {

                    // MAIN sends only the first id; the reply in Notify credits the reward and
                    // rebuilds that part's billboard.
                    cSystem.ServerMgr.Connect_ProductionGain(this, cSystem.PrefMgr.UserData.Basic.UserId, id_list[0]);
                }
                else
                {
                    cSystem.SetBehaviorLog(225003,"フレンドホーム；アイテム回収_friend[" + cSceneFriendHome.m_friendhome_data.friend_user_id + "]" + "layout_item[" + id_log + "]");

                    // FRIEND sends every collected id in one request.
                    cSystem.ServerMgr.Connect_LayoutFriendItemGet(this, cSystem.PrefMgr.UserData.Basic.UserId, cSceneFriendHome.m_friendhome_data.friend_user_id, id_list.ToArray());
                }
            }
        }

        if (m_cMode == createMode.RAYOUT)
        {
            // While a part is selected the top buttons are locked.
            if (cSystem.EditMapCameraMgr.m_selectedGameObject != null)
            {
                m_HomeButton.interactable = false;
                m_DeletemodeButton.interactable = false;
                m_AllDeleteButton.interactable = false;
                m_ShopButton.interactable = false;
                m_SaveButton.interactable = false;
                m_LoadButton.interactable = false;
            }
            else
            {
                m_HomeButton.interactable = true;
                m_DeletemodeButton.interactable = true;
                m_AllDeleteButton.interactable = true;
                m_ShopButton.interactable = true;
                m_SaveButton.interactable = true;
                m_LoadButton.interactable = true;
            }

            // Drag building from the panel: each frame the selected part runs its drag check.
            // Releasing the left button ends it, unlocks the list scroll, stops drag moving and
            // turns off colliders on every part except the selection.
            if (m_TriggerDragObjectBuild && cSystem.EditMapCameraMgr.m_selectedGameObject)
            {
                cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>().objectDragOverCheck();

                if (!Input.GetMouseButton(0))
                {
                    m_TriggerDragObjectBuild = false;
                    m_panelListBase.GetComponent<ScrollRect>().enabled = true;
                    cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = false;
                    setBuildColliderFlag(false);
                }
            }
        }
    }

	/// <summary>
	/// school zoneを走って居るかチェックキア止めされない列車を最小限にする
	/// </summary>
    private void CheckMoveMode()
    {
        // The site-change button is allowed only while a running normal train (type 0) has reached
        // world x 5.0. The x × 100 cast compares in hundredths, so 4.999 gives 499 and fails.
        bool flag = false;
        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            GameObject cTrain = m_train[i].Child("train_model");
            cEditMapTrain emt = cTrain.GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0 && emt.m_rail_move)
            {

                //テストのため
                if ((int)(cTrain.transform.position.x * 100) >= 500)
                {
                    flag = true;
                }
            }
            
        }
        if (flag) {
            m_SiteChangeButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            m_SiteChangeButton.GetComponent<Button>().interactable = false;
        }
        
    }

	/// <summary>
	/// traincontrollの変化に対応
	/// </summary>
    private void checkRunTrain()
    {
        // Keeps a normal and an express train on the move. Each slot goes into the list for its
        // type; a type with no moving train gets one started at random. The five places match
        // m_train.
        int[] trains = new int[] { -1, -1, -1, -1, -1 };
        int[] trainexps = new int[] { -1, -1, -1, -1, -1 };
        int count = 0;
        int countexp = 0;

        bool flag = true;
        bool flagexp = true;

        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            GameObject cTrain = m_train[i].Child("train_model");
            cEditMapTrain emt = cTrain.GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0)
            {

                if (emt.m_rail_move)
                {
                    flag = false;
                }
                trains[count++] = i;
            }
            else
            {

                if (emt.m_rail_move)
                {
                    flagexp = false;
                }
                trainexps[countexp++] = i;
            }
        }

        if ((count > 0) && flag)
        {
                m_train[trains[UnityEngine.Random.Range(0, count)]].Child("train_model").GetComponent<cEditMapTrain>().m_rail_move = true;
        }
        if ((countexp > 0) && flagexp)
        {
            // The express waits between runs: the counter grows each frame while none runs, and a
            // start happens once it reaches m_expStartCountMax, after which a new wait of 90 to
            // 269 is drawn. With max 0 the first start is immediate; with a wait of 120, the start
            // comes on the 121st frame.
            if (m_expStartCount++ >= m_expStartCountMax)
            {
                m_train[trainexps[UnityEngine.Random.Range(0, countexp)]].Child("train_model").GetComponent<cEditMapTrain>().m_rail_move = true;
                m_expStartCount = 0;
                m_expStartCountMax = UnityEngine.Random.Range(90, 270);
            }
        }

    }

	/// <summary>
	/// 列車生成
	/// </summary>
    public void CreateTain()
    {
        // Builds train models from a deck: the friend's deck ids in FRIEND mode, otherwise slot 0
        // of the player's saved decks. Each model loads asynchronously under HomeScreen/Train<n>
        // and raises m_load_cnt when ready.
        int loadcount = 0;
        int numm = 0;
        // Slots are cleared before refilling.
        for (int i = 0; i < m_train.Length; i++)
        {
            m_train[i] = null;
        }
        m_load_cnt_max = 0;

        if (m_cMode == createMode.FRIEND)
        {
            // Both deck kinds count only filled card ids, because Update
            // waits until m_load_cnt reaches this count before starting any train.
            loadcount = cSceneFriendHome.m_friend_user_deck.Length;
            for (int i = 0; i < loadcount; i++)
            {
                if (cSceneFriendHome.m_friend_user_deck[i] != 0)
                {
                    m_load_cnt_max++;
                }
            }
        }
        else
        {
            // Player deck ids above 0 are counted; they are user card ids and are mapped to master
            // ids below.
            for (int i = 0; i < cSystem.PrefMgr.UserData.Deck.DeckSaveData[0].train_card_ids.Length; i++)
            {
                if (cSystem.PrefMgr.UserData.Deck.DeckSaveData[0].train_card_ids[i] > 0)
                {
                    m_load_cnt_max++;
                }
            }
            loadcount = cSystem.PrefMgr.UserData.Deck.DeckSaveData[0].train_card_ids.Length;
        }

        for (int i = 0; i < loadcount; i++)
        {
            string modelname = string.Empty;
            int cardId = 0;
            if (m_cMode == createMode.FRIEND)
            {
                cardId = cSceneFriendHome.m_friend_user_deck[i];
                if (cardId == 0)
                {
                    continue;
                }
                cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(cardId);
                if (data == null)
                {
                    continue;
                }
                modelname = data.model_name;
            }
            else
            {
                cardId = cSystem.PrefMgr.UserData.Deck.DeckSaveData[0].train_card_ids[i];
                // Looks up the owned card with this user card id. Its train_card_id is the master
                // id used from here on.
                cServerConnectManager.cReceiveGetCard.cTrainCardGetData userData = Array.Find(cSystem.PrefMgr.UserData.UserCard.Data, x => x.user_train_card_id == cardId);
                if ((cardId == 0) || (userData == null))
                {
                    continue;
                }
                cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(userData.train_card_id);
                if (data == null)
                {
                    continue;
                }
                cardId = userData.train_card_id;
                modelname = data.model_name;
            }
            int train_type = 0;

            cServerConnectManager.cTrainCardData elm = null;
            if (m_cMode == createMode.FRIEND)
            {
                elm = cSystem.DatabaseMgr.GetTrainInfo(cardId);
            }
            else
            {
                elm = cSystem.DatabaseMgr.GetTrainInfo(cardId);
            }

            // S_Exp cards run as express (type 1); any other card type runs as normal (type 0).
            if ((elm != null) && (elm.card_type == (int)TRAIN.CardType.S_Exp))
            {
                train_type = 1;
            }

            // When relay models exist, the first entry of relay_card_types split on '_' decides
            // the type instead: "3_1" gives 3.
            if (!String.IsNullOrEmpty(elm.relay_model_names))
            {
                string[] relay_card_type = elm.relay_card_types.Split('_');
                int card_type = int.Parse(relay_card_type[0]);

                train_type = (card_type == (int)TRAIN.CardType.S_Exp) ? 1 : 0;
            }

            
            // The parent is picked by deck position, Train1 upward, while m_train is packed by
            // numm, so a skipped card leaves a gap in parent names but not in m_train.
            GameObject parentOjb = m_homeScreen.transform.Find("Train" + (i + 1)).gameObject;

            // Loads train/train_list/<model>. train_type reaches cEditMapTrain inside the load
            // callback.
            CreateModel("train/train_list/" + modelname, modelname, parentOjb, 0, 0, 0, 0, train_type);

            m_train[numm++] = parentOjb;
        }
    }

    
	/// <summary>
	/// 走行中の列車を直線の線路上に配置し直す
	/// </summary>
    private void checkCreateTain()
    {
        // Runs every frame after trains start. When a running train is at world x below 5.0, it is
        // moved to a random straight stretch: normal trains onto ground rail and express trains
        // onto elevated rail. Nothing happens while any part is still loading.
        if(!checkBuildObjectLoaded()) {
            return;
        }

        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            cEditMapTrain emt = m_train[i].Child("train_model").GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0 && emt.m_rail_move)
            {
                if ((int)(emt.transform.position.x * 100) < 500)
                {

                    foreach (BuildObj bobj in m_buildObject)
                    {

                        // Each straight ground rail is a candidate start. _t_dir is 0 for angle 0
                        // or 180 and 1 for 90 or 270; other angles keep 0.
                        if ( (bobj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL) && (bobj.dir_type == cMouseDrag.dirType.TYPE_LINE))
                        {

                            int cnt = 0;
                            int _t_dir = 0;

                            if ((bobj.angle == 0) || (bobj.angle == 180))
                            {
                                _t_dir = 0;
                            }

                            if ((bobj.angle == 90) || (bobj.angle == 270))
                            {
                                _t_dir = 1;
                            }

                            // Counts ground rail pieces in this row from the start cell to cell
                            // 24, the start included, whose angle matches _t_dir. Gaps between
                            // pieces do not stop the count.
                            for (int tpx = bobj.x; tpx < 25; tpx++)
                            {
                                foreach (BuildObj obj in m_buildObject)
                                {
                                    if ((obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL) && (bobj.dir_type == cMouseDrag.dirType.TYPE_LINE))
                                    {
                                        if ((obj.x == tpx) && (bobj.y == obj.y))
                                        {
                                            if (((_t_dir == 0) && ((obj.angle == 0) || (obj.angle == 180))) ||
                                                ((_t_dir == 1) && ((obj.angle == 90) || (obj.angle == 270))))
                                            {
                                                cnt++;
                                            }
                                        }
                                    }
                                }
                            }

                            // Three or more matching pieces mark the start as a candidate with its
                            // direction.
                            if (cnt >= 3)
                            { //実はそこまで終点が行くのに長くないんだけどね
                                bobj.train = true;
                                bobj.train_dir = _t_dir;
                            }

                            cnt = 0;

                            // The same count runs down the column from the start cell.
                            for (int tpy = bobj.y; tpy < 25; tpy++)
                            {
                                foreach (BuildObj obj in m_buildObject)
                                {
                                    if ((obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL) && (bobj.dir_type == cMouseDrag.dirType.TYPE_LINE))
                                    {
                                        if ((obj.y == tpy) && (bobj.x == obj.x))
                                        {
                                            if (((_t_dir == 0) && ((obj.angle == 0) || (obj.angle == 180))) ||
                                                ((_t_dir == 1) && ((obj.angle == 90) || (obj.angle == 270))))
                                            {
                                                cnt++;
                                            }
                                        }
                                    }
                                }
                            }

                            if (cnt >= 3)
                            {
                                bobj.train = true;
                                bobj.train_dir = _t_dir;
                            }
                        }
                    }

                    // tcnt is the number of candidates found.
                    int tcnt = 0;
                    foreach (BuildObj obj in m_buildObject)
                    {
                        if (obj.train)
                        {
                            tcnt++;
                        }
                    }

                    // Each candidate that is not a station stop is taken with chance 1/tcnt, and
                    // the first success wins. With 4 candidates the first is taken with chance
                    // 1/4. A frame can pick none; the train is then tried again next frame.
                    foreach (BuildObj hobj in m_buildObject)
                    {
                        if ((hobj.train) && (UnityEngine.Random.Range(0, tcnt) == 0)  && !hobj.trainstop)
                        {

                            // Cell to local position: X uses y and Z uses x because BuildObj keeps
                            // them swapped. Cell y 4 gives X = 13.5 + 1.5 = 15.0. Height is 0.31 ×
                            // type, so 0 for normal trains.
                            emt.transform.SetLocalPositionX(13.5f + hobj.y * 0.375f);
                            emt.transform.SetLocalPositionZ(13.5f + hobj.x * 0.375f);
                            emt.transform.SetLocalPositionY(0.31f * emt.m_train_type);
                            int tempta = hobj.train_dir;
                            emt.transform.SetLocalAngle(new Vector3(0, 90 * tempta, 0));
                            emt.subInit();

                            // The driver-view camera rides the normal train's Front child, 0.15 up
                            // and tilted 4 degrees.
                            Transform frontPos = m_train[i].Child("Front").transform;
                            m_Camera.transform.SetParent(frontPos);
                            m_Camera.transform.SetLocalPosition(new Vector3(0, 0.15f, 0));
                            m_Camera.transform.SetLocalAngle(new Vector3(4, 0, 0));
                            break;
                        }
                    }

                    // Candidate marks are cleared so the next search starts fresh.
                    foreach (BuildObj obj in m_buildObject)
                    {
                        obj.train = false;
                    }
                }
            }

            if (emt.m_train_type == 1 && emt.m_rail_move)
            {
                if ((int)(emt.transform.position.x * 100) < 500)
                {

                    foreach (BuildObj bobj in m_buildObject)
                    {

                        // Express trains start only on elevated straight pieces (TOPLINE1 or
                        // TOPLINE2).
                        if (bobj.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
                        {
                            if ((bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE1) || (bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE2))
                            {

                                int cnt = 0;
                                int _t_dir = 0;

                                if ((bobj.angle == 0) || (bobj.angle == 180))
                                {
                                    _t_dir = 0;
                                }

                                if ((bobj.angle == 90) || (bobj.angle == 270))
                                {
                                    _t_dir = 1;
                                }

                                // The express scan starts one cell past the start. Inside one
                                // cell's pieces, a piece with the wrong angle breaks out of that
                                // cell only, and the scan goes on to the next cell.
                                for (int tpx = bobj.x + 1; tpx < 25; tpx++)
                                {
                                    foreach (BuildObj obj in m_buildObject)
                                    {
                                        if (obj.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
                                        {
                                            if ((bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE1) || (bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE2))
                                            {

                                                if ((obj.x == tpx) && (bobj.y == obj.y))
                                                {


                                                    if (((_t_dir == 0) && ((obj.angle == 0) || (obj.angle == 180))) ||
                                                        ((_t_dir == 1) && ((obj.angle == 90) || (obj.angle == 270))))
                                                    {
                                                        cnt++;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }

                                if (cnt >= 3)
                                { //実はそこまで終点が行くのに長くないんだけどね
                                    bobj.train = true;
                                    bobj.train_dir = _t_dir;
                                }

                                cnt = 0;
                                // Same scan down the column, also starting one cell past the
                                // start.
                                for (int tpy = bobj.y + 1; tpy < 25; tpy++)
                                {
                                    foreach (BuildObj obj in m_buildObject)
                                    {
                                        if (bobj.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
                                        {
                                            if ((bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE1) || (bobj.dir_type == cMouseDrag.dirType.TYPE_TOPLINE2))
                                            {
                                                if ((obj.y == tpy) && (bobj.x == obj.x))
                                                {

                                                    if (((_t_dir == 0) && ((obj.angle == 0) || (obj.angle == 180))) ||
                                                        ((_t_dir == 1) && ((obj.angle == 90) || (obj.angle == 270))))
                                                    {
                                                        cnt++;
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (cnt >= 3)
                                {
                                    bobj.train = true;
                                    bobj.train_dir = _t_dir;
                                }
                            }
                        }
                    }

                    // tcnt again counts candidates for the 1/tcnt pick below.
                    int tcnt = 0;
                    foreach (BuildObj obj in m_buildObject)
                    {
                        if (obj.train)
                        {
                            tcnt++;
                        }
                    }

                    foreach (BuildObj hobj in m_buildObject)
                    {
                        if ((hobj.train) && (UnityEngine.Random.Range(0, tcnt) == 0)  && !hobj.trainstop)
                        {

                            emt.transform.SetLocalPositionX(13.5f + hobj.y * 0.375f);
                            emt.transform.SetLocalPositionZ(13.5f + hobj.x * 0.375f);
                            // Express height is 0.31 × 1; the driver camera is not attached to
                            // express trains.
                            emt.transform.SetLocalPositionY(0.31f * emt.m_train_type);
                            int tempta = hobj.train_dir;
                            emt.transform.SetLocalAngle(new Vector3(0, 90 * tempta, 0));
                            emt.subInit();
                            break;
                        }
                    }

                    foreach (BuildObj obj in m_buildObject)
                    {
                        obj.train = false;
                    }
                }
            }
        }
    }

    #endregion
    //===============================================================

    /// <summary>
    /// 選択状態へ
    /// </summary>
    public void OnSelectObject()
    {

        // Select mode keeps the shop closed while the button screen is up.
        m_mode = buildingMode.MODE_SELECT;

        m_buttonScreen.SetActive(true);
            
    }

	/// <summary>
	/// カーソル押された所を光らせたり、カメラの操作を切る処理もあったり、ちょっと汚い。選択できるようにする処理。
	/// </summary>
	public void OnCursorDown()
    {
        // Handles the cursor manager's OK press. It returns while the left mouse button is held,
        // when OK was not pressed this frame, or while cSystem.m_OnCursor is set.
        if (Input.GetMouseButton(0))
        {
            return;
        }

        bool b = Library.DesignPattern.cSingleton<cCursorManager>.Instance.GetInputButtonOKDown(Library.DesignPattern.cSingleton<cCursorManager>.Instance.GetPlayerID());

        if (!b)
        {
            return;
        }

        if(cSystem.m_OnCursor)
        {
            return;
        }

        // The cached cursor position of the current player is used as the screen point for both UI
        // and world raycasts.
        Vector2 cursorPos = Library.DesignPattern.cSingleton<cCursorManager>.Instance.GetCachedCursorPos(Library.DesignPattern.cSingleton<cCursorManager>.Instance.GetPlayerID());

        Vector2 v2 = cursorPos;

        // EventSystem.current.RaycastAll() に引数として渡す情報をセットしている。
        // EventSystem.current.RaycastAll() (カーソルの情報, Raycastした結果)

        PointerEventData systemOjb = new PointerEventData(EventSystem.current);

        // マウスのポジションからRayCastを飛ばしている。
        systemOjb.position = v2;
        List<RaycastResult> results = new List<RaycastResult>();

        // UI under the cursor blocks map input, except the list's Content and ScrollView1 objects;
        // any other hit carrying an Image ends the method.
        EventSystem.current.RaycastAll(systemOjb, results);

        //Raycastの結果、ヒットしたか？してるならResults.Countが1以上の可能性あり。
        if (results.Count > 0)
        {
            //RaycastAll から返ってきた List<RaycastResult> results
            foreach (var v in results.Select((r, i) => new { r, i }))
            {
                if (v.r.gameObject.name == "Content")
                {
                    continue;
                }

                if (v.r.gameObject.name == "ScrollView1")
                {
                    continue;
                }

                //返ってきたListにImageコンポーネントのゲームオブジェクトが含まれているかチェック。
                if (v.r.gameObject.GetComponent<Image>())
                {
					return;
                }
            }
        }

        // Delete mode: the first part hit within 100 units becomes the target, and Update returns
        // it to stock. No new target is taken until that has happened.
        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
        {
            if (!cSystem.EditMapCameraMgr.m_deleteObjectToDelete)
            {
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(v2.x, v2.y, 0));
                var hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit, 100))
                {
                    cSystem.EditMapCameraMgr.m_selectedGameObject = hit.transform.gameObject;
                    cSystem.EditMapCameraMgr.m_deleteObjectToDelete = true;
                }
            }
        }
        else
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(v2.x, v2.y, 0));
            var hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit, 100))
            {
                // Hitting a part marks it pressed and starts its press timing.
                m_MouseDrag = hit.transform.GetComponent<cMouseDrag>();

                m_MouseDrag.IsPressedCursor = true;
                m_MouseDrag.TimeSet();
            }
            else
            {
                //ここからドラッグするとその場により続ける、オブジェクトをドラッグし続ける
                GameObject gm = cSystem.EditMapCameraMgr.m_selectedGameObject;

                // Pressing empty ground with a part selected keeps dragging that part: drag moving
                // on, its colliders on and its collision check off.
                if (gm)
                {
                    cMouseDrag cmd = gm.GetComponent<cMouseDrag>();
                    cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = true;
                    cmd.setBuildColliderFlag(true);
                    cmd.collisionCheck = false;
                }
            }
        }

    }

    // up部分
    public void OnCursorUp() {
        // Releases the part pressed in OnCursorDown.
        if (m_MouseDrag) {

            m_MouseDrag.IsPressedCursor = false;
        }

        // Tells the camera manager that the button went up.
        cSystem.EditMapCameraMgr.m_btnUp = true;

        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
        {
            // In delete mode, a release after the camera moved, over the top-right or top-left
            // corner areas, or in the bottom 127 pixels is ignored. Input.mousePosition starts at
            // the bottom left, so Screen.height − 200 < y is the top band.
            if (cSystem.EditMapCameraMgr.m_firstCameraPositionmoved)
            { 
              return;
            }

			//真ん中の枠の時の処理、
            if ((Screen.width - 100) < Input.mousePosition.x)
            {
                if ((Screen.height - 200) < Input.mousePosition.y)
                {
                    return;
                }
            }

		//左下の纏まり蠢く所は別の処理をさせて欲しされているのでスルー
            if (100 > Input.mousePosition.x)
            {
                if ((Screen.height - 120) < Input.mousePosition.y)
                {
                    return;
                }
            }
			//トップ左右の処理
            if (127 > Input.mousePosition.y)
            {
                return;
            }

            // The part to delete is chosen where it is pressed (OnCursorDown, or the part's own
            // cMouseDrag.OnMouseUp); a release here stores no target.

        }
        else
    {
        // Outside delete mode a release ends the drag of the selected part, stops single move and
        // turns off its colliders.
        GameObject gm = cSystem.EditMapCameraMgr.m_selectedGameObject;

        if (gm)
        {
            cMouseDrag cmd = gm.GetComponent<cMouseDrag>();
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = false;

            cSystem.EditMapCameraMgr.SingleMoveStop();
            cmd.setBuildColliderFlag(false);
        }
    }
    }

    //===============================================================
    /// <summary>
    /// 左上のボタンがおされた時の処理
    /// </summary>
    public void OnButton_LEFT_TOP()
    {
        // The four buttons step (-1,0), (0,1), (0,-1) and (1,0) in cells; nextBuildObject scales
        // the step by the part's size.
        nextBuildObject(-1, 0);
    }

    public void OnButton_RIGHT_TOP()
    {
        nextBuildObject(0, 1);
    }

    public void OnButton_LEFT_BUTTOM()
    {
        nextBuildObject(0, -1);
    }

    public void OnButton_RIGHT_BUTTOM()
    {
        nextBuildObject(1, 0);
    }

	//それ系のボタンをタップした時の処理
    private void nextBuildObject(int nb_x, int nb_y)
    {
        // Adds a copy of the selected part next to it, one part-size away, taking the piece from
        // stock. Nothing happens while any part is still loading.
        if (!checkBuildObjectLoaded())
        {
            return;
        }

        m_beforeObject = null;
        if (cSystem.EditMapCameraMgr.m_selectedGameObject != null)
        {
            m_beforeObject = cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>();

            // Steps scale by the part's width and height: a step of 1 on a 2-wide part moves 2
            // cells.
            nb_x = nb_x * m_beforeObject.width;
            nb_y = nb_y * m_beforeObject.height;
        }

        // Refused with the NG sound when nothing is selected, the part is RED, or the new cell
        // leaves 0..24 on either axis.
        if (m_beforeObject == null || m_beforeObject.colorbase == cMouseDrag.colorType.RED || m_beforeObject.y + nb_y < 0 || m_beforeObject.x + nb_x < 0 || m_beforeObject.x + nb_x >= 25 || m_beforeObject.y + nb_y >= 25)
        {
            OnClickPlaySeNg();

            m_beforeObject = null;
            return;
        }

        // An active cursor mode is switched over to drag mode.
        if (!cSystem.EditMapCameraMgr.m_DragMode)
        {
            if (cSystem.EditMapCameraMgr.m_CursorMode)
            {
                cSystem.EditMapCameraMgr.LRmode = false;
                cSystem.EditMapCameraMgr.m_CursorMode = false;
                cSystem.EditMapCameraMgr.m_DragMode = true;
            }
        }

        int _index = m_beforeObject.index;

		//線路(高架になっている時の処理だ！)
        cMouseDrag.dirType _dirType = cMouseDrag.dirType.TYPE_TOPLINE1;
        // Rails and roads are stocked in a normalised form: elevated rail in its elevated straight
        // form, ground pieces in their straight form, and that form is what is taken from stock. A
        // ground piece's own dir_type is also set to straight.
        if (m_beforeObject.type == cMouseDrag.partsType.TYPE_RAIL || m_beforeObject.type == cMouseDrag.partsType.TYPE_ROAD)
        {
            if (m_beforeObject.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                _index = changeRailDirType(m_beforeObject.index, cMouseDrag.dirType.TYPE_TOPLINE1);
                _dirType = m_beforeObject.dir_type;
            }
            else
            {
                _dirType = m_beforeObject.dir_type;
                m_beforeObject.dir_type = cMouseDrag.dirType.TYPE_LINE;
                _index = changeRailDirType(m_beforeObject.index, cMouseDrag.dirType.TYPE_LINE);
            }
        }

        // No stock of the normalised piece means nothing is added.
        int _id = setPartsCount(null, _index, -1);

        if (_id == -1)
        {
            m_beforeObject = null;
            return;
        }

        setPartsList();

        int _angle = 0;
        int _index_1 = _index;

        // The angle is 0 for a vertical unit step and 90 for a horizontal one. The tests compare
        // with ±1, so a scaled step on a wider piece leaves 0.
        if (m_beforeObject.type == cMouseDrag.partsType.TYPE_RAIL || m_beforeObject.type == cMouseDrag.partsType.TYPE_ROAD)
        {
            if (nb_y == -1)
            {
                _angle = 0;
            }
            if (nb_x == -1)
            {
                _angle = 90;
            }
            if (nb_y == 1)
            {
                _angle = 0;
            }
            if (nb_x == 1)
            {
                _angle = 90;
            }

            // Elevated rail alternates forms: index/10 × 10 + 2 after a TOPLINE1 piece, + 1
            // otherwise. Index 123 gives 122 or 121.
            if (m_beforeObject.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                if (_dirType == cMouseDrag.dirType.TYPE_TOPLINE1)
                {
                    _index_1 = m_beforeObject.index / 10 * 10 + 2;
                }
                else
                {
                    _index_1 = m_beforeObject.index / 10 * 10 + 1;
                }
            }
            else
            {
                _index_1 = _index;
            }
        }

        // Through the constructor's swap, x = selected x + nb_x and y = selected y + nb_y.
        m_buildObject.Add(new BuildObj(_id, _index_1, m_beforeObject.y + nb_y, m_beforeObject.x + nb_x, _angle, false));
        m_buildObject[m_buildObject.Count - 1].selectObject = true;

        // The piece appears when its bundle arrives; the following full load queues the reshape of
        // m_beforeObject.
        setBuildObject_aseetbundle(m_buildObject[m_buildObject.Count - 1], true);
        m_changeObject = true;

        OnClickPlaySeSet();

        setBuildColliderFlag(true);
    }

    // 隣接する線路・道路に合わせて接続形状を変える
    private void changeRoadRailConnect(GameObject _obj) {
        // Reshapes a rail or road piece to match the pieces around it: it marks which of its four
        // neighbours have a joint facing it, chooses straight, curve, T or branch, or cross with
        // an angle, and replaces the piece. Only neighbours of the same sub type count.
        cMouseDrag cm = _obj.GetComponent<cMouseDrag>();
        if (cm.type != cMouseDrag.partsType.TYPE_RAIL && cm.type != cMouseDrag.partsType.TYPE_ROAD) {
            return;
        }

        int kind = cm.index / 10;
        int direction = cm.index % 10;

        // Neighbour offsets: 0 = x−1, 1 = y+1, 2 = y−1, 3 = x+1.
        int[,] vec = new int[4, 2]{ {-1, 0}, {0, 1},
                    {0, -1}, {1, 0}};

        int[] flag = new int [4];

        for (int i = 0; i < 4; i++)
        {
            int _x = cm.x + vec[i,0];
            int _y = cm.y + vec[i,1];

            foreach (BuildObj obj in m_buildObject)
            {
                // m_buildObject holds x and y swapped after DataAggregation, so the neighbour at
                // (_x, _y) is the entry with x == _y and y == _x.
                if (obj.x == _y && obj.y == _x &&
                        cm.sub_type == obj.sub_type)
                {

                    switch (obj.dir_type)
                    {

                    // Straight pieces join along x (0 and 3) when at 90 or 270, and along y (1 and
                    // 2) when at 0 or 180.
                    case cMouseDrag.dirType.TYPE_LINE:
                    case cMouseDrag.dirType.TYPE_TOPLINE1:
                    case cMouseDrag.dirType.TYPE_TOPLINE2:
                        if ((i == 0) || (i == 3))
                        {
                            if (((obj.angle / 90) == 1) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }
                        }
                        if ((i == 1) || (i == 2))
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 2))
                            {
                                flag[i] = 1;
                            }
                        }
                        break;
                    // A cross joins every side.
                    case cMouseDrag.dirType.TYPE_CROSS:
                        flag[i] = 1;
                        break;
                    // Curves join two sides, so each neighbour direction accepts two
                    // quarter-turns. obj.angle / 90 gives 0..3 for 0..270.
                    case cMouseDrag.dirType.TYPE_TOPLINE_CARB1:
                    case cMouseDrag.dirType.TYPE_TOPLINE_CARB2:
                    case cMouseDrag.dirType.TYPE_CARB:

                        if (i == 0)
                        {
                            if (((obj.angle / 90) == 2) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }

                        }
                        else if (i == 1)
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }
                        }
                        else if (i == 2)
                        {
                            if (((obj.angle / 90) == 1) || ((obj.angle / 90) == 2))
                            {
                                flag[i] = 1;
                            }
                        }
                        else if (i == 3)
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 1))
                            {
                                flag[i] = 1;
                            }
                        }
                        break;

                    // Branches and T pieces join three sides, so each direction accepts three
                    // quarter-turns.
                    case cMouseDrag.dirType.TYPE_BRANCH1:
                    case cMouseDrag.dirType.TYPE_BRANCH2:
                    case cMouseDrag.dirType.TYPE_T:

                        if (i == 0)
                        {
                            if (((obj.angle / 90) == 1) || ((obj.angle / 90) == 2) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }

                        }
                        else if (i == 1)
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 2) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }
                        }
                        else if (i == 2)
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 1) || ((obj.angle / 90) == 2))
                            {
                                flag[i] = 1;
                            }
                        }
                        else if (i == 3)
                        {
                            if (((obj.angle / 90) == 0) || ((obj.angle / 90) == 1) || ((obj.angle / 90) == 3))
                            {
                                flag[i] = 1;
                            }
                        }
                        break;
                    }
                }
            }
        }

        // −1 means no joined side was found; the piece is then left as it is.
        int dir_type = -1;
        int _angle = 0;

        // Three joined sides: a road becomes a T and a rail becomes branch 1 or branch 2 at
        // random. The missing side sets the angle: side 3 gives 0, side 2 gives 90, side 0 gives
        // 180, side 1 gives 270.
        if (flag[0] == 1 && flag[1] == 1 && flag[2] == 1 && flag[3] == 0)
        {
            if (cm.type == cMouseDrag.partsType.TYPE_ROAD)
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_T);
            }
            else
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH1);

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH2);
                }
            }
            _angle = 0;
        }
        else if (flag[0] == 1 && flag[1] == 1 && flag[2] == 0 && flag[3] == 1)
        {
            if (cm.type == cMouseDrag.partsType.TYPE_ROAD)
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_T);
            }
            else
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH1);

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH2);
                }
            }
            _angle = 90;
        }
        else if (flag[0] == 0 && flag[1] == 1 && flag[2] == 1 && flag[3] == 1)
        {
            if (cm.type == cMouseDrag.partsType.TYPE_ROAD)
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_T);
            }
            else
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH1);

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH2);
                }
            }
            _angle = 180;
        }
        else if (flag[0] == 1 && flag[1] == 0 && flag[2] == 1 && flag[3] == 1)
        {
            if (cm.type == cMouseDrag.partsType.TYPE_ROAD)
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_T);
            }
            else
            {
                dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH1);

                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_BRANCH2);
                }
            }
            _angle = 270;
        }
        else if (flag[0] == 1 && flag[1] == 1 && flag[2] == 0 && flag[3] == 0)
        {

            // Two adjacent sides make a curve. Elevated rail becomes TOPLINE_CARB1, or
            // TOPLINE_CARB2 when a ground rail shares its cell, and the next lookup then asks for
            // a ground curve. A lookup that finds no template of that type and direction returns
            // its input.
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB1);

            if (cm.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                foreach (BuildObj obj in m_buildObject)
                {
                    if (obj.x == cm.y && obj.y == cm.x && obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL)
                    {
                        dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB2);
                        break;
                    }
                }
            }
            dir_type = changeRailDirType(dir_type, cMouseDrag.dirType.TYPE_CARB);
            _angle = 90;
        }
        else if (flag[0] == 0 && flag[1] == 1 && flag[2] == 0 && flag[3] == 1)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB1);

            if (cm.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                foreach (BuildObj obj in m_buildObject)
                {
                    if (obj.x == cm.y && obj.y == cm.x && obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL)
                    {
                        dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB2);
                        break;
                    }
                }
            }
            dir_type = changeRailDirType(dir_type, cMouseDrag.dirType.TYPE_CARB);
            _angle = 180;
        }
        else if (flag[0] == 0 && flag[1] == 0 && flag[2] == 1 && flag[3] == 1)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB1);

            if (cm.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                foreach (BuildObj obj in m_buildObject)
                {
                    if (obj.x == cm.y && obj.y == cm.x && obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL)
                    {
                        dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB2);
                        break;
                    }
                }
            }
            dir_type = changeRailDirType(dir_type, cMouseDrag.dirType.TYPE_CARB);
            _angle = 270;
        }
        else if (flag[0] == 1 && flag[1] == 0 && flag[2] == 1 && flag[3] == 0)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB1);

            if (cm.sub_type == cMouseDrag.subpartsType.TYPE_EXP_RAIL)
            {
                foreach (BuildObj obj in m_buildObject)
                {
                    if (obj.x == cm.y && obj.y == cm.x && obj.sub_type == cMouseDrag.subpartsType.TYPE_RAIL)
                    {
                        dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_TOPLINE_CARB2);
                        break;
                    }
                }
            }
            dir_type = changeRailDirType(dir_type, cMouseDrag.dirType.TYPE_CARB);
            _angle = 0;
        }
        else if (flag[0] == 1 && flag[1] == 1 && flag[2] == 1 && flag[3] == 1)
        {
            // All four sides make a cross.
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_CROSS);
            _angle = 0;
        }
        else if (flag[0] == 1)
        {
            // One side, or two opposite sides, give a straight piece: 90 when a joined side is on
            // the x axis, 0 when only y-axis sides join.
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_LINE);
            _angle = 90;
        }
        else if (flag[1] == 1)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_LINE);
            _angle = 0;
        }
        else if (flag[2] == 1)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_LINE);
            _angle = 0;
        }
        else if (flag[3] == 1)
        {
            dir_type = changeRailDirType(cm.index, cMouseDrag.dirType.TYPE_LINE);
            _angle = 90;
        }

        // The entry with the same id is replaced by one with the chosen index and angle, the old
        // object is erased and the new prefab requested; Notify's completion check runs again when
        // it arrives.
        if (dir_type >= 0)
        {
            for (int i = 0; i < m_buildObject.Count; i++)
            {
                if (m_buildObject[i].id == cm.id)
                {
                    m_buildObject.RemoveAt(i);
                    break;
                }
            }
            m_buildObject.Add(new BuildObj(cm.id, dir_type, cm.y, cm.x, _angle, false));

            EraseObject(_obj);
            setBuildObject_aseetbundle(m_buildObject[m_buildObject.Count - 1], false);
            setBuildColliderFlag(true);
        }
    }

    /// <summary>
    /// Finds the catalogue template that has the same parts type as index and the wanted direction,
    /// and returns its index, or index itself when none exists. The parts types are compared as the
    /// records the database returns, and an empty template list always returns index.
    /// </summary>
    private int changeRailDirType(int index, cMouseDrag.dirType dir_type)
    {
        foreach (BuildObj obj in m_buildObjectBase)
        {
            cServerConnectManager.cHomeLayoutParts obj1 = cSystem.DatabaseMgr.GetHomeLayoutParts(index);
            cServerConnectManager.cHomeLayoutPartsTypes eve1 = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(obj1.parts_type);

            cServerConnectManager.cHomeLayoutParts obj2 = cSystem.DatabaseMgr.GetHomeLayoutParts(obj.index);
            cServerConnectManager.cHomeLayoutPartsTypes eve2 = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(obj2.parts_type);

            if (eve1 == eve2 && obj.dir_type == dir_type)
            {
                return obj.index;
            }

        }
        return index;
    }


    /// <summary>
    /// Resets every placed part except the selection to WHITE.
    /// </summary>
    private void ClearAllObjectColor()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            if (drop != cSystem.EditMapCameraMgr.m_selectedGameObject)
            {
                cMouseDrag cm = drop.GetComponent<cMouseDrag>();
                cm.colorbase = cMouseDrag.colorType.WHITE;
            }
        }
    }
    #region ボタン処理

    /// <summary>
    /// Turns the selected part 90 degrees around Y, recomputes station stops, rebuilds
    /// m_buildObject from the scene and reruns the overlap check. A selected part has to exist; it
    /// is not checked.
    /// </summary>
    public void OnButton_rotate()
    {
        Vector3 rotate_3 = new Vector3(0, 90, 0);
        cSystem.EditMapCameraMgr.m_selectedGameObject.transform.Rotate(rotate_3);

        checkStationStopArea();

        DataAggregation();
        setBuildColliderFlag(true);
        m_changeObject = true;

        OnClickPlaySeRotate();

        cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>().objectSettingOverCheck(0, 0);
        cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>().collisionCheck = false;
        cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>().collisionCheck_RotationCheck = 1;

        ClearAllObjectColor();
    }

    /// <summary>
    /// Returns the selected part to stock and removes it from the map. Update also calls it for
    /// delete mode.
    /// </summary>
    public void OnButton_return()
    {

        if (cSystem.EditMapCameraMgr.m_selectedGameObject == null)
        {
            return;
        }

        cMouseDrag cm = cSystem.EditMapCameraMgr.m_selectedGameObject.GetComponent<cMouseDrag>();
        // A positive count stocks the normalised form under the part's own id, so that id is used
        // again when the piece is placed again.
        setPartsCount(cm, cm.index, 1);
        setPartsList();

        // Erasing comes before aggregation so the rebuilt list no longer holds the part.
        EraseObject(cSystem.EditMapCameraMgr.m_selectedGameObject);
        cSystem.EditMapCameraMgr.m_selectedGameObject = null;

        checkStationStopArea();

        DataAggregation();

        // Back to move mode, which lets the shop open again.
        m_mode = buildingMode.MODE_MOVE;

        cSystem.EditMapCameraMgr.SingleMoveStop();
        m_buttonScreen.SetActive(false);

        setBuildColliderFlag(true);
        m_changeObject = true;

        OnClickPlaySeNg();

        ClearAllObjectColor();
        cSystem.EditMapCameraMgr.m_DragMode = false;
    }

    /// <summary>
    /// Confirms the selected part: stops are recomputed only in LR mode, the list is rebuilt from
    /// the scene, and the piece's joints are reshaped before the selection is cleared.
    /// </summary>
    public void OnButton_set()
    {
        if (!cSystem.EditMapCameraMgr.m_selectedGameObject)
        {
            return;
        }

        if (cSystem.EditMapCameraMgr.LRmode)
        {
            checkStationStopArea();
        }

        // DataAggregation has to come first, because changeRoadRailConnect reads m_buildObject in
        // its rebuilt, swapped form.
        DataAggregation();

        changeRoadRailConnect(cSystem.EditMapCameraMgr.m_selectedGameObject);

        m_mode = buildingMode.MODE_MOVE;

        cSystem.EditMapCameraMgr.SingleMoveStop();
        m_buttonScreen.SetActive(false);
        cSystem.EditMapCameraMgr.m_selectedGameObject = null;

        setBuildColliderFlag(true);

        cSystem.EditMapCameraMgr.m_btnUp = false;
        cSystem.EditMapCameraMgr.m_CursorMode = false;
        m_DownFlag = false;
        m_changeObject = true;

        OnClickPlaySeSet();

        cSystem.EditMapCameraMgr.m_DragMode = false;
    }

    /// <summary>
    /// Refused while a part is selected. Colliders stay off while the popup is open.
    /// </summary>
    public void OnButton_AllDelete()
    {
        if (cSystem.EditMapCameraMgr.m_selectedGameObject)
        {
            return;
        }

        setBuildColliderFlag(false);

        // First callback: NG sound and colliders back on. Second: return every real part (id ≥ 0)
        // to stock, erase it and rebuild the lists. Third: nothing.
        m_deleteAll_pop.GetComponent<cSelnoriaPopup>().Open(null, () => {
            OnClickPlaySeNg();
            setBuildColliderFlag(true);
        }, () => {

            OnClickPlaySeOk();

            GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
            foreach (var drop in objs)
            {
                cMouseDrag cm = drop.GetComponent<cMouseDrag>();

				//そのもののID
				if (cm.id >= 0)
                {

					//パーツ配置カウントセットだから、倉庫に戻します。
					setPartsCount (cm, cm.index, 1);

					//ここでオブジェクト削除を行います。
                    EraseObject(cm.gameObject);
                }
            }

            m_mode = buildingMode.MODE_MOVE;
            checkStationStopArea();
            DataAggregation();
            m_changeObject = true;

            setPartsList();
            setBuildColliderFlag(true);

            cSystem.SetBehaviorLog(1000003, "レイアウトモード：一括削除");
        }, () => {
            //noの処理(何もしなくて良いんかな、トリガーしか貼ってないしええやろ)
        }, "すべての配置パーツを倉庫に戻します。よろしいですか？");
    }

    /// <summary>
    /// 
    /// セーブボタン
    /// 
    /// </summary>
    public void OnButton_Save()
    {

        // With a selection, Save only pushes the FSM.
        if (cSystem.EditMapCameraMgr.m_selectedGameObject)
        {
            TransitionFSM("TRANSITION");
            return;
        }

        setBuildColliderFlag(false);

        bool noSaveFlag = false;
        // Any BLUE part blocks saving, and the m_NoSave popup asks to delete or move the
        // overlapping parts.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            cMouseDrag cm = drop.GetComponent<cMouseDrag>();

            if (cm.colorbase == cMouseDrag.colorType.BLUE)
            {
                noSaveFlag = true;
                break;
            }
        }


        if (noSaveFlag)
        {

            m_NoSave.GetComponent<cSelnoriaPopup>().Open (null, () => {

            }, () => {
                OnClickPlaySeOk();
                TransitionFSM ("TRANSITION");
                setBuildColliderFlag(true);

                return;
            }, () => {

            }, "重複しているオブジェクトがあります。\n削除するか移動させて下さい。");

        }
        else
        {
            // The second callback sends the layout; the LayoutUpdate reply clears m_changeObject.
            m_save_pop.GetComponent<cSelnoriaPopup>().Open(null, () => {
                OnClickPlaySeNg();
                TransitionFSM("TRANSITION");
                setBuildColliderFlag(true);
            }, () => {
                OnClickPlaySeOk();
                SaveLayoutData();
                setBuildColliderFlag(true);
            }, () => {

            }, "現在のレイアウトを保存します。\nよろしいですか？");
        }
    }

    /// <summary>
    /// 
    /// ロードボタン
    /// 
    /// </summary>
    public void OnButton_Load()
    {

        if (cSystem.EditMapCameraMgr.m_selectedGameObject)
        {
            TransitionFSM("TRANSITION");
            return;
        }

        setBuildColliderFlag(false);

        // Callbacks one to three load layout slots 1 to 3, and the fourth cancels. Loading clears
        // the map and templates, sets m_layout_id so a later save writes the same slot, and
        // requests the layout; the LayoutGet reply rebuilds everything. m_buildParts is kept.
        m_load_pop.GetComponent<cSelnoriaPopup>().Open (null, () => {
            OnClickPlaySeOk ();
            m_loading.SafeSetActivate (true);
            ClearLayoutData();
            m_layout_id = 1;
            cSystem.ServerMgr.Connect_LayoutGet(this, cSystem.PrefMgr.UserData.Basic.UserId, m_layout_id);
            TransitionFSM("TRANSITION");
            setBuildColliderFlag (true);
        }, () => {
            OnClickPlaySeOk();
            m_loading.SafeSetActivate(true);
            ClearLayoutData();
            m_layout_id = 2;
            cSystem.ServerMgr.Connect_LayoutGet(this, cSystem.PrefMgr.UserData.Basic.UserId, m_layout_id);
            TransitionFSM("TRANSITION");
            setBuildColliderFlag(true);
        }, () => {
            OnClickPlaySeOk();
            m_loading.SafeSetActivate(true);
            ClearLayoutData();
            m_layout_id = 3;
            cSystem.ServerMgr.Connect_LayoutGet(this, cSystem.PrefMgr.UserData.Basic.UserId, m_layout_id);
            TransitionFSM("TRANSITION");
            setBuildColliderFlag(true);
        }, () => {

            OnClickPlaySeNg();
            TransitionFSM("TRANSITION");
            setBuildColliderFlag (true);
        }, "読み込むレイアウトを選択してください。");
        
    }

    /// <summary>
    /// Empties both lists and erases every part, hidden Respawn templates included. InitBuildObject
    /// rebuilds the templates when the reply arrives.
    /// </summary>
    private void ClearLayoutData()
    {
        m_buildObjectBase.Clear();
        m_buildObject.Clear();

        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            EraseObject(drop);
        }
        objs = GameObject.FindGameObjectsWithTag("Respawn");
        foreach (var drop in objs)
        {
            EraseObject(drop);
        }
    }

    /// <summary>
    /// マイホームに戻りますか？の処理
    /// </summary>
    public void OnButton_GoTopReary()
    {
        // First callback pushes BACK, second TRANSITION, third nothing.
        setBuildColliderFlag(false);
        m_goTopRealy.GetComponent<cSelnoriaPopup>().Open (null, () => {
            OnClickPlaySeNg();
            TransitionFSM ("BACK");
            setBuildColliderFlag (true);
        }, () => {
            OnClickPlaySeOk();
            TransitionFSM("TRANSITION");
            setBuildColliderFlag(true);
        }, () => {

        }, "編集を反映せずにホーム画面へ\n戻りますか？");
    }

	//一応残しておこう
	//鉄道、道路の評価触覚のチェック
    private void circleCheck(int _x, int _y)
    {
        // Reshapes every part found in the four cells next to (_x, _y) by calling
        // changeRoadRailConnect on it. It compares cMouseDrag x and y directly, not the swapped
        // list.
        int[,] vec = new int[4, 2]{ {-1, 0}, {0, 1}, 
									{0, -1}, {1, 0}};

        int[] flag = new int [4];
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");

        for (int i = 0; i < 4; i++)
        {
            int _x1 = _x + vec[i, 0];
            int _y1 = _y + vec[i, 1];

            foreach (GameObject drop in objs)
            {
                if (drop != null)
                {
                    cMouseDrag cm = drop.GetComponent<cMouseDrag>();

                    if (cm.x == _x1 && cm.y == _y1)
                    {
                        changeRoadRailConnect(cm.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Toggles delete mode only while the button screen is hidden.
    /// </summary>
    public void OnButton_DeleteMode()
    {
        if (!m_buttonScreen.activeSelf)
        {
            cSystem.EditMapCameraMgr.m_deleteObjectMode = !cSystem.EditMapCameraMgr.m_deleteObjectMode;

            changeDeleteModeButton();
        }
    }

    /// <summary>
    /// Swaps the delete button's sprite: edit_btn_10 in delete mode, edit_btn_04 otherwise. A
    /// sprite that is not found leaves the image as it is.
    /// </summary>
    private void changeDeleteModeButton()
    {
        Image _targetImageEdit = GameObject.Find("Canvas/TopUI/Button_DeleteMode").GetComponent<Image>();

        if (cSystem.EditMapCameraMgr.m_deleteObjectMode)
        {
            Sprite resColorBack = SetAtlasData("edit_btn_10");
            if (resColorBack != null && _targetImageEdit != null)
            {

                _targetImageEdit.sprite = resColorBack;
                _targetImageEdit.SetNativeSize();

            }
        }
        else
        {
            Sprite resColorBack = SetAtlasData("edit_btn_04");
            if (resColorBack != null && _targetImageEdit != null)
            {


                _targetImageEdit.sprite = resColorBack;
                _targetImageEdit.SetNativeSize();
            }
        }
    }


    #endregion
    //===============================================================

    public void OnCheckRayOut()
    {
        //かちゃかちゃしない。
        if (!cSystem.EditMapCameraMgr.m_finish_loading_map)
        {
            // BACK until the map has loaded, then TRANSITION.
            TransitionFSM("BACK");
        }
        else
        {
            TransitionFSM("TRANSITION");
        }
    }

    /// <summary>
    /// マイホームに戻る関連の処理
    /// </summary>
    public void OnTopCheck()
    {
        // Leaving layout mode: BACK before the map has loaded or while a part is selected.
        // Otherwise a BLUE part opens m_NoSave, unsaved edits open m_goTop_pop, and an unchanged
        // map pushes TRANSITION.
        if (!cSystem.EditMapCameraMgr.m_finish_loading_map)
        {
            TransitionFSM("BACK");
            return;
        }

        if (cSystem.EditMapCameraMgr.m_selectedGameObject != null)
        {
            TransitionFSM("BACK");
            return;
        }

        // Colliders stay off while any popup below is open.
        setBuildColliderFlag(false);


        bool noSaveFlag = false;
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            cMouseDrag cm = drop.GetComponent<cMouseDrag>();

            if (cm.colorbase == cMouseDrag.colorType.BLUE)
            {
                noSaveFlag = true;
                break;
            }
        }

        if (noSaveFlag)
        {

            m_NoSave.GetComponent<cSelnoriaPopup>().Open (null, () => {

            }, () => {
                OnClickPlaySeOk ();
                TransitionFSM ("BACK");
                setBuildColliderFlag (true);
                return;
            }, () => {

            }, "重複しているオブジェクトがあります。\n削除するか移動させて下さい。");

        }
        else if (m_changeObject)
        {
            // First callback asks whether to leave without saving, second saves, third goes back.
            m_goTop_pop.GetComponent<cSelnoriaPopup>().Open (null, () => {
                OnClickPlaySeOk ();
                OnButton_GoTopReary ();

            }, () => {
                OnClickPlaySeOk();
                SaveLayoutData();
            }, () => {
                OnClickPlaySeNg();
                TransitionFSM("BACK");
                setBuildColliderFlag(true);

            }, "レイアウトが編集されています。\n編集を反映してホーム画面へ\n戻りますか？");
        }
        else
        {
            TransitionFSM("TRANSITION");
        }

    }

    /// <summary>
    /// サーバーにレイアウトデータを送信
    /// </summary>
    private void SaveLayoutData()
    {

        // Sends one list holding both placed parts and stock. Placed parts (id ≥ 0) carry
        // m_layout_id and their cell; stock carries layout_id 0 and cell (0, 0), which
        // InitLayoutBuildObject reads back as stock.
        m_loading.SafeSetActivate(true);

        List<cServerConnectManager.cSendLayoutPartsData> parts_data = new List<cServerConnectManager.cSendLayoutPartsData>();

        foreach (BuildObj obj in m_buildObject)
        {
            if (obj.id >= 0)
            {
                cServerConnectManager.cSendLayoutPartsData data = new cServerConnectManager.cSendLayoutPartsData();
                data.id = obj.id;
                data.layout_id = m_layout_id;
                data.parts_id = obj.index;
                data.x = obj.x;
                data.y = obj.y;
                data.angle = obj.angle;

                parts_data.Add(data);
            }
        }

        foreach (BuildParts obj in m_buildParts)
        {
            cServerConnectManager.cSendLayoutPartsData data = new cServerConnectManager.cSendLayoutPartsData();
            data.id = obj.id;
            data.layout_id = 0;
            data.parts_id = obj.index;
            data.x = 0;
            data.y = 0;
            data.angle = 0;

            parts_data.Add(data);
        }
        //ビヘイビアログ
        cSystem.SetBehaviorLog(1000002, "レイアウトモード：編集を反映");

        // The LayoutUpdate reply in Notify clears m_changeObject and pushes TRANSITION.
        cSystem.ServerMgr.Connect_LayoutUpdate(this, cSystem.PrefMgr.UserData.Basic.UserId, parts_data);

    }


    /// <summary>
    /// True only when every entry's asset has arrived; an empty list counts as loaded.
    /// </summary>
    public bool checkBuildObjectLoaded()
    {

        foreach (BuildObj obj in m_buildObject)
        {
            if (obj.loaded == false)
            {
                return false;
            }
        }
        return true;
    }

    public void OnTop()
    {
        cSystem.SceneCtrl.LoadLevel("Main", true);
    }


    /// <summary>
    /// Turns every BoxCollider of tagged parts on or off. Turning off skips the selected part, so
    /// it can still be hit.
    /// </summary>
    public void setBuildColliderFlag(bool flag)
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            if (!flag && (drop == cSystem.EditMapCameraMgr.m_selectedGameObject))
            {
                continue;
            }

            BoxCollider[] cols = drop.gameObject.GetComponents<BoxCollider>();
            foreach (BoxCollider _col in cols)
            {
                _col.enabled = flag;
            }
        }
    }

    #region データ整形

    /// <summary>
    /// Rebuilds m_buildObject from the scene's ObjectBuilding objects, dropping hidden templates
    /// and erased parts. Each part keeps its id, index, cell, angle and stop flag and is marked
    /// loaded. Since BuildObj stores its third argument in y, each entry holds the scene x in y and
    /// the scene y in x. Production data and selectObject are not carried over.
    /// </summary>
    public void DataAggregation()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        m_buildObject.Clear();

        foreach (var drop in objs)
        {
            cMouseDrag cm = drop.GetComponent<cMouseDrag>();

            m_buildObject.Add(new BuildObj(cm.id, cm.index, cm.x, cm.y, cm.angle, cm.trainstop));
            m_buildObject[m_buildObject.Count - 1].loaded = true;
        }
    }

    #endregion
    //===============================================================

    #region パネル関連

    public void OnPanelButton(int tab_num)
    {
        // Tabs 1 to 5 select rail, building, nature, road and ETC. Any other number turns every
        // tab off and keeps the current group.
        int[] tabFlag = new int[5];

        switch (tab_num)
        {
            case 1:
                m_selectPartsTab = cMouseDrag.partsType.TYPE_RAIL;
                tabFlag[0] = 1;
                break;
            case 2:
                m_selectPartsTab = cMouseDrag.partsType.TYPE_BUILDING;
                tabFlag[1] = 1;
                break;
            case 3:
                m_selectPartsTab = cMouseDrag.partsType.TYPE_NATURE;
                tabFlag[2] = 1;
                break;
            case 4:
                m_selectPartsTab = cMouseDrag.partsType.TYPE_ROAD;
                tabFlag[3] = 1;
                break;
            case 5:
                m_selectPartsTab = cMouseDrag.partsType.TYPE_ETC;
                tabFlag[4] = 1;
                break;
        }

        for (int i = 0; i < 5; i++)
        {
            string on_off = "off";
            Image _targetImageTab = m_buttonPanelTab[i].GetComponent<Image>();
            if (tabFlag[i] == 1)
            {
                on_off = "on";
            }

            // Tab i shows sprite shop_tab_on_0i or shop_tab_off_0i; tab 3 selected gives
            // shop_tab_on_03.
            Sprite resColorBack = SetAtlasData("shop_tab_" + on_off + "_0" + (i + 1));
            if (resColorBack != null)
            {
                _targetImageTab.sprite = resColorBack;
                _targetImageTab.SetNativeSize();
            }
        }

        setPartsList();
    }


    /// <summary>
    /// リソースからSpriteを検索し差し替える
    /// </summary>
    /// <param name="SpriteName">Sprite名 パスが通っているものは、 設置したいSpriteAtlas/OverrideSpriteAtlasを作っておいて下さい。</param>
    // Sprite Atlasを生成
    public Sprite SetAtlasData(string SpriteName)
    {
        // Loads every sprite under Texture/UI/atlas/EditMap once, then finds one by exact name;
        // null when absent.
        if (m_atlasTexture == null)
        {
            m_atlasTexture = Resources.LoadAll<Sprite>("Texture/UI/atlas/EditMap");
        }
        //Atlas配列の要素のなかから、探しているスプライト名と一致するものを探し変数へ格納する
        return Array.Find(m_atlasTexture, (Sprite sprite) => sprite.name.Equals(SpriteName));
    }



    // Sprite Atlasを生成
    public Sprite SetAtlasHomeData(string SpriteName)
    {
        // Same lookup on Texture/UI/atlas/HomeUI.
        if (m_atlasHomeTexture == null)
        {
            m_atlasHomeTexture = Resources.LoadAll<Sprite>("Texture/UI/atlas/HomeUI");
        }
        //Atlas配列の要素のなかから、探しているスプライト名と一致するものを探し変数へ格納する
        return Array.Find(m_atlasHomeTexture, (Sprite sprite) => sprite.name.Equals(SpriteName));
    }

    /// <summary>
    /// Stock ledger. A positive count returns a piece (obj must be non-null; rails and roads are
    /// normalised first) and gives 0. A negative count takes the first entry with this exact index
    /// and gives its id, or -1 if none. Zero gives how many entries have the index.
    /// </summary>
    public int setPartsCount(cMouseDrag obj, int index, int count)
    {
        int _id = 0;
        if (count > 0)
        {

            if (obj.type == cMouseDrag.partsType.TYPE_RAIL || obj.type == cMouseDrag.partsType.TYPE_ROAD)
            {
                // Normalised to straight, then to elevated straight, so returned pieces group with
                // others of their kind in setPartsList.
                index = changeRailDirType(index, cMouseDrag.dirType.TYPE_LINE);
                index = changeRailDirType(index, cMouseDrag.dirType.TYPE_TOPLINE1);
            }

            m_buildParts.Add(new BuildParts(obj.id, index));

        }
        else if (count < 0)
        {
            bool flag = false;

            for (int i = 0; i < m_buildParts.Count; i++)
            {
                if (m_buildParts[i].index == index)
                {
                    _id = m_buildParts[i].id;
                    m_buildParts.RemoveAt(i);
                    flag = true;
                    break;
                }
            }

            if (!flag)
            {
                return -1;
            }
            
        }
        else if (count == 0)
        {
            for (int i = 0; i < m_buildParts.Count; i++)
            {
                if (m_buildParts[i].index == index)
                {
                    _id++;
                }
            }
        }

        return _id;
    }
    #endregion
    //===============================================================

    #region クリエイトモード関連

    private void CreateBackGround()
    {
        // Binds the background prefab to HomeScreen/Background. Everything after it, the server
        // request included, waits for the load callback.
        string asset_bundle_name = "editmap/bg/edit_bg";
        string asset_name = "edit_bg";
        var binder = m_homeScreen.Child("Background").AddComponent<cModelAutoBind>();
        binder.AssetBundleName = asset_bundle_name.ToLower();
        binder.AssetName = asset_name;
        binder.OnLoadFinished = () => {

            // Home and friend views hide Grid and BG_ortho; layout mode hides BG_pers.
            if (m_cMode != createMode.RAYOUT)
            {
                binder.gameObject.Child(asset_name + "(Clone)").transform.SetPosition(new Vector3(MAP_OFFSET_X, 0f, MAP_OFFSET_Y));
                binder.gameObject.Child(asset_name + "(Clone)/Grid").SetActive(false);
                binder.gameObject.Child(asset_name + "(Clone)/BG_ortho").SetActive(false);
            }
            else
            {
                binder.gameObject.Child(asset_name + "(Clone)").transform.SetPosition(new Vector3(MAP_OFFSET_X, 0f, MAP_OFFSET_Y));
                binder.gameObject.Child(asset_name + "(Clone)/BG_pers").SetActive(false);
            }

            // The sky is found by full path, so the background has to stay under
            // HomeScreen/Background.
            bg_Sky = GameObject.Find("HomeScreen/Background/edit_bg(Clone)/Sky");


            // MAIN asks for slot m_layout_id (1 at start), FRIEND for the friend's layout, and
            // layout mode for the parts list; Notify handles each reply.
            if(m_cMode == createMode.MAIN) {
                cSystem.ServerMgr.Connect_LayoutGet(this, cSystem.PrefMgr.UserData.Basic.UserId, m_layout_id);
            } else if(m_cMode == createMode.FRIEND) {
                cSystem.ServerMgr.Connect_FriendLayoutGet (this, cSystem.PrefMgr.UserData.Basic.UserId, cSceneFriendHome.m_friendhome_data.friend_user_id);
            } else {
                cSystem.ServerMgr.Connect_LayoutPartsGet(this, cSystem.PrefMgr.UserData.Basic.UserId);
            }


		};
    }

    /// <summary>
    /// Opens the shop only in MODE_MOVE: pushes SHOP, instantiates the ShopUI prefab under the
    /// canvas and logs rank and currencies.
    /// </summary>
    public void OnSetShopUI()
    {
        if ((int)m_mode != (int)buildingMode.MODE_MOVE)
        {
            return;
        }

        TransitionFSM("SHOP");

        GameObject shop_prefab = Instantiate((GameObject)Resources.Load("Prefab/UI/ShopUI"));
        shop_prefab.SafeSetParent(Canvas.transform);

		//ビヘイビアログ
		string s_log = string.Format ("レイアウトショップ：遷移_rank [{0}] IC[{1}] coin[{2}] friend_p[{3}]",
			cSystem.PrefMgr.UserData.Basic.Rank,
			cSystem.PrefMgr.UserData.Basic.Icoca,
			cSystem.PrefMgr.UserData.Basic.Coin, 
			cSystem.PrefMgr.UserData.Basic.FriendPoint);
		cSystem.SetBehaviorLog(1001001, s_log);
    }

    /// <summary>
    /// Bought parts join stock at the end, which OnShopPartsSet relies on.
    /// </summary>
    public void ShopAddParts(cServerConnectManager.cReceiveLayoutPartsBuy obj)
    {
        for (int i = 0; i < obj.parts_data.Length; i++)
        {
            m_buildParts.Add(new BuildParts(obj.parts_data[i].id, obj.parts_data[i].parts_id));
        }

        setPartsList();
    }

    /// <summary>
    /// Counts stock and map entries whose parts type matches parts_id's. Layout mode's hidden
    /// templates sit in m_buildObject until the first DataAggregation, so they are counted until
    /// then.
    /// </summary>
    public int CheckShopPartsId(int parts_id)
    {
        int load_num = 0;

        cServerConnectManager.cHomeLayoutParts elm_user_parts = cSystem.DatabaseMgr.GetHomeLayoutParts(parts_id);

        if (m_buildParts != null)
        {
            for (int i = 0; i < m_buildParts.Count; i++)
            {

                cServerConnectManager.cHomeLayoutParts elm = cSystem.DatabaseMgr.GetHomeLayoutParts(m_buildParts[i].index); if (elm.parts_type == elm_user_parts.parts_type)
                {
                    load_num++;
                }
            }
        }

        if (m_buildObject != null)
        {
            for (int i = 0; i < m_buildObject.Count; i++)
            {
                cServerConnectManager.cHomeLayoutParts elm = cSystem.DatabaseMgr.GetHomeLayoutParts(m_buildObject[i].index);
                if (elm.parts_type == elm_user_parts.parts_type)
                {
                    load_num++;
                }
            }
        }

        return load_num;
    }

    /// <summary>
    /// Places the newest stock entry, which after ShopAddParts is the last part bought.
    /// </summary>
    public void OnShopPartsSet()
    {

        setPaneltoFieldParts(m_buildParts[m_buildParts.Count - 1]);

    }

    public void OnPMTransition()
    {
        TransitionFSM("TRANSITION");
    }

    public void OnPMBack()
    {
        TransitionFSM("BACK");
    }

    #endregion
    //===============================================================

    #region モデルオブジェクト生成関連

    private void CreateModel(string asset_bundle_name, string asset_name, GameObject target, int index, int x, int y, int dir, int type, float scale = 1.0f)
    {
        // Adds a model binder to target. When loaded, its first child becomes train_model, the
        // name every train loop looks up; it is reset to local zero and scale 1, turned 90 degrees
        // if dir is 1, and gets cEditMapTrain with the given type.
        if ((asset_bundle_name != null) && (target != null))
        {
            var binder = target.AddComponent<cModelAutoBind>();
            binder.AssetBundleName = asset_bundle_name.ToLower();
			binder.AssetName = asset_name;
			binder.IsResetTransform = true;
            binder.OnLoadFinished = () =>
            {



                GameObject gm = target.transform.GetChild(0).gameObject;
                gm.name = "train_model";

                if (dir == 1)
                {
                    gm.transform.SetLocalAngle(new Vector3(0, 90, 0));
                }
                gm.transform.SetLocalPositionX(0);
                gm.transform.SetLocalPositionZ(0);
                gm.transform.SetLocalPositionY(0);

                gm.transform.localScale = VEC3.New(1f);
	

                gm.SetActive(true);

                gm.AddComponent<cEditMapTrain>();
                gm.GetComponent<cEditMapTrain>().enabled = true;

                gm.GetComponent<cEditMapTrain>().m_train_type = type;

                // Each finished model counts toward m_load_cnt_max; Update starts trains once they
                // match.
                m_load_cnt++;
            };

        }
    }


    #endregion

    #region ゲームオブジェクト関連


    /// <summary>
    /// Walks every descendant of tr, but not tr itself, and moves those carrying a ParticleSystem
    /// to the named layer.
    /// </summary>
    private void ChangeTranseFormLayer(Transform tr, string str)
    {
        foreach (Transform child in tr)
        {

            ParticleSystem pSystem = child.gameObject.GetComponent<ParticleSystem>();
            if (pSystem != null)
            {
                child.gameObject.layer = LayerMask.NameToLayer(str);
            }
            ChangeTranseFormLayer(child, str);
        }
    }

    #endregion
    //===============================================================

    #region ロジック関連

    public override bool Notify(cMonoBehaviourEx subject)
    {
        // 特定のインスタンスからのメッセージか判別、同一クラスが複数ある場合はインスタンスを１つずつ判別する。
        if (subject && (subject.SubjectData != null))
        {
            // Bundle arrivals: audio prefabs are registered with the audio manager, and ones named
            // bgm* are also played at once on the Main snapshot. Any other prefab is instantiated
            // and paired with a map entry.
            if (subject is cAssetBundleManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    var data = subject.SubjectData[i];
                    switch ((cnxDefine.eSendType)data.Command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            {
                                var go = data.Argument[0] as GameObject;
                                if (go)
                                {
                                    if (go.GetComponent<AudioSource>())
                                    {
                                        //サウンドマネージャに登録
                                        AudioSource _as = go.GetComponent<AudioSource>();
                                        //Audio情報取得
                                        if (_as.name.StartsWith("bgm"))
                                        {
                                            cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0.0f);
                                            cSystem.AudioMgr.ActiveListener(true);
                                            cSystem.AudioMgr.RegisterDirect(_as);
                                            cSystem.AudioMgr.PlayBGM(_as.name, 0.0f, 0.0f);
                                        }
                                        else
                                        {
                                            cSystem.AudioMgr.RegisterDirect(_as);
                                        }
                                    }
                                    else
                                    {
                                        int count = 0;
                                        // Instantiated copies are named <asset>(Clone), which is
                                        // how the loop below finds their entry.
                                        go = Instantiate(go) as GameObject;

                                        foreach (var elm in m_buildObject)
                                        {
                                            
                                            var asset = cSystem.DatabaseMgr.GetHomeLayoutParts(elm.index);
                                            string asset_bundle_name = "editmap/mapchip/" + asset.data_name;
                                            string asset_name = asset.data_name;

                                            if (go.name == (asset_name + "(Clone)"))
                                            {
                                                // The first unloaded entry with this name takes the
                                                // object; when several parts share a prefab, each
                                                // arrival fills the next one.
                                                if (!elm.loaded)
                                                {
                                                    elm.loaded = true;
                                                    go.transform.parent = m_homeScreen.Child("Background").transform.parent;
                                                    cUtility.ReattachRendererShader(go, true, true);
                                                    // Integer halves: width 3 gives 1, so the offset is
                                                    // 1 × 0.375 / 2 = 0.1875, and width 1 gives 0. A
                                                    // 1-wide part at x 4 sits at 13.5 + 1.5 = 15.0.
                                                    float _wi = elm.width / 2;
                                                    float _hi = elm.height / 2;
                                                    go.transform.SetLocalPositionX(CHIP_OFFSET_X + elm.x * CHIP_Y + _wi * CHIP_Y / 2);
                                                    go.transform.SetLocalPositionZ(CHIP_OFFSET_Y + elm.y * CHIP_X + _hi * CHIP_Y / 2);
                                                    cMouseDrag cm = go.AddComponent<cMouseDrag>();

                                                    // cMouseDrag is enabled only in layout mode, so
                                                    // parts cannot be dragged in home or friend view.
                                                    if(m_cMode == createMode.RAYOUT) {
                                                        go.GetComponent<cMouseDrag> ().enabled = true;
                                                    }
                                                    else {
                                                        go.GetComponent<cMouseDrag> ().enabled = false;
                                                    }

                                                    // The scene object gets the entry's fields;
                                                    // DataAggregation later reads them back from here.
                                                    cm.id = elm.id;
                                                    cm.index = elm.index;
                                                    cm.x = elm.x;
                                                    cm.y = elm.y;
                                                    cm.width = elm.width;
                                                    cm.height = elm.height;
                                                    cm.angle = elm.angle;
                                                    cm.type = elm.type;
                                                    cm.sub_type = elm.sub_type;
                                                    cm.dir_type = elm.dir_type;
													cm.trainstop = elm.trainstop;

                                                    if (go.transform.childCount > 0)
                                                    {
                                                        ChangeTranseFormLayer(go.transform, "Train3D");
                                                    }

                                                    // A Rigidbody without gravity goes on each part;
                                                    // Unity reports trigger contacts only when a
                                                    // Rigidbody is involved.
                                                    go.AddComponent<Rigidbody>();
                                                    Rigidbody rigidbody = go.GetComponent<Rigidbody>();
                                                    rigidbody.useGravity = false;
                                                    // Parts 106, 75 and 74 get custom trigger boxes;
                                                    // every other part gets one fitted box.
                                                    if (elm.index == 106)
                                                    {
                                                        go.AddComponent<BoxCollider>();
                                                        BoxCollider box = go.GetComponent<BoxCollider>();
                                                        box.isTrigger = true;
                                                        // One box 0.05 narrower on x and z and 0.75 high.
                                                        box.size = new Vector3(box.size.x - 0.05f, 0.75f, box.size.z - 0.05f);
                                                    }
                                                    else if (elm.index == 75)
                                                    {
                                                        // Two boxes: the first moved +0.1875 on x and
                                                        // narrowed by one cell plus 0.05; the second moved
                                                        // one cell toward −x, raised 0.1 and a third as
                                                        // wide.
                                                        BoxCollider box2 = go.AddComponent<BoxCollider>();
                                                        box2.isTrigger = true;
                                                        box2.center = new Vector3(box2.center.x + 0.1875f, box2.center.y, box2.center.z);
                                                        box2.size = new Vector3(box2.size.x - CHIP_X - 0.05f, box2.size.y, box2.size.z - 0.05f);
                                                        BoxCollider box3 = go.AddComponent<BoxCollider>();
                                                        box3.isTrigger = true;
                                                        box3.center = new Vector3(box3.center.x - CHIP_X, box3.center.y + 0.1f, box3.center.z);
                                                        box3.size = new Vector3(box3.size.x / 3f - 0.05f, box3.size.y, box3.size.z - 0.05f);
                                                    }
                                                    else if (elm.index == 74)
                                                    {
                                                        // Three boxes, each a third of the depth minus 0.05,
                                                        // centred one cell back, at the middle raised 0.1,
                                                        // and one cell forward on z.
                                                        BoxCollider box4 = go.AddComponent<BoxCollider>();
                                                        box4.isTrigger = true;
                                                        box4.center = new Vector3(box4.center.x, box4.center.y, box4.center.z - CHIP_X);
                                                        box4.size = new Vector3(box4.size.x - 0.05f, box4.size.y, box4.size.z / 3f - 0.05f);
                                                        BoxCollider box5 = go.AddComponent<BoxCollider>();
                                                        box5.isTrigger = true;
                                                        box5.center = new Vector3(box5.center.x, box5.center.y + 0.1f, box5.center.z);
                                                        box5.size = new Vector3(box5.size.x - 0.05f, box5.size.y, box5.size.z / 3f - 0.05f);
                                                        BoxCollider box6 = go.AddComponent<BoxCollider>();
                                                        box6.isTrigger = true;
                                                        box6.center = new Vector3(box6.center.x, box6.center.y, box6.center.z + CHIP_X);
                                                        box6.size = new Vector3(box6.size.x - 0.05f, box6.size.y, box6.size.z / 3f - 0.05f);

                                                    }
                                                    else
                                                    {
                                                        go.AddComponent<BoxCollider>();
                                                        BoxCollider box7 = go.GetComponent<BoxCollider>();
                                                        box7.isTrigger = true;

                                                        // Height is clamped to 0.1..0.75, and only the 0.75
                                                        // clamp recentres the box at half height. A 1.2-high
                                                        // box becomes 0.75 with centre y 0.375; a 0.05-high
                                                        // one becomes 0.1 with its centre kept.
                                                        float _ty = box7.size.y;
                                                        if (_ty < 0.1f)
                                                        {
                                                            _ty = 0.1f;
                                                        }
                                                        if (_ty >= 0.75f)
                                                        {
                                                            _ty = 0.75f;
                                                            box7.center = new Vector3(box7.center.x, _ty / 2, box7.center.z);
                                                        }
                                                        box7.size = new Vector3(box7.size.x - 0.05f, _ty, box7.size.z - 0.05f);
                                                    }

                                                    // A newly placed part becomes the selection and
                                                    // opens the button screen. Buildings, nature and ETC
                                                    // turn 180 degrees; others turn by their angle.
                                                    if (elm.selectObject)
                                                    {
                                                        cSystem.EditMapCameraMgr.m_selectedGameObject = go;
                                                        if(elm.type == cMouseDrag.partsType.TYPE_BUILDING || elm.type == cMouseDrag.partsType.TYPE_ETC || elm.type == cMouseDrag.partsType.TYPE_NATURE) {
                                                            Vector3 rotate_3 = new Vector3(0, 180, 0);
                                                            go.transform.Rotate(rotate_3);
                                                        }
                                                        else {
                                                            Vector3 rotate_3 = new Vector3(0, cm.angle, 0);
                                                            go.transform.Rotate(rotate_3);
                                                        }

                                                        m_buttonScreen.SetActive(true);

                                                    }
                                                    else
                                                    {
                                                        Vector3 rotate_3 = new Vector3(0, cm.angle, 0);
                                                        go.transform.Rotate(rotate_3);
                                                    }

                                                    // Overlap check at the current cell.
                                                    cm.objectSettingOverCheck(0, 0);

                                                    elm.selectObject = false;

                                                    // id ≥ 0 gives ObjectBuilding, the tag every search
                                                    // uses; hidden templates get Respawn.
                                                    if (elm.id >= 0)
                                                    {
                                                        go.tag = "ObjectBuilding";
                                                    }
                                                    else
                                                    {
                                                        go.tag = "Respawn";
                                                    }

                                                    go.SetActive(true);
                                                    // A billboard appears over each real part carrying
                                                    // an item (item_id > 0) in home or friend view.
                                                    if (m_cMode == createMode.FRIEND || m_cMode == createMode.MAIN)
                                                    {
                                                        if ((elm.fpo.item_id > 0) && (go.tag == "ObjectBuilding"))
                                                        {
                                                            GameObject friend_par = Instantiate(m_FriendBillBoard);
                                                            friend_par.transform.parent = m_FriendBillBoard.transform.parent;
                                                            friend_par.transform.localScale = m_FriendBillBoard.transform.localScale;
                                                            friend_par.GetComponent<cFriendBillBoard>().buildObjectTranceform = go.transform;

                                                            RectTransform Ctr = Canvas.GetComponent<RectTransform>();

                                                            // Same viewport-to-canvas mapping as in Update; the
                                                            // result is raised 100 units.
                                                            Vector3 _pos = Camera.main.WorldToViewportPoint(go.transform.position);
                                                            Vector3 newPos = new Vector3(_pos.x * Ctr.sizeDelta.x - Ctr.sizeDelta.x * 0.5f, _pos.y * Ctr.sizeDelta.y - Ctr.sizeDelta.y * 0.5f, 0);
                                                            
                                                            // In MAIN, an item not yet due is greyed (128) and
                                                            // shows its countdown; GetNokoriTime with true may
                                                            // schedule a notification.
                                                            if (m_cMode == createMode.MAIN && cSystem.GetServerDate() < elm.fpo.dtime)
                                                            {
                                                                GameObject text = friend_par.Child("Text").gameObject;

                                                                if (text != null)
                                                                {
                                                                    text.SafeSetActivate(true);
                                                                    string Ntext = GetNokoriTime(elm.fpo.dtime, true);
                                                                    text.GetComponent<Text>().text = Ntext;
                                                                    text.GetComponentInChild<Text>("Text2").text = Ntext;
                                                                }
                                                                GameObject fukidashi = friend_par.Child("Fukidashi").gameObject;
                                                                if (fukidashi != null)
                                                                {
                                                                    fukidashi.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                                                                }
                                                                GameObject item = friend_par.Child("Item").gameObject;
                                                                if (item != null)
                                                                {
                                                                    item.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                                                                }
                                                                friend_par.GetComponent<cFriendBillBoard>().get_ok = false;
                                                                friend_par.GetComponent<cFriendBillBoard>().dtime = elm.fpo.dtime;

                                                            }
                                                            newPos.y += 100;
                                                            friend_par.SetLocalPosition(newPos);
                                                            int kind = 0;

                                                            // Icon number: type 1 gives 2, type 2 gives 1, type
                                                            // 3 the item's own icon, and any other type 0. Type
                                                            // 5 keeps the template's sprite.
                                                            switch (elm.fpo.item_type)
                                                            {
                                                                case 1:
                                                                    kind = 2;
                                                                    break;
                                                                case 2:
                                                                    kind = 1;
                                                                    break;
                                                                case 3:
                                                                    cServerConnectManager.cItemData d = cSystem.DatabaseMgr.GetItemInfo(elm.fpo.item_id);
                                                                    kind = d.item_icon;
                                                                    break;
                                                            }

                                                            if (elm.fpo.item_type != 5)
                                                            {
                                                                GameObject item = friend_par.Child("Item");
                                                                Image image = item.GetComponent<Image>();//Imageコンポーネント取得
                                                                image.sprite = Resources.Load<Sprite>("Texture/Item/item_" + kind);
                                                            }

                                                            // Collecting sends this id back to the server from
                                                            // Update.
                                                            friend_par.GetComponent<cFriendBillBoard>().layout_item_id = elm.fpo.layout_item_id;

                                                            friend_par.tag = "Enemy";

                                                            friend_par.SetActive(true);
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                        }

                                        // The map is done when every entry except
                                        // m_finish_loading_map_delcount of them is loaded.
                                        foreach (BuildObj elm in m_buildObject)
                                        {
                                            if (elm.loaded)
                                            {
                                                count++;
                                            }
                                        }

                                        // On completion: station stops, list rebuilt from the
                                        // scene, the m_beforeObject reshape queued for Update,
                                        // finished flag set and delete count reset.
                                        if (m_buildObject.Count - cSystem.EditMapCameraMgr.m_finish_loading_map_delcount == count)
                                        {
                                            checkStationStopArea();
                                            DataAggregation();
                                            if (m_beforeObject != null)
                                            {
                                                m_beforeObjectFlag = true;
                                            }
                                            cSystem.EditMapCameraMgr.m_finish_loading_map = true;
                                            cSystem.EditMapCameraMgr.m_finish_loading_map_delcount = 0;
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (subject is cServerConnectManager)
            {

                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch ((cnxDefine.eSendType)subject.SubjectData[i].Command)
                    {
                        // コネクト完了
                        case cnxDefine.eSendType.ConnectFinished:
                            // Arguments: connect type, reply data and connected flag.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];


                            // Every finished request hides the loading monitor.
                            m_loading.SafeSetActivate(false);

                            switch (m_ConnectInfo.Type)
                            {

                                case cServerConnectManager.eConnectType.LayoutPartsGet:
                                    {
                                        cServerConnectManager.cReceiveLayoutPartsGet obj = m_ConnectInfo.Data as cServerConnectManager.cReceiveLayoutPartsGet;
                                        // Layout mode: placed parts and stock come from one reply,
                                        // then the map is loaded and trains built.
                                        InitLayoutBuildObject(obj);
                                        LoadBuildObject();
                                        CreateTain();


                                    }
                                    break;

                                case cServerConnectManager.eConnectType.LayoutGet:
                                    {
                                        cServerConnectManager.cReceiveLayoutGet obj = m_ConnectInfo.Data as cServerConnectManager.cReceiveLayoutGet;
                                        // Also the reply for the Load button's slots; the lists
                                        // were cleared before the request.
                                        InitBuildObject(obj);
                                        LoadBuildObject();

                                        CreateTain();
                                        m_finish_loading = true;

                                    }
                                    break;

                                case cServerConnectManager.eConnectType.FriendLayoutGet:
                                    {
                                        cServerConnectManager.cReceiveFriendLayoutGet obj = m_ConnectInfo.Data as cServerConnectManager.cReceiveFriendLayoutGet;

                                        // The reply is also kept on cSceneFriendHome statics;
                                        // InitFriendBuildObject and CreateTain read
                                        // layout_item_data and friend_user_deck from there, so
                                        // they are set first.
                                        cSceneFriendHome.m_good_quantity = obj.good_quantity;
                                        cSceneFriendHome.m_friend = obj.friend_flag;
                                        cSceneFriendHome.m_layout_item_data = obj.layout_item_data;
                                        cSceneFriendHome.m_friend_user_data = obj.friend_user_data;
                                        cSceneFriendHome.m_friend_user_deck = obj.friend_user_deck;

                                        InitFriendBuildObject(obj);
                                        LoadBuildObject();
                                        CreateTain();
                                        setFriendHomeProfile ();
                                    }
                                    break;

                                // Save confirmed, so there are no unsaved edits.
                                case cServerConnectManager.eConnectType.LayoutUpdate:
                                    {
                                        m_changeObject = false;
                                        TransitionFSM("TRANSITION");

                                    }
                                    break;

                                case cServerConnectManager.eConnectType.LayoutPartsBuy:
                                    {
                                        TransitionFSM("TRANSITION");

                                    }
                                    break;
                                case cServerConnectManager.eConnectType.ProductionGain:
                                    {
                                        cServerConnectManager.cReceiveProductionGain obj = m_ConnectInfo.Data as cServerConnectManager.cReceiveProductionGain;
                                        if (obj != null)
                                        {
                                            // Finds the part whose id matches, stores its new
                                            // production and rebuilds its billboard, crediting
                                            // coins for type 1 and paid plus free Icoca for type 2
                                            // on the local user data.
                                            for (int i2 = 0; i2 < m_buildObject.Count; i2++)
                                            {
                                                if (m_buildObject[i2].id == obj.parts_data_id)
                                                {
                                                    m_buildObject[i2].fpo.layout_item_id = obj.parts_data_id;
                                                    m_buildObject[i2].fpo.item_id = obj.item_id;
                                                    m_buildObject[i2].fpo.item_num = obj.item_num;
                                                    m_buildObject[i2].fpo.item_type = obj.item_type;
                                                    m_buildObject[i2].fpo.dtime = System.DateTime.Parse(obj.available_at);

                                                    GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
                                                    GameObject buildtransform = null;

                                                    foreach (var drop in objs)
                                                    {
                                                        cMouseDrag cm = drop.GetComponent<cMouseDrag>();

                                                        if (cm.id == m_buildObject[i2].id)
                                                        {
                                                            buildtransform = drop;
                                                            break;
                                                        }

                                                    }

                                                    GameObject friend_par = Instantiate(m_FriendBillBoard);
                                                    friend_par.transform.parent = m_FriendBillBoard.transform.parent;
                                                    friend_par.transform.localScale = m_FriendBillBoard.transform.localScale;
                                                    friend_par.GetComponent<cFriendBillBoard>().buildObjectTranceform = buildtransform.transform;

                                                    RectTransform Ctr = Canvas.GetComponent<RectTransform>();

                                                    Vector3 _pos = Camera.main.WorldToViewportPoint(buildtransform.transform.position);
                                                    Vector3 newPos = new Vector3(_pos.x * Ctr.sizeDelta.x - Ctr.sizeDelta.x * 0.5f, _pos.y * Ctr.sizeDelta.y - Ctr.sizeDelta.y * 0.5f, 0);

                                                    if (m_cMode == createMode.MAIN && cSystem.GetServerDate() < m_buildObject[i2].fpo.dtime)
                                                    {
                                                        GameObject text = friend_par.Child("Text").gameObject;

                                                        if (text != null)
                                                        {
                                                            text.SafeSetActivate(true);
                                                            string Ntext = GetNokoriTime(m_buildObject[i2].fpo.dtime, true);
                                                            text.GetComponent<Text>().text = Ntext;
                                                            text.GetComponentInChild<Text>("Text2").text = Ntext;
                                                        }
                                                        GameObject fukidashi = friend_par.Child("Fukidashi").gameObject;
                                                        if (fukidashi != null)
                                                        {
                                                            fukidashi.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                                                        }
                                                        GameObject item = friend_par.Child("Item").gameObject;
                                                        if (item != null)
                                                        {
                                                            item.GetComponent<Image>().color = new Color32(128, 128, 128, 255);
                                                        }
                                                        friend_par.GetComponent<cFriendBillBoard>().get_ok = false;
                                                        friend_par.GetComponent<cFriendBillBoard>().dtime = m_buildObject[i2].fpo.dtime;

                                                    }
                                                    newPos.y += 100;
                                                    friend_par.SetLocalPosition(newPos);
                                                    int kind = 0;

                                                    switch (m_buildObject[i2].fpo.item_type)
                                                    {
                                                        case 1:
                                                            kind = 2;
                                                            cSystem.PrefMgr.UserData.Basic.Coin += obj.item_num;
                                                            break;
                                                        case 2:
                                                            kind = 1;
                                                            cSystem.PrefMgr.UserData.Basic.Icoca += obj.item_num;
                                                            cSystem.PrefMgr.UserData.Basic.FreeIcoca += obj.item_num;
                                                            break;
                                                        case 3:
                                                            cServerConnectManager.cItemData d = cSystem.DatabaseMgr.GetItemInfo(m_buildObject[i2].fpo.item_id);
                                                            kind = d.item_icon;
                                                            break;
                                                    }
                                                    // Refreshes the top UI so the new totals show.
                                                    GameObject _udui = GameObject.Find("UpdownUI/UpdownUI");
                                                    if (_udui != null)
                                                    {
                                                        Transform _HomeScreen = _udui.transform;
                                                        if (_HomeScreen != null)
                                                        {
                                                            cUISetting _cu = _HomeScreen.GetComponent<cUISetting>();
                                                            _cu.SetTopUI();
                                                        }
                                                    }

                                                    if (m_buildObject[i2].fpo.item_type != 5)
                                                    {
                                                        GameObject item = friend_par.Child("Item");
                                                        Image image = item.GetComponent<Image>();//Imageコンポーネント取得
                                                        image.sprite = Resources.Load<Sprite>("Texture/Item/item_" + kind);
                                                    }

                                                    friend_par.GetComponent<cFriendBillBoard>().layout_item_id = m_buildObject[i2].fpo.layout_item_id;

                                                    friend_par.tag = "Enemy";

                                                    friend_par.SetActive(true);



                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;

                        // コネクトエラー
                        case cnxDefine.eSendType.ConnectError:
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                            // Errors and timeouts: the first callback retries the last request,
                            // the second pushes TRANSITION.
                            if (popup != null)
                            {
                                popup.Open(null, () => {
                                    cSystem.ServerMgr.RetryLastConnect();
                                }, () => {
                                    TransitionFSM("TRANSITION");
                                }, null);
                            }
                            break;

                        // タイムアウトエラー
                        case cnxDefine.eSendType.ConnectTimeOut:
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                            if (popup != null)
                            {
                                popup.Open(null, () => {
                                    cSystem.ServerMgr.RetryLastConnect();
                                }, () => {
                                    TransitionFSM("TRANSITION");
                                }, null);
                            }
                            break;

                        // サーバーエラー
                        case cnxDefine.eSendType.ServerError:
                            if (popup != null)
                            {
                                popup.Open(null, () => {
                                    // リトライ
                                    cSystem.ServerMgr.RetryLastConnect();
                                }, () => {
                                    TransitionFSM("TRANSITION");
                                }, null);
                            }
                            break;
                    }

                }
            }
        }

        // The base class still gets every notification.
        return base.Notify(subject);
    }

    /// <summary>
    /// 俯瞰カメラとジャイロ視点を切り替える
    /// </summary>
    public void OnVRChange()
    {
        // Toggles m_Camera between its view script with a 4-degree tilt and gyro control with a
        // 350-degree pitch, then sets the VRChange sprite to btn_ar_on or btn_ar_off.
        cEditmapViewCamera viewCamera = m_Camera.GetComponent<cEditmapViewCamera>();
        cRotateWithGyro gyroCamera = m_Camera.GetComponent<cRotateWithGyro>();
        cStartCameraController startCamera = m_Camera.GetComponent<cStartCameraController>();

        if (viewCamera.enabled)
        {
            viewCamera.enabled = false;
            gyroCamera.enabled = true;
            startCamera.enabled = false;
            m_Camera.transform.SetLocalAngleX(350f);
            m_Camera.transform.SetLocalAngleY(0f);
            m_Camera.transform.SetLocalAngleZ(0f);
        }
        else
        {
            viewCamera.enabled = true;
            gyroCamera.enabled = false;
            startCamera.enabled = true;
            m_Camera.transform.SetLocalAngleX(4f);
            m_Camera.transform.SetLocalAngleY(0f);
            m_Camera.transform.SetLocalAngleZ(0f);
        }

        string on_off = "off";
        Image _targetImage = this.gameObject.Child("Canvas/SiteMode/VRChange").GetComponent<Image>();
        if (gyroCamera.enabled)
        {
            on_off = "on";
        }

        Sprite resColorBack = SetAtlasHomeData("btn_ar_" + on_off);
        if (resColorBack != null)
        {
            _targetImage.sprite = resColorBack;
            _targetImage.SetNativeSize();
        }
    }

    /// <summary>
    /// 運転席視点と通常視点を切り替える
    /// </summary>
    public void OnChangeCamera()
    {
        // Toggles the driver-view camera; active is its state before the toggle. Turning it on
        // sets master-control mode, hides the layout bars or the main camera, and plays Game
        // music. Turning it off shows them, stops single move and plays Home music.
        bool active = m_Camera.activeSelf;
        m_Camera.SetActive(!active);

        if (active)
        {
            OnCameraMoveEnable(false);
            cSystem.EditMapCameraMgr.SingleMoveStop();
        }
        else
        {
            OnCameraMoveEnable(true);
        }

        cSystem.EditMapCameraMgr.m_masterControllMode = !active;

        if (m_cMode == createMode.RAYOUT)
        {
            if (m_buttonTopUI)
            {
                m_buttonTopUI.SetActive(active);
            }
            if (m_buttonBottomUI)
            {
                m_buttonBottomUI.SetActive(active);
            }
            cSystem.EditMapCameraMgr.m_selectedObjectDragmoving = !active;
        }
        else
        {
            m_MainCamera.SetActive(active);
        }

        // Home panels take the SiteMode panel's old state, and SiteMode is then flipped, so the
        // two swap.
        GameObject siteMode = this.gameObject.Child("Canvas/SiteMode");
        if (m_cMode == createMode.MAIN)
        {
            this.gameObject.Child("Canvas/Home").SetActive(siteMode.activeSelf);
            this.gameObject.Child("UpdownUI").SetActive(siteMode.activeSelf);
            GameObject eventObject = GameObject.Find("Event");
            if (eventObject != null)
            {
                GameObject eventCanvas = eventObject.Child("Canvas");
                if (eventCanvas != null)
                {
                    eventCanvas.SetActive(siteMode.activeSelf);
                }
            }
        }
        else if (m_cMode == createMode.RAYOUT)
        {
            GameObject.Find("HomeScreen/Background/edit_bg(Clone)/Grid").SetActive(siteMode.activeSelf);
        }
        else if (m_cMode == createMode.FRIEND)
        {
            this.gameObject.Child("Canvas/Home").SetActive(siteMode.activeSelf);
        }

        siteMode.SetActive(!siteMode.activeSelf);

        // Every switch stops the running normal trains at speed 0 and resets their station state.
        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            cEditMapTrain emt = m_train[i].Child("train_model").GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0 && emt.m_rail_move)
            {
                emt.MasterSpeedChange(0f);
                emt.InittrainStation();
            }
        }

        // When SiteMode opens, its control lever is set to 55 degrees.
        if (siteMode.activeSelf)
        {
            this.gameObject.Child("Canvas/SiteMode/MasCon/MasCon/MasCon_controller").transform.SetAngleX(55f);
        }

        if (active)
        {
            ChangeSound(eBgmType.Home);
        }
        else
        {
            ChangeSound(eBgmType.Game);
        }
    }

    /// <summary>
    /// 駅の前に並ぶ直線の線路を停車位置として設定する
    /// </summary>
    private void checkStationStopArea()
    {
        // Recomputes station stop flags. Every part's trainstop is cleared; then for each station
        // the three cells on one side are checked, and if all three hold straight ground rail not
        // already taken, they become stops.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("ObjectBuilding");
        foreach (var drop in objs)
        {
            cMouseDrag cm = drop.GetComponent<cMouseDrag>();
            cm.trainstop = false;
        }

        foreach (var station in objs)
        {
            cMouseDrag scm = station.GetComponent<cMouseDrag>();
            if (scm.sub_type != cMouseDrag.subpartsType.TYPE_STATION)
            {
                continue;
            }

            int[] stop_x = new int[] { -1, -1, -1 };
            int[] stop_y = new int[] { -1, -1, -1 };
            bool[] found = new bool[3];

            // The side comes from (angle + 180) % 360. Angle 180 gives case 0: x−1 for y−1, y and
            // y+1. Angle 0 gives x+1, angle 90 the y−1 row, angle 270 the y+1 row. Other angles
            // match no case and find nothing.
            switch ((scm.angle + 180) % 360)
            {
                case 0:
                    stop_y[0] = scm.y - 1;
                    stop_x[0] = scm.x - 1;
                    stop_y[1] = scm.y;
                    stop_x[1] = scm.x - 1;
                    stop_y[2] = scm.y + 1;
                    stop_x[2] = scm.x - 1;
                    break;
                case 90:
                    stop_y[0] = scm.y + 1;
                    stop_x[0] = scm.x - 1;
                    stop_y[1] = scm.y + 1;
                    stop_x[1] = scm.x;
                    stop_y[2] = scm.y + 1;
                    stop_x[2] = scm.x + 1;
                    break;
                case 180:
                    stop_y[0] = scm.y - 1;
                    stop_x[0] = scm.x + 1;
                    stop_y[1] = scm.y;
                    stop_x[1] = scm.x + 1;
                    stop_y[2] = scm.y + 1;
                    stop_x[2] = scm.x + 1;
                    break;
                case 270:
                    stop_y[0] = scm.y - 1;
                    stop_x[0] = scm.x - 1;
                    stop_y[1] = scm.y - 1;
                    stop_x[1] = scm.x;
                    stop_y[2] = scm.y - 1;
                    stop_x[2] = scm.x + 1;
                    break;
            }

            foreach (var rail in objs)
            {
                cMouseDrag rcm = rail.GetComponent<cMouseDrag>();
                if (rcm.sub_type == cMouseDrag.subpartsType.TYPE_RAIL && rcm.dir_type == cMouseDrag.dirType.TYPE_LINE)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // A rail already claimed by an earlier station in this pass does not
                        // count, so two stations cannot share stop cells.
                        if (rcm.x == stop_x[i] && rcm.y == stop_y[i] && !rcm.trainstop)
                        {
                            found[i] = true;
                        }
                    }
                }
            }

            if (found[0] && found[1] && found[2])
            {
                foreach (var rail in objs)
                {
                    cMouseDrag rcm = rail.GetComponent<cMouseDrag>();
                    if (rcm.sub_type == cMouseDrag.subpartsType.TYPE_RAIL && rcm.dir_type == cMouseDrag.dirType.TYPE_LINE)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (rcm.x == stop_x[i] && rcm.y == stop_y[i])
                            {
                                rcm.trainstop = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the speed of every running normal train by one step; express trains are not touched.
    /// </summary>
    public void OnSpeedUp()
    {
        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            cEditMapTrain emt = m_train[i].Child("train_model").GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0 && emt.m_rail_move)
            {
                emt.speedChange(1);
            }
        }
    }

    /// <summary>
    /// Lowers the speed of every running normal train by one step.
    /// </summary>
    public void OnSpeedDown()
    {
        for (int i = 0; i < m_train.Length; i++)
        {
            if (m_train[i] == null)
            {
                continue;
            }
            cEditMapTrain emt = m_train[i].Child("train_model").GetComponent<cEditMapTrain>();

            if (emt.m_train_type == 0 && emt.m_rail_move)
            {
                emt.speedChange(-1);
            }
        }
    }

    /// <summary>
    /// Flips master-control mode and labels the MasterControll button with the new state.
    /// </summary>
    public void OnMasterControllChange()
    {
        Text text = GameObject.Find("MasterControll").Child("Text").GetComponent<Text>();

        if (cSystem.EditMapCameraMgr.m_masterControllMode)
        {
            text.text = "マスコンOFF";
            cSystem.EditMapCameraMgr.m_masterControllMode = false;
        }
        else
        {
            text.text = "マスコンON";
            cSystem.EditMapCameraMgr.m_masterControllMode = true;
        }
    }

    /// <summary>
    /// Master card id for a train id, or 0 when the train is unknown.
    /// </summary>
    private int GetTrainId(int id)
    {
        cServerConnectManager.cTrainCardData data = cSystem.DatabaseMgr.GetTrainInfo(id);
        if (data != null)
        {
            return data.card_id;
        }
        return 0;
    }

    /// <summary>
    /// フレンドホームのプロフィール表示
    /// </summary>
    public void setFriendHomeProfile()
    {
        // Fills the friend home header from cSceneFriendHome statics: avatar, title, rank, masked
        // name and comment, back and add-friend buttons, and deck icons.
        GameObject avatar = this.gameObject.Child("Canvas/Home/TopUI/Item/AvatarImage/Avatar");
        cServerConnectManager.cAvatarData avatarData = cSystem.DatabaseMgr.GetAvatarInfo(cSceneFriendHome.m_friendhome_data.avatar_face);
        string avatar_bundle_name = "avatar/avatar_all_02";
        var avatarBind = cGraphicAutoBind.Create(avatar, avatar_bundle_name, avatarData.avatar_filename, null, true);
        avatarBind.OnLoadFinished = () => {
        };

        if (cSystem.PrefMgr != null && cSystem.PrefMgr.UserData != null && cSystem.PrefMgr.UserData.Basic != null)
        {
            cServerConnectManager.cTitleHonorData honor = cSystem.DatabaseMgr.GetTitleHonorData(cSceneFriendHome.m_friend_user_data.master_title_id);
            if (honor != null && m_TitleHonorText)
            {
                m_TitleHonorText.SetMessage(honor.name);
            }
        }

        Text level = this.gameObject.Child("Canvas/Home/TopUI/Item/Level").GetComponent<Text>();
        level.text = "RANK " + cSceneFriendHome.m_friend_user_data.friend_rank;

        Text userName = this.gameObject.Child("Canvas/Home/TopUI/Item/Name").GetComponent<Text>();
        // Name and comment are masked with NGC_PATTERN_FLAGS before display.
        userName.text = Switch.NGC.MaskProfanityWordsInText(cSceneFriendHome.m_friend_user_data.friend_name, NGC_PATTERN_FLAGS, false, false);

        Text comment = this.gameObject.Child("Canvas/Home/TopUI/Item/AvatarImage/Image/Text").GetComponent<Text>();
        comment.text = Switch.NGC.MaskProfanityWordsInText(cSceneFriendHome.m_friend_user_data.profile_comment, NGC_PATTERN_FLAGS, false, false);

        GameObject backButton = this.gameObject.Child("Canvas/Home/BottomUI/Item/BackButton");
        GameObject friendAdd = this.gameObject.Child("Canvas/Home/BottomUI/Item/FriendAdd");

        if (cSystem.EditMapCameraMgr.beforeFriendMode == FriendBeforeMode.FriendList)
        {
            backButton.SetActive(true);
        }
        else
        {
            friendAdd.transform.position = backButton.transform.position;
        }

        // The add-friend button shows only when m_friend is 0.
        if (cSceneFriendHome.m_friend == 0)
        {
            friendAdd.SetActive(true);
        }

        int deck_no = 1;
        foreach (int card_id in cSceneFriendHome.m_friend_user_deck)
        {
            GameObject deckTrain = this.gameObject.Child("Canvas/Home/TopUI/Deck/Deck_Train" + deck_no);
            int train_id = GetTrainId(card_id);
            // Icon names pad to four digits: id 12 gives train_card_icon_0012. Each deck entry
            // fills one Deck_Train slot, numbered from 1.
            string icon_name = "train_card_icon_" + train_id.ToString("D4");
            cGraphicAutoBind.Create(deckTrain, "traincard/traincard_icon_list/" + icon_name, icon_name, null, true);
            deck_no++;
            deckTrain.SetActive(true);
        }
    }

    //===============================================================

    private sealed class cConnectInfo
    {
        /// <summary>
        /// Holds the last reply. Reset clears Data and sets IsConnect true but keeps Type.
        /// </summary>
        public cConnectInfo()
        {
            Reset();
        }

        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }

        public cServerConnectManager.eConnectType Type
        {
            get;
            set;
        }

        public object Data
        {
            get;
            set;
        }

        public bool IsConnect
        {
            get;
            set;
        }
    }

	/// <summary>
	/// One map part: id (from the server or i_count, −1 for hidden templates), catalogue index,
	/// cell, size and angle, plus kind, train search marks, stop flag, load flag and production
	/// data. The constructor fills kind and size from the catalogue.
	/// </summary>
	public class BuildObj
	{
		public int id;
		public int index;
		public int x;
		public int y;
		public int width;
		public int height;
		public int angle;

		/// <summary>
		/// Set during checkCreateTain's candidate search and cleared right after; train_dir is 0 or
		/// 1.
		/// </summary>
		public bool train = false;
		public int train_dir;

		/// <summary>
		/// Station stop flag copied from the scene by DataAggregation; train starts skip stop
		/// cells.
		/// </summary>
		public bool trainstop;
		public cMouseDrag.partsType type;
		public cMouseDrag.subpartsType sub_type;
		public cMouseDrag.dirType dir_type;

		/// <summary>
		/// Set when Notify attaches the prefab; DataAggregation marks every rebuilt entry loaded.
		/// </summary>
		public bool loaded;

		/// <summary>
		/// Production item shown as a billboard: ids, amount, item type and collect time.
		/// </summary>
		public cFriendBillBoard.FriendPresentObject fpo;

		/// <summary>
		/// Read once by Notify to select the new object, then cleared.
		/// </summary>
		public bool selectObject = false;


		/// <summary>
		/// Parameter _x is stored in y and _y in x; callers pass positions in that order, and
		/// DataAggregation and checkCreateTain rely on it. The width, height and type arguments are
		/// replaced by catalogue values.
		/// </summary>
		public BuildObj(int _id = 0, int _index = 100, int _x = 0, int _y = 0, int _angle = 0, bool _train_stop = false, int _width = 1, int _height = 1, cMouseDrag.partsType _type = cMouseDrag.partsType.TYPE_BUILDING)
		{
			id = _id;
			index = _index;
			x = _y;
			y = _x;
			width = _width;
			height = _height;
			type = _type;
			angle = _angle;
			train = false;
			trainstop = _train_stop;
			loaded = false;
			selectObject = false;


			fpo = new cFriendBillBoard.FriendPresentObject();

			// Defaults to straight; parts that are not rail or road keep it.
			dir_type = cMouseDrag.dirType.TYPE_LINE;

			var parts_data = cSystem.DatabaseMgr.GetHomeLayoutParts(_index);
			var parts_type = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(parts_data.parts_type);

			width = parts_data.width;
			height = parts_data.height;
			type = (cMouseDrag.partsType)parts_type.group_id;
			if (type == cMouseDrag.partsType.TYPE_BUILDING)
			{
				// Only station buildings get a sub type; other buildings keep the enum's default.
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_STATION)
				{
					sub_type = cMouseDrag.subpartsType.TYPE_STATION;
				}
			}
			else if (type == cMouseDrag.partsType.TYPE_RAIL)
			{
				sub_type = cMouseDrag.subpartsType.TYPE_RAIL;

				// Rail attributes map to line, cross, curve, branch 1 or branch 2.
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_NORMAL)
				{
					dir_type = cMouseDrag.dirType.TYPE_LINE;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CROSS)
				{
					dir_type = cMouseDrag.dirType.TYPE_CROSS;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CARB)
				{
					dir_type = cMouseDrag.dirType.TYPE_CARB;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_BRANCH1)
				{
					dir_type = cMouseDrag.dirType.TYPE_BRANCH1;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_BRANCH2)
				{
					dir_type = cMouseDrag.dirType.TYPE_BRANCH2;
				}
				// parts_type 10101 marks elevated rail, whose attributes map to TOPLINE1,
				// TOPLINE2, TOPLINE_CARB1 or TOPLINE_CARB2 instead.
				if (parts_data.parts_type == 10101)
				{
					sub_type = cMouseDrag.subpartsType.TYPE_EXP_RAIL;

					if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_NORMAL)
					{
						dir_type = cMouseDrag.dirType.TYPE_TOPLINE1;
					}
					else if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CROSS)
					{
						dir_type = cMouseDrag.dirType.TYPE_TOPLINE2;
					}
					else if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CARB)
					{
						dir_type = cMouseDrag.dirType.TYPE_TOPLINE_CARB1;
					}
					else if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_BRANCH1)
					{
						dir_type = cMouseDrag.dirType.TYPE_TOPLINE_CARB2;
					}
				}
			}
			else if (type == cMouseDrag.partsType.TYPE_NATURE)
			{
				sub_type = cMouseDrag.subpartsType.TYPE_NATURE;
			}
			else if (type == cMouseDrag.partsType.TYPE_ROAD)
			{
				sub_type = cMouseDrag.subpartsType.TYPE_ROAD;

				// Road attributes map the same way, except BRANCH1 becomes T.
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_NORMAL)
				{
					dir_type = cMouseDrag.dirType.TYPE_LINE;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CROSS)
				{
					dir_type = cMouseDrag.dirType.TYPE_CROSS;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_CARB)
				{
					dir_type = cMouseDrag.dirType.TYPE_CARB;
				}
				if (parts_data.attribute == (int)cMouseDrag.attrType.ADTTR_BRANCH1)
				{
					dir_type = cMouseDrag.dirType.TYPE_T;
				}
			}
			else if (type == cMouseDrag.partsType.TYPE_ETC)
			{
				sub_type = cMouseDrag.subpartsType.TYPE_ETC;
			}
		}
	};

	/// <summary>
	/// One stock piece, or in setPartsList a group whose count holds the number of pieces. type and
	/// name come from the catalogue's parts type.
	/// </summary>
	public class BuildParts
	{
		public int id;
		public int index;
		public int count;
		public cMouseDrag.partsType type;
		public string name;

		public BuildParts(int _id, int _index)
		{
			id = _id;
			index = _index;
			count = 1;

			var parts_data = cSystem.DatabaseMgr.GetHomeLayoutParts(_index);
			var parts_type = cSystem.DatabaseMgr.GetHomeLayoutPartsTypes(parts_data.parts_type);

			type = (cMouseDrag.partsType)parts_type.group_id;
			name = parts_type.name;
		}
	};
    #endregion

    //=============音============================
    #region 音

    public enum eBgmType
    {
        Title,
        Home,
        Game,
        Result,
        BulletTrain,
        LimitedExpress,
        RapidExpress,
        StationMaster,
        Gatya
    }

    // 決定音
    public void OnClickPlaySeOk()
    {
        // Each call instantiates a new copy of the OK sound prefab and plays its AudioSource
        // through the audio manager.
        if (m_OkSE == null)
        {
            return;
        }

        GameObject go = Instantiate(m_OkSE) as GameObject;
        AudioSource audio = go.GetComponent<AudioSource>();

        cSystem.AudioMgr.Play(audio);
    }

    // キャンセル音
    public void OnClickPlaySeNg()
    {
        // Same as the OK sound, with the NG prefab.
        if (m_NgSE == null)
        {
            return;
        }

        GameObject go = Instantiate(m_NgSE) as GameObject;
        AudioSource audio = go.GetComponent<AudioSource>();

        cSystem.AudioMgr.Play(audio);
    }

    // OKですねるため
    public void OnClickPlaySeSet()
    {
        // Creates a one-shot object that plays se11 from scene/s_l_init at volume 0.3 and destroys
        // itself when done.
        GameObject SE_GameObject = new GameObject("EffectChange_SoundSE");
        cPlaySound _ps = SE_GameObject.AddComponent<cPlaySound>();
        _ps.AssetBundleName = "scene/s_l_init";
        _ps.SoundName = "se11";
        _ps.RegisterPitch = 1.0f;
        _ps.IsRegisterLoop = false;
        _ps.RegisterVolume = 0.3f;
        _ps.IsFinishedDestroy = true;
        _ps.Delay = 0.0f;
        _ps.Play();

    }

    // ローテーション
    public void OnClickPlaySeRotate()
    {
        // Same one-shot setup with se6, used by rotation.
        GameObject SE_GameObject = new GameObject("EffectChange_SoundSE");
        cPlaySound _ps = SE_GameObject.AddComponent<cPlaySound>();
        _ps.AssetBundleName = "scene/s_l_init";
        _ps.SoundName = "se6";
        _ps.RegisterPitch = 1.0f;
        _ps.IsRegisterLoop = false;
        _ps.RegisterVolume = 0.3f;
        _ps.IsFinishedDestroy = true;
        _ps.Delay = 0.0f;
        _ps.Play();

    }

    public void ChangeSound(eBgmType bgm)
    {
        // Does nothing if the type is already current. The type is recorded before the bundle
        // check, so a missing bundle also blocks a retry of that type.
        if(cSystem.now_bgm_type == (cSystem.eBgmType)bgm) {
            return;
        }
        cDatabaseManager.cAssetBundleDataInfo row_info = cSystem.DatabaseMgr.GetAssetBundleInfo("scene/s_l_init");
        cSystem.now_bgm_type = (cSystem.eBgmType)bgm;
        if (row_info == null)
        {
            return;
        }


        // Home maps to bgm2 up through Gatya to bgm9; Title maps to nothing and loads nothing. The
        // loaded prefab reaches Notify, whose bgm name check starts playback.
        string type = null;
        switch (bgm)
        {
            case eBgmType.Home:
                type = "bgm2";
                break;
            case eBgmType.Game:
                type = "bgm3";
                break;
            case eBgmType.Result:
                type = "bgm4";
                break;
            case eBgmType.BulletTrain:
                type = "bgm5";
                break;
            case eBgmType.LimitedExpress:
                type = "bgm6";
                break;
            case eBgmType.RapidExpress:
                type = "bgm7";
                break;
            case eBgmType.StationMaster:
                type = "bgm8";
                break;
            case eBgmType.Gatya:
                type = "bgm9";
                break;
        }

        if (type != null)
        {
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, "scene/s_l_init", type, row_info.Hash, row_info.CRC);
        }
    }


    /// <summary>
    /// Retires a part: id −1, cell and position −99 and tag Respawn, then immediate destruction of
    /// its cMouseDrag, the materials returned by its Renderer, its binder, Rigidbody and boxes, and
    /// the object itself. DestroyImmediate means later tag searches in the same call, such as
    /// DataAggregation, no longer find it.
    /// </summary>
    private void EraseObject(GameObject obj)
    {
        cMouseDrag cm = obj.GetComponent<cMouseDrag>();
        cm.id = -1;
        cm.x = -99;
        cm.y = -99;
        obj.transform.position = new Vector3(-99f, -99f, 0);
        obj.tag = "Respawn";

        DestroyImmediate(cm);

        Renderer _objectRenderer = obj.GetComponent<Renderer>();

        if (_objectRenderer != null && _objectRenderer.materials != null)
        {
            foreach (Material mat in _objectRenderer.materials)
            {
                DestroyImmediate(mat);
            }
        }

        cAutoBind _autoBind = obj.GetComponent<cAutoBind>();
        DestroyImmediate(_autoBind);

        Rigidbody rb = obj.GetComponent<Rigidbody>();
        DestroyImmediate(rb);

        BoxCollider[] cols = obj.GetComponents<BoxCollider>();
        foreach (BoxCollider _col in cols)
        {
            DestroyImmediate(_col);
        }

        DestroyImmediate(obj);
    }

    //===============================================================

    #endregion

    public void LRModeChageL()
    {
        // Outside drag mode, holding L sets LRmode and releasing clears it; cursor mode is always
        // the opposite of LRmode.
        if (cSystem.EditMapCameraMgr.m_DragMode)
        {
            return;
        }

        cCursorManager.ePlayerID playerID = cSingleton<cCursorManager>.Instance.GetPlayerID();

        bool b = cSingleton<cCursorManager>.Instance.GetInputButtonLDown(playerID);
        if (b)
        {
            cSystem.EditMapCameraMgr.LRmode = true;
        }

        b = cSingleton<cCursorManager>.Instance.GetInputButtonLUp(playerID);
        if (b)
        {

            cSystem.EditMapCameraMgr.LRmode = false;
        }

        if (cSystem.EditMapCameraMgr.LRmode)
        {
            cSystem.EditMapCameraMgr.m_CursorMode = false;
        }
        else
        {
            cSystem.EditMapCameraMgr.m_CursorMode = true;
        }
    }

    /// <summary>
    /// Same as LRModeChageL for the R button.
    /// </summary>
    public void LRModeChageR()
    {
        if (cSystem.EditMapCameraMgr.m_DragMode)
        {
            return;
        }

        cCursorManager.ePlayerID playerID = cSingleton<cCursorManager>.Instance.GetPlayerID();

       
        bool b = cSingleton<cCursorManager>.Instance.GetInputButtonRDown(playerID);
        if (b)
        {
            cSystem.EditMapCameraMgr.LRmode = true;
        }

        b = cSingleton<cCursorManager>.Instance.GetInputButtonRUp(playerID);
        if (b)
        {

            cSystem.EditMapCameraMgr.LRmode = false;
        }

        if (cSystem.EditMapCameraMgr.LRmode)
        {
            cSystem.EditMapCameraMgr.m_CursorMode = false;
        }
        else
        {
            cSystem.EditMapCameraMgr.m_CursorMode = true;
        }
    }

    public string GetNokoriTime(System.DateTime dtime, bool notifi_flag = false)
    {
        // Time left to dtime as hh:mm:ss from the TimeSpan's Hours, Minutes and Seconds, so whole
        // days drop out: 1 day 2 h 3 min 4 s shows 02:03:04. With notifi_flag, a remaining time
        // longer than cSystem.m_NotifiTime schedules a notification for it and becomes the new
        // mark.
        System.TimeSpan span = dtime - cSystem.GetServerDate();
        double total = span.TotalSeconds;
        if (cSystem.m_NotifiTime < total && notifi_flag)
        {
            SetNotification((int)total);
            cSystem.m_NotifiTime = total;
        }

        return string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
    }


    public void SetNotification(int ttime)
    {
        // Posts a local notification through an Android Java plugin with a fixed title and
        // message, a delay of ttime seconds and icon number 2.
        AndroidJavaObject plugin = new AndroidJavaObject("com.mineto.etbp.localNotification");
        if (plugin != null)
        {

            int setIcon = 2;

            plugin.Call("sendNotification",
                                                     "プラトレ", //Title
                                                     "アイテムの生産が完了しました！", //Message
                                                     ttime, //NotiTime
                                                     setIcon  //Icon
                                                     );
        }
    }

    public void OnWebViewTitle(int type)
    {
        // Builds the help URL from the server domain plus CVal.WV_HELP_LAYOUT and sets the view's
        // title.
        m_WebURL = cSystem.ServerMgr.GetDomain( cServerConnectManager.eUrlType.Domain );
		m_WebURL += CVal.WV_HELP_LAYOUT;

		m_WebViewTitle.text = "レイアウトモード";
    }

    /// <summary>
    /// Opens the web view on m_rtWebViewTgt with the URL built by OnWebViewTitle.
    /// </summary>
    public void OnWebViewOpen() {
        cWebViewController2.OpenWebView(m_rtWebViewTgt, m_WebURL);
    }

    public void OnWebViewClose() {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }
}
