// Stand-in for the Google Mobile Ads SDK's small ad types (AdSize, AdPosition,
// AdFailedToLoadEventArgs, namespace GoogleMobileAds.Api): plain replacement, no network.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>A banner's size in density-independent pixels.</summary>
    public class AdSize
    {
        internal readonly int Width;
        internal readonly int Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    /// <summary>
    /// What a failed load reports. The stand-in's loads always succeed, so it is never raised; the
    /// game's handlers still name it.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
