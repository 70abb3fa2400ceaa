// Stand-in for the Unity engine's Game Center namespace (UnityEngine.SocialPlatforms.GameCenter):
// plain replacement, no engine.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Three game scripts have `using UnityEngine.SocialPlatforms.GameCenter;` but call nothing in
    /// it. A C# namespace exists only when a type is declared in it, so this one type is here so
    /// that those usings compile.
    /// </summary>
    public static class GameCenterPlatform
    {
    }
}
