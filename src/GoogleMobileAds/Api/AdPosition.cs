/*
 * Six screen anchors for placing an ad, with Top as the zero default.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top,
		Bottom,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
