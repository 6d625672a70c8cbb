using UnityEngine;

/// <summary>
/// GameObject helpers called as GameObjectExtensions.X(go) or go.X().
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Whether the object itself is set active (activeSelf); false for a null or destroyed object.
	/// </summary>
	public static bool GetActive(this GameObject go)
	{
		return go != null && go.activeSelf;
	}
}
