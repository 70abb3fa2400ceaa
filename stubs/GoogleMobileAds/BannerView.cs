// Stand-in for the Google Mobile Ads SDK's banner (BannerView, namespace GoogleMobileAds.Api):
// plain replacement, no network. It prints `[ads] banner shown` / `[ads] banner hidden` to
// standard output when its visibility changes.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool _loading;
        private bool _loaded;
        private bool _hidden;
        private bool _visible;

        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // the stand-in's loads never fail; the game still subscribes
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067

        /// <summary>Unit, size and place matter only to a real ad server; none is asked here.</summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>Loads an ad; it arrives in the next frame and shows unless hidden.</summary>
        public void LoadAd(AdRequest request)
        {
            if (_loading)
            {
                return;
            }
            _loading = true;
            AdLoader.Queue(() =>
            {
                _loading = false;
                _loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
                UpdateVisibility();
            });
        }

        public void Show()
        {
            _hidden = false;
            UpdateVisibility();
        }

        public void Hide()
        {
            _hidden = true;
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            bool visible = _loaded && !_hidden;
            if (visible != _visible)
            {
                _visible = visible;
                Console.WriteLine(visible ? "[ads] banner shown" : "[ads] banner hidden");
            }
        }
    }
}
