/*
 * GameObject-side counterparts of TransformExt: path lookups go through TransformExt.Child's
 * depth-first search and return null when nothing matches, and ChangeLayers walks the hierarchy
 * recursively.
 */
using UnityEngine;
using System;
using System.Linq;

public static class GameObjectExt
{
	public static Component GetComponentInChild( this GameObject ths , string pth , System.Type type )
	{
		var child = TransformExt.Child( ths.transform , pth );
		if ( child == null ) return ( null );
		return ( child.GetComponent( type ) );
	}

	public static T GetComponentInChild<T>( this GameObject ths , string pth ) where T : Component
	{
		var child = TransformExt.Child( ths.transform , pth );
		if ( child == null ) return ( null );
		return ( child.GetComponent<T>( ) );
	}

	/// <summary>
	/// The found child itself is included in the result, since Unity's GetComponentsInChildren also
	/// searches the object it is called on.
	/// </summary>
	public static T[] GetComponentsInChildren<T>( this GameObject ths , string pth ) where T : Component
	{
		var child = TransformExt.Child( ths.transform , pth );
		if ( child == null ) return( null );
		return ( child.GetComponentsInChildren<T>( ) );
	}

	public static GameObject Child( this GameObject ths , string key )
	{
		var ret = TransformExt.Child( ths.transform , key );
		return ( ret != null ) ? ( ret.gameObject ) : ( null );
	}

    /// <summary>
    /// Only active descendants come back, because the parameterless GetComponentsInChildren skips
    /// inactive ones.
    /// </summary>
    public static GameObject[] AllChildren( this GameObject ths )
    {
        return
            ths.GetComponentsInChildren<Transform>( )
                .Where( c => c != ths.transform )
                .Select( c => c.gameObject )
                .ToArray( )
                ;
    }

    public static void ChangeLayers(this GameObject ths, string name)
    {
        // LayerMask.NameToLayer gives -1 for an unknown name, and that -1 is passed on unchanged.
        ths.ChangeLayers( LayerMask.NameToLayer( name ) );
    }

    public static void ChangeLayers( this GameObject ths, int layer )
    {
        ths.layer = layer;
        foreach ( Transform child in ths.transform )
        {
            child.gameObject.ChangeLayers(layer);
        }
    }
}
