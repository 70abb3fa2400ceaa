// Stand-in for the Google Mobile Ads SDK's banner (BannerView, namespace GoogleMobileAds.Api):
// plain replacement, no network. It prints `[ads] banner shown` / `[ads] banner hidden` to
// standard output when its visibility changes. Offline a load fails.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView : LoadableAd
    {
        private bool _hidden;
        private bool _visible;

        /// <summary>Unit, size and place matter only to a real ad server; none is asked here.</summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// <summary>Loads an ad; it arrives in the next frame and shows unless hidden, or fails offline.</summary>
        public void LoadAd(AdRequest request)
        {
            Load(UpdateVisibility);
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
