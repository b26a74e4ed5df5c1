// Stand-in for DOTween's easing: Robert Penner's equations, as DOTween evaluates them.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        /// <summary>The eased fraction (0 to 1, beyond for back and elastic) at time of duration.</summary>
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            // This stub's Evaluate takes no custom ease curve, which DOTween's own Evaluate also
            // accepts and uses for custom eases.
            if (duration <= 0f) return 1f;
            float t = time / duration;
            float s = overshootOrAmplitude;
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 4f * (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: t -= 1f; return -(t * t * t * t - 1f);
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : -8f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 16f * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return -((float)Math.Sqrt(1f - t * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    return t < 0.5f ? -0.5f * ((float)Math.Sqrt(1f - 4f * t * t) - 1f)
                                    : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.InOutBack:
                    s *= 1.525f;
                    return t < 0.5f ? 0.5f * (4f * t * t * ((s + 1f) * 2f * t - s))
                                    : 0.5f * ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f);
                case Ease.InElastic: return 1f - Elastic(1f - t, period);
                case Ease.OutElastic: return Elastic(t, period);
                case Ease.InOutElastic:
                    return t < 0.5f ? 0.5f * (1f - Elastic(1f - 2f * t, period)) : 0.5f * Elastic(2f * t - 1f, period) + 0.5f;
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * t)) : 0.5f * Bounce(2f * t - 1f) + 0.5f;
                default: return -t * (t - 2f);
            }
        }

        /// <summary>
        /// The elastic eases here ignore overshootOrAmplitude and always swing with an amplitude of
        /// 1; DOTween uses that value as the amplitude when it is 1 or more, so its elastic eases
        /// swing wider at the default 1.70158.
        /// </summary>
        static float Elastic(float t, float period)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            if (period <= 0f) period = 0.3f;
            float s = period / 4f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - s) * TwoPi / period)) + 1f;
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
