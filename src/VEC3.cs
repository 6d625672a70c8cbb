/*
 * Builds a Vector3 with all three components equal; New(2) gives (2, 2, 2).
 */
using UnityEngine;
using ick;

public static class VEC3 {
	public static Vector3 New( float val )
	{
		return ( new Vector3( val , val , val ) );
	}
}
