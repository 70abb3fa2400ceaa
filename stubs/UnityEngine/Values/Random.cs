// Stand-in for the Unity engine's Random (the global random number generator): plain replacement,
// no engine, backed by System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        /// <summary>Restarts the sequence from a seed, so a run can be repeated.</summary>
        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            // Next() gives 0 to int.MaxValue - 1, so t covers [0, 1] with both ends.
            float t = (float)(s_Random.Next() / (double)(int.MaxValue - 1));
            return min + (max - min) * t;
        }

        /// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }
    }
}
