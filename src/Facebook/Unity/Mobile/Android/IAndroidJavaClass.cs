/*
 * Abstraction over a Java class offering static calls, either returning a typed value or taking
 * arguments.
 */
using UnityEngine;

namespace Facebook.Unity.Mobile.Android
{
	internal interface IAndroidJavaClass
	{
		T CallStatic<T>(string methodName);

		void CallStatic(string methodName, params object[] args);
	}
}
