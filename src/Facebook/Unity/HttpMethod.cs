/*
 * Request verbs GET, POST and DELETE; GET is first and so zero.
 */
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}
