/*
 * Loads every asset at a Resources path and returns the one named sub_name, or null if none
 * matches.
 */
using UnityEngine;

public static class RESOURCES
{
	public static T LoadSub<T>( string asset_path , string sub_name ) where T : Object
	{
		T[] obj = Resources.LoadAll<T>( asset_path );
		T spr = System.Array.Find( obj , sprite => sprite.name.Equals( sub_name ) );
		return spr;
	}
}
