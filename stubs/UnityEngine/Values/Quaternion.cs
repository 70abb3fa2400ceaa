// Stand-in for the Unity engine's Quaternion value type: plain replacement, no engine. Nothing in
// the stand-in rotates, so only the identity rotation exists.
namespace UnityEngine
{
    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }
}
