using System;

namespace Library.Common
{
	/// <summary>
	/// A pair of floats, the float form of Point.
	/// </summary>
	[Serializable]
	public struct PointF
	{
		public float x;
		public float y;

		public PointF(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
