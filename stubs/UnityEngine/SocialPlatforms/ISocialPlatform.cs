// Stand-in for the Unity engine's social platform interfaces (UnityEngine.SocialPlatforms):
// plain replacement, no engine. Only the members the game calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>A leaderboard and achievement service that Social forwards to.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowAchievementsUI();

        void ShowLeaderboardUI();
    }

    /// <summary>The player on this device.</summary>
    public interface ILocalUser
    {
        /// <summary>Signs the player in; the callback gets success and a message.</summary>
        void Authenticate(Action<bool, string> callback);
    }
}
