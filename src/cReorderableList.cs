using System;
using System.Collections.Generic;

/// <summary>
/// A serializable list wrapper (a subclass per element type, so the inspector can draw it as a
/// reorderable list); the elements are in Value.
/// </summary>
[Serializable]
public class cReorderableList<T>
{
	[UnityEngine.SerializeField]
	private List<T> m_Value = new List<T>();

	public List<T> Value
	{
		get { return m_Value; }
	}
}
