/// <summary>
/// Application values: the enums that CVal/ToVal convert platform names into.
/// </summary>
public static class AVal
{
	/// <summary>
	/// Platform as sent to the server (os_type); None when the platform is not known.
	/// </summary>
	public enum OS
	{
		None = 0,
		Android = 1,
		iOS = 2,
		Switch = 3,
	}
}
