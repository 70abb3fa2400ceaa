// Stand-in for the Google Mobile Ads SDK's ad loading, which the banner and the full-screen ad
// share: plain replacement, no network. As with the real SDK, a load finishes later (here: in the
// next engine frame), driven by an engine object of its own; it fails when the device is offline then.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal class AdLoader : MonoBehaviour
    {
        private static AdLoader s_Instance;
        private static readonly List<Action<bool>> s_Pending = new List<Action<bool>>();

        /// <summary>Runs done in the next frame with whether the load succeeded (the device is online).</summary>
        public static void Queue(Action<bool> done)
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("GoogleMobileAds").AddComponent<AdLoader>();
            }
            s_Pending.Add(done);
        }

        private void Update()
        {
            Action<bool>[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            bool online = Application.internetReachability != NetworkReachability.NotReachable;
            foreach (Action<bool> done in pending)
            {
                done(online);
            }
        }
    }

    /// <summary>
    /// The loading the banner and the full-screen ad share: one load at a time, which raises
    /// OnAdLoaded, or OnAdFailedToLoad while the device is offline.
    /// </summary>
    public abstract class LoadableAd
    {
        private bool _loading;
        /// <summary>Whether an ad has arrived and is not used up.</summary>
        protected bool _loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>Starts a load unless one is under way; arrived runs after a successful one.</summary>
        protected void Load(Action arrived)
        {
            if (_loading)
            {
                return;
            }
            _loading = true;
            AdLoader.Queue(online =>
            {
                _loading = false;
                if (!online)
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
                if (arrived != null)
                {
                    arrived();
                }
            });
        }
    }
}
