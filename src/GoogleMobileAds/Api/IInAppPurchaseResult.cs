namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the purchase result of a product identifier.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finish the purchase. Should call this method after you consume the product.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Gets the product identifier.
        /// </summary>
        /// <value>The product identifier.</value>
        string ProductId { get; }
    }
}
