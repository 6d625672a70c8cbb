using System;

namespace Library.Common
{
	/// <summary>
	/// A width and height in floats (e.g. a scale rate per axis); the float form of Size.
	/// </summary>
	[Serializable]
	public struct SizeF
	{
		public float w;
		public float h;

		public SizeF(float w, float h)
		{
			this.w = w;
			this.h = h;
		}
	}
}
