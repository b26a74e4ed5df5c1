using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Helpers
{
    /// <summary>
    /// A bar over a background bar, set in percent (0 - 100). The bar jumps to the new value. When
    /// juicy, a drop leaves the background at the old value for a moment and then slides it down,
    /// so the lost part shows; otherwise the background follows at once.
    /// </summary>
    public class PXJuicyProgressBar
    {
        public const float TrailDelay = 0.4f;
        public const float TrailSpeed = 1.5f;

        private readonly Image _bar;
        private readonly Image _background;
        private readonly bool _juicy;
        private CoroutineHandle _trail;

        public PXJuicyProgressBar(Image bar, Image background, bool juicy)
        {
            _bar = bar;
            _background = background;
            _juicy = juicy;
        }

        public void SetProgress(float percentage)
        {
            float fill = Mathf.Clamp01(percentage / 100f);
            if (_bar != null)
                _bar.fillAmount = fill;
            if (_background == null)
                return;

            Timing.KillCoroutines(_trail);
            if (!_juicy || fill >= _background.fillAmount)
            {
                _background.fillAmount = fill;
                return;
            }

            _trail = Timing.RunCoroutine(Trail(fill));
        }

        private IEnumerator<float> Trail(float target)
        {
            yield return Timing.WaitForSeconds(TrailDelay);
            while (_background != null && _background.fillAmount > target)
            {
                _background.fillAmount = Mathf.Max(target, _background.fillAmount - TrailSpeed * UnityEngine.Time.deltaTime);
                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
