/*
 * Contract for a banner ad client: CreateBannerView takes an ad unit ID, size and position, LoadAd
 * takes a request, three methods show, hide or destroy the view, and five events report loading,
 * load failure, opening, closing and leaving the application.
 */
using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Common
{
	internal interface IBannerClient
	{
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

		void LoadAd(AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}
}
