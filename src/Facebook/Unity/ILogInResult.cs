/*
 * Login result exposing an AccessToken alongside the common IResult members.
 */
namespace Facebook.Unity
{
	public interface ILoginResult : IResult
	{
		AccessToken AccessToken
		{
			get;
		}
	}
}
