/*
 * Shows ads through a fallback chain: a Chartboost interstitial first, then an AdMob interstitial,
 * then Unity Ads, and finally a request for an AdMob banner. Awake keeps one persistent instance
 * across scene loads, starts a Flurry session, subscribes to Chartboost events and pre-caches
 * interstitials, the more-apps page and rewarded videos according to the has* flags. When an ad
 * fails to load or is dismissed, the event handlers request it again or move on to the next
 * network, so a miss in one call usually leaves an ad ready for the next. adMobBannerVisible turns
 * true only after an AdMob banner reports it has loaded.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdWrapper : MonoBehaviour {
  public bool hasBottomBanner = true;
  public bool hasTopBanner = true;
  public bool hasFullscreenBanner = true;
  public bool hasMoreAppsPage = true;
  public bool hasRewardedAds;

  public string flurryID = string.Empty;
  public string flurryAndroidID = string.Empty;

  public string kChartboostAppID = string.Empty;
  public string kChartboostAppSignature = string.Empty;
  public string kChartboostAndroidAppID = string.Empty;
  public string kChartboostAndroidAppSignature = string.Empty;

  public string kAdMobInterstitialID = string.Empty;
  public string kAdMobInterstitialAndroidID = string.Empty;
  public string kAdMobBannerID = string.Empty;
  public string kAdMobBannerAndroidID = string.Empty;

  private InterstitialAd adMobInterstitial;
  private BannerView adMobBannerView;
  private bool adMobBannerVisible;
  private bool moreEnabled;

  /// <summary>
  /// This flag is static, so any later AdWrapper in a loaded scene sees it in Awake and destroys
  /// its own object, leaving the first one in place.
  /// </summary>
  private static bool created = false;

  void Awake() {
    if(created) {
      Destroy(gameObject);
      return;
    }

    // Keeps this object alive across scene loads. The flag is set straight after, so the next
    // duplicate's Awake finds it.
    DontDestroyOnLoad(this);
    created = true;

    // The iOS build uses flurryID and the others the Android one; an empty string skips the
    // analytics session.
#if UNITY_IOS
    string flurryKey = flurryID;
#else
    string flurryKey = flurryAndroidID;
#endif
    if(flurryKey.Length > 0) {
      Prime31.FlurryAnalytics.startSession(flurryKey, false);
    }

    // Chartboost is initialised only when interstitials or the more-apps page are enabled, and the
    // rewarded-video handlers are subscribed inside the same block.
    if(hasFullscreenBanner || hasMoreAppsPage) {
      Prime31.Chartboost.didFailToCacheInterstitialEvent += ChartboosDidFailToCachInterstitialEvent;
      Prime31.Chartboost.didCacheMoreAppsEvent += didCacheMoreAppsEvent;

      Prime31.Chartboost.didFinishInterstitialEvent += ChartboostDidFinishInterstitialEvent;

      Prime31.Chartboost.didFailToLoadRewardedVideoEvent += ChartboosDidFailToCachRewardedVideoEvent;
      Prime31.Chartboost.didFinishRewardedVideoEvent += ChartboostDidFinishRewardedVideoEvent;
      Prime31.Chartboost.init(kChartboostAndroidAppID, kChartboostAndroidAppSignature, kChartboostAppID, kChartboostAppSignature, true);
    }

    if(hasMoreAppsPage) {
      Prime31.Chartboost.cacheMoreApps("None");
    }

    // With full-screen ads on, no AdMob banner is requested here; one is requested only later,
    // from ShowBanner or the iOS banner failure callback.
    if(hasFullscreenBanner) {
      Prime31.Chartboost.cacheInterstitial("None");
    } else {
      if(hasBottomBanner || hasTopBanner) {
        RequestAdMobBanner();
      }
    }

    if(hasRewardedAds) {
      Prime31.Chartboost.cacheRewardedVideo("None");
    }
  }

  /// <summary>
  /// Returns true as soon as the small banner is already visible or one network shows an ad. Each
  /// network that has nothing ready starts a new load, so a later call can succeed.
  /// </summary>
  public bool ShowBanner(bool iAskForReview = true) {
    if(IsDisplayingSmallBanner()) {
      return true;
    }

    if(hasFullscreenBanner) {
      if(Prime31.Chartboost.hasCachedInterstitial("None")) {
        Prime31.Chartboost.showInterstitial("None");
        return true;
      } else {
        Prime31.Chartboost.cacheInterstitial("None");
      }
    }

    // Runs only when an interstitial ID is set. An ad that hasn't loaded yet is left to finish; a
    // new one is requested only when none is pending.
    if(hasFullscreenBanner && GetAdMobInterstitialID() != string.Empty) {
      if(adMobInterstitial != null && adMobInterstitial.IsLoaded()) {
        adMobInterstitial.Show();
        return true;
      } else if(adMobInterstitial == null) {
        RequestAdMobInterstitial();
      }
    }

    // This class initialises Unity Ads only from its failure handlers, so this branch is skipped
    // until one of them has run or Unity Ads is initialised in some other way.
    if(Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady()) {
      Advertisement.Show();
      return true;
    }

    // This path still returns false: the request only starts a load, and IsDisplayingSmallBanner
    // turns true once AdMobBannerAdLoaded fires.
    if(hasTopBanner || hasBottomBanner) {
      if(GetAdMobBannerID() != string.Empty && adMobBannerView == null) {
        RequestAdMobBanner();
      }
    }

    return false;
  }

  /// <summary>
  /// Tries Chartboost first, then Unity Ads with the caller's options, so Unity's result callback
  /// reaches the caller. Returns false when neither has a video ready.
  /// </summary>
  public bool ShowRewardedVideo(ShowOptions iUnityAdsShowOptions) {
    if(Prime31.Chartboost.hasCachedRewardedVideo("None")) {
      Prime31.Chartboost.showRewardedVideo("None");
      return true;
    } else {
      Prime31.Chartboost.cacheRewardedVideo("None");
    }

    if(Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady()) {
      Advertisement.Show(string.Empty, iUnityAdsShowOptions);
      return true;
    }

    return false;
  }

  public void HideBanner() {
  }

  /// <summary>
  /// Does nothing until Chartboost reports that the more-apps page is cached.
  /// </summary>
  public void ShowMoreGames() {
    if(moreEnabled) {
      Prime31.Chartboost.showMoreApps("None");
    }
  }

  void ChartboosDidFailToCachInterstitialEvent(string param, string param2) {
    Debug.Log("ChartboosDidFailToCachInterstitialEvent: " + param + " " + param2);

    // If a Chartboost interstitial fails, an AdMob interstitial is loaded instead, unless one
    // already exists.
    if(GetAdMobInterstitialID() != string.Empty && adMobInterstitial == null) {
      RequestAdMobInterstitial();
    }
  }

  void ChartboostDidFinishInterstitialEvent(string param, string param2) {
    Debug.Log("didDismissInterstitialEvent: " + param + " " + param2);
    // Caches a new interstitial as soon as the last one is dismissed, so the next ShowBanner finds
    // one ready.
    Prime31.Chartboost.cacheInterstitial("None");
  }

  void ChartboosDidFailToCachRewardedVideoEvent(string param, string param2) {
    Debug.Log("ChartboosDidFailToCachRewardedVideoEvent: " + param + " " + param2);

    // Unity Ads is the rewarded fallback, so it is initialised on the first Chartboost rewarded
    // failure, using the game ID already set on Advertisement.
    if(Advertisement.isSupported && !Advertisement.isInitialized) {
      Advertisement.Initialize(Advertisement.gameId);
    }
  }

  void ChartboostDidFinishRewardedVideoEvent(string param, string param2) {
    Debug.Log("didDismissRewardedVideoEvent: " + param + " " + param2);
    Prime31.Chartboost.cacheRewardedVideo("None");
  }

  void didCacheMoreAppsEvent(string param) {
    Debug.Log("didCacheMoreAppsEvent");
    // This is the only place moreEnabled is set, and this class never clears it.
    moreEnabled = true;
  }

  //--------------
  // iAD CALLBACK
  //--------------
  void iADOnBannerLoaded() {
    Debug.Log("iOS Banner Loaded!");
  }


  //--------------
  // iAD CALLBACK
  //--------------
  void iADOnBannerClicked() {
    Debug.Log("iOS Banner Clicked!");
  }

  //--------------
  // iAD CALLBACK
  //--------------
  void iADOnBannerFailedToLoad() {
    Debug.Log("iOS Banner Failed to load!");

    // If the iOS banner fails, an AdMob banner is requested instead, as long as an ID is set and
    // no banner view is pending.
    if(GetAdMobBannerID() != string.Empty && adMobBannerView == null) {
      RequestAdMobBanner();
    }
  }

  void AdMobInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
    Debug.Log("AdMob Interstitial Failed to load!");

    // Nulling the field lets ShowBanner and the Chartboost failure handler request a new
    // interstitial. Unity Ads is then initialised as the next fallback, but only when rewarded ads
    // are off.
    adMobInterstitial.Destroy();
    adMobInterstitial = null;

    if(Advertisement.isSupported && !Advertisement.isInitialized && !hasRewardedAds) {
      Advertisement.Initialize(Advertisement.gameId);
    }
  }

  void AdMobInterstitialDidFinishInterstitial(object sender, System.EventArgs args) {
    Debug.Log("AdMob Interstitial Did Finish!");
    // Once closed, the used ad is destroyed and a new one is loaded at once, so the field points
    // to the new request.
    adMobInterstitial.Destroy();

    RequestAdMobInterstitial();
  }

  void AdMobBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
    Debug.Log("AdMob Banner Failed to load!");

    // The failed view is destroyed and nulled, so the next ShowBanner or iOS failure can request a
    // new one.
    adMobBannerVisible = false;
    adMobBannerView.Destroy();
    adMobBannerView = null;
  }

  void AdMobBannerDidFinish(object sender, System.EventArgs args) {
    Debug.Log("AdMob Banner Did Finish!");

    adMobBannerVisible = false;
    adMobBannerView.Destroy();

    RequestAdMobBanner();
  }

  void AdMobBannerAdLoaded(object sender, System.EventArgs args) {
    Debug.Log("AdMob Banner Loaded!");
    // The banner is marked visible only while a view is still held.
    if(adMobBannerView != null) {
      adMobBannerVisible = true;
    }
  }

  public bool IsMoreAppLoaded() {
    return moreEnabled;
  }

  public bool IsRewardedVideoReady() {
    // A cached Chartboost video counts even when hasRewardedAds is false; Unity Ads counts only
    // when the flag is set.
    return Prime31.Chartboost.hasCachedRewardedVideo("None") ||
          (hasRewardedAds && Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady());
  }

  /// <summary>
  /// Both getters return the iOS ID fields in an iOS build and the Android-named ones elsewhere.
  /// </summary>
  string GetAdMobInterstitialID() {
#if UNITY_IOS
    return kAdMobInterstitialID;
#else
    return kAdMobInterstitialAndroidID;
#endif
  }

  string GetAdMobBannerID() {
#if UNITY_IOS
    return kAdMobBannerID;
#else
    return kAdMobBannerAndroidID;
#endif
  }

  void RequestAdMobInterstitial() {
    // Each request builds a new ad object and subscribes the handlers to it. Where needed, callers
    // destroy the previous one first.
    adMobInterstitial = new InterstitialAd(GetAdMobInterstitialID());
    adMobInterstitial.AdFailedToLoad += AdMobInterstitialAdFailedToLoad;
    adMobInterstitial.AdClosed += AdMobInterstitialDidFinishInterstitial;

    AdRequest request = new AdRequest.Builder().Build();    
    adMobInterstitial.LoadAd(request);
  }

  void RequestAdMobBanner() {
    // When both banner flags are set, the banner goes at the top.
    adMobBannerView = new BannerView(GetAdMobBannerID(), AdSize.SmartBanner, hasTopBanner ? AdPosition.Top : AdPosition.Bottom);
    adMobBannerView.AdFailedToLoad += AdMobBannerAdFailedToLoad;
    adMobBannerView.AdClosed += AdMobBannerDidFinish;
    adMobBannerView.AdLoaded += AdMobBannerAdLoaded;

    AdRequest request = new AdRequest.Builder().Build();
    adMobBannerView.LoadAd(request);
  }

  public bool IsDisplayingSmallBanner() {
    return adMobBannerVisible;
  }
}
