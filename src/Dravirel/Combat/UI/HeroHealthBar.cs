/*
 * Drives the hero's on-screen health or mana bar from bound values in a HeroHPBarContext. Start
 * subscribes to mana or to health, depending on isManaBar. Each change sets the fill and the text,
 * and Update eases the delayed bar toward the fill.
 */
using TordeVel.DataBinding;
using Dravirel.UI.DataBinding.Contexts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.Combat.UI
{
    public class HeroHealthBar : MonoBehaviour
    {
        public Image bar;
        public Image delayedBar;
        public float delayedBarTime;
        public TextMeshProUGUI HPText;

        [SerializeField]
        private float _maxHp;
        [SerializeField]
        private float _currentHp;
        private float _delayedHpOnHit;

        private Vector3 _defaultScale;

        public bool isManaBar;

        private HeroHPBarContext context;

        private void Start()
        {
            this.context = ContextHolder.GetContext<HeroHPBarContext>(typeof(HeroHPBarContext));
            this._defaultScale = this.transform.localScale;

            if (context != null)
            {
                if (isManaBar)
                {
                    this.context.currentMana.OnDataChange += this.ChangeHP;
                    this.context.maxMana.OnDataChange += this.SetMaxHP;
                }
                else
                {
                    this.context.currentHp.OnDataChange += this.ChangeHP;
                    this.context.maxHp.OnDataChange += this.SetMaxHP;
                }
            }
        }
        // Update is called once per frame
        void Update()
        {
            // Moves a fixed fraction of the gap each frame: with delayedBarTime 0.1, a drop from 1
            // to 0.5 leaves the delayed fill at 0.95 after one frame.
            delayedBar.fillAmount = Mathf.Lerp(delayedBar.fillAmount, bar.fillAmount, delayedBarTime);
        }

        public void ChangeHP(int amount)
        {
            this._currentHp = amount;
            // Fill is current over max: 30 of 120 gives 0.25; SetMaxHP or SetHP must have set the
            // maximum first.
            this.bar.fillAmount = this._currentHp / this._maxHp;
            this._delayedHpOnHit = delayedBar.fillAmount;

            UpdateText((int)_currentHp);
        }

        public void ChangeHP(float amount)
        {
            this._currentHp = amount;
            this.bar.fillAmount = this._currentHp / this._maxHp;
            this._delayedHpOnHit = delayedBar.fillAmount;

            UpdateText((int)_currentHp);
        }

        public void SetMaxHP(int hp)
        {
            this._maxHp = hp;
        }

        public void SetHP(float hp)
        {
            // Sets both values to hp without touching the fill, so later changes are measured
            // against this as the full amount.
            this._currentHp = this._maxHp = hp;

            UpdateText((int)_currentHp);
        }

        public void UpdateText(int value)
        {
            HPText.text = value.ToString();
        }

        /// <summary>
        /// Fills both bars at once, skipping the eased drain.
        /// </summary>
        public void ResetBar()
        {
            bar.fillAmount = 1;
            delayedBar.fillAmount = 1;
        }
    }
}
