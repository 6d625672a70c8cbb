/*
 * Drives a story-mission selection screen. It fetches challenge and story progress from the server
 * and builds a scroll list of chapters. After a chapter is picked, it fades the lists out and
 * builds that chapter's episode list with clear marks, stars and reward rows. Picking an episode
 * fills a detail popup and records the mission; starting it checks stamina, offers recovery
 * through popups, sends the start request, then loads the main game, first playing a pre-mission
 * story when it is unread. Steps advance through TransitionFSM events, and server replies arrive
 * through Notify, which stores them in m_ConnectInfo for the polled Action_ChallengeStart;
 * chapter_num and episode_num, parsed from clicked item names, feed every later lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using Library.Common;
using UnityEngine.UI;
using System;
using HutongGames.PlayMaker;

/// <summary>
/// FSM events sent from here: TRANSITION advances, BACK returns, SWITCH_1 is used to go to IC
/// charging, and ERROR follows a failed stamina recovery reply.
/// </summary>
public class cSceneStoryList : cScene {

	/// <summary>
	/// Chapter prefab and the scroll content that receives one clone per shown chapter; the content
	/// needs a CanvasGroup because ChapterAlphaChange fades it.
	/// </summary>
	[Header("チャプター")]
	[SerializeField] GameObject PFB_Chapter;
	[SerializeField] Transform m_tfChapterScrollView;
	/// <summary>
	/// Episode prefab and its scroll content, which also needs a CanvasGroup for the shared fade.
	/// </summary>
	[Header("エピソード")]
	[SerializeField] GameObject PFB_Episode;
	[SerializeField] Transform m_tfEpisodeScrollView;
	/// <summary>
	/// Selection popup whose Frame/Mission subtree SetSelectDetail fills from the clicked episode
	/// item.
	/// </summary>
	[SerializeField] GameObject m_goPopupSelect;
	/// <summary>
	/// Parent for the EffectItem instantiated by SetSelectDetail; EffectItemDelete destroys its
	/// children.
	/// </summary>
	[SerializeField] Transform Epside;

	/// <summary>
	/// Holds the last server reply delivered by Notify; Action_ChallengeStart polls Data and calls
	/// Reset after consuming it. Reset clears Data and sets IsConnect back to true but leaves Type
	/// as it was.
	/// </summary>
	private sealed class cConnectInfo
	{
		public cConnectInfo()
		{
			Reset();
		}

		public cServerConnectManager.eConnectType Type{ get; set; }
		public System.Object Data{ get; set; }
		public bool IsConnect{ get; set; }

		public void Reset()
		{
			Data = null;
			IsConnect = true;
		}
	}
	
	private cConnectInfo m_ConnectInfo = new cConnectInfo();
	/// <summary>
	/// -1 means no start coroutine is tracked; set from PlayCoroutine and cleared back to -1 once
	/// the start reply has been applied.
	/// </summary>
	private int m_NowCoroutineId = -1;
	/// <summary>
	/// While true, the next Action_ChallengeStart call sends the start request and clears the flag,
	/// so the request goes out once per run; every path that restarts the coroutine sets it back to
	/// true first.
	/// </summary>
	private bool m_FsmInvokeInit = true;

	/// <summary>
	/// chapter_create_end makes a repeated ChapterCreate call skip rebuilding and just advance the
	/// FSM.
	/// </summary>
	private bool chapter_create_end = false;
	private bool episode_create_end = false;
	/// <summary>
	/// chapter_num holds the id of the clicked chapter item and episode_num the
	/// challenge_mission_id of the clicked episode item, both parsed from item names; all mission
	/// lookups for the selection use this pair.
	/// </summary>
	private int chapter_num = 0;
	private int episode_num = 0;
	
	GameObject m_SoundPrefabOk = null;	// 決定用の音　※シーンで固定にするのであれば個別に用意
	GameObject m_SoundPrefabCancel = null;	// キャンセル用の音　※シーンで固定にするのであれば個別に用意

	/// <summary>
	/// Counts of banner loads started and finished; CheckAssetBundleEnd fires TRANSITION once they
	/// match, e.g. three chapters start three loads and the event fires on the first Update after
	/// the third OnLoadFinished.
	/// </summary>
	private int asset_bundle_cnt = 0;
	private int asset_bundle_finish = 0;
	private bool asset_bundle_load = false;

	/// <summary>
	/// Settings component of the shared top/bottom UI; used after stamina recovery to refresh the
	/// stamina display.
	/// </summary>
	private cUISetting m_UpdownUI = null;

	// Use this for initialization
	protected override void Start () {
		// Sound prefabs are loaded once here and cloned on each press by OnPlaySE and
		// OnPlaySECancel.
		base.Start();

		// ※シーンで固定にするのであれば↓参照
		m_SoundPrefabOk     = Resources.Load("Prefab/Audio/SE/se1") as GameObject;
		m_SoundPrefabCancel = Resources.Load("Prefab/Audio/SE/se2") as GameObject;

        // Reuses an UpdownUI root already in the scene, otherwise instantiates the prefab; either
        // way the cUISetting is taken from its child named UpdownUI.
        GameObject canvasobj = GameObject.Find("UpdownUI");

        if (canvasobj == null)
        {
            canvasobj = GameObject.Instantiate(Resources.Load("Prefab/UI/UpdownUI")) as GameObject;
        }

        m_UpdownUI = canvasobj.transform.Find("UpdownUI").GetComponent<cUISetting>();

        // ChapterCreate and EpisodeCreate need challenge progress; when it is not cached, the
        // challenge request goes first and its reply in Notify chains the story request, so in
        // both branches the GetStoryInfo reply fires the first TRANSITION.
        if (cSystem.PrefMgr.GameData.ChallengeInfo == null)
        {
            cSystem.ServerMgr.Connect_GetChallengeMissionInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        }
        else
        {
            cSystem.ServerMgr.Connect_GetStoryInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
        }
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();

		// Checked every frame so the transition waits for every banner load started by
		// ChapterCreate.
		CheckAssetBundleEnd();

		if(alpha_change)
		{
			ChapterAlphaChange();
		}
	}

	/// <summary>
	/// Registers one pending load; ChapterCreate calls it after attaching the OnLoadFinished
	/// delegate that bumps the finished count.
	/// </summary>
	public void AssetBundleLoadStart()
	{
		asset_bundle_cnt ++;
		asset_bundle_load = true;
	}

	public void CheckAssetBundleEnd()
	{
		// Only armed after a load was started; if ChapterCreate shows no chapter, nothing is armed
		// and this check never fires the transition.
		if(asset_bundle_load)
		{
			if(asset_bundle_cnt == asset_bundle_finish)
			{
				// Counters are cleared before the transition so a later batch starts from zero and
				// the event fires once per batch.
				asset_bundle_cnt = 0;
				asset_bundle_finish = 0;
				asset_bundle_load = false;

				TransitionFSM("TRANSITION");
			}
		}
	}

	/// <summary>
	/// Builds one banner per chapter of the current menu that is open now, stopping after the first
	/// chapter not fully cleared, so the list shows the cleared chapters plus the next one to play.
	/// The FSM advances later through CheckAssetBundleEnd, not here.
	/// </summary>
	public void ChapterCreate()
	{
		if(chapter_create_end){
			TransitionFSM("TRANSITION");
			return;
		}

		// チャプター管理テーブルのデータ取得
		List<cServerConnectManager.cChallengeMissionLevelData> chapter_list = new List<cServerConnectManager.cChallengeMissionLevelData>();
		// Rows come from the level lookup with key 100000 and are filtered to MISSION.Menu below.
		chapter_list.AddRange(cSystem.DatabaseMgr.GetChallengeLevelList(100000));

		// 時間の情報
		DateTime now_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

		bool clear_flag = false;
		int create_cnt = 0;
		foreach(cServerConnectManager.cChallengeMissionLevelData chapter in chapter_list)
		{
			if(chapter.challenge_mission_menu != MISSION.Menu)
				continue;

			// 時間の情報
			DateTime start_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(chapter.start_at);
			DateTime end_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(chapter.end_at);

            // Number of missions in the chapter, compared with the cleared count below to decide
            // whether the chapter is complete.
            int cntChallengeLevel = cSystem.DatabaseMgr.GetChallengeCnt(chapter.challenge_mission_level);
            int clearchapter = 0;

			// 最初のチャプターが未クリアなら抜ける
			if(clear_flag)
				continue;

			bool time_check = false;
			// A chapter is open when start_at <= now < end_at; e.g. with start 10:00 and end 12:00
			// it shows at 10:00 and 11:59 but not at 12:00.
			int time_result = now_time.CompareTo(start_time);
			if(time_result > 0 || time_result == 0)
			{
				time_result = now_time.CompareTo(end_time);
				if(time_result < 0)
				{
					time_check = true;
				}
			}

			if(!time_check)
				continue;
		
			// Counts this chapter's saved missions with status 2, the value this code treats as
			// cleared.
			for(int i = 0; i < cSystem.PrefMgr.GameData.ChallengeInfo.StoryChallengeMissionNum; i++)
			{
				// チャレンジミッションの情報
				cServerConnectManager.cChallengeMissionSaveData data = cSystem.PrefMgr.GameData.ChallengeInfo.story_challenge_mission_data[i];
				int mission_lv = data.challenge_mission_level_id;
				
				if(mission_lv != chapter.challenge_mission_level)
					continue;

				if(data.challenge_mission_status != 2)
					continue;

                clearchapter++;
			}

            // A chapter with fewer cleared missions than it holds is still shown, but sets
            // clear_flag so nothing after it is.
            if (clearchapter != cntChallengeLevel)
			{
				clear_flag = true;
			}

			// プレハブ生成
			GameObject v_item_story = Instantiate(PFB_Chapter);
			v_item_story.transform.SetParent(m_tfChapterScrollView, false);
			// Each clone moves to the top, so later chapters appear above earlier ones.
			v_item_story.transform.SetAsFirstSibling(); //プレハブを一番上に設定
			// The name carries chapter.id so OnGetButtonNum can parse it back.
			v_item_story.name = chapter.id.ToString();
			v_item_story.gameObject.SetActive (true);

			v_item_story.SetPosition (345f, 0f, 0f);
			
			// ステータス表示
			v_item_story.Child("States").SetActive(clearchapter == cntChallengeLevel);

			// byID
			cGraphicAutoBind chapter_graphic = cGraphicAutoBind.Create(v_item_story, "storybnr/st_senariolist_" + create_cnt.ToString("D3"), "st_senariolist_" + create_cnt.ToString("D3"));
			// On load the image is set to its native size and the finished count is bumped, which
			// CheckAssetBundleEnd compares with the started count.
			chapter_graphic.OnLoadFinished = delegate() {
				v_item_story.GetComponent<Graphic>().SetNativeSize();
				asset_bundle_finish ++;
			};
			AssetBundleLoadStart();

			create_cnt++;
		}
		
		// 生成終了
		chapter_create_end = true;
	}

	/// <summary>
	/// The item's name was set to chapter.id in ChapterCreate, so int.Parse recovers the chapter
	/// id; a non-numeric name makes int.Parse throw. The fade started here ends with TRANSITION.
	/// </summary>
	public void OnGetButtonNum(GameObject button)
	{
		string button_name = button.name;
		
		int num = int.Parse(button_name);
		
		chapter_num = num;

		AlphaChange();
	}

	private float alpha = 1.0f;
	private bool alpha_change = false;

	// Update内でAlphaを変更
	public void AlphaChange()
	{
		alpha_change = true;
	}

	/// <summary>
	/// Runs each frame while alpha_change is set; alpha drops by 0.1 per frame, so the fade lasts
	/// about ten frames whatever the frame time. When alpha falls below zero, both lists return to
	/// full opacity and TRANSITION fires once.
	/// </summary>
	public void ChapterAlphaChange()
	{
		alpha -= 0.1f;

		m_tfChapterScrollView.GetComponent<CanvasGroup> ().alpha = alpha;
		m_tfEpisodeScrollView.GetComponent<CanvasGroup> ().alpha = alpha;

		if(alpha < 0.0f)
		{
			alpha = 1.0f;
			alpha_change = false;
			m_tfChapterScrollView.GetComponent<CanvasGroup> ().alpha = alpha;
			m_tfEpisodeScrollView.GetComponent<CanvasGroup> ().alpha = alpha;
			TransitionFSM("TRANSITION");
		}
	}

	// 生成するシーンが画面にある場合は
	public void OnChallengeMissionDelete()
	{
		// Removes every episode item so EpisodeCreate can rebuild for another chapter; Destroy
		// takes effect at frame end, so childCount stays stable during the loop.
		for(int i = 0; i < m_tfEpisodeScrollView.childCount; ++i) {
			Destroy(m_tfEpisodeScrollView.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Builds the episode list for chapter_num in table order: each open episode gets an item up to
	/// and including the first one not yet cleared, then the loop stops. Unlike ChapterCreate it
	/// fires TRANSITION itself, because its icon loads are not counted.
	/// </summary>
	public void EpisodeCreate()
	{
		// エピソード管理のテーブル
		cServerConnectManager.cChallengeMissionData[] episode_list = cSystem.DatabaseMgr.ChallengeLevelAll(chapter_num);

		int create_cnt = 0;
		bool clear_flag = false;

		// 時間の情報
		DateTime now_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(cSystem.m_nowtime);

		foreach(cServerConnectManager.cChallengeMissionData episode in episode_list)
		{
			// 時間の情報
			DateTime start_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(episode.start_at);
			DateTime end_time = Library.Common.cUnixTimeUtility.ConvertToDateTime(episode.end_at);

			// 次に遊べるエピソードを設定しているので抜ける
			if(clear_flag)
				break;
			
			bool time_check = false;
			int time_result = now_time.CompareTo(start_time);
			if(time_result > 0 || time_result == 0)
			{
				time_result = now_time.CompareTo(end_time);
				if(time_result < 0)
				{
					time_check = true;
				}
			}

			if(!time_check)
				continue;

			// With mission_num 0 every progress loop is skipped, so the first open episode counts
			// as uncleared and is the only one shown.
			int mission_num = cSystem.PrefMgr.GameData.ChallengeInfo.StoryChallengeMissionNum;
			if(mission_num != 0){
				if(mission_num > 0)
				{
					// Marks the episode uncleared when its saved record has a status other than 2;
					// an episode with no saved record is caught by check_clear_flag below.
					for(int i = 0; i < mission_num; i++)
					{
						// チャレンジミッションの情報
						cServerConnectManager.cChallengeMissionSaveData data = cSystem.PrefMgr.GameData.ChallengeInfo.story_challenge_mission_data[i];

						// 現在のmission.idが取得してきたmission.idと一致する場合
						if(data.challenge_mission_level_id != chapter_num)
							continue;
						
						if(data.challenge_mission_id != episode.challenge_mission_id)
							continue;
						
						// クリアしていない場合
						if(data.challenge_mission_status != 2)
						{
							clear_flag = true;
							break;
		                }
		            }
				}
			}
			// Incremented before use, so the first shown episode is labelled Ep1 whatever its id.
			create_cnt ++;

			// プレハブ生成
			GameObject v_item_mission = Instantiate(PFB_Episode);
			v_item_mission.transform.SetParent(m_tfEpisodeScrollView, false);
			v_item_mission.transform.SetAsFirstSibling(); //プレハブを一番上に設定
			// The name holds challenge_mission_id for OnGetEpisodeButtonNum to parse back.
			v_item_mission.name = episode.challenge_mission_id.ToString();
			v_item_mission.tag = "challenge";
			v_item_mission.gameObject.SetActive (true);

			// ミッション名
			v_item_mission.GetComponentInChild<Text>("Purpose/MissionName").text = episode.challenge_mission_title;
			v_item_mission.GetComponentInChild<Text>("Purpose/MissionLevel").text = string.Format ("Ep{0}", create_cnt);

			// ミッション履行条件
			v_item_mission.GetComponentInChild<Text>("Purpose/TrunBack/Turn").text = episode.mission_turn + "ターン";
			v_item_mission.GetComponentInChild<Text>("StaminaConsumption/Stamina").Text(episode.mission_stamina);
			v_item_mission.GetComponentInChild<Text>("Purpose/NumberLimitBack/Number").text = episode.npc_user_num + "人";
			v_item_mission.GetComponentInChild<Text>("Purpose/ClearingConditionsBack/Clearing").text = episode.challenge_mission_description;

			// Episodes that pass MISSION.is期間表示 show their end_at deadline and get a taller row,
			// minHeight 245, to fit it.
			if (MISSION.is期間表示 (episode)) {
				v_item_mission.Child("Deadline").SetActive(true);
				v_item_mission.GetComponent<LayoutElement> ().minHeight = 245;
				v_item_mission.GetComponentInChild<Text> ("Deadline/DeadlineNum").text = episode.end_at;
			}

			// クリアステータス
			GameObject state_clear = v_item_mission.Child ("State/Clear");
			
			// check_clear_flag stays false when no saved record of this episode has status 2,
			// which then ends the list after this item.
			bool check_clear_flag = false;
			if(mission_num > 0)
			{
				for(int i = 0; i < mission_num; i++)
				{
					// チャレンジミッションの情報
					cServerConnectManager.cChallengeMissionSaveData data = cSystem.PrefMgr.GameData.ChallengeInfo.story_challenge_mission_data[i];
					
					// 現在のmission.idが取得してきたmission.idと一致する場合
					if(data.challenge_mission_level_id != chapter_num)
						continue;
					
					if(data.challenge_mission_id != episode.challenge_mission_id)
						continue;

					// クリアしている場合
					if(data.challenge_mission_status == 2)
					{
						state_clear.SafeSetActivate(true);
						check_clear_flag = true;
						break;
		            }
		        }
			}

			if(!check_clear_flag)
				clear_flag = true;

			// 星　現在クリアしている条件分表示
			// ①敵をハッキング許可 or ②ハッキングした駅の数 or ③カメラ召喚数 or ④出現したIR N以下 or ⑤出箭したIR 全ゾーンで一回ずつ
			GameObject v_goStar1 = v_item_mission.Child ("Star1/GetStar1");
			GameObject v_goStar2 = v_item_mission.Child ("Star2/GetStar2");
			GameObject v_goStar3 = v_item_mission.Child ("Star3/GetStar3");

			if(mission_num > 0){
				for(int i = 0; i < mission_num; i++)
				{
					// チャレンジミッションの情報
					cServerConnectManager.cChallengeMissionSaveData data = cSystem.PrefMgr.GameData.ChallengeInfo.story_challenge_mission_data[i];
					
					// 現在のmission.idが取得してきたmission.idと一致する場合
					if(data.challenge_mission_level_id != chapter_num)
						continue;
					
					// Stars are matched against episode.challenge_mission_id, as the clear check is.
					if(data.challenge_mission_id != episode.challenge_mission_id)
						continue;

					if(data.clear_condition_flag_1 == 1)
					{
						v_goStar1.SafeSetActivate(true);
					}
					if(data.clear_condition_flag_2 == 1)
					{
						v_goStar2.SafeSetActivate(true);
					}
					if(data.clear_condition_flag_3 == 1)
					{
						v_goStar3.SafeSetActivate(true);
					}
				}
			}

			GameObject purpose = v_item_mission;
			
			GameObject parts = purpose.Child ("Content");
			
			GameObject v_goStarR1 = parts.Child ("Star1/GetStar1"); 	// 星
			GameObject v_goStarR2 = parts.Child ("Star2/GetStar2"); 	// 星
			GameObject v_goStarR3 = parts.Child ("Star3/GetStar3"); 	// 星
			
			if(mission_num > 0){
				for(int i = 0; i < mission_num; i++)
				{
					// チャレンジミッションの情報
					cServerConnectManager.cChallengeMissionSaveData data = cSystem.PrefMgr.GameData.ChallengeInfo.story_challenge_mission_data[i];
					
					// 現在のmission.idが取得してきたmission.idと一致する場合
					if(data.challenge_mission_level_id != chapter_num)
						continue;
					
					if(data.challenge_mission_id != episode.challenge_mission_id)
						continue;
					
					if(data.clear_condition_flag_1 == 1)
					{
						v_goStarR1.SafeSetActivate(true);
					}
					if(data.clear_condition_flag_2 == 1)
					{
						v_goStarR2.SafeSetActivate(true);
					}
					if(data.clear_condition_flag_3 == 1)
					{
						v_goStarR3.SafeSetActivate(true);
					}
				}
			}

			// 副勝利条件報酬
            int[] Sub_clear_reward_present_id = {episode.sub_clear_reward_present_id_1, episode.sub_clear_reward_present_id_2, episode.sub_clear_reward_present_id_3 };
            string[] Sub_clear_condition_message = { episode.sub_clear_condition_message_1, episode.sub_clear_condition_message_2, episode.sub_clear_condition_message_3 };

			for(int i = 0; i < 3; i++)
			{
				int key_number = i + 1;
				
				cServerConnectManager.cPresentData data = cSystem.DatabaseMgr.GetPresentInfo(Sub_clear_reward_present_id[i]);
				
				string text = string.Empty;
				// Types 1 to 3 take name and icon from the item table; type 4 uses the train card
				// name and loads its icon by id, e.g. card_id 7 gives train_card_icon_0007; type 5
				// shows only the avatar name; types 6 and 7 read fixed item ids 14 and 15. Any
				// other type leaves the text empty, but the message is still written.
				switch(data.item_type)
				{
				case 1://ベーシックアイテム
				case 2:// スペシャルアイテム
				case 3:// ボックスアイテム
					cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo(data.item_id);
					text = item_data.item_name;
					text = text + (" x" + data.item_quantity);	
					purpose.transform.Find("Content/Item"+key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + item_data.item_icon) as Texture2D;
					break;
				case 4://乗車カード
					cServerConnectManager.cTrainCardData train_card_data = cSystem.DatabaseMgr.GetTrainInfo (data.item_id);
					text = train_card_data.card_name_kana + train_card_data.card_name;
					text = text + (" x" + data.item_quantity);	
					
					string item_icon_name = "train_card_icon_" + train_card_data.card_id.ToString("D4");					
					
					cGraphicAutoBind graphic = cGraphicAutoBind.Create(parts.Child ("Item"+key_number), "traincard/traincard_icon_list/" + item_icon_name, item_icon_name);
					break;
				case 5://アバター
					cServerConnectManager.cAvatarData avatar_data = cSystem.DatabaseMgr.GetAvatarInfo(data.item_id);
					text = avatar_data.avatar_name;
					text = text + (" x" + data.item_quantity);	
					break;
				case 6://ICチケット
					int item_id = 14;
					cServerConnectManager.cItemData ic_ticket = cSystem.DatabaseMgr.GetItemInfo(item_id);
					text = ic_ticket.item_name;
					text = text + (" x" + data.item_quantity);	
					purpose.transform.Find("Content/Item"+key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + ic_ticket.item_icon) as Texture2D;
					break;				
				case 7://スタミナ回復薬
					int item_id2 = 15;
					cServerConnectManager.cItemData kaifuku_item = cSystem.DatabaseMgr.GetItemInfo(item_id2);
					text = kaifuku_item.item_name;
					text = text + (" x" + data.item_quantity);					
					purpose.transform.Find("Content/Item"+key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + kaifuku_item.item_icon) as Texture2D;
					break;		
				}
				
				purpose.transform.Find("Content/"+"Item"+key_number+"/Text").GetComponent<Text>().text = text;
				purpose.transform.Find("Content/"+"Mission"+key_number).GetComponent<Text>().text = Sub_clear_condition_message [i];
			}
		}

		// 生成終了
		episode_create_end = true;

		TransitionFSM("TRANSITION");
	}

	/// <summary>
	/// Records the clicked episode's challenge_mission_id from the item name and fills the popup,
	/// then advances the FSM of whichever scene cSystem.SceneCtrl currently holds.
	/// </summary>
	public void OnGetEpisodeButtonNum(GameObject button)
	{
		string button_name = button.name;
		
		int num = int.Parse(button_name);
		
		episode_num = num;

		SetSelectDetail (button);

		cSystem.SceneCtrl.Scene.TransitionFSM("TRANSITION");
	}

	/// <summary>
	/// purpose_go is always true, so each episode item shows Purpose when purpose is true and
	/// Content otherwise.
	/// </summary>
	public void OnDetailChange(bool purpose)
	{	
		// true:purpose false:parts
		bool purpose_go = true;
		
		foreach(Transform trans in m_tfEpisodeScrollView)
		{	
			trans.Child ("Purpose").SafeSetActivate(purpose == purpose_go);
			trans.Child ("Content").SafeSetActivate(!(purpose == purpose_go));
		}
	}

	/// <summary>
	/// Copies the clicked item's visible texts and star states into the popup, adds the start
	/// station and an immediate-clear note from the mission table, rebuilds the reward rows, stores
	/// VELDANIA.MstMission and adds an EffectItem under Epside. Most values are read back from the
	/// item, so EpisodeCreate must have filled it.
	/// </summary>
	public void SetSelectDetail(GameObject button)
	{
		cServerConnectManager.cChallengeMissionData data = cSystem.DatabaseMgr.GetChallengeInfo(chapter_num, episode_num);

		GameObject detail = m_goPopupSelect.Child("Frame/Mission");
		
		Transform popup = detail.Child ("Purpose").transform;
		Transform select = button.Child ("Purpose").transform;

		popup.GetComponentInChild<Text>("MissionName").text = select.GetComponentInChild<Text>("MissionName").text;
		popup.GetComponentInChild<Text>("MissionLevel").text = select.GetComponentInChild<Text>("MissionLevel").text;
		popup.GetComponentInChild<Text>("Destination").text = select.GetComponentInChild<Text>("Destination").text;

		popup.GetComponentInChild<Text>("NumberLimitBack/Number").text = select.GetComponentInChild<Text>("NumberLimitBack/Number").text;
		popup.GetComponentInChild<Text>("TrunBack/Turn").text = select.GetComponentInChild<Text>("TrunBack/Turn").text;
		// Stamina sits outside Purpose on the item, so it is read from the button root rather than
		// from select.
		popup.GetComponentInChild<Text>("StaminaConsumption/Stamina").text = button.GetComponentInChild<Text>("StaminaConsumption/Stamina").text;

		int start_point = data.start_point;
		Text clearingText = popup.GetComponentInChild<Text>("ClearingConditionsBack/Clearing");
		clearingText.text = select.GetComponentInChild<Text>("ClearingConditionsBack/Clearing").text;
		// The start station name from the station table is appended to the copied description,
		// followed by an immediate-clear note when the first clear condition value is 1.
		clearingText.text += ("\n出発地点：" + cSystem.DatabaseMgr.GetStationInfo(start_point).station_name + "駅");
		
		if(data.Clear_condition_value()[0] == 1)
		{
			clearingText.text += ("\n条件達成で即時ミッションクリア");
		}

		// Popup stars mirror activeSelf of the item's top-level Star1 to Star3 marks.
		for(int i = 0; i < 3; i ++)
		{
			string path = string.Format("Star{0}/GetStar{0}", i+1);
			bool v_haveDate = button.Child (path).gameObject.activeSelf; 
			popup.Child (path).SafeSetActivate(v_haveDate);
		}

		GameObject parts = detail.Child ("Content");
		
		// Reward rows use the same type switch as EpisodeCreate but write into the popup's
		// Content, with paths relative to it.
		if(data != null){
			// 副勝利条件報酬
            int[] Sub_clear_reward_present_id = { data.sub_clear_reward_present_id_1, data.sub_clear_reward_present_id_2, data.sub_clear_reward_present_id_3 };
            string[] Sub_clear_condition_message = { data.sub_clear_condition_message_1, data.sub_clear_condition_message_2, data.sub_clear_condition_message_3 };

			for(int i = 0; i < 3; i++)
			{
				int key_number = i + 1;
				
                cServerConnectManager.cPresentData getpresentdata = cSystem.DatabaseMgr.GetPresentInfo(Sub_clear_reward_present_id[i]);
				
				string text = string.Empty;
                switch (getpresentdata.item_type)
				{
                    case 1://ベーシックアイテム
                    case 2:// スペシャルアイテム
                    case 3:// ボックスアイテム
                        cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo(getpresentdata.item_id);
                        text = item_data.item_name;
                        text = text + (" x" + getpresentdata.item_quantity);
                        parts.transform.Find("Item" + key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + item_data.item_icon) as Texture2D;
                        break;
                    case 4://乗車カード
                        cServerConnectManager.cTrainCardData train_card_data = cSystem.DatabaseMgr.GetTrainInfo(getpresentdata.item_id);
                        text = train_card_data.card_name_kana + train_card_data.card_name;
                        text = text + (" x" + getpresentdata.item_quantity);

                        string item_icon_name = "train_card_icon_" + train_card_data.card_id.ToString("D4");

                        cGraphicAutoBind graphic = cGraphicAutoBind.Create(parts.Child("Item" + key_number), "traincard/traincard_icon_list/" + item_icon_name, item_icon_name);
                        break;
                    case 5://アバター
                        cServerConnectManager.cAvatarData avatar_data = cSystem.DatabaseMgr.GetAvatarInfo(getpresentdata.item_id);
                        text = avatar_data.avatar_name;
                        text = text + (" x" + getpresentdata.item_quantity);
                        break;
                    case 6://ICチケット
                        int item_id = 14;
                        cServerConnectManager.cItemData ic_ticket = cSystem.DatabaseMgr.GetItemInfo(item_id);
                        text = ic_ticket.item_name;
                        text = text + (" x" + getpresentdata.item_quantity);
                        parts.transform.Find("Item" + key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + ic_ticket.item_icon) as Texture2D;
                        break;
                    case 7://スタミナ回復薬
                        int item_id2 = 15;
                        cServerConnectManager.cItemData kaifuku_item = cSystem.DatabaseMgr.GetItemInfo(item_id2);
                        text = kaifuku_item.item_name;
                        text = text + (" x" + getpresentdata.item_quantity);
                        parts.transform.Find("Item" + key_number).GetComponent<RawImage>().texture = (Texture)Resources.Load("Texture/Item/item_" + kaifuku_item.item_icon) as Texture2D;
                        break;
				}
				
                parts.transform.Find("Item" + key_number + "/Text").GetComponent<Text>().text = text;
                parts.transform.Find("Mission" + key_number).GetComponent<Text>().text = Sub_clear_condition_message[i];
			}
		}

		// OnSceneChangeMainGame sets this again from the same chapter and episode pair before
		// loading the game.
		VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(chapter_num, episode_num);
		
		//サポート運転士用エフェクトアイテム
		GameObject cardObj = GameObject.Instantiate(Resources.Load("Prefab/Event/EffectItem")) as GameObject;
		cardObj.name = "EffectItem";
		cardObj.GetComponent<cEffectItem>().SetParent(Epside);
		cardObj.GetComponent<cEffectItem>().SetTitleChange("サポート運転士");
	}

	//エフェクトアイテムの削除
	public void EffectItemDelete()
	{
		// Destruction is deferred to frame end, so walking by index over childCount reaches every
		// child.
		for (int i = 0; i < Epside.childCount; i++) {
			Transform child = Epside.GetChild(i);
			Destroy(child.gameObject);
		}
	}

	//戻るボタン
	public void OnBtnBack()
	{
		// The main transition is set to Challenge before the Main scene is loaded.
		cSystem.MainTransition = cnxDefine.eMainTransition.Challenge;
		cSystem.SceneCtrl.LoadLevel("Main", true);
	}

	// チャレンジミッションスタート押下時のアクション
	public void Action_ToChallengeStart()
	{
		// スタミナをチェック
		int staminaCost = cSystem.DatabaseMgr.GetChallengeInfo (chapter_num, episode_num).mission_stamina;
		if (staminaCost > cSystem.PrefMgr.UserData.Basic.Stamina) {

			// スタミナ不足

			// 消費するスタミナがスタミナ上限より大きい場合はそもそも挑戦不可能
			if (cSystem.PrefMgr.UserData.Basic.StaminaMax < staminaCost) {

				CreatePopup_SingleButton ("スタミナ不足", "スタミナが足りません！\nスタミナの最大値は\nランクを上げる事で\n増やす事が出来ます。"
					                         , "OK"
											, delegate()
					{
						TransitionFSM ("BACK");
					});
			}

			// スタミナ不足ではあるが スタミナ上限より挑戦可能ではある場合はスタミナ回復提案
			else {

				// 回復手段をアイテム、IC、ICチャージに絞る

				int itemCount = 0;
				// Stamina extension row 2 gives the recovery item_id, matched against the user's
				// items for a held count; row 1 gives the IC cost, which stays 0 when that row is
				// missing.
				cServerConnectManager.cStaminaExtensions itemData =  cSystem.DatabaseMgr.GetStaminaExtensionsData (2);
				if (itemData != null) {
					int N = cSystem.PrefMgr.UserData.UserItem.Num;
					for (int i = 0; i < N; i++) {
						if (cSystem.PrefMgr.UserData.UserItem.Data [i].item_id == itemData.item_id) {
							itemCount = cSystem.PrefMgr.UserData.UserItem.Data [i].item_num;
							break;
						}
					}
				}

				cServerConnectManager.cStaminaExtensions icData =  cSystem.DatabaseMgr.GetStaminaExtensionsData (1);
				int icData_cost = 0;
				if (icData != null) {
					icData_cost = icData.cost;
				}

				// 恢復薬
				if (itemCount > 0) {
					CreatePopup_TwinButton ("スタミナ回復", "スタミナが足りません！\n回復薬を1個使用して\nスタミナを回復しますか？"
						, "キャンセル", "OK"
						, delegate()
						{
							TransitionFSM ("BACK");	// 最初からやり直し
						}
					, delegate()
					{
						// The connecting overlay shows before the request; the StaminaRecoveryRun
						// reply in Notify hides it and restarts the start flow. The last argument
						// picks the recovery kind: 2 here for the item, 1 below for IC.
						VisibleConnectWithTouchNG ();
						// The log records the item count before and after, e.g. 3 gives
						// item[3->2].
						cSystem.SetBehaviorLog(724203 //	724203	INT	アプリユーザー動作:リソース変更:スタミナ回復の記録タイプ
							, "ショップ回復：アイテム_item["  // 記録内容
							+ itemCount + "->" + (itemCount -1) + "]"	// 記録内容 続き
							, false);
						cSystem.ServerMgr.Connect_StaminaRecoveryRun (this, cSystem.PrefMgr.UserData.Basic.UserId, 2);
					});

					// ICを消費
				} else if (cSystem.PrefMgr.UserData.Basic.Icoca >= icData_cost) {
					CreatePopup_TwinButton ("スタミナ回復", "スタミナが足りません！\nICを1枚消費して\nスタミナを回復しますか？"
						, "キャンセル", "OK"
						, delegate()
						{
							TransitionFSM ("BACK");
						}
					, delegate()
					{
						VisibleConnectWithTouchNG ();
						cSystem.SetBehaviorLog(724202
											   , "ショップ回復：IC_ic["
											   + cSystem.PrefMgr.UserData.Basic.Icoca + "->" + (cSystem.PrefMgr.UserData.Basic.Icoca -1) + "]"
											   , true);
						cSystem.ServerMgr.Connect_StaminaRecoveryRun (this, cSystem.PrefMgr.UserData.Basic.UserId, 1);
					});
				} else {
					CreatePopup_TwinButton ("スタミナ回復", "スタミナが足りません！\nICで回復できます。\nICをチャージしますか？"
						, "キャンセル", "OK"
						, delegate()
						{
							TransitionFSM ("BACK");
						}
					, delegate()
					{
						// ICチャージシーンへ遷移
						TransitionFSM ("SWITCH_1");
					});

				}
			}

		}else{

			// スタミナが足りているので準備のできているサーバリクエストから処理を再開させる
			m_FsmInvokeInit = true;
			// Enough stamina: setting m_FsmInvokeInit makes the coroutine send the start request
			// on its first call.
			m_NowCoroutineId = PlayCoroutine(Action_ChallengeStart);
		}
	}

	// ミッションスタート押下時のアクション
	public bool Action_ChallengeStart()
	{
		// Returns false while waiting for the start reply and true once that reply has been
		// applied.
		if (m_FsmInvokeInit)
		{
			cSystem.ServerMgr.Connect_StartChallengeMissionInfo(this, cSystem.PrefMgr.UserData.Basic.UserId, episode_num, chapter_num, 1, VELDANIA.EffectItemId, VELDANIA.BoostItemId);
			m_FsmInvokeInit = false;
		}
		
		// Notify fills Data on any ConnectFinished, so the type test ignores replies to other
		// requests.
		if (m_ConnectInfo.Data != null && m_ConnectInfo.Data is cServerConnectManager.cReceiveStartChallengeMissionInfo)
		{
			cServerConnectManager.cReceiveStartChallengeMissionInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveStartChallengeMissionInfo;
			
			cSystem.PrefMgr.UserData.Basic.Stamina				= data.stamina;
			cSystem.PrefMgr.UserData.Basic.StaminaEndTime		= data.stamina_end_time;
			
			// Reset drops the consumed reply so a later run waits for a fresh one.
			m_ConnectInfo.Reset();
			
			// 先行しているコルーチンがなければ強制遷移
			if(!IsFirstActionCoroutine(m_NowCoroutineId))
			{
				m_NowCoroutineId = -1;
				m_FsmInvokeInit = true;

				TransitionFSM ("TRANSITION");
			}
			
			return true;
		}
		
		return false;
	}

	// メインゲームへの遷移
	public void OnSceneChangeMainGame()
	{
		VELDANIA.MstMission = cSystem.DatabaseMgr.GetChallengeInfo(chapter_num, episode_num);

		// A positive before_scenario_id means a pre-mission story exists; otherwise the game loads
		// directly.
		if (VELDANIA.MstMission.before_scenario_id > 0) {
			StoryReadCheck ();
		}else{
			cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
		}
	}

	/// <summary>
	/// Looks for the scenario in the read list received with GetStoryInfo. An unread one plays
	/// through STORY.NEXT_STORY_SCENE with Maingame as the next scene, and a read one loads
	/// Maingame directly. The loop keeps going after a match, which only sets the flag again.
	/// </summary>
	public void StoryReadCheck()
	{
		//会話読み込み完了待ち
		bool read_flag = false;
		for(int i = 0; i < STORY.READ_DATA.scenario_num; i++)
		{
			if(STORY.READ_DATA.scenario_id_list[i] != VELDANIA.MstMission.before_scenario_id)
				continue;

			read_flag = true;
		}

		if(!read_flag)
		{
			STORY.NEXT_STORY_SCENE("Maingame", VELDANIA.MstMission.before_scenario_id);
		}else{
			cSystem.SceneCtrl.LoadScene("Maingame", true, true, false);
		}
	}

	/// <summary>
	/// Handles audio bundles from the main scene or the asset bundle manager and replies from the
	/// server manager; base.Notify runs in every case, including a null subject.
	/// </summary>
	public override bool Notify(cMonoBehaviourEx subject)
	{
		if(subject && subject.SubjectData != null)
		{
			// シーン対象のデータ
			if(subject is cSceneMain){
				int v_Num = subject.SubjectData.Count();
				for(int i=0; i<v_Num; i++)
				{
					cnxDefine.eSendType cmd = subject.SubjectData[i].Command;

					// シーン特有のコードは以下に記述
					if (cmd == cnxDefine.eSendType.GetAssetBundle) {
						var arg = subject.SubjectData [i].Argument [0];
						if (arg != null) {
							var asset = arg as GameObject;
							if (asset != null && asset.GetComponent<AudioSource> () != null) {
								//  BGMの処理
								var source = asset.GetComponent<AudioSource> ();
								if (source.name.StartsWith ("bgm")) {
									cSystem.AudioMgr.ChangeSnapshot (cAudioManager.eSnapshot.Main, 0.0f);
									// リスナーがカメラにアタッチされている場合はここでアクティブにしていく
									cSystem.AudioMgr.ActiveListener (true);
									cSystem.AudioMgr.RegisterDirect (source);
									cSystem.AudioMgr.PlayBGM (source.name, 0.0f, 0.0f);
								} else {
									// ダウンロードしたソースの後処理が不要の場合
									cSystem.AudioMgr.RegisterDirect (source);
								}
							}
						}
					}
				}
			}
			else if(subject is cServerConnectManager){
				int v_Num = subject.SubjectData.Count();
				for(int i=0; i<v_Num; i++){
					switch(subject.SubjectData[i].Command)
					{
					//通信が完了した時
					case cnxDefine.eSendType.ConnectFinished :
						// ConnectFinished arguments: 0 is the request type, 1 the reply object, 2
						// whether the connection succeeded.
						m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
						m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
						m_ConnectInfo.IsConnect = (bool)subject.SubjectData[i].Argument[2];
						
						switch(m_ConnectInfo.Type)
						{
						case cServerConnectManager.eConnectType.GetCard:
						{
							cServerConnectManager.cReceiveGetCard recvData = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetCard;
							cSystem.PrefMgr.UserData.InitUserCard(recvData);
							// Card data chains a master-card request.
							cSystem.ServerMgr.Connect_GetMstCards(this);
							break;
						}

						case cServerConnectManager.eConnectType.GetStoryInfo:
						{
							cServerConnectManager.cReceiveGetStoryInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetStoryInfo;
							// Kept for StoryReadCheck; this reply ends the startup request chain
							// and starts the FSM.
							STORY.READ_DATA = data;
							TransitionFSM("TRANSITION");
						break;
						}

						case cServerConnectManager.eConnectType.StoryRead:
						{
							STORY.NEXT_STORY_SCENE("Maingame", VELDANIA.MstMission.before_scenario_id);
						break;
						}

						case cServerConnectManager.eConnectType.GetChallengeMissionInfo:
						{
	                        cServerConnectManager.cReceiveGetChallengeMissionInfo data = m_ConnectInfo.Data as cServerConnectManager.cReceiveGetChallengeMissionInfo;
	                        // Second step of the startup chain from Start: the challenge list is
	                        // cached, then story info is requested.
	                        cSystem.PrefMgr.GameData.InitChallengeList(data);
	                        cSystem.ServerMgr.Connect_GetStoryInfo(this, cSystem.PrefMgr.UserData.Basic.UserId);
	                    break;
						}

						case cServerConnectManager.eConnectType.StaminaRecoveryRun:
						{
							Debug.Log ("[Info] 通信 StaminaRecoveryRun");

							InvisibleConnect ();

							// 戻り値の型確認
							cServerConnectManager.cReceiveStaminaRecoveryRun recvData = subject.SubjectData [i].Argument [1] as cServerConnectManager.cReceiveStaminaRecoveryRun;
							if (recvData == null || recvData.user_data == null) {
								Debug.LogWarning ("[Info] 通信 StaminaRecoveryRun 戻り値の変換に失敗しました。 通信データを確認して下さい。");
								if (recvData != null) {
									Debug.LogWarning ("[Info] 通信 StaminaRecoveryRun エラーコード:" + recvData.code);
								}
								CreatePopup_SingleButton (
									"確認"
									, "予期せぬエラーが発生しました!\nしばらくしてから再度お試しください!"
								, "OK"
								, delegate()
									{
										TransitionFSM ("ERROR");
									});

								continue;
							}

							// On success the user data is replaced and the top stamina display
							// reset, and the popup's OK sets the send flag and restarts
							// Action_ChallengeStart so the start resumes.
							cSystem.PrefMgr.UserData.InitUserData(recvData.user_data);

							// Update ステータス Stamina
							cStaminaUpdate	topUIstamina		= m_UpdownUI.transform.GetComponentInChild<cStaminaUpdate> ("TopUI/Stamina");
							topUIstamina.Reset ();

							CreatePopup_SingleButton (
								 "確認"
								, "スタミナが回復しました！"
							, "OK"
							, delegate()
								{
									m_FsmInvokeInit = true;
									m_NowCoroutineId = PlayCoroutine(Action_ChallengeStart);
								});

							m_UpdownUI.SetTopUI();

							break;
						}
						}
						break;
						
					//エラーが起きた時
					case cnxDefine.eSendType.ConnectError :
					//タイムアウトした時
					case cnxDefine.eSendType.ConnectTimeOut :
						// Errors and timeouts still overwrite m_ConnectInfo; a pending
						// Action_ChallengeStart keeps waiting because Data is not the start reply
						// type. Only a GetProfileInfo failure backs out.
						m_ConnectInfo.Type = (cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0];
						m_ConnectInfo.Data = subject.SubjectData[i].Argument[1];
						
						if(m_ConnectInfo.Type == cServerConnectManager.eConnectType.GetProfileInfo)
						{
							TransitionFSM("BACK");
						}
						break;
						
					//サーバーエラーが起きた時
					case cnxDefine.eSendType.ServerError :
						// Server errors leave m_ConnectInfo untouched and back out only for
						// GetProfileInfo.
						if((cServerConnectManager.eConnectType)subject.SubjectData[i].Argument[0] == cServerConnectManager.eConnectType.GetProfileInfo)
						{
							TransitionFSM("BACK");
						}
						break;
					}
				}
			}else if(subject is cAssetBundleManager){
				int v_Num = subject.SubjectData.Count();
				for(int i=0; i<v_Num; i++){
					cnxDefine.eSendType cmd = subject.SubjectData[i].Command;
					
					if (cmd == cnxDefine.eSendType.GetAssetBundle) {
						var arg = subject.SubjectData [i].Argument [0];
						if (arg != null) {
							var asset = arg as GameObject;
							if (asset != null && asset.GetComponent<AudioSource> () != null) {
								//  BGMの処理
								var source = asset.GetComponent<AudioSource> ();
								if (source.name.StartsWith ("bgm")) {
									cSystem.AudioMgr.ChangeSnapshot (cAudioManager.eSnapshot.Main, 0.0f);
									// リスナーがカメラにアタッチされている場合はここでアクティブにしていく
									cSystem.AudioMgr.ActiveListener (true);
									cSystem.AudioMgr.RegisterDirect (source);
									cSystem.AudioMgr.PlayBGM (source.name, 0.0f, 0.0f);
								} else {
									// ダウンロードしたソースの後処理が不要の場合
									cSystem.AudioMgr.RegisterDirect (source);
								}
							}
						}
					}
				}
			}
		}
		
		return base.Notify(subject);
	}

	// 決定用の音
	public void OnPlaySE()
	{
		// Each press clones the prefab and hands its AudioSource to AudioMgr; no sound plays when
		// the prefab failed to load.
		if(m_SoundPrefabOk)
		{
			GameObject obj = GameObject.Instantiate(m_SoundPrefabOk) as GameObject;
			AudioSource source = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(source);
		}
	}
	
	// キャンセル用の音
	public void OnPlaySECancel()
	{
		if(m_SoundPrefabCancel)
		{
			GameObject obj = GameObject.Instantiate(m_SoundPrefabCancel) as GameObject;
			AudioSource source = obj.GetComponent<AudioSource>();
			cSystem.AudioMgr.Play(source);
		}
	}
	
	// ポップアップを作成ボタン1つ
	public cPopup CreatePopup_SingleButton(string caption, string body, string button, UnityEngine.Events.UnityAction action)
	{
		// CreateGeneralPurposePopup may return null, in which case nothing is set up and null is
		// returned.
		cPopup pop = CreateGeneralPurposePopup ();
		if (pop) {
			pop.IsManualHeightChange = false;
			pop.PopType = cPopup.ePopType.ScaleTV;
			
			// A null or empty caption hides the caption area.
			pop.ActivateCaption (!string.IsNullOrEmpty (caption));
			if (!string.IsNullOrEmpty (caption)) {
				pop.SetCaptionMessage (caption);
			}
			
			pop.ActivateBody (true);
			pop.SetBodyMessage (body);
			pop.SetBodyFontSize (28);
			
			pop.SetVisibleLeftButton (false);
			pop.SetVisibleRightButton (true);
			pop.SetVisibleCloseButton (false);
			
			// Old right-button handlers are cleared before the new action is added; the OK sound
			// is registered as a separate click event.
			pop.ClearRightButtonEvent ();
			pop.SetRightButtonMessage (button);
			pop.SetRightButtonEvent (action);
			
			pop.SetRightButtonClickEvent (OnPlaySE);
			
			pop.Open ();
		}

		return	pop;
	}

	// ポップアップを作成ボタン2つ
	public cPopup CreatePopup_TwinButton(string caption, string body, string left_button, string right_button, UnityEngine.Events.UnityAction left_action, UnityEngine.Events.UnityAction right_action)
	{
		cPopup pop = CreateGeneralPurposePopup ();
		if (pop) {
			pop.IsManualHeightChange = false;
			pop.PopType = cPopup.ePopType.ScaleTV;
			
			pop.ActivateCaption (!string.IsNullOrEmpty (caption));
			if (!string.IsNullOrEmpty (caption)) {
				pop.SetCaptionMessage (caption);
			}
			
			pop.ActivateBody (true);
			pop.SetBodyMessage (body);
			pop.SetBodyFontSize (28);
			
			pop.SetVisibleLeftButton (true);
			pop.SetVisibleRightButton (true);
			pop.SetVisibleCloseButton (false);
			
			// 前処理のClear等でいれておく
			pop.ClearLeftButtonEvent ();
			pop.ClearRightButtonEvent ();
			pop.ClearCloseButtonEvent ();
			
			pop.SetLeftButtonMessage (left_button);
			pop.SetRightButtonMessage (right_button);
			
			// Left is the cancel side with the cancel sound and right the confirm side with the OK
			// sound, so callers pass the cancel action first.
			pop.SetLeftButtonEvent (left_action);
			pop.SetRightButtonEvent (right_action);
			
			pop.SetLeftButtonClickEvent(OnPlaySECancel);
			pop.SetRightButtonClickEvent (OnPlaySE);
			
			pop.Open ();
		}

		return	pop;
	}


}
