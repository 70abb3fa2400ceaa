// Stand-in for DOTween (the tweening library, namespace DG.Tweening): a small working
// replacement. Tweens advance in the engine's frame, in scaled time, through a live engine object
// of their own.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        private static readonly List<Tweener> s_Tweens = new List<Tweener>();
        private static DOTweenComponent s_Driver;

        /// <summary>Makes the object whose Update advances every tween; tweens also call it.</summary>
        public static void Init()
        {
            if (s_Driver == null)
            {
                s_Driver = new GameObject("DOTween").AddComponent<DOTweenComponent>();
            }
        }

        internal static void Add(Tweener tween)
        {
            Init();
            s_Tweens.Add(tween);
        }

        /// <summary>
        /// Advances the tweens in the order they were made. One made during this pass (from a
        /// callback) waits for the next frame; one whose target is gone is dropped.
        /// </summary>
        internal static void Advance(float deltaTime)
        {
            Tweener[] tweens = s_Tweens.ToArray();
            foreach (Tweener tween in tweens)
            {
                if (tween.Advance(deltaTime))
                {
                    s_Tweens.Remove(tween);
                }
            }
        }
    }

    /// <summary>The engine object that drives the tweens once a frame.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Advance(Time.deltaTime);
        }
    }
}
