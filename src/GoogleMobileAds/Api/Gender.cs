/*
 * Gender values for the ads API; Unknown is zero and so the default.
 */
namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}
}
