/*
 * Holds the challenge selection state shared with the challenge list and handles buttons that pick
 * a level or mission by their object name before triggering the scene transition. Start creates a
 * fresh cGameChallenge, so ChallengeMission stays null until it runs and any earlier choice is
 * replaced by defaults.
 */
using UnityEngine;


public class cGamePlay : cActor {
    //------------------------------------------------------

    public cGameChallenge ChallengeMission { get; set; }

    //--------------------------------------------------
    //コンストラクタ
    //--------------------------------------------------

    public sealed class cGameChallenge {

        /// <summary>
        /// Level and mission start at -1, outside the 0-based range OnGetChallengeLevel writes, and
        /// 15 level names are checked by default.
        /// </summary>
        public cGameChallenge() {
            mission_level = -1;
            stage_level_num = 15;
            mission_select = -1;
        }
        //-------------------------------------------------------------
        // ミッションレベルID
        //-------------------------------------------------------------
        public int mission_level { set; get; }

        //-------------------------------------------------------------
        // チャレンジミッションがループする数
        //-------------------------------------------------------------
        public int stage_level_num { set; get; }

        //--------------------------------------------------
        //選択したチャレンジミッションの番号
        //--------------------------------------------------
        public int mission_select { set; get; }


    }

    //--------------------------------------------------
    //Unity:Start
    //--------------------------------------------------
    protected override void Start() {

        InitChallengeMission();


    }

    //--------------------------------------------------
    //チャレンジミッションのレベル(0-)
    //--------------------------------------------------
    public void OnGetChallengeLevel() {

        string objName = gameObject.name;

        // Matches names Challenge0 up to Challenge{stage_level_num-1}. For example, "Challenge3"
        // stores level 3 and transitions, while any other name does nothing.
        for (int i = 0; i < ChallengeMission.stage_level_num; i++) {
            if (objName == "Challenge" + i) {
                ChallengeMission.mission_level = i;




                cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");

                break;

            }
        }


    }




    //--------------------------------------------------
    //ミッション選択
    //--------------------------------------------------
    public void OnGetChallengeMission() {

        string objName = gameObject.name;

        // Only GoChallenge0 to GoChallenge2 trigger the transition; mission_select is left
        // unchanged here.
        for (int i = 0; i < 3; i++) {
            if (objName == "GoChallenge" + i) {

                cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");
                break;
            }
        }
    }


    //--------------------------------------------------
    //チャレンジミッションのデータを初期化する
    //--------------------------------------------------
    public void InitChallengeMission() {
        ChallengeMission = new cGameChallenge();
    }

}
