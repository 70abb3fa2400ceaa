// Stand-in for the Unity engine's small enums and constants (KeyCode, SystemLanguage,
// NetworkReachability, SleepTimeout): plain replacement, no engine.
namespace UnityEngine
{
    /// <summary>The keys the game reads.</summary>
    public enum KeyCode
    {
        Escape = 27,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>The languages the game tells apart; ToString gives the English name.</summary>
    public enum SystemLanguage
    {
        Belarusian,
        English,
        Russian,
        Ukrainian,
        Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>Values for Screen.sleepTimeout.</summary>
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
