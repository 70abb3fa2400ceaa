// Stand-in for the Google Mobile Ads SDK's ad loading: plain replacement, no network. As with the
// real SDK, a load finishes later (here: in the next engine frame), driven by an engine object
// of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal class AdLoader : MonoBehaviour
    {
        private static AdLoader s_Instance;
        private static readonly List<Action> s_Pending = new List<Action>();

        /// <summary>Runs done in the next frame.</summary>
        public static void Queue(Action done)
        {
            if (s_Instance == null)
            {
                s_Instance = new GameObject("GoogleMobileAds").AddComponent<AdLoader>();
            }
            s_Pending.Add(done);
        }

        private void Update()
        {
            Action[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action done in pending)
            {
                done();
            }
        }
    }
}
