using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internstial ad client.
    /// </summary> 
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        /// Creates the interstitial ad.
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Loads the ad.
        /// </summary>
        /// <param name="request">AdRequest.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Determines whether this instance is loaded.
        /// </summary>
        /// <returns><c>true</c> if this instance is loaded; otherwise, <c>false</c>.</returns>
        bool IsLoaded();

        /// <summary>
        /// Shows the interstitial ad.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Destroies the interstitial ad.
        /// </summary>
        void DestroyInterstitial();

        /// <summary>
        /// Sets the in-app purchase parameters.
        /// </summary>
        /// <param name="listener">Listener.</param>
        /// <param name="androidPublicKey">Android public key.</param>
        void SetInAppPurchaseParams(IInAppPurchaseListener listener,
            string androidPublicKey);
    }
}
