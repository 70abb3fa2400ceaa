// Stand-in for the Unity engine's RemoteSettings (values from the remote config service): plain
// replacement, no network. The host sets the values the remote config would hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        private static readonly Dictionary<string, float> s_Values = new Dictionary<string, float>();

        /// <summary>Host only: the value the remote config holds for key.</summary>
        public static void Set(string key, float value)
        {
            s_Values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return s_Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            float value;
            return s_Values.TryGetValue(key, out value) ? (int)value : defaultValue;
        }
    }
}
