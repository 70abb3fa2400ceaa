// Stand-in for the Google Mobile Ads SDK's full-screen ad (InterstitialAd, namespace
// GoogleMobileAds.Api): plain replacement, no network. Showing a loaded one prints
// `[ads] interstitial` to standard output; the user closes it at once. Offline a load fails.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd : LoadableAd
    {
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable CS0067 // the ad is closed at once, never clicked
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        /// <summary>The unit matters only to a real ad server; none is asked here.</summary>
        public InterstitialAd(string adUnitId)
        {
        }

        /// <summary>Loads an ad; it is ready from the next frame, or fails offline.</summary>
        public void LoadAd(AdRequest request)
        {
            if (!_loaded)
            {
                Load(null);
            }
        }

        public bool IsLoaded()
        {
            return _loaded;
        }

        /// <summary>Shows the loaded ad, which is then used up: the next one needs a new load.</summary>
        public void Show()
        {
            if (!_loaded)
            {
                return;
            }
            _loaded = false;
            Console.WriteLine("[ads] interstitial");
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
