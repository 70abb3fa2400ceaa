// Stand-in for the Unity engine's Mathf (single-precision maths helpers): plain replacement, no
// engine. Only the functions the game calls.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Abs(float f)
        {
            return MathF.Abs(f);
        }

        public static float Sin(float f)
        {
            return MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return MathF.Cos(f);
        }

        public static float Sqrt(float f)
        {
            return MathF.Sqrt(f);
        }

        /// <summary>1 for zero and above, -1 below zero.</summary>
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }
    }
}
