// Stand-in for the Google Mobile Ads SDK's small ad types (AdSize, AdPosition,
// AdFailedToLoadEventArgs, namespace GoogleMobileAds.Api): plain replacement, no network.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>A banner's size in density-independent pixels; only a real ad server reads it.</summary>
    public class AdSize
    {
        public AdSize(int width, int height)
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    /// <summary>What a failed load reports: a load fails while the device is offline.</summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
