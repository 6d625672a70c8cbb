/*
 * Platforms that can be told apart; Unknown is first and so the zero default.
 */
namespace Facebook.Unity
{
	internal enum FacebookUnityPlatform
	{
		Unknown,
		Android,
		IOS,
		WebGL,
		WebPlayer
	}
}
