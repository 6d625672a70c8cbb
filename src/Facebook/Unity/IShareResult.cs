/*
 * Share result adding a PostId string to the common IResult members.
 */
namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{
		string PostId
		{
			get;
		}
	}
}
