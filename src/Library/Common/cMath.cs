using System;

namespace Library.Common
{
	/// <summary>
	/// Small numeric helpers.
	/// </summary>
	public static class cMath
	{
		/// <summary>
		/// The largest of the values; default (0) when none are given.
		/// </summary>
		public static T Max<T>(params T[] values) where T : IComparable<T>
		{
			if (values == null || values.Length == 0)
			{
				return default(T);
			}
			T max = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i].CompareTo(max) > 0)
				{
					max = values[i];
				}
			}
			return max;
		}
	}
}
