/*
 * Runs a scripted story scene. A comma-separated text asset is parsed into numbered rows. A setup
 * pass then spawns the characters, backgrounds, title and variables those rows declare, and a
 * voice pass preloads the voice clips ahead of the cursor. After that, story rows run one per call
 * of OnMainGame. Progress is steered by sending events to the scene's PlayMaker state machine
 * through TransitionFSM, while the Action_Scheduler coroutine polls m_Action each frame for work
 * that spans frames. Character moves are interpolated in FixedUpdate from shared m_CharaData, and
 * asset and server replies arrive through Notify.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;
using HutongGames.PlayMaker;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Unity refuses to add a second cSceneStory to the same GameObject.
/// </summary>
[DisallowMultipleComponent]
public class cSceneStory : cScene
{
    #region コンポーネント
    [Header("メッセージの表示スピード")]
    [SerializeField, Tooltip("メッセージの表示スピード")]
    private float   m_MessageSpeed = default;     // メッセージの表示スピード

    [Header("タイトル用オブジェクト")]
    [SerializeField, Tooltip("メッセージウィンドウ")]
    private GameObject      m_TitleText  = null; // メッセージウィンドウ

    /// <summary>
    /// The dialogue and narration text is written to this window's child named Text.
    /// </summary>
    [Header("メッセージウィンドウ")]
    [SerializeField, Tooltip("メッセージウィンドウ")]
    private GameObject      m_MessageWindow      = null; // メッセージウィンドウ

    /// <summary>
    /// Hidden while a message is being drawn and shown once the whole message is visible.
    /// </summary>
    [SerializeField, Tooltip("メッセージ送りアイコン")]
    private GameObject      m_MessageNextIcon    = null; // メッセージ送りアイコン

    /// <summary>
    /// Its child CaptionText shows the speaker's caption; narration rows hide the whole window.
    /// </summary>
    [SerializeField, Tooltip("キャプションウィンドウ")]
    private GameObject      m_CaptionWindow      = null; // キャプションウィンドウ

    #endregion コンポーネント

    #region 構造体
    /// <summary>
    /// 背景情報情報
    /// </summary>
    private struct BackGroundData
    {
        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        public GameObject   go;
        /// <summary>
        /// 名前
        /// </summary>
        public string       caption;
        /// <summary>
        /// モデル名
        /// </summary>
        public string       name;
        /// <summary>
        /// X座標
        /// </summary>
        public int          tergetX;
        /// <summary>
        /// Y座標
        /// </summary>
        public int          tergetY;
        /// <summary>
        /// 移動時間
        /// </summary>
        public float        tergetChangeTime;
        /// <summary>
        /// 設定経過時間
        /// </summary>
        public float        tergetDurationTime;
        /// <summary>
        /// 移動状態
        /// </summary>
        public bool         tergetOn;
        /// <summary>
        /// 状態
        /// </summary>
        public int          state;
        /// <summary>
        /// 色（R,G,B,A）
        /// </summary>
        public float[]      colorRGBA;
    }

    /// <summary>
    /// キャラ情報
    /// </summary>
    private struct CharaData
    {
        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        public GameObject   go;
        /// <summary>
        /// 名前
        /// </summary>
        public string       caption;
        /// <summary>
        /// オフセット
        /// </summary>
        public Vector2      offset;
        /// <summary>
        /// 目標座標
        /// </summary>
        public Vector2      terget;
        /// <summary>
        /// 現在座標
        /// </summary>
        public Vector2      nowPos;
        /// <summary>
        /// 目標へ到達時間
        /// </summary>
        public float        tergetChangeTime;
        /// <summary>
        /// 設定経過時間
        /// </summary>
        public float        tergetDurationTime;
        /// <summary>
        /// 移動状態
        /// </summary>
        public bool         tergetOn;
        /// <summary>
        /// 状態
        /// </summary>
        public int          state;
        /// <summary>
        /// キャラクターのシブリングインデックス
        /// </summary>
        public int          siblingIndex;
        /// <summary>
        /// 色（R,G,B,A）
        /// </summary>
        public float[]      colorRGBA;
        /// <summary>
        /// モデル名
        /// </summary>
        public string       name;
        /// <summary>
        /// キャラのプレイメーカー情報
        /// </summary>
        public PlayMakerFSM[]   charaBehaviourFSM;
    }
    #endregion 構造体

    #region 列挙
    /// <summary>
    /// 状態
    /// </summary>
    private enum eStateType : int  
    {
        /// <summary>
        /// Stored as int in the state fields; FixedUpdate only advances entries in Move, and a
        /// finished move is set back to None.
        /// </summary>
        None = 0,       // 無し
        Move,           // 移動
    }

    /// <summary>
    /// 配置状態
    /// </summary>
    private enum eAllocationType : int
    {
        /// <summary>
        /// Written as an int to the FSM variable AllocationSwitcher; Start sets Home.
        /// </summary>
        Home = 0,       // ホーム
        Garage,         // ガレージ
        Green,          // 緑地
        Diary,          // 日記
        Avatar,         // アバター
        Menu,           // メニュー
        Challenge,      // チャレンジ

    };

    /// <summary>
    /// キャラクターのプレイメーカー動作名
    /// </summary>
    private enum eCharaBehaviourType : int
    {
        /// <summary>
        /// Each label must equal the FsmName of a PlayMaker FSM inside a character model; the enum
        /// value is the slot in charaBehaviourFSM, and the array is sized from the member count.
        /// </summary>
        [Library.Common.LabeledEnum("Facial")]
        Facial,

        [Library.Common.LabeledEnum("Blink")]
        Blink,
    }


    /// <summary>
    /// キャラクターのメッセージ表情種別
    /// </summary>
    private enum eCharaFacialMessageType : int
    {
        /// <summary>
        /// Labels are the face names written in the script's facial field; each member maps to the
        /// eCharaFacialType member of the same name.
        /// </summary>
        [Library.Common.LabeledEnum("通常")]
        Normal,

        [Library.Common.LabeledEnum("笑顔")]
        Smile,

        [Library.Common.LabeledEnum("困惑")]
        Trouble,

        [Library.Common.LabeledEnum("憤怒")]
        Angry,

        [Library.Common.LabeledEnum("落胆")]
        Sign,

        [Library.Common.LabeledEnum("混乱")]
        Panic,

        [Library.Common.LabeledEnum("照れ")]
        Shy,
    };

    /// <summary>
    /// キャラクターの表情種別
    /// </summary>
    private enum eCharaFacialType : int
    {
        /// <summary>
        /// Cast to int (Normal 0 through Shy 6) and written to the facial FSM's FacialType variable
        /// by SetCharaFace.
        /// </summary>
        [Library.Common.LabeledEnum("SWITCH_1")]
        Normal,

        [Library.Common.LabeledEnum("SWITCH_2")]
        Smile ,

        [Library.Common.LabeledEnum("SWITCH_3")]
        Trouble ,

        [Library.Common.LabeledEnum("SWITCH_4")]
        Angry ,

        [Library.Common.LabeledEnum("SWITCH_5")]
        Sign ,

        [Library.Common.LabeledEnum("SWITCH_6")]
        Panic ,

        [Library.Common.LabeledEnum("SWITCH_7")]
        Shy ,
    }

    /// <summary>
    /// スキップ
    /// </summary>
    private enum eSkipType : int
    {
        /// <summary>
        /// m_SkipMode is compared against None, and OnClickChoices resets it to 0.
        /// </summary>
        None = 0,   // 無し
        Choice,     // 選択肢まで
        End,        // エンドまで
    }

    #endregion 列挙

    #region 定数
    private const int               ICOCA = 0;          // イコカ
    private const int               COIN = 1;           // コイン
    private const int               TICKET = 2;         // チケット
    private const int               ERROR_CODE_ICOCA = 38001;
    private const int               ERROR_CODE_COIN = 38002;
    private const int               ERROR_CODE_ITEM = 38003;
    private const int               ERROR_CODE_COST = 38004;

    private const int EXTENSION_ID = 3;
    private const int GOOGLE_ID = 1;
    private static readonly string WABVIEW_POPUP_OBJECT_NAME = "SceneMenuWabViewObject";
    #endregion 定数

    #region プロパティ
    /// <summary>
    /// Character entries keyed by column [1] of their キャラ設定 row, not by asset name; an entry
    /// appears only after its model has finished loading.
    /// </summary>
    private Dictionary<string, CharaData> m_CharaData = new Dictionary<string, CharaData>();
    /// <summary>
    /// Background entries keyed by column [1] of their 背景設定 row, added only after their asset has
    /// loaded.
    /// </summary>
    private Dictionary<string, BackGroundData> m_BGData = new Dictionary<string, BackGroundData>();
    /// <summary>
    /// Parsed script rows numbered from 0 with no gaps; each value is one row split on commas.
    /// </summary>
    private Dictionary<int, string[]>       m_ScriptData = new Dictionary<int, string[]>();
    /// <summary>
    /// Latest audio id per sound key from PlaySe; -1 until the play event reports, and every name
    /// containing voice shares one key.
    /// </summary>
    private Dictionary<string, int>         m_SoundResult = new Dictionary<string, int>();
    /// <summary>
    /// Id returned by PlayBGM in Notify; -1 means no BGM id is held.
    /// </summary>
    private int                             m_BgmResult = -1;
    /// <summary>
    /// Message currently shown, already converted for display (underscores to newlines, full-width
    /// commas to ASCII).
    /// </summary>
    private string                          m_Scriptstr = string.Empty;
    public string ProductCode { private get; set; }

    /// <summary>
    /// Integer script variables declared by 変数設定, changed by rows naming them and tested by if
    /// rows; change rows clamp the result at 0.
    /// </summary>
    private Dictionary<string, int>    m_ScriptVariable = new Dictionary<string, int>();

    /// <summary>
    /// Set by OnClickSkip and cleared when a choice block ends; while set, messages appear whole
    /// and timed commands take 0 s.
    /// </summary>
    private bool                m_SkipOn = false;
    private int                 m_SkipMode = default;
    /// <summary>
    /// Per-frame job polled by Action_Scheduler; it returns true when finished and is then removed.
    /// </summary>
    private Func<bool>          m_Action;
    /// <summary>
    /// Character and background loads still outstanding; Action_SyncScriptSet waits for 0.
    /// </summary>
    private int                 m_LoadCount = default;
    /// <summary>
    /// Voice loads still outstanding; Action_SyncVoiceSet waits for 0.
    /// </summary>
    private int                 m_LoadVoiceCount = default;
    /// <summary>
    /// Script cursor: index of the next row to read. Reads advance it before handling, and route
    /// jumps overwrite it.
    /// </summary>
    private int                 m_ScriptCount = default;
    /// <summary>
    /// Number of characters of m_Scriptstr currently shown by the typewriter.
    /// </summary>
    private int                 m_MessageCount = default;
    /// <summary>
    /// True between 選択肢設定 and 選択肢設定終了; while set, each row becomes a choice button.
    /// </summary>
    private bool                m_ChoiceFlag = default;

    /// <summary>
    /// Holds the payload of the last ConnectFinished notice.
    /// </summary>
    private cConnectInfo        m_ConnectInfo = new cConnectInfo();             // 接続情報
    private cUISetting          m_UpdownUI = null;
    
    /// <summary>
    /// Handle to the FSM int AllocationSwitcher, fetched once in Start.
    /// </summary>
    private HutongGames.PlayMaker.FsmInt    m_AllocateValue;
    
    private GameObject          m_Prefab = null;
    /// <summary>
    /// Reserve id from a PaymentReserve reply; 0 means no order is pending.
    /// </summary>
    private uint                m_OrderID = 0; // 購入オーダーID

    private int m_NowCoroutineId = -1;

    private bool m_FsmInvokeInit = true;

    
    // list
    private List<GameObject>    SearchBtnAry = new List<GameObject>();

    private List<cServerConnectManager.PaymentInfo> m_NewsSortList  = new List<cServerConnectManager.PaymentInfo>();

    private string              m_ErrorMessage = null;

    private GameObject  m_WebViewObj = null;
    private string      m_WebViewURL = null;

    /// <summary> ポップアップOKボタンSE用プレハブ </summary>
    private GameObject m_SoundPrefabOk = null;
    /// <summary> ポップアップキャンセルボタンSE用プレハブ </summary>
    private GameObject m_SoundPrefabCancel = null;


    /// <summary>
    /// Sound key last passed to PlaySe, after voice names are collapsed to voice.
    /// </summary>
    private string              m_PrevSoundIdName = string.Empty;
    /// <summary>
    /// Names of voice assets played and not yet stopped, in play order; StopVoice takes an index
    /// into this list.
    /// </summary>
    private List<string>        m_PrevsSoundName = new List<string>();

    // 決済用
    private bool                m_IsSuccess = false;
    #endregion プロパティ

    #region メソッド
    /// <summary>
    /// Runs when the component starts. The AllocationSwitcher lookup is guarded by m_AllocateValue
    /// == null, so it is fetched and set to Home only once.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // 画面切り替え識別変数
        if(_PlayMakerFSM != null && m_AllocateValue == null) {
            m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");    
            m_AllocateValue.Value = (int)eAllocationType.Home;
        }

        // 前のキャッシュを削除
        cSystem.ObjPoolMgr.ReleaseAll();

        // The script is loaded from bundle story/script/<name>. Its parsed rows are cached again
        // under the loaded asset's name so they can be read back by that name later.
        string sheet_name = STORY.SCRIPT_FILE_NAME;

        // 汎用オブジェクトへのキャッシュ
        cObjectPoolData data = cSystem.ObjPoolMgr.SetObjectPool("story/script/" + STORY.SCRIPT_FILE_NAME, sheet_name, typeof(TextAsset), false, (cObjectPoolData objPoolData) =>
        {
            // Load callback: a null pool entry or a missing TextAsset returns without sending
            // TRANSITION, so the state machine is left where it is.
            if (objPoolData == null)
            {
                return;
            }

            // ロードしたテキスト情報
            TextAsset ta = objPoolData.GetLoadData<TextAsset>();
            if (ta == null)
            {
                Debug.LogWarning("スクリプトデータの読み込み失敗:" + objPoolData.AssetName);
                return;
            }

            // ファイルを行ごとに配列として格納
            string[] cols = null;
            
            // Rows are numbered 0, 1, 2… counting only kept lines, so blank and comment lines take
            // no index and every index up to the last exists; the cursor and route jumps depend on
            // this.
            var tmp_data = new Dictionary<int, string[]>();

            // 文字列を読み込むStringReaderのインスタンスを作成
            var sr = new System.IO.StringReader(ta.text);
            // テキストの最後まで取得する
            int i = 0;
            // Peek returns -1 only at the end of the text, so every line is read, including a last
            // line with no trailing newline.
            while (sr.Peek() > -1)
            {
                // 1行ずつ読み込む
                string line = sr.ReadLine();
                // Empty lines and lines starting with // are dropped and get no row number.
                if(line.Length == 0 || "//".Equals(line.Substring(0, 2)))
                {
                    // 空か、コマンドは飛ばす
                    continue;
                }
                // Every ASCII comma splits a field, so message text uses the full-width comma
                // instead; OnMainGame turns it back into an ASCII comma for display.
                cols = line.Split(',');

                if(cols != null)
                {
                    tmp_data[i] = cols;
                    i++;
                }
            }

            // データのキャッシュ
            cSystem.ObjPoolMgr.SetObjectPool(new object[] { tmp_data }, objPoolData.AssetName, null, null, null,null,null,true);

            // TRANSITION is sent only after the parsed rows are cached, so the next state can read
            // them back from the pool.
            TransitionFSM("TRANSITION");

        }, null, null, null, null, null, false, false, true);

        // Starts the poller for m_Action; its loop never exits, so it runs for the life of this
        // component.
        StartCoroutine(Action_Scheduler());
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so moves advance
        // by the same step on every physics tick regardless of frame rate.
        float deltaTime = Time.deltaTime;

        if (m_CharaData != null)
        {
            // The keys are copied into a list so the loop can write updated structs back into
            // m_CharaData without enumerating the dictionary it is changing.
            var pos = new List<string>(m_CharaData.Keys);

            foreach (string key in pos)
            {
                // 移動中ではない
                var data = m_CharaData[key];
                // CharaData is a struct, so data is a copy; changes reach the dictionary only
                // through the write-back at the end of the loop body.
                if (data.state != (int)eStateType.Move)
                {
                    continue;
                }

                // A move ends when this step would reach its duration: the character snaps to the
                // exact target and its state returns to None. A duration of 0, as set while
                // skipping, therefore finishes on the first tick.
                if ((data.tergetDurationTime + deltaTime) >= data.tergetChangeTime)
                {
                    data.go.transform.SetLocalPosition(new Vector3(data.terget.x, data.terget.y, 0));
                    data.state = (int)eStateType.None;
                }
                else
                {
                    data.tergetDurationTime += deltaTime;
                    // Example: duration 1 s and a step of 0.02 s; after 25 steps the elapsed time
                    // is 0.5, so LerpVector3 receives 0.5 between nowPos and the target. nowPos is
                    // not changed during the move, so each step measures from the same start
                    // point.
                    float duration_time = data.tergetDurationTime / data.tergetChangeTime;
                    Vector3 now_pos = new Vector3(data.nowPos.x, data.nowPos.y, 0);
                    Vector3 set_pos = new Vector3(data.terget.x, data.terget.y, 0);
                    Vector3 ret = Library.Common.cUtility.LerpVector3(now_pos, set_pos, duration_time);
                    data.go.transform.SetLocalPosition(new Vector3(ret.x, ret.y, 0));
                }

                // Writes the changed copy back into the dictionary.
                m_CharaData[key] = data;
            }
        }
    }

    /// <summary>
    /// スクリプトデータの読み込み
    /// </summary>
    private void OnStoryInit()
    {
        // Setup pass: reads rows from index 0 up to 設定完了, creating characters, backgrounds, the
        // title and variables. It then installs Action_SyncScriptSet, which sends TRANSITION once
        // every character and background asset has loaded. The cursor is left just past 設定完了,
        // where the story body starts.
        string sheet_name = STORY.SCRIPT_FILE_NAME;
 
        cObjectPoolData data = cSystem.ObjPoolMgr.GetObjectPoolData(sheet_name);

        if (data == null || data.Data == null || data.Data.Length <= 0)
        {
            Debug.LogWarning("CSVデータの読み込みに失敗しました。 txt:loadName");
        }

        // m_LoadCount counts outstanding model loads: each accepted キャラ設定 or 背景設定 row adds one,
        // and each OnLoadFinished callback removes one.
        m_LoadCount = 0;
        m_ScriptCount = 0;

        // m_ScriptData now holds the cached parse, and m_ScriptCount, reset just above, is the
        // cursor into it.
        m_ScriptData = (Dictionary<int, string[]>)data.Data[0];

        // データが見つからなくなるまで
        do
        {
            // キーを取得
            string[] order = m_ScriptData[m_ScriptCount];
            // The setup block must end with a 設定完了 row; the loop has no end-of-data check, so
            // reading past the last index throws KeyNotFoundException from the dictionary indexer.
            m_ScriptCount += 1;

            if (order[0].Equals("設定完了"))
            {
                // 設定の終了
                break;
            }
            else if (order[0].Equals("キャラ設定"))
            {
                // キャラ設定 row: [1] script key, [2] asset name under story/chara/, [3] caption, [4]
                // and [5] local x and y, [6] 表示 to start visible. Rows with fewer than seven
                // fields are skipped without counting a load.
                if (order.Length >= 7)
                {
                    m_LoadCount++;

                    // 宣言
                    string name = order[2];
                    // data1 and order are declared inside the loop body, so each OnLoadFinished
                    // closure captures its own copies. The callback fills in the rest of data1 and
                    // only then stores it.
                    CharaData data1 = default(CharaData);
                    data1.go = new GameObject("Chara" + name);
                    data1.caption = order[3];
                    data1.offset = Vector2.zero;
                    data1.nowPos = Vector2.zero;
                    data1.terget = Vector2.zero;
                    data1.tergetChangeTime = 0;
                    data1.tergetDurationTime = 0;
                    data1.tergetOn = false;
                    data1.state = 0;
                    // Sized from the member count of eCharaBehaviourType, so each member's value
                    // is a valid slot.
                    data1.charaBehaviourFSM = new PlayMakerFSM[Enum.GetNames(typeof(eCharaBehaviourType)).Length];
                    data1.colorRGBA = new float[4];
                    data1.colorRGBA.Fill(255);
                    data1.siblingIndex = data1.go.transform.GetSiblingIndex();
                    RectTransform rt = data1.go.AddComponent<RectTransform>();
                    // The holder is 720 by 1280; the loaded sprite is later placed vertically
                    // against this 1280-high frame.
                    rt.sizeDelta = new Vector2(720, 1280);
                    cModelAutoBind binder = data1.go.AddComponent<cModelAutoBind>();
                    binder.AssetBundleName = "story/chara/" + name;
                    binder.AssetName = name;
                    binder.IsResetTransform = true;
                    binder.InterruptLoad = true;
                    binder.OnLoadFinished = () =>
                    {
                        var parentTransform = this.transform.Find("Canvas/Chara");
                        // The holder is moved under Canvas/Chara when that path exists;
                        // backgrounds go under Canvas/BG instead.
                        if(parentTransform != null)
                            binder.SafeSetParent(parentTransform);

                        // The loaded instance is expected as a child named <asset>(Clone), Unity's
                        // default for instantiated copies. Renaming it to the asset name lets
                        // later Find(data.name) calls reach it.
                        Transform child = data1.go.transform.Find(name + "(Clone)");

                        data1.name = name;
                        child.name = name;

                        RectTransform child_rt = child.GetComponent<RectTransform>();
                        // The sprite's y is set to height/2 − 640. Example: a 1600-high sprite
                        // gets 800 − 640 = 160, and a 1280-high sprite gets 0.
                        child_rt.SetLocalPositionY(child_rt.sizeDelta.y / 2.0f - 640);

                        float pos_x = 0;
                        // Unparsable coordinates fall back to 0.
                        if (!float.TryParse(order[4], out pos_x))
                        {
                            pos_x = 0;
                        }
                        float pos_y = 0;
                        if (!float.TryParse(order[5], out pos_y))
                        {
                            pos_y = 0;
                        }
                        data1.go.transform.SetLocalPosition(new Vector3(pos_x, pos_y, 0.0f));
                        // offset keeps the declared start position; 初期位置 rows return the character
                        // to it.
                        data1.offset = new Vector2(pos_x, pos_y); 

                        // Every PlayMaker FSM in the model, inactive ones included, is matched by
                        // FsmName to an eCharaBehaviourType label and stored in that slot.
                        // Unmatched FSMs are ignored, and a missing one leaves a null slot that
                        // SetCharaFace and 目パチなし check before use.
                        foreach (PlayMakerFSM pmfsm in data1.go.GetComponentsInChildren<PlayMakerFSM>(true))
                        {
                            int index = -1;
                            foreach (eCharaBehaviourType face in Enum.GetValues(typeof(eCharaBehaviourType)))
                            {
                                if (pmfsm.FsmName.Equals(LabeledEnumAttribute.GetLabel(face)))
                                {
                                    index = (int)face;
                                    break;
                                }
                            }

                            if (index == -1)
                            {
                                continue;
                            }

                            data1.charaBehaviourFSM[index] = pmfsm;
                        }

                        // [6] must be exactly 表示 for the character to be shown; any other value
                        // hides it.
                        if (order[6].Equals("表示"))
                        {
                            data1.go.SafeSetActivate(true);
                        }
                        else
                        {
                            data1.go.SafeSetActivate(false);
                        }

                        // Each character sprite gets a cCharaFade with transparent white and
                        // linear easing, which the キャラフェードイン and キャラフェードアウト rows drive.
                        cCharaFade fade = child.gameObject.AddComponent<cCharaFade>();
                        fade.FadeColor = new Color32(255, 255, 255, 0);
                        fade.EaseType = iTween.EaseType.linear;

                        // キャラ情報設定
                        m_CharaData[order[1]] = data1;

                        // The count drops only after the entry is stored, so Action_SyncScriptSet
                        // cannot see 0 before every character is registered.
                        m_LoadCount--;
                    };
                }
            }
            else if (order[0].Equals("背景設定"))
            {
                // 背景設定 row: [1] script key, [2] asset name under story/bg/, [3] and [4] local x
                // and y, [5] 表示 to start visible. Rows with fewer than six fields are skipped
                // without counting a load.
                if (order.Length >= 6)
                {
                    m_LoadCount++;

                    string name = order[2];
                    BackGroundData data1 = default(BackGroundData);
                    data1.go = new GameObject("BG" + name);
                    data1.tergetX = 0;
                    data1.tergetY = 0;
                    data1.tergetChangeTime = 0;
                    data1.tergetDurationTime = 0;
                    data1.tergetOn = false;
                    data1.state = 0;
                    data1.colorRGBA = new float[4];
                    data1.colorRGBA.Fill(255);
                    RectTransform rt = data1.go.AddComponent<RectTransform>();
                    Transform canvas = base.transform.Find("Canvas");
                    RectTransform canvas_parent = canvas.GetComponent<RectTransform>();
                    // The background holder takes the size of the Canvas RectTransform.
                    rt.sizeDelta = canvas_parent.sizeDelta;
                    cModelAutoBind binder = data1.go.AddComponent<cModelAutoBind>();
                    binder.AssetBundleName = "story/bg/" + name;
                    binder.AssetName = name;
                    binder.IsResetTransform = true;
                    binder.InterruptLoad = true;
                    binder.OnLoadFinished = () =>
                    {
                        var parentTransform = this.transform.Find("Canvas/BG");
                        if(parentTransform != null)
                            binder.SafeSetParent(parentTransform);

                        Transform child = data1.go.transform.Find(name + "(Clone)");
                        child.name = name;

                        data1.name = name;
                        child.name = name;

                        float pos_x = 0;
                        if (!float.TryParse(order[3], out pos_x))
                        {
                            pos_x = 0;
                        }
                        float pos_y = 0;
                        if (!float.TryParse(order[4], out pos_y))
                        {
                            pos_y = 0;
                        }

                        data1.go.transform.SetLocalPosition(new Vector3(pos_x, pos_y, 0));

                        if (order[5].Equals("表示"))
                        {
                            data1.go.SafeSetActivate(true);
                        }
                        else
                        {
                            data1.go.SafeSetActivate(false);
                        }

                        // As with characters, a background enters m_BGData only once its asset has
                        // loaded.
                        m_BGData[order[1]] = data1;

                        m_LoadCount--;
                    };
                }
            }
            else if (order[0].Equals("タイトル設定"))
            {
				// タイトル設定 row: [1] becomes the title text and the title object is shown. This row
				// does not touch m_LoadCount.
				Text text = this.m_TitleText.transform.Find("Text").GetComponent<Text>();
				if (text != null)
				{
					text.text = order[1];
                    // A null material makes the uGUI Text fall back to its default material.
                    text.material = null;
					m_TitleText.SafeSetActivate(true);
				}
            }
            else if (order[0].Equals("変数設定"))
            {
                // 変数設定 row: [1] name, [2] starting integer. The first declaration of a name wins
                // and later ones are ignored; a non-integer value starts at 0, because
                // int.TryParse writes 0 on failure.
                if (!m_ScriptVariable.ContainsKey(order[1]))
                {
                    int value = 0;
                    int.TryParse(order[2], out value);
                    m_ScriptVariable[order[1]] = value;
                }
            }

        }
        while (true);

        // スキップ
        var skip_btn = this.transform.Find("Canvas/Skip");

        // The Skip button is shown only when STORY.NEXT_SCENE is Album.
        if(skip_btn != null && STORY.NEXT_SCENE == "Album")
        {
            skip_btn.gameObject.SafeSetActivate(true);
        }

        // From here the scheduler polls Action_SyncScriptSet each frame until all loads counted in
        // m_LoadCount are done.
        m_Action = Action_SyncScriptSet;
    }

    /// <summary>
    /// ロード系
    /// </summary>
    private void VoiceLoad()
    {
        // Preload pass: scans forward from the cursor to the next 終了 row or the last row, across
        // every route branch without following jumps, and requests each distinct voice once. The
        // cursor is restored at the end, so the scan consumes no rows.
        var loadVoice = new List<string>();

        int temp_script_count = m_ScriptCount;

        do
        {
            // キーを取得
            if (!m_ScriptData.ContainsKey(m_ScriptCount))
            {
                break;
            }

            string[] order = m_ScriptData[m_ScriptCount];
            m_ScriptCount += 1;

            // Dialogue rows are recognised by a registered character key, so this pass finds them
            // only after the setup loads have filled m_CharaData. A row naming an unregistered key
            // loads no voice.
            if (m_CharaData.ContainsKey(order[0]))
            {
                // [0]  : キャラ名
                // [1]  : 顔名
                // [2]  : メッセージ
                // [3]  : ボイス
                {
                    if (order.Length >= 4)
                    {
                        // The voice id is always the last field, and the bundle path is
                        // voice/voice_<id>. Example: a last field of 0012 requests
                        // voice/voice_0012.
                        string temp1 = order[order.Length-1];
                        string name = string.Format("voice_{0}", temp1);
                        string path = "voice/" + name;
                        bool flag = false;
                        // Checks the names already requested in this pass, so a voice used on
                        // several rows is loaded once.
                        for (int i = 0; i < loadVoice.Count(); i++)
                        {
                            if (loadVoice[i] == name)
                            {
                                flag = true;
                            }
                        }

                        if (!flag)
                        {
                            // The request is counted before it starts. Both the success and the
                            // failure callback decrement the count, so a failed load cannot stall
                            // Action_SyncVoiceSet.
                            m_LoadVoiceCount++;
                            loadVoice.Add(name);

                            cSystem.ObjPoolMgr.SetObjectPool(path,
                                                              name,
                                                              typeof(GameObject),
                                                              false,
                                                              (cObjectPoolData objPoolData) =>
                                                              {
                                                                  // CreateGameObject runs on the pool entry before the
                                                                  // count drops; PlayVoice later fetches the object by
                                                                  // the same bundle and asset name.
                                                                  objPoolData.CreateGameObject();
                                                                  m_LoadVoiceCount--;
                                                              },
                                                              (cObjectPoolData objPoolData) =>
                                                              {
                                                                  m_LoadVoiceCount--;
                                                              }, null, null, null, null, false, false, true);
                        }
                    }
                }
            }
            else if (order[0].Equals("テキスト"))
            {
                // テキスト row: [1] narration; with three or more fields, the last field is the voice
                // id.
                if (order.Length >= 3)
                {
                    string temp1 = order[order.Length-1];
                    string name = string.Format("voice_{0}", temp1);
                    string path = "voice/" + name;

                    bool flag = false;
                    for (int i = 0; i < loadVoice.Count(); i++)
                    {
                        if (loadVoice[i] == name)
                        {
                            flag = true;
                        }
                    }

                    if (!flag)
                    {
                        m_LoadVoiceCount++;
                        loadVoice.Add(name);

                        cSystem.ObjPoolMgr.SetObjectPool(path,
                                                          name,
                                                          typeof(GameObject),
                                                          false,
                                                          (cObjectPoolData objPoolData) =>
                                                          {
                                                              objPoolData.CreateGameObject();
                                                              m_LoadVoiceCount--;
                                                          },
                                                          (cObjectPoolData objPoolData) =>
                                                          {
                                                              m_LoadVoiceCount--;
                                                          }, null, null, null, null, false, false, true);
                    }
                }
            }
            else if (order[0].Equals("終了"))
            {
                break;
            }
        }
        while (true);


        // Hands over to Action_SyncVoiceSet, which sends TRANSITION once every requested voice has
        // answered.
        m_Action = Action_SyncVoiceSet;
        m_ScriptCount = temp_script_count;    
    }

    /// <summary>
    /// メインゲーム
    /// </summary>
    private void OnMainGame()
    {
        // Runs one story row per call and advances the cursor. Each path sends exactly one FSM
        // event: most end with SWITCH_2, while rows that start something timed or interactive send
        // their own event and return early. Running past the last row also sends SWITCH_2.
        if (!m_ScriptData.ContainsKey(m_ScriptCount))
        {
            TransitionFSM("SWITCH_2");
            return;
        }

        // キーを取得
        string[] order = m_ScriptData[m_ScriptCount];
        m_ScriptCount += 1;

        // A row containing ※ルート is a route label and is passed over with SWITCH_2. SetRouteJump
        // points the cursor at the label itself, so after a jump the first row read is this label.
        if(order[0].IndexOf("※ルート") >= 0)
        {
            // ルート順
            TransitionFSM("SWITCH_2");
            return;
        }
        else if (m_ChoiceFlag)
        {
            if (order[0].Equals("選択肢設定終了"))
            {
                // 設定の終了
                m_ChoiceFlag = false;
                // SWITCH_4 follows once all buttons exist. m_SkipOn is cleared so that skipping
                // stops at the choice.
                TransitionFSM("SWITCH_4");
                m_SkipOn = false;
                return;
            }
            else
            {
                // 選択肢
                var set_choice = this.transform.Find("Canvas/Choice");
                if (set_choice != null)
                {
                    // Each choice instantiates Resources/Prefab/Choices under Canvas/Choice.
                    // Buttons from the previous set stay until the next 選択肢設定 destroys them.
                    GameObject obj = Instantiate(Resources.Load<GameObject>("Prefab/Choices"));
                    obj.SafeSetParent(set_choice);
                    obj.name = "Choices";
                    
                    Text text1 = obj.GetComponentInChild<Text>("Text");
                    text1.text = order[0];

                    Button button = obj.GetComponent<Button>();
                    // Copied into a local so each button's listener keeps its own row's route.
                    string str_route = order[1];
                    if (button)
                    {
                        button.onClick.AddListener(() => OnClickChoices(str_route));
                    }

                    EventTrigger trigger = obj.GetComponent<EventTrigger>();
                    if (trigger)
                    {
                        EventTrigger.Entry entry = new EventTrigger.Entry();
                        entry.eventID = EventTriggerType.PointerDown;
                        // Pressing a button gives it a short punch-scale pulse through
                        // OnPointerDown.
                        entry.callback.AddListener((data) => OnPointerDown(obj));
                        trigger.triggers.Add(entry);
                    }
                }

                TransitionFSM("SWITCH_2");
                return;
            }
        }
        else
        {
            // A row whose [0] is a declared variable adds [1] to it and clamps at 0. Example: a
            // value of 2 and the row v,-5 give 2 − 5 = −3, which is stored as 0; a non-integer [1]
            // adds 0.
            if (m_ScriptVariable.ContainsKey(order[0]))
            {
                int value = 0;
                int.TryParse(order[1], out value);
                value = value + m_ScriptVariable[order[0]];
                if(value < 0)
                {
                    value = 0;
                }
                m_ScriptVariable[order[0]] = value;
            }
            else if (m_CharaData.ContainsKey(order[0]))
            {
                // [0]  : キャラ名
                // [1]  : 顔名
                // [2]  : メッセージ
                // [3]  : ボイス

                // キャラidと会話
                if (order.Length >= 3)
                {
                    // 表情
                    foreach (eCharaFacialMessageType face in Enum.GetValues(typeof(eCharaFacialMessageType)))
                    {
                        // Dialogue row: [0] character key, [1] facial label, [2] message, and with
                        // four or more fields the last field is the voice. A label that matches no
                        // eCharaFacialMessageType leaves the face unchanged.
                        if (!order[1].Equals(LabeledEnumAttribute.GetLabel(face)))
                        {
                            continue;
                        }

                        // Each message label maps to the eCharaFacialType of the same name; the
                        // break after the switch stops at the first match.
                        switch (face)
                        {
                            case eCharaFacialMessageType.Normal:
                                SetCharaFace(order[0], eCharaFacialType.Normal);
                                break;
                            case eCharaFacialMessageType.Smile:
                                SetCharaFace(order[0], eCharaFacialType.Smile);
                                break;
                            case eCharaFacialMessageType.Trouble:
                                SetCharaFace(order[0], eCharaFacialType.Trouble);
                                break;
                            case eCharaFacialMessageType.Angry:
                                SetCharaFace(order[0], eCharaFacialType.Angry);
                                break;
                            case eCharaFacialMessageType.Sign:
                                SetCharaFace(order[0], eCharaFacialType.Sign);
                                break;
                            case eCharaFacialMessageType.Panic:
                                SetCharaFace(order[0], eCharaFacialType.Panic);
                                break;
                            case eCharaFacialMessageType.Shy:
                                SetCharaFace(order[0], eCharaFacialType.Shy);
                                break;
                            default:
                                break;
                        }
                        break;
                    }

                    int index = 2;
                    // Underscores mark line breaks and full-width commas become ASCII commas.
                    // Example: Hi_there，friend becomes Hi, a newline, then there,friend.
                    string[] temp_script = order[index].Split('_');
                    m_Scriptstr = temp_script[0];
                    for (int i = 1; i < temp_script.Length; i++)
                    {
                        m_Scriptstr = m_Scriptstr + "\n" + temp_script[i];
                    }
                    m_Scriptstr = m_Scriptstr.Replace("，", ",");

					m_CaptionWindow.SafeSetActivate(true);
					
					Text text1 = m_CaptionWindow.transform.Find("CaptionText").GetComponent<Text>();
					if (text1 != null)
					{
						// The speaker caption comes from the character entry, so a キャプション変更 row
						// affects later lines.
						text1.text = m_CharaData[order[0]].caption;
					}

					// The next-message icon stays hidden until the whole message has been drawn.
					m_MessageNextIcon.SafeSetActivate(false);

					// While skipping, the full message is written at once, voices are stopped and
					// no new voice starts; control then falls through to SWITCH_2 instead of
					// SWITCH_1.
					if (m_SkipOn == true)
					{
						Text text2 = m_MessageWindow.transform.Find("Text").GetComponent<Text>();
						if (text2 != null)
						{
							text2.text = m_Scriptstr;
                            text2.material = null;
                        }

						for (int i = 0; i < m_PrevsSoundName.Count(); i++)
						{
							StopVoice(i);
						}
					}
					else
					{
						// Only rows with four or more fields carry a voice. Earlier voices are
						// stopped first so that two lines do not play together.
						if (order.Length >= 4)
						{
							for (int i = 0; i < m_PrevsSoundName.Count(); i++)
							{
								StopVoice(i);
							}

							string temp1 = order[order.Length - 1];
							string temp2 = string.Format("voice_{0}", temp1);
							string temp3 = "voice/" + temp2;

							PlayVoice(temp3, temp2);
						}

						// Resets the typewriter count, sends SWITCH_1 and installs
						// Action_MessageDraw, which reveals one more character per frame.
						m_MessageCount = 0;
						TransitionFSM("SWITCH_1");
						m_Action = Action_MessageDraw;
						return;
					}
                }
            }
            else if (order[0].Equals("テキスト"))
            {
                // Same text handling as dialogue, but the caption window is hidden and no face
                // changes.
                string[] temp_script = order[1].Split('_');
                m_Scriptstr = temp_script[0];
                for (int i = 1; i < temp_script.Length; i++)
                {
                    m_Scriptstr = m_Scriptstr + "\n" + temp_script[i];
                }
                m_Scriptstr = m_Scriptstr.Replace("，", ",");

                m_CaptionWindow.SafeSetActivate(false);               
                m_MessageNextIcon.SafeSetActivate(false);

                if (m_SkipOn == true)
                {
                    for (int i = 0; i < m_PrevsSoundName.Count(); i++)
                    {
                        StopVoice(i);
                    }

                    Text text = m_MessageWindow.transform.Find("Text").GetComponent<Text>();
                    if (text != null)
                    {
                        text.text = m_Scriptstr;
                        text.material = null;
                    }
                }
                else
                {
                    for (int i = 0; i < m_PrevsSoundName.Count(); i++)
                    {
                        StopVoice(i);
                    }

                    // With three or more fields, the last field is taken as the voice id.
                    if (order.Length >= 3)
                    {
                        string temp1 = order[order.Length - 1];
                        string temp2 = string.Format("voice_{0}", temp1);
                        string temp3 = "voice/" + temp2;
                       
                        PlayVoice(temp3, temp2);
                    }

                    m_MessageCount = 0;
                    TransitionFSM("SWITCH_1");
                    m_Action = Action_MessageDraw;
                    return;
                }
            }
            else if (order[0].Equals("テキスト削除"))
            {
                // テキスト削除: clears the caption, icon and message text, and removes any pending
                // m_Action so a typewriter in progress stops writing.
                m_CaptionWindow.SafeSetActivate(false);               
                m_MessageNextIcon.SafeSetActivate(false);

                m_MessageCount = 0;

                Text text = m_MessageWindow.transform.Find("Text").GetComponent<Text>();
                if (text != null)
                {
                    text.text = string.Empty;
                    text.material = null;
                }

                m_Action = null;
            }
            else if (order[0].Equals("キャプション変更"))
            {
                // CharaData is a struct, so it is copied, changed and written back; changing the
                // copy alone would not reach m_CharaData.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    CharaData data = m_CharaData[order[1]];
                    data.caption = order[2];
                    m_CharaData[order[1]] = data;
                }
            }
            else if (order[0].Equals("選択肢設定"))
            {
                // 選択肢
                var set_child = this.transform.Find("Canvas/Choice");
                // Old choice buttons under Canvas/Choice are destroyed, and choice mode is
                // switched on for the rows that follow.
                if (set_child != null)
                {
                    DestroyChildObject(set_child);
                }
                m_ChoiceFlag = true;
            }
            else if (order[0].Equals("if"))
            {
                // if row: [1] variable, [2] operator (==, !=, >=, <=, > or <), [3] variable name
                // or integer literal, [4] route to jump to when true. An undeclared [1] or an
                // unknown operator does nothing. Example: v = 3 and if,v,>=,2,A jumps to the row
                // ※ルートA.
                if (m_ScriptVariable.ContainsKey(order[1]))
                {
                    // 判定結果
                    bool result = false;
                    int value = 0;
                    // 値の比較
                    if (m_ScriptVariable.ContainsKey(order[3]))
                    {
                        // 変数であった場合
                        value = m_ScriptVariable[order[3]];
                    }
                    else
                    {
                        // 変数でなかった場合
                        int.TryParse(order[3], out value);
                    }

                    // 計算
                    if (order[2].Equals("==")) // 等しい場合
                    {
                        if (m_ScriptVariable[order[1]] == value)
                        {
                            result = true;
                        }
                    }
                    else if (order[2].Equals("!=")) // 等しくない場合
                    {
                        if (m_ScriptVariable[order[1]] != value)
                        {
                            result = true;
                        }
                    }
                    else if (order[2].Equals(">=")) // より大きい、等しい場合
                    {
                        if (m_ScriptVariable[order[1]] >= value)
                        {
                            result = true;
                        }
                    }
                    else if (order[2].Equals("<=")) // より小さい、等しい場合
                    {
                        if (m_ScriptVariable[order[1]] <= value)
                        {
                            result = true;
                        }
                    }
                    else if (order[2].Equals(">")) // より大きい
                    {
                        if (m_ScriptVariable[order[1]] > value)
                        {
                            result = true;
                        }
                    }
                    else if (order[2].Equals("<")) // より小さい
                    {
                        if (m_ScriptVariable[order[1]] < value)
                        {
                            result = true;
                        }
                    }

                    // 判定
                    if (result == true)
                    {
                        SetRouteJump(order[4]);
                    }
                }
            }
            else if (order[0].Equals("ルートジャンプ"))
            {
                // ルートジャンプ row: [1] names the route; an unknown name leaves the cursor where it is.
                SetRouteJump(order[1]);
            }
            // ミッション情報の更新
            else if (order[0].Equals("ミッション変更"))
            {
                // ミッション変更 row: [1] area and [2] mission. The challenge info is replaced only when
                // both parse as positive integers.
                int temp_area = 0;
                int temp_mission = 0;
                int.TryParse(order[1], out temp_area);
                int.TryParse(order[2], out temp_mission);

                if ((temp_area > 0) && (temp_mission > 0))
                {
                    // 変更先のミッション情報を取得
                    VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(temp_area, temp_mission);
                }
            }
            else if (order[0].Equals("フェードイン"))
            {
                // フェードイン row: [1] seconds, and optionally [2]–[4] as R, G, B bytes. Skipping
                // forces 0 s.
                float fade_time = 1;
                float.TryParse(order[1], out fade_time);

                if (m_SkipOn)
                {
                    fade_time = 0;
                }

                if (order.Length >= 5)
                {
                    // Colour fields that do not parse as a byte from 0 to 255 become 0.
                    byte color_r = 0, color_g = 0, color_b = 0;
                    byte.TryParse(order[2], out color_r);
                    byte.TryParse(order[3], out color_g);
                    byte.TryParse(order[4], out color_b);
                    SetFadeIn(fade_time, color_r, color_g, color_b);
                }
                else
                {
                    SetFadeIn(fade_time);
                }

                // Returns at once because SetFadeIn has already sent SWITCH_3 or SWITCH_2.
                return;
            }
            else if (order[0].Equals("フェードアウト"))
            {
                // Voices are stopped before the screen fades out.
                for (int i = 0; i < m_PrevsSoundName.Count(); i++)
                {
                    StopVoice(i);
                }

                float fade_time = 1;
                float.TryParse(order[1], out fade_time);
                if (m_SkipOn)
                {
                    fade_time = 0;
                }

                if (order.Length >= 5)
                {
                    byte color_r = 0, color_g = 0, color_b = 0;
                    byte.TryParse(order[2], out color_r);
                    byte.TryParse(order[3], out color_g);
                    byte.TryParse(order[4], out color_b);
                    SetFadeOut(fade_time, color_r, color_g, color_b);
                }
                else
                {
                    SetFadeOut(fade_time);
                }

                // Returns at once because SetFadeOut has already sent its event.
                return;
            }
            else if (order[0].Equals("キャラフェードイン"))
            {
                // キャラフェードイン row: [1] character, [2] seconds. The holder and sprite are activated
                // and the sprite's alpha set to 0, then cCharaFade runs from pfNow 0; skipping
                // forces 0 s. Without a cCharaFade, the row ends with SWITCH_2.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    var data = m_CharaData[order[1]];
                    Transform child = data.go.transform.Find(data.name);
                    m_CharaData[order[1]].go.SafeSetActivate(true);
                    child.SafeSetActivate(true);
                    var graphic = child.GetComponent<Graphic>();
                    child.GetComponent<Image>().color = new Color(255, 255, 255, 0);

                    cCharaFade fade = child.transform.GetComponent<cCharaFade>();
                    if (fade == null)
                    {
                        TransitionFSM("SWITCH_2");
                        return;
                    }

                    float time = 1.0f;
                    float.TryParse(order[2], out time);
                    if (m_SkipOn)
                    {
                        time = 0;
                    }

                    fade.pfNow = 0.0f;
                    fade.FadeColor = new Color32(255, 255, 255, 0);
                    fade._fTime = time;

                    fade.FadeOut();
                }
            }
            else if (order[0].Equals("キャラフェードアウト"))
            {
                // キャラフェードアウト row: [1] character, [2] seconds. The face is reset to normal, and
                // cCharaFade starts from pfNow 1 with an opaque FadeColor. A missing cCharaFade
                // ends the row with SWITCH_2.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    var now_data = m_CharaData[order[1]];
                    Transform child = now_data.go.transform.Find(now_data.name);

                    cCharaFade fade = child.transform.GetComponent<cCharaFade>();
                    if (fade == null)
                    {
                        TransitionFSM("SWITCH_2");
                        return;
                    }
                    SetCharaFace(order[1], eCharaFacialType.Normal);

                    float time = 1.0f;
                    float.TryParse(order[2], out time);
                    
                    fade.pfNow = 1.0f;
                    fade.FadeColor = new Color32(255, 255, 255, 255);
                    fade._fTime = time;

                    if (m_SkipOn)
                    {
                        time = 0;
                    }

                    var chara_name = order[1];
                    fade.pEndFlag = false;
                    fade.pEndFlag = true;
                    fade.FadeIn();
                }
            }
            else if (order[0].Equals("移動"))
            {
                // 移動 row: [1] character, [2] dx, [3] dy, [4] seconds, and an optional [5] 待機 to
                // hold the script for the move's length. The offset is applied to the character's
                // current local position.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    var change_data = m_CharaData[order[1]];
                    change_data.nowPos.x = change_data.go.transform.localPosition.x;
                    change_data.nowPos.y = change_data.go.transform.localPosition.y;

                    float temp_value = 0;
                    float.TryParse(order[2], out temp_value);

                    // If a move is still running, its unreached remainder is added, so the new
                    // target is the old target plus the new offset. Example: moving to x = 300 and
                    // now at 150 with offset 50: 50 + (300 − 150) = 200, so the target is 200 +
                    // 150 = 350.
                    if(change_data.state == (int)eStateType.Move)
                    {
                        // 移動中なら座標を足し込む。
                        temp_value += change_data.terget.x - change_data.nowPos.x;
                    }
                    // 目標座標
                    change_data.terget.x = temp_value + change_data.nowPos.x;

                    float.TryParse(order[3], out temp_value);
                    if(change_data.state == (int)eStateType.Move)
                    {
                        // 移動中なら座標を足し込む。
                        temp_value += change_data.terget.y - change_data.nowPos.y;
                    }

                    // 目標座標
                    change_data.terget.y = temp_value + change_data.nowPos.y;

                    // 設定時間をリセット
                    change_data.tergetDurationTime = 0;
                    float.TryParse(order[4], out temp_value);

                    // While skipping, the duration becomes 0, so FixedUpdate snaps the move on its
                    // next tick and the wait branch below is not taken.
                    if (m_SkipOn)
                    {
                        temp_value = 0;
                    }
                    change_data.tergetChangeTime = temp_value;
                    change_data.state = (int)eStateType.Move;

                    m_CharaData[order[1]] = change_data;

                    // 待機あり、かつスキップ状態ではない
                    if (order.Length >= 6 && m_SkipOn == false)
                    {
                        if (order[5].Equals("待機"))
                        {
                            // 足し込んだ時間が経つまで待機
                            _PlayMakerFSM.FsmVariables.GetFsmFloat("wait_time").Value = temp_value;
                            // wait_time holds the move duration, so the state entered by SWITCH_3
                            // reads the same length as the move.
                            TransitionFSM("SWITCH_3");
                            return;
                        }
                    }
                }
            }
            else if (order[0].Equals("移動完了"))
            {
                // 移動完了: every running move is finished at once by snapping each moving character
                // to its target.
                if (m_CharaData != null)
                {
                    var pos = new List<string>(m_CharaData.Keys);

                    foreach (string key in pos)
                    {
                        // 移動中ではない
                        var data = m_CharaData[key];
                        if (data.state != (int)eStateType.Move)
                        {
                            continue;
                        }

                        data.go.transform.SetLocalPosition(new Vector3(data.terget.x, data.terget.y, 0));
                        data.state = (int)eStateType.None;
                        m_CharaData[key] = data;
                    }
                }
            }
            else if (order[0].Equals("初期位置"))
            {
                // 初期位置 row: [1] character, [2] seconds, optional [3] 待機. The character moves back
                // to the offset from its キャラ設定 row; when skipping, or with no time field, it is
                // placed there at once.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    // 待機あり、かつスキップ状態ではない
                    if (order.Length >= 3 && m_SkipOn == false)
                    {
                        var set_data = m_CharaData[order[1]];
                        set_data.nowPos.x = set_data.go.transform.localPosition.x;
                        set_data.nowPos.y = set_data.go.transform.localPosition.y;

                        set_data.terget.x = m_CharaData[order[1]].offset.x;
                        set_data.terget.y = m_CharaData[order[1]].offset.y;

                        // 設定時間をリセット
                        set_data.tergetDurationTime = 0;
                        float temp_value = 0;
                        float.TryParse(order[2], out temp_value);
                        set_data.tergetChangeTime = temp_value;
                        set_data.state = (int)eStateType.Move;

                        m_CharaData[order[1]] = set_data;
                        if (order.Length >= 4 && order[3].Equals("待機"))
                        {
                            // 足し込んだ時間が経つまで待機
                            _PlayMakerFSM.FsmVariables.GetFsmFloat("wait_time").Value = temp_value;
                            TransitionFSM("SWITCH_3");
                            return;
                        }    
                    }
                    else
                    {
                        m_CharaData[order[1]].go.transform.SetLocalPosition(new Vector3(m_CharaData[order[1]].offset.x, m_CharaData[order[1]].offset.y, 0));
                    }
                }
            }
            else if (order[0].Equals("回転"))
            {
                // [2] is the local Y angle in degrees; the change is immediate and is not stored
                // in CharaData.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    var data = m_CharaData[order[1]];
                    float value = 0;
                    float.TryParse(order[2], out value);
                    data.go.transform.SetLocalAngleY(value);
                }
            }
            else if (order[0].Equals("表示"))
            {
                // 表示 row: for a character, an optional [2] facial label is applied, then the
                // holder and sprite are activated and the sprite made opaque. For a background,
                // only its holder is activated. A character key wins over a background with the
                // same key.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    if (order.Length >= 3)
                    {
                        // 表情
                        foreach (eCharaFacialMessageType face in Enum.GetValues(typeof(eCharaFacialMessageType)))
                        {
                            if (!order[2].Equals(LabeledEnumAttribute.GetLabel(face)))
                            {
                                continue;
                            }

                            switch (face)
                            {
                                case eCharaFacialMessageType.Normal:
                                    SetCharaFace(order[1], eCharaFacialType.Normal);
                                    break;
                                case eCharaFacialMessageType.Smile:
                                    SetCharaFace(order[1], eCharaFacialType.Smile);
                                    break;
                                case eCharaFacialMessageType.Trouble:
                                    SetCharaFace(order[1], eCharaFacialType.Trouble);
                                    break;
                                case eCharaFacialMessageType.Angry:
                                    SetCharaFace(order[1], eCharaFacialType.Angry);
                                    break;
                                case eCharaFacialMessageType.Sign:
                                    SetCharaFace(order[1], eCharaFacialType.Sign);
                                    break;
                                case eCharaFacialMessageType.Panic:
                                    SetCharaFace(order[1], eCharaFacialType.Panic);
                                    break;
                                case eCharaFacialMessageType.Shy:
                                    SetCharaFace(order[1], eCharaFacialType.Shy);
                                    break;
                                default:
                                    break;
                            }
                            break;
                        }
                    }
                    m_CharaData[order[1]].go.SafeSetActivate(true);
                    var now_data = m_CharaData[order[1]];
                    Transform child = now_data.go.transform.Find(now_data.name);
                    child.SafeSetActivate(true);
                    var graphic = child.GetComponent<Graphic>();
                    child.GetComponent<Image>().color = new Color(255, 255, 255, 255);
                }
                else if (m_BGData.ContainsKey(order[1]))
                {
                    m_BGData[order[1]].go.SafeSetActivate(true);
                }
            }
            else if (order[0].Equals("非表示"))
            {
                if (m_CharaData.ContainsKey(order[1]))
                {
                    // The face is reset to normal before hiding, so the character reappears with
                    // the normal face unless a 表示 row sets another.
                    SetCharaFace(order[1], eCharaFacialType.Normal);
                    m_CharaData[order[1]].go.SafeSetActivate(false);
                }
                else if (m_BGData.ContainsKey(order[1]))
                {
                    m_BGData[order[1]].go.SafeSetActivate(false);
                }
            }
            else if (order[0].Equals("表示順"))
            {
                if (m_CharaData.ContainsKey(order[1]))
                {
                    // uGUI draws later siblings over earlier ones, so this brings the character in
                    // front of its siblings.
                    m_CharaData[order[1]].go.transform.SetAsLastSibling();
                }
            }
            else if (order[0].Equals("色変更"))
            {
                // 色変更 row: [2]–[5] are R, G, B and A from 0 to 255. A character gets them on its
                // main sprite and its face and blink parts; a background gets them on its
                // RawImage.
                if (m_CharaData.ContainsKey(order[1]))
                {
                    var data = m_CharaData[order[1]];
                    float[] temp_color = new float[4];
                    float.TryParse(order[2], out temp_color[0]);
                    float.TryParse(order[3], out temp_color[1]);
                    float.TryParse(order[4], out temp_color[2]);
                    float.TryParse(order[5], out temp_color[3]);
                    for (int i = 0; i < 4; i++)
                    {
                        // colorRGBA is an array, so writing through the struct copy updates the
                        // same array that the dictionary entry holds.
                        data.colorRGBA[i] = temp_color[i];
                    }

                    Transform temp_trans;
                    temp_trans = data.go.transform.Find(data.name);
                    temp_trans.GetComponent<Image>().color = new Color32((byte)(temp_color[0]), (byte)(temp_color[1]), (byte)(temp_color[2]), (byte)(temp_color[3]));

                    // Facial and blink overlay parts under the sprite, tinted with the same colour
                    // when they exist.
                    string[] temp_ary = new string[]
                    {
                        "/Blink/Half",
                        "/Blink/Close",
                        "/Facial/Smile",
                        "/Facial/Trouble",
                        "/Facial/Angry",
                        "/Facial/Sign",
                        "/Facial/Panic",
                        "/Facial/Shy",
                    };

                    for (int i = 0; i < temp_ary.Length; i++)
                    {
                        var trans = data.go.transform.Find(data.name + temp_ary[i]);
                        if (trans != null)
                        {
                            var img = trans.GetComponent<Image>();
                            if (img != null)
                            {
                                var original_color = (Color32)img.color;

                                // アルファ値は色指定にない場合
                                if (temp_color[3] == 255)
                                {
                                    img.color = new Color32((byte)(temp_color[0]), (byte)(temp_color[1]), (byte)(temp_color[2]), original_color.a);
                                }
                                else
                                {
                                    temp_color[3] = Mathf.Clamp(temp_color[3], 0.0f, 255.0f);
                                    img.color = new Color32((byte)(temp_color[0]), (byte)(temp_color[1]), (byte)(temp_color[2]), (byte)(temp_color[3]));
                                }
                            }
                        }
                    }
                }
                else if (m_BGData.ContainsKey(order[1]))
                {
                    float[] temp_color = new float[4];
                    float.TryParse(order[2], out temp_color[0]);
                    float.TryParse(order[3], out temp_color[1]);
                    float.TryParse(order[4], out temp_color[2]);
                    float.TryParse(order[5], out temp_color[3]);
                    for (int i = 0; i < 4; i++)
                    {
                        // As with characters, the stored colour array is shared, so writing
                        // through the indexer's copy still updates the entry.
                        m_BGData[order[1]].colorRGBA[i] = temp_color[i];
                    }
                    temp_color[3] = Mathf.Clamp(temp_color[3], 0.0f, 255.0f);

                    Transform temp_trans;
                    temp_trans = m_BGData[order[1]].go.transform.Find(m_BGData[order[1]].name);

                    RawImage  raw_image = temp_trans.GetComponent<RawImage>();
                    raw_image.color = new Color32((byte)(temp_color[0]), (byte)(temp_color[1]), (byte)(temp_color[2]), (byte)(temp_color[3]));
                }
            }
            else if (order[0].Equals("目パチなし"))
            {
                if (m_CharaData.ContainsKey(order[1]))
                {
                    // Sends NORMAL to the Blink FSM, the same event SetCharaFace sends for
                    // non-normal faces; a character without a Blink FSM is left alone.
                    var sf = m_CharaData[order[1]].charaBehaviourFSM[(int)eCharaBehaviourType.Blink];
                    if (sf)
                    {
                        sf.SendEvent("NORMAL");
                    }
                }
            }
            else if (order[0].Equals("BGM再生"))
            {
                // Starts loading the BGM named in [1]; playback begins later in Notify.
                ChangeSound(order[1]);
            }
            else if (order[0].Equals("BGM停止"))
            {
                StopBgm();
            }
            else if (order[0].Equals("SE再生"))
            {
                PlaySe(order[1]);
            }
            else if (order[0].Equals("SE停止"))
            {
                StopSe(order[1]);
            }
            else if (order[0].Equals("待機"))
            {
                // 待機 row: [1] seconds are written to wait_time before SWITCH_3. While skipping,
                // the row is ignored and control goes on with SWITCH_2.
                if (m_SkipOn == false)
                {
                    float set_time = 1;
                    float.TryParse(order[1], out set_time);

                    _PlayMakerFSM.FsmVariables.GetFsmFloat("wait_time").Value = set_time;
                    TransitionFSM("SWITCH_3");
                    return;
                }
            }
            else if (order[0].Equals("終了"))
            {
                // ボイス関係をストップ
                for (int i = 0; i < m_PrevsSoundName.Count(); i++)
                {
                    StopVoice(i);
                }

                // 終了
                TransitionFSM("TRANSITION");
                // 終了 stops voices and sends TRANSITION instead of SWITCH_2.
                return;
            }
        }

        // Default event for rows that start nothing timed, including unknown commands, which are
        // ignored.
        TransitionFSM("SWITCH_2");
    }

    /// <summary>
    /// メッセージチェック
    /// </summary>
    private void OnMessageCheck()
    {
        // Handles an advance request during a message. Example: a 20-character message with 5
        // shown gives 6, which is under 20, so the count jumps to 20, the icon is shown and
        // TRANSITION is sent; if Action_MessageDraw is still installed, its next tick writes the
        // full text. A count that reaches the length sends SWITCH_1 instead.
        m_MessageCount += 1;
        if (m_MessageCount < m_Scriptstr.Length)
        {
            m_MessageCount = m_Scriptstr.Length;
            TransitionFSM("TRANSITION");
            m_MessageNextIcon.SafeSetActivate(true);
        }
        else
        {
            TransitionFSM("SWITCH_1");
        }
    }

    /// <summary>
    /// 選択肢をクリック
    /// </summary>
    public void OnClickChoices(string str_route)
    {
        // Skip mode is reset to None before the chosen route is followed.
        m_SkipMode = 0;

        SetRouteJump(str_route);
        TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 選択肢をクリック
    /// </summary>
    public void OnPointerDown(GameObject obj)
    {
        // Gives the pressed choice a brief 0.3 s scale pulse.
        iTween.PunchScale(obj, iTween.Hash("x", 1.001f, "y", 1.001f, "time", 0.3f));
    }

    /// <summary>
    /// 子オブジェクトの削除
    /// </summary>
    /// <param name="parent_trans"></param>
    public void DestroyChildObject(Transform parent_trans)
    {
        // 親の取得
        for (int i = 0; i < parent_trans.childCount; i++)
        {
            // 削除
            Destroy(parent_trans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// ルートジャンプの設定
    /// </summary>
    /// <param name="str_route">ジャンプ先</param>
    private void SetRouteJump(string str_route)
    {
        // Looks for the row whose [0] equals ※ルート plus the name and points the cursor at it. Every
        // row is scanned with no early exit, so with duplicate labels the last one enumerated
        // wins; with no match the cursor stays put.
        bool ret = false;
        int jump_www = -1;

        foreach (int key in m_ScriptData.Keys)
        {
            string[] order = m_ScriptData[key];

            if (order[0].Equals("※ルート" + str_route))
            {
                jump_www = key;
                ret = true;
            }
        }

        if (ret == true)
        {
            m_ScriptCount = jump_www;
        }
    }

    /// <summary>
    /// キャラクター表情設定
    /// </summary>
    /// <param name="chara_name">キャラ名</param>
    /// <param name="face_type">顔名</param>
    private void SetCharaFace(string chara_name, eCharaFacialType face_type)
    {
        // キャラ表情
        var sf = m_CharaData[chara_name].charaBehaviourFSM[(int)eCharaBehaviourType.Facial];
        // chara_name must be a key in m_CharaData, or the indexer throws. FacialType gets the
        // face's int value 0–6, and TRANSITION is sent only when the value changes, so repeating
        // the current face sends no event.
        if (sf)
        {
            var face = sf.FsmVariables.GetFsmInt("FacialType");
            if (face != null)
            {
                if (face.Value != (int)face_type)
                {
                    face.Value = (int)face_type;
                    sf.SendEvent("TRANSITION");
                }
            }
        }

        // キャラ目パチ
        var bf = m_CharaData[chara_name].charaBehaviourFSM[(int)eCharaBehaviourType.Blink];
        if (bf)
        {
            // BLINK is sent only for the normal face; every other face sends NORMAL.
            bf.SendEvent(face_type == eCharaFacialType.Normal ? "BLINK" : "NORMAL");
        }
    }

    /// <summary>
    /// フェードイン演出を行う
    /// </summary>
    /// <param name="fade_time">時間</param>
    public void SetFadeIn(float fade_time, byte color_r = 0, byte color_g = 0, byte color_b = 0)
    {
        // フェード用オブジェクト
        cFade eTemp = null;
        // 子情報
        Transform child01 = base.transform.Find("Fade/Image");
        // Uses the cFade on Fade/Image, opaque in the given colour (black by default). wait_time
        // is set to the fade length and SWITCH_3 sent; without that component the fade is skipped
        // with SWITCH_2. Callers must not send an event of their own afterwards.
        if (child01 != null)
        {
            eTemp = child01.GetComponent<cFade>();
        }

        // フェード情報が存在する
        if (eTemp != null)
        {
            eTemp.FadeColor = new Color32(color_r, color_g, color_b, 255);
            eTemp._fTime = fade_time;
            // Clearing the completion event first drops any callback left by an earlier fade.
            eTemp.ClearFadeInCompleteEvent();
            eTemp.FadeIn();
            _PlayMakerFSM.FsmVariables.GetFsmFloat("wait_time").Value = fade_time;
            TransitionFSM("SWITCH_3");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// フェードアウト演出を行う
    /// </summary>
    /// <param name="fade_time">時間</param>
    public void SetFadeOut(float fade_time, byte color_r = 0, byte color_g = 0, byte color_b = 0)
    {
        // フェード用オブジェクト
        cFade eTemp = null;
        // 子情報
        Transform child01 = base.transform.Find("Fade/Image");
        // Mirrors SetFadeIn: the same Fade/Image cFade, wait_time and events, but it calls
        // FadeOut.
        if (child01 != null)
        {
            eTemp = child01.GetComponent<cFade>();
        }

        // フェード情報が存在する
        if (eTemp != null)
        {
            eTemp.FadeColor = new Color32(color_r, color_g, color_b, 255);
            eTemp._fTime = fade_time;
            eTemp.ClearFadeOutCompleteEvent();
            eTemp.FadeOut();
            _PlayMakerFSM.FsmVariables.GetFsmFloat("wait_time").Value = fade_time;
            TransitionFSM("SWITCH_3");
        }
        else
        {
            TransitionFSM("SWITCH_2");
        }
    }

    /// <summary>
    /// BGMの再生
    /// </summary>
    public void ChangeSound(string bgm_str)
    {
        string path;

        string[] temp_folder =
        {
            "bgm2","bgm3","bgm4","bgm5","bgm6","bgm7","bgm8","bgm9",
        };

        // bgm2 through bgm9 load from the scene/s_l_init bundle, and any other name from
        // story/bgm/<name>. Playback starts in Notify when a GetAssetBundle notice delivers an
        // AudioSource whose name starts with bgm.
        if (Array.IndexOf(temp_folder, bgm_str) >= 0)
        {
            path = "scene/s_l_init";
        }
        else
        {
            path = "story/bgm/" + bgm_str;
        }
       
        var info = cSystem.DatabaseMgr.GetAssetBundleInfo(path);
        // now_bgm_type is switched to Story before the lookup, even when the name has no bundle
        // info and no load is requested.
        cSystem.now_bgm_type = cSystem.eBgmType.Story; // 今のBGMをストーリーに
        if (info == null) { return; }
        cSystem.AssetBundleMgr.RequestLoad<GameObject>(this, path, bgm_str, info.Hash, info.CRC, false, false, -1f, true);

    }

    /// <summary>
    /// BGMを停止(スキップ用)
    /// </summary>
    public void StopBgm()
    {
        // まだ、音が再生されていなかった場合。
        if (m_BgmResult != -1)
        {
            // Stops the tracked BGM and marks it as gone, so a second call does nothing.
            cSystem.AudioMgr.Stop(m_BgmResult);
            m_BgmResult = -1;
        }
    }

    /// <summary>
    /// SEの再生
    /// </summary>
    public void PlaySe(string se_str, bool loop = false)
    {
        float volume = 0.3f;

        string result_name = se_str;

        string path;

        string[] temp_folder =
{
           "jing1","jing2","jing3","jing4","jing5","jing6","jing7","jing8","jing9","jing10",
            "jing11","jing12","jing13","se3","se4","se5","se6","se7","se8","se9","se10",
            "se11","se12","se13","se14","se15","se16","se17","se18","se19","se20","se23",
            "se27","se30","se31","se32","se33","se34","se35","se37",
            "se38","se39","se41","se43","se44","se45","se46","se47","se48","se49","se50",
            "se51","se52","se53","se54","se64","se65","se66","se67","se68","se69","se70",
            "se_bad","se_estination","se_event","se_good","se_roulet", "se_roulette_swipe", "se_score_count", "se_score_count_end", "se_start","se_train1","se_train2","se_train3",
            "se_train4","se_victory"
        };

        // Names in this list load from the scene/s_l_init bundle; any other name loads from
        // story/se/<name>.
        if (Array.IndexOf(temp_folder, se_str) >= 0)
        {
            path = "scene/s_l_init";
        }
        else
        {
            path = "story/se/" + se_str;
        }
       

        // ボイス番号判定
        int num = se_str.IndexOf("voice");

        // Every name containing voice shares the key voice in m_SoundResult, so StopSe on any of
        // them stops the most recently reported one.
        if (num >= 0)
        {
            result_name = "voice";
        }

        // -1 marks the sound as requested but not yet playing; the play event replaces it with the
        // audio id.
        m_SoundResult[result_name] = -1;

        m_PrevSoundIdName = result_name;

        GameObject obj = new GameObject("Sound");
        var play_sound = obj.AddComponent<cPlaySound>();
        play_sound.AssetBundleName = path;
        play_sound.SoundName = se_str;
        play_sound.RegisterPitch = 1.0f;
        play_sound.IsRegisterLoop = loop;
        play_sound.IsFinishedDestroy = true;
        play_sound.RegisterVolume = volume;
        play_sound.Delay = 0; // 再生時にすると、待機しているのでフリーズする
        play_sound.AddPlayEvent((id) =>
        {
            m_SoundResult[result_name] = id;
        });
        play_sound.Play();
    }

    /// <summary>
    /// SEの停止
    /// </summary>
    public void StopSe(string se_str)
    {
        string result_name = se_str;
        if (se_str.IndexOf("voice") >= 0)
        {
            result_name = "voice";
        }
        int sound_id;
        // Only keys recorded by PlaySe are found; an unknown name does nothing.
        if (m_SoundResult.TryGetValue(result_name, out sound_id))
        {
            cSystem.AudioMgr.Stop(sound_id);
        }
    }

    /// <summary>
    /// ボイスの停止
    /// </summary>
    public void StopVoice(int id)
    {
        // id is an index into m_PrevsSoundName, not an audio id. The pooled voice object is
        // deactivated and the name removed, which shifts later entries down by one.
        string se_str = m_PrevsSoundName[id];
        string path = "voice/" + se_str;

        var obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject(path, se_str);
        if(obj!=null)
            obj.SafeSetActivate(false);

        m_PrevsSoundName.RemoveAt(id);
    }

    /// <summary>
    /// ボイスの再生
    /// </summary>
    public void PlayVoice(string asset_bundle_name, string asset_name)
    {
        // Fetches the pooled voice object that VoiceLoad prepared, activates it at volume 0.8 and
        // records its name for StopVoice. If the pool has no such object, nothing plays and
        // nothing is recorded.
        float volume = 0.8f;

        // キャッシュからオブジェクトを作成
        var obj = cSystem.ObjPoolMgr.GetReAttachShaderGameObject(asset_bundle_name, asset_name);
        if (obj != null)
        {
            obj.SafeSetActivate(true);
            obj.GetComponent<AudioSource>().volume = volume;

            m_PrevsSoundName.Add(asset_name);
        }
    }
    #endregion メソッド

    #region コルーチン
    /// <summary>
    /// 各アクションを処理するコルーチン
    /// </summary>
    private IEnumerator Action_Scheduler()
    {
        while (true)
        {
            // Yields first, so m_Action runs at most once per frame, starting with the frame after
            // Start. An action returning true is removed, and false keeps it for the next frame.
            yield return null;

            if(m_Action != null)
            {
                if (m_Action.Invoke())
                {
                    m_Action = null;
                }
            }
        }
    }
    #endregion コルーチン

    #region アクション
    /// <summary>
    /// 同期処理用スクリプトロード
    /// </summary>
    bool Action_SyncScriptSet()
    {
        // Sends TRANSITION once, on the first frame with no outstanding model loads, and then
        // removes itself.
        if (m_LoadCount == 0)
        {
            TransitionFSM("TRANSITION");
            return (true);
        }

        return (false);
    }

    /// <summary>
    /// 同期処理用ボイスロード
    /// </summary>
    bool Action_SyncVoiceSet()
    {
        // Sends TRANSITION once every voice request has answered, whether it succeeded or failed.
        if (m_LoadVoiceCount == 0)
        {
            TransitionFSM("TRANSITION");
            return (true);
        }

        return (false);
    }

    /// <summary>
    /// メッセージ描画
    /// </summary>
    bool Action_MessageDraw()
    {
        // Reveals one more character per frame. Example: for Hello the frames show H, He, Hel,
        // Hell, Hello; on the sixth frame the count 6 exceeds 5 and is clamped back, the icon
        // appears, and returning true removes the action.
        bool ret = false;

        Text text2 = m_MessageWindow.transform.Find("Text").GetComponent<Text>();
        if (text2 != null)
        {
            m_MessageCount += 1;
            if (m_MessageCount > m_Scriptstr.Length)
            {
                m_MessageCount = m_Scriptstr.Length;
                m_MessageNextIcon.SafeSetActivate(true);
                ret = true;
            }

            text2.text = m_Scriptstr.Substring(0, m_MessageCount);
            text2.material = null;
        }
        return (ret);
    }

    #endregion アクション
    #region インターフェースメソッド
    /// <summary>
    /// 通知
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // 通知者がいて、データが存在する
        if (subject && (subject.SubjectData != null))
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); i++)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        // 汎用通信完了
                        case cnxDefine.eSendType.ConnectFinished:
                            {
                                // A ConnectFinished notice carries [0] the connect type, [1] the
                                // reply object and [2] the connected flag, which are kept in
                                // m_ConnectInfo.
                                m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                                m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                                m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                                switch (m_ConnectInfo.Type)
                                {

                                    case cServerConnectManager.eConnectType.GetPaymentInfo:
										cServerConnectManager.cReceiveGetPaymentInfo temp_UserData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveGetPaymentInfo;
										// The payment info is passed on even when the cast yields
										// null, and TRANSITION follows either way.
										cSystem.PrefMgr.UserData.InitPaymentInfo(temp_UserData);
                                        if (temp_UserData != null)
                                        {
                                            Debug.Log("[Info] 通信 GetPaymentInfo result:" + temp_UserData.result + "\n");
                                        }
                                        TransitionFSM("TRANSITION");
                                        break;

                                    case cServerConnectManager.eConnectType.PaymentReserve:
                                        {
                                            var reserveData = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceivePaymentReserve;

                                            // The order id and success flag are reset first. A
                                            // missing reply or a reserve id of 0 shows the failure
                                            // popup, whose OK sends BACK; a non-zero id starts the
                                            // purchase of ProductCode.
                                            m_OrderID = 0;
                                            m_IsSuccess = false;
                                            if (reserveData != null)
                                            {
                                                m_OrderID = (uint)reserveData.reserve_id;
                                            }

                                            if (reserveData == null)
                                            {
                                                // 購入手続きの通信取得に失敗
                                                Debug.LogWarning("PaymentReserveの通信取得に失敗");
                                            }

                                            if (m_OrderID != 0)
                                            {
                                                Debug.Log("[Info] 課金購入準備 OrderID:" + m_OrderID + " ProductCode:" + ProductCode);
                                                cSystem.PurchaseMgr.Purchase(this, ProductCode, m_OrderID.ToString());
                                            }
                                            else
                                            {
                                                CreatePopup_SingleButton(null, "購入手続きに失敗しました。\nしばらくしてからお試し下さい。", "OK",
                                                () =>
                                                    {
                                                        TransitionFSM("BACK");
                                                    });
                                            }
                                        }
                                        break;
                                }
                            }
                            break;

                        // タイムアウト
                        case cnxDefine.eSendType.ConnectTimeOut:
                            break;

                        // 汎用通信エラー
                        case cnxDefine.eSendType.ConnectError:
                        // サーバーエラー
                        case cnxDefine.eSendType.ServerError:
                        // マスターアップデート
                        case cnxDefine.eSendType.MasterUpdate:
                            // Connection errors, server errors and master updates all go to
                            // InvisibleConnect; timeouts are ignored.
                            InvisibleConnect();
                            break;
                    }
                }
            }
            else if (subject is cSceneAvatar)
            {
                // An AudioSource whose name starts with bgm is registered and played as BGM with
                // its id kept in m_BgmResult; any other is only registered. The
                // cAssetBundleManager branch below does the same.
                var cSceneAvatarData = subject.SubjectData;
                for (var i = 0; i < cSceneAvatarData.Count(); i++)
                {
                    var command = cSceneAvatarData[i].Command;
                    switch (command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            var audio_clip = (subject.SubjectData[i].Argument[0] as GameObject);
                            if (audio_clip != null)
                            {
                                var audio_source = audio_clip.GetComponent<AudioSource>();
                                if (audio_source != null)
                                {
                                    if (audio_source.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(audio_source);
                                        m_BgmResult = cSystem.AudioMgr.PlayBGM(audio_source.name, 0, 0);
                                    }
                                    else
                                    {
                                        cSystem.AudioMgr.RegisterDirect(audio_source);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            // AssetBundle系
            else if (subject is cAssetBundleManager)
            {
                var cAssetBundleManagerData = subject.SubjectData;
                for (var i = 0; i < cAssetBundleManagerData.Count(); i++)
                {
                    var command = cAssetBundleManagerData[i].Command;
                    switch (command)
                    {
                        case cnxDefine.eSendType.GetAssetBundle:
                            var audio_clip = (subject.SubjectData[i].Argument[0] as GameObject);
                            if (audio_clip != null)
                            {
                                var audio_source = audio_clip.GetComponent<AudioSource>();
                                if (audio_source)
                                {
                                    if (audio_source.name.StartsWith("bgm"))
                                    {
                                        cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main, 0);
                                        cSystem.AudioMgr.ActiveListener(true);
                                        cSystem.AudioMgr.RegisterDirect(audio_source);
                                        this.m_BgmResult = cSystem.AudioMgr.PlayBGM(audio_source.name, 0, 0);
                                    }
                                    else
                                    {
                                        cSystem.AudioMgr.RegisterDirect(audio_source);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        // Every notice, handled or not, is also passed to the base class.
        return (base.Notify(subject));
    }
    #endregion インターフェース

    #region イベント
    /// <summary>
    /// スキップ判定
    /// </summary>
    public void CheckSkipMode()
    {
        if (m_SkipMode != (int)eSkipType.None)
        {
            return;
        }

        int check_start = m_ScriptCount;

        // データが見つからなくなるまで
        do
        {
            if (!m_ScriptData.ContainsKey(check_start))
            {
                break;
            }

            string[] order = m_ScriptData[check_start];
            check_start += 1;
        }
        while (true);
    }

    /// <summary>
    /// スキップクリック
    /// </summary>
    public void OnClickSkip()
    {
        var fsm = _PlayMakerFSM.Fsm;
        // Takes effect only while the FSM is in the Message state: skip mode turns on, SWITCH_1 is
        // sent and the typewriter is removed. While m_SkipOn holds, messages appear whole, fades
        // and moves take 0 s and 待機 rows are ignored, until a choice block ends.
        if (fsm.ActiveStateName == "Message")
        {
            m_SkipOn = true;
            TransitionFSM("SWITCH_1");
            m_Action = null;
        }
    }

    public void OnBtnBack()
    {
        STORY.SCENE_CHANGE();
    }
    #endregion

    #region ポップアップ作成
    // 1ボタンのポップアップ
    public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityAction action)
    {
        // Shows only the right button, with the given text, action and OK sound. The caption row
        // is hidden when caption is null or empty. When no popup is created, that result is
        // returned without setup.
        cPopup popup = CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;         // ポップアップの大きさを自動調整する
            popup.PopType = cPopup.ePopType.ScaleTV;

            // タイトルの位置設定
            popup.ActivateCaption((!string.IsNullOrEmpty(caption))? true: false);
            if(!string.IsNullOrEmpty(caption))
                popup.SetCaptionMessage(caption);

            // 本文の設定
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);

            // 表示ボタン
            popup.SetVisibleLeftButton(false);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);

            // イベントのクリア
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent(); 

            // 文字設定
            popup.SetRightButtonMessage(button);

            // イベント設定
            popup.SetRightButtonEvent(action);

            // SE設定
            popup.SetRightButtonClickEvent(OnPlaySE);

            // 開く
            popup.Open();
        }
        return(popup);
    }
    // 2ボタンのポップアップ
    public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityAction left_action, UnityAction right_action)
    {
        // Like the single-button popup but with both buttons: the left plays the cancel sound and
        // the right the OK sound.
        cPopup popup = CreateGeneralPurposePopup();
        if(popup)
        {
            popup.IsManualHeightChange = false;         // ポップアップの大きさを自動調整する
            popup.PopType = cPopup.ePopType.ScaleTV;

            // タイトルの位置設定
            popup.ActivateCaption((!string.IsNullOrEmpty(caption))? true: false);
            if(!string.IsNullOrEmpty(caption))
                popup.SetCaptionMessage(caption);

            // 本文の設定
            popup.ActivateBody(true);
            popup.SetBodyMessage(body);
            popup.SetBodyFontSize(28);

            // 表示ボタン
            popup.SetVisibleLeftButton(true);
            popup.SetVisibleRightButton(true);
            popup.SetVisibleCloseButton(false);

            // イベントのクリア
            popup.ClearLeftButtonEvent();
            popup.ClearRightButtonEvent();
            popup.ClearCloseButtonEvent(); 

            // 文字設定
            popup.SetLeftButtonMessage(left_button);
            popup.SetRightButtonMessage(right_button);

            // イベント設定
            popup.SetLeftButtonEvent(left_action);
            popup.SetRightButtonEvent(right_action);

            // SE設定
            popup.SetLeftButtonClickEvent(OnPlaySECancel);
            popup.SetRightButtonClickEvent(OnPlaySE);

            // 開く
            popup.Open();
        }
        return(popup);
    }
    #endregion ポップアップ作成

    #region ポップアップSE
    /// <summary>
    /// ポップアップのOKのSE用のプレハブをロードする
    /// </summary>
    public void OnPlaySE()
    {
        // Without an assigned prefab the click is silent; otherwise a new instance is made on each
        // click and its AudioSource played.
        if (m_SoundPrefabOk == null)
        {
            return;
        }

        var objSE = Instantiate(m_SoundPrefabOk);
        var source = objSE.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(source, 0f);
    }

    /// <summary>
    /// ポップアップのCancelのSE用のプレハブをロードする
    /// </summary>
    public void OnPlaySECancel()
    {
        // Same as OnPlaySE, using the cancel prefab.
        if (m_SoundPrefabCancel == null)
        {
            return;
        }

        var objSE = Instantiate(m_SoundPrefabCancel);
        var source = objSE.GetComponent<AudioSource>();
        cSystem.AudioMgr.Play(source, 0f);
    }
    #endregion ポップアップSE

    #region 構造体
    /// <summary>
    /// Holds the last ConnectFinished payload. Reset, also run by the constructor, clears Data and
    /// sets IsConnect to true but leaves Type unchanged.
    /// </summary>
    private sealed class cConnectInfo
    {
        public cConnectInfo()
        {
            Reset();
        }

        public cServerConnectManager.eConnectType Type { get; set; }
        public object Data { get; set; }
        public bool IsConnect { get; set; }

        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }
    #endregion
}
