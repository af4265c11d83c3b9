// Stand-in for DOTween's Ease enum (DG.Tweening) and the curve each value names.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Only these ten of DOTween's ease values exist in this stub.
    /// </summary>
    public enum Ease
    {
        Linear, OutQuad, OutCubic, OutQuint, OutExpo, InOutElastic, OutBack, InBounce, OutBounce, InOutBounce
    }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;
        const float Pi = (float)Math.PI;

        // Eased progress for t in 0..1 (0 at 0, 1 at 1; Back and Elastic overshoot in between).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return Out(t, 2);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow2(-10f * t);
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    float s = (float)Math.Sin((20f * t - 11.125f) * (2f * Pi / 4.5f));
                    return t < 0.5f ? -(Pow2(20f * t - 10f) * s) / 2f : Pow2(-20f * t + 10f) * s / 2f + 1f;
                case Ease.OutBack:
                    float b = t - 1f;
                    return 1f + (Back + 1f) * b * b * b + Back * b * b;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        static float Out(float t, int n) { return 1f - (float)Math.Pow(1f - t, n); }

        static float Pow2(float x) { return (float)Math.Pow(2, x); }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
