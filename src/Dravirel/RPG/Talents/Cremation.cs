/*
 * Changes Burning Rush damage once this talent is unlocked. Damage against targets whose
 * normalized health is at or below a level-based threshold is multiplied and rounded. When the
 * talent is maximized, a hit whose final damage reaches the target's current health counts as
 * fatal and clears Burning Rush's cooldown. Callers reach it through the static Instance, which is
 * set in Init, so Init has to run first. The remaining methods build tooltip text from the
 * threshold curve.
 */
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Dravirel.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.RPG.Talents
{
    public class Cremation : Talent
    {
        /// <summary>
        /// Set in Init and read by other code. It stays null until Init runs.
        /// </summary>
        public static Cremation Instance;

        /// <summary>
        /// Factor applied to damage against low-health targets; 3 by default.
        /// </summary>
        [Header("Configs")] public float damageMultiplierAmount = 3f;

        /// <summary>
        /// Health threshold by level, compared against the target's NormalizedHealth.
        /// </summary>
        public AnimationCurve targetLifeAmountCurve = new AnimationCurve();

        public float targetLifeAmount
        {
            get { return targetLifeAmountCurve.Evaluate(currentLevel); }
        }

        public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public float CalculateDamage(float baseDamage, ITarget target)
        {
            // While the talent is locked, damage passes through unchanged.
            if (!isUnlocked) return baseDamage;
            // Damage is boosted at or below the threshold. For example, with a threshold of 30, a
            // target at 30 is boosted and a target at 31 is not.
            if (target.NormalizedHealth <= targetLifeAmount)
            {
                // The result is rounded to the nearest whole number: base 10.4 times 3 gives 31.2,
                // which becomes 31.
                return Mathf.Round(baseDamage * damageMultiplierAmount);
            }
            else return baseDamage;
        }

        public void CheckToResetBurningRushCooldown(float finalDamage, ITarget target)
        {
            if (IsFatalDamage(finalDamage, target))
            {
                ResetBurningRushCooldown();
            }
        }

        public bool IsFatalDamage(float finalDamage, ITarget target)
        {
            // A hit only counts as fatal while the talent is both maximized and unlocked.
            if (!Maximized || !isUnlocked) return false;
            
            // A hit is fatal if the final damage equals or exceeds the target's current health, so
            // an exact kill counts.
            return finalDamage >= target.CurrentHealth;
        }

        public void ResetBurningRushCooldown()
        {
            BurningRush.Instance.ClearCooldown();
        }

        public override string ToString ()
        {
            string parameters = "";
            parameters += ParameterToString("health", "Health",targetLifeAmountCurve, ParamType.Normal);
            parameters += "\n\n\n";
            parameters += "Level 15\n";
            parameters += MaximizedDescription();
            return parameters;
        }
    
        public override string NormalDescription()
        {
            // In an interpolated string, "{{{{HP}}}}" becomes the literal "{{HP}}", which the
            // Replace below swaps for the colored threshold.
            string health = InternationalizationManager.GetString(name, 1, $"Cremation\tBurning Rush deals triple damage to targets with less than {{{{HP}}}} health.");
            health = health.Replace("{{HP}}", $"<color=#E6811F>{targetLifeAmount.ToString("0.#")}%</color>");
            return health;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            string description = $"<color={color}>{InternationalizationManager.GetString(name + "-max", 1, "Executing targets with Burning Rush, causes the ability to instantly recharge.")}</color>";
            return description;
        }
    }
}
