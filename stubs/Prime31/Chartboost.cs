/*
 * Stand-in for the Prime31 Chartboost plugin, not the real service. There is no network here, so
 * nothing is ever cached: each cache request prints one line and fails through the event the SDK
 * would raise (the more-apps page has no failure event and just stays uncached).
 */
using System;

namespace Prime31
{
    public static class Chartboost
    {
        public static event Action<string, string> didFailToCacheInterstitialEvent;
        public static event Action<string> didCacheMoreAppsEvent;
        public static event Action<string, string> didFinishInterstitialEvent;
        public static event Action<string, string> didFailToLoadRewardedVideoEvent;
        public static event Action<string, string> didFinishRewardedVideoEvent;
        public static event Action<int> didCompleteRewardedVideoEvent;

        public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
        {
            Console.WriteLine("Chartboost stand-in: init");
        }

        public static void cacheInterstitial(string location)
        {
            Console.WriteLine("Chartboost stand-in: interstitial failed to cache (no network)");
            didFailToCacheInterstitialEvent?.Invoke(location, "no network");
        }

        public static bool hasCachedInterstitial(string location) => false;

        public static void showInterstitial(string location)
        {
            Console.WriteLine("Chartboost stand-in: no interstitial to show");
        }

        public static void cacheRewardedVideo(string location)
        {
            Console.WriteLine("Chartboost stand-in: rewarded video failed to cache (no network)");
            didFailToLoadRewardedVideoEvent?.Invoke(location, "no network");
        }

        public static bool hasCachedRewardedVideo(string location) => false;

        public static void showRewardedVideo(string location)
        {
            Console.WriteLine("Chartboost stand-in: no rewarded video to show");
        }

        public static void cacheMoreApps(string location)
        {
            Console.WriteLine("Chartboost stand-in: more-apps page not cached (no network)");
        }

        public static void showMoreApps(string location)
        {
            Console.WriteLine("Chartboost stand-in: no more-apps page to show");
        }
    }
}
