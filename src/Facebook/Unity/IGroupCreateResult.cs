/*
 * Group creation result adding a GroupId string to the IResult members.
 */
namespace Facebook.Unity
{
	public interface IGroupCreateResult : IResult
	{
		string GroupId
		{
			get;
		}
	}
}
