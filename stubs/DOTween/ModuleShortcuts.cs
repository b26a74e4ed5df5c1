// Stand-in for DOTween's modules (Audio, UI, Sprite, Physics2D) and its TextMesh Pro shortcuts: DO* methods that tween a component's volume, alpha, colour, anchor or body position.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
            => DOTween.Start(new TweenerCore<float, float, FloatOptions>(() => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration,
                (a, b, t, _) => a + (b - a) * t), target);
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Start(new TweenerCore<float, float, FloatOptions>(() => target.alpha, v => target.alpha = v, endValue, duration,
                (a, b, t, _) => a + (b - a) * t), target);

        /// <summary>Tweens the alpha only: the colour channels keep whatever they are set to meanwhile.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
            => DOTween.Start(ColorTweens.Alpha(() => target.color, c => target.color = c, endValue, duration), target);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => DOTween.Start(new TweenerCore<Vector2, Vector2, VectorOptions>(() => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(endValue, 0f), duration,
                (a, b, t, cur) => new Vector2(snapping ? Mathf.Round(a.x + (b.x - a.x) * t) : a.x + (b.x - a.x) * t, cur.y)) { plugOptions = new VectorOptions { snapping = snapping } }, target);
    }

    public static class DOTweenModuleSprite
    {
        /// <summary>Tweens the alpha only: the colour channels keep whatever they are set to meanwhile.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
            => DOTween.Start(ColorTweens.Alpha(() => target.color, c => target.color = c, endValue, duration), target);
    }

    /// <summary>
    /// DOMove here writes Rigidbody2D.position directly on each frame of the tween, unlike DOTween,
    /// which moves the body through Rigidbody2D.MovePosition.
    /// </summary>
    public static class DOTweenModulePhysics2D
    {
        /// <summary>Moves the body's position each frame of the tween.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Start(new TweenerCore<Vector2, Vector2, VectorOptions>(() => target.position, v => target.position = v, endValue, duration,
                (a, b, t, _) => snapping ? new Vector2(Mathf.Round(a.x + (b.x - a.x) * t), Mathf.Round(a.y + (b.y - a.y) * t)) : a + (b - a) * t)
                { plugOptions = new VectorOptions { snapping = snapping } }, target);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration)
            => DOTween.Start(new TweenerCore<Color, Color, ColorOptions>(() => target.color, c => target.color = c, endValue, duration,
                (a, b, t, _) => a + (b - a) * t), target);
    }

    static class ColorTweens
    {
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(DOGetter<Color> getter, DOSetter<Color> setter, float endAlpha, float duration)
            => new TweenerCore<Color, Color, ColorOptions>(getter, setter, new Color(0f, 0f, 0f, endAlpha), duration,
                (a, b, t, cur) => new Color(cur.r, cur.g, cur.b, a.a + (b.a - a.a) * t)) { plugOptions = new ColorOptions { alphaOnly = true } };
    }
}
