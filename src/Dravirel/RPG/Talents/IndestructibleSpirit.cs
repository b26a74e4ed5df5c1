/*
 * A passive talent that keeps a percentage max-health bonus on the character and, when maximized,
 * percentage bonuses to armor and magic armor. Each frame it reads the health curve at the current
 * level and re-applies the modifiers whenever that value changes. While the talent is locked, it
 * strips the modifiers.
 */
using System;
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using UnityEngine;

/* ----------------------
 * INDESTRUCTIBLE SPIRIT
 * ----------------------
 * Script
*/

namespace Dravirel.RPG.Talents
{
    public class IndestructibleSpirit : Talent
    {
        /// <summary>
        /// Assigned in Init; null until an IndestructibleSpirit has been initialised.
        /// </summary>
        public static IndestructibleSpirit Instance = null;
        /// <summary>
        /// Single key under which all three modifiers are added, so removing by this key clears any
        /// stale bonus.
        /// </summary>
        private string _indestructibleSpirit = "IndestructibleSpirit";

        [Header("Curves")]
        [SerializeField]
        public AnimationCurve healthCurve;

        /// <summary>
        /// Percentage bonus added to both armor stats, but only when maximized.
        /// </summary>
        public float armorBonus = 10;

        /// <summary>
        /// Last health value applied. It is set to NaN while locked, and NaN never equals a number,
        /// so the first unlocked frame always re-applies.
        /// </summary>
        float healthBuffer;

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update()
        {
            base.Update();
            if (!init)
                return;

            if (!isUnlocked)
            {
                RemoveBuffs();
                healthBuffer = float.NaN;
                return;
            }

            float newHealth = healthCurve.Evaluate(currentLevel);
            // Remove before add, so a level change replaces the old bonus instead of stacking a
            // second one.
            if (healthBuffer != newHealth)
            {
                RemoveBuffs();
                AddBuffs();
            } 
            healthBuffer = newHealth;
        }

        private void RemoveBuffs()
        {
            Health.Instance.RemoveModifier(_indestructibleSpirit);
            Stats.Instance.armor.RemoveModifier(_indestructibleSpirit);
            Stats.Instance.magicArmor.RemoveModifier(_indestructibleSpirit);
        }

        /// <summary>
        /// Reads the health curve again at the current level and adds the armor pair only if
        /// maximized at this moment.
        /// </summary>
        private void AddBuffs()
        {
            Health.Instance.AddModifier(new AttributeModifier(healthCurve.Evaluate(currentLevel), _indestructibleSpirit, AttributeType.Percentage));
            if (Maximized)
            {
                Stats.Instance.armor.AddModifier(new AttributeModifier(armorBonus, _indestructibleSpirit, AttributeType.Percentage));
                Stats.Instance.magicArmor.AddModifier(new AttributeModifier(armorBonus, _indestructibleSpirit, AttributeType.Percentage));
            }
        }

        public override string ToString()
        {
            return string.Empty + ParameterToString("health", "Health", healthCurve, ParamType.Percentage) + "\n\n\n" +
            "Level 15\n" + MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Increases {{HP}} Max HP.")
            .Replace("{{HP}}", "<color=#C3A186>" + healthCurve.Evaluate(currentLevel).ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            return ("<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Increases {{Defense}} Physical Armor and Magic Armor.") + "</color>")
            .Replace("{{Defense}}", "<color=#C3A186>" + armorBonus.ToString("0.#") + "</color>");
        }
    }
}
