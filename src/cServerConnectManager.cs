/*
 * Part of the singleton server-connection manager: holds the request URLs, send and notify queues,
 * multi-login timers and timeout, plus helpers that read a parsed JSON response. CheckServerError
 * turns a failed "Result" into error details, and SetServerDate hands the response's
 * "current_time" string to cSystem.SetServerTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Library.DesignPattern;
using LitJson;
using Library;

/// <summary>
/// サーバー通信の管理
/// </summary>
[UnityEngine.AddComponentMenu("Scripts/Manager/ServerConnectManager")]
public partial class cServerConnectManager : cSingleton<cServerConnectManager>
{
	/// <summary>複数ログインエラーのタイマー初期化値</summary>
	private const float MULTI_ACCESS_TIMER_NONE = -1.0f;

	/// <summary>マスターデータの設定</summary>
	private cServerConnectSetting m_Setting = null;

	/// <summary>リクエストURL</summary>
	private string[] m_DomainURL = new string[]{ string.Empty, string.Empty };

	/// <summary>前回通信した内容</summary>
	private cServerConnectItem m_LastConnectItem = null;

	/// <summary>送信リスト</summary>
	private List<cSendInfo> m_SendItem = new List<cSendInfo>();

	/// <summary>通知リスト</summary>
	private List<cNotifyInfo> m_NotifyItem = new List<cNotifyInfo>();

	/// <summary>発生したエラーコード</summary>
	private uint m_MultiAccessErrorCode = 0;

	/// <summary>タイムアウトタイマー</summary>
	private float m_CurMultiAccessTimer = MULTI_ACCESS_TIMER_NONE;

	private float m_MultiAccessTimer = 0.0f;

	/// <summary>通信タイムアウト時間</summary>
	private float m_TimeoutTime = -1f;

	/// <summary>
	/// サーバーエラーの確認
	/// </summary>
	private object[] CheckServerError( JsonData jsonData )
	{
		// A response that is not a JSON object, such as an array or scalar, counts as no error and
		// returns null.
		var dic = jsonData as IDictionary;
		if( dic == null ){
			return null;
		}
		if( dic.Contains("Result") == false ){
			return null;
		}

		// A "Result" of true means success, so null is returned and no error details are built.
		var result = (bool)jsonData["Result"];
		if( result == true ){
			return null;
		}

		// A missing Message or DebugMessage becomes an empty string, and a missing Request becomes
		// 0.
		var message = string.Empty;
		if( dic.Contains("Message") == true ){
			message = (string)jsonData["Message"];
		}

		var debugMessage = string.Empty;
		if( dic.Contains("DebugMessage") == true ){
			debugMessage = (string)jsonData["DebugMessage"];
		}

		int request = 0;
		if( dic.Contains("Request") == true ){
			request = (int)jsonData["Request"];
		}
		// Callers read by position: message, debug message, request code. For example,
		// {"Result":false,"Message":"x"} yields {"x", "", 0}.
		return new object[]{message, debugMessage, request};
	}

	/// <summary>
	/// マスターデータの確認
	/// </summary>
	private bool CheckMasterUpdate( JsonData jsonData )
	{
		var dic = jsonData as IDictionary;
		if( dic == null ){
			return false;
		}

		if( dic.Contains("Version") == false ){
			return false;
		}

		return false;
	}

	private bool SetServerDate( JsonData jsonData )
	{
		var dic = jsonData as IDictionary;
		if( dic == null ){
			return false;
		}

		// True is returned only when "current_time" exists and has been passed on.
		if( dic.Contains("current_time") == false ){
			return false;
		}

		var timeString = (string)jsonData["current_time"];
		cSystem.SetServerTime( timeString );


		return true;
	}
}
