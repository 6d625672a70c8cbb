/*
 * Runs the lifecycle side of the server connection singleton and its family of request builders.
 * Awake loads a private copy of the connection settings asset, reads the retry threshold,
 * multi-access error code and timeout from global defines, and registers LitJson exporters and
 * importers so Unity value types, Type and DateTime convert to and from plain JSON. Update drives
 * two pieces of shared state each frame: a retry countdown that resends the last request when it
 * expires, and a first-in-first-out queue of notify items handed one per frame to the observer
 * mechanism. Each Connect_ method builds a URL path or a JSON body for one eConnectType and passes
 * it to RequestConnectJson from a callback given to Action_WaitDomainSetting, which runs as a
 * coroutine.
 */
using UnityEngine;
using Library.DesignPattern;
using System.Collections.Generic;
using LitJson;
using System;
using Library;
using Library.Common;
using ick.type;
using Object = UnityEngine.Object;

public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
    #region variable

    private string PHPSESSID{get;set;}		//phpのHTTPヘッダーに含まれているクッキー
	private string X_JR_TOKEN{get;set;}
	
	public bool IsInitDomain { get; private set; }			//ドメイン設定が完了しているかどうか

    /// <summary>
    /// タイトル画面にて通信承認を行ったかどうか
    /// </summary>
    public bool IsPermissionNotify
    {
        // The getter is private, so only this class reads the flag; outside code can only grant
        // permission. Update sets it back to false when it releases a queued item, so while manual
        // mode is on each grant lets exactly one item through.
        private get;
        set;
    }

    /// <summary>
    /// 通信通知数を取得します
    /// </summary>
    public int NotifyCount
    {
        // Counts items still waiting in the queue; it drops by one on each frame in which Update
        // dispatches the head item.
        get { return m_NotifyItem.Count; }
    }

    /// <summary>
    /// 通信可能状況をマニュアルに切り替え
    /// </summary>
    public bool IsManualNotify
    {
        // Also has a private getter. While false, Update drains the queue one item per frame
        // without waiting for permission; while true, an item goes out only after
        // IsPermissionNotify has been set.
        private get;
        set;
    }

    /// <summary>
    /// 通信リクエスト数を取得します
    /// </summary>
    public int RequestCount
    {
        get
        {
			// Counts live requests as the direct children of this object that carry a
			// cServerConnectItem. Other children are skipped and grandchildren are never visited,
			// so a request object must sit straight under the manager to be counted.
			int l_Count =0;
            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform t = this.transform.GetChild(i);

                if (t == null || t.GetComponent<cServerConnectItem>() == null)
                {
                    continue;
                }
                l_Count++;
            }
            return l_Count;
        }
    }

	#endregion
	
	#region Unity Function

	/// <summary>
	/// Instantiates the loaded settings asset so that run-time changes affect only the copy, not
	/// the asset in Resources.
	/// </summary>
	protected virtual void Awake()
	{
		// インスペクタから設定できるように // csv 読み込み よりここの方が前で読みたい
		m_Setting = Instantiate(Resources.Load<cServerConnectSetting>("Settings/ServerConnectSetting")) as cServerConnectSetting;

		// TryParse sets its out field to 0 when the define is missing or not a number. A zero
		// retry threshold makes the countdown in Update fire on the first frame it runs.
		float.TryParse(cSystem.GlobalDefine.GetValue("SERVER_ACCESS_TIMER"), out m_MultiAccessTimer);
		uint.TryParse(cSystem.GlobalDefine.GetValue("SERVER_MULTI_ACCESS_CODE"), out m_MultiAccessErrorCode);
		float.TryParse(cSystem.GlobalDefine.GetValue("SERVER_TIME_OUT_TIME"), out m_TimeoutTime);

		// Called here so the converters are registered before any Connect_ method serializes a
		// body with JsonMapper.ToJson.
		LitJsonInitialize();
	}

	/// <summary>
	/// The retry countdown is handled before the notify queue, so a retry and a queued notification
	/// can both start in the same frame.
	/// </summary>
	protected virtual void Update()
	{
		//多重アクセスタイマー
		if (m_CurMultiAccessTimer != -1 )
		{
			// A value of -1 marks the countdown as stopped; any other value is elapsed seconds.
			// With a threshold of 3 and 0.5 s frames starting from 0, the value reaches 3.0 on the
			// sixth frame, the last request is retried, and the countdown stops, so each start
			// yields one retry at most.
			m_CurMultiAccessTimer += cRealTime.DeltaTime;
			if( m_CurMultiAccessTimer >= m_MultiAccessTimer )
			{
				//リトライ送信
				RetryLastConnect();
				
				// This runs after RetryLastConnect returns, so any countdown value set during that
				// call is overwritten with -1 here.
				m_CurMultiAccessTimer = -1;
			}
		}

		//承認リストに引っかかっているものを処理
		//また、Manual通知モードになっていない場合も処理
		if( this.IsPermissionNotify ||  this.IsManualNotify == false)
		{
			// Only the head of the queue is handled per frame, so N queued items take at least N
			// frames to send.
			if (m_NotifyItem != null && m_NotifyItem.Count > 0)
			{
				//一旦開始したら切っておく
				this.IsPermissionNotify = false;
				
				//既存の通知を削除
				ClearObserver();
				
				// ClearObserver runs just before this, so the subject reaches only the observer
				// queued with this item and not the observers of items sent earlier.
				cNotifyInfo item = m_NotifyItem[0];
				
				//通知アイテムがある場合はそのアイテムを通知して通信開始
				AttachObserver(m_NotifyItem[0].Observer);
				// The payload is stored under the item's command as an array of type, argument and
				// connect flag in that order; code reading m_pSubjectData must unpack it by that
				// position.
				m_pSubjectData.Add(item.Command, new object[]{item.Type, item.Argument, item.IsConnect});
				
				//通知送信
				SendSubject();
				// The item is removed only after SendSubject returns, so it stays at the head, and
				// in NotifyCount, while it is being dispatched. If SendSubject throws, the item
				// remains queued and is taken again on a later frame.
				m_NotifyItem.RemoveAt(0);
			}
		}
	}
	
	/// <summary>
	/// LitJsonの初期化
	/// </summary>
	private void LitJsonInitialize()
	{
		//LitJsonにAssetBundle対策
		JsonMapper.RegisterExporter<GameObject>((GameObject output, JsonWriter writer) =>
		{
			// GameObject values are written as JSON null instead of being walked by reflection, so
			// a request object holding scene or asset references still serializes.
			writer.Write((string)null);
		}
		);
		
		//LitJsonにUnityEngine.Object対策
		JsonMapper.RegisterExporter<Object>((Object output, JsonWriter writer) =>
		{
			// Same treatment for any other UnityEngine.Object, such as components, materials or
			// textures.
			writer.Write((string)null);
		}
		);

		// LitJsonにStringToType対策
		JsonMapper.RegisterExporter<Type>((Type output, JsonWriter writer) =>
		{
			// Types are written by full name. Among the importers below, a string-to-Type importer
			// reads that text back through Type.GetType.
			writer.Write(output.FullName);
		}
		);

		//LitJsonにQuaternion対策
		JsonMapper.RegisterExporter<Quaternion>((Quaternion output, JsonWriter writer) =>
		{
			// The float components widen to double and use the double overload of WriteProperty,
			// giving an object with x, y, z and w keys.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			WriteProperty(ref writer, "z", output.z);
			WriteProperty(ref writer, "w", output.w);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにVector2対策
		JsonMapper.RegisterExporter<Vector2>((Vector2 output, JsonWriter writer) =>
		{
			// Only x and y are written; derived values such as magnitude are not.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにVector3対策
		JsonMapper.RegisterExporter<Vector3>((Vector3 output, JsonWriter writer) =>
		{
			// Written as an object with x, y and z keys through the double overload.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			WriteProperty(ref writer, "z", output.z);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにVector4対策
		JsonMapper.RegisterExporter<Vector4>((Vector4 output, JsonWriter writer) =>
		{
			// Same layout as Quaternion: x, y, z and w as numbers.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			WriteProperty(ref writer, "z", output.z);
			WriteProperty(ref writer, "w", output.w);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにColor対策
		JsonMapper.RegisterExporter<Color>((Color output, JsonWriter writer) =>
		{
			// Color channels are floats, usually in the 0 to 1 range, written under r, g, b and a.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "r", output.r);
			WriteProperty(ref writer, "g", output.g);
			WriteProperty(ref writer, "b", output.b);
			WriteProperty(ref writer, "a", output.a);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにColor32対策
		JsonMapper.RegisterExporter<Color32>((Color32 output, JsonWriter writer) =>
		{
			// Color32 channels are bytes, which resolve to the long overload, so they are written
			// as integers from 0 to 255 rather than the fractions of Color.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "r", output.r);
			WriteProperty(ref writer, "g", output.g);
			WriteProperty(ref writer, "b", output.b);
			WriteProperty(ref writer, "a", output.a);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにBounds対策
		JsonMapper.RegisterExporter<Bounds>((Bounds output, JsonWriter writer) =>
		{
			// Writes two nested objects, center and size; extents, min and max are derived from
			// these and are not written.
			writer.WriteObjectStart();
			writer.WritePropertyName("center"); 
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.center.x);
			WriteProperty(ref writer, "y", output.center.y);
			WriteProperty(ref writer, "z", output.center.z);
			writer.WriteObjectEnd();
			writer.WritePropertyName("size"); 
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.size.x);
			WriteProperty(ref writer, "y", output.size.y);
			WriteProperty(ref writer, "z", output.size.z);
			writer.WriteObjectEnd();
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにRect対策
		JsonMapper.RegisterExporter<Rect>((Rect output, JsonWriter writer) =>
		{
			// Writes x, y, width and height; min, max and center are derived from these and are
			// left out.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			WriteProperty(ref writer, "width", output.width);
			WriteProperty(ref writer, "height", output.height);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにRectOffset対策
		JsonMapper.RegisterExporter<RectOffset>((RectOffset output, JsonWriter writer) =>
		{
			// RectOffset fields are ints, so they go through the long overload and come out as
			// whole numbers.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "top", output.top);
			WriteProperty(ref writer, "left", output.left);
			WriteProperty(ref writer, "bottom", output.bottom);
			WriteProperty(ref writer, "right", output.right);
			writer.WriteObjectEnd();
		}
		);

		//LitJsonにDatetime対策
		JsonMapper.RegisterExporter<DateTime>((DateTime output, JsonWriter writer) =>
		{
			// Exports a DateTime as an object with a single dateTime property holding the text
			// from cUnixTimeUtility.GetString. The importers below also map a plain string to
			// DateTime through cUnixTimeUtility.ConvertToDateTime, and the other importers narrow
			// JSON doubles to float and widen int or uint tokens to long, ulong or double fields.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "dateTime", cUnixTimeUtility.GetString(output));
			writer.WriteObjectEnd();
		}
		);

		// Float
		JsonMapper.RegisterExporter<float>((float output, JsonWriter writer) =>
		{
			// The float widens to double and is written as a bare JSON number.
			writer.Write(output);
		}
		);
		
		//LitJsonにxys32対策
		JsonMapper.RegisterExporter<XYs32>((XYs32 output, JsonWriter writer) =>
		{
			// Writes x and y as an object, in the same shape as Vector2.
			writer.WriteObjectStart();
			WriteProperty(ref writer, "x", output.x);
			WriteProperty(ref writer, "y", output.y);
			writer.WriteObjectEnd();
		}
		);


		//LitJsonStringToType
		JsonMapper.RegisterImporter<string, Type>((string input) => { return Type.GetType(input); });

		//LitJsonScoreFix
		JsonMapper.RegisterImporter<double, float>((double input) => { return (float)input; });

		//LitJsonFloatFix
		JsonMapper.RegisterImporter<double, float>((double input) => { return Convert.ToSingle(input); });

		//LitJsonIntLong
		JsonMapper.RegisterImporter<int, long>((int input) => { return Convert.ToInt64(input); });

		//LitJsonUIntUlong
		JsonMapper.RegisterImporter<uint, ulong>((uint input) => { return Convert.ToUInt64(input); });
		
		//LitJsonInt&double
		JsonMapper.RegisterImporter<int, double>((int input) => { return Convert.ToDouble(input); });
		
		//LitJsonTime
		JsonMapper.RegisterImporter<String,DateTime>((string input) => { return cUnixTimeUtility.ConvertToDateTime(input); });
	}

	/// <summary>
	/// Writes one name and value pair, so the caller must already be inside an object opened with
	/// WriteObjectStart. Int and byte components resolve to this overload.
	/// </summary>
	private static void WriteProperty(ref JsonWriter writer, string name, long value)
	{
		writer.WritePropertyName(name);
		writer.Write(value);
	}
	/// <summary>
	/// Used for the DateTime text produced by cUnixTimeUtility.GetString.
	/// </summary>
	private static void WriteProperty(ref JsonWriter writer, string name, string value)
	{
		writer.WritePropertyName(name);
		writer.Write(value);
	}
	/// <summary>
	/// Writes the bool as a JSON true or false under the given name.
	/// </summary>
	private static void WriteProperty(ref JsonWriter writer, string name, bool value)
	{
		writer.WritePropertyName(name);
		writer.Write(value);
	}
	/// <summary>
	/// Float components arrive here after widening to double.
	/// </summary>
	private static void WriteProperty(ref JsonWriter writer, string name, double value)
	{
		writer.WritePropertyName(name);
		writer.Write(value);
	}
	#endregion

	#region Connect

	/// <summary>
	/// Every Connect_ method follows this pattern: the request is sent from a callback passed to
	/// Action_WaitDomainSetting, so nothing goes out at call time.
	/// </summary>
	public void Connect_EventChallengeMissionEnd(cMonoBehaviourEx obj, int id, int challenge_mission_id, int challenge_mission_level_id, int mileage, int rank, int clear_flag, int clear_condition_flag_1, int clear_condition_flag_2, int clear_condition_flag_3, int gain_coin, int[] gain_item_ids, int[] arrivaled_station_ids, int multiplay_flag, int multiplay_type, int[] destination_ranks, int rank_match_reward_id, int gain_event_point, int deck_id, int score, int event_session_id, int[] score_boost_item_ids, int[] friend_list, int subtract_point)
	{
		eConnectType type = eConnectType.EventChallengeMissionEnd;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// This write also sits inside the callback, so the stored ranking changes only when
			// the callback runs, not when this method is called.
			cSystem.PrefMgr.UserData.GameResultRanking = rank;

			cSendEventChallengeMissionEnd l_Send = new cSendEventChallengeMissionEnd();
			l_Send.user_id = id;
			l_Send.challenge_mission_id = challenge_mission_id;
			l_Send.challenge_mission_level_id = challenge_mission_level_id;
			l_Send.mileage = mileage;
			l_Send.rank = rank;
			l_Send.clear_flag = clear_flag;
			l_Send.clear_condition_flag_1 = clear_condition_flag_1;
			l_Send.clear_condition_flag_2 = clear_condition_flag_2;
			l_Send.clear_condition_flag_3 = clear_condition_flag_3;
			l_Send.gain_coin = gain_coin;
			l_Send.gain_item_ids = gain_item_ids;
			l_Send.arrivaled_station_ids = arrivaled_station_ids;
			l_Send.multiplay_flag = multiplay_flag;
			l_Send.multiplay_type = multiplay_type;
			l_Send.destination_ranks = destination_ranks;
			l_Send.rank_match_reward_id = rank_match_reward_id;
			l_Send.gain_event_point = gain_event_point;
			l_Send.deck_id = deck_id;
			l_Send.score = score;
			l_Send.event_session_id = event_session_id;
			l_Send.score_boost_item_ids = score_boost_item_ids;
			l_Send.friend_list = friend_list;
			l_Send.subtract_point = subtract_point;

			// Posts the serialized body to the type's base URL. The arrays are assigned by
			// reference, so any change made to them before serialization appears in the body.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_GetMuseum(cMonoBehaviourEx obj, int user_id)
	{
		eConnectType type = eConnectType.GetMuseum;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// GET-style request: the user id is appended directly to the base URL with no
			// separator added here, and the body is null.
			RequestConnectJson(obj, type, GetConnectURL(type) + user_id, null, true, false, -1f);
		}));
	}

	public void Connect_GetHistoryRankingInfo(cMonoBehaviourEx obj, int id, int rtype, int position, int count)
	{
		eConnectType type = eConnectType.GetHistoryRankingInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// For example, id 42, rtype 1, position 0 and count 50 produce the base URL followed
			// by 42/1/0/50.
			string l_Url = GetConnectURL(type) + id + "/" + rtype + "/" + position + "/" + count;
			RequestConnectJson(obj, type, l_Url, null, true, false, -1f);
		}));
	}

	public void Connect_GetHistoryMonthRankingInfo(cMonoBehaviourEx obj, int id, int rtype, int position, int count)
	{
		eConnectType type = eConnectType.GetHistoryMonthRankingInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Builds the same path shape as the history ranking request, only with a different
			// type and base URL.
			string l_Url = GetConnectURL(type) + id + "/" + rtype + "/" + position + "/" + count;
			RequestConnectJson(obj, type, l_Url, null, true, false, -1f);
		}));
	}

	public void Connect_GetPlatinumRankingInfo(cMonoBehaviourEx obj, int id, int offset, int limit)
	{
		eConnectType type = eConnectType.GetPlatinumRankingInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// For example, id 7, offset 0 and limit 100 give the base URL followed by 7/0/100.
			string l_Url = GetConnectURL(type) + id + "/" + offset + "/" + limit;
			RequestConnectJson(obj, type, l_Url, null, true, false, -1f);
		}));
	}

	public void Connect_GetPlatinumRank(cMonoBehaviourEx obj, int id)
	{
		eConnectType type = eConnectType.GetPlatinumRank;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Appends the id to the base URL directly and sends no body.
			RequestConnectJson(obj, type, GetConnectURL(type) + id, null, true, false, -1f);
		}));
	}

	public void Connect_GetProfileInfo(cMonoBehaviourEx obj, int id)
	{
		eConnectType type = eConnectType.GetProfileInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Appends the id to the base URL directly and sends no body.
			RequestConnectJson(obj, type, GetConnectURL(type) + id, null, true, false, -1f);
		}));
	}

	public void Connect_ProfileUpdate(cMonoBehaviourEx obj, int id, string name, int avatar_head, int avatar_face, int gender, int age, int location, string profile_comment)
	{
		eConnectType type = eConnectType.ProfileUpdate;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendProfileUpdate l_Send = new cSendProfileUpdate();
			l_Send.user_id = id;
			// The name parameter is sent under the nickname field.
			l_Send.nickname = name;
			l_Send.avatar_head = avatar_head;
			l_Send.avatar_face = avatar_face;
			l_Send.gender = gender;
			l_Send.age = age;
			l_Send.location = location;
			l_Send.profile_comment = profile_comment;

			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_GetTitleHonorList(cMonoBehaviourEx obj, int user_id, int state, int page, int limit = 30)
	{
		eConnectType type = eConnectType.GetTitleHonorList;
		// This body is built at call time rather than inside the callback; its fields are all
		// ints, so the values sent are the same either way.
		cSendTitleHonorList info = new cSendTitleHonorList() { user_id = user_id, type = state, offset = page, limit = limit };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Passes false as the fifth argument of RequestConnectJson, where most requests in
			// this file pass true.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), false, false, -1f);
		}));
	}

	public void Connect_GetTitleHonorReward(cMonoBehaviourEx obj, int user_id, int title_honor_id)
	{
		eConnectType type = eConnectType.GetTitleHonorReward;
		// Built at call time; id carries the title honor id passed in.
		cSendTitleHonorReward info = new cSendTitleHonorReward() { user_id = user_id, id = title_honor_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_SaveTitleHonorSetting(cMonoBehaviourEx obj, int user_id, int title_honor_id)
	{
		eConnectType type = eConnectType.SaveTitleHonorSetting;
		// Uses the same body shape as the reward request but a different connect type.
		cSendTitleHonorSetting info = new cSendTitleHonorSetting() { user_id = user_id, id = title_honor_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_SendPresent(cMonoBehaviourEx obj, int present_group_id, int present_message_id)
	{
		eConnectType type = eConnectType.SendPresent;
		// The user id comes from the saved login data at call time instead of being a parameter,
		// and this request also passes false as the fifth argument.
		cSendPresentInfo info = new cSendPresentInfo() { user_id = cSystem.PrefMgr.UserData.Login.UserId, present_group_id = present_group_id, present_message_id = present_message_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), false, false, -1f);
		}));
	}

	public void Connect_ConvertCurrency(cMonoBehaviourEx obj, int id, int convert_currency_id)
	{
		eConnectType type = eConnectType.ConvertCurrency;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendConvertCurrency l_Send = new cSendConvertCurrency();
			l_Send.user_id = id;
			l_Send.convert_currency_id = convert_currency_id;

			// Posts the user id and conversion id as a JSON body.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_GetEventInfo(cMonoBehaviourEx obj, int user_id)
	{
		eConnectType type = eConnectType.GetEventInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Appends the user id to the base URL directly and sends no body.
			RequestConnectJson(obj, type, GetConnectURL(type) + user_id, null, true, false, -1f);
		}));
	}

	public void Connect_GetEventRanking(cMonoBehaviourEx obj, int user_id, int event_session_id, int offset, int limit)
	{
		eConnectType type = eConnectType.GetEventRanking;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// For example, user 5, session 12, offset 0 and limit 20 give 5/12/0/20 appended to
			// the base URL.
			string l_Param = string.Format("{0}/{1}/{2}/{3}", user_id, event_session_id, offset, limit);
			RequestConnectJson(obj, type, GetConnectURL(type) + l_Param, null, true, false, -1f);
		}));
	}

	public void Connect_TournamentEntry(cMonoBehaviourEx obj, int user_id, int event_session_id)
	{
		eConnectType type = eConnectType.TournamentEntry;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendTournamentEntry l_Send = new cSendTournamentEntry();
			l_Send.user_id = user_id;
			l_Send.event_session_id = event_session_id;

			// Posts the user id and event session id as a JSON body.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_TutorialSkip(cMonoBehaviourEx obj, int id)
	{
		eConnectType type = eConnectType.TutorialSkip;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendTutorialSkip l_Send = new cSendTutorialSkip();
			l_Send.user_id = id;

			// The body carries only the user id.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_GetStoryInfo(cMonoBehaviourEx obj, int id)
	{
		eConnectType type = eConnectType.GetStoryInfo;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Appends the id to the base URL directly and sends no body.
			RequestConnectJson(obj, type, GetConnectURL(type) + id, null, true, false, -1f);
		}));
	}

	public void Connect_StoryRead(cMonoBehaviourEx obj, int id, int scenario_id)
	{
		eConnectType type = eConnectType.StoryRead;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendStoryRead l_Send = new cSendStoryRead();
			l_Send.user_id = id;
			l_Send.scenario_id = scenario_id;

			// Posts the user id and scenario id as a JSON body.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_ConvertStationMedal(cMonoBehaviourEx obj, int id, int convert_station_medal_id, int convert_num)
	{
		// The connect type used here is ConvertMedal, and the body class is cSendConvartMedal.
		eConnectType type = eConnectType.ConvertMedal;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendConvartMedal l_Send = new cSendConvartMedal();
			l_Send.user_id = id;
			l_Send.convert_station_medal_id = convert_station_medal_id;
			l_Send.convert_num = convert_num;

			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_EventPresentGet(cMonoBehaviourEx obj, int id, int event_session_id, int level, List<cEventPresentGetList> present_list)
	{
		eConnectType type = eConnectType.EventPresentGet;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendEventPresentGet l_Send = new cSendEventPresentGet();
			l_Send.user_id = id;
			l_Send.event_session_id = event_session_id;
			l_Send.level = level;
			// ToArray runs inside the callback, so the snapshot reflects the list as it is when
			// the callback runs; edits made to the list after the call but before then are
			// included.
			l_Send.present_list = present_list.ToArray();

			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_PresentDistribution(cMonoBehaviourEx obj, int id, int event_session_id)
	{
		eConnectType type = eConnectType.PresentDistribution;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cPresentDistribution l_Send = new cPresentDistribution();
			l_Send.user_id = id;
			l_Send.event_session_id = event_session_id;

			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_EventPointGet(cMonoBehaviourEx obj, int id, int event_session_id, List<cEventPointGetList> point_list)
	{
		eConnectType type = eConnectType.EventPointGet;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			cSendEventPointGet l_Send = new cSendEventPointGet();
			l_Send.user_id = id;
			l_Send.event_session_id = event_session_id;
			// Same timing as the present list above: the array is taken from point_list only when
			// the callback runs.
			l_Send.point_list = point_list.ToArray();

			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(l_Send), true, false, -1f);
		}));
	}

	public void Connect_CardLock(cMonoBehaviourEx obj, int user_id, int user_train_card_id, int favorite_flag)
	{
		eConnectType type = eConnectType.CardLock;
		// Built at call time with the card id and the favorite flag as given.
		cSendCardLock info = new cSendCardLock() { user_id = user_id, user_train_card_id = user_train_card_id, favorite_flag = favorite_flag };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_Advertising(cMonoBehaviourEx obj, int user_id)
	{
		// The connect type used here is AdvertisingGet; the user id is appended to the base URL
		// and no body is sent.
		eConnectType type = eConnectType.AdvertisingGet;
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type) + user_id, null, true, false, -1f);
		}));
	}

	public void Connect_CheckDirectMessage(cMonoBehaviourEx obj, int user_id)
	{
		eConnectType type = eConnectType.CheckDirectMessage;
		// Even a single user id is sent as a JSON body here, not appended to the URL.
		cSendCheckDirectMessage info = new cSendCheckDirectMessage() { user_id = user_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_OpenDirectMessage(cMonoBehaviourEx obj, int user_id, int dm_id)
	{
		eConnectType type = eConnectType.OpenDirectMessage;
		// Posts the user id together with the message id to open.
		cSendOpenDirectMessage info = new cSendOpenDirectMessage() { user_id = user_id, dm_id = dm_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_ProductionGain(cMonoBehaviourEx obj, int user_id, int parts_data_id)
	{
		eConnectType type = eConnectType.ProductionGain;
		// Posts the user id and the parts data id as a JSON body.
		cSendProductionGain info = new cSendProductionGain() { user_id = user_id, parts_data_id = parts_data_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_TripStart(cMonoBehaviourEx obj, int user_id, int deck_id)
	{
		eConnectType type = eConnectType.TripStart;
		// Posts the user id and the deck id as a JSON body.
		cSendTripStart info = new cSendTripStart() { user_id = user_id, deck_id = deck_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_TripGet(cMonoBehaviourEx obj, int user_id)
	{
		eConnectType type = eConnectType.TripGet;
		// Like the direct message check, the user id is sent in a JSON body rather than in the
		// URL.
		cSendTripGet info = new cSendTripGet() { user_id = user_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	public void Connect_EventGroupEntry(cMonoBehaviourEx obj, int user_id, int event_session_id, int group_id)
	{
		eConnectType type = eConnectType.EventGroupEntry;
		cSendEventGroupEntry info = new cSendEventGroupEntry() { user_id = user_id, event_session_id = event_session_id, group_id = group_id };
		StartCoroutine(Action_WaitDomainSetting(type, () =>
		{
			// Posts the user, event session and group ids together in one body.
			RequestConnectJson(obj, type, GetConnectURL(type), JsonMapper.ToJson(info), true, false, -1f);
		}));
	}

	#endregion
}
