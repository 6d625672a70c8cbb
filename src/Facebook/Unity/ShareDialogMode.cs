/*
 * Share dialog modes; AUTOMATIC is first and so the zero default.
 */
namespace Facebook.Unity
{
	public enum ShareDialogMode
	{
		AUTOMATIC,
		NATIVE,
		WEB,
		FEED
	}
}
