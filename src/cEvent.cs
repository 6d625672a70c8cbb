/*
 * Runs a persistent event panel. On start it asks the server for the current event session and for
 * the user's items, and Notify stores the event reply in fields such as type, Score, BestScore,
 * Ranking and total_point. The event type decides which pair of board asset bundles is requested.
 * When a home bundle arrives, Notify clones it, fills it through the matching Set*UI method and
 * parents it under the canvas; lobby clones are parented under Canvas/Lobby and filled later by
 * SetLobbyUI through the matching *Lobby method. The type field is the shared switch that almost
 * every method reads, so the GetEventInfo reply must be handled before any board method runs.
 */
using UnityEngine;
using System;
using System.Linq;
using Library.Common;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the roots of every event board kind. Notify overwrites the home-board fields with clones
/// loaded from asset bundles, so once loading is done they refer to runtime objects rather than to
/// whatever was assigned in the inspector.
/// </summary>
public class cEvent : cActor {
    [SerializeField]
    private Transform m_tfTitle;
    [SerializeField]
    private Transform m_tfEntryState;
	/// <summary>
	/// Every use of the entry board checks it for null, so when it is not assigned the entry flow
	/// simply skips its UI steps.
	/// </summary>
	[Header("EntryBoard")]
	[SerializeField]
	private GameObject m_goEntryBoard;
    [Header("ScoreBoard")]
    [SerializeField]
    private GameObject m_goScoreBoard;
    [SerializeField]
    private GameObject m_goYosenScore;
    [SerializeField]
    private GameObject m_goKessyoScore;
	[Header("EntryPop")]
	[SerializeField]
	private GameObject m_goEntryPop;
    [SerializeField]
    private GameObject m_goEntryCheck;
    [SerializeField]
    private GameObject m_goEntryFinish;
    [Header("webview")]
    [SerializeField]
    private RectTransform m_rtWebViewTgt;
    [SerializeField]
    private Text m_riWebViewTitle;
    /// <summary>
    /// Set by OnWebViewOpen. OnWebViewClose returns early while this is false, so a close request
    /// before any open does nothing.
    /// </summary>
    bool webview_open = false; //webviewが開いてるか
    /// <summary>
    /// Chosen by OnSetWebView and read by OnWebViewOpen. A value other than 0 or 1 leaves the title
    /// text unchanged and opens the bare domain.
    /// </summary>
    int webview_type;          //webviewタイプ(0:イベント、1：報賞品詳細)
	[Header("Canvas")]
	[SerializeField]
	private GameObject m_goCanvas;
    [Header("Lobby")]
    [SerializeField]
    private GameObject m_goLobby;
    [Header("Thanks")]
    [SerializeField]
    private GameObject m_goThanks;
    [Header("Tukamaeru")]
    [SerializeField]
    private GameObject m_goTukamaeru;
    [Header("Passenger")]
    [SerializeField]
    private GameObject m_goPassenger;
    [Header("Valentine")]
    [SerializeField]
    private GameObject m_goValentine;
    [Header("Packman")]
    [SerializeField]
    private GameObject m_goPackMan;
    [Header("Tagmatch")]
    [SerializeField]
    private GameObject m_goTagmatch;
    [Header("Onefes")]
    [SerializeField]
    private GameObject m_goOnefes;
    [Header("Tyoujou")]
    [SerializeField]
    private GameObject m_goTyoujou;

    /// <summary>
    /// Found by name in Start and kept across scene loads. Update, TournamentDestroy and the
    /// fallback branch of GetEventInfo destroy this whole object, not just the component.
    /// </summary>
    private GameObject m_thisTournament;
    /// <summary>
    /// Per-round history taken from msg.point_history. Its length decides how many Score1, Score2 …
    /// texts the tournament boards fill, and its sum becomes the Total text.
    /// </summary>
    private int[] Score;
    /// <summary>
    /// Taken from msg.point. Each board shows it as its main score, with thousands separators on
    /// most Text-based boards.
    /// </summary>
    private int BestScore;
    /// <summary>
    /// Taken from msg.rank. The tournament boards show "-" for a rank of 0 or less. The other
    /// boards print the number as it is, so a rank of 0 there shows as "0位".
    /// </summary>
    private int Ranking;
    /// <summary>
    /// Each entry is keyed by sub_type. The Valentine boards write each entry's point into the text
    /// named "Score" followed by that sub_type.
    /// </summary>
    private cServerConnectManager.cPointList[] point_list;

    // アセット名
    private const string ASEET_BUNDLE_NAME = "event/tournament/";
    public int session_id { get; private set; }
    /// <summary>
    /// Event kind from the GetEventInfo reply. The code maps 2 to Tyoujou and 3 or 4 to the
    /// tournament board (3 uses YosenScore, 4 uses KessyoScore). It maps 5 to Thanks, 6 to
    /// Tukamaeru, 7 to Passenger, 8 to Valentine, 9 to PackMan, 10 to Tagmatch and 11 to Onefes.
    /// </summary>
    public int type { get; private set; }
    /// <summary>
    /// Set first from the GetEventInfo reply and then overwritten by the TournamentEntry reply.
    /// </summary>
    public int entry { get; private set; }
    /// <summary>
    /// Set from the server reply and mirrored into cSystem.m_EventGroupId. While the session has
    /// group_flg 1 and this is 0, the boards add an EventGroup button and OnGoLobby opens the
    /// rivalry popup instead of moving on.
    /// </summary>
    public int group_id { get; set; }              // チーム戦グループID
    /// <summary>
    /// Only Start assigns this, setting it to false. The board methods read the session's group_flg
    /// from the database into local variables with the same name.
    /// </summary>
    public bool group_flg { get; private set; }    // チーム戦がフラグ
    /// <summary>
    /// Server total for the session. It is also passed to GetEventBorder together with session_id
    /// to find the current border or mission row.
    /// </summary>
    public long total_point { get; private set; } // 合計獲得ポイント

    /// <summary>
    /// Loaded in Start. OnPlaySE and OnPlaySECancel test these before instantiating, so a missing
    /// resource only means no sound.
    /// </summary>
    private GameObject m_SoundPrefabOk;
    private GameObject m_SoundPrefabCancel;

    // ライバル制ID
    public const int Rivalry北海道 = 1;
    /// <summary>
    /// Together with Rivalry北海道 above, these ids 1 to 6 match the positions in the Area label
    /// arrays used below. There, index 0 is the placeholder "-----" and indexes 1 to 6 are the same
    /// regions in the same order.
    /// </summary>
    public const int Rivalry東日本 = 2;
    public const int Rivalry東海 = 3;
    public const int Rivalry西日本 = 4;
    public const int Rivalry四国 = 5;
    public const int Rivalry九州 = 6;

    private bool m_RivalryFlag = false;
    private int m_RivalryTeam = 0;

    /// <summary>
    /// Holds the EventGroup button made by the most recent Set*UI call that met the grouped-session
    /// condition. GetEventGroupObj hands it out.
    /// </summary>
    public GameObject m_goEventGroup;


    /// <summary>
    /// リソースロード
    /// </summary>
    protected override void Start() {
        // base.Start runs first so the actor base is set up before this object registers as a
        // listener for the two server requests below.
        base.Start();

        // Both requests answer asynchronously through Notify, with this passed as the listener.
        // The event info reply drives all later board loading, while the item reply only refreshes
        // the user's item data.
        cSystem.ServerMgr.Connect_GetEventInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        cSystem.ServerMgr.Connect_GetUserItem(this, cSystem.PrefMgr.UserData.Basic.UserId);

        // SE読込
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        // Resources.Load returns null when a path is missing, and the as cast then leaves the
        // field null, which the SE methods test for.
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // The object is found by the name "Event" instead of through gameObject. Whatever active
        // object has that name when Start runs is the one kept alive and later destroyed.
        m_thisTournament = GameObject.Find( "Event" );
        DontDestroyOnLoad( m_thisTournament );

        group_flg = false;
    }

    /// <summary>
    /// Runs every frame. The object survives in Main, Lobby, Result, Story and IC_Shop. It survives
    /// in Transition and Maingame only while VELDANIA.MstEvent is set. In any other scene it destroys
    /// itself, taking the loaded boards with it.
    /// </summary>
    protected void Update()
    {
        // ロビー画面以外に行ったら自己消滅
        String scene = SceneManager.GetActiveScene().name;
        // The scene name is read again every frame, so leaving to any scene not listed below
        // destroys the panel on the first frame spent there.
        if (scene == "Main")
        {
            return;
        }
        if (scene == "Lobby")
        {
            return;
        }
        if (scene == "Result")
        {
            return;
        }
        if (scene == "Story")
        {
            return;
        }
        if (scene == "IC_Shop")
        {
            return;
        }
        // The VELDANIA.MstEvent check makes Transition and Maingame conditional. For example,
        // entering Maingame with MstEvent null falls through to Destroy.
        if (scene == "Transition" && VELDANIA.MstEvent != null)
        {
            return;
        }
        if (scene == "Maingame" && VELDANIA.MstEvent != null)
        {
            return;
        }
        // Destroying m_thisTournament removes the whole persistent hierarchy, including the board
        // clones that Notify parented under its Canvas.
        Destroy(m_thisTournament);
    }

    /// <summary>
    /// エントリーボードUI
    /// </summary>
    public void SetTournamentEntryUI()
    {
        // When the entry board is not assigned, only the state transition below happens.
        if (m_goEntryBoard != null)
        {
            m_goEntryBoard.SetActive(true);

            var entry_bg = m_goEntryBoard.Child("entry_bg");
            var entry_bg_name = "entry_bg_" + type;
            // The bundle path is the tournament prefix plus the name, so type 3 loads
            // "event/tournament/entry_bg_3". The graphic arrives later, which is why SetNativeSize
            // waits for OnLoadFinished instead of running right after Create.
            var graphic = cGraphicAutoBind.Create(entry_bg, ASEET_BUNDLE_NAME + entry_bg_name, entry_bg_name, null, true);
            graphic.OnLoadFinished = () => {
                entry_bg.GetComponent<Graphic>().SetNativeSize();
            };

        }
        // TRANSITION is sent whether or not the board exists, so the state machine moves on in
        // both cases.
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// スコアボードUIアクティブ
    /// </summary>
    public void SetTournamentUI()
    {
        // Notify calls this right after storing the home clone in m_goScoreBoard, before that
        // clone is parented under the canvas.
        m_goScoreBoard.SetActive(true);

        var score_board_name = "score_board_home_" + type;
        var graphic_title = m_goScoreBoard.Child("ScoreBoardBG");
        var graphic = cGraphicAutoBind.Create(graphic_title, ASEET_BUNDLE_NAME + score_board_name, score_board_name, null, true);
        graphic.OnLoadFinished = () =>
        {
            graphic_title.GetComponent<Graphic>().SetNativeSize();
        };

        GameObject score_obj = null;
        // Notify reaches this method only for types 3 and 4, which select YosenScore and
        // KessyoScore respectively.
        if (type==3) {
            score_obj = m_goScoreBoard.Child("YosenScore");
        }
        else if (type==4) {
            score_obj = m_goScoreBoard.Child("KessyoScore");
        }

        int sum = 0;

        score_obj.SetActive(true);
        // Each history entry fills Score1, Score2 … in order and adds to sum. For example, a
        // history of {100, 250, 80} fills three texts and gives a Total of 430, and an empty
        // history gives a Total of 0.
        for (int i = 0; i < Score.Length; i++)
        {
            {
                var text = score_obj.GetComponentInChild<Text>("Score" + (i + 1));
                text.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
                text.Text(Score[i]);
            }
            sum += Score[i];
        }

        {
            var total = score_obj.GetComponentInChild<Text>("Total");
            total.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            total.Text(sum);
        }

        {
            var text = m_goScoreBoard.GetComponentInChild<Text>("BestScore/Text");
            text.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            text.Text(BestScore);
        }

        {
            var textRanking = m_goScoreBoard.GetComponentInChild<Text>("Ranking/Text");
            textRanking.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            // A positive rank gets the 位 suffix, so 12 becomes "12位". Zero or a negative value
            // shows "-".
            var rank_message = Ranking.ToString() + "位";
            if (Ranking <= 0)
            {
                rank_message = "-";
            }
            m_goScoreBoard.GetComponentInChild<Text>("Ranking/Text").text = rank_message;
        }

        TransitionFSM("TRANSITION");
    }

	/// <summary>
	/// 獲得イニーミニー数入力の確認ポップアップ表示
	/// </summary>
	public void OnEntryPopup(){
		// The canvas is switched on before the null check, so it stays visible even when the entry
		// popup is not assigned.
		m_goCanvas.SetActive (true);
        if (m_goEntryPop != null)
        {
			// ポップアップ表示
			m_goEntryPop.SetActive( true );
            // The Gurd child is shown while the check popup is open, and each exit path hides it
            // again. Open gets two callbacks: the first hides Gurd and the check popup and sends
            // BACK. The second sends the entry request, whose reply reaches Notify under
            // TournamentEntry, where the finish popup continues the flow.
            m_goEntryPop.Child("Gurd").SetActive(true);

			// 確認ポップアップなし
			m_goEntryCheck.GetComponent< cSelnoriaPopup >().Open( null, ()=>{
                // 非表示にする
                m_goEntryPop.Child("Gurd").SetActive(false);
				m_goEntryCheck.SetActive( false );
				TransitionFSM("BACK");
			}, () =>{
                // エントリーされたかどうか
                cSystem.ServerMgr.Connect_TournamentEntry(this, cSystem.PrefMgr.UserData.Basic.UserId, session_id);
            }, null );
		}
	}

    /// <summary>
    /// Only switches the root canvas. Boards keep their own active states, so they appear again as
    /// they were when the canvas is turned back on.
    /// </summary>
    public void EventCanvasActive( bool active ) {
        m_goCanvas.SetActive(active);
    }

	/// <summary>
	/// 獲得イニーミニー数入力ボードのアクティブ変更
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void TournamentEntryBoard(bool active){
		if (m_goEntryBoard != null) {
			m_goEntryBoard.SetActive (active);
		}
	}

    /// <summary>
    /// トーナメントのロビー表示
    /// </summary>
    public void TournamentLobby(bool active) {
        m_goLobby.SetActive(active);
    }

    /// <summary>
    /// スコアボードUIアクティブ
    /// </summary>
	public void EventScoreBoardActive( bool active ){
		// Only the board that matches type is toggled, and the rest stay as they are. Before the
		// board bundle has been loaded, the field still holds its inspector value, so the toggle
		// acts on that.
		if ((type == 3) || (type == 4)) {
			m_goScoreBoard.SetActive (active);
		}
		if (type == 5) {
			m_goThanks.SetActive (active);
		}
		if (type == 6) {
			m_goTukamaeru.SetActive (active);
		}
        if (type == 7)
        {
            m_goPassenger.SetActive(active);
        }
        if (type == 8)
        {
            m_goValentine.SetActive(active);
        }
        if (type == 9)
        {
            m_goPackMan.SetActive(active);
        }
        if (type == 10)
        {
            m_goTagmatch.SetActive(active);
        }
        if (type == 11)
        {
            m_goOnefes.SetActive(active);
        }
        if (type == 2)
        {
            m_goTyoujou.SetActive(active);
        }
	}

	/// <summary>
	/// Acts as the reverse of SetLobbyUI: it closes any open web view, shows the canvas and the
	/// home board for the current type, and hides the lobby. Types 3 and 4, like any type not
	/// listed, fall to the last branch and show m_goScoreBoard.
	/// </summary>
	public void UIReset(){

        OnWebViewClose();
		m_goCanvas.SetActive (true);
		if (type == 5) {
			m_goThanks.SetActive (true);
		}
		else if (type == 6) {
			m_goTukamaeru.SetActive (true);
		}
        else if (type == 7)
        {
            m_goPassenger.SetActive(true);
        }
        else if (type == 8)
        {
            m_goValentine.SetActive(true);
        }
        else if (type == 9)
        {
            m_goPackMan.SetActive(true);
        }
        else if (type == 10)
        {
            m_goTagmatch.SetActive(true);
        }
        else if (type == 11)
        {
            m_goOnefes.SetActive(true);
        }
        else if (type == 2)
        {
            m_goTyoujou.SetActive(true);
        }
        else
        {
			m_goScoreBoard.SetActive (true);
		}
		m_goLobby.SetActive (false);
	}

	/// <summary>
	/// First hides every home board that exists, then fills the lobby board for the current type.
	/// Lobby clones are parented under Canvas/Lobby by Notify with their prefix stripped, so the
	/// *Lobby methods find them by child name under m_goLobby.
	/// </summary>
	public void SetLobbyUI() {
		m_goCanvas.SetActive (true);
		m_goLobby.SetActive (true);
		if (m_goEntryBoard != null) {
			m_goEntryBoard.SetActive (false);
		}
		if (m_goScoreBoard != null) {
			m_goScoreBoard.SetActive (false);
		}
		if (m_goThanks != null) {
			m_goThanks.SetActive (false);
		}
		if (m_goTukamaeru != null) {
			m_goTukamaeru.SetActive (false);
		}
        if (m_goPassenger != null)
        {
            m_goPassenger.SetActive(false);
        }
        if (m_goValentine != null)
        {
            m_goValentine.SetActive(false);
        }
        if (m_goPackMan != null)
        {
            m_goPackMan.SetActive(false);
        }
        if (m_goTagmatch != null)
        {
            m_goTagmatch.SetActive(false);
        }
        if (m_goOnefes != null)
        {
            m_goOnefes.SetActive(false);
        }
        if (m_goTyoujou != null)
        {
            m_goTyoujou.SetActive(false);
        }

		// Uses the same type mapping as Notify. A type outside the mapping shows the lobby with no
		// score board filled.
		if (type == 4 || type == 3) {
			TournamentLobby ();
		} else if (type == 5) {
			ThanksLobby ();
		}  else if (type == 6) {
			TukamaeruLobby ();
		} else if (type == 7) {
			PassengerLobby ();
		} else if (type == 8) {
			ValentineLobby ();
		} else if (type == 9) {
			PackManLobby ();
		} else if (type == 10) {
			TagmatchLobby ();
        } else if (type == 11) {
			OnefesLobby ();
		} else if (type == 2) {
			TyoujouLobby ();
		}

		// The effect item panel is created once and found by the name given to it here. Later
		// calls only reset its UI, so that name is what prevents duplicates.
		if (m_goLobby.transform.Find ("EffectItem") == null) {
			var path = String.Empty;
			path = "Prefab/Event/EffectItem";
			
			var go = GameObject.Instantiate (Resources.Load (path)) as GameObject;
			go.name = "EffectItem";
			go.GetComponent<cEffectItem> ().SetParent (m_goLobby.transform);
			go.GetComponent<cEffectItem> ().SetTitleChange ("持ち込みアイテム");
		} else {
			m_goLobby.transform.Find("EffectItem").GetComponent<cEffectItem>().ResetUI();
		}
	}
    
    // ゲームで持ち込みアイテムを使用したときにロビーのエフェクトを切る
    public void EventItemReset ()
    {
        // Depends on SetLobbyUI having already created the EffectItem child under the lobby,
        // because Find is used without a null check.
        m_goLobby.transform.Find("EffectItem").GetComponent<cEffectItem>().SetEffectItem();
    }


    /// <summary>
    /// トーナメントのロビー
    /// </summary>
    public void TournamentLobby(){
        // Lobby counterpart of SetTournamentUI. It looks the board up under m_goLobby, uses the
        // score_board_lobby_ graphic, and picks YosenScore for type 3 and KessyoScore for any
        // other type.
        var lobby = m_goLobby.Child("ScoreBoard");
        lobby.SetActive(true);

        var lobby_title = m_goLobby.Child("ScoreBoard/ScoreBoardBG");
        var lobby_name = "score_board_lobby_" + type;
        var graphic = cGraphicAutoBind.Create(lobby_title, ASEET_BUNDLE_NAME + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {
            lobby_title.GetComponent<Graphic>().SetNativeSize();
        };

        GameObject score_obj = null;
        if (type == 3)
        {
            score_obj = m_goLobby.Child("ScoreBoard/YosenScore");
        }
        else
        {
            score_obj = m_goLobby.Child("ScoreBoard/KessyoScore");
        }

        int sum = 0;

        score_obj.SetActive(true);
        // Score must already have been set by GetEventInfo, and the board needs a Score(n) child
        // for each history entry. The sum and rank rules match SetTournamentUI.
        for (int i = 0; i < Score.Length; i++)
        {
            {
                var text = score_obj.GetComponentInChild<Text>("Score" + (i + 1));
                text.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
                text.Text(Score[i]);
            }
            sum += Score[i];
        }
        
        {
            var total = score_obj.GetComponentInChild<Text>("Total");
            total.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            total.Text(sum);
        }

        {
            var scoreBoard = m_goLobby.Child("ScoreBoard");
            var text = scoreBoard.GetComponentInChild<Text>("BestScore/Text");
            text.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            text.Text(BestScore);
        }

        {
            var scoreBoard = m_goLobby.Child("ScoreBoard");
            var textRanking = scoreBoard.GetComponentInChild<Text>("Ranking/Text");
            textRanking.font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            var rank_message = Ranking.ToString() + "位";
            if (Ranking <= 0)
            {
                rank_message = "-";
            }
            scoreBoard.GetComponentInChild<Text>("Ranking/Text").text = rank_message;
        }
    }
    
    /// <summary>
    /// サンクスキャンペーンのロビー
    /// </summary>
    public void ThanksLobby(){
        // The lobby root is looked up by the stripped clone name, so "L_ThanksScoreBoard" from the
        // bundle is found here as "ThanksScoreBoard".
        var lobby = m_goLobby.Child("ThanksScoreBoard");
        lobby.SetActive(true);
        // Hides the lobby's Rule child. The Tukamaeru, PackMan and Tagmatch lobbies do the same,
        // while the other lobbies leave it as it is.
        m_goLobby.Child("Rule").SetActive(false);

        var asset_bundle_name = "event/thanks/";

        var lobby_title = lobby.Child("ScoreBoardBG");
        var lobby_name = "score_board_" + type;
        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {
        };

        var area_name = cSystem.DatabaseMgr.GetEventSessions(session_id).point_name;
        // This local reads group_flg from the session master data and hides the group_flg property
        // of this class inside the method.
        var group_flg = cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg;
        // Grouped sessions show the player's score and their rank within the region. Ungrouped
        // sessions also show the overall total_point.
        if( ( group_flg == 1 ) ){
			// チームに属している時
            string[] Area = {"-----","北海道エリア","東日本エリア","東海エリア","西日本エリア","四国エリア","九州エリア"};//四国追加

			lobby.GetComponentInChild<Text>("MyPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("RankingText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("MyPointText").text = "獲得スコア：";
			// The label comes from the shared group index, so m_EventGroupId 3 gives "東海エリア：".
			// Index 0 gives the placeholder "-----：".
			lobby.GetComponentInChild<Text>("RankingText").text = Area[cSystem.m_EventGroupId] + "：";

			lobby.GetComponentInChild<Text>("MyPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			// The {0:#,0} format adds thousands separators: 12345 prints as "12,345" and 0 prints
			// as "0".
			lobby.GetComponentInChild<Text>("MyPoint").text = string.Format( "{0:#,0}", BestScore) ;
			lobby.GetComponentInChild<Text>("Ranking").text = string.Format( "{0}位", Ranking ) ;
		}else{
			// チーム制ではない時
			lobby.GetComponentInChild<Text>("MyPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("RankingText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("AllPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");

			lobby.GetComponentInChild<Text>("MyPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
			lobby.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");

			lobby.GetComponentInChild<Text>("MyPoint").text = string.Format( "{0:#,0}", BestScore) ;
			lobby.GetComponentInChild<Text>("Ranking").text = string.Format( "{0}位", Ranking ) ;
			lobby.GetComponentInChild<Text>("AllPoint").text = string.Format( "{0:#,0}", total_point ) ;
		}

    }

    /// <summary>
    /// 突撃ミッションイベントのロビー
    /// </summary>
    public void TukamaeruLobby()
    {
        // The border row found from session_id and total_point controls both the remaining-count
        // text and which background is loaded.
        var lobby = m_goLobby.Child("TukamaeruScoreBoard");
        lobby.SetActive(true);
        m_goLobby.Child("Rule").SetActive(false);

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        var asset_bundle_name = "event/tukamaeru/";

        lobby.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}個", BestScore);

        var all_text = string.Empty;
        // With sub_type 0 and a border row the board shows the points still needed to reach the
        // border; otherwise it shows the total collected. For example, a border of 500 and a total
        // of 320 show "180個".
        if (mission != null && cSystem.DatabaseMgr.GetEventSessions(session_id).sub_type == 0)
        {
            all_text = string.Format("{0:#,0}個", mission.border_point - total_point);
        }
        else
        {
            all_text = string.Format("{0:#,0}個", total_point);
        }
        lobby.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllPoint").text = all_text;

        var lobby_title = lobby.Child("ScoreBoardBG");
        if (mission != null)
        {
            // The background name depends on the mission as well as the type, so mission 2 with
            // type 6 loads "event/tukamaeru/score_bg_2_6". Without a border row the background is
            // left as the prefab has it.
            var lobby_name = string.Format("score_bg_{0}_{1}", mission.challenge_mission_id, type);
            var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
            graphic.OnLoadFinished = () => {
            };
        }
    }

    /// <summary>
    /// 人気路線決定投票イベントのロビー
    /// </summary>
    public void PassengerLobby()
    {
        // Shows the best score and the total points, both with thousands separators, on the
        // background from the ekiden bundle.
        var lobby = m_goLobby.Child("PassengerScoreBoard");
        lobby.SetActive(true);

        var asset_bundle_name = "event/ekiden/";

        var area_name = cSystem.DatabaseMgr.GetEventSessions(session_id).point_name;

        lobby.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");


        lobby.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        lobby.GetComponentInChild<Text>("AllPoint").text = string.Format("{0:#,0}", total_point);

        var lobby_title = lobby.Child("ScoreBoardBG");
        var lobby_name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {
        };

    }

    /// <summary>
    /// バレンタインイベントのロビー
    /// </summary>
    public void ValentineLobby()
    {
        var lobby = m_goLobby.Child("ValentineScoreBoard");
        lobby.SetActive(true);

        var asset_bundle_name = "event/valentine/";
        // Fonts are set on the three fixed slots first, so a slot with no point_list entry keeps
        // its prefab text but in the new font.
        for ( int i=0;i<3; i++){
               lobby.GetComponentInChild<Text>("Score" + (i+1)).font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        }

        // Each entry writes to the slot named by its sub_type, so sub_type 2 with 1500 points sets
        // Score2 to "1,500". point_list must have been set by GetEventInfo before this runs.
        foreach (var item in point_list)
        {
            lobby.GetComponentInChild<Text>("Score" + item.sub_type).font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            lobby.GetComponentInChild<Text>("Score" + item.sub_type).text = string.Format("{0:#,0}", item.point);

        } 

        var Valentine_title = lobby.Child("ScoreBoardBG");
        var lobby_name = string.Format("score_bg_{0}", type);

        var graphic = cGraphicAutoBind.Create(Valentine_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {
            Valentine_title.GetComponent<Graphic>().SetNativeSize();
        };
    }

    /// <summary>
    /// パックマンイベントのロビー
    /// </summary>
    public void PackManLobby()
    {
        // The lobby root is found as "PackManScoreBoard", the stripped name of the
        // L_PackManScoreBoard clone.
        var lobby = m_goLobby.Child("PackManScoreBoard");
        lobby.SetActive(true);
        m_goLobby.Child("Rule").SetActive(false);

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        // Digits go through cSpriteFont.SetText as plain ToString output, so unlike the Text-based
        // boards these have no thousands separators.
        lobby.Child("GetPoint").GetComponent<cSpriteFont>().SetText(BestScore.ToString());
        lobby.Child("AllPoint").GetComponent<cSpriteFont>().SetText(total_point.ToString());

        var lobby_title = lobby.Child("ScoreBoardBG");
        var asset_bundle_name = "event/pacman/";
        var lobby_name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () =>
        {
        };
        // A second type-specific graphic, score_text_ plus the type, is bound to the ScoreText
        // child from the same pacman bundle.
        var score_text_title = lobby.Child("ScoreText");
        var graphic_text = cGraphicAutoBind.Create(score_text_title, "event/pacman/score_text_" + type, "score_text_" + type, null, true);
    }

    /// <summary>
    /// タッグマッチのロビー
    /// </summary>
    public void TagmatchLobby()
    {
        var lobby = m_goLobby.Child("TagmatchScoreBoard");
        lobby.SetActive(true);
        m_goLobby.Child("Rule").SetActive(false);

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        lobby.GetComponentInChild<Text>("TextWin").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("TextRank").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        // TextWin shows BestScore and TextRank shows Ranking, both as bare numbers with no
        // separators or 位 suffix.
        lobby.GetComponentInChild<Text>("TextWin").text = BestScore.ToString();
        lobby.GetComponentInChild<Text>("TextRank").text = Ranking.ToString();

        var lobby_title = lobby.Child("ScoreBoardBG");
        var asset_bundle_name = "event/tagmatch/";
        var lobby_name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {
            lobby_title.GetComponent<Graphic>().SetNativeSize();
        };
    }

    /// <summary>
    /// ONE FESイベントのロビー
    /// </summary>
    public void OnefesLobby()
    {
        var lobby = m_goLobby.Child("OnefesScoreBoard");
        lobby.SetActive(true);

        //スプライトフォントを使わなくするのでTextで表示
        var asset_bundle_name = "event/onefes/";
        lobby.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("RankText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        // The rank uses separators and a suffix, so 1234 shows as "1,234位".
        lobby.GetComponentInChild<Text>("Ranking").text = string.Format("{0:#,0}位", Ranking);
        lobby.GetComponentInChild<Text>("AllPoint").text = string.Format("{0:#,0}", total_point);
        var lobby_title = lobby.Child("ScoreBoardBG");
        var lobby_name = string.Format("score_bg_{0}", type);

        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {

        };
    }

    /// <summary>
    /// チョウジョウイベントのロビー
    /// </summary>
    public void TyoujouLobby()
    {
        // Same layout as the Onefes board without the total-point texts, using the tyoujou bundle
        // for the background.
        var lobby = m_goLobby.Child("TyoujouScoreBoard");
        lobby.SetActive(true);

        //スプライトフォントを使わなくするのでTextで表示
        var asset_bundle_name = "event/tyoujou/";
        lobby.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("RankText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        lobby.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        lobby.GetComponentInChild<Text>("Ranking").text = string.Format("{0:#,0}位", Ranking);

        var lobby_title = lobby.Child("ScoreBoardBG");
        var lobby_name = string.Format("score_bg_{0}", type);

        var graphic = cGraphicAutoBind.Create(lobby_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () => {

        };
    }

    /// <summary>
    /// サンクスで使うUI関係
    /// </summary>
    public void SetThanksUI() {
		// Home-board version of ThanksLobby, called from Notify after the clone is stored in
		// m_goThanks. Beyond the lobby version, it adds the EventGroup button and sends
		// TRANSITION.
		m_goThanks.SetActive (true);
		string asset_bundle_name = "event/thanks/";
		
        var go_title_image = m_goThanks.Child("ScoreBoardBG");
        var name = "score_board_" + type;
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
        graphic.OnLoadFinished = () => {
        };
    
        var group_flg = cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg;
        if( ( group_flg == 1 ) ){
			// チームに属している時

            string[] Area = {"-----","北海道エリア","東日本エリア","東海エリア","西日本エリア","四国エリア","九州エリア"};//四国追加

            m_goThanks.GetComponentInChild<Text>("MyPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("RankingText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("MyPointText").text = "獲得スコア：";
            m_goThanks.GetComponentInChild<Text>("RankingText").text = Area[cSystem.m_EventGroupId] + "：";

            m_goThanks.GetComponentInChild<Text>("MyPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("MyPoint").text = string.Format( "{0:#,0}", BestScore) ;
            m_goThanks.GetComponentInChild<Text>("Ranking").text = string.Format( "{0}位", Ranking ) ;
        }else{
			// チーム制ではない時
            m_goThanks.GetComponentInChild<Text>("MyPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("RankingText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("AllPointText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");

            m_goThanks.GetComponentInChild<Text>("MyPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
            m_goThanks.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");

            m_goThanks.GetComponentInChild<Text>("MyPoint").text = string.Format( "{0:#,0}", BestScore) ;
            m_goThanks.GetComponentInChild<Text>("Ranking").text = string.Format( "{0}位", Ranking ) ;
			m_goThanks.GetComponentInChild<Text>("AllPoint").text = string.Format( "{0:#,0}", total_point ) ;
		}

        // The EventGroup button is added only while the session is grouped and group_id is 0.
        // Clicking it looks up SceneMain/Popup/RivalryPopup at click time and activates it through
        // SafeSetActivate.
        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goThanks);
            m_goEventGroup.name = "EventGroup";
          
            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener( () => {
                    //周目表示
                    GameObject.Find ("SceneMain/Popup/RivalryPopup").SafeSetActivate( true );
                });
            }
        }

        TransitionFSM("TRANSITION");
	}

    /// <summary>
    /// 突撃ミッションイベントで使うUI関係
    /// </summary>
    public void SetTukamaeruUI()
    {
        // Called from Notify after the clone is stored in m_goTukamaeru. The count texts follow
        // the same border rule as TukamaeruLobby.
        m_goTukamaeru.SetActive(true);
        string asset_bundle_name = "event/tukamaeru/";

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        m_goTukamaeru.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTukamaeru.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTukamaeru.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTukamaeru.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}個", BestScore);

        var all_text = string.Empty;
        // With sub_type 0 and a border row, the board shows border_point minus total_point.
        // Otherwise it shows total_point itself.
        if (mission != null && cSystem.DatabaseMgr.GetEventSessions(session_id).sub_type == 0)
        {
            all_text = string.Format("{0:#,0}個", mission.border_point - total_point);
        }
        else
        {
            all_text = string.Format("{0:#,0}個", total_point);
        }
        m_goTukamaeru.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTukamaeru.GetComponentInChild<Text>("AllPoint").text = all_text;

        var go_title_image = m_goTukamaeru.Child("ScoreBoardBG");
        if (mission != null)
        {
            var name = string.Format("score_bg_{0}_{1}", mission.challenge_mission_id, type);
            var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
            graphic.OnLoadFinished = () => {
            };
        }

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goTukamaeru);
            // On this board alone the EventGroup button is moved down 54 local units. The other
            // boards keep the position from the prefab.
            m_goEventGroup.transform.AddLocalPositionY(-54);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 人気路線決定投票イベントで使うUI関係
    /// </summary>
    public void SetPassengerUI()
    {
        // Called from Notify after the clone is stored in m_goPassenger. The texts match
        // PassengerLobby, with the EventGroup button and TRANSITION added.
        m_goPassenger.SetActive(true);
        string asset_bundle_name = "event/ekiden/";

        var area_name = cSystem.DatabaseMgr.GetEventSessions(session_id).point_name;

        m_goPassenger.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goPassenger.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goPassenger.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goPassenger.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");

        m_goPassenger.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        m_goPassenger.GetComponentInChild<Text>("AllPoint").text = string.Format("{0:#,0}", total_point);

        var go_title_image = m_goPassenger.Child("ScoreBoardBG");
        var name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
        graphic.OnLoadFinished = () => {
        };

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goPassenger);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// パックマンイベントで使うUI関係
    /// </summary>
    public void SetPackManUI()
    {
        // Called from Notify after the clone is stored in m_goPackMan. The sprite font and the two
        // graphics are set up as in PackManLobby.
        m_goPackMan.SetActive(true);
        string asset_bundle_name = "event/pacman/";

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        m_goPackMan.Child("GetPoint").GetComponent<cSpriteFont>().SetText(BestScore.ToString());
        m_goPackMan.Child("AllPoint").GetComponent<cSpriteFont>().SetText(total_point.ToString());

        var go_title_image = m_goPackMan.Child("ScoreBoardBG");
        var name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
        graphic.OnLoadFinished = () =>
        {

        };
        var score_text_title = m_goPackMan.Child("ScoreText");
        var graphic_text = cGraphicAutoBind.Create(score_text_title, "event/pacman/score_text_" + type, "score_text_" + type, null, true);

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goPackMan);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }

        TransitionFSM("TRANSITION");
    }   

    /// <summary>
    /// タッグマッチで使うUI関係
    /// </summary>
    public void SetTagmatchUI()
    {
        // Called from Notify after the clone is stored in m_goTagmatch. The text setup matches
        // TagmatchLobby.
        m_goTagmatch.SetActive(true);
        string asset_bundle_name = "event/tagmatch/";

        var mission = cSystem.DatabaseMgr.GetEventBorder(session_id, total_point);

        m_goTagmatch.GetComponentInChild<Text>("TextWin").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTagmatch.GetComponentInChild<Text>("TextRank").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTagmatch.GetComponentInChild<Text>("TextWin").text = BestScore.ToString();
        m_goTagmatch.GetComponentInChild<Text>("TextRank").text = Ranking.ToString();

        var go_title_image = m_goTagmatch.Child("ScoreBoardBG");
        var name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
        graphic.OnLoadFinished = () => {
        };

        // This board also binds the score_board_close graphic to its Close child, which Notify
        // wires to CloseObject after this method returns.
        var close_image = m_goTagmatch.Child("Close");
        var name2 = "score_board_close";
        var graphic2 = cGraphicAutoBind.Create(close_image, asset_bundle_name + name2, name2, null, true);
        graphic2.OnLoadFinished = () => {
        };

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goTagmatch);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }

        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// バレンタインイベントで使うUI関係
    /// </summary>
    public void SetValentineUI()
    {
        // Called from Notify after the clone is stored in m_goValentine.
        m_goValentine.SetActive(true);
        string asset_bundle_name = "event/valentine/";
        for (int i = 0; i < 3; i++)
        {
            m_goValentine.GetComponentInChild<Text>("Score" + (i + 1)).font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        }

        // Inside this loop only the point texts are written. The fonts were already set on the
        // three fixed slots just above.
        foreach (var item in point_list)
        {
            m_goValentine.GetComponentInChild<Text>("Score" + item.sub_type).text = string.Format("{0:#,0}", item.point);
        }  

        var Valentine_title = m_goValentine.Child("ScoreBoardBG");
        var lobby_name = string.Format("score_bg_{0}", type);

        var graphic = cGraphicAutoBind.Create(Valentine_title, asset_bundle_name + lobby_name, lobby_name, null, true);
        graphic.OnLoadFinished = () =>
        {
            Valentine_title.GetComponent<Graphic>().SetNativeSize();
        };

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goValentine);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// ONE FESイベントで使うUI関係
    /// </summary>
    public void SetOnefesUI()
    {
        // Called from Notify after the clone is stored in m_goOnefes. The texts and formats match
        // OnefesLobby.
        m_goOnefes.SetActive(true);
        string asset_bundle_name = "event/onefes/";

        //スプライトフォントを使わなくするのでTextで表示
        m_goOnefes.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("RankText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("AllText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("AllPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goOnefes.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        m_goOnefes.GetComponentInChild<Text>("Ranking").text = string.Format("{0:#,0}位", Ranking);
        m_goOnefes.GetComponentInChild<Text>("AllPoint").text = string.Format("{0:#,0}", total_point);

        var go_title_image = m_goOnefes.Child("ScoreBoardBG");
        var name = string.Format("score_bg_{0}", type);
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);
        graphic.OnLoadFinished = () => {
        };

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goOnefes);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 長城ザ・大冒険イベントで使うUI関係
    /// </summary>
    public void SetTyoujouUI()
    {
        // Called from Notify after the clone is stored in m_goTyoujou. The texts and formats match
        // TyoujouLobby.
        m_goTyoujou.SetActive(true);
        string asset_bundle_name = "event/tyoujou/";

        //スプライトフォントを使わなくするのでTextで表示
        m_goTyoujou.GetComponentInChild<Text>("GetText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTyoujou.GetComponentInChild<Text>("RankText").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTyoujou.GetComponentInChild<Text>("GetPoint").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTyoujou.GetComponentInChild<Text>("Ranking").font = Resources.Load<Font>("Font/FOT-RodinNTLGPro-B");
        m_goTyoujou.GetComponentInChild<Text>("GetPoint").text = string.Format("{0:#,0}", BestScore);
        m_goTyoujou.GetComponentInChild<Text>("Ranking").text = string.Format("{0:#,0}位", Ranking);

        var go_title_image = m_goTyoujou.Child("ScoreBoardBG");
        var name = string.Format("score_bg_{0}", type);
        // No OnLoadFinished handler is attached here, so the loaded graphic keeps its prefab size.
        var graphic = cGraphicAutoBind.Create(go_title_image, asset_bundle_name + name, name, null, true);

        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {
            //周目表示
            m_goEventGroup = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Event/EventGroup"));
            m_goEventGroup.SafeSetParent(m_goTyoujou);
            m_goEventGroup.name = "EventGroup";

            {
                m_goEventGroup.GetComponent<Button>().onClick.AddListener(() => {
                    //周目表示
                    GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
                });
            }
        }
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// イベントオブジェクト破棄
    /// </summary>
    public void TournamentDestroy() {
		// Destroys the whole event object, the same outcome Update reaches in a scene it does not
		// keep.
		Destroy (m_thisTournament);
	}

    // 接続情報.
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Holds a connection type, a payload and a flag.
        /// </summary>
        public cServerConnectManager.eConnectType Type;
        public System.Object Data;
        public bool IsConnect;

        public cConnectInfo()
        {
            Reset();
        }

        /// <summary>
        /// Clears Data and sets IsConnect back to true, but leaves Type as it was. The constructor
        /// calls this, so a new instance starts in that state.
        /// </summary>
        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    /// <summary>
    /// Handles messages from two kinds of subject: server connection results and asset bundle
    /// loads. Messages in SubjectData are processed in order, and base.Notify runs at the end on
    /// every path, including a null subject.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        if (subject)
        {
            if (subject.SubjectData != null)
            {
                if (subject is cServerConnectManager)
                {
                    // A single notification can carry several messages, and each is handled
                    // independently by its Command.
                    for (int i = 0; i < subject.SubjectData.Count(); i++)
                    {
                        switch (subject.SubjectData[i].Command)
                        {
                            case cnxDefine.eSendType.ConnectFinished:
                                // For a finished connection, Argument[0] holds the connection type
                                // and Argument[1] the reply object, which each case casts with as.
                                switch ((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0])
                                {
                                    case cServerConnectManager.eConnectType.GetEventInfo:
                                        {
                                            cServerConnectManager.cReceiveGetEventInfo msg = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetEventInfo;
                                            // The mission level and ID are copied out only when a
                                            // border row exists for this session and total point;
                                            // otherwise VELDANIA keeps its previous values.
                                            var mission = cSystem.DatabaseMgr.GetEventBorder(msg.event_session_id, msg.total_point);
                                            if (mission != null)
                                            {
                                                VELDANIA.MissionLevelID = mission.challenge_mission_level_id;
                                                VELDANIA.MissionID = mission.challenge_mission_id;
                                            }
                                            // Each GetEventInfo reply overwrites all of these
                                            // fields, so a later reply replaces the state that
                                            // every board method reads.
                                            session_id = msg.event_session_id;
                                            Score = msg.point_history;
                                            BestScore = msg.point;
                                            Ranking = msg.rank;
                                            type = msg.event_type;
                                            entry = msg.entry;
                                            total_point = msg.total_point;
                                            point_list = msg.point_list;

                                            group_id = msg.group_id;
                                            // The shared cSystem.m_EventGroupId is what the Area
                                            // label lookups use as an index, so it is updated
                                            // together with group_id.
                                            cSystem.m_EventGroupId = group_id;

                                            // Each known type requests its home (h_) and lobby
                                            // (l_) board bundles, so type 5 requests
                                            // "event/board/h_thanksscoreboard" and
                                            // "event/board/l_thanksscoreboard". A session id of 0
                                            // or below, or an unlisted type, reaches the last
                                            // branch.
                                            if ( (msg.event_session_id > 0) && ((msg.event_type == 3) || (msg.event_type == 4))) {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_scoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_scoreboard");
                                            } else if ( (msg.event_session_id > 0) && (msg.event_type == 5)) {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_thanksscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_thanksscoreboard");
                                            } else if ((msg.event_session_id > 0) && (msg.event_type == 6)) {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_tukamaeruscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_tukamaeruscoreboard");
                                            } else if ((msg.event_session_id > 0) && (msg.event_type == 7)) {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_passengerscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_passengerscoreboard");
                                            } else if ((msg.event_session_id > 0) && (msg.event_type == 8))
                                            {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_valentinescoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_valentinescoreboard");
                                            }
                                            else if ((msg.event_session_id > 0) && (msg.event_type == 9))
                                            {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_packmanscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_packmanscoreboard");
                                            }
                                            else if ((msg.event_session_id > 0) && (msg.event_type == 10))
                                            {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_tagmatchscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_tagmatchscoreboard");
                                            }
                                            else if ((msg.event_session_id > 0) && (msg.event_type == 11))
                                            {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_onefesscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_onefesscoreboard");
                                            }
                                            else if ((msg.event_session_id > 0) && (msg.event_type == 2))
                                            {
                                                // 大会スコアボード
                                                GetAssetBundleData("h_tyoujouscoreboard");

                                                // ロビースコアボード
                                                GetAssetBundleData("l_tyoujouscoreboard");
                                            }
                                            else {
                                                // With no active session or an unknown type, the
                                                // event object removes itself, so no board is ever
                                                // shown.
                                                Destroy (m_thisTournament);
                                            }
                                        }
                                        break;
                                    case cServerConnectManager.eConnectType.TournamentEntry:
                                        {
                                            // Stores the new entry state. If the finish popup
                                            // exists, it opens with two exits. The first hides the
                                            // popups and the entry board and sends SWITCH_1. The
                                            // second hides the popups, sends BACK and asks
                                            // cSceneMain to go to the tournament.
                                            cServerConnectManager.cReceiveTournamentEntry msg = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveTournamentEntry;
                                            entry = msg.entry;

                                            if (m_goEntryFinish != null) {
                                                m_goEntryFinish.GetComponent<cSelnoriaPopup>().Open(null, () => {
                                                    if (m_goEntryPop != null) {
                                                        // 行きます
                                                        m_goEntryFinish.SetActive(false);
                                                        m_goEntryPop.SetActive(false);
                                                        m_goEntryPop.Child("Gurd").SetActive(false);
                                                    }
                                                    if (m_goEntryBoard != null) {
                                                        m_goEntryBoard.SetActive(false);
                                                    }
                                                    TransitionFSM("SWITCH_1");

                                                }, () =>{
                                                    if (m_goEntryPop != null) {
                                                        // イベント開催場所に戻る
                                                        m_goEntryFinish.SetActive(false);
                                                        m_goEntryPop.SetActive(false);
                                                        m_goEntryPop.Child("Gurd").SetActive(false);
                                                    }
                                                    TransitionFSM("BACK");
                                                    GameObject.Find("SceneMain").GetComponent<cSceneMain>().OnGotoTournament();
                                                }, null);
                                            }
                                        }
                                        break;
                                    case cServerConnectManager.eConnectType.GetItem:
                                        {
                                            // Reply to the Connect_GetUserItem request made in
                                            // Start. The item data is handed straight to the user
                                            // data store.
                                            cServerConnectManager.cReceiveGetItem msg = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetItem;
                                            cSystem.PrefMgr.UserData.InitUserItem(msg);
                                        }
                                        break;
                                }
                                break;
                            // Error, timeout, server-rule and master-update messages are accepted
                            // here but change no state.
                            case cnxDefine.eSendType.ConnectError:          // エラー発生.
                                break;
                            case cnxDefine.eSendType.ConnectTimeOut:        // 通信時間切れ.
                                break;
                            case cnxDefine.eSendType.ServerError:           // サーバールール違反.
                                break;
                            case cnxDefine.eSendType.MasterUpdate:
                                break;
                        }
                    }
                }
                else if (subject is cAssetBundleManager)
                {
                    //アセットバンドルの取得
                    for (int i = 0; i < subject.SubjectData.Count(); i++)
                    {
                        switch (subject.SubjectData[i].Command)
                        {
                            case cnxDefine.eSendType.GetAssetBundle:
                                {
                                    //アセット取得が完了していたら
                                    System.Object obj = subject.SubjectData[i].Argument[0];

                                    // Argument[0] holds the loaded asset. Null results and objects
                                    // that are not GameObjects are skipped.
                                    if (obj != null)
                                    {
                                        GameObject go = obj as GameObject;
                                        if (go != null)
                                        {
                                            // Audio prefabs are registered with the audio manager.
                                            // If the AudioSource's object name starts with "bgm",
                                            // the mixer also switches to the Main snapshot, the
                                            // listener is activated and the clip plays as BGM with
                                            // both time arguments 0.
                                            if (go.GetComponent<AudioSource>())
                                            {
                                                AudioSource source = go.GetComponent<AudioSource>();
                                                if (source.name.StartsWith("bgm"))
                                                {
                                                    cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0f);
                                                    cSystem.AudioMgr.ActiveListener(true);
                                                    cSystem.AudioMgr.RegisterDirect(source);
                                                    cSystem.AudioMgr.PlayBGM(source.name, 0f, 0f);
                                                }
                                                else
                                                {
                                                    cSystem.AudioMgr.RegisterDirect(source);
                                                }
                                            };

                                            // is_find marks a home board and is_lobby a lobby
                                            // board. obj_board holds whichever clone was made, for
                                            // placement and button wiring below.
                                            var is_find = false; var is_lobby = false; GameObject obj_board = null;
                                            // Only objects whose names exactly match these lists,
                                            // capitals and prefix included, become boards. Any
                                            // other GameObject from a bundle is not cloned.
                                            var asset_names = new[] { "H_TukamaeruScoreBoard", "H_OnefesScoreBoard",
                                                    "H_PackManScoreBoard", "H_PassengerScoreBoard", "H_ScoreBoard",
                                                    "H_TagmatchScoreBoard", "H_ThanksScoreBoard", "H_ValentineScoreBoard",
                                                    "H_TyoujouScoreBoard"
                                            };
                                            var lobby_asset_names = new[] { "L_TukamaeruScoreBoard", "L_OnefesScoreBoard",
                                                    "L_PackManScoreBoard", "L_PassengerScoreBoard", "L_ScoreBoard",
                                                    "L_TagmatchScoreBoard", "L_ThanksScoreBoard", "L_ValentineScoreBoard",
                                                    "L_TyoujouScoreBoard"
                                            };
                                            // The type, not the matched name, decides which field
                                            // gets the home clone. With type 5, any listed H_
                                            // board is stored in m_goThanks and filled by
                                            // SetThanksUI.
                                            for (var k = 0;k< asset_names.Length;k++){
                                                if (go.name == asset_names[k])
                                                {
                                                    is_find = true;
                                                    obj_board = GameObject.Instantiate(go);
                                                    // The prefix and the "(Clone)" suffix are removed,
                                                    // so "H_ThanksScoreBoard(Clone)" becomes
                                                    // "ThanksScoreBoard". Lobby clones are renamed the
                                                    // same way, and the *Lobby methods look them up by
                                                    // these stripped names.
                                                    obj_board.name = obj_board.name.Replace("H_", string.Empty);
                                                    obj_board.name = obj_board.name.Replace("(Clone)", string.Empty);
                                                    if (type == 3 || type == 4)
                                                    {
                                                        m_goScoreBoard = obj_board;
                                                        SetTournamentUI();
                                                    }
                                                    else if (type == 5)
                                                    {
                                                        m_goThanks = obj_board;
                                                        SetThanksUI();
                                                    }
                                                    else if (type == 6)
                                                    {
                                                        m_goTukamaeru = obj_board;
                                                        SetTukamaeruUI();
                                                    }
                                                    else if (type == 7)
                                                    {
                                                        m_goPassenger = obj_board;
                                                        SetPassengerUI();
                                                    }
                                                    else if (type == 8)
                                                    {
                                                        m_goValentine = obj_board;
                                                        SetValentineUI();
                                                    }
                                                    else if (type == 9)
                                                    {
                                                        m_goPackMan = obj_board;
                                                        SetPackManUI();
                                                    }
                                                    else if (type == 10)
                                                    {
                                                        m_goTagmatch = obj_board;
                                                        SetTagmatchUI();
                                                    }
                                                    else if (type == 11)
                                                    {
                                                        m_goOnefes = obj_board;
                                                        SetOnefesUI();
                                                    }
                                                    else if (type == 2)
                                                    {
                                                        m_goTyoujou = obj_board;
                                                        SetTyoujouUI();
                                                    }

                                                    // Runs after the Set*UI call, which itself ends with
                                                    // TRANSITION, and before the clone is parented
                                                    // below. The state machine therefore receives two
                                                    // TRANSITION events for each home board.
                                                    TransitionFSM("TRANSITION");
                                                    break;

                                                }
                                            }
                                            // This loop runs even after a home match. No name
                                            // appears in both lists, so at most one of is_find and
                                            // is_lobby is set.
                                            for (var k = 0; k < lobby_asset_names.Length; k++)
                                            {
                                                if (go.name == lobby_asset_names[k])
                                                {
                                                    is_lobby = true;
                                                    obj_board = GameObject.Instantiate(go);
                                                    obj_board.name = obj_board.name.Replace("L_", string.Empty);
                                                    obj_board.name = obj_board.name.Replace("(Clone)", string.Empty);
                                                    break;
                                                }
                                            }
                                            //スコアボードであれば
                                            if (is_find)
                                            {
                                                {
                                                    // Home boards go under Canvas and copy the local
                                                    // position and scale of the H_Base marker, so moving
                                                    // that marker moves every home board.
                                                    obj_board.SafeSetParent(transform.Find("Canvas/").gameObject);
                                                    var base_obj = transform.Find("Canvas/H_Base").gameObject;
                                                    obj_board.SetLocalPosition(base_obj.transform.localPosition);
                                                    obj_board.SetLocalScale(base_obj.transform.localScale);
                                                }
                                            }
                                            //ロビーであれば
                                            if (is_lobby)
                                            {
                                                {
                                                    
                                                    // Lobby boards go under Canvas/Lobby and copy the
                                                    // position and scale of L_Base. Both branches of the
                                                    // type test apply the same scale.
                                                    obj_board.SafeSetParent(transform.Find("Canvas/Lobby").gameObject);
                                                    var base_obj = transform.Find("Canvas/Lobby/L_Base").gameObject;
                                                    obj_board.SetLocalPosition(base_obj.transform.localPosition);
                                                    if (type != 5 )
                                                    {
                                                        obj_board.SetLocalScale(base_obj.transform.localScale);
                                                    }
                                                    else
                                                    {
                                                        obj_board.SetLocalScale(base_obj.transform.localScale);
                                                    }
                                                }
                                            }
                                            if (is_find || is_lobby)
                                            {
                                                // Hooks are added only to children that exist on the
                                                // new clone. GoThanksBtn runs OnGoLobby and then
                                                // OnPlaySE, RankBtn sends RANKING_VIEW, RuleBtn
                                                // sends RULE_VIEW, and Close hides that clone
                                                // through CloseObject.
                                                if (obj_board.Child("GoThanksBtn") != null)
                                                {
                                                    obj_board.GetComponentInChild<Button>("GoThanksBtn").onClick.AddListener(() =>
                                                    {
                                                        OnGoLobby();


                                                    });
                                                    obj_board.GetComponentInChild<Button>("GoThanksBtn").onClick.AddListener(() =>
                                                    {
                                                        OnPlaySE();

                                                    });

                                                }
                                                if (obj_board.Child("RankBtn") != null)
                                                {
                                                    obj_board.GetComponentInChild<Button>("RankBtn").onClick.AddListener(() =>
                                                    {
                                                        OnRankingView();

                                                    });
                                                }
                                                if (obj_board.Child("RuleBtn") != null)
                                                {
                                                    obj_board.GetComponentInChild<Button>("RuleBtn").onClick.AddListener(() =>
                                                    {
                                                        OnRuleView();

                                                    });
                                                }
                                                if (obj_board.Child("Close") != null)
                                                {
                                                    obj_board.GetComponentInChild<Button>("Close").onClick.AddListener(() =>
                                                    {
                                                        CloseObject(obj_board);

                                                    });
                                                }
                                            }
                                        }
                                    }


                                }
                                break;
                        }
                    }
                }
            }
        }

        // The base handler runs after the event-specific handling, so base behaviour sees the
        // fields already updated by this reply.
        return base.Notify(subject);
    }

    /// <summary>
    /// Builds the path from "event/board/" plus the name and looks up its hash and CRC in the
    /// database. The loaded object comes back to Notify under GetAssetBundle. If the database has
    /// no entry, nothing is requested and that board never appears.
    /// </summary>
    public void GetAssetBundleData(string asset_bundle_name)
    {
        var path = "event/board/"+asset_bundle_name;
        var data = cSystem.DatabaseMgr.GetAssetBundleInfo(path);

        if (data != null)
        {
            // Hash and CRC come from the database entry for this path. The interrupt mode is set
            // before the request goes out.
            var info = cAssetBundleManager.tagRequestConfig.Create(data.Hash, data.CRC);
            info.Interrupt = cAssetBundleManager.eInterruptMode.NextConnect;
            var t = asset_bundle_name;
            cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, path, t, info);
        }
    }

    /// <summary>
    /// For a grouped session whose group_id is 0, the rivalry popup opens instead of moving on.
    /// Otherwise nothing happens until the edit map camera reports that its map has loaded, after
    /// which cSceneMain moves to the tournament.
    /// </summary>
    public void OnGoLobby()
    {
        //周目イベントであれば周目選択に飛ばす
        if (cSystem.DatabaseMgr.GetEventSessions(session_id).group_flg == 1 && group_id == 0)
        {            
            GameObject.Find("SceneMain/Popup/RivalryPopup").SafeSetActivate(true);
            return;
        }

        if (cSystem.EditMapCameraMgr.m_finish_loading_map == false)
        {
            return;
        }

        GameObject.Find("SceneMain").GetComponent<cSceneMain>().OnGotoTournament();
    }

    /// <summary>
    /// WebView表示用データ
    /// </summary>
    public void OnSetWebView(int type)
    {
        string title = string.Empty ;

        // The parameter named type hides the event type property inside this method. Only 0 and 1
        // change the title text.
        webview_type = type;
        switch (webview_type)
        {
            case 0:
                title = "イベント";
                m_riWebViewTitle.text = title;
                break;
            case 1:
                title = "ランキング発表";
                m_riWebViewTitle.text = title;
                break;
        }
    }

    /// <summary>
    /// ランキング画面表示
    /// </summary>
    public void OnRankingView(){
        // The state machine owns the ranking screen. This method only sends the event that RankBtn
        // is wired to in Notify.
        TransitionFSM("RANKING_VIEW");
    }

    /// <summary>
    /// ルール画面表示
    /// </summary>
    public void OnRuleView()
    {
        TransitionFSM("RULE_VIEW");
    }

    /// <summary>
    /// ルール画面消し
    /// </summary>
    public void CloseObject(GameObject go)
    {
        // Only deactivates the object, so EventScoreBoardActive or UIReset can show the same board
        // again.
        go.SetActive (false);
    }

    //webviewを呼ぶメソッド群
    public void OnWebViewOpen()
    {
        // The URL is the server domain, then the page constant for the web view type, then
        // "?userid=" with the user id and "&eventid=" with session_id. Any type other than 0 or 1
        // opens the bare domain.
        var domain = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);
        switch (webview_type)
        {
            case 0:
                domain += CVal.WV_EVENT_NOTICE_URL;
                domain += string.Format("?userid={0}&eventid={1}", cSystem.PrefMgr.UserData.Basic.UserId, session_id);
                break;
            case 1:
                domain += CVal.WV_EV_RANKING;
                domain += string.Format("?userid={0}&eventid={1}", cSystem.PrefMgr.UserData.Basic.UserId, session_id);
                break;
        }
        cWebViewController2.OpenWebView(m_rtWebViewTgt, domain);
        // Marks the view open so that OnWebViewClose, which UIReset also calls, will close it.
        webview_open = true;
    }
    //webviewを閉じる
    public void OnWebViewClose()
    {
        // Without an earlier open, nothing is closed.
        if ( ! webview_open ){
            return;
        }
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// Returns null when no Set*UI call has created the EventGroup button yet.
    /// </summary>
    public GameObject GetEventGroupObj() {
        return m_goEventGroup;
    }

    /// <summary>
    /// Updates the shared group index and, when the Thanks board exists, relabels its RankingText.
    /// id must be between 0 and 6 to index Area, and group_id is left unchanged.
    /// </summary>
    public void SetEventGroupId( int id )
    {
        cSystem.m_EventGroupId = id;
        if (m_goThanks != null) {
            string[] Area = {"-----","北海道エリア","東日本エリア","東海エリア","西日本エリア","四国エリア","九州エリア"};//四国追加
            m_goThanks.GetComponentInChild<Text>("RankingText").text = Area[cSystem.m_EventGroupId] + "：";
        }
    }

    //SE
    public void OnPlaySE()
    {
        // Each call makes a new copy of the OK sound prefab and plays its AudioSource through the
        // audio manager with 0 as the second argument.
        if (m_SoundPrefabOk)
        {
            GameObject se = GameObject.Instantiate(m_SoundPrefabOk);
            AudioSource asbs = se.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(asbs, 0f);
        }
    }

    /// <summary>
    /// Same as OnPlaySE, but uses the cancel sound prefab loaded in Start.
    /// </summary>
    public void OnPlaySECancel ()
    {
        if( m_SoundPrefabCancel )
        {
            GameObject se = GameObject.Instantiate( m_SoundPrefabCancel );
            AudioSource asbs = se.GetComponent< AudioSource >();
            cSystem.AudioMgr.Play( asbs, 0f );
        }
    }
}
