/*
 * Shows the daily mission list and lets the player claim the rewards of cleared missions. Start
 * keeps only the master missions whose time window contains the current time. Action_Connection
 * and Action_ConnectionReceive each start a polling method that sends one request and then waits
 * until Notify stores a reply of the expected type in m_ConnectInfo. DailyMissionListUpdate builds
 * one row per saved mission, and SetTextFileld sets each row's icons and texts. A row's GetButton
 * records the selection used by SetupPopup and GetDailyMissionReceiveAPI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Library.Common;

[DisallowMultipleComponent]
[AddComponentMenu("Scripts/Scene/Scene dialymission")]
public class cSceneDailyMission : cScene
{
    /// <summary>
    /// Codes that SetTextFileld compares with the save data. Mission statuses 0, 1 and 2 choose the
    /// new, challenge and clear layouts. A reward status equal to DAILY_MISSION_REWARD_STATUS_COMP
    /// shows the stamp in place of GetButton.
    /// </summary>
    private static readonly int DAILY_MISSION_REWARD_STATUS_COMP = 1;
    private static readonly int DAILY_MISSION_REWARD_STATUS_STILL = 0;
    private static readonly int DAILY_MISSION_STATUS_CHALLENGE = 1;
    private static readonly int DAILY_MISSION_STATUS_CLEAR = 2;
    private static readonly int DAILY_MISSION_STATUS_NEW = 0;
    private static readonly int DAILY_MISSION_SERIF_DATA_ID = 121;

    /// <summary>
    /// Values written to the FSM's AllocationSwitcher int. Start sets it to Home, which is 0.
    /// </summary>
    enum eAllocationType
    {
        Home = 0,
        Garage,
        Green,
        Diary,
        Avatar,
        Menu,
        Challenge
    }

    private cConnectInfo m_ConnectInfo = new cConnectInfo();
    private int m_NowCoroutineId = -1;
    private bool m_FsmInvokeInit = true;
    private HutongGames.PlayMaker.FsmInt m_AllocateValue;
    List<GameObject> SearchBtnAry = new List<GameObject>();
    private cUISetting m_UpdownUI;
    /// <summary>
    /// The player's saved mission entries from the latest info reply. m_DailyMissionMaster holds
    /// only the master entries that were active when Start ran.
    /// </summary>
    private List<cServerConnectManager.cDailyMissionSaveData> m_DailyMissionList = new List<cServerConnectManager.cDailyMissionSaveData>();
    private List<cServerConnectManager.cDailyMissionData> m_DailyMissionMaster = new List<cServerConnectManager.cDailyMissionData>();
    private int m_SelectIndex;
    private int m_SelectMissionIndex;
    private bool m_ConnectErrorFlag;

    private GameObject m_Prefab;
    /// <summary>
    /// Shared by both polling methods. While it is true, the next poll sends its request and sets
    /// it false. It becomes true again once the reply or error is handled, so each run sends a
    /// single request.
    /// </summary>
    bool m_bDailyMissionApiConection = true;
    private GameObject m_OkSE;
    private GameObject m_NgSE;

    [SerializeField]
    private GameObject m_GetPopupItemObj = null;

    [SerializeField]
    private GameObject m_GetPopupTextObj = null;

    [SerializeField]
    private GameObject m_CheckPopupItemObj = null;

    [SerializeField]
    private GameObject m_ErrorPopupTextObj = null;

    [SerializeField]
    private GameObject m_ListEmptyTextObj = null;

    /// <summary>
    /// The last ConnectFinished reply stored by Notify. The polling methods read Data, and Reset
    /// clears it so each reply is handled only once.
    /// </summary>
    private class cConnectInfo
    {

        public cServerConnectManager.eConnectType Type { get; set; }

        public object Data { get; set; }

        public bool IsConnect { get; set; }


        public cConnectInfo()
        {
            Reset();
        }

        public void Reset()
        {
            Data = null;
            IsConnect = true;
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        if (_PlayMakerFSM != null && m_AllocateValue == null)
        {
            m_AllocateValue = _PlayMakerFSM.FsmVariables.GetFsmInt("AllocationSwitcher");
            m_AllocateValue.Value = (int)eAllocationType.Home;
        }

        m_Prefab = (GameObject)Resources.Load("Prefab/UI/DailyMissionList");

        // Reuses an UpdownUI object already in the scene. A new one is made from the prefab only
        // when none is found by that name.
        GameObject MenuUI = GameObject.Find("UpdownUI");
        if (MenuUI == null)
        {
            MenuUI = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI"));
        }
        m_UpdownUI = MenuUI.transform.Find("UpdownUI").GetComponent<cUISetting>();

        System.DateTime nowDatetime = System.DateTime.Now;
        // Master IDs run from 1 to the count. Dashes become slashes before parsing, and both ends
        // of the window are inclusive, so a mission whose end time equals the current time is
        // still kept.
        for (int i = 0; i < cSystem.DatabaseMgr.GetDailyMissionCount(); i++) {
            cServerConnectManager.cDailyMissionData data = cSystem.DatabaseMgr.GetDailyMission(i + 1);

            string strStartDatetime = data.start_at.Replace("-", "/");
            System.DateTime startDatetime = System.DateTime.Parse(strStartDatetime);
            string strEndDatetime = data.end_at.Replace("-", "/");
            System.DateTime endDatetime = System.DateTime.Parse(strEndDatetime);

            if (startDatetime <= nowDatetime && endDatetime >= nowDatetime) {
                m_DailyMissionMaster.Add(data);
            }
        }

        m_OkSE = (GameObject)Resources.Load("Prefab/Audio/SE/se1");
        m_NgSE = (GameObject)Resources.Load("Prefab/Audio/SE/se2");

        cSystem.SetBehaviorLog(230001, "デイリー：遷移");
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (Input.GetKey(KeyCode.Escape))
        {
            TransitionFSM("BACK");
        }
    }

    /// <summary>
    /// Poll method for Action_Connection. The first call sends the info request, and each call
    /// returns false until a cReceiveDailyMissionInfo arrives. It then passes the reply to
    /// InitDailyMissionData, copies the first daily_mission_num entries into m_DailyMissionList and
    /// returns true.
    /// </summary>
    public bool GetDailyMissionInfoAPI()
    {
        if (m_bDailyMissionApiConection) {
            cSystem.ServerMgr.Connect_DailyMissionInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
            m_bDailyMissionApiConection = false;
        }

        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveDailyMissionInfo)
        {
            cServerConnectManager.cReceiveDailyMissionInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveDailyMissionInfo;
            // Clearing Data here stops a later poll from treating the same reply as new.
            m_ConnectInfo.Reset();
            cSystem.PrefMgr.UserData.InitDailyMissionData(data);

            m_DailyMissionList.Clear();

            for (int i = 0; i < data.daily_mission_num; i++) {
                m_DailyMissionList.Add(data.daily_mission_data[i]);
            }

            // The id is cleared, the send flag re-armed and TRANSITION sent only when
            // IsFirstActionCoroutine is false for the stored id. Otherwise the method still
            // returns true but leaves that state as it was.
            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_bDailyMissionApiConection = true;

                TransitionFSM("TRANSITION");
            }

            return true;
        }
        return false;
    }

    public void Action_Connection()
    {
        m_NowCoroutineId = PlayCoroutine(GetDailyMissionInfoAPI);
    }

    /// <summary>
    /// Poll method for Action_ConnectionReceive. It sends the claim request and then waits for a
    /// cReceiveDailyMissionReceive. A result of 1 logs the claim and sends TRANSITION. Any other
    /// result writes an error message into the error popup text and sends ERROR.
    /// </summary>
    public bool GetDailyMissionReceiveAPI()
    {
        if (m_bDailyMissionApiConection) {
            // This is the save entry's own id, not the daily_mission_id that matches the master.
            // m_SelectIndex must be a valid index into m_DailyMissionList.
            int daily_id = m_DailyMissionList[m_SelectIndex].id;

            cSystem.ServerMgr.Connect_DailyMissionReceive(this, cSystem.PrefMgr.UserData.Basic.UserId, daily_id);
            m_bDailyMissionApiConection = false;
        }

        if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveDailyMissionReceive)
        {
            cServerConnectManager.cReceiveDailyMissionReceive data = m_ConnectInfo.Data as cServerConnectManager.cReceiveDailyMissionReceive;
            m_ConnectInfo.Reset();

            if (!IsFirstActionCoroutine(m_NowCoroutineId))
            {
                m_NowCoroutineId = -1;
                m_bDailyMissionApiConection = true;

                if (data.result == 1)
                {
                    cSystem.SetBehaviorLog(230002, "デイリー：受け取り_daily[" + m_DailyMissionList[m_SelectIndex].id + "]");
                    TransitionFSM("TRANSITION");
                }
                else
                {
                    Text txt = m_ErrorPopupTextObj.gameObject.GetComponent<Text>();
                    txt.text = "通信エラーが発生しました。";
                    TransitionFSM("ERROR");
                }

            }

            return true;
        }

        // Ends the poll and re-arms the send flag without sending any FSM event, so a later run
        // can send again.
        if (m_ConnectErrorFlag)
        {
            m_NowCoroutineId = -1;
            m_bDailyMissionApiConection = true;
            m_ConnectErrorFlag = false;

            return true;

        }

        return false;
    }

    public void Action_ConnectionReceive()
    {
        m_NowCoroutineId = PlayCoroutine(GetDailyMissionReceiveAPI);
    }


    /// <summary>
    /// Only ConnectFinished messages from cServerConnectManager change state here. Each one
    /// overwrites m_ConnectInfo, so when several arrive in one call, the last one is what the
    /// polling methods see.
    /// </summary>
    public override bool Notify(cMonoBehaviourEx subject)
    {
        if (subject && (subject.SubjectData != null))
        {
            if (subject is cServerConnectManager)
            {
                for (int i = 0; i < subject.SubjectData.Count(); ++i)
                {
                    switch (subject.SubjectData[i].Command)
                    {
                        case cnxDefine.eSendType.ConnectFinished:
                            m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
                            m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
                            m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
                            break;

                        case cnxDefine.eSendType.ConnectError:
                            {
                            }
                            break;

                        case cnxDefine.eSendType.ConnectTimeOut:
                            {
                            }
                            break;

                        case cnxDefine.eSendType.ServerError:
                            {
                            }
                            break;

                        case cnxDefine.eSendType.MasterUpdate:
                            {
                            }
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


    /// <summary>
    /// デイリミッションリスト更新
    /// </summary>
    public void DailyMissionListUpdate()
    {
        // When no object has this name, no old rows are destroyed and the new rows get no parent.
        GameObject parent = GameObject.Find("DailyMissionList");
        
        SearchBtnAry.Clear();
        if (parent != null)
        {
            foreach (Transform n in parent.transform)
            {
                Destroy(n.gameObject);
            }
        }
        
        for (int i = 0; i < m_DailyMissionList.Count; ++i)
        {
            GameObject ListObj = (UnityEngine.GameObject)GameObject.Instantiate(m_Prefab);

            cServerConnectManager.cDailyMissionSaveData save_data = null;
            cServerConnectManager.cDailyMissionData mst_data = null;
            // j is declared outside the search so its final value is still available afterwards.
            // That value is the matching master index, or the master count when nothing matched.
            int j = 0;

            //デイリミッションリストのマスタを検索
            for (j = 0; j < m_DailyMissionMaster.Count; j++)
            {
                mst_data = m_DailyMissionMaster[j];
                if (m_DailyMissionList[i].daily_mission_id == mst_data.id)
                {
                    save_data = m_DailyMissionList[i];
                    break;
                }
            }

            // The search assigns mst_data on every pass, so it stays null only when
            // m_DailyMissionMaster is empty. In that case the row is destroyed and skipped.
            if (mst_data == null)
            {
                Destroy(ListObj);
                continue;
            }

            SetTextFileld(ListObj, mst_data, save_data);

            //ボタン
            GameObject GetBtn = ListObj.transform.Find("GetButton").gameObject;
            UnityEngine.UI.Button ItemButton = GetBtn.gameObject.GetComponent<UnityEngine.UI.Button>();
            // Copies are needed because a lambda captures the loop variables themselves, which
            // would hold their final values by the time a button is clicked. The copies give each
            // button its own indexes.
            int ii = i;
            int jj = j;
            if (jj >= m_DailyMissionMaster.Count)   //デイリミッションリストが増えた時の対策．無くても対応したリストで表示される．
            {
                jj = 0;
            }

            ItemButton.onClick.AddListener(() => { OnSelectList(ii, jj); });
            ItemButton.onClick.AddListener(() => { OnClickPlaySeOk(); });
            
            SearchBtnAry.Add(ListObj);            //リストに入れる

            if (parent != null)
            {
                SearchBtnAry[i].transform.SetParent(parent.transform, false);
            }
        }

        // The empty text depends on the filtered master list, not on the saved entries. If serif
        // data 121 is missing, a message naming that ID is shown.
        if (m_DailyMissionMaster.Count == 0)
        {
            m_ListEmptyTextObj.SetActive(true);

            Text ListEmptyText = m_ListEmptyTextObj.gameObject.GetComponent<Text>();
            cServerConnectManager.cSerifData serif = cSystem.DatabaseMgr.GetSerifData(DAILY_MISSION_SERIF_DATA_ID);
            if (serif == null) {
                ListEmptyText.text = "ID" + DAILY_MISSION_SERIF_DATA_ID + "のテキストがありません";
            } else {
                ListEmptyText.text = serif.serif_body;
            }
        }
        else
        {
            m_ListEmptyTextObj.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one row from its master entry and its save entry; data is null when the mission has no
    /// save entry. The first chain sets icons and masks by status. The second sets the stamp: an
    /// unsaved mission shows the off stamp. A cleared and claimed mission shows the on stamp, hides
    /// GetButton and shows Mask. A cleared unclaimed mission hides the stamp and shows GetButton.
    /// </summary>
    private void SetTextFileld(GameObject obj, cServerConnectManager.cDailyMissionData mst, cServerConnectManager.cDailyMissionSaveData data)
    {
        //アイコン
        GameObject NewIcon = obj.transform.Find("New").gameObject;
        GameObject ClearIcon = obj.transform.Find("Clear").gameObject;

        //受け取りボタン
        GameObject StampBtn = obj.transform.Find("Button").gameObject;
        GameObject GetBtn = obj.transform.Find("GetButton").gameObject;

        GameObject ItemMask = obj.transform.Find("ItemMask").gameObject;
        GameObject Mask = obj.transform.Find("Mask").gameObject;
        GameObject ItemImage = obj.transform.Find("ItemImage").gameObject;

        RawImage StampRawImage = StampBtn.gameObject.GetComponent<RawImage>();
        Button StampButton = StampBtn.gameObject.GetComponent<UnityEngine.UI.Button>();

        //アイコン初期化
        if (data == null)
        {
            NewIcon.SetActive(true);
            ClearIcon.SetActive(false);
            StampButton.interactable = false;
        }
        else if (data.daily_mission_status == DAILY_MISSION_STATUS_NEW)
        {
            NewIcon.SetActive(true);
            ClearIcon.SetActive(false);

            StampBtn.SetActive(false);
            StampButton.interactable = false;

            ItemMask.SetActive(true);
        }
        else if (data.daily_mission_status == DAILY_MISSION_STATUS_CHALLENGE)
        {
            NewIcon.SetActive(false);
            ClearIcon.SetActive(false);

            StampBtn.SetActive(false);
            StampButton.interactable = false;

            ItemMask.SetActive(true);
        }
        else if (data.daily_mission_status == DAILY_MISSION_STATUS_CLEAR)
        {
            NewIcon.SetActive(false);
            ClearIcon.SetActive(true);

            StampBtn.SetActive(true);
            StampButton.interactable = true;

            GetBtn.SetActive(true);
            ItemMask.SetActive(false);
        }

        // スタンプBtnはmissionをもとに設定する
        // 未取得の場合偽スタンプを表示
        if (data == null)
        {
            StampRawImage.texture = UnityEngine.Resources.Load<Texture2D>("Texture/UI/Graphics/Common/Suggestion/stamp_reward_off");
        }
        // 取得済みの場合本スタンプを表示
        else if (data.daily_mission_status == DAILY_MISSION_STATUS_CLEAR)
        {
            if (data.daily_mission_reward_status == DAILY_MISSION_REWARD_STATUS_COMP) 
            {
                StampRawImage.texture = UnityEngine.Resources.Load<Texture2D>("Texture/UI/Graphics/Common/Suggestion/stamp_reward_on");
                StampBtn.SetActive(true);
                GetBtn.SetActive(false);
                Mask.SetActive(true);
            }
            else
            {
                StampBtn.SetActive(false);
                GetBtn.SetActive(true);
                Mask.SetActive(false);
            }
        }
        
        //テキストの設定
        //タイトル
        GameObject titleTxt = obj.transform.Find("TextTitle").gameObject;
        UnityEngine.UI.Text Txt = titleTxt.gameObject.GetComponent<UnityEngine.UI.Text>();
        Txt.text = mst.daily_mission_name;

        //種別
        GameObject kindTxt = obj.transform.Find("TextKind").gameObject;
        UnityEngine.UI.Text Txt2 = kindTxt.gameObject.GetComponent<UnityEngine.UI.Text>();
        Txt2.text = mst.daily_mission_description;

        //備考
        GameObject lowlineTxt = obj.transform.Find("TextLowLine").gameObject;
        UnityEngine.UI.Text Txt3 = lowlineTxt.gameObject.GetComponent<UnityEngine.UI.Text>();
        int value = 0;
        if (data != null)
        {
            value = data.daily_mission_value;
        }
        // Progress is value over clear_condition_cost, using 0 when there is no save entry. For
        // example, 2 against a cost of 5 gives "達成度 2/5 期日 ".
        Txt3.text = "達成度 " + value + "/" + mst.clear_condition_cost + " 期日 ";

        // 有効期限日時は、無期限の場合は略す
        string format = "yyyy/MM/dd HH:mm:ss";
        string strEndDate = mst.end_at.Replace("-", "/");
        // ParseExact throws FormatException unless end_at fits the format once its dashes become
        // slashes. End times at or past the cutoff below show 無期限 instead of a date.
        DateTime endDate = DateTime.ParseExact(strEndDate, format, System.Globalization.CultureInfo.InvariantCulture);
        DateTime strUnlimitedDate = new DateTime(3000, 1, 1, 0, 0, 0);
        if (endDate < strUnlimitedDate)
        {
            Txt3.text = Txt3.text + mst.end_at.Replace("-", "/") + "まで";
        }
        else
        {
            Txt3.text = Txt3.text + "無期限";
        }

        //アイテム画像
        GameObject item_obj = obj.transform.Find("ItemImage").gameObject;
        UnityEngine.UI.RawImage ItemPhoto = item_obj.gameObject.GetComponent<UnityEngine.UI.RawImage>();
        ItemPhoto.texture = UnityEngine.Resources.Load<Texture2D>("Texture/Item/item_" + GetItemIconId(mst.clear_reward_present_id));
    }

    /// <summary>
    /// Follows the present to its item and returns that item's icon number. If either lookup gives
    /// null, it returns 1, so the texture path becomes Texture/Item/item_1.
    /// </summary>
    private int GetItemIconId(int clearRewardPresentId)
    {
        cServerConnectManager.cPresentData presentData = cSystem.DatabaseMgr.GetPresentInfo(clearRewardPresentId);
        if (presentData != null)
        {
            cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(presentData.item_id);
            if (itemData != null)
            {
                return itemData.item_icon;
            }
        }
        return 1;

    }

    /// <summary>
    /// Keeps the clicked row's index into m_DailyMissionList and its master index, then sends
    /// TRANSITION straight to the PlayMaker FSM.
    /// </summary>
    public void OnSelectList(int n, int nn)
    {
        m_SelectIndex = n;
        m_SelectMissionIndex = nn;
        _PlayMakerFSM.SendEvent("TRANSITION");
    }

    public void OnBtnToMainMenu()
    {
        cSystem.SceneCtrl.LoadLevel("Main",true);
    }

    /// <summary>
    /// Fills only the popup objects that are active in the hierarchy at call time, all from the
    /// master entry chosen in OnSelectList. A popup shown after this call is not filled.
    /// </summary>
    public void SetupPopup()
    {
        cServerConnectManager.cDailyMissionData mst = m_DailyMissionMaster[m_SelectMissionIndex];
        if (m_CheckPopupItemObj.activeInHierarchy)
        {
            RawImage popupItem = m_CheckPopupItemObj.gameObject.GetComponent<RawImage>();
            popupItem.texture = UnityEngine.Resources.Load<Texture2D>("Texture/Item/item_" + GetItemIconId(mst.clear_reward_present_id));
        }
        if (m_GetPopupItemObj.activeInHierarchy)
        {
            RawImage popupItem = m_GetPopupItemObj.gameObject.GetComponent<RawImage>();
            popupItem.texture = UnityEngine.Resources.Load<Texture2D>("Texture/Item/item_" + GetItemIconId(mst.clear_reward_present_id));
        }
        if (m_GetPopupTextObj.activeInHierarchy)
        {
            string itemName = null;
            string itemCount = null;

            cServerConnectManager.cPresentData presentData = cSystem.DatabaseMgr.GetPresentInfo(mst.clear_reward_present_id);
            if (presentData != null)
            {
                itemCount = presentData.item_quantity.ToString();
                cServerConnectManager.cItemData itemData = cSystem.DatabaseMgr.GetItemInfo(presentData.item_id);
                if (itemData != null)
                {
                    itemName = itemData.item_name;
                }
            }

            Text txt = m_GetPopupTextObj.gameObject.GetComponent<Text>();
            // A missing present or item leaves the name or count null, and concatenation treats
            // null as empty. For example, a quantity of 3 puts "3" just before 枚.
            txt.text = itemName + itemCount + "枚<color=#000000>を\n受け取りました。</color>";
        }
    }

    private void SetConnectErrorFlag()
    {
        m_ConnectErrorFlag = true;
    }

    /// <summary>
    /// Each click makes a new copy of the OK sound prefab and plays its AudioSource through
    /// AudioMgr. Nothing plays if the prefab did not load in Start.
    /// </summary>
    public void OnClickPlaySeOk()
    {
        if (m_OkSE != null)
        {
            var music = (GameObject)UnityEngine.GameObject.Instantiate(m_OkSE);
            var source = music.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source);
        }
    }

    public void OnClickPlaySeNg()
    {
        if (m_NgSE != null)
        {
            var music = (GameObject)UnityEngine.GameObject.Instantiate(m_NgSE);
            var source = music.GetComponent<AudioSource>();
            cSystem.AudioMgr.Play(source);
        }
    }

}
