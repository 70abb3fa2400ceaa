/*
 * Wraps one banner and one interstitial ad behind static calls, created and first loaded in the
 * static constructor. The banner size is derived from screen height in density units, and
 * BannerHeight reports the matching pixel height to layout code. AdOffPurchased gates both ads:
 * setting it true hides the banner, and ShowInterstitial then runs its callback at once. Otherwise
 * the callback is stored and runs either when the ad closes or immediately if no ad was loaded, so
 * callers always get it back exactly once per call.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public static class Admob {
    private const string BannerId = "YOUR_BANNER_AD_UNIT_ID";
    private const string InterstitialId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public static bool BannerLoaded;
    static BannerView _bannerAd;
    private static InterstitialAd _interstitialAd;
    private static AdRequest _request;
    private static Action afterAction;

    private const float heightmult = 0.8f;

    /// <summary>
    /// Runs before any other static member is touched, so _bannerAd exists before the
    /// AdOffPurchased setter can call Hide on it.
    /// </summary>
    static Admob() {
        Debug.Log("ADMOB INIT START");
        _interstitialAd = new InterstitialAd(InterstitialId);
        // Width and height are converted from pixels to density independent units by times 160
        // over dpi, since AdSize takes those units.
        _bannerAd = new BannerView(BannerId,
            new AdSize((int)(Screen.width * 160 / Screen.dpi), (int)(CalculateBannerHeight() * heightmult * 160 / Screen.dpi)),
            AdPosition.Bottom);
        _bannerAd.OnAdFailedToLoad += BannerFailedLoad;
        _bannerAd.OnAdLoaded += BannerLoadSuccess;
        SetHandlers(_interstitialAd);
        if (AdOffPurchased) {
            _bannerAd.Hide();
        }
        // The same request object is reused for every later banner and interstitial load.
        _request = new AdRequest.Builder()
                    .AddTestDevice("SIMULATOR")
                    .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                    .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
                    .AddExtra("npa", "1")
                    .Build();
        _bannerAd.LoadAd(_request);
        _interstitialAd.LoadAd(_request);
    }

    private static bool _adOffPurchased;

    public static bool AdOffPurchased {
        get { return _adOffPurchased; }
        set {
            _adOffPurchased = value;
            if (_adOffPurchased) {
                _bannerAd.Hide();
            }
        }
    }

    /// <summary>
    /// Picks a 32, 50 or 90 unit banner by screen height in density units and returns it in pixels;
    /// at 320 dpi a 1280 pixel screen is under the 1440 pixel limit for 720 units, giving 50 times
    /// 2 equals 100 pixels.
    /// </summary>
    public static float CalculateBannerHeight() {
        if (Screen.height <= 400 * Screen.dpi / 160) {
            return 32 * Screen.dpi / 160;
        }
        if (Screen.height <= 720 * Screen.dpi / 160) {
            return 50 * Screen.dpi / 160;
        }
        return 90 * Screen.dpi / 160;
    }

    public static int BannerHeight() {
        // Uses the same 0.8 factor as the banner size, so the 100 pixel example reports 80, or 0
        // once ads are off.
        return AdOffPurchased ? 0 : (int)(CalculateBannerHeight() * heightmult);
    }

    public static void HideBanner() {
        _bannerAd.Hide();
    }

    public static void UnHideBanner() {
        if (!AdOffPurchased) {
            _bannerAd.Show();
        }
    }

    public static void LoadBanner() {
        _bannerAd.LoadAd(_request);
    }

    static void SetHandlers(InterstitialAd interstitialAd) {
        interstitialAd.OnAdLoaded += HandleOnAdLoaded;
        interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitialAd.OnAdOpening += HandleOnAdOpening;
        interstitialAd.OnAdClosed += HandleOnAdClosed;
        interstitialAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
    }

    private static void BannerFailedLoad(object sender, EventArgs e) {
        BannerLoaded = false;
    }

    private static void BannerLoadSuccess(object sender, EventArgs e) {
        BannerLoaded = true;
    }

    private static void HandleOnAdLeavingApplication(object sender, EventArgs e) {

    }

    /// <summary>
    /// Reloads so the next ShowInterstitial has an ad ready, then hands control back to the stored
    /// callback.
    /// </summary>
    private static void HandleOnAdClosed(object sender, EventArgs e) {
        _interstitialAd.LoadAd(_request);
        if (afterAction != null) {
            afterAction();
        }
    }

    private static void HandleOnAdOpening(object sender, EventArgs e) {

    }

    private static void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {

    }

    private static void HandleOnAdLoaded(object sender, EventArgs e) {

    }

    private static void Show(InterstitialAd interstitialAd) {
        if (interstitialAd.IsLoaded()) {
            interstitialAd.Show();
        } else {
            // With no ad ready the callback runs now instead of waiting for a close event.
            interstitialAd.LoadAd(_request);
            if (afterAction != null) afterAction();
        }
    }

    public static void ShowInterstitial(Action report) {
        if (AdOffPurchased) {
            if (report != null) report();
            return;
        }
        afterAction = report;
        Show(_interstitialAd);
    }
}
