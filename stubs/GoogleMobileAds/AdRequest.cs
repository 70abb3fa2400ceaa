// Stand-in for the Google Mobile Ads SDK's ad request (AdRequest and its Builder, namespace
// GoogleMobileAds.Api): plain replacement, no network. Test devices and extras matter only to a
// real ad server, so the request keeps none of them.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
