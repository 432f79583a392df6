namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interface that developer should implement to handle in-app purchases.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called when an ad triggers an inapp purchase.
        /// </summary>
        /// <param name="result">the purchase result.</param>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Determines whether a user can make a purchase.
        /// </summary>
        /// <returns><c>true</c> if this instance is valid purchase; otherwise, <c>false</c>.</returns>
        /// <param name="sku">Sku.</param>
        bool IsValidPurchase(string sku);

        /// <summary>
        /// Gets the android public key.
        /// </summary>
        /// <value>The android public key.</value>
        string AndroidPublicKey { get; }
    }
}
