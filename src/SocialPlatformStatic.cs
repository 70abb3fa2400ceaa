/*
 * Wraps Google Play Games sign-in and the Social API behind static calls. InitiateLogin activates
 * the Play Games platform and starts authentication, and the callback stores the result in a flag.
 * Report calls do nothing until that flag is set, or when their board or achievement code is
 * empty. The UI openers retry authentication instead of showing anything when signed out.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames.BasicApi;


public static class SocialPlatformStatic {

    /// <summary>
    /// Board ids must be assigned before reporting. An empty id turns the matching Report call into
    /// a no-op.
    /// </summary>
    public static string LeaderBoardCode;
    public static string PrestigeBoardCode;
    public static string DamageBoardCode;
    public static string LeaderBoardCodeIOS;
    public static string PrestigeBoardCodeIOS;
    public static string DamageBoardCodeIOS;

    private static System.Action<bool, string> px;
    private static System.Action<bool, string> py;
    private static System.Action<bool, string> pz;


    public static void InitiateLogin()
    {
        // Returns early once authenticated, so repeated calls don't reactivate the platform.
        if (_authentificated)
            return;
        Debug.Log("Started Authentification");
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
            .Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate(AuthentificationFirst);
    }

    /// <summary>
    /// A failed attempt sets the flag back to false. The string is only logged.
    /// </summary>
    private static void AuthentificationFirst(bool success, string callback)
    {
        _authentificated = success;
        Debug.Log("Authentification result:" + callback);
    }



    /// <summary>
    /// Progress is a percentage passed straight to Social.ReportProgress, with no result callback.
    /// </summary>
    public static void ProgressAchievement (string Name, float progress)
    {
        if(string.IsNullOrEmpty(Name))
            return;
        if (_authentificated)
            Social.ReportProgress(Name, progress, null);
    }

    public static void ReportScore(long Num)
    {
        if(string.IsNullOrEmpty(LeaderBoardCode))
            return;
        if (_authentificated)
            Social.ReportScore(Num, LeaderBoardCode, null);
    }

    public static void ReportPrestige(long Num)
    {
        if (string.IsNullOrEmpty(PrestigeBoardCode))
            return;
        if (_authentificated)
            Social.ReportScore(Num, PrestigeBoardCode, null);
    }

    public static void ReportDamage(long Num)
    {
        if (string.IsNullOrEmpty(DamageBoardCode))
            return;
        if (_authentificated)
            Social.ReportScore(Num, DamageBoardCode, null);
    }

    /// <summary>
    /// When not signed in, this starts another authentication; the caller must invoke it again to
    /// see the UI.
    /// </summary>
    public static void OpenAchievementUI()
    {
        if(_authentificated)
            Social.ShowAchievementsUI();
        else
        {
            Social.localUser.Authenticate(AuthentificationFirst);
            Debug.Log("Can't open Achievement UI while not Authentificated");
        }

    }

    public static void OpenLeaderBoardUI()
    {
        if (_authentificated)
            Social.ShowLeaderboardUI();
        else 
        {
            Social.localUser.Authenticate(AuthentificationFirst);
            Debug.Log("Can't open LeaderBoard UI while not Authentificated");
        }
    }
    private static bool _authentificated = false;
}
