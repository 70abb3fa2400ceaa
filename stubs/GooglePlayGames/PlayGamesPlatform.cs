// Stand-in for the Play Games plugin's platform (PlayGamesPlatform, namespace GooglePlayGames):
// plain replacement, no network. It signs the player in (not offline), keeps the best score per
// board and the highest progress per achievement, prints `[social] ...` to standard output when
// one changes, and its UIs print what it keeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform s_Instance;

        private bool _signedIn;
        private readonly SortedDictionary<string, long> _bestScores = new SortedDictionary<string, long>(StringComparer.Ordinal);
        private readonly SortedDictionary<string, double> _progress = new SortedDictionary<string, double>(StringComparer.Ordinal);

        private PlayGamesPlatform()
        {
        }

        /// <summary>When true the platform logs (to standard error) every call that changed nothing.</summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>Makes the one platform; a second call keeps the first (and what it holds).</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (s_Instance == null)
            {
                s_Instance = new PlayGamesPlatform();
            }
            else
            {
                Log("already initialized");
            }
        }

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (s_Instance == null)
            {
                s_Instance = new PlayGamesPlatform();
            }
            Social.Active = s_Instance;
            return s_Instance;
        }

        /// <summary>The signed-in player; this stand-in plays that part itself.</summary>
        public ILocalUser localUser
        {
            get { return this; }
        }

        /// <summary>Signs in, except with no internet, when it fails and the player stays signed out.</summary>
        public void Authenticate(Action<bool, string> callback)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Console.WriteLine("[social] sign-in failed: offline");
                callback(false, "Offline");
                return;
            }
            if (_signedIn)
            {
                Log("already signed in");
            }
            else
            {
                _signedIn = true;
                Console.WriteLine("[social] signed in");
            }
            callback(true, "Signed in");
        }

        /// <summary>Keeps score on board when it beats the best so far.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!CheckSignedIn("ReportScore", callback))
            {
                return;
            }
            long best;
            if (_bestScores.TryGetValue(board, out best) && best >= score)
            {
                Log("score " + score + " on " + board + " is not above " + best);
            }
            else
            {
                _bestScores[board] = score;
                Console.WriteLine("[social] score " + board + " " + score);
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// Keeps progress (percent, from 0; 100 or more unlocks, so it is kept as 100) when it is
        /// higher than before.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!CheckSignedIn("ReportProgress", callback))
            {
                return;
            }
            progress = Math.Min(progress, 100.0);
            double kept;
            bool known = _progress.TryGetValue(achievementID, out kept);
            if (progress > kept)
            {
                _progress[achievementID] = progress;
                Console.WriteLine("[social] achievement " + achievementID + " " + Format(progress));
            }
            else
            {
                if (!known)
                {
                    _progress[achievementID] = kept;
                }
                Log("progress " + Format(progress) + " of " + achievementID + " is not above " + Format(kept));
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowAchievementsUI()
        {
            if (CheckSignedIn("ShowAchievementsUI", null))
            {
                PrintKept("achievements", _progress, Format);
            }
        }

        public void ShowLeaderboardUI()
        {
            if (CheckSignedIn("ShowLeaderboardUI", null))
            {
                PrintKept("leaderboards", _bestScores, score => score.ToString(CultureInfo.InvariantCulture));
            }
        }

        private bool CheckSignedIn(string call, Action<bool> callback)
        {
            if (_signedIn)
            {
                return true;
            }
            Debug.LogError(call + " needs a signed-in player");
            if (callback != null)
            {
                callback(false);
            }
            return false;
        }

        private static void PrintKept<T>(string what, SortedDictionary<string, T> kept, Func<T, string> format)
        {
            StringBuilder line = new StringBuilder("[social] ").Append(what).Append(':');
            if (kept.Count == 0)
            {
                line.Append(" none");
            }
            foreach (KeyValuePair<string, T> pair in kept)
            {
                line.Append(' ').Append(pair.Key).Append('=').Append(format(pair.Value));
            }
            Console.WriteLine(line.ToString());
        }

        private static string Format(double progress)
        {
            return progress.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("PlayGamesPlatform: " + message);
            }
        }
    }
}
