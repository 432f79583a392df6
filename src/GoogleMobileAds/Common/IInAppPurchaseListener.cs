using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// A listener for receiving notifications during an ad's lifecycle.
    /// </summary> 
    internal interface IInAppPurchaseListener
    {
        /// <summary>
        /// Called when an inapp purchase is finished.
        /// </summary>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Fires the is valid purchase.
        /// </summary>
        /// <returns><c>true</c>, if is valid purchase was fired, <c>false</c> otherwise.</returns>
        /// <param name="sku">Sku.</param>
        bool FireIsValidPurchase(string sku);
    }
}
