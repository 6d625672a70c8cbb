using System;

namespace Library.Common
{
	/// <summary>
	/// A pair of ints (page index, page count, grid partition); a value type like Unity's vectors.
	/// </summary>
	[Serializable]
	public struct Point
	{
		public int x;
		public int y;

		public Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public static Point One { get { return new Point(1, 1); } }

		public static Point operator *(Point p, int v)
		{
			return new Point(p.x * v, p.y * v);
		}
	}
}
