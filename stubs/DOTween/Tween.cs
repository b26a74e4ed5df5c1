// Stand-in for DOTween: tweens that interpolate a value over frames on the player loop (delay, ease) and end with their callbacks.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub's enum stops at the bounce eases; DOTween's also has the Flash eases (Flash,
    /// InFlash, OutFlash, InOutFlash).
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onKill;
        public TweenCallback onUpdate;
        public float timeScale = 1f;

        internal float duration;
        internal float delay;
        internal float elapsed;
        internal float elapsedDelay;
        internal Ease ease = DOTween.defaultEaseType;
        internal object target;
        public bool active { get; internal set; } = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        bool startedUp;

        /// <summary>Reads the start value: the first time the tween runs, after its delay.</summary>
        internal abstract void Startup();
        /// <summary>Sets the target to the value at the eased fraction.</summary>
        internal abstract void Apply(float easedFraction);

        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying || isComplete) return;
            if (target is Object unityTarget && unityTarget == null) { Kill(false); return; }
            deltaTime *= timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
            }
            if (!startedUp) { startedUp = true; Startup(); }
            elapsed = Mathf.Min(elapsed + deltaTime, duration);
            // Overshoot 1.70158 and period 0 are DOTween's defaults, but this stub has no SetEase
            // overload to change them, so every tween eases with these two values.
            Apply(EaseManager.Evaluate(ease, elapsed, duration, 1.70158f, 0f));
            onUpdate?.Invoke();
            if (elapsed >= duration) Complete();
        }

        internal void Complete()
        {
            if (!active || isComplete) return;
            if (!startedUp) { startedUp = true; Startup(); }
            elapsed = duration;
            Apply(1f);
            isComplete = true;
            isPlaying = false;
            onComplete?.Invoke();
            Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete) { Complete(); return; }
            active = false;
            isPlaying = false;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent instance;

        /// <summary>Makes the object whose Update runs the tweens (created on the first tween otherwise).</summary>
        public static void Init()
        {
            if (instance != null) return;
            // The object is hidden with HideAndDontSave in this stub; DOTween's own [DOTween]
            // object shows in the hierarchy under DontDestroyOnLoad.
            var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
            Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<DOTweenComponent>();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Start(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, t, _) => a + (b - a) * t));

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Start(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t, _) => (int)System.Math.Round(a + (b - a) * (double)t)));

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Start(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, (a, b, t, _) => a + (b - a) * t));

        internal static T Start<T>(T tween, object target = null) where T : Tween
        {
            Init();
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static void Reset(DOTweenComponent from)
        {
            if (instance != from) return;
            instance = null;
            tweens.Clear();
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToArray()) t.Update(deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onKill = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete, it first jumps to its end and runs OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isComplete) t.isPlaying = true;
            return t;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;

        /// <summary>For a Unity coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitWhile(() => t != null && t.active && !t.isComplete);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        /// <summary>(start, end, eased fraction, current value) to the new value.</summary>
        readonly System.Func<T1, T2, float, T1, T1> lerp;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, System.Func<T1, T2, float, T1, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Mathf.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override void Startup() => startValue = getter();
        internal override void Apply(float easedFraction) => setter(lerp(startValue, endValue, easedFraction, getter()));
    }

    /// <summary>The hidden object whose Update advances every tween by the frame's delta time.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Every tween here advances by the scaled Time.deltaTime in Update; this stub has no
        /// SetUpdate, so no tween can run on unscaled time or in FixedUpdate as DOTween allows.
        /// </summary>
        void Update() => DOTween.Update(Time.deltaTime);
        void OnDestroy() => DOTween.Reset(this);
    }
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct FloatOptions : IPlugOptions { public bool snapping; }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; }
    public struct VectorOptions : IPlugOptions { public bool snapping; }
}
