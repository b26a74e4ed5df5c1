/*
 * Draws a world-space health bar that follows originObject, inherited from Bar, and shows only for
 * a while after each change. Start subscribes to the bound current and max values. Update moves
 * the bar, eases the delayed fill toward the real one and hides the bar by scaling it to zero; the
 * bar destroys itself once the origin is gone.
 */
using Dravirel.DefinitiveCombat.UI;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.DataBinding;

namespace Dravirel.Combat.UI
{
    using Time = UnityEngine.Time;
    public class HealthBar : Bar
    {
        public float timeShowing = 5f;

        public Image bar;
        public Image delayedBar;
        public float delayedBarTime;

        private float _lastHit;
        [SerializeField]
        public float _maxHp;
        [SerializeField]
        private float _currentHp;
        private float _delayedHpOnHit;

        private Vector3 _defaultScale;
        Unit _unit;


        void Start()
        {
            // Any failure during setup is swallowed, which leaves the bar without subscriptions.
            try
            {
                _defaultScale = transform.localScale;

                _unit = originObject.GetComponent<Unit>();

                this.current.OnDataChange += this.ChangeHP;
                this.max.OnDataChange += this.SetMaxHP;
            }
            catch (System.Exception)
            {

            }

        }
        // Update is called once per frame
        void Update()
        {
            _currentHp = Mathf.Clamp(_currentHp, 0, _maxHp);
            if (originObject == null)
            {
                Destroy(gameObject);
                return;
            }

            transform.position = originObject.transform.position;


            delayedBar.fillAmount = Mathf.Lerp(delayedBar.fillAmount, bar.fillAmount, delayedBarTime);

            // _lastHit holds the time the bar stops showing: a change at 10 s with timeShowing 5
            // keeps it visible until 15 s.
            if (_lastHit >= Time.time)
            {
                transform.localScale = _defaultScale;
            }
            else
            {
                transform.localScale = Vector3.zero;
            }
        }

        public void ChangeHP(float amount)
        {
            // This overload subtracts a damage amount: with 100 max and 100 current, 25 damage
            // gives 75 and a fill of 0.75; the int overload sets an absolute value instead.
            _currentHp -= amount;

            bar.fillAmount = _currentHp / _maxHp;

            _delayedHpOnHit = delayedBar.fillAmount;

            _lastHit = Time.time + timeShowing;
        }

        public void ChangeHP(int amount)
        {
            if (amount != _currentHp)
            {
                _currentHp = amount;

                bar.fillAmount = _currentHp / _maxHp;

                _delayedHpOnHit = delayedBar.fillAmount;

                _lastHit = Time.time + timeShowing;
            }
        }

        public void SetMaxHP(int hp)
        {
            _maxHp = hp;
        }

        public void SetHP(float hp)
        {
            _currentHp = _maxHp = hp;
        }
    }
}
