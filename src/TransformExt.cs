/*
 * Transform helpers: Child finds a descendant by name or path, the GetComponent wrappers build on
 * it and return null when it finds nothing, and SetLocalPosition methods change one axis.
 */
using UnityEngine;

public static class TransformExt
{
	public static Component GetComponentInChild( this Transform ths , string pth , System.Type type )
	{
		var child = TransformExt.Child( ths , pth );
		if ( child == null ) return ( null );
		return ( child.GetComponent( type ) );
	}

	public static T GetComponentInChild<T>( this Transform ths , string pth ) where T : Component
	{
		var child = TransformExt.Child( ths , pth );
		if ( child == null ) return ( null );
		return ( child.GetComponent<T>( ) );
	}

	public static T[] GetComponentsInChildren<T>( this Transform ths , string pth ) where T : Component
	{
		var child = TransformExt.Child( ths , pth );
		if ( child == null ) return( null );
		return ( child.GetComponentsInChildren<T>( ) );
	}

	public static Transform Child( this Transform ths , string key ) {
		// Transform.Find checks direct children or a slash path first; only if that fails does the
		// search recurse depth-first through each child in order, returning the first match.
		Transform ret = ths.Find( key );
		if ( ret != null ) {
			return ( ret );
		}
		foreach ( Transform child in ths ) {
			ret = TransformExt.Child( child , key );
			if ( ret != null ) {
				return ( ret );
			}
		}
		return ( null );
	}

	public static void SetLocalPositionX( this Transform ths , float x )
	{
		// Vector3 is a struct, so the position is copied, edited and assigned back; setting
		// localPosition.x directly would not compile.
		Vector3 v = ths.localPosition;
		v.x = x;
		ths.localPosition = v;
	}

	public static void SetLocalPositionY( this Transform ths , float y )
	{
		Vector3 v = ths.localPosition;
		v.y = y;
		ths.localPosition = v;
	}

	public static void SetLocalPositionZ( this Transform ths , float z )
	{
		Vector3 v = ths.localPosition;
		v.z = z;
		ths.localPosition = v;
	}

}
