/*
 * Passive that adds one stat modifier while applied and removes it again by id. Load builds a
 * per-instance id and stores the stat, the amount, and whether the amount multiplies or adds.
 * OnApplyPassive wraps these in an AttributeModifier and sends it to Health, Mana, or the matching
 * attribute on Stats. RemovePassive follows the same routing and removes the modifier by that id.
 */
using System;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;
using Attribute = Dravirel.RPG.Attribute;

namespace Dravirel.Passives {
    using Time = UnityEngine.Time;
    public class AttributePassiveImplementation : Passive {
        public string id;

        public StatType stat;

        public float value;

        public bool isPercentage;

        public void Load(string id, StatType statType, float value, bool isPercentage) {
            // The current time and a random number are appended, so two instances built from one
            // document are unlikely to share a modifier id, and removing one leaves the other in
            // place.
            this.id = id + Time.time + PXDice.Range(0, 10000000);

            stat = statType;

            this.value = value;

            this.isPercentage = isPercentage;
        }

        public override void OnApplyPassive() {
            base.OnApplyPassive();

            // isPercentage picks Multiplier; otherwise the modifier is Additive.
            AttributeModifier modifier = new AttributeModifier(value, id,
                isPercentage ? AttributeType.Multiplier : AttributeType.Additive);

            // Health and Mana are separate singletons rather than fields of Stats, so they are
            // handled before GetAttribute is called.
            if (stat == StatType.Health) {
                Health.Instance.AddModifier(modifier);
            } else if (stat == StatType.Mana) {
                Mana.Instance.AddModifier(modifier);
            } else {
                GetAttribute().AddModifier(modifier);
            }
        }

        /// <summary>
        /// Maps every other StatType to its Stats field; a type not listed, such as Health or Mana,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private Attribute GetAttribute() {
            return stat switch {
                StatType.Armor => Stats.Instance.armor,
                StatType.MagicArmor => Stats.Instance.magicArmor,
                StatType.Attack_power => Stats.Instance.attack,
                StatType.Spell_power => Stats.Instance.magicAttack,
                StatType.Move_speed => Stats.Instance.moveSpeed,
                StatType.Attack_speed => Stats.Instance.attackSpeed,
                StatType.Critical => Stats.Instance.critical,
                StatType.Cooldown_Reduction => Stats.Instance.cooldownReduction,
                StatType.Fishing_Power => Stats.Instance.fishingPower,
                StatType.Gathering_Power => Stats.Instance.gatheringPower,
                StatType.Health_Regeneration => Stats.Instance.healthRegeneration,
                StatType.Mana_Regeneration => Stats.Instance.manaRegeneration,
                StatType.Spirit => Stats.Instance.spirit,
                StatType.Drain => Stats.Instance.drain,
                StatType.Retaliation => Stats.Instance.retaliation,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Removal relies on the id OnApplyPassive used, so Load must not run again in between or
        /// the first modifier can no longer be matched.
        /// </summary>
        public override void RemovePassive() {
            base.RemovePassive();

            if (stat == StatType.Health) {
                Health.Instance.RemoveModifier(id);
            } else if (stat == StatType.Mana) {
                Mana.Instance.RemoveModifier(id);
            } else {
                GetAttribute().RemoveModifier(id);
            }
        }
    }
}
