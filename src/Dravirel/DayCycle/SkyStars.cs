/*
 * Fades a star particle system in at night and out by day by changing the alpha of its material's
 * tint colour. Each LateUpdate copies IsDay and IsNight from TimeCounter into the flags, so values
 * set through SetAppear or SetDisappear are overwritten on the next frame. Alpha moves by
 * smoothSpeed per second and is clamped to 0..1; at the default 0.01, a full fade takes 100
 * seconds.
 */
using UnityEngine;
using Dravirel.Time;

namespace Dravirel.DayCycle
{
    public class SkyStars : MonoBehaviour
    {
        private ParticleSystem particle;
        private ParticleSystemRenderer particleRenderer;

        [Header("Status")]
        public bool appear;

        [Header("Star Smooth")]
        public float smoothSpeed = 0.01f;

        private Color tempColor;
        public bool disappear = true;

        private void Start()
        {
            particleRenderer = GetComponent<ParticleSystemRenderer>();
        }

        private void LateUpdate()
        {
            disappear = TimeCounter.Instance.IsDay;
            appear = TimeCounter.Instance.IsNight;

            // The flags are applied independently: if neither is set, alpha stays where it is.
            if (appear)
            {
                Appear();
            }

            if (disappear)
            {
                Disappear();
            }
        }

        public void SetAppear()
        {
            appear = true;
            disappear = false;
        }

        public void SetDisappear()
        {
            disappear = true;
            appear = false;
        }

        private void Appear()
        {
            // The material must expose "_TintColor". Reading renderer.material gives this renderer
            // its own material instance, so other objects sharing the material are not affected.
            tempColor = particleRenderer.material.GetColor("_TintColor");
            if (tempColor.a < 1)
            {
                tempColor.a += smoothSpeed * UnityEngine.Time.deltaTime;
                tempColor.a = Mathf.Clamp(tempColor.a, 0, 1);
                particleRenderer.material.SetColor("_TintColor", tempColor);
            }
        }

        private void Disappear()
        {
            tempColor = particleRenderer.material.GetColor("_TintColor");
            if (tempColor.a > 0)
            {
                tempColor.a -= smoothSpeed * UnityEngine.Time.deltaTime;
                tempColor.a = Mathf.Clamp(tempColor.a, 0, 1);
                particleRenderer.material.SetColor("_TintColor", tempColor);
            }
        }
    }
}
