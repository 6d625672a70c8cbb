using System;

namespace nn.fs
{
	/// <summary>
	/// Wraps a native directory handle as a single IntPtr field.
	/// </summary>
	public struct DirectoryHandle
	{
		public IntPtr handle;
	}
}
