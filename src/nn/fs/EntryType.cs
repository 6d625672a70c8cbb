namespace nn.fs
{
	/// <summary>
	/// File system entry kinds: Directory is zero and File is one.
	/// </summary>
	public enum EntryType
	{
		Directory,
		File
	}
}
