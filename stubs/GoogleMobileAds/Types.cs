// Stand-in for Google Mobile Ads' GoogleMobileAds.Api types that src/GoogleMobileAds/Common/IBannerClient.cs names
// (the ads SDK is not here); no src/ caller uses their members, and no ad is ever loaded.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
