/*
 * Common shape of every result here: error text, parsed dictionary, raw string and a cancelled
 * flag.
 */
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error
		{
			get;
		}

		IDictionary<string, object> ResultDictionary
		{
			get;
		}

		string RawResult
		{
			get;
		}

		bool Cancelled
		{
			get;
		}
	}
}
