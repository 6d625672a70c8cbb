/*
 * Callback type that is told, through its bool argument, whether Unity is shown.
 */
namespace Facebook.Unity
{
	public delegate void HideUnityDelegate(bool isUnityShown);
}
