/*
 * Maps string keys to arrays of strings and answers whether a key exists or whether a key's list
 * contains a value. Keys found by a lookup are cached in m_Loaded, which is not serialized, so
 * later queries on the same key skip the scan of m_Data.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 文字列と文字列のリスト情報クラス
/// </summary>
[CreateAssetMenu( menuName = "ScriptableObject/StringKeyList", fileName = "StringKeyListSetting" )]
public class cStringKeyListSetting : ScriptableObject
{
	[System.Serializable]
	public class cInfo
	{
		[SerializeField] private string   m_Key		= string.Empty;
		[SerializeField] private string[] m_Value;

		public string	Key		{ get { return m_Key; } }
		public string[]	Value	{ get { return m_Value; } }

		public bool IsContain( string value )
		{
			for( int i = 0; i < m_Value.Length; ++i ){
				// Comparison uses string Equals, which is ordinal and case-sensitive.
				if( m_Value[i].Equals( value ) ){ return true; }
			}
			return false;
		}
	}

	[SerializeField] private List<cInfo>			m_Data		= new List<cInfo>();
	private Dictionary<string, string[]>		m_Loaded	= new Dictionary<string, string[]>();

	public cInfo this[int index]
	{
		get
		{
			// An out-of-range index gives null rather than throwing.
			if( index < 0 || index >= m_Data.Count ){ return null; }
			return m_Data[index];
		}
	}

	public int KeyCount
	{
		get{ return m_Data.Count; }
	}

	public bool IsContain( string key, string value )
	{
		if( m_Loaded.ContainsKey( key ) ){
			foreach( string str in m_Loaded[key] ){
				if( str.Equals( value ) ){ return true; }
			}
		}
		else {
			foreach( cInfo info in m_Data ){
				// The first entry with the key is cached and answered, so a key listed twice never
				// reaches its later entries.
				if( info.Key.Equals( key ) == false ){ continue; }
				m_Loaded.Add( info.Key, info.Value );
				return info.IsContain( value );
			}
		}

		return false;
	}

	public bool IsContainKey( string key )
	{
		if( m_Loaded.ContainsKey( key ) ){ return true; }

		foreach( cInfo info in m_Data ){
			if( info.Key.Equals( key ) == false ){ continue; }
			m_Loaded.Add( info.Key, info.Value );
			return true;
		}

		return false;
	}
}
