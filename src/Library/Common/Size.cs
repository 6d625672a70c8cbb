using System;

namespace Library.Common
{
	/// <summary>
	/// A width and height in whole units (screen size in pixels, aspect ratio).
	/// </summary>
	[Serializable]
	public struct Size
	{
		public int w;
		public int h;

		public Size(int w, int h)
		{
			this.w = w;
			this.h = h;
		}
	}
}
