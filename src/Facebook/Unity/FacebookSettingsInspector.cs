/*
 * Declares a generic callback whose argument is a result of type T, constrained to IResult.
 */
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
