/*
 * Answers whether a string is in the serialized array and caches only hits in m_Loaded, so a miss
 * scans the array again on every call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 文字列リスト情報クラス
/// </summary>
[CreateAssetMenu( menuName = "ScriptableObject/StringList", fileName = "StringListSetting" )]
public class cStringListSetting : ScriptableObject
{
	[SerializeField] private string[]	m_Data		= null;
	private List<string>				m_Loaded	= new List<string>();

	public string[]	Data
	{
		get{ return m_Data; }
	}

	public bool IsContains( string str )
	{
		if( m_Loaded.Contains( str ) ){ return true; }

		if( m_Data == null || m_Data.Length <= 0 ){ return false; }

		for( int i = 0; i < m_Data.Length; ++i ){
			// The string == operator compares values, so equal text matches even from a different
			// instance.
			if( m_Data[i] == str ){
				m_Loaded.Add( str );
				return true;
			}
		}

		return false;
	}
}
