/*
 * App link result adding the link URL, a target URL, a Ref string and an extras dictionary to the
 * common IResult members.
 */
using Facebook.Unity;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IAppLinkResult : IResult
	{
		string Url
		{
			get;
		}

		string TargetUrl
		{
			get;
		}

		string Ref
		{
			get;
		}

		IDictionary<string, object> Extras
		{
			get;
		}
	}
}
