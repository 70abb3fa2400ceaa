// Stand-in for the Google Mobile Ads SDK's banner (BannerView, namespace GoogleMobileAds.Api):
// plain replacement, no network. It prints `[ads] banner shown` / `[ads] banner hidden` to
// standard output when its visibility changes. Offline a load fails.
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
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>Unit, size and place matter only to a real ad server; none is asked here.</summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>Loads an ad; it arrives in the next frame and shows unless hidden, or fails offline.</summary>
        public void LoadAd(AdRequest request)
        {
            if (_loading)
            {
                return;
            }
            _loading = true;
            AdLoader.Queue(loaded =>
            {
                _loading = false;
                if (!loaded)
                {
                    if (OnAdFailedToLoad != null)
                    {
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                    }
                    return;
                }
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
