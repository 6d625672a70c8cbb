/*
 * Builds a two-level challenge menu that is driven by a PlayMaker state machine. ChapterCreate
 * makes one button for each open challenge level. OnGetButtonNum stores the chosen level id and
 * fades the lists out. EpisodeCreate then fills the mission list for that level, and
 * OnGetEpisodeButtonNum with SetSelectDetail copies the chosen mission into a popup. Each finished
 * step calls TransitionFSM("TRANSITION") so the state machine moves on. Starting a mission checks
 * stamina, offers recovery by item or IC, and then waits in Action_ChallengeStart until Notify
 * stores the server reply in m_ConnectInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;
using Library.Common;

/// <summary>
/// Scene controller derived from cScene. Start and Update call the base versions first, so the base
/// scene keeps running its own setup and per-frame work.
/// </summary>
public class cSceneChallengeList : cScene {
	[Header("ChallengeLevel")]
	[SerializeField]
	GameObject PFB_ChallengeLevel;			// 難易度のチャレンジボタン接続プレハブ
	[SerializeField]
	GameObject PFB_StoryButton;
	[SerializeField]
	Transform m_tfChallengeLevelView;

	[Header("ChallengeMission")]
	[SerializeField]
	GameObject PFB_ChallengeMission;		// チャレンジミッションボタン接続プレハブ
	[SerializeField]
	Transform m_tfChallengeMissionScrollView;		// ミッションリスト
	[SerializeField]
	GameObject m_goPopupSelect;

	[Header("ChallegeMissionバナー")]
	[SerializeField]
	Transform m_tfMissionLevelParent;			// サイドに表示するバナー


	[Header("チュートリアル関連")]
	[SerializeField][Tooltip("操作クラス")]
	private cLobbyTutorialController m_TutorialController;

	#region // サーバー関連
	/// <summary>
	/// Holds the latest server reply that Notify writes. Action_ChallengeStart reads it, and Reset
	/// clears Data so the next check waits for a fresh reply.
	/// </summary>
	private cConnectInfo m_ConnectInfo = new cConnectInfo();

	/// <summary>
	/// -1 means no coroutine is running. Otherwise it holds the id returned by PlayCoroutine, which
	/// IsFirstActionCoroutine is asked about.
	/// </summary>
	private int m_NowCoroutineId = -1;		// 現在動作中のコルーチンのID (コルーチン管理で必要)
	/// <summary>
	/// When true, the next Action_ChallengeStart call sends the start request. It is cleared right
	/// after sending and set again when the step completes or is retried after stamina recovery.
	/// </summary>
	private bool m_FsmInvokeInit = true;

	/// <summary>
	/// Small holder for one connection result: its type, its payload, and a connected flag.
	/// </summary>
	private sealed class cConnectInfo {
		public cConnectInfo() {
			Reset();
		}

		public cServerConnectManager.eConnectType Type { get; set; }
		public object Data { get; set; }
		public bool IsConnect { get; set; }

		/// <summary>
		/// Clearing Data is what makes Action_ChallengeStart return false again until a new reply
		/// comes in. IsConnect goes back to true.
		/// </summary>
		public void Reset() {
			Data = null;
			IsConnect = true;
		}
	}
	#endregion

	/// <summary>
	/// The EffectItem instance that SetSelectDetail creates when the mission has boost or effect
	/// conditions. OnEffectItemDestroy removes it.
	/// </summary>
	GameObject EffectItem;

	// モデル取得完了フラグ
	bool challengelevel_create_end = false;
	bool challengemission_create_end = false;
	/// <summary>
	/// Level id parsed from the pressed level button's name. EpisodeCreate, SetSelectDetail and the
	/// start request read it.
	/// </summary>
	int challengelevel_num;
	/// <summary>
	/// Mission id parsed from the pressed mission row's name. It is paired with challengelevel_num
	/// for every mission lookup.
	/// </summary>
	int challengemission_num;

	/// <summary>
	/// Loaded in Start. The play methods skip playback if a load gave null.
	/// </summary>
	GameObject m_SoundPrefabOk;
	GameObject m_SoundPrefabCancel;

	/// <summary>
	/// Expected load count. Each AssetBundleLoadStart call adds one, and each story banner load
	/// callback in ChapterCreate adds one to asset_bundle_finish. When the two are equal,
	/// CheckAssetBundleEnd fires a single transition.
	/// </summary>
	int asset_bundle_cnt;
	int asset_bundle_finish;
	bool asset_bundle_load;

	cUISetting m_UpdownUI;

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		//エリア2の場合はチュートリアル操作クラスを差し替える
		if(cSystem.PrefMgr.UserData.Basic.AreaType == 1)
		{
			// Replaces the serialized tutorial controller with the one under the TutorialArea2
			// child, so OnCheckTutorial below works on the area 2 controller.
			m_TutorialController = this.transform.Find("TutorialArea2").GetComponent<cLobbyTutorialController>();
		}
		//***** 行動ログ記録 *****	
		cSystem.SetBehaviorLog(310001,"チャレンジ：遷移", false);

		// SE再生用オブジェクトの生成
		m_SoundPrefabOk = Resources.Load ("Prefab/Audio/SE/se1") as GameObject;
		// Resources.Load returns null for a missing path. The as-cast then leaves null, which
		// OnPlaySE and OnPlaySECancel check for.
		m_SoundPrefabCancel = Resources.Load ("Prefab/Audio/SE/se2") as GameObject;

		// 上下UIの検索
		var up_down = GameObject.Find ("UpdownUI");
		// Reuses an UpdownUI object already in the hierarchy if there is one; otherwise it
		// instantiates the prefab. Either way the cUISetting is taken from a child that is also
		// named UpdownUI.
		if(up_down == null) {
			up_down = GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
		}
		m_UpdownUI = up_down.transform.Find("UpdownUI").GetComponent<cUISetting> ();

		// Tutorial state is checked before any data is fetched, so the tutorial can start while
		// the challenge data is still loading.
		OnCheckTutorial();

		// 初回アクセス時のみデータを取得にいく
		if(cSystem.PrefMgr.GameData.ChallengeInfo == null)
		{
			// ChapterCreate reads GameData.ChallengeInfo, so it must be filled first. The server
			// reply reaches Notify's GetChallengeMissionInfo case, which stores it and then makes
			// the same TransitionFSM call as the else branch.
			cSystem.ServerMgr.Connect_GetChallengeMissionInfo (this, cSystem.PrefMgr.UserData.Basic.UserId);
		}
		else
		{
			TransitionFSM ("TRANSITION");
		}

	}

	// Update is called once per frame
	protected override void Update () 
	{
		base.Update ();
		// Runs every frame, but only acts while asset_bundle_load is set.
		CheckAssetBundleEnd();

		// The fade moves one step per frame, so its length depends on the frame rate.
		if (alpha_change) {
			ChapterAlphaChange ();
		}

	}

	/// <summary>
	/// Each call adds one expected load and arms the completion check in CheckAssetBundleEnd.
	/// </summary>
	public void AssetBundleLoadStart(){
		asset_bundle_cnt ++;
		asset_bundle_load = true;
	}

	public void CheckAssetBundleEnd(){
		if(asset_bundle_load){
			// Example: two AssetBundleLoadStart calls set cnt to 2. Two banner callbacks raise
			// finish to 2. The next Update then zeroes all three fields and sends TRANSITION once.
			if (asset_bundle_cnt == asset_bundle_finish) {

				asset_bundle_cnt = 0;
				asset_bundle_finish = 0;
				asset_bundle_load = false;

				TransitionFSM ("TRANSITION");	
			}
		}
	}

	// 章ボタン生成
	public void ChapterCreate(){
		
		// When the level buttons already exist, for example on coming back from the mission list,
		// nothing is rebuilt and the state machine simply moves on.
		if (challengelevel_create_end) {
			TransitionFSM("TRANSITION");
			return;
		}

		// Levels are handled in the order returned. Each button is inserted as first sibling, so
		// the last level created appears first in the view.
		var map = cSystem.DatabaseMgr.GetChallengeLevelAll(MISSION.Menu);
		System.DateTime nowtime = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);
		
		// Once a shown level is found not fully cleared, every later level passes this check and
		// is skipped. The uncleared level itself is still shown. Levels hidden by the date filters
		// never set it.
		bool break_switch = false;
		int now_chapter = 0;

		// The atlas is loaded once. mission_Lv_base02 replaces the prefab's sprite on cleared
		// levels.
		var sponces	 = Resources.LoadAll<Sprite>("Texture/UI/atlas/MissionUI");
		var buttonSprite = System.Array.Find(sponces, sprite => sprite.name.Equals("mission_Lv_base01"));

		foreach(var challenge_level in map) {
			System.DateTime start_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(challenge_level.start_at);
			System.DateTime end_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(challenge_level.end_at);

			// Number of cleared missions needed to count the level as done. Level 1 is fixed at 2,
			// whatever the database count.
			int mission_mum = cSystem.DatabaseMgr.GetChallengeCnt (challenge_level.challenge_mission_level);
			if (challenge_level.challenge_mission_level == 1) {
				mission_mum = 2;
			}

			int isNewAreaClearNum = 0;
			int isNewArea = 0;


			//2000__2999 << この範囲は○曜日で決まる
			//3000__3999 << この範囲は○日で決まる			
			if(2000 < challenge_level.id && challenge_level.id < 2999){
				//曜日が違う場合は次へ
				if(challenge_level.week_flag != cSystem.m_DayType)      continue;
			}
			else if(3000 < challenge_level.id && challenge_level.id < 3999){
				//日にちが違う場合は次へ
				if(challenge_level.month_day != nowtime.Day)        continue;
			}


			//チャプター開放制限
			if(break_switch) continue;


			//開催期限
			bool time_open = false;
			// The open window includes start_at and excludes end_at: a level is shown at exactly
			// start_at but hidden at exactly end_at.
			int compare = nowtime.CompareTo(start_time);
			if(compare > 0 || compare == 0){
				compare = nowtime.CompareTo(end_time);
				if(compare < 0){
					time_open = true;
				}
			}
			if(!time_open) continue;

			//ミッションクリア状態確認
			for (int i = 0; i < cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum; i++) {
				// Counts the records for this level whose status is 2. For level 1, mission ids
				// below 100 and ids of 100 or more are counted apart, and which group counts as
				// the player's own depends on AreaType. Other levels count every cleared record.
				int chapter_id   = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id;

				if(chapter_id != challenge_level.challenge_mission_level)   continue;
				if(cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_status != 2) continue;

				if(challenge_level.challenge_mission_level == 1){
					if(cSystem.PrefMgr.UserData.Basic.AreaType == 0){ //駅員
						if(cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id < 100)
						isNewAreaClearNum ++;
						else
						isNewArea ++;
					}else{ //運転士
						if(cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id >= 100)
						isNewAreaClearNum ++;
						else
						isNewArea ++;
					}
				}else{
					isNewAreaClearNum ++;
				}

			}
			
			bool allClear = false;

			// Example: level 1, AreaType 0, cleared records with ids 1 and 2 give
			// isNewAreaClearNum 2, which is at least 2, so the level is all clear. With only id 1
			// cleared, break_switch is set; this button is still made and later levels are
			// skipped.
			if (isNewAreaClearNum >= mission_mum) {
				allClear = true;
			} else if (isNewArea >= mission_mum) {
				allClear = true;
			} else {
				break_switch = true;
			}


			// Counts only the levels actually shown. Chapter numbers and the story banner index
			// therefore follow display order, not level ids.
			now_chapter++;

			GameObject prefab = PFB_ChallengeLevel;

			if (challenge_level.id > 100000) {
				prefab = PFB_StoryButton;
			}

			var item = GameObject.Instantiate(prefab) as GameObject;
			item.transform.SetParent(m_tfChallengeLevelView, false);
			item.transform.SetAsFirstSibling();
			// OnGetButtonNum parses this name back with int.Parse, so the name must stay the plain
			// numeric id.
			item.name = challenge_level.id.ToString();
			item.gameObject.SetActive(true);
			item.SetPosition( 345f, 0f, 0f );

			if (challenge_level.id > 100000) {
				// Banner asset name from the display count, zero-padded to three digits. The third
				// shown level gives 002. OnGetButtonNum builds the same name from the id instead
				// (id 100003 gives 002).
				var Graphic = cGraphicAutoBind.Create(item, "storybnr/st_senariolist_" + ((now_chapter-1).ToString ("D3")),"st_senariolist_" + ((now_chapter-1).ToString ("D3")));
				// Each finished banner load raises asset_bundle_finish, which CheckAssetBundleEnd
				// compares with the count from AssetBundleLoadStart.
				Graphic.OnLoadFinished = () =>
				{
					item.GetComponent <Graphic>().SetNativeSize();
					asset_bundle_finish++;
				};	
			} else {
				
				var missionName  = item.GetComponentInChild <Text>("MissionName");
				missionName.text = challenge_level.challenge_mission_name;

				var mission		 = item.GetComponentInChild <Text>("Mission/MissionNum");
				// Example: one cleared of two gives "01/02". The numerator is always
				// isNewAreaClearNum, even when allClear came from the isNewArea count.
				mission.text	 = string.Format("{0:D2}/{1:D2}", isNewAreaClearNum, mission_mum);

				var isState		 = item.Child("States");
				isState.SetActive(allClear);
				if(allClear){
					item.GetComponent <Image>().sprite = System.Array.Find(sponces, sprite => sprite.name.Equals("mission_Lv_base02"));
				}

				//章数字反映
				if(challenge_level.id < 2000 || (5000 <= challenge_level.id && challenge_level.id < 7000)) {
					// 通常モードの場合
					var missionLevel = item.GetComponentInChild<Text>("MissionLevel");
					// Ids below 2000, and ids from 5000 to 6999, show the running chapter count.
					// Every other id, including the weekday and day-of-month ranges, shows EX.
					missionLevel.Text(now_chapter);
				} else {
					// ノンストップは EX 固定
					var missionLevel = item.GetComponentInChild<Text>("MissionLevel");
					missionLevel.text = "EX";
				}

			}
		}
		
		// Marks the buttons as built, so a later call takes the early return at the top.
		challengelevel_create_end = true;
		TransitionFSM("TRANSITION");
	}

	//ボタン名からボタン番号取得
	public void OnGetButtonNum(GameObject button){
		
		string name = button.name;
		// int.Parse throws FormatException if the button name is not a plain integer.
		int id	 	= int.Parse(name);
		
		challengelevel_num = id;
		// The transition to the mission list is not sent here. ChapterAlphaChange sends it once
		// the fade reaches zero.
		AlphaChange ();

		if (id > 100000) {
			var button_reset = m_tfMissionLevelParent.Child("ChallengeButton");
			button_reset.SafeSetActivate(false);
			var story_info = m_tfMissionLevelParent.Child("StoryBnr");
			story_info.SafeSetActivate(true);

			// Example: id 100003 gives 100003 - 100000 - 1 = 2, formatted as 002, matching the
			// banner name in ChapterCreate.
			string number = (id - 100000 - 1).ToString ("D3");
			var graphic = cGraphicAutoBind.Create(story_info, "storybnr/st_senariolist_" + number,"st_senariolist_" + number);
			graphic.OnLoadFinished = () =>
			{
				story_info.GetComponent <Graphic>().SetNativeSize();
			};
		} else {
			var info_child = m_tfMissionLevelParent.Child("ChallengeButton");
			// The side banner shows the pressed button's sprite, texts and cleared mark, so it
			// always matches what was tapped.
			info_child.GetComponent <Image>().sprite = button.GetComponent <Image>().sprite;
			info_child.GetComponentInChild <Text>("Mission/MissionNum").text = button.GetComponentInChild <Text>("Mission/MissionNum").text;
			info_child.GetComponentInChild <Text>("MissionName").text = button.GetComponentInChild <Text>("MissionName").text;
			info_child.GetComponentInChild <Text>("MissionLevel").text = button.GetComponentInChild <Text>("MissionLevel").text;

			var info_child_img = info_child.Child("States");
			info_child_img.SafeSetActivate(button.Child("States").activeSelf);
		}
	}

	//フェード用
	bool alpha_change = false;
	float alpha = 1.0f;
	public void AlphaChange(){
		alpha_change = true;
	}

	public void ChapterAlphaChange(){
		// Lowers alpha by 0.1 each frame starting from 1.0. It drops below zero after about ten or
		// eleven frames.
		alpha -= 0.1f;
		m_tfChallengeLevelView.GetComponent <CanvasGroup> ().alpha = alpha;
		m_tfChallengeMissionScrollView.GetComponent <CanvasGroup> ().alpha = alpha;

		// Alpha is put back to 1 before the transition, so both lists are fully visible again when
		// they are next filled.
		if(alpha < 0.0f){
			alpha = 1.0f;
			alpha_change = false;
			m_tfChallengeLevelView.GetComponent <CanvasGroup> ().alpha = alpha;
			m_tfChallengeMissionScrollView.GetComponent <CanvasGroup> ().alpha = alpha;
			
			TransitionFSM("TRANSITION");
		}
	}


	//設定したチャプターのミッション生成
	public void EpisodeCreate(){

		// All missions of the chosen level, taken from challengelevel_num set by OnGetButtonNum.
		var map = cSystem.DatabaseMgr.ChallengeLevelAll(challengelevel_num);

		int now_chapter = 0;

		// Once set, the next pass of the loop breaks. The list then shows the missions up to and
		// including the first one not yet cleared.
		bool break_switch = false;
		System.DateTime nowtime = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

		foreach(var challenge in map) {
			
			System.DateTime start_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(challenge.start_at);
			System.DateTime end_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(challenge.end_at);

			//チャプター開放制限
			if(break_switch) break;

			//チュートリアル
			if (challengelevel_num == 1) {
				// For level 1, AreaType 0 ends the list at the first mission with an id of 100 or
				// more, and other areas skip ids below 100. This mirrors the split ChapterCreate
				// uses when counting level 1 clears.
				if (cSystem.PrefMgr.UserData.Basic.AreaType == 0) {
					if (challenge.challenge_mission_id >= 100){
						break;	
					}
				} else {
					if (challenge.challenge_mission_id < 100){
						continue;
					}
				}
			}		

			//開催期限
			bool time_open = false;
			// Same window rule as ChapterCreate: start inclusive, end exclusive.
			int compare = nowtime.CompareTo(start_time);
			if(compare > 0 || compare == 0){
				compare = nowtime.CompareTo(end_time);
				if(compare < 0){
					time_open = true;
				}
			}
			if(!time_open) continue;

			//ミッションクリア状態取得
			int myself_num = cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum;
			// A record for this mission with a status other than 2 sets break_switch. The inner
			// break leaves only this scan, so the mission is still shown and the outer loop stops
			// on its next pass.
			if(myself_num != 0){
				for (int i = 0; i < myself_num; i++) {
					var save_item = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
					if( save_item.challenge_mission_level_id == challengelevel_num && save_item.challenge_mission_id == challenge.challenge_mission_id ){
						if(save_item.challenge_mission_status != 2){
							break_switch = true;
							break;
						}
					}
				}
			}

			now_chapter++;

			var item_mission = GameObject.Instantiate(PFB_ChallengeMission) as GameObject;
			item_mission.transform.SetParent(m_tfChallengeMissionScrollView, false);
			item_mission.transform.SetAsFirstSibling();
			// OnGetEpisodeButtonNum parses this name back into challengemission_num.
			item_mission.name = challenge.challenge_mission_id.ToString();

			// Unity raises an error when a tag not defined in the project's tag list is assigned,
			// so "challenge" must exist there.
			item_mission.tag = "challenge";
			item_mission.gameObject.SetActive(true);

			//リストタイトル情報更地
			{
				string level_text = string.Empty;
				// Example: level 1203, third mission shown, gives "3-3". Levels outside the normal
				// ranges get an empty label.
				if ( challengelevel_num < 2000 || ( 5000 <= challengelevel_num && challengelevel_num < 7000 ) ) {
					level_text = string.Format("{0}-{1}",challengelevel_num % 100,now_chapter);
				}

				item_mission.GetComponentInChild <Text>("MissionLevel").text = level_text;				//章：LEVEL
				item_mission.GetComponentInChild <Text>("Purpose/MissionName").text = challenge.challenge_mission_title;	//タイトル
				item_mission.GetComponentInChild <Text>("Purpose/TrunBack/Turn").Text( challenge.mission_turn  );			//ターン制限
				item_mission.GetComponentInChild <Text>("Purpose/NumberLimitBack/Number").Text( challenge.npc_user_num );	//乗客上限
				item_mission.GetComponentInChild <Text>("StaminaConsumption/Stamina").Text( challenge.mission_stamina );	//スタミナ
			}
			{
				//メッセージ変更
				item_mission.GetComponentInChild <Text>("Purpose/ClearingConditionsBack/Clearing").text = challenge.challenge_mission_description;
				//アイテムnullチェック ※ここより下に記載しないで下さい。
				SetContentItemInfo(item_mission, "Purpose/Clearing/ClearItem", "Purpose/Clearing/Text", challenge.clear_reward_present_id);

				// Reads the RawImage state that SetContentItemInfo left. Types 1 to 3, 6 and 7
				// enable it, type 4 disables it, and type 5 or an unknown type keeps the prefab's
				// state.
				bool is_reword = item_mission.GetComponentInChild<RawImage>("Purpose/Clearing/ClearItem").enabled;
				//画像がnullだったらアイテム項目を非表示にする
				item_mission.transform.Find( "Purpose/Clearing/ClearItem"       ).gameObject.SetActive( is_reword );
				item_mission.transform.Find( "Purpose/Clearing/Seperator"       ).gameObject.SetActive( is_reword );

				// The deadline text is the raw end_at string, shown without reformatting.
				if( MISSION.is期間表示(challenge) ) {
					item_mission.Child("Deadline").SetActive(true);
					item_mission.GetComponentInChild<Text>("Deadline/DeadlineNum").text = challenge.end_at;
				}

			}

			//ステータス変更
			UnityEngine.Events.UnityAction isStatus = () => {
				item_mission.Child("State/New").SafeSetActivate(true);
				item_mission.Child("State/Clear").SafeSetActivate(false);
			};
			GameObject isCheck_mark = item_mission.Child("CheckBox/CheckMark");
			GameObject isCheck_img = item_mission.Child("State");
			//チェックマークを立て項目削除or画像変更
			bool break_switch_2 = false;
			var myself_status = 0;
			// Finds this mission's record. myself_status takes the record's status even when it is
			// not 2. Only a cleared record turns on the check mark and State image.
			for (int i = 0; i < myself_num; i++) {
				var myself_item = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
				if(myself_item.challenge_mission_level_id != challengelevel_num)      continue;
				if(myself_item.challenge_mission_id != challenge.challenge_mission_id) continue;
				myself_status = myself_item.challenge_mission_status;
				if(myself_item.challenge_mission_status != 2)                         continue;
				isCheck_mark.SafeSetActivate(true);
				isCheck_img.SafeSetActivate(true);
				break_switch_2 = true;
				break;
			}
			//未クリアならここで打ち切り
			if(!break_switch_2){
				// A mission with no cleared record, or with no record at all, ends the list after
				// this row.
				break_switch = true;
			}
			//新規NG
			if(myself_status == (int)ChallengeStatus.Initial){				//ミッション未達成
				// myself_status starts at 0, so a mission with no record also takes this branch if
				// Initial has the value 0.
				isCheck_img.SafeSetActivate(true);
				isStatus();
			}

			//!!!クライアント側ではstatus設定しない!!!

			//上記のstatusによっては表示の空情報へ変更
			//星の判定
			var star_1 = item_mission.Child("Star1/GetStar1");
			var star_2 = item_mission.Child("Star2/GetStar2");
			var star_3 = item_mission.Child("Star3/GetStar3");
			for (int i = 0; i < myself_num; i++) {
				var item_mission_num = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
				if(item_mission_num.challenge_mission_level_id != challengelevel_num)      continue;
				if(item_mission_num.challenge_mission_id != challenge.challenge_mission_id) continue;
				if (item_mission_num.clear_condition_flag_1 == 1) {
					star_1.SafeSetActivate(true);
				}

				if (item_mission_num.clear_condition_flag_2 == 1) {
					star_2.SafeSetActivate(true);
				}

				if (item_mission_num.clear_condition_flag_3 == 1) {
					star_3.SafeSetActivate(true);
				}
			}

			//ここから詳細に表示される項目記載
			var item = item_mission;
			// The Content subtree is the detail view that OnDetailChange swaps with Purpose. It
			// gets the same stars plus every reward.
			var detail = item.Child("Content");
			var star_1_d = detail.Child("Star1/GetStar1");
			var star_2_d = detail.Child("Star2/GetStar2");
			var star_3_d = detail.Child("Star3/GetStar3");

			for (int i = 0; i < myself_num; i++) {
				var item_mission_num = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i];
				if(item_mission_num.challenge_mission_level_id != challengelevel_num)      continue;
				if(item_mission_num.challenge_mission_id != challenge.challenge_mission_id) continue;
				if (item_mission_num.clear_condition_flag_1 == 1) {
					star_1_d.SafeSetActivate(true);
				}

				if (item_mission_num.clear_condition_flag_2 == 1) {
					star_2_d.SafeSetActivate(true);
				}

				if (item_mission_num.clear_condition_flag_3 == 1) {
					star_3_d.SafeSetActivate(true);
				}
			}


			//プレゼント
			SetContentItemInfo(detail, "Clearing/ClearItem", "Clearing/ClearItem/Text", challenge.clear_reward_present_id);

			//サブ項目
			int[] each_present    = new int[] {challenge.sub_clear_reward_present_id_1,challenge.sub_clear_reward_present_id_2,challenge.sub_clear_reward_present_id_3};
			string[] mission_text = new string[] {challenge.sub_clear_condition_message_1,challenge.sub_clear_condition_message_2,challenge.sub_clear_condition_message_3};

			for(int i = 0 ; i < 3 ; i++){

                string text = "Item" + (i + 1) + "/";

				string item_sub_name  = text + @"ItemImage";
				string warp_text_name = text + @"Text";

				//内容変更
				SetContentItemInfo(detail, item_sub_name, warp_text_name, (int)each_present[i]);
				//ミッションの変更
				detail.GetComponentInChild<Text>("Mission" + (i + 1)).text = mission_text[i];
			}
		}
		
		// Set once the mission rows are built, just before the state machine moves on.
		challengemission_create_end = true;
		TransitionFSM("TRANSITION");

	}
	/// <summary>
	/// Looks up a present and writes a caption such as "&lt;name&gt; x3" into the Text at
	/// text_pass. It may also set or hide the icon at image_pass. Both paths are relative to
	/// content.
	/// </summary>
	public void SetContentItemInfo(GameObject content, string image_pass, string text_pass, int present_id)
	{
		var PresentData	  = cSystem.DatabaseMgr.GetPresentInfo(present_id);

		//持ち物設定 
		string item_str   = string.Empty;

		switch (PresentData.item_type)
		{
			
			// アイテム名は、item_nameで
		case 1:
		case 2:
		case 3:
			// Types 1 to 3 use the present's own item id for the name and for the icon texture
			// Texture/Item/item_<icon>.
			var ItemData  = cSystem.DatabaseMgr.GetItemInfo(PresentData.item_id);
			item_str   = ItemData.item_name;
			item_str  += " x" + PresentData.item_quantity;

            content.GetComponentInChild<RawImage>(image_pass).texture = Resources.Load("Texture/Item/item_" + ItemData.item_icon) as Texture2D;
            content.GetComponentInChild<RawImage>(image_pass).enabled = true;
			break;
			// 車掌さんの場合
		case 4:
			// 車掌さんの場合は、ソートのためにサーバーもカードidを持ってしまっているが カード名で固定する
			var TrainData = cSystem.DatabaseMgr.GetTrainInfo(PresentData.item_id);
			// Type 4 joins the kana and card name and hides the icon.
			item_str  = TrainData.card_name_kana + TrainData.card_name;
			item_str += " x" + PresentData.item_quantity;

            content.GetComponentInChild<RawImage>(image_pass).enabled = false;
			break;
			// アバター
		case 5:
			// Type 5 writes only the name and leaves the icon as it was.
			var AvatorData = cSystem.DatabaseMgr.GetAvatarInfo(PresentData.item_id);
			item_str  = AvatorData.avatar_name;
			item_str += " x" + PresentData.item_quantity;
			break;
		// スタミナ
		case 6:
			// Types 6 and 7 ignore PresentData.item_id and use fixed item ids. Case 7 reuses
			// itemID and ItemData_ declared in case 6, which C# allows because every switch
			// section shares one scope.
			int itemID = 14;
			var ItemData_ =  cSystem.DatabaseMgr.GetItemInfo( itemID );
			item_str   	  = ItemData_.item_name;
			item_str  	 += " x" + PresentData.item_quantity;

			content.GetComponentInChild<RawImage>(image_pass).texture = Resources.Load("Texture/Item/item_" + ItemData_.item_icon) as Texture2D;
			content.GetComponentInChild<RawImage>(image_pass).enabled = true;
			break;
		// コイン
		case 7:
			itemID = 15;
			ItemData_ =  cSystem.DatabaseMgr.GetItemInfo( itemID );
			item_str   	  = ItemData_.item_name;
			item_str  	 += " x" + PresentData.item_quantity;

			content.GetComponentInChild<RawImage>(image_pass).texture = Resources.Load("Texture/Item/item_" + ItemData_.item_icon) as Texture2D;
			content.GetComponentInChild<RawImage>(image_pass).enabled = true;
			break;
		default:
			break;
		}

		// Always written. An unknown item_type leaves item_str empty, which clears the text.
		content.GetComponentInChild<Text>(text_pass).text = item_str;

	}
	
	//ボタン名から話数番号取得
	public void OnGetEpisodeButtonNum(GameObject button){
		
		string name = button.name;
		int id	 	= int.Parse(name);

		challengemission_num = id;

		// SetSelectDetail looks the mission up with challengemission_num, so it must be set first.
		SetSelectDetail (button);

		// The transition goes through the scene controller's current scene rather than this
		// instance directly.
		cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");
	}
	
	//ミッションリストの削除用
	public void OnChallengeMissionDelete() {
		
		// 一度すべての要素を削除
		var parent = m_tfChallengeMissionScrollView;
		// GameObject.Destroy is deferred to the end of the frame, so childCount stays the same
		// during the loop and every child is visited.
		for (int i = 0; i < parent.childCount; i++){
			GameObject.Destroy( parent.GetChild(i).gameObject );
		}
	}

	public void OnDetailChange(bool purpose)
	{
		Transform l_parent = m_tfChallengeMissionScrollView;
		for (int i = 0; i < l_parent.childCount; i++) {
			Transform child = l_parent.GetChild( i );
			// true shows the summary (Purpose) on each row; false shows the detail (Content).
			child.Child("Purpose").SafeSetActivate(purpose);
			child.Child("Content").SafeSetActivate(!purpose);
		}
	}

	public void SetSelectDetail(GameObject button){

		// Master data for the selected level and mission. It supplies the start point, the
		// immediate-clear flag, the deadline, the rewards and the boost conditions.
		cServerConnectManager.cChallengeMissionData mission = cSystem.DatabaseMgr.GetChallengeInfo(challengelevel_num, challengemission_num);

		var parent = m_goPopupSelect.Child("Frame/Content/Mission");
		var mission_item = parent.Child("Purpose").transform;
		// Most popup texts are copied from the pressed row's Purpose subtree, so the popup matches
		// what EpisodeCreate wrote there.
		var detail = button.Child("Purpose").transform;

		//複製
		mission_item.GetComponentInChild <Text>("MissionLevel").text = button.GetComponentInChild <Text>("MissionLevel").text;
		mission_item.GetComponentInChild <Text>("MissionName").text = detail.GetComponentInChild <Text>("MissionName").text;
		mission_item.GetComponentInChild <Text>("Destination").text = detail.GetComponentInChild <Text>("Destination").text;
		mission_item.GetComponentInChild <Text>("NumberLimitBack/Number").text = detail.GetComponentInChild <Text>("NumberLimitBack/Number").text;
		mission_item.GetComponentInChild <Text>("TrunBack/Turn").text = detail.GetComponentInChild <Text>("TrunBack/Turn").text;
		mission_item.GetComponentInChild <Text>("StaminaConsumption/Stamina").text = button.GetComponentInChild <Text>("StaminaConsumption/Stamina").text;

		mission_item.Child("CheckBox/CheckMark").SafeSetActivate(button.Child("CheckBox/CheckMark").gameObject.activeSelf);

		//条件テキスト生成
		int start_point = mission.start_point;

		var pupup_clear_text = mission_item.GetComponentInChild <Text>("ClearingConditionsBack/Clearing");
		pupup_clear_text.text = detail.GetComponentInChild <Text>("ClearingConditionsBack/Clearing").text;
		// Adds a line with the start station's name, looked up by start_point.
		pupup_clear_text.text = pupup_clear_text.text + "\n出発地点：" + cSystem.DatabaseMgr.GetStationInfo(start_point).station_name + "駅";

		for(int i = 0 ; i < 3 ; i++){
			string isStarGet_child = "Star" + (i + 1) + "/GetStar" + (i + 1);
			// Star states are copied from the row's top-level stars, which EpisodeCreate set.
			bool isStarGet = button.Child(isStarGet_child).gameObject.activeSelf;
			mission_item.Child(isStarGet_child).SafeSetActivate(isStarGet);
		}

		//即時クリア条件
		int[] condition_value =  mission.Clear_condition_value();
		// When the first clear-condition value is 1, a note about immediate mission clear is
		// added.
		if(condition_value[0] == 1){
			pupup_clear_text.text += "\n条件達成で即時ミッションクリア";
		}

		if (MISSION.is期間表示(mission)) {
			mission_item.Child("Deadline").SafeSetActivate(true);
			mission_item.GetComponentInChild <Text>("Deadline/DeadlineNum").text = mission.end_at;
		}
		
		//プレゼント設定
		SetContentItemInfo( mission_item.gameObject, "Clearing/ClearItem", "Clearing/ClearItem/Text", mission.clear_reward_present_id );

		//サブ項目
		var parent_mission = parent.Child("Content");
		int[] each_present    = new int[] {mission.sub_clear_reward_present_id_1,mission.sub_clear_reward_present_id_2,mission.sub_clear_reward_present_id_3};
		string[] mission_text = new string[] {mission.sub_clear_condition_message_1,mission.sub_clear_condition_message_2,mission.sub_clear_condition_message_3};

		for(int i = 0 ; i < 3 ; i++){

			string group = "Item" + (i + 1) + "/";

			string item_sub_name  = group + @"ItemImage";
			string warp_text_name = group + @"Text";

			//内容変更
			SetContentItemInfo(parent_mission, item_sub_name, warp_text_name, (int)each_present[i]);
			//ミッションの変更
			parent_mission.GetComponentInChild<Text>("Mission" + (i + 1)).text = mission_text[i];
		}

		//追加項目にブースト項目
		string[] boost_item   = mission.score_boost_item_condition_value.Split('_');
		string[] effect_item  = mission.effect_item_condition_value.Split('_');

		bool isEffect_effect = false;

		isEffect_effect = boost_item[0] != "0" || effect_item[0] != "0";

		//表示アイテムのアップ
		if (isEffect_effect) {

			// Set before the EffectItem prefab is created, so the selected mission is already
			// stored when it starts up.
			VELDANIA.MstMission = mission;

			// A new instance is made on every call with boosts. EffectItem keeps only the latest
			// one, so OnEffectItemDestroy removes just that instance.
			var item = GameObject.Instantiate(Resources.Load ("Prefab/Event/EffectItem")) as GameObject;
			item.name = "EffectItem";

			item.GetComponent<cEffectItem>().SetParent(m_goPopupSelect.Child ("Frame").transform);
			item.GetComponent<cEffectItem>().SetTitleChange("サポート運転士");
			item.SetLocalScale(0.9f);
			item.SetLocalPositionY(-474f);
			item.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f,1f);
			item.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f,1f);

			//ブースト用
			m_goPopupSelect.SetLocalPositionY(+34);
			// With the effect item, the popup is 1470 tall with a 980 frame, shifted up by 34.
			// Without it, the popup is 1280 with a 780 frame at 0. SetDefSize is given the frame
			// height each time.
			m_goPopupSelect.SetSizeDeltaY(1470);
			m_goPopupSelect.Child ("Frame").SetSizeDeltaY(980);

			m_goPopupSelect.GetComponent<cSelnoriaPopup>().SetDefSize(980f);

			//アイテムエフェクト
			EffectItem = item;
		}else{
			m_goPopupSelect.SetLocalPositionY(0);
			m_goPopupSelect.SetSizeDeltaY(1280);
			m_goPopupSelect.Child ("Frame").SetSizeDeltaY(780);
			m_goPopupSelect.GetComponent<cSelnoriaPopup>().SetDefSize(780f);
		}

	}

	public void OnClosePopup(){
		var fsm = m_goPopupSelect.GetComponent <PlayMakerFSM>();

		// Closing is handed to the popup's own state machine through its SWITCH_1 event.
		fsm.SendEvent("SWITCH_1");
	}

	public void OnEffectItemDestroy(){
		// The null check and reset let this be called repeatedly, or when no effect item was made.
		if(EffectItem != null){
			GameObject.Destroy (EffectItem);
			EffectItem = null;
		}
	}

	/// <summary>
	/// 戻るボタンが押されたときに呼ばれます.
	/// </summary>
	public void OnBtnBack()
	{
		// メインシーンへ動作遷移目標を変更する.
		cSystem.MainTransition = cnxDefine.eMainTransition.Challenge;

		// メインシーンへ遷移する.
		cSystem.SceneCtrl.LoadLevel( "Main", true );
	}

	#region チュートリアル
	/// <summary>
	/// 次の状態へ遷移させる
	/// </summary>
	public void TransitionTutorial()
	{
		//チュートリアルダイアログ操作時
		if(m_TutorialController != null && m_TutorialController.IsPlaying()) {
			// Only advances while a tutorial dialog is playing; otherwise it does nothing.
			m_TutorialController.TransitionNext("TRANSITION", true);
		}
	}

	/// <summary>
	/// 各チュートリアルの状態をチェックする
	/// </summary>
	private void OnCheckTutorial()
	{
		if(m_TutorialController){
			string command = null;

			// フラグを確認して次の状態へ
			if(!cSystem.PrefMgr.SaveData.IsTutorialFinished((cnxDefine.eTutorialType.Firstcheck | cnxDefine.eTutorialType.HomeToChallenge | cnxDefine.eTutorialType.Mission1))) {
				command = "FIRSTCHALLENGE";
			} else 	if(!cSystem.PrefMgr.SaveData.IsTutorialFinished((cnxDefine.eTutorialType.ScondChallenge | cnxDefine.eTutorialType.HomeGarageToChallenge | cnxDefine.eTutorialType.Mission2))) {
				command = "SECONDCHALLENGE";
			}
		
			// コマンド名でチュートリアル起動
			if(!string.IsNullOrEmpty(command)) {
				// 表示する
				m_TutorialController.SafeSetActivate(true);
				// 無理やり開始状態へ
				m_TutorialController.TransitionNext(command, false);
			}
		}
	}
	#endregion

	//ミッション操作
	public void Action_ToChallengeStart() {

		// Same lookup as SetSelectDetail, using the two stored ids.
		var mission = cSystem.DatabaseMgr.GetChallengeInfo(challengelevel_num, challengemission_num);
		var mission_stamina = mission.mission_stamina;

		//ミッション消費スタミナが現在のスタミナより多い時はミッション呼べない
		if( mission_stamina > cSystem.PrefMgr.UserData.Basic.Stamina ) {
			//スタミナ上限
			if ( mission_stamina > cSystem.PrefMgr.UserData.Basic.StaminaMax ) {
				// If the cost is above the stamina maximum, no recovery could cover it, so only an
				// OK popup is shown and it sends BACK.
				CreatePopup_SingleButton("スタミナ不足", "スタミナが足りません！\nスタミナの最大値は\nランクを上げる事で\n増やす事が出来ます。", "OK", ()=>{
					TransitionFSM("BACK");
				});
			} else {
				//アイテム取得
				int itemCount = 0;
				{
					// 回復アイテムによる回復
					var staminaExtensionData = cSystem.DatabaseMgr.GetStaminaExtensionsData( 2 );
					// Counts how many of the recovery item from stamina extension 2 the player
					// holds. It stays 0 if the data is missing or the item is not held.
					if( null != staminaExtensionData ) {
						for( int n = 0; n < cSystem.PrefMgr.UserData.UserItem.Num; n++ ) {
							if( staminaExtensionData.item_id != cSystem.PrefMgr.UserData.UserItem.Data[n].item_id ) continue;
							itemCount = cSystem.PrefMgr.UserData.UserItem.Data[n].item_num;
							break;
						}
					}
				}

				//ICコスト取得
				var staminaExtensionData_ic = cSystem.DatabaseMgr.GetStaminaExtensionsData( 1 );
				var icCost = 0;
				// With no extension data, icCost stays 0, and the IC branch below is then offered
				// whenever Icoca is at least 0.
				if( staminaExtensionData_ic != null ) icCost = staminaExtensionData_ic.cost;

				//アイテム数0の時 && 0ICの時 && 0以下のIC
				//アイテム数あり
				if ( itemCount > 0 ) {
					// The options are tried in order: use an item if one is held, else spend IC if
					// affordable, else offer an IC charge through the SWITCH_1 transition.
					CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\n回復薬を1個使用して\nスタミナを回復しますか？", "キャンセル", "OK", ()=>{
						TransitionFSM("BACK");
					}, ()=>{
						// The connection indicator shown here is hidden by InvisibleConnect in
						// Notify's StaminaRecoveryRun case.
						VisibleConnectWithTouchNG();
						//***** 行動ログ記録(アイテム消費) *****
						cSystem.SetBehaviorLog( 724203, "ショップ回復：アイテム_item[" + itemCount + "->" + (itemCount-1) + "]", false );
						// The last argument, 2, matches the stamina extension entry that gave the
						// item, just as 1 matches the IC cost entry.
						cSystem.ServerMgr.Connect_StaminaRecoveryRun (this, cSystem.PrefMgr.UserData.Basic.UserId, 2);
					});
				} else if ( cSystem.PrefMgr.UserData.Basic.Icoca >= icCost ) {
					CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\nICを1枚消費して\nスタミナを回復しますか？", "キャンセル", "OK", ()=>{
						TransitionFSM("BACK");
					}, ()=>{
						VisibleConnectWithTouchNG();
						//***** 行動ログ記録(IC消費) *****
						cSystem.SetBehaviorLog( 724202, "ショップ回復：IC_ic[" + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + (cSystem.PrefMgr.UserData.Basic.Icoca - 1) + "]", true );
						cSystem.ServerMgr.Connect_StaminaRecoveryRun (this, cSystem.PrefMgr.UserData.Basic.UserId, 1);
					});
				} else {
					CreatePopup_TwinButton("スタミナ回復", "スタミナが足りません！\nICで回復できます。\nICをチャージしますか？", "キャンセル", "OK", ()=>{
						TransitionFSM("BACK");
					}, ()=>{
						TransitionFSM("SWITCH_1");
					});
				}
			}

			// No start request is sent while stamina is short. Recovery restarts
			// Action_ChallengeStart from Notify once the player confirms.
			return;
		}


		m_FsmInvokeInit = true;		// Action_ToChallengeStart内は, スタート前にコンテニュー呼ばれないので初めてのステートに対するチェック情報を初期化しない
		// Action_ChallengeStart is run through PlayCoroutine. Each call returns false until the
		// start reply has been handled.
		m_NowCoroutineId = PlayCoroutine( Action_ChallengeStart );
	}

	// データの取得が必要なので async を使わないでスクリプトで制御
	// ここを呼ぶ
	public bool Action_ChallengeStart() {

		// 初回のみチャレンジ開始通信
		if( m_FsmInvokeInit ) {
			// Sends level, mission, a literal 1, and the effect and boost item ids stored on
			// VELDANIA.
			cSystem.ServerMgr.Connect_StartChallengeMissionInfo (this, cSystem.PrefMgr.UserData.Basic.UserId, challengemission_num, challengelevel_num, 1, VELDANIA.EffectItemId, VELDANIA.BoostItemId);
			m_FsmInvokeInit = false;
		}

		// 通知リスト内で処理する
		// チャレンジAPI
		if( m_ConnectInfo.Data != null ) {
			// Only a start-mission reply ends the wait. Any other Data type is left in place and
			// the method returns false.
			if( m_ConnectInfo.Data is cServerConnectManager.cReceiveStartChallengeMissionInfo ) {
				// 返ってきたスタミナ情報を反映
				cServerConnectManager.cReceiveStartChallengeMissionInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveStartChallengeMissionInfo;
				// Applies the stamina values from the reply to the local user data before the game
				// scene is entered.
				cSystem.PrefMgr.UserData.Basic.Stamina = data.stamina;
				cSystem.PrefMgr.UserData.Basic.StaminaEndTime = data.stamina_end_time;

				VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(challengelevel_num, challengemission_num);

				// 初期化(シングルトン化されている場合は必要)
				m_ConnectInfo.Reset();

				// 最初以外のコルーチンによる通信が返ってきたら次のFSMへ遷移
				if( !IsFirstActionCoroutine(m_NowCoroutineId) )
				{
					// After a reply that arrives on a later run, the id and init flag are reset
					// and the state machine moves on. When IsFirstActionCoroutine reports the
					// first run, only true is returned here.
					m_NowCoroutineId = -1;
					m_FsmInvokeInit = true;
					TransitionFSM("TRANSITION");
				}
				return true;
			}
		}

		// データの通信中
		return false;
	}

	/// <summary>
	/// Stores the selected mission on VELDANIA, then decides between the pre-game story and loading
	/// Maingame directly.
	/// </summary>
	public void OnSceneChangeMainGame()
	{
		// シーン遷移
		VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo (challengelevel_num, challengemission_num);

		// ゲーム開始前ストーリーを読むかどうか確認
		if(VELDANIA.MstMission.before_scenario_id > 0) {
			StoryReadCheck ();
			return;	
		}

		cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
	}

	// IC購入画面へ
	public void OnNextScene_IC_Shop()
	{
		cSystem.SceneCtrl.LoadLevel("IC_Shop", true);
	}

	// ストーリーを読んでないかチェック
	// 未読なら読みに行く
	public void StoryReadCheck()
	{
		bool is_readed = false;
		// Scans every entry of STORY.READ_DATA without breaking; any match marks the scenario as
		// read.
		for (int i = 0; i < STORY.READ_DATA.scenario_num; i++) {
			if (STORY.READ_DATA.scenario_id_list [i] != VELDANIA.MstMission.before_scenario_id)
				continue;

			is_readed = true;
		}

		//ストーリー読んでいない場合ストーリー情報を送る
		if (!is_readed) {
			// Unread stories are played first, with Maingame given as the scene to go to next.
			STORY.NEXT_STORY_SCENE ("Maingame", VELDANIA.MstMission.before_scenario_id);
		} else {
			cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
		}
	}

	#region メッセージ受信

	/// <summary>
	/// メッセージ受信
	/// </summary>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		// データの検証
		if(subject == null || subject.SubjectData == null)
			return base.Notify(subject);

		// メインシーンからの通知
		if(subject is cSceneMain) {
			// データ
			for(int i = 0 ; i < subject.SubjectData.Count() ; i++) {
				// From the main scene only GetAssetBundle is handled. An audio source whose name
				// starts with bgm switches the snapshot, enables the listener, and is registered
				// and played; any other source is only registered.
				switch(subject.SubjectData[i].Command) {
					// アセットバンドル取得
				case cnxDefine.eSendType.GetAssetBundle:
					object bundle = subject.SubjectData[i].Argument[0];
					if(bundle != null) {
						GameObject bundleObj = bundle as GameObject;
						if(bundleObj != null) {
							var audioSour = bundleObj.GetComponent<AudioSource>();
							if(audioSour != null) {
								if(audioSour.name.StartsWith("bgm")) {
									// BGMの自動切り替え
									cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
									// BGM 再生
									cSystem.AudioMgr.ActiveListener(true);
									cSystem.AudioMgr.RegisterDirect(audioSour);
									cSystem.AudioMgr.PlayBGM(audioSour.name);
								} else {
									// SE等のロード完了を通知
									cSystem.AudioMgr.RegisterDirect(audioSour);
								}
							}
						}
					}
					break;
				}
			}

			// サーバーマネージャーからの通知
		} else if(subject is cServerConnectManager) {
			// データ
			for(int i = 0 ; i < subject.SubjectData.Count() ; i++) {
				switch(subject.SubjectData[i].Command) {
					// 通信完了
				case cnxDefine.eSendType.ConnectFinished:
					// Argument 0 is the connection type, 1 the payload and 2 the connected flag.
					// Casting argument 2 to bool throws if it is not a boxed bool.
					m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
					m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
					m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];

					var eConnect = m_ConnectInfo.Type;

					// 通信終了
					switch(eConnect) {
					// カード情報を最初だけ取って、保存マスターデータを使う
					case cServerConnectManager.eConnectType.GetCard:
						// Card data is stored first, and then the saved master cards are
						// requested.
						cServerConnectManager.cReceiveGetCard pdata = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;
						cSystem.PrefMgr.UserData.InitUserCard(pdata);
						// 保存マスターデータの取得
						cSystem.ServerMgr.Connect_GetMstCards(this);
						break;
						// ストーリ情報の棒取得
					case cServerConnectManager.eConnectType.GetStoryInfo:
						// Same read check as StoryReadCheck, but against the server's list. The
						// list is then saved to STORY.READ_DATA. An unread story sends
						// Connect_StoryRead, whose reply is handled by the StoryRead case.
						bool is_readed = false;
						cServerConnectManager.cReceiveGetStoryInfo st_ifo = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetStoryInfo;

						for (int j = 0; j < st_ifo.scenario_num; j++) {
							if (st_ifo.scenario_id_list [j] != VELDANIA.MstMission.before_scenario_id)
								continue;
							is_readed = true;
						}

						STORY.READ_DATA = st_ifo;

						//ストーリー読んでいない場合ストーリー情報を送る
						if (!is_readed) {
							cSystem.ServerMgr.Connect_StoryRead (this, cSystem.PrefMgr.UserData.Basic.UserId, VELDANIA.MstMission.before_scenario_id);
						} else {
							cSystem.SceneCtrl.LoadScene ("Maingame", true, true, false);
						}

						break;
						// 最終読んだことを送ってOKならば開く
					case cServerConnectManager.eConnectType.StoryRead:
						STORY.NEXT_STORY_SCENE ("Maingame", VELDANIA.MstMission.before_scenario_id);
						break;
						// 通常(この場合全データ取得)
					case cServerConnectManager.eConnectType.GetChallengeMissionInfo:
						// Fills the cache that ChapterCreate reads. This completes the
						// first-access path started in Start.
						cServerConnectManager.cReceiveGetChallengeMissionInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetChallengeMissionInfo;
						cSystem.PrefMgr.GameData.InitChallengeList (data);
						TransitionFSM ("TRANSITION");
						break;
					// スタミナ回復
					case cServerConnectManager.eConnectType.StaminaRecoveryRun:
						Debug.Log( "[Info] 通信 StaminaRecoveryRun" );
						// Hides the connection indicator shown by VisibleConnectWithTouchNG before
						// the request.
						InvisibleConnect();

						var roc_data = subject.SubjectData[i].Argument[1] as cServerConnectManager.cReceiveStaminaRecoveryRun;
						// 例外処理
						if( null == roc_data || null == roc_data.user_data ) {
							Debug.LogWarning( "[Info] 通信 StaminaRecoveryRun 戻り値の変換に失敗しました。 通信データを確認して下さい。" );
							if( null != roc_data ) {
								Debug.LogWarning( "[Info] 通信 StaminaRecoveryRun エラーコード:" + roc_data.code );
							}
							CreatePopup_SingleButton( "確認", "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!", "OK", () => {
								TransitionFSM("ERROR");
							} );
							// continue moves on to the next SubjectData entry. The user data and
							// UI updates below are skipped.
							continue;
						}

						// Reloads the user data from the reply and resets the stamina display so
						// the recovered value appears.
						cSystem.PrefMgr.UserData.InitUserData( roc_data.user_data );
						cStaminaUpdate staminaUpdate = m_UpdownUI.transform.GetComponentInChild<cStaminaUpdate> ("TopUI/Stamina");
						staminaUpdate.Reset();

						//アイテム回復
						CreatePopup_SingleButton( "確認", "スタミナが回復しました！", "OK", () => {
							// 初期化し, チャレンジ開始処理を通信に載せ直す
							m_FsmInvokeInit = true;		// Action_ToChallengeStart内は, スタート前にコンテニュー呼ばれないので初めてのステートに対するチェック情報を初期化しない
							// The start request runs again only after the player taps OK, with
							// m_FsmInvokeInit set so the request is sent anew.
							m_NowCoroutineId = PlayCoroutine( Action_ChallengeStart );

						} );

						// 上下UI
						m_UpdownUI.SetTopUI();

						break;
					}

					break;
					// ワードナビエラー
				case cnxDefine.eSendType.ConnectError: 
					// Only a GetProfileInfo error sends BACK. Other types are just recorded in
					// m_ConnectInfo.
					m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
					m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

					// ユーザー情報取得のエラー
					if(m_ConnectInfo.Type == cServerConnectManager.eConnectType.GetProfileInfo) {
						TransitionFSM("BACK");
					}
					break;
					// ワードナビ接続タイムアウト
				case cnxDefine.eSendType.ConnectTimeOut:
					m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
					m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];

					// ユーザー情報取得のエラー
					if(m_ConnectInfo.Type == cServerConnectManager.eConnectType.GetProfileInfo) {
						TransitionFSM("BACK");
					}
					break;
					// 接続完了時のエラー(他の箇所ではリトライするが、メインでリトライ用のシーン作るのもあれだからエラー落ちの想定で)
				case cnxDefine.eSendType.ServerError:
					// Unlike the two cases above, this reuses the eConnect local from the
					// ConnectFinished case (switch sections share one scope) and leaves
					// m_ConnectInfo unchanged.
					eConnect = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
					if(eConnect == cServerConnectManager.eConnectType.GetProfileInfo) {
						TransitionFSM("BACK");
					}
					break;
				}
			}

			// アセットバンドルマネージャーからの通知
		} else if(subject is cAssetBundleManager) {
			// Same audio handling as for main-scene notifications: bgm sources are played, others
			// are only registered.
			for(int i = 0 ; i < subject.SubjectData.Count() ; i++) {
				switch(subject.SubjectData[i].Command) {
					// アセットバンドル取得
				case cnxDefine.eSendType.GetAssetBundle:
					// チュートリアルの効果音チェック用
					object bundle = subject.SubjectData[i].Argument[0];
					if(bundle != null) {
						GameObject bundleObj = bundle as GameObject;
						if(bundleObj != null && bundleObj.GetComponent<AudioSource>()) {
							var audioSour = bundleObj.GetComponent<AudioSource>();
							if(audioSour.name.StartsWith("bgm")) {
								// BGMの自動切り替え
								cSystem.AudioMgr.ChangeSnapshot(cAudioManager.eSnapshot.Main);
								// BGM 再生
								cSystem.AudioMgr.ActiveListener(true);
								cSystem.AudioMgr.RegisterDirect(audioSour);
								cSystem.AudioMgr.PlayBGM(audioSour.name);
							} else {
								// SE等のロード完了を通知
								cSystem.AudioMgr.RegisterDirect(audioSour);
							}
						}
					}
					break;
				}
			}
		}

		// Every path ends in the base handler, so cScene still sees each notification.
		return base.Notify(subject);
	}

	#endregion

	#region SEなどの仮の頃から使っていた処理

	/// <summary>
	/// SEの再生
	/// </summary>
	public void OnPlaySE() {
		// Each call instantiates a new copy of the prefab and passes its AudioSource to the audio
		// manager.
		if(m_SoundPrefabOk) {
			// 終了後処理を予約された SEプレファブの実体
			var obj = GameObject.Instantiate(m_SoundPrefabOk) as GameObject;
			AudioSource audio = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(audio);
		}
	}

	/// <summary>
	/// SEの再生
	/// </summary>
	public void OnPlaySECancel() {
		if(m_SoundPrefabCancel) {
			// 終了後処理を予約された SEプレファブの実体
			var obj = GameObject.Instantiate(m_SoundPrefabCancel) as GameObject;
			AudioSource audio = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(audio);
		}
	}

	// ポップアップ生成
	public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action) {

		// If CreateGeneralPurposePopup returns nothing, no setup or Open happens and null is
		// returned to the caller.
		cPopup popup = CreateGeneralPurposePopup();
		if(popup) {
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			// An empty or null caption hides the caption area rather than showing a blank one.
			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if(!string.IsNullOrEmpty(caption)) {
				popup.SetCaptionMessage(caption);
			}

			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);

			popup.SetVisibleLeftButton(false);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);

			// The right button's event is cleared before the new action is set, so only the action
			// passed in runs on OK.
			popup.ClearRightButtonEvent();
			popup.SetRightButtonMessage(button);
			popup.SetRightButtonEvent(action);
			// チュートリアル 確認したよボタンのSE上書きで音がならないから対処
			popup.SetRightButtonClickEvent(OnPlaySE);

			popup.Open();
		}
		return popup;
	}

	// ポップアップ生成
	public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action) {

		// Two-button version: left is cancel and right is confirm, as in the stamina recovery
		// prompts of Action_ToChallengeStart.
		cPopup popup = CreateGeneralPurposePopup();
		if(popup) {
			popup.IsManualHeightChange = false;
			popup.PopType = cPopup.ePopType.ScaleTV;

			popup.ActivateCaption(!string.IsNullOrEmpty(caption));
			if(!string.IsNullOrEmpty(caption)) {
				popup.SetCaptionMessage(caption);
			}

			popup.ActivateBody(true);
			popup.SetBodyMessage(body);
			popup.SetBodyFontSize(28);

			popup.SetVisibleLeftButton(true);
			popup.SetVisibleRightButton(true);
			popup.SetVisibleCloseButton(false);

			// All three button events are cleared first, so any handlers already on the popup are
			// dropped before the new actions are set.
			popup.ClearLeftButtonEvent();
			popup.ClearRightButtonEvent();
			popup.ClearCloseButtonEvent();

			popup.SetLeftButtonMessage(left_button);
			popup.SetRightButtonMessage(right_button);
			popup.SetLeftButtonEvent(left_action);
			popup.SetRightButtonEvent(right_action);
			// チュートリアル 確認したよボタンのSE上書きで音がならないから対処
			popup.SetLeftButtonClickEvent(OnPlaySECancel);
			popup.SetRightButtonClickEvent(OnPlaySE);

			popup.Open();
		}
		return popup;
	}

	#endregion
}
