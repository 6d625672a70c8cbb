/*
 * Payment result adding a long ErrorCode to the common IResult members.
 */
namespace Facebook.Unity
{
	public interface IPayResult : IResult
	{
		long ErrorCode
		{
			get;
		}
	}
}
