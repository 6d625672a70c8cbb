/*
 * Destroys GameObjects, or the GameObjects that own given components, then clears the caller's
 * reference or array slot so later null checks skip it; null entries are passed over.
 */
using UnityEngine;

public static class GAMEOBJECT {
	public static void Destroy( ref GameObject go )
	{
		if ( go != null )
		{
			Object.Destroy( go );
			go = null;
		}
	}

	public static void Destroy( GameObject[] gos )
	{
		for ( int i = 0 ; i < gos.Length ; ++i )
		{
			if ( gos[ i ] )
			{
				Object.Destroy( gos[ i ] );
				gos[ i ] = null;
			}
		}
	}
	
	public static void Destroy<T>( ref T comp ) where T : Component
	{
		if ( comp != null )
		{
			// The whole GameObject is destroyed, not just the component.
			Object.Destroy( comp.gameObject );
			comp = null;
		}
	}
	
	public static void Destroy<T>( T[] comps ) where T : Component
	{
		for ( int i = 0 ; i < comps.Length ; ++i )
		{
			if ( comps[ i ] != null )
			{
				Object.Destroy( comps[ i ].gameObject );
				comps[ i ] = null;
			}
		}
	}
}
