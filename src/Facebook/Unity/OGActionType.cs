/*
 * Enumerates three action kinds: SEND, ASKFOR and TURN, with SEND as zero.
 */
namespace Facebook.Unity
{
	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}
}
