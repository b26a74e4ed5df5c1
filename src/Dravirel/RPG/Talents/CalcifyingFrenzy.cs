/*
 * Once a second, while initialized and unlocked, recomputes attack speed bonuses from missing
 * health, plus attack bonuses when maximized. Each tick removes the modifier under its own name
 * before adding a fresh one, so bonuses replace each other instead of piling up. If missing health
 * is below lifeRatio, both modifiers are removed. Update drives the interval.
 */
using TordeVel.Internationalization;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class CalcifyingFrenzy : Talent
    {
        public static CalcifyingFrenzy Instance;

        public AnimationCurve speedMultiplier = new AnimationCurve();
        public AnimationCurve attackPowerMultiplier = new AnimationCurve();
        public int lifeRatio = 10;

        /// <summary>
        /// Created and started in Awake with a one-second period; it fires only as Update calls
        /// Evaluate.
        /// </summary>
        private PXInterval _cfInterval;
        /// <summary>
        /// One key for both the attack speed and attack modifiers, so they can be removed without
        /// touching other modifiers.
        /// </summary>
        private string modName = nameof(CalcifyingFrenzy);


        public void Awake()
        {
            _cfInterval = new PXInterval(1f);
            _cfInterval.StartInterval();
            _cfInterval.OnInterval += OnInterval;
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public void OnInterval()
        {
            if (!init) return;
            if (!isUnlocked) return;

            // Missing health is 100 minus the rounded value of Health.Instance.Normalized.
            var missingHealth = 100 - Mathf.RoundToInt(Health.Instance.Normalized);
            if (missingHealth >= lifeRatio)
            {
                // Kill bonuses first
                Stats.Instance.attackSpeed.RemoveModifier(modName);
                // missingHealth / 10 is integer division, so 37 missing gives 3 steps, multiplied
                // by the curve value; the divisor is the literal 10, independent of lifeRatio.
                Stats.Instance.attackSpeed.AddModifier(new AttributeModifier(missingHealth / 10 * speedMultiplier.Evaluate(currentLevel), modName, AttributeType.Percentage));
                if (Maximized)
                {
                    // When the talent is not maximized, no attack modifier is added here, and the
                    // else branch clears any that remains.
                    Stats.Instance.attack.RemoveModifier(modName);
                    Stats.Instance.attack.AddModifier(new AttributeModifier(missingHealth / 10 * attackPowerMultiplier.Evaluate(currentLevel), modName, AttributeType.Percentage));
                }
            }
            else
            {
                Stats.Instance.attackSpeed.RemoveModifier(modName);
                // Removes both modifiers even if attack was never boosted.
                Stats.Instance.attack.RemoveModifier(modName);
            }
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;
            // The interval advances even while the talent is locked; OnInterval returns early in
            // that case.
            _cfInterval.Evaluate();
        }

        public override string ToString()
        {
            return
               string.Empty +
               ParameterToString("attack-speed", "Attack Speed", speedMultiplier, ParamType.Normal, "", "", false) +
               ParameterToString("attack-power", "Spell Power", attackPowerMultiplier, ParamType.Percentage, "", "", false) +
               "\n\n\n" +
               "Level 15\n" +
               MaximizedDescription();
        }

        public override string NormalDescription()
        {
            // Shows the raw curve value next to lifeRatio as a percentage, such as 10%.
            return InternationalizationManager.GetString(name, 1, "Gains {{Speed}} attack speed for every {{HP}} health lost.").Replace("{{Speed}}", "<color=#E6811F>" + speedMultiplier.Evaluate(currentLevel).ToString("0.#") + "</color>").Replace("{{HP}}", "<color=#8649E9>" + lifeRatio.ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            var color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Gains {{AttackDamage}} attack damage for every {{HP}} health lost.").Replace("{{AttackDamage}}", "<color=#E6811F>" + attackPowerMultiplier.Evaluate(currentLevel).ToString("0.#") + "%</color>").Replace("{{HP}}", "<color=#8649E9>" + lifeRatio.ToString("0.#") + "%</color>") + "</color>";
        }
    }
}
