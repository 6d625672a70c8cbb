/*
 * App request result adding a request ID and a To sequence of strings.
 */
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IAppRequestResult : IResult
	{
		string RequestID
		{
			get;
		}

		IEnumerable<string> To
		{
			get;
		}
	}
}
