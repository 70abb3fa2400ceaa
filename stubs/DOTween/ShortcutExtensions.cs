// Stand-in for DOTween's shortcuts on Transform (ShortcutExtensions, namespace DG.Tweening): the
// three moves the game starts. Positions are world positions.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves the world x to endValue (or by it, with SetRelative).</summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping)
        {
            return new Tweener(target, 0, endValue, duration, snapping);
        }

        /// <summary>Moves the world y to endValue (or by it, with SetRelative).</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping)
        {
            return new Tweener(target, 1, endValue, duration, snapping);
        }

        /// <summary>Moves the world position by byValue, adding to whatever else moves it.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return new Tweener(target, byValue, duration);
        }
    }
}
