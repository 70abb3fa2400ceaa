// Stand-in for the Google Mobile Ads SDK's ad request (AdRequest and its Builder, namespace
// GoogleMobileAds.Api): plain replacement, no network. It keeps what the game puts in it.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        internal readonly List<string> TestDevices;
        internal readonly Dictionary<string, string> Extras;

        private AdRequest(Builder builder)
        {
            TestDevices = new List<string>(builder.TestDevices);
            Extras = new Dictionary<string, string>(builder.Extras);
        }

        public class Builder
        {
            internal readonly List<string> TestDevices = new List<string>();
            internal readonly Dictionary<string, string> Extras = new Dictionary<string, string>();

            public Builder AddTestDevice(string deviceId)
            {
                TestDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                Extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }
}
