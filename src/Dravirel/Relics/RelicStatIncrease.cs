/*
 * Relic that raises one player stat while held. Use generates a fresh modifier id and adds a
 * modifier of amount to the health, mana or Stats attribute chosen by attributeType, as a
 * Percentage modifier when isPercentage is set and Simple otherwise. Remove switches on the same
 * type and removes the modifier by the stored id, so Use must run before Remove and both must see
 * the same attributeType.
 */
using Dravirel.RPG;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Relics
{
    public class RelicStatIncrease : Relic
    {
        /// <summary>
        /// Holds the id of the modifier added by Use; Remove relies on it to find that modifier
        /// again.
        /// </summary>
        public string modId;
        public RelicStatType attributeType;

        [Header("Value")]
        public float amount;
        public bool isPercentage;
       
        public override void Use()
        {
            base.Use();
            // The new GUID prefix means two copies of the same relic never share a modifier id, so
            // removing one leaves the other's bonus in place; the relic id is appended after it.
            modId = System.Guid.NewGuid().ToString() + this.id;

            // Each case targets a different attribute but builds the modifier the same way; with
            // amount 10 and isPercentage set, attack gets a Percentage modifier of 10, otherwise a
            // Simple one of 10.
            switch (attributeType)
            {
                // HP and Mana go to their own singletons rather than to the Stats attributes.
                case RelicStatType.HP:
                    Health.Instance.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.Mana:
                    Mana.Instance.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.Attack:
                    Stats.Instance.attack.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.MagicAttack:
                    Stats.Instance.magicAttack.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.Armor:
                    Stats.Instance.armor.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.MagicArmor:
                    Stats.Instance.magicArmor.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.Critical:
                    Stats.Instance.critical.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.CDR:
                    Stats.Instance.cooldownReduction.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.GatheringPower:
                    Stats.Instance.gatheringPower.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.MoveSpeed:
                    Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.FishingPower:
                    Stats.Instance.fishingPower.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                case RelicStatType.AttackSpeed:
                    Stats.Instance.attackSpeed.AddModifier(new AttributeModifier(amount, modId, isPercentage ? AttributeType.Percentage : AttributeType.Simple));
                    break;
                // Types without a case add nothing, and Remove then has nothing to undo for them.
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes only the modifier this instance added, leaving other copies of the same relic in
        /// effect.
        /// </summary>
        public override void Remove()
        {
            base.Remove();

            // The cases must mirror Use; a type handled in Use but not here would keep its
            // modifier after the relic is removed.
            switch (attributeType)
            {
                case RelicStatType.HP:
                    Health.Instance.RemoveModifier(modId);
                    break;
                case RelicStatType.Mana:
                    Mana.Instance.RemoveModifier(modId);
                    break;
                case RelicStatType.Attack:
                    Stats.Instance.attack.RemoveModifier(modId);
                    break;
                case RelicStatType.MagicAttack:
                    Stats.Instance.magicAttack.RemoveModifier(modId);
                    break;
                case RelicStatType.Armor:
                    Stats.Instance.armor.RemoveModifier(modId);
                    break;
                case RelicStatType.MagicArmor:
                    Stats.Instance.magicArmor.RemoveModifier(modId);
                    break;
                case RelicStatType.Critical:
                    Stats.Instance.critical.RemoveModifier(modId);
                    break;
                case RelicStatType.CDR:
                    Stats.Instance.cooldownReduction.RemoveModifier(modId);
                    break;
                case RelicStatType.GatheringPower:
                    Stats.Instance.gatheringPower.RemoveModifier(modId);
                    break;
                case RelicStatType.MoveSpeed:
                    Stats.Instance.moveSpeed.RemoveModifier(modId);
                    break;
                case RelicStatType.FishingPower:
                    Stats.Instance.fishingPower.RemoveModifier(modId);
                    break;
                case RelicStatType.AttackSpeed:
                    Stats.Instance.attackSpeed.RemoveModifier(modId);
                    break;
                default:
                    break;
            }
        }
    }
}
