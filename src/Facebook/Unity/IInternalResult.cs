/*
 * Internal result variant that also carries a CallbackId string beside IResult.
 */
namespace Facebook.Unity
{
	internal interface IInternalResult : IResult
	{
		string CallbackId
		{
			get;
		}
	}
}
