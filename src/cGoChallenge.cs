using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Library.Common;

public class cGoChallenge : cActor
{
	/// <summary>
	/// Row prefab that every list builder instantiates; rows are parented under this transform with
	/// worldPositionStays false, so they take the parent's layout rather than keeping their world
	/// placement.
	/// </summary>
	[SerializeField] private GameObject			PFB_Mission;
	/// <summary>
	/// Its ChallengeMission.mission_level picks which level's database rows and save entries are
	/// listed and matched throughout this class.
	/// </summary>
	[SerializeField] private cGamePlay			gameplay;
	[SerializeField] private GameObject			popup_obj;
	[SerializeField] private cTinyPopup			popup;

	/// <summary>
	/// Fade value written into the color of each Graphic under the tagged rows; it starts at 1 and
	/// is put back to 1 once the rows are destroyed.
	/// </summary>
	private float	alpha			= 1.0f;
	/// <summary>
	/// Set by DestroyStart; while it is true, Update calls DestroyItem once per frame until
	/// DestroyItem clears it.
	/// </summary>
	private bool	alpha_change	= false;
	/// <summary>
	/// Number of rows built by the last list call. ChallengeList adds to its current value instead
	/// of starting from zero, so it expects zero on entry, which DestroyItem leaves behind.
	/// </summary>
	private int		mission_max		= 0;
	private const	int EX_NUM		= 1;

	private void Update()
	{
		// The fade lasts several frames because each call lowers alpha by only one step.
		if( alpha_change )
		{
			DestroyItem();
		}
	}

	/// <summary>
	/// Build the mission list
	/// </summary>
	public void	SetChallengeMission()
	{
		// The rows are built before TRANSITION fires, so they already exist when the scene FSM
		// moves to its next state.
		ChallgenList();
		cSystem.SceneCtrl.Scene.TransitionFSM( "TRANSITION" );
	}

	public void DestroyStart()
	{
		alpha_change = true;
	}

	public void	DestroyItem()
	{
		// Trace: 1.0, 0.8, 0.6, 0.4, 0.2, then about 0.0; the rows are destroyed on the first call
		// that drops alpha below zero, the fifth or sixth call depending on float rounding.
		alpha -= 0.2f;
		// Found by tag across the whole scene, not only among this object's children.
		GameObject[] missions = GameObject.FindGameObjectsWithTag( "challenge" );
		if( alpha >= 0.0f )
		{
			foreach( GameObject mission in missions )
			{
				Graphic[] textarray = mission.GetComponentsInChildren<Graphic>();
				foreach( Graphic text in textarray )
				{
					// Red, green and blue are kept and only alpha changes. A cText component gets
					// the same value through its Alpha property as well as through the color.
					Color col_temp = new Color( text.color.r, text.color.g, text.color.b, alpha );
					cText deltatext = text.GetComponent<cText>();
					if( deltatext != null )
					{
						deltatext.Alpha = alpha;
					}
					text.color = col_temp;
				}
			}
		}
		else
		{
			// Once alpha is below zero, no more fading happens; the rows are destroyed and the
			// state is reset.
			foreach( GameObject mission in missions )
			{
				GameObject.Destroy( mission );
			}
			// The reset lets the next fade start fully opaque and lets the next ChallengeList
			// count from zero, and TRANSITION hands control back to the scene FSM.
			mission_max = 0;
			alpha = 1.0f;
			alpha_change = false;
			cSystem.SceneCtrl.Scene.TransitionFSM( "TRANSITION" );
		}
	}
	/// <summary>
	/// Content change
	/// </summary>
	public void MissionContentChange()
	{
		cServerConnectManager.cChallengeMissionSaveData[] mission_data = null;
		int num = 0;

		// num, not the array length, bounds the loop below, so ChallengeMissionNum must not exceed
		// the length of challenge_mission_data.
		mission_data = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data;
		num = cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum;

		for(int i = 0; i < this.transform.childCount; i++)
		{
			GameObject mission = this.transform.GetChild( i ).gameObject;
			// Hides the purpose view and shows the reward view, the reverse of
			// MissionPurposeChange.
			mission.Child("Purpose").SetActive( false );
			GameObject content = mission.Child("Content");
			content.SetActive( true );

			GameObject star1_obj = content.Child("Star1/GetStar1");
			GameObject star2_obj = content.Child("Star2/GetStar2");
			GameObject star3_obj = content.Child("Star3/GetStar3");

			// ChallgenList and ExChallengeList name rows by challenge_mission_id, while
			// ChallengeList and SetList name them by list position; a child whose name is not a
			// number makes int.Parse throw.
			int id = int.Parse(mission.name );
			// Stars are only switched on here, never off, so a star lit earlier stays lit.
			for(int j = 0; j < num; j++)
			{
				if( mission_data[j].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( mission_data[j].challenge_mission_id != id )
				{
					continue;
				}
				if( mission_data[j].clear_condition_flag_1 == 1 )
				{
					star1_obj.SafeSetActivate( true );
				}
				if( mission_data[j].clear_condition_flag_2 == 1 )
				{
					star2_obj.SafeSetActivate( true );
				}
				if( mission_data[j].clear_condition_flag_3 == 1 )
				{
					star3_obj.SafeSetActivate( true );
				}
			}

			//
			// ミッションデータを取得。
			//
			cServerConnectManager.cChallengeMissionData challenge_data = cSystem.DatabaseMgr.GetChallengeInfo(gameplay.ChallengeMission.mission_level, id);
			// With no database row for this level and id, the three reward lines keep whatever
			// text they had before.
			if( challenge_data != null )
			{
				// ミッション条件文
				content.transform.Find("Mission1").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_1;
				// Each reward resolves in two lookups: the present id gives a present, whose
				// item_id gives the item. The label is item name, space, quantity; for example an
				// item named "Ticket" with quantity 3 gives "Ticket 3" plus a suffix.
				cServerConnectManager.cPresentData present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_1 );
				cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
				string text = item_data.item_name;
				text += " " + present_data.item_quantity;
				// Item ids below 4 get one counter suffix and all other ids get the other; the
				// same rule repeats for each reward line here and in OnGetButtonNum.
				if( item_data.id < 4 )
				{
					text += "枚";
				}
				else
				{
					text += "個";
				}
				content.transform.Find("Item1/Text").GetComponent<Text>().text = text;
				// The icon is loaded from Resources under "Texture/Item/item_" followed by
				// item_icon; the "as" cast leaves the texture null when the asset is missing or is
				// not a Texture2D.
				content.transform.Find("Item1").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;

				// ミッション条件文
				content.transform.Find("Mission2").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_2;
				present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_2 );
				item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
				text = item_data.item_name;
				text += " " + present_data.item_quantity;
				if( item_data.id < 4 )
				{
					text += "枚";
				}
				else
				{
					text += "個";
				}
				content.transform.Find("Item2/Text").GetComponent<Text>().text = text;
				content.transform.Find("Item2").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;

				// ミッション条件文
				content.transform.Find("Mission3").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_3;
				present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_3 );
				item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
				text = item_data.item_name;
				text += " " + present_data.item_quantity;
				if( item_data.id < 4 )
				{
					text += "枚";
				}
				else
				{
					text += "個";
				}
				content.transform.Find("Item3/Text").GetComponent<Text>().text = text;
				content.transform.Find("Item3").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;
			}
		}
	}

	/// <summary>
	/// Purpose change
	/// </summary>
	public void MissionPurposeChange()
	{
		// Acts on every object tagged "challenge" in the scene, not only on this object's
		// children.
		GameObject[] missions = GameObject.FindGameObjectsWithTag( "challenge" );
		foreach( GameObject mission in missions )
		{
			GameObject purpose = mission.Child("Purpose");
			GameObject content = mission.Child("Content");
			purpose.SetActive( true );
			content.SetActive( false );
		}
	}
	/// <summary>
	/// Mission selected
	/// </summary>
	public void	OnGetButtonNum()
	{
		// The mission number is the part of this object's name after its last underscore; "Row_12"
		// gives 12, and a name with no underscore such as "12" also gives 12.
		string gameobject_name = this.gameObject.name;

		string[] divid_name = gameobject_name.Split('_');

		int mission_num = int.Parse( divid_name[divid_name.Length - 1] );

		int mission_type = gameplay.ChallengeMission.mission_level;

		// The time strings are split on these characters into numeric fields, which the date
		// checks below compare one by one.
		char[] delimiter_sub = { '-', ' ', ':' };

		//
		// NextMissionOpen.
		//
		cServerConnectManager.cChallengeMissionData challenge_sub = cSystem.DatabaseMgr.GetChallengeInfo(
			mission_type, mission_num );

		// The level number's range chooses the rule: 2000s are limited by day type, 3000s by a day
		// number, and 4000s by a start and end time. Any other level has no restriction.
		if( mission_type >= 2000 && mission_type <= 2999 )
		{
			// The mission's week_flag must equal cSystem.m_DayType; otherwise SWITCH_4 fires and
			// nothing below runs.
			if( challenge_sub.week_flag != cSystem.m_DayType )
			{
				this.TransitionFSM("SWITCH_4");
				return;
			}
		}
		else if( mission_type >= 3000 && mission_type <= 3999 )
		{
			// Compares month_day with the third field (index 2) of the current time string; a
			// mismatch sends SWITCH_4.
			string[] sub_str_sub2 = cSystem.m_nowtime.Split(delimiter_sub);
			if( challenge_sub.month_day != int.Parse(sub_str_sub2[2]) )
			{
				this.TransitionFSM("SWITCH_4");
				return;
			}
		}
		else if( mission_type >= 4000 && mission_type <= 4999 )
		{	// 日時固定ミッション.
			string[] sub_s_date = challenge_sub.start_at.Split(delimiter_sub);
			string[] sub_e_date = challenge_sub.end_at.Split(delimiter_sub);
			string[] sub_n_date = cSystem.m_nowtime.Split(delimiter_sub);

			// Walks the current-time fields in order against start_at and end_at, both split on
			// '-', ' ' and ':'. Each bound is compared field by field until a field differs from
			// it; now before start or after end sends SWITCH_4, otherwise the mission may
			// start. All three strings must split into at least as
			// many fields as the current time, or the index goes out of range.
			bool s_passed = false;
			bool e_passed = false;
			// Example with now fields [7,3,10], start [7,3,9] and end [7,4,0]. At field 0 both
			// bounds are equal and comparison goes on. At field 1 the end bound's 4 > 3 sets
			// e_passed. At field 2 the start bound's 9 < 10 sets s_passed, the loop breaks and the
			// mission is allowed. A start of [7,3,11] would give 11 > 10 at field 2 and send
			// SWITCH_4.
			for(int i = 0; i < sub_n_date.Length; ++i)
			{
				int s_index = int.Parse(sub_s_date[i]);
				int e_index = int.Parse(sub_e_date[i]);
				int n_index = int.Parse(sub_n_date[i]);

				if( !s_passed )
				{
					if( s_index > n_index )
					{	// 開始日より、現在が過去日付.
						this.TransitionFSM("SWITCH_4");
						return;
					}
					// An equal field leaves s_passed false so the next field decides; once a start
					// field is strictly smaller, no later field is checked against start.
					s_passed = s_index < n_index;
				}
				if( !e_passed )
				{
					if( e_index < n_index )
					{
						this.TransitionFSM("SWITCH_4");
						return;
					}
					e_passed = e_index > n_index;
				}
				if( s_passed && e_passed )
				{
					break;
				}
			}
		}

		/*_ LOG */
		cSystem.SetBehaviorLog( 310003, "チャレンジ：ミッション_mission[" + mission_num + "]" );

		// Each block below copies one text from the tapped row's Purpose subtree into the matching
		// element of the shared detail popup at a fixed scene path.
		Transform title = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/MissionName").transform;
		if( title != null )
		{
			Text MissionTitle = title.GetComponent<Text>();
			MissionTitle.text = this.transform.Find("Purpose/MissionName").GetComponent<Text>().text;
		}

		Transform Level = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/MissionLevel").transform;
		if( Level != null )
		{
			Text MissionLevel = Level.GetComponent<Text>();
			MissionLevel.text = this.transform.Find("Purpose/MissionLevel").GetComponent<Text>().text;
		}

		// Same level and mission number as challenge_sub above, so this fetches the same mission
		// definition again.
		cServerConnectManager.cChallengeMissionData challenge_data =
			cSystem.DatabaseMgr.GetChallengeInfo( gameplay.ChallengeMission.mission_level, mission_num );

		Transform clearing = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/ClearingConditionsBack/Clearing").transform;
		if( clearing != null )
		{
			int station_id = challenge_data.start_point;

			Text clear = clearing.GetComponent<Text>();
			clear.text = this.transform.Find("Purpose/ClearingConditionsBack/Clearing").GetComponent<Text>().text;

			// Adds a line with the name of the start station, looked up from start_point.
			clear.text += "\n出発地点：" + cSystem.DatabaseMgr.GetStationInfo( station_id ).station_name + "駅";
			// When the first element from Clear_condition_value is 1, one more fixed line is added
			// to the conditions text.
			if( cServerConnectManagerExt.Clear_condition_value(challenge_data)[0] == 1 )
			{
				clear.text += "\n" + 
 "条件達成で即時ミッションクリア";
	 }
		}

		Transform number = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/NumberLimitBack/Number").transform;
		if( number != null )
		{
			Text member = number.GetComponent<Text>();
			member.text = this.transform.Find("Purpose/NumberLimitBack/Number").GetComponent<Text>().text;
		}

		Transform turn = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/TrunBack/Turn").transform;
		if( turn != null )
		{
			Text turn_num = turn.GetComponent<Text>();
			turn_num.text = this.transform.Find("Purpose/TrunBack/Turn").GetComponent<Text>().text;
		}

		int stamina = 0;
		Transform number2 = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/StaminaConsumption/Stamina").transform;
		if( number2 != null )
		{
			Text member = number2.GetComponent<Text>();
			// Stamina is read from the row's StaminaConsumption child, which sits outside Purpose,
			// and is parsed as an integer; text that is not a number makes int.Parse throw.
			member.text = this.transform.Find("StaminaConsumption/Stamina").GetComponent<Text>().text;

			stamina = int.Parse( member.text );
		}

		Transform Star1 = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/Star1/GetStar1").transform;
		if( Star1 != null )
		{
			GameObject FavoudableStar = Star1.gameObject;
			FavoudableStar.SetActive( this.transform.Find("Star1/GetStar1").gameObject.activeSelf );
		}
		Transform Star2 = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/Star2/GetStar2").transform;
		if( Star2 != null )
		{
			GameObject FavoudableStar = Star2.gameObject;
			FavoudableStar.SetActive( this.transform.Find("Star2/GetStar2").gameObject.activeSelf );
		}
		Transform Star3 = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Purpose/Star3/GetStar3").transform;
		if( Star3 != null )
		{
			GameObject FavoudableStar = Star3.gameObject;
			FavoudableStar.SetActive( this.transform.Find("Star3/GetStar3").gameObject.activeSelf );
		}

		//
		// システム上のメモリ情報書き換え
		//
		cSystem.PrefMgr.GameData.ChallengeInput.ChallengeInputNum = mission_num;
		// Example: a mission costing 5 with 3 stamina left sends SWITCH_3; with 5 or more left it
		// sends SWITCH_1.
		if( stamina > cSystem.PrefMgr.UserData.Basic.Stamina )
		{
			cSystem.SceneCtrl.Scene.TransitionFSM("SWITCH_3");
		}
		else
		{
			cSystem.SceneCtrl.Scene.TransitionFSM("SWITCH_1");
		}

		//
		// ミッション詳細画面の表示
		//
		Transform mission = GameObject.Find("SceneMain/Canvas/Home/GamePlay/GoChallengeMode/selnoriaPopupMissionSelect/Frame/Mission/Content").transform;
		if( challenge_data != null )
		{
			// ミッション条件文
			mission.transform.Find("Mission1").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_1;
			cServerConnectManager.cPresentData present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_1 );
			cServerConnectManager.cItemData item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
			string text = item_data.item_name;
			text += " " + present_data.item_quantity;
			if( item_data.id < 4 )
			{
				text += "枚";
			}
			else
			{
				text += "個";
			}
			mission.transform.Find("Item1/Text").GetComponent<Text>().text = text;
			mission.transform.Find("Item1").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;

			// ミッション条件文
			mission.transform.Find("Mission2").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_2;
			present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_2 );
			item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
			text = item_data.item_name;
			text += " " + present_data.item_quantity;
			if( item_data.id < 4 )
			{
				text += "枚";
			}
			else
			{
				text += "個";
			}
			mission.transform.Find("Item2/Text").GetComponent<Text>().text = text;
			mission.transform.Find("Item2").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;

			// ミッション条件文
			mission.transform.Find("Mission3").GetComponent<Text>().text = challenge_data.sub_clear_condition_message_3;
			present_data = cSystem.DatabaseMgr.GetPresentInfo( challenge_data.sub_clear_reward_present_id_3 );
			item_data = cSystem.DatabaseMgr.GetItemInfo( present_data.item_id );
			text = item_data.item_name;
			text += " " + present_data.item_quantity;
			if( item_data.id < 4 )
			{
				text += "枚";
			}
			else
			{
				text += "個";
			}
			mission.transform.Find("Item3/Text").GetComponent<Text>().text = text;
			mission.transform.Find("Item3").GetComponent<RawImage>().texture = Resources.Load( "Texture/Item/item_" + item_data.item_icon ) as Texture2D;
		}
	}

	/// <summary>
	/// Writes the level label into popup_obj and returns quietly if the child path or its Text
	/// component is missing.
	/// </summary>
	private void PopUpInit()
	{
		Transform popup_lv = popup_obj.transform.Find("Purpose/Missionlevel");
		if( popup_lv == null )
		{
			return;
		}
		Text text = popup_lv.GetComponent<Text>();
		if( text == null )
		{
			return;
		}
		// Example: mission_level 1001 and mission_select 3 give "1001-3".
		text.text = gameplay.ChallengeMission.mission_level + "-" + gameplay.ChallengeMission.mission_select;
	}

	/// <summary>
	/// チャレンジデータのリスト化
	/// </summary>
	public void ChallengeList()
	{
		// The bound here is the array's Length, while ChallgenList and MissionContentChange use
		// ChallengeMissionNum.
		int challenge_num = cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data.Length;
		//
		// 最後の挑戦しているミッションの確認
		//
		int clear_count = 0;
		// Counts the save entries for this level in mission_max, and how many of them have status
		// 2 in clear_count.
		for(int i = 0; i < challenge_num; i++)
		{
			if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id == gameplay.ChallengeMission.mission_level )
			{
				mission_max++;
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_status == 2 )
				{
					clear_count++;
				}
			}
		}
		
		//
		// 全部のミッションをクリアしていてら、次のミッションを出現。
		//
		if( mission_max == clear_count )
		{
			if( cSystem.DatabaseMgr.GetChallengeInfo( gameplay.ChallengeMission.mission_level, mission_max + 1 ) != null )
			{
				mission_max++;
			}	
		}

		// Rows are built for ids 1 to mission_max, so the database must hold a mission for each of
		// those ids at this level.
		for(int i = 0; i < mission_max; i++)
		{
			int id = i + 1;
			cServerConnectManager.cChallengeMissionData challenge = cSystem.DatabaseMgr.GetChallengeInfo( gameplay.ChallengeMission.mission_level, id );

			GameObject mission							= GameObject.Instantiate( PFB_Mission ) as GameObject;

			mission.transform.SetParent( this.transform, false );
			// Each new row moves to the top, so the rows show in reverse order of creation,
			// highest id first.
			mission.transform.SetAsFirstSibling();
			// A numeric name lets MissionContentChange parse the id back, and the tag lets
			// DestroyItem and MissionPurposeChange find the row.
			mission.name								= id.ToString();
			mission.tag									= "challenge";
			mission.gameObject.SetActive( true );

			mission.GetComponentInChild<Text>("Purpose/MissionName").text				= challenge.challenge_mission_title;
			mission.GetComponentInChild<Text>("Purpose/MissionLevel").text				= "Lv"+id;
			mission.GetComponentInChild<Text>("Purpose/TrunBack/Turn").text				= challenge.mission_turn + "ターン";

			mission.GetComponentInChild<Text>("StaminaConsumption/Stamina").Text(challenge.mission_stamina);
			mission.GetComponentInChild<Text>("Purpose/NumberLimitBack/Number").text	= challenge.npc_user_num + "人";
			mission.GetComponentInChild<Text>("Purpose/ClearingConditionsBack/Clearing").text	= challenge.challenge_mission_description;

			// A row is marked New unless a save entry for it has status 2, which also shows Clear,
			// or status 1; an entry with any other status keeps New.
			bool new_flag = true;
			// クリアフラグ
			GameObject mission_clear = mission.Child("State/Clear");
			for(int j = 0; j < challenge_num; j++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_id != id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_status == 2 )
				{
					mission_clear.SafeSetActivate( true );
					new_flag = false;
					break;
				}
				else if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_status == 1 )
				{
					new_flag = false;
					break;
				}
			}
			if( new_flag )
			{
				GameObject mission_new = mission.Child("State/New");
				mission_new.SafeSetActivate( true );
			}

			Transform star1 = mission.transform.Find("Star1/GetStar1");
			Transform star2 = mission.transform.Find("Star2/GetStar2");
			Transform star3 = mission.transform.Find("Star3/GetStar3");
			// Stars come from the matching save entry's three flags, and each star lights only
			// when its flag is 1.
			for(int j = 0; j < challenge_num; j++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].challenge_mission_id != id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].clear_condition_flag_1 == 1 )
				{
					star1.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].clear_condition_flag_2 == 1 )
				{
					star2.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[j].clear_condition_flag_3 == 1 )
				{
					star3.SafeSetActivate( true );
				}
			}
		}
	}

	/// <summary>
	/// チャレンジデータのリスト化
	/// </summary>
	public void ChallgenList()
	{
		// Only missions whose time window contains the current time are shown, in the order
		// returned by ChallengeLevelAll.
		cServerConnectManager.cChallengeMissionData[] challenge_data = cSystem.DatabaseMgr.ChallengeLevelAll(gameplay.ChallengeMission.mission_level);
		int clear_count = 0;
		bool break_flag = false;
		// 必要のデータだけ下記で精査していく。
		DateTime now_time = Library.Common.cUnixTimeUtility.ConvertToDateTime( cSystem.m_nowtime );
		foreach( cServerConnectManager.cChallengeMissionData mission in challenge_data )
		{
			DateTime start = Library.Common.cUnixTimeUtility.ConvertToDateTime( mission.start_at );
			DateTime end = Library.Common.cUnixTimeUtility.ConvertToDateTime( mission.end_at );
			
			// break_flag is tested at the top of the next pass, so the mission that set it still
			// gets its row and only later missions are dropped.
			if( break_flag )
			{
				break;
			}
			// 表示するミッションのチェック.
			bool view_data = false;
			// Start is inclusive and end exclusive: a mission shows when start <= now < end.
			int check = now_time.CompareTo( start );
			if( check == 0 || check > 0 )
			{
				check = now_time.CompareTo( end );
				if( check < 0 )
				{	// 表示する。
					view_data = true;
				}
			}
			if( !view_data )
			{
				continue;
			}
			// ChallengeMissionNum bounds the scans of challenge_mission_data below.
			int challenge_num = cSystem.PrefMgr.GameData.ChallengeInfo.ChallengeMissionNum;
			//
			// 最後の挑戦しているミッション確認
			//
			if( challenge_num != 0 )
			{
				for(int i = 0; i < challenge_num; i++)
				{
					if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id == gameplay.ChallengeMission.mission_level )
					{
						if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id ==mission.challenge_mission_id)
						{
							if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_status != 2 )
							{
								break_flag = true;
								break;
							}
						}
					}
				}
			}
			// DBより取得した件数をカウントする。
			clear_count++;
							
			string Level = string.Empty;
			// Missions with id below 2000 are labelled "Lv" and all others "Ex"; for example, a
			// third shown row with id 2005 reads "Ex3".
			if( mission.id < 2000 )
			{
				Level = "Lv";
			}
			else
			{
				Level = "Ex";
			}
			GameObject challen	= GameObject.Instantiate( PFB_Mission ) as GameObject;

			challen.transform.SetParent( this.transform, false );
			challen.transform.SetAsFirstSibling();
			// The name is the mission id, not the row position, which MissionContentChange relies
			// on when it parses the name.
			challen.name								= mission.challenge_mission_id.ToString();
			challen.tag									= "challenge";
			
			challen.gameObject.SetActive( true );
			
			challen.GetComponentInChild<Text>("Purpose/MissionName").text 	= mission.challenge_mission_title;
			challen.GetComponentInChild<Text>("Purpose/MissionLevel").text 	= Level+clear_count;
			challen.GetComponentInChild<Text>("Purpose/TrunBack/Turn").text = mission.mission_turn + "ターン";

			challen.GetComponentInChild<Text>("StaminaConsumption/Stamina").Text( mission.mission_stamina );

			challen.GetComponentInChild<Text>("Purpose/NumberLimitBack/Number").text = mission.npc_user_num + "人";
			challen.GetComponentInChild<Text>("Purpose/ClearingConditionsBack/Clearing").text = mission.challenge_mission_description;
			// When MISSION.is期間表示 returns true, the Deadline child is shown, the row's minimum
			// height is raised to 245 to make room, and end_at is written as it stands.
			if( MISSION.is期間表示( mission ) )
			{
				challen.Child("Deadline").SetActive( true );
				challen.GetComponent<LayoutElement>().minHeight = 245.0f;
				challen.GetComponentInChild<Text>("Deadline/DeadlineNum").text = mission.end_at;
			}
			// クリアフラグ
			GameObject mission_clear = challen.Child("State/Clear");
			// A mission with no save entry at status 2 also stops the list after itself. Example:
			// visible missions A, B and C, with A cleared and B not, show A and B but not C.
			bool clear = false;
			for(int i = 0; i < challenge_num; i++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id != mission.challenge_mission_id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_status != 2 )
				{
					continue;
				}
				mission_clear.SafeSetActivate( true );
				clear = true;
				break;
			}
			if( !clear )
			{
				break_flag = true;
			}
			
			GameObject star1 = challen.Child("Star1/GetStar1");
			GameObject star2 = challen.Child("Star2/GetStar2");
			GameObject star3 = challen.Child("Star3/GetStar3");
			for(int i = 0; i < challenge_num; i++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].challenge_mission_id != mission.challenge_mission_id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].clear_condition_flag_1 == 1 )
				{
					star1.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].clear_condition_flag_2 == 1 )
				{
					star2.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.challenge_mission_data[i].clear_condition_flag_3 == 1 )
				{
					star3.SafeSetActivate( true );
				}
			}
		}
		// mission_max is set, not added to, so it matches the number of rows this call built.
		mission_max = clear_count;
	}

	/// <summary>
	/// ex挑戦ミッションのリスト
	/// </summary>
	public void ExChallengeList()
	{
		// Works like ChallgenList but reads ex_challenge_mission_data bounded by
		// ExChallengeMissionNum, and labels each row "Ex" plus its position.
		cServerConnectManager.cChallengeMissionData[] challenge_data = cSystem.DatabaseMgr.ChallengeLevelAll(gameplay.ChallengeMission.mission_level);
		int clear_count = 0;
		bool break_flag = false;
		// 必要のデータだけ下記で精査していく。
		DateTime now_time = Library.Common.cUnixTimeUtility.ConvertToDateTime( cSystem.m_nowtime );
		foreach( cServerConnectManager.cChallengeMissionData mission in challenge_data )
		{
			DateTime start = Library.Common.cUnixTimeUtility.ConvertToDateTime( mission.start_at );
			DateTime end = Library.Common.cUnixTimeUtility.ConvertToDateTime( mission.end_at );
			
			if( break_flag )
			{
				break;
			}
			// 表示するミッションのチェック.
			bool view_data = false;
			int check = now_time.CompareTo( start );
			if( check == 0 || check > 0 )
			{
				check = now_time.CompareTo( end );
				if( check < 0 )
				{	// 表示する。
					view_data = true;
				}
			}
			if( !view_data )
			{
				continue;
			}


			// This count bounds every scan of ex_challenge_mission_data in this pass.
			int challenge_num = cSystem.PrefMgr.GameData.ChallengeInfo.ExChallengeMissionNum;
			//
			// 最後の挑戦しているミッション確認
			//
			if( challenge_num != 0 )
			{
				for(int i = 0; i < challenge_num; i++)
				{
					if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_level_id == gameplay.ChallengeMission.mission_level )
					{
						if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_id == mission.challenge_mission_id )
						{
							if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_status != 2 )
							{
								break_flag = true;
								break;
							}
						}
					}
				}
			}
		
			// DBより取得した件数をカウントする。
			clear_count++;

			GameObject challen	= GameObject.Instantiate( PFB_Mission ) as GameObject;

			challen.transform.SetParent( this.transform, false );
			challen.transform.SetAsFirstSibling();
			challen.name							= mission.challenge_mission_id.ToString();
			challen.tag								= "challenge";

			challen.gameObject.SetActive( true );

			challen.GetComponentInChild<Text>("Purpose/MissionName").text = mission.challenge_mission_title;
			// Unlike ChallgenList, the "Ex" prefix here does not depend on the mission id.
			challen.GetComponentInChild<Text>("Purpose/MissionLevel").text = "Ex"+clear_count;
			challen.GetComponentInChild<Text>("Purpose/TrunBack/Turn").text = mission.mission_turn + "ターン";
			
			challen.GetComponentInChild<Text>("StaminaConsumption/Stamina").Text( mission.mission_stamina );

			challen.GetComponentInChild<Text>("Purpose/NumberLimitBack/Number").text = mission.npc_user_num + "人";
			challen.GetComponentInChild<Text>("Purpose/ClearingConditionsBack/Clearing").text = mission.challenge_mission_description;
			if( MISSION.is期間表示( mission ) )
			{

				challen.Child("Deadline").SetActive( true );
				challen.GetComponent<LayoutElement>().minHeight = 245.0f;
				challen.GetComponentInChild<Text>("Deadline/DeadlineNum").text = mission.end_at;
			}

			// クリアフラグ
			GameObject mission_clear = challen.Child("State/Clear");
			bool clear = false;
			for(int i = 0; i < challenge_num; i++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_id != mission.challenge_mission_id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_status != 2 )
				{
					continue;
				}
				mission_clear.SafeSetActivate( true );
				clear = true;
				break;
			}
			if( !clear )
			{
				break_flag = true;
			}

			GameObject star1 = challen.Child("Star1/GetStar1");
			GameObject star2 = challen.Child("Star2/GetStar2");
			GameObject star3 = challen.Child("Star3/GetStar3");
			for(int i = 0; i < challenge_num; i++)
			{
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_level_id != gameplay.ChallengeMission.mission_level )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].challenge_mission_id != mission.challenge_mission_id )
				{
					continue;
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].clear_condition_flag_1 == 1 )
				{
					star1.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].clear_condition_flag_2 == 1 )
				{
					star2.SafeSetActivate( true );
				}
				if( cSystem.PrefMgr.GameData.ChallengeInfo.ex_challenge_mission_data[i].clear_condition_flag_3 == 1 )
				{
					star3.SafeSetActivate( true );
				}
			}
		}
		mission_max = clear_count;
	}

	/// <summary>
	/// One mission definition together with the player's saved status and the three sub-condition
	/// flags, each flag true when its save value is 1.
	/// </summary>
	public struct DescMission
	{
		public cServerConnectManager.cChallengeMissionData data;
		public int clear;
		public bool subclear1;
		public bool subclear2;
		public bool subclear3;
	}

	/// <summary>
	/// Walks the level's missions in database order and pairs each one with its first save entry
	/// that has the same level id and mission id.
	/// </summary>
	public List<DescMission> pickupMission( int level, cPreferenceManager.cGameDataInfo.cChallengeMission usrSave )
	{
		List<DescMission> ret = new List<DescMission>();

		cServerConnectManager.cChallengeMissionData[] data_list = cSystem.DatabaseMgr.ChallengeLevelAll(level);
		for( int i=0; i<data_list.Length; ++i )
		{
			bool is_break = false;
			cServerConnectManager.cChallengeMissionData data = data_list[i];
			// A database mission with no matching save entry is skipped and does not stop the
			// walk.
			for( int j=0; j < usrSave.challenge_mission_data.Length; ++j )
			{
				cServerConnectManager.cChallengeMissionSaveData save = usrSave.challenge_mission_data[j];
				if( save.challenge_mission_level_id != data.challenge_mission_level_id )
				{
					continue;
				}
				if( save.challenge_mission_id != data.challenge_mission_id )
				{
					continue;
				}
				// A matched mission whose status is not 2 is still added, but the walk ends after
				// it.
				bool next_break = save.challenge_mission_status != 2;
				DescMission descm;
				descm.data = data;
				descm.clear = save.challenge_mission_status;
				descm.subclear1 = (save.clear_condition_flag_1 == 1);
				descm.subclear2 = (save.clear_condition_flag_2 == 1);
				descm.subclear3 = (save.clear_condition_flag_3 == 1);
				ret.Add( descm );
				is_break = next_break;
				break;
			}
			// Example: database missions 1 to 4, with saves for 1 (status 2), 3 (status 1) and 4
			// (status 2), return 1 and 3; mission 2 has no save and is skipped, and the walk stops
			// after 3.
			if( is_break )
			{
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Builds one row per result of pickupMission, labelled "Lv" plus its position.
	/// </summary>
	public void SetList( int level, cPreferenceManager.cGameDataInfo.cChallengeMission usrSave )
	{
		List<cGoChallenge.DescMission> list = pickupMission( level, usrSave );

		for( int i=0; i<list.Count; ++i )
		{
			cGoChallenge.DescMission desc = list[i];
			int id = i + 1;
			GameObject challen	= GameObject.Instantiate( PFB_Mission ) as GameObject;

			challen.transform.SetParent( this.transform, false );
			challen.transform.SetAsFirstSibling();
			// The name is the list position, not the mission id, and this method sets no tag on
			// the row.
			challen.name							= id.ToString();
			challen.gameObject.SetActive( true );

			challen.GetComponentInChild<Text>("Purpose/MissionName").text = desc.data.challenge_mission_title;
			challen.GetComponentInChild<Text>("Purpose/MissionLevel").text = "Lv"+id;
			challen.GetComponentInChild<Text>("Purpose/TrunBack/Turn").text = desc.data.mission_turn + "ターン";
			
			challen.GetComponentInChild<Text>("StaminaConsumption/Stamina").Text( desc.data.mission_stamina );

			challen.GetComponentInChild<Text>("Purpose/NumberLimitBack/Number").text = desc.data.npc_user_num + "人";
			challen.GetComponentInChild<Text>("Purpose/ClearingConditionsBack/Clearing").text = desc.data.challenge_mission_description;

			// Unlike the other builders, these markers are set both on and off: Clear shows for
			// status 2 and New for status 0.
			challen.Child("State/Clear").SetActive( desc.clear == 2 );
			challen.Child("State/New").SetActive( desc.clear == 0 );

			challen.Child("Star1/GetStar1").SetActive( desc.subclear1 );
			challen.Child("Star2/GetStar2").SetActive( desc.subclear2 );
			challen.Child("Star3/GetStar3").SetActive( desc.subclear3 );
		}
	}
}
