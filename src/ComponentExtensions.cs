/*
 * Extension helpers that collect a component's or transform's descendants without the starting
 * transform itself, and read a component's GameObject without throwing on null.
 */
using UnityEngine;
using System.Linq;

public static class ComponentExtensions
{
    public static GameObject[] GetChildren( this Component self, bool includeInactive = false )
    {
        return 
            self.GetComponentsInChildren<Transform>( includeInactive )
                .Where( c => c != self.transform )
                .Select( c => c.gameObject )
                .ToArray( )
                ;
    }

    public static Transform[] GetDeepChildren( this Transform ths, bool includeInactive = false )
    {
        return 
            ths.GetComponentsInChildren<Transform>( includeInactive )
                .Where( c => c != ths )
                .Select( c => c )
                .ToArray( )
                ;
    }

	public static GameObject Go( this Component ths )
	{
		// Unity's overloaded == also treats a destroyed component as null, so this returns null
		// instead of throwing.
		if ( ths == null ) return ( null );
		return ( ths.gameObject );
	}
}
