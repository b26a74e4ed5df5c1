// Stand-in for MoreMountains.Tools: MMTween curves evaluated as their easing formulas, and the fade events that carry them.
using System;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMTween : MonoBehaviour
    {
        /// <summary>
        /// Only seven curves exist here; MMTween in MoreMountains.Tools also has sine, quartic,
        /// bounce, elastic, back and other easings.
        /// </summary>
        public enum MMTweenCurve { LinearTween, EaseInQuadratic, EaseOutQuadratic, EaseInOutQuadratic, EaseInCubic, EaseOutCubic, EaseInOutCubic }

        /// <summary>Eased value between start and end at t (0..1).</summary>
        public static float Tween(float t, float start, float end, MMTweenCurve curve)
        {
            t = Mathf.Clamp01(t);
            float k;
            switch (curve)
            {
                case MMTweenCurve.EaseInQuadratic: k = t * t; break;
                case MMTweenCurve.EaseOutQuadratic: k = t * (2f - t); break;
                case MMTweenCurve.EaseInOutQuadratic: k = t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t; break;
                case MMTweenCurve.EaseInCubic: k = t * t * t; break;
                case MMTweenCurve.EaseOutCubic: { var u = t - 1f; k = u * u * u + 1f; break; }
                case MMTweenCurve.EaseInOutCubic: k = t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f; break;
                default: k = t; break;
            }
            return start + (end - start) * k;
        }
    }

    public enum MMTweenDefinitionTypes { MMTween, AnimationCurve }

    [Serializable]
    public class MMTweenType
    {
        public MMTweenDefinitionTypes MMTweenDefinitionType = MMTweenDefinitionTypes.MMTween;
        public MMTween.MMTweenCurve MMTweenCurve = MMTween.MMTweenCurve.LinearTween;

        public MMTweenType(MMTween.MMTweenCurve newCurve)
        {
            MMTweenCurve = newCurve;
            MMTweenDefinitionType = MMTweenDefinitionTypes.MMTween;
        }

        /// <summary>
        /// Always uses MMTweenCurve, even when MMTweenDefinitionType is AnimationCurve; the
        /// library's MMTweenType then evaluates its own AnimationCurve field, which this stub
        /// lacks.
        /// </summary>
        public float Evaluate(float t) => MMTween.Tween(t, 0f, 1f, MMTweenCurve);
    }

    /// <summary>Asks the faders with this ID to fade in (to opaque) over Duration.</summary>
    public struct MMFadeInEvent
    {
        public float Duration;
        public MMTweenType Curve;
        public int ID;
        public bool IgnoreTimeScale;
        public Vector3 WorldPosition;

        public MMFadeInEvent(float duration, MMTweenType tween, int id, bool ignoreTimeScale, Vector3 worldPosition)
        {
            Duration = duration; Curve = tween; ID = id; IgnoreTimeScale = ignoreTimeScale; WorldPosition = worldPosition;
        }

        public static void Trigger(float duration, MMTweenType tween, int id = 0, bool ignoreTimeScale = true, Vector3 worldPosition = new Vector3())
            => MMEventManager.TriggerEvent(new MMFadeInEvent(duration, tween, id, ignoreTimeScale, worldPosition));
    }

    /// <summary>Asks the faders with this ID to fade out (to transparent) over Duration.</summary>
    public struct MMFadeOutEvent
    {
        public float Duration;
        public MMTweenType Curve;
        public int ID;
        public bool IgnoreTimeScale;
        public Vector3 WorldPosition;

        public MMFadeOutEvent(float duration, MMTweenType tween, int id, bool ignoreTimeScale, Vector3 worldPosition)
        {
            Duration = duration; Curve = tween; ID = id; IgnoreTimeScale = ignoreTimeScale; WorldPosition = worldPosition;
        }

        public static void Trigger(float duration, MMTweenType tween, int id = 0, bool ignoreTimeScale = true, Vector3 worldPosition = new Vector3())
            => MMEventManager.TriggerEvent(new MMFadeOutEvent(duration, tween, id, ignoreTimeScale, worldPosition));
    }
}
