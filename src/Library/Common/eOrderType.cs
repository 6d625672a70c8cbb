/*
 * Sort direction: Ascending is zero and the default, Descending is one.
 */
using UnityEngine;

namespace Library.Common
{
	public enum eOrderType
	{
		Ascending,
		Descending,
	}
}
