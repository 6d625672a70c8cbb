/*
 * Runs the sonar screen. It loads the menu → group → group point → sonar point chain from the
 * local database, asks the server for the player's sonar history, takes one GPS fix, and places
 * each nearby point as a 3D marker around the player by distance and bearing. Taps on markers or
 * event mascots send claim requests, and their replies come back through Notify, which shows item
 * popups, refreshes user data and requests the history again. Scroll lists of menus, groups and
 * stations, a static map image and stamina popups share this state. Most steps move a PlayMaker
 * FSM by event, while Action_Checkin and Action_Map wait on isGpsGet, which the GPSStart coroutine
 * sets.
 */
using Library.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// <para>cSceneSonar</para>
/// <para>ソナーのシーン</para>
/// </summary>
public class cSceneSonar : cScene
{

    // 【 列挙型(クラス内処理用) 】
    private enum eAllocationType
    {
        Home = 0,   // ホーム
        Garage,     // ガレージ
        Green,      // グリーン
        Diary,      // ダイアリー
        Avatar,     // アバター
        Menu,       // メニュー
        Challenge,  // チャレンジ
    }
    private enum eStationListType
    {
        Quiz,       // クイズ
        Room,       // 謎解き
    }
    private enum eGrid
    {
        /// <summary>
        /// PointSet uses these values as a distance multiplier. Grid1 = 10 puts markers ten times
        /// farther out than Grid100 = 1 for the same distance, and SetGridMagnification labels them
        /// 10m and 100m.
        /// </summary>
        Grid1 = 10,
        Grid100 = 1,
    }

    // 【 固定設定 】
    private const int TIME_MAX = 60;
    /// <summary> GPS取得の状態 </summary>
    private enum eGpsGetType
    {
        /// <summary>
        /// isGpsGet holds one of these. It is Connecting while GPSStart runs, then Success, GpsOff,
        /// TimeOut or Failed. Update blocks the main buttons only while it is Connecting.
        /// </summary>
        None,           // 未取得
        Connecting,     // 通信中
        Success,        // 取得成功
        GpsOff,         // GPS取得無効
        TimeOut,        // タイムアウト
        Failed,         // 取得失敗
    }

    /// <summary> 通信情報 </summary>
    private sealed class cConnectInfo
    {
        /// <summary>
        /// Holds the last ConnectFinished reply that Notify unpacks: Argument[0] goes to Type, [1]
        /// to Data and [2] to IsConnect. Reset clears Data and sets IsConnect back to true.
        /// </summary>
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

    private cConnectInfo m_ConnectInfo = new cConnectInfo();

    //　GPS取得
    private double m_Latitude;
    /// <summary>
    /// Latest fix in degrees. GPSStart writes it on success and DebugSonarStart writes it from the
    /// debug text fields. PointSet measures distances from it and SetmyMap centres the map on it.
    /// </summary>
    private double m_Longitude;

    // マップ描画
    private int    m_cnt = 0;
    /// <summary>
    /// Action_Checkin and Action_Map keep returning false while this is Connecting, and return true
    /// once any other status is set.
    /// </summary>
    private eGpsGetType isGpsGet = eGpsGetType.None;
    //spot
    private double initLatitude = 0f;
    /// <summary>
    /// Station coordinates set by TransitionMap. SetStationMap centres the map here and puts a red
    /// marker on this spot.
    /// </summary>
    private double initLongitude = 0f;
    private string key = "YOUR_GOOGLE_MAPS_API_KEY";
    /// <summary>
    /// SetmyMap or SetStationMap replaces this value in full before every download, so this
    /// starting value is not what gets requested.
    /// </summary>
    private string Url = "https://maps.googleapis.com/maps/api/staticmap?size=720x1280&maptype=terrain&center=34.816818,135.571449&zoom=17&scale=2language=jp&style=feature:poi|element:labels&sensor=false";
    /// <summary>
    /// Zoom level written into the map URL. NowPosBuild and Build reset it to 17, and
    /// OnChangeMapSize cycles it 17 → 14 → 13 → 17.
    /// </summary>
    private int initMapSize = 17;
    /// <summary>
    /// Width and height written into the map URL, giving size=1000x1000.
    /// </summary>
    private int mapWeight = 1000;
    private int mapHeight = 1000;
    /// <summary>
    /// Markers made by PointSet. PointsDelete destroys them and empties the list.
    /// </summary>
    private List<GameObject> m_points = new List<GameObject>();
    /// <summary>
    /// Mascots made by SetMascot. MascotsDelete destroys them before each sonar run.
    /// </summary>
    private List<GameObject> m_mascots = new List<GameObject>();
    private string m_CheckInStationName = string.Empty;


    // 【 inspector設定項目 】

    [SerializeField]
    RawImage m_Map;
    [SerializeField]
    private GameObject m_goPoint;
    [SerializeField]
    private GameObject m_goPoints;
    [SerializeField]
    private GameObject m_goMascot;
    [SerializeField]
    private GameObject m_go3DObjectPos;

    [SerializeField]
    private GameObject m_goSonarStart;
    [SerializeField]
    private GameObject m_goEvent;
    [SerializeField]
    private GameObject m_goMap;
    [SerializeField]
    private GameObject m_goGridMagnification;

    [SerializeField]
    private Camera m_MainCamera;

    [SerializeField]
    private Transform m_CompassPlayer;
    [SerializeField]
    private Transform m_tfCameraView;

    [SerializeField]
    GameObject m_MapSizeChange;

    // デバッグ用
    [Header("デバッグ")]
    [SerializeField]
    private GameObject m_DEBUG;
    [SerializeField]
    Text m_txLat;
    [SerializeField]
    Text m_txLon;

    [Header("メニュー")]
    [SerializeField]
    private GameObject m_EventMenu;

    [Header("グループ")]
    [SerializeField]
    private GameObject m_Group;

    [Header("ステーション")]
    [SerializeField]
    private GameObject m_Station;
    [SerializeField]
    private RectTransform m_StationRectTransform;
    protected RectTransform RectTransform
    {
        get { return m_StationRectTransform; }
    }

    /// <summary>
    /// Scroll offset of the station list, taken as minus the content's anchored y. As the content
    /// moves up this value falls below zero, and Update pages the station blocks from it.
    /// </summary>
    private float AnchoredPosition
    {
        get { return -RectTransform.anchoredPosition.y; }
    }

    [Header("ポップアップ")]
    [SerializeField]
    private GameObject m_Popup;

    [Header("webview")]
    [SerializeField]
    RectTransform m_rtWebViewTgt;

    [Header("エラー")]
    [SerializeField]
    GameObject m_ErrorObject;

    [Header("SonarStartFade")]
    [SerializeField]
    private GameObject m_SonarFade;

    [Header("縮尺変更")]
    [SerializeField]
    private Text m_txMagnification;

    // 【 データベースから取得した値 】
    private cServerConnectManager.cSonarMenus[] m_SonarMenus;
    private cServerConnectManager.cSonarGroups[] m_SonarGroups;
    private cServerConnectManager.cSonarGroupPoints[] m_SonarGroupPoints;
    private cServerConnectManager.cSonarPoints[] m_SonarPoints;
    private cServerConnectManager.citem_data[] m_GetItem;
    private cServerConnectManager.citem_data[] m_GroupItem;
    // 【 購入 】
    private cServerConnectManager.cReceiveSonarGet m_UserSonarInfo;

    //　アトラス
    private Sprite[] m_atlasSonarUI;   // ご当地ソナー

    //　上部メニュー
    private cUISetting m_UpdownUI;

    // サウンド
    private GameObject m_SoundPrefabOk;
    private GameObject m_SoundPrefabCancel;

    /// <summary>
    /// Index of the 20-row block in view, passed to ActiveStation. It starts at 1, so the first
    /// call shows blocks 0 and 1.
    /// </summary>
    private int	 now_cnt = 1;
    /// <summary>
    /// Scroll offset at which now_cnt last changed. Update moves it in steps of 2520.
    /// </summary>
    private float m_DiffPreFramePosition;
    private string m_getPointName;
    private bool m_nowHit = false;

    private bool m_bGPSGet;

    /// <summary>
    /// Station rows split by SetStationPlus into arrays of at most m_LISTMAX. ActiveStation keeps
    /// only the block in view and its two neighbours active.
    /// </summary>
    private List<GameObject[]> stations = new List<GameObject[]>();
    private int m_group_id;
    private const int m_LISTMAX = 20;

    private int m_menu_id;
    cServerConnectManager.cSonarPoints[] m_station_list;

    /// <summary>
    /// Starts at Grid100, the multiplier 1 (see eGrid).
    /// </summary>
    private eGrid m_GridMode = eGrid.Grid100;
    /// <summary>
    /// Number of station rows built so far. It is both the next start index into m_station_list and
    /// the slot that sets each row's y position.
    /// </summary>
    int m_scroll_cnt = 0;

    string datetime_msg = string.Empty;

    /// <summary>
    /// Row height in the group and station lists. Rows sit at -140 × index and the content is 140 ×
    /// count tall.
    /// </summary>
    const float PosY = 140;
    /// <summary>
    /// Block index last handled by ActiveStation. A repeat of the same value returns at once.
    /// </summary>
    int prev_num = 0;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        //　上部レンジUI表示
        GameObject obj = GameObject.Find("UpdownUI");
        // An existing object named UpdownUI is reused. Otherwise the object is created from the
        // prefab with its under part hidden and is given that name, so later scenes find it.
        if (obj == null)
        {
            // UIの表示処理
            obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI"));
            GameObjectExt.Child(obj, "UpdownUI/UnderUI").SetActive(false);
            obj.name = "UpdownUI";
        }
        m_UpdownUI = GameObjectExt.GetComponentInChild<cUISetting>(obj, "UpdownUI");

        //データベースからメニューデータを取得
        m_SonarMenus = cSystem.DatabaseMgr.GetSonarMenus();

        // Each query feeds the next. Menu ids select groups, group ids select group points, and
        // their sonar_point_id values select the points PointSet draws. An empty result gives an
        // empty id array to the next step. The server history requested after this block arrives
        // later in Notify as SonarGet.
        List<int> ids = new List<int>();
        foreach (var info in m_SonarMenus)
        {
            ids.Add(info.id);
        }
        //メニューに属するグループを取得
        m_SonarGroups = cSystem.DatabaseMgr.GetSonarGroups(ids.ToArray());

        List<int> Groupids = new List<int>();
        foreach (var info in m_SonarGroups)
        {
            Groupids.Add(info.id);
        }
        //グループに属するグループポイント情報を取得
        m_SonarGroupPoints = cSystem.DatabaseMgr.GetSonarGroupPoints(Groupids.ToArray());

        List<int> Pointsids = new List<int>();
        foreach (var info in m_SonarGroupPoints)
        {
            Pointsids.Add(info.sonar_point_id);
        }
        //グループポイントに属するソナーポイント情報を取得
        m_SonarPoints = cSystem.DatabaseMgr.GetSonarPoints(Pointsids.ToArray());

        //サーバーから購入情報を受信
        cSystem.ServerMgr.Connect_SonarGet(this, cSystem.PrefMgr.UserData.Basic.UserId);

        key = "YOUR_GOOGLE_MAPS_API_KEY";
        
        // Runs the mock-location check at scene start. It runs again on resume and at the start of
        // each OnCheckin.
        DebugGPSError();

        // Both sound prefabs are loaded once here. OnPlaySE and OnPlaySECancel skip playback when
        // the load gave null.
        m_SoundPrefabOk = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
        m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // Logs entry to the scene with code 1100001, using a different text when the user has not
        // permitted location.
        if (Input.location.isEnabledByUser == false)
        {
            cSystem.SetBehaviorLog(1100001, "プラトレソナー；遷移_error [未許可]", false);
        }
        else
        {
            cSystem.SetBehaviorLog(1100001, "プラトレソナー；遷移_error [nothing]", false);
        }
    }

    /// <summary>
    /// Returns true when both dates are empty. Otherwise it returns true only when the server clock
    /// cSystem.m_nowtime satisfies start ≤ now &lt; end after conversion. Example with start 10:00
    /// and end 12:00: now 10:00 gives true, but now 12:00 gives false because its compare with end
    /// is 0, not below 0.
    /// </summary>
    bool InSession(string start_at, string end_at)
    {
        // 開催期間のデータがなければ(null)処理終了
        if (string.IsNullOrEmpty(start_at) == false || string.IsNullOrEmpty(end_at) == false)
        {
            DateTime start_dt = cUnixTimeUtility.ConvertToDateTime(start_at);
            DateTime end_dt = cUnixTimeUtility.ConvertToDateTime(end_at);

            // 現在時刻
            DateTime now_dt = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

            //期限が切れていないか
            bool bCheck = true;

            // CompareTo is above 0 when now is later and 0 when equal, so this test accepts a now
            // on or after the start.
            int result = now_dt.CompareTo(start_dt);
            if (result > 0 ||   //now_dt > start_dt 
                result == 0)    //now_dt == start_dt
            {
                result = now_dt.CompareTo(end_dt);
                if (result < 0)     //now_dt < end_dt
                {
                    //1) [start] < [end]
                    //開始を過ぎて終了前なので期間内

                    bCheck = false;
                }
            }

            // 全ての条件をかすっていないため
            if (bCheck == true)
            {
                //期限切れ
                return false;
            }
        }
        return true;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only a return to the foreground does anything. There the mock-location check runs again,
        // because the device setting can change while the app is in the background.
        if (pauseStatus)
        {
        }
        else
        {
            DebugGPSError();
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // On every tenth frame the compass is switched on and the 3D object root turns to the true
        // heading, so heading updates run at a tenth of the frame rate.
        m_cnt += 1;
        if (m_cnt == 10)
        {
            Input.compass.enabled = true;

            if (Input.compass.enabled)
            {
                m_go3DObjectPos.transform.SetLocalAngleY(Input.compass.trueHeading);
            }
            m_cnt = 0;
        }
        // The compass icon turns opposite to the camera's yaw so that it stays aligned with the
        // view.
        m_CompassPlayer.SetLocalAngleZ(-m_tfCameraView.localEulerAngles.y);

        // Tap handling runs every frame (see OnTouchDown).
        OnTouchDown();

        // 取得完了してたらボタン押下可能
        bool isInteractable = isGpsGet != eGpsGetType.Connecting;
        // The four main buttons are blocked only while a fix is in progress. The checks below can
        // switch some of them off again in the same frame, and the last write wins.
        m_goSonarStart.GetComponent<Button>().interactable = isInteractable;
        m_goEvent.GetComponent<Button>().interactable = isInteractable;
        m_goMap.GetComponent<Button>().interactable = isInteractable;
        m_goGridMagnification.GetComponent<Button>().interactable = isInteractable;

        // The map button stays usable only in the FSM state SonarMain.
        if (GetComponent<PlayMakerFSM>().ActiveStateName != "SonarMain" )
        {
            m_goMap.GetComponent<Button>().interactable = false;
        }

        // With location turned off by the user, the error text appears and three buttons are
        // disabled. The event button keeps the state set above.
        if (Input.location.isEnabledByUser == false)
        {
            m_ErrorObject.SetActive(true);
            m_ErrorObject.GetComponent<Text>().text = "位置情報設定をONにしてください。";

            m_goMap.GetComponent<Button>().interactable = false;
            m_goSonarStart.GetComponent<Button>().interactable = false;
            m_goGridMagnification.GetComponent<Button>().interactable = false;
        }
        else
        {
            m_ErrorObject.SetActive(false);
        }

        // Pages the station list by scroll position, with each block counted as 2520 units. The
        // first loop steps forward once the offset is two blocks beyond the mark. The second loop
        // steps back while the offset is above the mark, and stops once the index has gone below
        // zero.
        if(GetComponent<PlayMakerFSM>().ActiveStateName == "Points")
        {
            var diff = 2520f;
            // Example: with mark 0 and offset -5040, -5040 ≤ -5040 holds, so the mark moves to
            // -2520 and now_cnt goes from 1 to 2. Then -5040 + 2520 = -2520 is above -5040 and the
            // loop ends.
            while (AnchoredPosition - m_DiffPreFramePosition <= -diff * 2)
            {
                m_DiffPreFramePosition -= diff;
                now_cnt++;
            }

            // Example: with mark -2520 and offset 100, two steps run. The mark goes to 0 and then
            // to 2520, and now_cnt drops by 2, because 100 - 0 is still above 0 after the first
            // step.
            while (AnchoredPosition - m_DiffPreFramePosition > 0)
            {
                if (now_cnt < 0)
                {
                    break;
                }
                m_DiffPreFramePosition += diff;
                now_cnt--;
            }
            // This runs each frame in this state, and ActiveStation returns early while the index
            // is unchanged.
            ActiveStation(now_cnt);
        }
    }

    /// <summary>
    /// Adds one marker under m_goPoints for each sonar point within 5 km of m_Latitude/m_Longitude.
    /// Markers from an earlier call are not removed here; DebugSonarStart calls PointsDelete first.
    /// Each marker's look depends on m_UserSonarInfo from the SonarGet reply and on the distance
    /// compared with the point's gps_range.
    /// </summary>
    public void PointSet()
    {
        // Each marker's yaw below is set relative to this root, so the root is set to 0 first.
        m_goPoints.transform.SetLocalAngleY(0);
        foreach (var pal in m_SonarPoints)
        {
            // ソナーポイントの座標が「0.1」以下なら処理をしない
            if (pal.gps_coordinate_x >= 0.1)
            {
                // kyori gives the great-circle distance in kilometres and angle gives a heading in
                // degrees from 0 up to 360. In both calls the point comes first and the player
                // second.
                var kyo = kyori(pal.gps_coordinate_x, pal.gps_coordinate_y, m_Latitude, m_Longitude);
                var ang = angle(pal.gps_coordinate_x, pal.gps_coordinate_y, m_Latitude, m_Longitude);

                // Points 5000 m or farther away are skipped. For example, 4.9 km is kept and 5.0
                // km is not.
                if (kyo * 1000 >= 5000)
                {
                    continue;
                }

                double x = 0;
                double y = 0;
                // y ends up equal to the distance in kilometres, because x stays 0.
                y = kyo + x;

                GameObject point = GameObject.Instantiate(m_goPoint);
                point.SetActive(true);
                point.name = pal.id.ToString();
                point.SafeSetParent(m_goPoints.transform);
                // The checkpoint child moves along local -Z by km × 3 × the grid multiplier. For
                // 0.25 km that is -0.75 under Grid100 (1) and -7.5 under Grid1 (10).
                GameObjectExt.Child(point, "sonar_checkpoint").transform.SetLocalPositionZ((float)-(y * 3) * (int)m_GridMode);
                // Turning the marker root by the heading swings the offset child around the player
                // into the point's direction.
                point.transform.SetLocalAngleY((float)ang);

                // Set when the history shows this point was claimed within the last day. The range
                // animations further down are then skipped.
                bool playedPoint = false;

                // ソナーイベント専用(ここから)
                var now_dt = cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);
                // The loop reads m_UserSonarInfo.sonar_point_list, so the SonarGet reply must have
                // been stored first; if the reference is null, the access throws
                // NullReferenceException.
                for (int i = 0; i < m_UserSonarInfo.sonar_point_list.Length; i++)
                {
                    var data = m_UserSonarInfo.sonar_point_list[i];

                    // ソナーイベントのIDと購入情報のIDを比較
                    if (data.id != pal.id)
                    {
                        continue;
                    }

                    var last_dt = cUnixTimeUtility.ConvertToDateTime(data.last_get_time);
                    // Both times start from last_get_time, and next_dt then moves one day later,
                    // giving the window last ≤ now < last + 1 day.
                    var next_dt = cUnixTimeUtility.ConvertToDateTime(data.last_get_time);

                    // 1日後の今と同じ時刻
                    next_dt = next_dt.AddDays(1);

                    // 現在時刻と履歴「破踏された時」を比較し、現在時刻がそれよりも古いまたは一致しているか
                    var result = now_dt.CompareTo(last_dt);
                    if (result > 0 ||   //now_dt > start_dt 
                      result == 0)      //now_dt == start_dt
                    {
                        // 現在時刻と履歴「破踏された時」を比較し、現在時刻が次実行可能日よりも前
                        result = now_dt.CompareTo(next_dt);
                        // Example: claimed at 09:00, so 08:59 the next day is inside the window
                        // and the marker gets "blue". At 09:00 the next day the compare is 0, so
                        // the marker does not get it.
                        if (result < 0 )     //now_dt < end_dt
                        {
                            //アニメーションを変えて、手を加えられないようにします。
                            point.GetComponentInChild<Animator>("sonar_checkpoint").SetBool("blue", true);
                            playedPoint = true;
                            break;
                        }
                    }
                }
                // ソナーイベント専用(ここまで)

                // 以下情報
                var TextMes = new string[] {
                    "sonar_checkpoint/Particle checkpoint01/sonar_text",
                    "sonar_checkpoint/Particle checkpoint02/sonar_text",
                    "sonar_checkpoint/Particle checkpoint02_get/sonar_text",
                    "sonar_checkpoint/Particle checkpoint03_get/sonar_text",
                    "sonar_checkpoint/Particle checkpoint01get/sonar_text"
                };

                // All five label meshes get the name plus the distance in whole metres, so 0.2504
                // km shows as 250m. Only the first two also get font size 50 and scale 0.3.
                for (int i = 0; i < TextMes.Length; i++)
                {
                    point.GetComponentInChild<TextMesh>(TextMes[i]).text = string.Format("{0}\n{1}m", pal.point_name, (int)(kyo * 1000));
                    if (i <= 1)
                    {
                        point.GetComponentInChild<TextMesh>(TextMes[i]).fontSize = 50;
                        point.GetComponentInChild<Transform>(TextMes[i]).SetLocalScale(0.3f);
                    }
                }

                // 範囲内に入った時のアニメーション
                if (!playedPoint)
                {
                    // A distance in metres below gps_range starts "get2", and an equal or larger
                    // one starts "start". For example, 120 m with range 150 gives get2.
                    if (kyo * 1000 < pal.gps_range)
                    {
                        point.GetComponentInChild<Animator>("sonar_checkpoint").SetBool("get2", true);
                    }
                    else
                    {
                        point.GetComponentInChild<Animator>("sonar_checkpoint").SetBool("start", true);
                    }
                }

                // Kept in m_points so that PointsDelete can destroy the marker later.
                m_points.Add(point);
            }
        }
    }

    /// <summary>
    /// Spawns an event mascot under m_goPoints and names it with the event id. OnTouchDown parses
    /// that name back when the mascot's Model child is tapped.
    /// </summary>
    public void SetMascot(int id)
    {
        GameObject mascot = GameObject.Instantiate(m_goMascot);

        mascot.SafeSetParent(m_goPoints.transform);
        mascot.name = id.ToString();
        mascot.SetActive(true);

        cServerConnectManager.cSonarEvents data = cSystem.DatabaseMgr.GetSonarEvents(id);
        // The asset name is the last '/'-separated part of the bundle name. "a/b/c" loads asset
        // "c" from bundle "a/b/c", and a name with no '/' is used whole.
        string[] filename_devide = data.asset_bundle_name.Split('/');
        GameObject model = GameObjectExt.Child(mascot, "Model");

        var cmp = model.AddComponent<cModelAutoBind>();
        cmp.AssetBundleName = data.asset_bundle_name;
        cmp.AssetName = filename_devide[filename_devide.Length - 1];
        cmp.IsResetTransform = true;
        // Nothing runs when the model finishes loading.
        cmp.OnLoadFinished = ()=>
        {
        };

        //ソナーポイントで情報を使用するためリストに追加
        m_mascots.Add(mascot);
    }

    /// <summary>
    /// Toggles between the two eGrid multipliers, relabels the scale text, and then runs a full
    /// OnCheckin so that markers are placed at the new spacing after a fresh fix.
    /// </summary>
    public void SetGridMagnification()
    {
        if(m_GridMode == eGrid.Grid100)
        {
            m_GridMode = (eGrid.Grid1);
            m_txMagnification.text = "10m";
        }
        else if (m_GridMode == eGrid.Grid1)
        {
            m_GridMode = (eGrid.Grid100);
            m_txMagnification.text = "100m";
        }

        OnCheckin();
    }

    //作った場所全て削除
    public void PointsDelete()
    {
        // Destroy takes effect at the end of the frame, so the list is emptied at once while the
        // objects disappear afterwards.
        if (m_points.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_points.Count; i++)
        {
            Destroy(m_points[i].gameObject);
        }
        m_points.Clear();
    }

    //ソナーポイントで使用したマスコットの削除
    public void MascotsDelete()
    {
        // OnCheckin calls this before its SonarGet reply spawns the current event mascots again.
        if (m_mascots.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_mascots.Count; i++)
        {
            Destroy(m_mascots[i].gameObject);
        }
        m_mascots.Clear();
    }


    // PlayMakerでの呼び出し用
    public void DebugSonarStart()
    {
        // Takes the fix from the debug text fields instead of GPS. double.Parse throws
        // FormatException on text that is not a number, and then no markers are rebuilt.
        m_Latitude = double.Parse(m_txLat.text);
        m_Longitude = double.Parse(m_txLon.text);

        //ポイント削除
        PointsDelete();
        //ポイントセット
        PointSet();
    }

    /// <summary>
    /// Rebuilds the event menu list with one banner button for each entry in m_SonarMenus.
    /// </summary>
    public void SetEventMenus()
    {
        //データベースから持ってきたメニュー情報を元にボタン構築
        GameObject Content = GameObjectExt.Child(m_EventMenu, "ScrollView/Content");
        GameObject obj = GameObjectExt.Child(m_EventMenu, "EventPage");

        //同じものなら作らず削除
        for (int i = 0; i < Content.transform.childCount; ++i)
        {
            // Destroy only takes effect at the end of the frame, so childCount stays the same
            // during this loop and every old child is removed.
            Destroy(Content.transform.GetChild(i).gameObject);
        }

        foreach (var pal in m_SonarMenus)
        {
            GameObject menu = GameObject.Instantiate(obj);
            menu.SetActive(true);

            menu.SafeSetParent(Content);
            // The button's name carries the menu id, and the first listener parses it back.
            menu.name = pal.id.ToString();
            // Listeners run in the order they were added: fill the group list, move the FSM, then
            // play the sound.
            menu.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetGroups(int.Parse(menu.name));
            });
            menu.GetComponent<Button>().onClick.AddListener(() =>
            {
                TransitionFSM("EVENT_TRANSITION");
            });
            menu.GetComponent<Button>().onClick.AddListener(OnPlaySE);

            // The banner is bound from asset "sonar/bana/sonar_bana_<banner_id>", and the button
            // takes the image's native size once loading finishes.
            var bind = cGraphicAutoBind.Create(menu, "sonar/bana/sonar_bana_" + pal.banner_id, "sonar_bana_" + pal.banner_id);
            bind.OnLoadFinished = () =>
            {
                menu.GetComponent<Graphic>().SetNativeSize();
            };
        }
    }

    /// <summary>
    /// Fills the group list for one menu. It sets the banner, description and end-date line, and
    /// adds a 140-high row per group with reward text and a completed look where the history says
    /// so.
    /// </summary>
    public void SetGroups(int menu_id)
    {
        //データベースから持ってきたグループ情報を元にボタン構築
        GameObject Content = GameObjectExt.Child(m_Group, "ScrollView/Content");
        GameObject group_point_obj = GameObjectExt.Child(m_Group, "GroupPoint");

        //同じものなら作らず削除
        for (int i = 0; i < Content.transform.childCount; ++i)
        {
            Destroy(Content.transform.GetChild(i).gameObject);
        }
        //表示中のメニュー
        var groups = cSystem.DatabaseMgr.GetSonarGroups(menu_id);

        // Kept so that SetStations can show the same menu's banner.
        m_menu_id = menu_id;
        var menu = cSystem.DatabaseMgr.GetSonarMenu(menu_id);
        //バナー
        var banner= GameObjectExt.Child(m_Group, "title_banner");
        var banner_bind = cGraphicAutoBind.Create(banner, "sonar/bana/sonar_bana_" + menu.banner_id, "sonar_bana_" + menu.banner_id);
        banner_bind.OnLoadFinished = () =>
        {
            banner.GetComponent<Graphic>().SetNativeSize();
        };
        //説明文
        var desc= GameObjectExt.GetComponentInChild<Text>(m_Group, "Text");
        desc.text = menu.description;
        //期限
        if(string.IsNullOrEmpty(menu.end_at))
        {
            // A null or empty end_at reads as no time limit. Otherwise end_at is shown as given.
            datetime_msg = "開催期間：期限なし";
        }
        else
        {
            var msg = "開催期間：" + menu.end_at + "まで";
            datetime_msg = msg;
        }
        var end_at= GameObjectExt.GetComponentInChild<Text>(m_Group, "EndAt/Text");
        end_at.text = datetime_msg;

        float space = PosY;
        int cnt = 0;
        // The Common atlas sprites are loaded here for the completed-row background.
        Sprite[] sprite = Resources.LoadAll<Sprite>("Texture/UI/atlas/Common");
        foreach (var pal in groups)
        {
            GameObject group = GameObject.Instantiate(group_point_obj);
            group.SetActive(true);

            group.SafeSetParent(Content);
            group.name = pal.id.ToString();

            // Rows stack downward: index 0 sits at y 0 and index 2 at y -280.
            group.SetLocalPositionY(-space * cnt);
            GameObjectExt.GetComponentInChild<Text>(group, "GroupName").text = pal.group_name;
            group.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetStations(int.Parse(group.name));
            });
            group.GetComponent<Button>().onClick.AddListener(() =>
            {
                TransitionFSM("EVENT_TRANSITION");
            });
            group.GetComponent<Button>().onClick.AddListener(OnPlaySE);
            //グループクリア報酬
            if (pal.present_group_id != 0)
            {
                // The reward line lists every present in the group through GetPresentGroup, such
                // as " Ax3 Bx1" for two presents.
                string present_name = string.Format("報酬：{0}", GetPresentGroup(pal.present_group_id));
                GameObjectExt.GetComponentInChild<Text>(group, "GetName").text = present_name;
            }
            else
            {
                GameObjectExt.Child(group, "GetName").SetActive(false);
            }
            //グループコンプリート判定
            foreach(var sonar_group in m_UserSonarInfo.sonar_group_list)
            {
                // Only a history entry with this group id and complete_flag 1 changes the row. It
                // gets the list-02 background and the check icon, and its reward text becomes the
                // completion date.
                if(sonar_group.id != pal.id)
                {
                    continue;
                }
                if(sonar_group.complete_flag != 1)
                {
                    continue;
                }
                group.GetComponent<Image>().sprite = Array.Find(sprite, spr => spr.name.Equals("common_btn_list_02"));
                GameObjectExt.GetComponentInChild<Image>(group, "Check").sprite = SetAtlasData("sonar_check_02");

                GameObjectExt.GetComponentInChild<Text>(group, "GetName").text = string.Format("全踏破達成日時: {0}", sonar_group.expired_date);
            }

            cnt += 1;
        }
        // Content height grows with the row count, so five groups give 700.
        Content.SetSizeDeltaY(space * cnt);
    }

    /// <summary>
    /// Appends station rows from index m_scroll_cnt to the end of m_station_list and stores the new
    /// rows in stations as blocks of 20.
    /// </summary>
    public void SetStationPlus()
    {
        GameObject Content = GameObjectExt.Child(m_Station, "ScrollView/Content");
        GameObject group_point_obj = GameObjectExt.Child(m_Station, "GroupPoint");

        //ボタンのsprite取得用
        Sprite[] sprite = Resources.LoadAll<Sprite>("Texture/UI/atlas/Common");

        //20ずつ纏める為のリスト
        List<GameObject> stations_array = new List<GameObject>();
        int cnt = 0;
        // Example: 45 points make blocks of 20, 20 and 5, and m_scroll_cnt ends at 45, so a second
        // call adds no rows.
        for (int j = m_scroll_cnt; j < m_station_list.Length; j++)
        {
            var pal = m_station_list[j];
            //オブジェクトの作成
            GameObject group = GameObject.Instantiate(group_point_obj);
            group.SetActive(true);

            group.SafeSetParent(Content);
            group.name = pal.id.ToString();

            // The y position comes from the running total, not from cnt, so rows keep stacking
            // below those already built.
            group.SetLocalPositionY(-140f * m_scroll_cnt);
            //ソナーポイント名
            GameObjectExt.GetComponentInChild<Text>(group, "GroupName").text = pal.point_name;
            //ソナーポイント説明文
            GameObjectExt.GetComponentInChild<Text>(group, "Caption").text = pal.point_caption;

            // 説明文
            Button button = GameObjectExt.GetComponentInChild<Button>(group, "SonarPoint");

            // The inner SonarPoint button opens the map centred on this point. The row's own
            // button, wired below, opens the reward popup instead.
            button.onClick.AddListener(() =>
            {
                TransitionMap(int.Parse(group.name));
            });
            button.onClick.AddListener(OnPlaySE);


            //ソナーポイント踏破済み判定
            foreach (var sonar_point in m_UserSonarInfo.sonar_point_list)
            {
                // Any history entry for this point, however old, gives the row the claimed look
                // and its last claim time.
                if (sonar_point.id != pal.id)
                {
                    continue;
                }

                group.GetComponent<Image>().sprite = Array.Find(sprite, spr => spr.name.Equals("common_btn_list_02"));
                GameObjectExt.GetComponentInChild<Image>(group, "Check").sprite = SetAtlasData("sonar_check_02");

                GameObjectExt.Child(group, "GetName").SetActive(true);
                GameObjectExt.GetComponentInChild<Text>(group, "GetName").text = string.Format("踏破日時: {0}", sonar_point.last_get_time);
            }

            //ソナーポイントのアイテム取得演出PopUp表示
            group.GetComponent<Button>().onClick.AddListener(() =>
            {
                SetItemPop(int.Parse(group.name));
            });
            group.GetComponent<Button>().onClick.AddListener(() =>
            {
                TransitionFSM("SWITCH_1");
            });

            m_scroll_cnt += 1;
            cnt += 1;
            stations_array.Add(group);

            //一度に20までしか取得しない
            if (cnt == m_LISTMAX)
            {
                // A full block is copied out with ToArray before the list is cleared, so each
                // block keeps its own rows.
                cnt = 0;
                stations.Add(stations_array.ToArray());
                stations_array.Clear();
            }
        }
        //リストに残っているものを格納
        if (stations_array.Count > 0)
        {
            // The last, partial block is stored too.
            stations.Add(stations_array.ToArray());
        }
    }

    /// <summary>
    /// Shows block id - 1 and its two neighbours and hides every other block, so at most three
    /// blocks (60 rows) are active. For example, id 1 shows blocks 0 and 1, and id 3 shows blocks
    /// 1, 2 and 3.
    /// </summary>
    public void ActiveStation(int id)
    {
        // A repeat of the same index does nothing, so the call Update makes every frame costs
        // little.
        if(id == prev_num)
        {
            return;
        }
        prev_num = id;
        //描画とかしないように、範囲外のものは非表示にしている
        int ID = id - 1;

        //格納したものを処理する
        for (int i = 0; i < stations.Count; i++)
        {
            bool bActive = ID == i || i == ID - 1 || i == ID + 1;

            var group = stations[i];
            for (int j = 0; j < group.Length; j++)
            {
                group[j].SetActive(bActive);
            }
        }
    }

    //こっちにも責任持たせてる
    public void SetStations(int group_id)
    {
        //初期化的な
        m_group_id = 0;
        // Paging state is cleared before rows are rebuilt. SetStationPlus starts from
        // m_scroll_cnt, so an old value would skip rows.
        m_scroll_cnt = 0;
        m_station_list = null;
        stations.Clear();

        GameObject Content = GameObjectExt.Child(m_Station, "ScrollView/Content");
        GameObject obj = GameObjectExt.Child(m_Station, "GroupPoint");
        Text title_text = GameObjectExt.GetComponentInChild<Text>(m_Station, "ListBg/TitleText");

        //同じものなら作らず削除
        for (int i = 0; i < Content.transform.childCount; ++i)
        {
            Destroy(Content.transform.GetChild(i).gameObject);
        }

        //作りたいメニューのグループ指定
        var group_id_list = new int[] { group_id };

        //指定したグループに属する、グループポイントの取得
        var group_point = cSystem.DatabaseMgr.GetSonarGroupPoints(group_id_list);

        //指定したグループポイントに属する、ソナーポイント情報の取得
        List<int> point_id_list = new List<int>();
        // Collects the sonar point ids of this group's group points, in the order the database
        // returns them.
        foreach (var point in group_point)
        {
            point_id_list.Add(point.sonar_point_id);
        }

        // バナー
        var menu = cSystem.DatabaseMgr.GetSonarMenu(m_menu_id);
        var banner = GameObjectExt.Child(m_Station, "title_banner");
        var banner_bind = cGraphicAutoBind.Create(banner, "sonar/bana/sonar_bana_" + menu.banner_id, "sonar_bana_" + menu.banner_id);
        banner_bind.OnLoadFinished = () =>
        {
            banner.GetComponent<Graphic>().SetNativeSize();
        };

        m_station_list = cSystem.DatabaseMgr.GetSonarPoints(point_id_list.ToArray());

        title_text.text = cSystem.DatabaseMgr.GetSonarGroup(group_id).group_name;

        // Rows are built from m_station_list, so the list has to be loaded first.
        SetStationPlus();

        // Content height is 140 per point, so 45 points give 6300.
        Content.SetSizeDeltaY(PosY * m_station_list.Length);
    }

    /// <summary>
    /// Shows the rewards a sonar point offers, one "namexquantity" line per present, in a
    /// single-button popup whose button sends TRANSITION.
    /// </summary>
    public void SetItemPop(int id)
    {
        //指定したソナーポイント情報の取得
        var sonar_point = cSystem.DatabaseMgr.GetSonarPoint(id);
        //設定したアイテムグループ情報の取得
        var present_groups = cSystem.DatabaseMgr.GetPresentGroups(sonar_point.present_group_id);
      
        string next = string.Empty;
        string cnt_name = string.Empty;
     
        foreach (var presnt in present_groups)
        {
            //アイテム名をアイテムIDから取ってきて、
            //獲得予定のアイテムとしてテキストを作る
            cnt_name += string.Format("{0}x{1}\n", GetPresentName(presnt.item_type, presnt.item_id), presnt.item_quantity);
        }
        next = string.Format("{0}\nを獲得できます！", cnt_name);

        CreatePopup_SingleButton_ItemGet("獲得可能アイテム", next, () =>
        {
            TransitionFSM("TRANSITION");
        });
    }
    //アイテム名前をIDから取ってくる君
    private string GetPresentName(int type , int id)
    {
        // Maps a present type to the table that holds its name. Types 1–3 are items, 4 train cards
        // (kana then name), 5 avatars with a prefix and an ideographic space, 6 reads item 14
        // whatever id is, and 7 home layout parts. Any other type returns null.
        string name = null;
        switch (type)
        {
            case 1:
            case 2:
            case 3:
                cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo(id);
                name = item_data.item_name;
                break;
            case 4:
                cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo(id);
                name = string.Format("{0}{1}", train_data.card_name_kana, train_data.card_name);
                break;
            case 5:
                cServerConnectManager.cAvatarData avatar_data = cSystem.DatabaseMgr.GetAvatarInfo(id);
                name = "アバター\u3000"+ avatar_data.avatar_name;
                break;
            case 6:
                cServerConnectManager.cItemData item_data2 = cSystem.DatabaseMgr.GetItemInfo(14);
                name = item_data2.item_name;
                break;
            case 7:
                cServerConnectManager.cHomeLayoutParts home_data = cSystem.DatabaseMgr.GetHomeLayoutParts(id);
                name = home_data.name;
                break;
        }

        return name;
    }

    //アイテム名前をIDから取ってくる君
    private string GetPresentGroup(int present_group_id)
    {
        // Uses the same type mapping as GetPresentName and joins each present as " namexqty". With
        // no presents in the group the result stays null.
        string next = null;

        var present_groups = cSystem.DatabaseMgr.GetPresentGroups(present_group_id);

        foreach (var presnt in present_groups)
        {
            string name = null;

            switch (presnt.item_type)
            {
                case 1:
                case 2:
                case 3:
                    cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo(presnt.item_id);
                    name = item_data.item_name;
                    break;
                case 4:
                    cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo(presnt.item_id);
                    name = string.Format("{0}{1}", train_data.card_name_kana, train_data.card_name);
                    break;
                case 5:
                    cServerConnectManager.cAvatarData avatar_data = cSystem.DatabaseMgr.GetAvatarInfo(presnt.item_id);
                    name = "アバター\u3000" + avatar_data.avatar_name;
                    break;
                case 6:
                    cServerConnectManager.cItemData item_data2 = cSystem.DatabaseMgr.GetItemInfo(14);
                    name = item_data2.item_name;
                    break;
                case 7:
                    cServerConnectManager.cHomeLayoutParts home_data = cSystem.DatabaseMgr.GetHomeLayoutParts(presnt.item_id);
                    name = home_data.name;
                    break;
            }
            // Each entry starts with a space, so two presents give " Ax3 Bx1".
            next += string.Format(" {0}x{1}", name, presnt.item_quantity);
        }
        return next;
    }

    //アイテム名前をIDから取ってくる君（アイテムの画像）
    private void GetPresentImageLoad(GameObject obj,int type, int id)
    {
        // Sets or binds a present's icon. Items load by icon name from Resources, and train cards
        // and avatars bind from asset bundles. Type 6 shows item 14 and type 7 shows item 15's
        // icon, not a layout part.
        switch (type)
        {
            case 1:
            case 2:
            case 3:
                cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo(id);
                obj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Item/item_" + item_data.item_icon);
                break;
            case 4:
                cServerConnectManager.cTrainCardData train_data = cSystem.DatabaseMgr.GetTrainInfo(id);
                // Card ids are padded to four digits, so 12 gives "train_card_icon_0012".
                string train_name = "train_card_icon_" + train_data.card_id.ToString("D4");
                var train_bind = cGraphicAutoBind.Create(obj, "traincard/traincard_icon_list/" + train_name, train_name);
                break;
            case 5:
                cServerConnectManager.cAvatarData avatar_data = cSystem.DatabaseMgr.GetAvatarInfo(id);
                // Avatar icons come from one shared bundle, using the avatar's file name plus
                // ".png" as the asset name.
                string avatar_asset = "avatar/avatar_all_02";
                string avatar_name = null;
                avatar_name = avatar_data.avatar_filename + ".png";
                var avatar_bind = cGraphicAutoBind.Create(obj, avatar_asset, avatar_name);
                break;
            case 6:
                cServerConnectManager.cItemData item_data2 = cSystem.DatabaseMgr.GetItemInfo(14);
                obj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Item/item_" + item_data2.item_icon);
                break;
            case 7:
                cServerConnectManager.cItemData item_data3 = cSystem.DatabaseMgr.GetItemInfo(15);
                obj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Texture/Item/item_" + item_data3.item_icon);
                break;
        }
    }

    /// <summary>
    /// Loads the SonarUI atlas on first use and keeps it, then returns the sprite whose name
    /// matches exactly, or null when none matches.
    /// </summary>
    private Sprite SetAtlasData(string SpriteName)
    {
        if (m_atlasSonarUI == null)
        {
            m_atlasSonarUI = Resources.LoadAll<Sprite>("Texture/UI/atlas/SonarUI");
        }

        return Array.Find(m_atlasSonarUI, sprite => sprite.name.Equals(SpriteName));
    }

    //スタミナの状況に応じて実行の振り分け
    private bool StaminaCheck()
    {
        // 消費スタミナ
        int staminaValue = int.Parse(cSystem.DatabaseMgr.GetMstCommons("SONAR_POINT_STAMINA_NUM").value);
        // 残りのスタミナがスタミナ値より多いかどうか
        if (staminaValue > cSystem.PrefMgr.UserData.Basic.Stamina)
        {
            // スタミナドリンク所持数
            int itemCount = 0;

            // 1 回復50%
            cServerConnectManager.cStaminaExtensions staminaExtensionsData = cSystem.DatabaseMgr.GetStaminaExtensionsData(2);
            // This block is reached only when the stamina cost read from SONAR_POINT_STAMINA_NUM
            // is above the player's stamina. Recovery extension 2 names the drink item, and its
            // count is read from the user's item list.
            if (staminaExtensionsData != null)
            {
                for (int itemNum = 0; itemNum < cSystem.PrefMgr.UserData.UserItem.Num; ++itemNum)
                {
                    if (cSystem.PrefMgr.UserData.UserItem.Data[itemNum].item_id != staminaExtensionsData.item_id)
                    {
                        continue;
                    }

                    itemCount = cSystem.PrefMgr.UserData.UserItem.Data[itemNum].item_num;
                    break;
                }
            }
            // 2 回復全回
            cServerConnectManager.cStaminaExtensions staminaExtensionsData2 = cSystem.DatabaseMgr.GetStaminaExtensionsData(1);
            // Extension 1 gives the IC price of a full refill. If that row is missing, the price
            // stays 0.
            int _cost = 0;
            if(staminaExtensionsData2 != null)
            {
                _cost = staminaExtensionsData2.cost;
            }

            // Offers are tried in this order: a drink if one is held, otherwise an IC refill if
            // the balance covers the price, otherwise a link to the IC shop.
            if (itemCount > 0)
            {
                CreatePopup_DoubleButton_Stamina(
                   "スタミナ不足",
                   "スタミナが足りません！\nスタミナドリンクで\n回復しますか？",
                   "OK",
                   () =>
                   {
                   },
                   () =>
                   {
                       //visible remove
                       VisibleConnectWithTouchNG();

                       // The log records the drink count before and after the expected use.
                       cSystem.SetBehaviorLog(
                           724203,
                           "ショップ回復：アイテム_item[" + itemCount + "->" + (itemCount - 1) + "]",
                           false);

                       // Recovery type 2 uses a drink. The reply comes back in Notify as
                       // StaminaRecoveryRun, which replaces user data and calls InvisibleConnect
                       // after VisibleConnectWithTouchNG above.
                       cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, 2);
                   });
            }
            else if (cSystem.PrefMgr.UserData.Basic.Icoca >= _cost)
            {
                CreatePopup_DoubleButton_Stamina(
                    "スタミナ不足",
                    "IC1枚でスタミナを全回復\nできます。\n回復しますか？",
                    "回復する",
                    () =>
                    {
                    },
                    () =>
                    {
                        //visible remove
                        VisibleConnectWithTouchNG();

                        cSystem.SetBehaviorLog(
                            724202,
                            "ショップ回復：IC_ic[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + (cSystem.PrefMgr.UserData.Basic.Icoca - 1) + "]",
                            true);

                        // Recovery type 1 spends IC, and its reply is handled the same way as the
                        // drink case.
                        cSystem.ServerMgr.Connect_StaminaRecoveryRun(this, cSystem.PrefMgr.UserData.Basic.UserId, 1);
                    });
            }
            else
            {
                CreatePopup_DoubleButton_Stamina(
                    "スタミナ不足",
                    "IC1枚でスタミナを全回復\nできます。\nICを購入しますか？",
                    "購入する",
                    () =>
                    {
                    },
                    () =>
                    {
                        // Buying leaves this scene for the IC shop.
                        cSystem.SceneCtrl.LoadLevel("IC_Shop");
                    });
            }

            // Whenever stamina is short the answer is false, even after an offer is accepted. No
            // claim is sent for this tap, and a new tap is needed once stamina is back.
            return false;
        }

        // Equal values pass: a cost of 5 with stamina 5 returns true and the claim goes ahead.
        return true;
    }

    public void OnPopupStatesCheck()
    {
        PlayCoroutine(Action_PopupStatesCheck);
    }
    /// <summary>
    /// Step handed to PlayCoroutine. It returns false while the popup is open; once the popup is
    /// closed it sends TRANSITION and returns true.
    /// </summary>
    public bool Action_PopupStatesCheck()
    {
        if (m_Popup.activeSelf)
        {
            return false;
        }

        TransitionFSM("TRANSITION");

        return true;
    }

    /// <summary>
    /// Step handed to PlayCoroutine together with GPSStart. It returns false while the fix is in
    /// progress. For GpsOff, TimeOut or Failed it returns true without drawing anything; GPSStart
    /// shows the popups for the last two. On Success it draws the markers and swaps the button from
    /// Connect back to Start.
    /// </summary>
    public bool Action_Checkin()
    {
		if (isGpsGet == eGpsGetType.Connecting) return false;
		if (isGpsGet != eGpsGetType.Success) return true;
        m_bGPSGet = true;
        PointSet();

        GameObjectExt.Child(m_goSonarStart, "Start").SetActive(true);
        GameObjectExt.Child(m_goSonarStart, "Connect").SetActive(false);
        return true;
    }

	/// <summary>
	/// Same wait as Action_Checkin, but on Success it moves the FSM to MAP and downloads a map
	/// centred on the new fix.
	/// </summary>
	public bool Action_Map()
	{
		if (isGpsGet == eGpsGetType.Connecting) return false;
		if (isGpsGet != eGpsGetType.Success) return true;
        TransitionFSM("MAP");

        //エリアマップ作成
        NowPosBuild();
        GameObjectExt.Child(m_goSonarStart, "Start").SetActive(true);
        GameObjectExt.Child(m_goSonarStart, "Connect").SetActive(false);
        return true;
	}


    /// <summary>
    /// Shows the group-completion popup for m_GroupItem, which the SonarUpdate reply stored. It
    /// logs each item with the last claimed point name and then clears m_GroupItem. If m_GroupItem
    /// is already null, the foreach throws.
    /// </summary>
    public void SetGroupItem()
    {
        string content = string.Empty;
        string next = string.Empty;

        string log = "プラトレソナー：ソナーポイント獲得_";
        foreach (var item in m_GroupItem)
        {
            // 取得アイテムの文字列
            next += string.Format("{0}x{1}\n", GetPresentName(item.item_type, item.item_id), item.item_num);

            log += string.Format("point [{0}] item [{1}、{2}、{3}] ",m_getPointName, item.item_type, item.item_id, item.item_num);
        }

        cSystem.SetBehaviorLog(1100003, log, false);

       CreatePopup_SingleButton_ItemGet(
          "アイテム獲得" ,
           string.Format("コンプリート！\nおめでとうございます！\nすべてのチェックポイント\nをチェックしました！\n\n{0}\nを獲得しました！", next), () =>
          {
              TransitionFSM("TRANSITION");
          });

        m_GroupItem = null;
    }

    /// <summary>
    /// Centres the map on one station's coordinates, starts the download and moves the FSM to MAP
    /// without waiting for the image.
    /// </summary>
    public void TransitionMap(int id)
    {
        var data = cSystem.DatabaseMgr.GetSonarPoint(id);

        initLatitude = data.gps_coordinate_x;
        initLongitude = data.gps_coordinate_y;
        Build();

        TransitionFSM("MAP");
    }

    public void OnSceneChange()
    {
        cSystem.SceneCtrl.LoadLevel("Main");
    }

    /// <summary>
    /// Starts a fix and the Action_Checkin wait only when location is permitted. TRANSITION is sent
    /// in either case.
    /// </summary>
    public void FirstGPSStart()
    {
        if (Input.location.isEnabledByUser)
        {
            GameObjectExt.Child(m_goSonarStart, "Start").SetActive(false);
            GameObjectExt.Child(m_goSonarStart, "Connect").SetActive(true);

            isGpsGet = eGpsGetType.Connecting;

            // チェックしてポイント表示画面へ
            PlayCoroutine(Action_Checkin);

            // GPS取得処理を開始する
            StartCoroutine("GPSStart");      
            StartCoroutine("GPSStart");
        }
            // ソナートップへ移動
            TransitionFSM("TRANSITION");
    }

    /// <summary>
    /// 通知イベント
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        // Handles replies from the server manager and notices from the asset bundle manager.
        // base.Notify is called at the end for every subject.
        if (subject && subject.SubjectData != null)
        {
            if (subject is cServerConnectManager)
            {
                // 受信完了
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    // Each queued entry is handled in order, so one notice can carry several
                    // replies.
                    switch (subject.SubjectData[i].Command)
                    {
                        // 通信完了
                        case cnxDefine.eSendType.ConnectFinished:
                            // ConnectFinished carries [type, payload, connect flag], and each case
                            // below casts the payload to its own type.
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

                            switch (m_ConnectInfo.Type)
                            {
                                /// <summary> ソナー情報 </summary>
                                case cServerConnectManager.eConnectType.SonarGet:
                                    // SonarGet stores the claim history that PointSet, SetGroups
                                    // and SetStationPlus read, spawns one mascot per event id when
                                    // the list has entries, and then sends INIT.
                                    cServerConnectManager.cReceiveSonarGet receivedata = m_ConnectInfo.Data as cServerConnectManager.cReceiveSonarGet;

                                    //サーバーから受け取った情報をクラス内に格納
                                    m_UserSonarInfo = receivedata;

                                    //取得したユーザーデータに使用する、イベントで使用するマスコットを配置する
                                    if (receivedata.event_sonar_data_list != null )
                                    {
                                        if (receivedata.event_sonar_data_list.Length > 0)
                                        {
                                            foreach (int num in receivedata.event_sonar_data_list)
                                            {
                                                SetMascot(num);
                                            }
                                        }
                                    }
                                    TransitionFSM("INIT");
                                    break;

                                /// <summary> ソナー終了 </summary>
                                case cServerConnectManager.eConnectType.SonarUpdate:
                                    var data = m_ConnectInfo.Data as cServerConnectManager.cReceiveSonarUpdate;
                                    // Group rewards are kept here for SetGroupItem.
                                    m_GroupItem = data.complete_item_list;

                                    TransitionFSM("GET_ITEM");
                                    // With no items no popup is shown, so radar taps are open again.
                                    m_nowHit = data.get_item_list.Length > 0;
                                    if (data.get_item_list.Length > 0)
                                    {
                                        string content = string.Empty;
                                        string next = string.Empty;
                                        string log = "プラトレソナー：ソナーポイント獲得_";
                                        foreach (var gate in data.get_item_list)
                                        {
               
                                            next += string.Format("{0}x{1}\n", GetPresentName(gate.item_type, gate.item_id), gate.item_num);
       
                                            log += string.Format("point [{0}] item [{1}、{2}、{3}] ",m_getPointName, gate.item_type, gate.item_id, gate.item_num);
                                        }
                                        cSystem.SetBehaviorLog(1100003, log, false);

                                        content = string.Format("【{0}】\n\n{1}\nを獲得しました！", m_getPointName, next);

                                        //visible and get item
                                        CreatePopup_SingleButton_ItemGet("アイテム獲得", content, () =>
                                        {
                                            // When the item popup is closed, a non-empty group
                                            // reward list leads to GET_ITEM and an empty one to
                                            // TRANSITION.
                                            if (data.complete_item_list.Length > 0)
                                            {
                                                TransitionFSM("GET_ITEM");
                                            }
                                            else
                                            {
                                                TransitionFSM("TRANSITION");
                                            }
                                        });
                                    }

                                    //ソナーデータだけはそのまま上書き
                                    cSystem.PrefMgr.UserData.InitUserData(data.user_data);

                                    // スタミナの表示更新
                                    cStaminaUpdate updown_stamina = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
                                    // The stamina widget is found by its path and reset after the
                                    // user data is replaced. After that, a new SonarGet refreshes
                                    // the history so that the point just claimed shows as claimed.
                                    updown_stamina.Reset();
                                    m_UpdownUI.SetTopUI();

                                    //終了時にもう一度購入履歴を取得する
                                    cSystem.ServerMgr.Connect_SonarGet(this, cSystem.PrefMgr.UserData.Basic.UserId);
                                    break;


                                /// <summary> ソナーイベント終了 </summary>
                                case cServerConnectManager.eConnectType.SonarEventUpdata:
                                    // Event claims list their items the same way, but the popup
                                    // only leads to TRANSITION. User data and history are not
                                    // refreshed here.
                                    var event_data = m_ConnectInfo.Data as cServerConnectManager.cReceiveSonarEventUpdate;

                                    TransitionFSM("GET_ITEM");
                                    m_nowHit = event_data.get_item_list.Length > 0;
                                    if (event_data.get_item_list.Length > 0)
                                    {
                                        string content = string.Empty;
                                        string next = string.Empty;
                                        string next2 = string.Empty;
                                        foreach (var gate in event_data.get_item_list)
                                        {
                                            next += string.Format("{0}x{1}\n", GetPresentName(gate.item_type, gate.item_id), gate.item_num);
                                        }

                                        content = string.Format("【{0}】\n\n{1}\nを獲得しました！", m_getPointName, next);

                                        //visible and get item
                                        CreatePopup_SingleButton_ItemGet("アイテム獲得", content, () =>
                                        {
                                                TransitionFSM("TRANSITION");
                                        });
                                    }
                                    break;


                                /// <summary> ユーザー情報 </summary>
                                case cServerConnectManager.eConnectType.GetUserInfo:
                                    // Replaces user data and refreshes the top bar's stamina
                                    // display.
                                    cServerConnectManager.cReceiveGetUserInfo getdata = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetUserInfo;
                                    cSystem.PrefMgr.UserData.InitUserData(getdata.user_data);

                                    // スタミナの表示更新
                                    cStaminaUpdate updown_stamina01 = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
                                    updown_stamina01.Reset();
                                    m_UpdownUI.SetTopUI();
                                    break;

                                /// <summary> スタミナ回復</summary>
                                case cServerConnectManager.eConnectType.StaminaRecoveryRun:
                                    // Refreshes user data and stamina after a recovery.
                                    cServerConnectManager.cReceiveStaminaRecoveryRun data15 = m_ConnectInfo.Data as cServerConnectManager.cReceiveStaminaRecoveryRun;
                                    cSystem.PrefMgr.UserData.InitUserData(data15.user_data);

                                    // スタミナの表示更新
                                    cStaminaUpdate updown_stamina2 = GameObject.Find("UpdownUI/UpdownUI/TopUI/Stamina").GetComponent<cStaminaUpdate>();
                                    updown_stamina2.Reset();
                                    m_UpdownUI.SetTopUI();

                                    //visible なし
                                    InvisibleConnect();
                                    break;

                                /// <summary> チェックイン </summary>
                                case cServerConnectManager.eConnectType.CheckIn:
                                    cServerConnectManager.cReceiveCheckInStationInfo data99 = m_ConnectInfo.Data as cServerConnectManager.cReceiveCheckInStationInfo;
                                    // A result of 1 stores the check-in, writes the station name
                                    // into the check-in popup when that object path and its Text
                                    // exist, and sends SWITCH_1.
                                    if (data99.result == 1)
                                    {
                                        cSystem.PrefMgr.UserData.InitUserCheckInStation(data99);

                                        GameObject bg = GameObject.Find("MasterChallenge/PopupCanvas/Popup/ChecckIn");
                                        if (bg != null)
                                        {
                                            Transform tf = bg.transform.Find("Message");
                                            if (tf != null)
                                            {
                                                Text text = tf.GetComponent<Text>();
                                                if (text != null)
                                                {
                                                    text.text = m_CheckInStationName + "駅に\nチェックインしました。";
                                                }
                                            }
                                        }

                                        _PlayMakerFSM.SendEvent("SWITCH_1");
                                    }
                                    else
                                    {
                                        // Failure codes 33001–33004 send SWITCH_4, SWITCH_3,
                                        // SWITCH_2 and SWITCH_5. Any other code sends no event.
                                        if (data99.code == 33001)
                                        {
                                             _PlayMakerFSM.SendEvent("SWITCH_4");
                                        }
                                        if (data99.code == 33002)
                                        {
                                             _PlayMakerFSM.SendEvent("SWITCH_3");
                                        }
                                        if (data99.code == 33003)
                                        {
                                             _PlayMakerFSM.SendEvent("SWITCH_2");
                                        }
                                        if (data99.code == 33004)
                                        {
                                             _PlayMakerFSM.SendEvent("SWITCH_5");
                                        }
                                    }
                                    break;
                            }
                            break;

                        /// <summary> エラー </summary>
                        case cnxDefine.eSendType.ConnectError:
                            // Errors and timeouts return the FSM to TRANSITION and leave m_nowHit
                            // as it was.
                            TransitionFSM("TRANSITION");
                            break;

                        /// <summary> タイムアウト </summary>
                        case cnxDefine.eSendType.ConnectTimeOut:
                            TransitionFSM("TRANSITION");
                            break;

                        /// <summary> サーバーエラー </summary>
                        case cnxDefine.eSendType.ServerError:
                            // A refused claim is not sent again and shows no item popup.
                            m_nowHit = false;
                            TransitionFSM("TRANSITION");
                            break;

                        // マスタ更新
                        case cnxDefine.eSendType.MasterUpdate:
                            break;
                    }
                }
            }
            else if (subject is cAssetBundleManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    GameObject obj = subject.SubjectData[i].Argument[0] as GameObject;
                    if (obj != null)
                    {
                    }
                }
            }
        }
        return base.Notify(subject);
    }

    // マップ処理
    public void MapGetGPS()
    {
        // Same start as OnCheckin but without the mock check, mascot removal, history request or
        // fade. It shows Connect, marks Connecting, waits through Action_Map and starts GPSStart.
        GameObjectExt.Child(m_goSonarStart, "Start").SetActive(false);
        GameObjectExt.Child(m_goSonarStart, "Connect").SetActive(true);

        OnPlaySE();
        isGpsGet = eGpsGetType.Connecting;
        // チェックしてポイント表示画面へ
        PlayCoroutine(Action_Map);

        // GPS取得処理を開始する
        StartCoroutine("GPSStart");
    }
    // ソナー処理
    public void OnCheckin()
    {
        // Full sonar run. It shows Connect, repeats the mock-location check, removes mascots (the
        // SonarGet reply spawns them again), logs, requests history, plays a fresh fade copy, then
        // waits for a fix through Action_Checkin. The history request and the fix run side by
        // side.
        GameObjectExt.Child(m_goSonarStart, "Start").SetActive(false);
        GameObjectExt.Child(m_goSonarStart, "Connect").SetActive(true);
        DebugGPSError();
        MascotsDelete();

        if (Input.location.isEnabledByUser == false)
        {
            cSystem.SetBehaviorLog(1100002, "プラトレソナー；ソナー実行_error [未許可]", false);
        }
        else
        {
            cSystem.SetBehaviorLog(1100002, "プラトレソナー；ソナー実行_error [nothing]", false);
        }

        cSystem.ServerMgr.Connect_SonarGet(this, cSystem.PrefMgr.UserData.Basic.UserId);

        // SonarStartFade

        Transform parent = m_SonarFade.transform.parent;
        // A copy of the fade template is made under the same parent and shown, and the template
        // itself is left as it was.
        GameObject _ret = GameObject.Instantiate(m_SonarFade);
        _ret.SafeSetParent(parent);
        _ret.SetActive(true);

        OnPlaySE();
        // Connecting is set before PlayCoroutine starts, so Action_Checkin waits instead of
        // finishing on the previous status.
        isGpsGet = eGpsGetType.Connecting;

        // チェックしてポイント表示画面へ
        PlayCoroutine(Action_Checkin);

        // GPS取得処理を開始する
        StartCoroutine("GPSStart");
    }

    // GPS処理
    IEnumerator GPSStart()
    {
        // インゲーム内の端末の位置情報サービスが有効になっているかどうかをチェック
        // (オプション→プライバシー→位置情報サービスで変更可能)
        if (Input.location.isEnabledByUser == false)
        {
            // With location off the status becomes GpsOff and nothing else happens. Action_Checkin
            // then finishes without markers.
            isGpsGet = eGpsGetType.GpsOff;
            yield break;
        }

        // GPS利用の許可を求める & 位置情報取得を起動
        Input.location.Start(1, 1);

        // 存続期間を定義する(120秒)
        int maxWait = TIME_MAX * 2;

        // 起動するまで、timeout秒間 stay loopする
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            // Start(1, 1) asks for 1 m accuracy and a 1 m update distance. The loop waits up to
            // TIME_MAX × 2 = 120 one-second steps while the service is Initializing.
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // timeoutで起動完了しない場合には timeoutしたことをConsoleに吐く．
        if (maxWait < 1)
        {
            // maxWait reaching 0 means the whole 120 s went by without initialization finishing.
            Debug.Log("locationService initialize timed out");

            isGpsGet = eGpsGetType.TimeOut;

            // 未射程によるエラーポップアップ
            CreatePopup_ErrorButton_Error(
                    "接続エラー",
                    "GPSの座標を取得できませんでした。\nネットワーク状態の良いところでプレイしてください。\n\nアプリでGPS位置情報取得を許可されて\nいない場合は端末の設定から位置情報を\n許可してください。\n\n再接続しますか？",
                    () =>
                    {
                    },
                    () =>
                    {
                        // Retry stops the service and runs the whole OnCheckin sequence again,
                        // history request included. The other button only closes the popup.
                        Input.location.Stop();
                        OnCheckin();
                    });
            yield break;
        }

        // 起動に失敗した時にfailedしたことをConsoleに吐く
        if (Input.location.status == LocationServiceStatus.Failed)
        {
            // A Failed status gets the same popup and the same retry path as a timeout.
            Debug.Log("Unable to determine device location");

            isGpsGet = eGpsGetType.Failed;

            // 未射程によるエラーポップアップ
            CreatePopup_ErrorButton_Error(
                    "接続エラー",
                    "GPSの座標を取得できませんでした。\nネットワーク状態の良いところでプレイしてください。\n\nアプリでGPS位置情報取得を許可されて\nいない場合は端末の設定から位置情報を\n許可してください。\n\n再接続しますか？",
                    () =>
                    {
                    },
                    () =>
                    {
                        Input.location.Stop();
                        OnCheckin();
                    });
            yield break;
        }

        // 本丸 緯度経度座標
        m_Latitude = Input.location.lastData.latitude;
        // The last reported fix is copied and the service is stopped, so each run takes one fix
        // rather than tracking movement.
        m_Longitude = Input.location.lastData.longitude;

        Input.location.Stop();

        // Success is written after the coordinates, so Action_Checkin reads the new fix once it
        // moves on.
        isGpsGet = eGpsGetType.Success;
    }


    // 距離計算
    private double kyori(double lat1, double lng1, double lat2, double lng2)
    {
        // Spherical law of cosines on a sphere of radius 6378.1372 km, giving a result in
        // kilometres. Example: two points 0.01° of latitude apart on one meridian are about 1.11
        // km apart.
        double a = 6378.1372f;

        double lat_a = lat1 * Math.PI / 180;
        double lng_a = lng1 * Math.PI / 180;
        double lat_b = lat2 * Math.PI / 180;
        double lng_b = lng2 * Math.PI / 180;
        double ret = a * Math.Acos(Math.Sin(lat_a) * Math.Sin(lat_b) + Math.Cos(lat_a)
          * Math.Cos(lat_b) * Math.Cos(lng_b - lng_a));
        return ret;
    }
    /// <summary>
    /// 方角計算
    /// </summary>
    /// <param name="lat1"></param>
    /// <param name="lng1"></param>
    /// <param name="lat2"></param>
    /// <param name="lng2"></param>
    /// <returns></returns>
    private double angle(double lat1, double lng1, double lat2, double lng2)
    {
        // Takes atan2 of the y and x terms in degrees, folds negative results into 0–360, then
        // adds 90 and wraps. Example: an atan2 result of -30° becomes 330, and (330 + 90) % 360 =
        // 60.
        double ret;
        double y = Math.Cos(lng2 * Math.PI / 180)
                * Math.Sin(lat2 * Math.PI / 180 - lat1 * Math.PI / 180);
        double x = Math.Cos(lng1 * Math.PI / 180) * Math.Sin(lng2 * Math.PI / 180)
                - Math.Sin(lng1 * Math.PI / 180) * Math.Cos(lng2 * Math.PI / 180)
                * Math.Cos(lat2 * Math.PI / 180 - lat1 * Math.PI / 180);
        ret = 180 * Math.Atan2(y, x) / Math.PI;
        if (ret < 0)
        {
            ret += 360;
        }

        ret = (double)((ret + 90) % 360);
        return ret;
    }

    /// <summary>
    /// タッチ入力
    /// </summary>
    /// <returns></returns>
    private bool OnTouchDown()
    {
        // Only the frame in which the primary button goes down is handled.
        if (Input.GetMouseButtonDown(0))
        {
            var cameraRay = m_MainCamera.ScreenPointToRay(Input.mousePosition);
            var hitObject = new RaycastHit();


            if (Physics.Raycast(cameraRay, out hitObject))
            {
                // Further taps are ignored until m_nowHit is cleared: by the single-button item
                // popup, or by a claim reply or server error that shows none, so one claim request
                // goes out per result.
                if (m_nowHit)
                {
                    return false;
                }
                //３Dの当たり判定をします。
                //２Dの判定はないから、みなさん３Dのコライダーをつけよう！

                //実行されているシーンがソナー画面でなければ実行しない
                if (GetComponent<PlayMakerFSM>().ActiveStateName != "SonarMain")
                {
                    return false;
                }
                //イベント系は「Model」をタップすると反応するように変更
                if (!(hitObject.transform.name == "sonar_checkpoint02" || hitObject.transform.name == "Model"))
                {
                    // Only a checkpoint collider named sonar_checkpoint02 or a mascot's Model
                    // counts. Any other hit returns false and leaves m_nowHit unset.
                    return false;
                }

                //「Model」についてはスタミナ判定をしない
                if(hitObject.transform.name != "Model" && !StaminaCheck())
                {
                    // Stamina is checked for checkpoints only. When it is short, StaminaCheck
                    // opens its popup and the tap ends here.
                    return false;
                }
                //[sonar_checkpoint02]の親の親をとりたい。
                if (hitObject.transform.name == "sonar_checkpoint02")
                {
                    // The hit's grandparent carries the checkpoint Animator, and that object's
                    // parent is the marker PointSet named with the point id.
                    Transform pParent = hitObject.transform.parent.parent;

                    pParent.GetComponent<Animator>().SetBool("over", true);

                    //取得されたポイントの判定
                    var point_data = cSystem.DatabaseMgr.GetSonarPoint(int.Parse(pParent.parent.name));
                    m_getPointName = point_data.point_name;

                    // The claim is sent for that id, and its reply is handled as SonarUpdate in
                    // Notify.
                    cSystem.ServerMgr.Connect_SonarUpdate(this, cSystem.PrefMgr.UserData.Basic.UserId, int.Parse(pParent.parent.name));

                }
                else if (hitObject.transform.name == "Model")
                {
                    // A Model's parent is the mascot SetMascot named with the event id. Enabling
                    // its scale tween gives tap feedback, and the reply comes back as
                    // SonarEventUpdata.
                    Transform pParent = hitObject.transform.parent;

                    pParent.GetComponent<cTweenScale>().enabled = true;

                    //取得されたポイントの判定
                    int id = int.Parse(pParent.name);
                    var point_data = cSystem.DatabaseMgr.GetSonarEvents(id);

                    m_getPointName = point_data.name;

                    cSystem.ServerMgr.Connect_SonarEventUpdate(this, cSystem.PrefMgr.UserData.Basic.UserId, id);
                }
                OnPlaySE();
                m_nowHit = true;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Resets the shared popup, shows the title and text in the item-get layout, and wires the
    /// single button in this order: the caller's action, close, clear m_nowHit, sound.
    /// </summary>
    public void CreatePopup_SingleButton_ItemGet(string title, string upText, UnityAction action)
    {
        InitPopup();

        m_Popup.SetActive(true);

        //タイトルテキスト
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Title/Text").text = title;

        //中身を表示
        GameObjectExt.Child(m_Popup, "Content/ItemGet").SetActive(true);
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Content/ItemGet/UpText").text = upText;

        //ボタンを表示
        GameObjectExt.Child(m_Popup, "Single").SetActive(true);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(action);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(() => { m_nowHit = false; });
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(OnPlaySE);

    }

    /// <summary>
    /// Two-button popup used for the stamina offers. Each side runs its action and then closes; the
    /// left plays the cancel sound, and the right plays the OK sound and gets the given label.
    /// </summary>
    public void CreatePopup_DoubleButton_Stamina(string title, string centar_text,string right_button_text, UnityAction Left, UnityAction Right)
    {
        InitPopup();

        m_Popup.SetActive(true);

        //タイトルテキスト
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Title/Text").text = title;

        //中身を表示
        GameObjectExt.Child(m_Popup, "Content/CentarText").SetActive(true);
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Content/CentarText").text = centar_text;

        //ボタンを表示
        GameObjectExt.Child(m_Popup, "Double").SetActive(true);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/LeftButton").onClick.AddListener(Left);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/RightButton").onClick.AddListener(Right);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/LeftButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/RightButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/LeftButton").onClick.AddListener(OnPlaySECancel);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/RightButton").onClick.AddListener(OnPlaySE);
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Double/RightButton/Text").text = right_button_text;
    }
    /// <summary>
    /// Error layout with two buttons. Both buttons close the popup and both play the OK sound.
    /// </summary>
    public void CreatePopup_ErrorButton_Error(string title, string centar_text, UnityAction Left, UnityAction Right)
    {
        InitPopup();

        m_Popup.SetActive(true);

        //タイトルテキスト
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Title/Text").text = title;

        //中身を表示
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Content/CentarText").text = centar_text;
        GameObjectExt.Child(m_Popup, "Content/CentarText").SetActive(true);

        //ボタンを表示
        GameObjectExt.Child(m_Popup, "Error").SetActive(true);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/RightButton").onClick.AddListener(Right);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/LeftButton").onClick.AddListener(Left);

        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/RightButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/LeftButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);

        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/RightButton").onClick.AddListener(OnPlaySE);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/LeftButton").onClick.AddListener(OnPlaySE);
    }

    /// <summary>
    /// Single error button that closes with the cancel sound and does not touch m_nowHit.
    /// </summary>
    public void CreatePopup_SingleButton_Error( string title, string centar_text, UnityAction action)
    {
        InitPopup();

        m_Popup.SetActive(true);

        //タイトルテキスト
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Title/Text").text = title;

        //中身を表示
        GameObjectExt.GetComponentInChild<Text>(m_Popup, "Content/CentarText").text = centar_text;
        GameObjectExt.Child(m_Popup, "Content/CentarText").SetActive(true);

        //ボタンを表示
        GameObjectExt.Child(m_Popup, "Single").SetActive(true);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(action);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(m_Popup.GetComponent<cResultPopup>().OnClose);
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.AddListener(OnPlaySECancel);
    }

    /// <summary>
    /// Every Create method calls this first. All sections are hidden and every button's listeners
    /// are removed, so listeners from an earlier popup cannot fire again. Then the popup's open
    /// handler runs.
    /// </summary>
    public void InitPopup()
    {
        GameObjectExt.Child(m_Popup, "Content/ItemGet").SetActive(false);
        GameObjectExt.Child(m_Popup, "Content/CentarText").SetActive(false);
        GameObjectExt.Child(m_Popup, "Single").SetActive(false);
        GameObjectExt.Child(m_Popup, "Double").SetActive(false);
        GameObjectExt.Child(m_Popup, "Error").SetActive(false);

        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/RightButton").onClick.RemoveAllListeners();
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Double/LeftButton").onClick.RemoveAllListeners();
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/RightButton").onClick.RemoveAllListeners();
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Error/LeftButton").onClick.RemoveAllListeners();
        GameObjectExt.GetComponentInChild<Button>(m_Popup, "Single/RightButton").onClick.RemoveAllListeners();

        m_Popup.GetComponent<cResultPopup>().OnOpen();
    }
    /// <summary>
    /// Builds the static map URL centred on the player's fix at zoom initMapSize and size
    /// 1000x1000. The key and a small blue player marker are added only when key is not null and
    /// has characters.
    /// </summary>
    public void SetmyMap()
    {
        Url = "https://maps.googleapis.com/maps/api/staticmap?size=" + mapWeight + "x" + mapHeight + "&maptype=terrain&center=" +
         m_Latitude + "," + m_Longitude + "&zoom=" + initMapSize + "&scale=2language=jp&style=feature:poi|element:labels&sensor=false";
        if (key != null && key.Length != 0)
        {
            Url = Url + "&key=" + key;
            Url += string.Format("&markers=color:blue|size:small|{0},{1}", m_Latitude, m_Longitude);

        }
    }

    /// <summary>
    /// Same URL, but centred on the station from TransitionMap, with a red station marker and a
    /// blue player marker.
    /// </summary>
    public void SetStationMap()
    {
        Url = "https://maps.googleapis.com/maps/api/staticmap?size=" + mapWeight + "x" + mapHeight + "&maptype=terrain&center=" +
         initLatitude + "," + initLongitude + "&zoom=" + initMapSize + "&scale=2language=jp&style=feature:poi|element:labels&sensor=false";
        if (key != null && key.Length != 0)
        {
            Url = Url + "&key=" + key;
            Url += string.Format("&markers=color:red|size:small|{0},{1}", initLatitude, initLongitude);
            Url += string.Format("&markers=color:blue|size:small|{0},{1}", m_Latitude, m_Longitude);
        }
    }

    /// <summary>
    /// Resets zoom to 17, builds the player map URL, escapes it and puts the image on m_Map when
    /// the download ends.
    /// </summary>
    public void NowPosBuild()
    {
        initMapSize = 17;
        //初期位置をセット
        SetmyMap();

        // EscapeUriString encodes characters such as '|' in the style and marker parts and leaves
        // ':' '/' '?' '&' as they are.
        Url = System.Uri.EscapeUriString(Url);
        StartCoroutine(Download(Url, (tex) =>
        {
            addSplatPrototype(tex);
        }));
    }

    /// <summary>
    /// Same as NowPosBuild, but for the station map.
    /// </summary>
    public void Build()
    {
        initMapSize = 17;
        SetStationMap();

        Url = System.Uri.EscapeUriString(Url);
        StartCoroutine(Download(Url, (tex) =>
        {
            addSplatPrototype(tex);
        }));
    }

    /// <summary>
    /// Steps zoom 17 → 14 → 13 → 17, and any other value goes back to 17. Mode 0 rebuilds the
    /// player map and any other mode the station map. The size button stays disabled until the
    /// download finishes.
    /// </summary>
    public void OnChangeMapSize(int mode)
    {
        if (initMapSize == 17)
        {
            initMapSize = 14;
        }
        else if (initMapSize == 14)
        {
            initMapSize = 13;
        }
        else
        {
            initMapSize = 17;
        }

        if(mode == 0)
        {
            SetmyMap();
        }
        else
        {
            SetStationMap();
        }

        Url = System.Uri.EscapeUriString(Url);
        m_MapSizeChange.GetComponent<Button>().interactable = false;

        StartCoroutine(DownloadMapSizeChange(Url, (tex) =>
        {
            addSplatPrototype(tex);
        }));
    }

    /// <summary>
    /// Waits for the WWW request to finish and passes its texture to the callback.
    /// </summary>
    IEnumerator Download(string url, Action<Texture2D> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture);
    }
    IEnumerator DownloadMapSizeChange(string url, Action<Texture2D> callback)
    {
        WWW www = new WWW(url);
        yield return www;

        // The button comes back as soon as the request ends, so only one size change is in flight
        // at a time.
        m_MapSizeChange.GetComponent<Button>().interactable = true;

        //マップサイズ変更時にアトラスを引いたフラグが立つので「初期化」ステートに戻して、
        //アトラスを引きます
        TransitionFSM("TRANSITION");

        callback(www.texture);
    }
    /// <summary>
    /// Puts the downloaded image on the map RawImage and activates it.
    /// </summary>
    public void addSplatPrototype(Texture2D tex)
    {
        m_Map.texture = tex;
        m_Map.transform.SafeSetActivate(true, false);
    }

    /// <summary>
    /// Opens the sonar info page, the server domain followed by CVal.WV_SONARINFO, inside
    /// m_rtWebViewTgt. The local Url hides the map URL field, so the map state is left alone.
    /// </summary>
    public void OnWebViewOpen()
    {
        string Url = cSystem.ServerMgr.GetDomain(cServerConnectManager.eUrlType.Domain);

        // 次に自作URLを付け足す
        Url += CVal.WV_SONARINFO;

        cWebViewController2.OpenWebView(m_rtWebViewTgt, Url);
    }

    public void OnWebViewClose()
    {
        cWebViewController2.CloseWebView(m_rtWebViewTgt);
    }

    /// <summary>
    /// Spawns a copy of the OK sound prefab and hands its AudioSource to the audio manager with
    /// 0.0f as the second argument. The bool cast is Unity's null check on the loaded prefab.
    /// </summary>
    public void OnPlaySE()
    {
        if ((bool)m_SoundPrefabOk)
        {
            GameObject ok = GameObject.Instantiate(m_SoundPrefabOk);
            AudioSource audioSource = ok.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(audioSource, 0.0f);
        }
    }
    public void OnPlaySECancel()
    {
        if ((bool)m_SoundPrefabCancel)
        {
            GameObject ok = GameObject.Instantiate(m_SoundPrefabCancel);
            AudioSource audioSource = ok.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(audioSource, 0.0f);
        }
    }

    // ボタンを押した時のScale変更
    public void ButtonDownAction(GameObject obj)
    {
        // A pressed button grows to 1.25× and goes back to 1× in ButtonUpAction.
        obj.SetLocalScale(1.25f);
    }
    // ボタンを押した時のScale変更
    public void ButtonUpAction(GameObject obj)
    {
        obj.SetLocalScale(1.00f);
    }

    public void DestroyObj(GameObject go)
    {
        Destroy(go);
    }

    void DebugGPSError()
    {
        //android用
        AndroidJavaClass up = new
             AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Reads the Settings.Secure value "mock_location" through JNI, using the content resolver
        // of the current Unity activity.
        AndroidJavaObject currentActivity
              = up.GetStatic<AndroidJavaObject>(
                    "currentActivity");
        AndroidJavaClass system = new
              AndroidJavaClass("android.provider.Settings$Secure");
        AndroidJavaObject resolver
             = currentActivity.Call<AndroidJavaObject>(
                    "getContentResolver");
        int enabled = system.CallStatic<int>(
             "getInt", resolver, "mock_location");

        // Any non-zero value counts as mock locations being on. The FSM gets DEBUG_ERROR, a popup
        // sends the player back to Main, and the run is logged under code 1100002.
        if (enabled != 0)
        {
            _PlayMakerFSM.SendEvent("DEBUG_ERROR");
            CreatePopup_SingleButton_Error("エラー", "不正な手段でアクセスしています。\nGPS位置情報を\n取得できませんでした。",
                () =>
                {
                    cSystem.SceneCtrl.LoadLevel("Main");
                });

            //debuglogただしくないアクセス
            string nas_comment = "プラトレソナー：ソナー実行_error [疑似ロケーションON]";
            cSystem.SetBehaviorLog(1100002, nas_comment, false);
        }
    }
}
