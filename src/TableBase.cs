using System;
using System.Collections.Generic;

/// <summary>
/// One key/value entry of a TableBase (a serializable stand-in for a dictionary entry).
/// </summary>
[Serializable]
public class KeyAndValue<TKey, TValue>
{
	public TKey Key;
	public TValue Value;
}

/// <summary>
/// A serializable table: a list of key/value pairs, read like a dictionary.
/// </summary>
[Serializable]
public class TableBase<TKey, TValue, TPair> where TPair : KeyAndValue<TKey, TValue>, new()
{
	[UnityEngine.SerializeField]
	private List<TPair> m_List = new List<TPair>();

	/// <summary>
	/// The table as a dictionary; where a key stands more than once the first entry wins, as in GetValue.
	/// </summary>
	public Dictionary<TKey, TValue> GetTable()
	{
		Dictionary<TKey, TValue> table = new Dictionary<TKey, TValue>();
		foreach (TPair pair in m_List)
		{
			if (pair == null || pair.Key == null || table.ContainsKey(pair.Key)) { continue; }
			table.Add(pair.Key, pair.Value);
		}
		return table;
	}

	/// <summary>
	/// The value of the first entry with key; default (null) when there is none.
	/// </summary>
	public TValue GetValue(TKey key)
	{
		if (key == null) { return default(TValue); }
		EqualityComparer<TKey> comparer = EqualityComparer<TKey>.Default;
		foreach (TPair pair in m_List)
		{
			if (pair != null && comparer.Equals(pair.Key, key)) { return pair.Value; }
		}
		return default(TValue);
	}
}
