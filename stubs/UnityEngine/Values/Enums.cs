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

    /// <summary>Languages a device may report; ToString gives the English name.</summary>
    public enum SystemLanguage
    {
        Arabic,
        Belarusian,
        Bulgarian,
        Chinese,
        Czech,
        Danish,
        Dutch,
        English,
        Finnish,
        French,
        German,
        Greek,
        Hebrew,
        Hungarian,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Norwegian,
        Polish,
        Portuguese,
        Romanian,
        Russian,
        Spanish,
        Swedish,
        Thai,
        Turkish,
        Ukrainian,
        Vietnamese,
        Unknown
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>Values for Screen.sleepTimeout.</summary>
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
