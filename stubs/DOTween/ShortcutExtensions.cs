// Stand-in for DOTween's shortcuts: DO* methods that tween a Unity component's value (position, fade, colour...) over frames.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) => snapping ? (float)System.Math.Round(v) : v;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, v => target.position = v, endValue, duration,
                (a, b, t, _) => Snap(a + (b - a) * t, snapping)) { plugOptions = new VectorOptions { snapping = snapping } }, target);

        /// <summary>Moves x only: the other axes keep whatever they are set to meanwhile.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, v => target.position = v, new Vector3(endValue, 0f, 0f), duration,
                (a, b, t, cur) => new Vector3(Snap(a.x + (b.x - a.x) * t, snapping), cur.y, cur.z)) { plugOptions = new VectorOptions { snapping = snapping } }, target);

        /// <summary>Moves y only: the other axes keep whatever they are set to meanwhile.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Start(new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, v => target.position = v, new Vector3(0f, endValue, 0f), duration,
                (a, b, t, cur) => new Vector3(cur.x, Snap(a.y + (b.y - a.y) * t, snapping), cur.z)) { plugOptions = new VectorOptions { snapping = snapping } }, target);
    }
}
