/*
 * Extends IFacebookResultHandler with three completion handlers that each take a ResultContainer
 * instead of a string: app invite, deferred app link fetch and access token refresh.
 */
namespace Facebook.Unity.Mobile
{
	internal interface IMobileFacebookResultHandler : IFacebookResultHandler
	{
		void OnAppInviteComplete(ResultContainer resultContainer);

		void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);

		void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
	}
}
