/*
 * Result of an access token refresh, adding an AccessToken to the IResult members.
 */
using Facebook.Unity;

namespace Facebook.Unity
{
	public interface IAccessTokenRefreshResult : IResult
	{
		AccessToken AccessToken
		{
			get;
		}
	}
}
