/*
 * Lists the gender values that can be given for ad targeting.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender enum defining possible gender values for targeting.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
