// Stand-in for DOTween's Ease (easing curves, namespace DG.Tweening): the eases the game names
// plus Linear, each computed from its formula.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InBack,
        OutBack
    }

    internal static class EaseCurve
    {
        // The usual "back" overshoot: the curve dips to about -10% (In) or peaks near 110% (Out).
        private const double Overshoot = 1.70158;

        /// <summary>The eased share (0 at t = 0, 1 at t = 1) of the way at time share t.</summary>
        public static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.InSine:
                    return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InBack:
                    return (float)(x * x * ((Overshoot + 1) * x - Overshoot));
                case Ease.OutBack:
                    x -= 1;
                    return (float)(x * x * ((Overshoot + 1) * x + Overshoot) + 1);
                default:
                    return t;
            }
        }
    }
}
