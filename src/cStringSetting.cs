/*
 * Looks up string values by key in a serialized list, scanning in order and returning the first
 * match or null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 文字列情報クラス
/// コード上で使用するラベルを文字列に変換したりする為のクラス
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/StringSetting",fileName = "StringSetting")]
public class cStringSetting : ScriptableObject{

	[System.Serializable]
	private sealed class cDefine
	{
		[SerializeField] private string m_Key;
		[SerializeField] private string m_Value;

		public string Key{ get{ return m_Key; } }
		public string Value{ get{ return m_Value; } }
	}

	[SerializeField] private List<cDefine> m_Define;

	/// <summary>
	/// stringのキーから文字列を取得する
	/// GetValue( GAME_SYSTEM_01 ) -> "ゲーム開始"
	/// </summary>
	public string GetValue( string key ){
		// An unset list gives null, the same as a missing key.
		if( m_Define == null ) return null;
		foreach( cDefine define in m_Define ){
			if( define.Key == key ){
				return define.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// intのキーから文字列を取得する
	/// GetValue( 0 ) -> "GAME_SYSTEM_01"
	/// </summary>
	public string GetValue( int key ){
		// The integer is converted to its decimal text, so GetValue( 0 ) finds the entry whose key
		// is "0".
		return GetValue( key.ToString() );
	}
}
