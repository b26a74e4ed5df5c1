/*
 * Animates a pooled floating damage number. Each Initialize restores the text's colour and
 * gradient captured in Awake, then tweens the font from startFontSize up to maxFontSize with
 * DOTween. After moveDelay it raises the text by moveDistance, and after fadeDelay it tweens the
 * colour to fadeColor. Every overload ends by scheduling the object's return to the LeanPool.
 */
using DG.Tweening;
using Lean.Pool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.RPG
{
    public class DamagePopup : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Transform textTransform;

        /// <summary>
        /// Backing value for the font-size tween; GetTween reads it and SetTween writes it, and
        /// each Initialize resets it to startFontSize first.
        /// </summary>
        private float currentFontSize;

        public float startFontSize = .25f;
        public float maxFontSize = 2;
        public float moveDelay;
        [Header("Tweens")]
        public float moveDistance = 2;
        public float moveTiming = .5f;
        public float fontSizeTiming = .5f;                
        public float fadeDelay = .6f;
        public float fadeTiming = 1f;
        public float despawnTimerAfterFade = .25f;

        [Header("Color")]
        public Color defaultColor;
        public VertexGradient defaultGradient;
        public Color fadeColor;

        public void Awake()
        {
            // Awake runs once per instance, so these keep the prefab's look from before any fade
            // and later reuses start from it.
            defaultColor = text.color;
            defaultGradient = text.colorGradient;
        }

        public void Initialize(float value)
        {
            // RoundToInt rounds halves to the even integer, so 2.5 shows 2 and 3.5 shows 4.
            int damage = Mathf.RoundToInt(value);

            // A value that rounds to 0 or below skips the text and the animation but still reaches
            // Despawn, so the object goes back to the pool.
            if(damage > 0)
            {
                text.text = damage.ToString();

                text.color = defaultColor;
                text.colorGradient = defaultGradient;

                text.fontSize = startFontSize;
                currentFontSize = startFontSize;

                DOTween.To(() => GetTween(), (p) => SetTween(p), maxFontSize, fontSizeTiming);

                // Invoke finds these methods by name at run time, so renaming Move or Fade breaks
                // the calls without a compile error.
                Invoke("Move", moveDelay);
                Invoke("Fade", fadeDelay);
                
            }

            Despawn();
        }

        public void Initialize(string value)
        {        
            text.text = value;

            text.color = defaultColor;
            text.colorGradient = defaultGradient;

            text.fontSize = startFontSize;
            currentFontSize = startFontSize;

            DOTween.To(() => GetTween(), (p) => SetTween(p), maxFontSize, fontSizeTiming);

            Invoke("Move", moveDelay);
            Invoke("Fade", fadeDelay);


            Despawn();
        }

        /// <summary>
        /// Keeps whatever text the popup already holds and only replays the animation.
        /// </summary>
        public void Initialize()
        {        
            text.color = defaultColor;
            text.colorGradient = defaultGradient;

            text.fontSize = startFontSize;
            currentFontSize = startFontSize;

            DOTween.To(() => GetTween(), (p) => SetTween(p), maxFontSize, fontSizeTiming);

            Invoke("Move", moveDelay);
            Invoke("Fade", fadeDelay);


            Despawn();
        }

        public void Move()
        {
            textTransform.DOMoveY(textTransform.position.y + moveDistance, moveTiming);
        }

        public void Fade()
        {
            text.DOColor(fadeColor, fadeTiming);        
        }

        public void Despawn()
        {
            // The delay counts from Initialize, not from the end of the fade. With the defaults it
            // is 1 + 0.25 + 1.5 = 2.75 s, while the fade starts at 0.6 s and ends at 1.6 s.
            LeanPool.Despawn(this.gameObject, (fadeTiming + despawnTimerAfterFade + 1.5f));
        }

        void SetTween(float p)
        {
            currentFontSize = p;
            text.fontSize = currentFontSize;
        }

        float GetTween()
        {
            return currentFontSize;
        }
    }
}
