// Stand-in for the Google Mobile Ads SDK's ad loading: plain replacement, no network. As with the
// real SDK, a load finishes later (here: in the next engine frame), driven by an engine object
// of its own; it fails when the device is offline then.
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
}
