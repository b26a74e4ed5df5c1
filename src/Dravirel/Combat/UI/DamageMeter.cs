/*
 * Shows a number that floats up and fades. Init must be called first: it picks the normal or
 * positive color pair, writes the damage, starts a tween up by _distance over _time and schedules
 * destruction after _timeToDestroy. Only after that does Update fade the color.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Combat.UI
{
    public class DamageMeter : MonoBehaviour
    {
        [SerializeField]
        private float _distance;

        [SerializeField]
        private float _time;

        [SerializeField]
        private float _fadeRate;

        [SerializeField]
        private float _timeToDestroy;

        [SerializeField]
        private Color[] _colors = new Color[2];

        [SerializeField]
        private Color[] _positiveColors = new Color[2];

        private TextMeshProUGUI _text;
        private Color _tempColor;
        public int damage;

        private bool init;

        public void Init(bool isPositive)
        {
            if (isPositive)
            {
                // The positive pair replaces the normal one by reference; each array needs at
                // least two colors, the start color then the end color.
                _colors = _positiveColors;
            }

            _text = GetComponent<TextMeshProUGUI>();

            _text.color = _colors[0];
            _text.text = damage.ToString();

            Move(_distance, _time);
            Destroy(this.gameObject, _timeToDestroy);

            init = true;
        }

        private void Update()
        {
            if (init)
            {
                // The fade is per frame: with _fadeRate 0.1, each frame closes a tenth of the gap
                // to the end color, so it runs faster at higher frame rates.
                _tempColor = Color.Lerp(_text.color, _colors[1], _fadeRate);
                _text.color = _tempColor;
            }
        }

        public void Simulate(float distance, float time)
        {
            Move(distance, time);
        }

        public void Move(float distance, float time)
        {
            transform.DOMoveY(transform.position.y + distance, time);
        }
    }
}
