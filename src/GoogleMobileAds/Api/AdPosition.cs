/*
 * Lists the places on screen where a banner may sit, each with a fixed integer value.
 */
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The AdPosition enum defines the ad's layout position values.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5
    }
}
