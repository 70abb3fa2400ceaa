// Stand-in for the Unity engine's Social API (UnityEngine.Social): plain replacement, no engine.
// Every call goes to Social.Active; with none set, a platform that refuses sign-in answers.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = new NoPlatform();
                }
                return s_Active;
            }
            set { s_Active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            Active.ShowLeaderboardUI();
        }

        /// <summary>No service on this device: sign-in fails and reports are refused.</summary>
        private class NoPlatform : ISocialPlatform, ILocalUser
        {
            private const string Message = "No social platform is active";

            public ILocalUser localUser
            {
                get { return this; }
            }

            public void Authenticate(Action<bool, string> callback)
            {
                callback(false, Message);
            }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                Refuse(callback);
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                Refuse(callback);
            }

            public void ShowAchievementsUI()
            {
                Debug.LogWarning(Message);
            }

            public void ShowLeaderboardUI()
            {
                Debug.LogWarning(Message);
            }

            private static void Refuse(Action<bool> callback)
            {
                Debug.LogWarning(Message);
                if (callback != null)
                {
                    callback(false);
                }
            }
        }
    }
}
