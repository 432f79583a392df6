/*
 * Stand-in for the AdMob SDK's ad types (GoogleMobileAds.Api) that src/GoogleMobileAds does not
 * hold, not the real service. There is no network here: each load prints one line and fails
 * through the ad's AdFailedToLoad event, as the SDK reports a failed request.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("AdMob stand-in: interstitial failed to load (no network)");
            AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        public bool IsLoaded() => false;
        public void Show() { }
        public void Destroy() { }
    }

    public class BannerView
    {
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("AdMob stand-in: banner failed to load (no network)");
            AdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
        }

        public void Destroy() { }
    }
}
