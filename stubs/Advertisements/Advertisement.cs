/*
 * Stand-in for the Unity Ads SDK (UnityEngine.Advertisements), not the real service. There is no
 * network here: once initialised it answers ready, and a shown ad ends at once and reports that
 * the video finished. Nothing is paid for.
 */
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static string gameId { get; private set; } = "";

        public static void Initialize(string appId)
        {
            gameId = appId;
            isInitialized = true;
            Console.WriteLine("UnityAds stand-in: initialised");
        }

        public static bool IsReady() => isInitialized;

        public static void Show() => Show(null, null);

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("UnityAds stand-in: showed a video ad, finished");
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
