/*
 * Extends IFacebookCallbackHandler with three completion callbacks that each take a message
 * string: app invite, deferred app link fetch, and current access token refresh.
 */
using UnityEngine;

namespace Facebook.Unity.Mobile
{
	internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
	{
		void OnAppInviteComplete(string message);

		void OnFetchDeferredAppLinkComplete(string message);

		void OnRefreshCurrentAccessTokenComplete(string message);
	}
}
