/*
 * Maps each connection type to a flag saying whether it may connect and to an API string, both
 * edited in the asset. Both public queries find the entry with a linear scan by type. A type that
 * is not listed logs a warning and returns false or null.
 */
using UnityEngine;

/// <summary>
/// 通信設定クラス
/// </summary>
[CreateAssetMenu( menuName = "ScriptableObject/ServerConnectSetting", fileName = "ServerConnectSetting" )]
public class cServerConnectSetting : ScriptableObject {
	/// <summary>
	/// Private and sealed, so callers only see these values through the two public methods.
	/// </summary>
	[System.Serializable]
	private sealed class cInfo
	{
		#region SerializeField
		/// <summary>通信種別</summary>
		[SerializeField] private cServerConnectManager.eConnectType	m_Type;
		/// <summary>通信可能か</summary>
		[SerializeField] private bool								m_Connect	= true;
		/// <summary>通信先API</summary>
		[SerializeField] private string								m_Api		= string.Empty;
		#endregion

		#region プロパティ
		/// <summary>通信種別</summary>
		public cServerConnectManager.eConnectType	Type	{ get { return m_Type; } }
		/// <summary>通信可能か</summary>
		public bool									IsPermissionConnect	{ get { return m_Connect; } }
		/// <summary>通信先API</summary>
		public string								API		{ get { return m_Api; } }
		#endregion
	}

	#region SerializeField
	/// <summary>通信できるかどうか</summary>
	[SerializeField] private cInfo[] m_Info	= null;
	#endregion

	#region Public メソッド
	/// <summary>
	/// 通信できるかどうか
	/// </summary>
	/// <param name="type">通信するURL</param>
	/// <returns>通信できるかどうか</returns>
	public bool IsPermissionConnect( cServerConnectManager.eConnectType type )
	{
		cInfo	info	= GetInfo( type );
		if( info != null )
		{
			return info.IsPermissionConnect;
		}

		Debug.LogWarning( "[NETWORK] cServerConnectSetting.IsPermissionConnect ⇒ 通信タイプが存在しません。(" + type + ")" );
		// A type that is not listed is treated as not allowed to connect.
		return false;
	}

	/// <summary>
	/// 通信先のAPI取得
	/// </summary>
	/// <param name="type">通信するURL</param>
	/// <returns>通信先API</returns>
	public string GetAPI( cServerConnectManager.eConnectType type )
	{
		cInfo	info	= GetInfo( type );
		if( info != null )
		{
			return info.API;
		}

		Debug.LogWarning( "[NETWORK] cServerConnectSetting.GetAPI ⇒ 通信タイプが存在しません。(" + type + ")" );
		// Callers get null, not an empty string, for a type that is not listed.
		return null;
	}
	#endregion

	#region Private メソッド
	/// <summary>
	/// 設定情報を取得
	/// </summary>
	/// <param name="type">通信種別</param>
	/// <returns>設定情報</returns>
	private cInfo GetInfo( cServerConnectManager.eConnectType type )
	{
		// The first entry with a matching type wins, so a type listed twice uses its earlier
		// settings.
		foreach( var info in m_Info )
		{
			if( info.Type != type ){ continue; }
			return info;
		}

		return null;
	}
	#endregion
}
