/*
 * Callback type with no parameters and no return value, invoked for initialization.
 */
namespace Facebook.Unity
{
	public delegate void InitDelegate();
}
