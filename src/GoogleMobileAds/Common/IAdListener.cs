namespace GoogleMobileAds.Common
{
    /// <summary>
    /// A listener for receiving notifications during an ad's lifecycle.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// Called when an ad is received and the bytes are loaded into memory.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// Called when an ad request has failed.
        /// The payload includes more information about the error.
        /// </summary>
        /// <param name="message">The message.</param>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// Called when an ad opens an overlay that covers the screen.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// Called when an ad is about to close and return to the app. Might
        /// be called at different points in time on iOS and Android, NOT intended for
        /// loading an interstitial. Don't use FireAdClosed to close a full screen
        /// ad and then show another one.
        /// On iOS, this is followed by FireAdClosed. On Android, this is followed by
        /// FireAdLeftApplication or FireAdClosed.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// Called when an ad closes its overlay on the game.
        /// Might be called at different points in time on iOS and Android.
        /// Do not use as signal to load or display an interstitial.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// Called when an ad triggered an application launch, for
        /// example, because the user clicked an ad that opened the app store. Happens
        /// after FireAdClosing and FireAdClosed.
        /// </summary>
        void FireAdLeftApplication();
    }
}
