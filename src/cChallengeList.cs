/*
 * Builds the challenge mission list under this object's transform. Each level gets one PFB_Mission
 * row showing a cleared/total count and a level badge, using master tables from
 * cSystem.DatabaseMgr and the player's saved records from cSystem.PrefMgr. ChallengList,
 * EXChallengeList and SetList add each row with SetAsFirstSibling, so the last level added sits on
 * top; ChallengeList instead appends rows in descending level order. ListChange removes the
 * existing rows and rebuilds them with ChallengList. Choosing a level stores it in the shared
 * cGamePlay state and the save data before a scene transition, and DestroyStart starts a per-frame
 * fade of every object tagged "level" that ends in the same transition.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Library.Common;
using System;

public class cChallengeList : cActor {

    // Use this for initialization
    protected override void Start() {
        // Logs entry code 310001 once, when Unity runs Start for this component.
        cSystem.SetBehaviorLog(310001, "チャレンジ：遷移", false);

    }

    /// <summary>
    /// Set by DestroyStart and cleared by DestroyItem once the fade reaches zero; while it is true,
    /// Update steps the fade every frame.
    /// </summary>
    private bool alpha_change = false;
    /// <summary>
    /// Current opacity for the fade. It is lowered by 0.2 per step from 1 and reset to 1 when the
    /// fade finishes.
    /// </summary>
    private float alpha = 1f;
    /// <summary>
    /// The fade is tied to frame count rather than time: each frame drops alpha by 0.2, so it lasts
    /// about five frames whatever the frame duration.
    /// </summary>
    void Update() {
        if (alpha_change) {
            DestroyItem();
        }
    }
    [SerializeField]
    private GameObject PFB_Mission;
    [SerializeField]
    private cGamePlay gameplay;

    /// <summary>
    /// Takes the level from the part of this object's name after the last underscore. For example,
    /// "Level_12" gives 12, and a name with no underscore such as "7" is parsed whole. A
    /// non-numeric tail makes Int32.Parse throw before anything is stored.
    /// </summary>
    public void OnGetButtonNum() {
        string data = gameObject.name;
        string[] stage_num = data.Split('_');
        int level = Int32.Parse(stage_num[stage_num.Length - 1]);
        if (gameplay != null) {
            // Writes through ChallengeMission, which cGamePlay creates in its Start, so that Start
            // must have run before this button is pressed.
            gameplay.ChallengeMission.mission_level = level;
            cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputLevel = level;
        }
        cSystem.SetBehaviorLog(310002, "チャレンジ：レベル_level[" + level + "]", false);


        cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");
    }


    /// <summary>
    /// Only raises the flag; the fade itself runs in Update on following frames. Calling this again
    /// mid-fade does not restart alpha.
    /// </summary>
    public void DestroyStart() {
        alpha_change = true;
    }
    //透明化
    public void DestroyItem() {

        // Alpha is lowered before the check, so the first call already draws at 0.8. The step that
        // reaches zero or below goes to the reset branch instead of drawing.
        alpha -= 0.2f;

        // Looks up every active object tagged "level" in the whole scene each frame, not only
        // children of this list.
        GameObject[] list = GameObject.FindGameObjectsWithTag("level");
        if (alpha > 0f) {

            foreach (GameObject item in list) {
                Graphic[] graphic_list = item.GetComponentsInChildren<Graphic>();
                foreach (Graphic child in graphic_list) {
                    // Keeps each graphic's RGB values and replaces only its alpha.
                    Color color = new Color(child.color.r, child.color.g, child.color.b, alpha);

                    // Graphics that also carry a cText get its Alpha set to the same value as the
                    // Graphic color.
                    cText Text = child.GetComponent<cText>();
                    if (Text != null) {
                        Text.Alpha = alpha;
                    }
                    child.color = color;
                }
            }
        }
        else {
            // Resetting alpha and the flag first means the graphics below are restored to full
            // opacity and Update stops calling. The transition then starts with the items visible,
            // and a later DestroyStart fades from 1 again.
            alpha = 1f;
            alpha_change = false;

            //遷移はここで行う
            foreach (GameObject item in list) {
                Graphic[] graphic_list = item.GetComponentsInChildren<Graphic>();
                foreach (Graphic child in graphic_list) {

                    Color color = new Color(child.color.r, child.color.g, child.color.b, alpha);
                    cText Text = child.GetComponent<cText>();
                    if (Text != null) {
                        Text.Alpha = alpha;
                    }
                    child.color = color;
                }

            }
            cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");
        }

    }

    public void ListChange() {

        // Unity defers Destroy to the end of the frame, so childCount does not shrink during this
        // loop and every old row is reached. The old rows stay alongside the rebuilt ones until
        // the frame ends.
        for (int i = 0; i < transform.childCount; i++) {

            Destroy(transform.GetChild(i).gameObject);
        }
        ChallengList();
    }

    //すべてのリスト化
    public void ChallengeList() {
        // Number of saved challenge records. The walk below treats them as ordered and reads
        // challenge_mission_data up to this count.
        int Mission = cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum;
        int ClearMission = 0;

        // Level id of the last counted record, -1 before any. It lets a run of records with the
        // same level be counted once.
        int challengeMissionLevelID = -1;
        bool clearButtonNot = false;

        // Counts distinct consecutive levels up to the first unfinished record. Example with saved
        // levels 1 Clear, 1 Clear, 2 Clear, 2 not cleared: the first record counts (1), the second
        // is skipped as the same level, and the third counts (2). The fourth is unfinished but
        // shares level 2, so nothing is added and the walk stops with ClearMission = 2.
        for (int i = 0; i < Mission; i++) {
            var challengeMissionSaveData=cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
            var Experience = false;
            // Level ids of 2000 or more, except 5000 to 6999, end the walk here uncounted, so
            // every later record is ignored as well.
            if (challengeMissionSaveData.challenge_mission_level_id >= 2000
                && (5000 > challengeMissionSaveData.challenge_mission_level_id || challengeMissionSaveData.challenge_mission_level_id >= 7000)) {
                Experience = true;
            }

            if (Experience) {
                break;
            }

            // An unfinished record stops the walk and also blocks the extra row below; its level
            // counts only when it differs from the previous counted level.
            if (challengeMissionSaveData.challenge_mission_status != (int)ChallengeStatus.Clear) {
                clearButtonNot = true;
                if (challengeMissionLevelID != challengeMissionSaveData.challenge_mission_level_id && !Experience) {
                    ClearMission++;
                }
                break;
            }
            else if (challengeMissionLevelID == challengeMissionSaveData.challenge_mission_level_id) {
                continue;
            }

            if (!Experience) {
                ClearMission++;
            }
            challengeMissionLevelID = challengeMissionSaveData.challenge_mission_level_id;
        }

        // One more row is added when every record walked is cleared and the next master entry has
        // a level id under 1000 that differs from the last saved record. With no saved records
        // there is no last record to compare, so the row is added.
        if (cSystem.DatabaseMgr.GetChallengeId(Mission + 1) != null && !clearButtonNot && cSystem.DatabaseMgr.GetChallengeId(Mission + 1).challenge_mission_level_id < 1000 && (Mission == 0 || cSystem.DatabaseMgr.GetChallengeId(Mission + 1).challenge_mission_level_id != cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[Mission - 1].challenge_mission_level_id)) {
            ClearMission++;
        }
        // Rows are built from the highest counted level down to 1, each named by its level number.
        // With ClearMission = 3, the rows are 3, 2, 1 in child order.
        for (int i = 0; i < ClearMission; i++) {
            // Max is the master mission count for that level; Current counts saved records of that
            // level whose status is 2.
            int Max = cSystem.DatabaseMgr.GetChallengeCnt(ClearMission - i);
            int Current = 0;
            // 総クリア数を取得
            for (int j = 0; j < Mission; j++) {
                if (cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_level_id == ClearMission - i && cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_status == 2) {
                    Current++;
                }
            }

            GameObject Mission_object = Instantiate(PFB_Mission);
            Mission_object.transform.SetParent(transform, false);
            Mission_object.name = (ClearMission - i).ToString();
            Mission_object.SetActive(true);
            Mission_object.GetComponentInChild<Text>("MissionName").text = cSystem.DatabaseMgr.GetChallengeLevelInfo(ClearMission - i).challenge_mission_name;
            Mission_object.GetComponentInChild<Text>("Mission/MissionNum").text = string.Format("{0:D2}/{1:D2}",Current,Max);
            Mission_object.Child("States").SetActive(Current==Max);
            // Levels under 10 use one digit sprite. Higher levels hide MissionLevel and show two
            // digits in Level10; for example, level 12 loads the sprites for 1 and 2.
            if (ClearMission - i < 10) {
                Image image = Mission_object.GetComponentInChild<Image>("MissionLevel");
                Texture2D sp = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + (ClearMission - i)) as Texture2D;
                var mLevel_image = image.GetComponent<Image>();
                // Sprite.Create reads sp.width, so a texture missing from that Resources path
                // leaves sp null and throws here.
                mLevel_image.sprite = Sprite.Create(sp, new Rect(0, 0, sp.width, sp.height), Vector2.zero);
            }
            else {
                Mission_object.Child("MissionLevel").SetActive(false);
                GameObject level10 = Mission_object.Child("Level10");
                level10.SetActive(true);
                Image image_1 = level10.transform.Find("MissionLevel1").GetComponentInChildren<Image>();
                Image image_2 = level10.transform.Find("MissionLevel2").GetComponentInChildren<Image>();
                var level = ClearMission - i;
                int level01 = level / 10;
                int level02 = level % 10;

                Texture2D sp1 = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + level01) as Texture2D;
                var mLevel_image = image_1.GetComponent<Image>();
                mLevel_image.sprite = Sprite.Create(sp1, new Rect(0, 0, sp1.width, sp1.height), Vector2.zero);

                Texture2D sp2 = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + level02) as Texture2D;
                var mLevel_image2 = image_2.GetComponent<Image>();
                mLevel_image2.sprite = Sprite.Create(sp2, new Rect(0, 0, sp2.width, sp2.height), Vector2.zero);
            }
        }

    }

    //すべてのリスト化
    public void ChallengList() {

        // Lists menu-category levels that are open now. Each must pass its day filter and
        // start/end window, and after the first shown level with fewer clears than missions no
        // further rows are added. The list is therefore every cleared open level plus the first
        // unfinished one.
        System.DateTime date = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

        var nomalLevels = cSystem.DatabaseMgr.GetChallengeLevelAll(MISSION.Menu);

        bool clearButtonNot = false;

        int missionNum = 0;
        foreach (var level_info in nomalLevels) {
            System.DateTime startDate = Library.Common.cUnixTimeUtility.ConvertToDateTime(level_info.start_at);
            System.DateTime endDate = Library.Common.cUnixTimeUtility.ConvertToDateTime(level_info.end_at);
            int Max = cSystem.DatabaseMgr.GetChallengeCnt(level_info.challenge_mission_level);
            int Current = 0;

            // Ids 2001 to 2998 show only on the matching cSystem.m_DayType, and ids 3001 to 3998
            // only on the matching day of the month. The bounds are exclusive, so 2000, 2999, 3000
            // and 3999 skip both filters.
            if (2000 < level_info.id && level_info.id < 2999) {

                // 日付を入れる
                if (level_info.week_flag != cSystem.m_DayType) {
                    continue;
                }
            }
            else if (3000 < level_info.id && level_info.id < 3999) {
                //体験ミッションの確認は別途対応
                if (level_info.month_day != date.Day) {
                    continue;
                }
            }


            // Once an unfinished level has been shown, every later level is skipped.
            if (clearButtonNot) {
                continue;
            }

            bool flag = false;
            // The open window is start-inclusive and end-exclusive: a time equal to end_at is
            // treated as closed.
            int ret = date.CompareTo(startDate);
            if (ret > 0 || ret == 0) {
                ret = date.CompareTo(endDate);
                if (ret < 0) {
                    flag = true;
                }
            }

            if (!flag) {
                continue;
            }

            // 総クリア数を取得
            for (int j = 0; j < (int)cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum; j++) {
                int mlevel = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_level_id;
                if (mlevel != level_info.challenge_mission_level) {
                    continue;
                }
                if (cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_status != (int)ChallengeStatus.Clear) {
                    continue;
                }
                Current++;
            }
            // The unfinished level itself is still shown; only the levels after it are suppressed.
            if (Current != Max) {
                clearButtonNot = true;
            }
            // missionNum counts shown rows only, so the badge number is the row's position among
            // displayed levels, not its id.
            missionNum++;
            GameObject Mission_object = (GameObject)Instantiate(PFB_Mission);
            Mission_object.transform.SetParent(transform, false);
            // Each new row moves to the top, so the last level added appears first.
            Mission_object.transform.SetAsFirstSibling();
            Mission_object.gameObject.name = level_info.id.ToString();
            Mission_object.gameObject.SetActive(true);
            Mission_object.gameObject.SetPosition(345, 0, 0);
            Mission_object.GetComponentInChild<Text>("MissionName").text = level_info.challenge_mission_name;
            Mission_object.GetComponentInChild<Text>("Mission/MissionNum").text = string.Format("{0:D2}/{1:D2}", Current, Max);
            Mission_object.Child("States").SetActive(Current == Max);
            // Ids below 2000, or from 5000 to 6999, get a numeric badge; for example, the 12th
            // shown row loads digits 1 and 2. Every other id shows the LevelEX marker instead.
            if (level_info.id < 2000 || (level_info.id >= 5000 && level_info.id < 7000)) {

                if (missionNum < 10) {
                    Mission_object.Child("MissionLevel").SetActive(true);
                    Image image = Mission_object.GetComponentInChild<Image>("MissionLevel");
                    Texture2D sp = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + missionNum) as Texture2D;
                    var mLevel_image = image.GetComponent<Image>();
                    mLevel_image.sprite = Sprite.Create(sp, new Rect(0, 0, sp.width, sp.height), Vector2.zero);
                }
                else {
                    Mission_object.Child("MissionLevel").SetActive(false);
                    GameObject level10 = Mission_object.Child("Level10");
                    level10.SetActive(true);
                    Image image_1 = level10.transform.Find("MissionLevel1").GetComponentInChildren<Image>();
                    Image image_2 = level10.transform.Find("MissionLevel2").GetComponentInChildren<Image>();
                    int level01 = missionNum / 10;
                    int level02 = missionNum % 10;

                    Texture2D sp1 = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + level01) as Texture2D;
                    var mLevel_image = image_1.GetComponent<Image>();
                    mLevel_image.sprite = Sprite.Create(sp1, new Rect(0, 0, sp1.width, sp1.height), Vector2.zero);

                    Texture2D sp2 = Resources.Load("Texture/UI/Graphics/Common/Challenge/num/btn_mission_num_yellow_" + level02) as Texture2D;
                    var mLevel_image2 = image_2.GetComponent<Image>();
                    mLevel_image2.sprite = Sprite.Create(sp2, new Rect(0, 0, sp2.width, sp2.height), Vector2.zero);
                }
            }
            else {
                Mission_object.Child("MissionLevel").SetActive(false);
                Mission_object.Child("LevelEX").SetActive(true);
            }

        }

    }

    public void EXChallengeList() {
        // Collects the 3000, 2000 and 4000 level lists in that order. It applies the same day
        // filters, open window and stop-after-first-unfinished rule as ChallengList, but counts
        // clears from ex_challenge_mission_data and gives every row the LevelEX marker.
        List<cServerConnectManager.cChallengeMissionLevelData> exLevels = new List<cServerConnectManager.cChallengeMissionLevelData>();
        exLevels.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList(3000));
        exLevels.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList(2000));
        exLevels.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList(4000));

        System.DateTime date = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

        // Shared across all three merged lists, so an unfinished level from the 3000 list also
        // stops rows from the 2000 and 4000 lists.
        bool clearButtonNot = false;

        foreach (var level_info in exLevels) {

            // Only menu-category entries are listed; all others are skipped before any count.
            if (level_info.mission_category != MISSION.Menu)
            {
                continue;
            }

            System.DateTime startDate = Library.Common.cUnixTimeUtility.ConvertToDateTime(level_info.start_at);
            System.DateTime endDate = Library.Common.cUnixTimeUtility.ConvertToDateTime(level_info.end_at);
            int Max = cSystem.DatabaseMgr.GetChallengeCnt(level_info.challenge_mission_level);
            int Current = 0;


            if (2000 < level_info.id && level_info.id < 2999) {

                // 日付を入れる
                if (level_info.week_flag != cSystem.m_DayType) {
                    continue;
                }
            }
            else if (3000 < level_info.id && level_info.id < 3999) {
                //体験ミッションの確認は別途対応
                if (level_info.month_day != date.Day) {
                    continue;
                }
            }


            if (clearButtonNot) {
                continue;
            }

            bool flag = false;
            int ret = date.CompareTo(startDate);
            if (ret > 0 || ret == 0) {
                ret = date.CompareTo(endDate);
                if (ret < 0) {
                    flag = true;
                }
            }

            if (!flag) {
                continue;
            }

            // 総クリア数を取得
            for (int j = 0; j < (int)cSystem.PrefMgr.GameData.ChallengeInfo.ExChallengeMissionNum; j++) {
                int mlevel = cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[j].challenge_mission_level_id;
                if (mlevel != level_info.challenge_mission_level) {
                    continue;
                }
                if (cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[j].challenge_mission_status != (int)ChallengeStatus.Clear) {
                    continue;
                }
                Current++;
            }
            if (Current != Max) {
                clearButtonNot = true;
            }

            GameObject Mission_object = (GameObject)Instantiate(PFB_Mission);
            Mission_object.transform.SetParent(transform, false);
            Mission_object.transform.SetAsFirstSibling();
            Mission_object.gameObject.name = level_info.id.ToString();
            Mission_object.gameObject.SetActive(true);
            Mission_object.gameObject.SetPosition(345, 0, 0);
            Mission_object.GetComponentInChild<Text>("MissionName").text = level_info.challenge_mission_name;
            Mission_object.GetComponentInChild<Text>("Mission/MissionNum").text = string.Format("{0:D2}/{1:D2}", Current, Max);

            Mission_object.Child("MissionLevel").SetActive(false);
            Mission_object.Child("LevelEX").SetActive(true);
            Mission_object.Child("States").SetActive(Current==Max);

        }

    }

    public void EventMissionList() {
        // Builds a row for each level in list 0 with no date, day or progress filtering. Current
        // is not incremented, so every row reads 00/Max and States shows only when Max is 0.
        foreach (var level_info in cSystem.DatabaseMgr.GetChallengeLevelList(0)) {
            int Max = cSystem.DatabaseMgr.GetChallengeCnt(level_info.challenge_mission_level);
            int Current = 0;


            GameObject Mission_object = (GameObject)Instantiate(PFB_Mission);
            Mission_object.transform.SetParent(transform, false);
            Mission_object.transform.SetAsFirstSibling();
            Mission_object.gameObject.name = level_info.id.ToString();
            Mission_object.gameObject.SetActive(true);
            Mission_object.GetComponentInChild<Text>("MissionName").text = level_info.challenge_mission_name;
            Mission_object.GetComponentInChild<Text>("Mission/MissionNum").text = string.Format("{0:D2}/{1:D2}", Current, Max);
            Mission_object.Child("States").SetActive(Current==Max);

        }
    }


    /// <summary>
    /// One level entry paired with its master mission count and the player's cleared count, as
    /// collected by pickupLevel.
    /// </summary>
    public struct DescLevel{
        public cServerConnectManager.cChallengeMissionLevelData data;
        public int numMax;
        public int numClear;
    }

    /// <summary>
    /// Returns the levels of the given list in order, up to and including the first one whose
    /// cleared count is below its total. Clears are counted from the passed save rather than the
    /// global one. Example with totals 3, 3, 3 and clears 3, 1, 0: the result holds the first two
    /// entries and stops.
    /// </summary>
    public List<DescLevel> pickupLevel(int level, cPreferenceManager.cGameDataInfo.cChallengeMission usrSave){

        List<DescLevel> dest = new List<DescLevel>(); 
        
        var levelList = cSystem.DatabaseMgr.GetChallengeLevelList(level);

        foreach (var level_info in levelList) {
            int Max = cSystem.DatabaseMgr.GetChallengeCnt(level_info.challenge_mission_level);
            int Current = 0;

            // 総クリア数を取得
            for (int j = 0; j < (int)usrSave.ChallengeMissionNum; j++) {
                var item = usrSave.challenge_mission_data[j];
                int mlevel = item.challenge_mission_level_id;
                if (mlevel != level_info.challenge_mission_level) {
                    continue;
                }
                if (item.challenge_mission_status != (int)ChallengeStatus.Clear) {
                    continue;
                }
                Current++;
            }
            DescLevel desc;
            desc.data = level_info;
            desc.numMax = Max;
            desc.numClear = Current;
            dest.Add( desc );
            if (Current != Max) {
                break;
            }
        }
        
        return dest;
    }

    /// <summary>
    /// Builds rows from pickupLevel's result. SetAsFirstSibling reverses the order, so the
    /// unfinished level, which is last in the list, ends up at the top.
    /// </summary>
    public void SetList(int level, cPreferenceManager.cGameDataInfo.cChallengeMission usrSave){

        
        var descList = pickupLevel( level, usrSave );

        for( int i=0; i<descList.Count; ++i ){
            var data = descList[i];
            bool comp = data.numClear == data.numMax;
            GameObject Mission_object = Instantiate(PFB_Mission);
            Mission_object.transform.SetParent(transform, false);
            Mission_object.transform.SetAsFirstSibling();
            Mission_object.name = data.data.id.ToString();
            Mission_object.SetActive(true);
            Mission_object.GetComponentInChild<Text>("MissionName").text = data.data.challenge_mission_name;
            Mission_object.GetComponentInChild<Text>("Mission/MissionNum").text = string.Format("{0:D2}/{1:D2}", data.numClear, data.numMax);
            Mission_object.Child("States").SetActive( comp );
        }

    }

}
