/*
 * A timed buff that changes one player attribute by adding a modifier keyed by the buff's id, and
 * takes it off again in Remove. Use registers a BuffInfo with BuffManager under stackType, passing
 * Remove as the callback. It then picks the target attribute from archetype, a separate field from
 * stackType. Most archetypes map to a Stats attribute; HP and Mana go to the Health and Mana
 * singletons. WellFed and Hydrated turn a percentage of maximum HP or mana into a flat
 * regeneration bonus. Remove mirrors the same mapping, so it removes by id each modifier Use
 * added.
 */
using Dravirel.RPG;
using UnityEngine;
using Sirenix.OdinInspector;


namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "New Buff Stat Improvement", menuName = "Buffs/Stat Improvement", order = 0)]
    public class BStatImprovement : BaseBuff
    {
        /// <summary>
        /// This class keeps no timer of its own; the duration reaches BuffManager only through
        /// BuffInfo, together with Remove as the callback.
        /// </summary>
        public float duration;
        /// <summary>
        /// Chooses which attribute Use modifies and Remove clears, so it must not change between
        /// the two or Remove clears a different attribute.
        /// </summary>
        public BuffArchetype archetype;
        /// <summary>
        /// Given only to BuffInfo; it plays no part in choosing the attribute.
        /// </summary>
        public BuffArchetype stackType;
        /// <summary>
        /// A flat bonus, or a multiplicative value when isPercentage is set; for WellFed and
        /// Hydrated it is always read as a percent of the maximum.
        /// </summary>
        public float amount;
        /// <summary>
        /// Selects AttributeType.Multiplicative over Simple for every archetype except WellFed and
        /// Hydrated, which ignore it.
        /// </summary>
        public bool isPercentage;
        public GameObject particle;
        public AudioClip sfx;
        
        public override void Use()
        {
            // Display fields are copied from the asset into the BuffInfo along with Remove, which
            // undoes the modifier added below.
            var buffInfo = new BuffInfo(id, stackType, Remove, duration, false)
            {
                icon = icon, translationId = translationId, defaultDescription = defaultDescription, defaultName = defaultTitle
            };
            BuffManager.Instance.AddBuff(buffInfo);

            // Each modifier is tagged with the asset's id, the same key Remove passes to
            // RemoveModifier. An archetype with no case here adds no modifier, but the BuffInfo
            // above is still registered.
            switch (archetype)
            {
                case BuffArchetype.Attack:
                    // With amount 10, this adds a Simple modifier of 10 to attack, or a
                    // Multiplicative one of 10 when isPercentage is set; the attribute decides how
                    // the two types combine.
                    Stats.Instance.attack.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.MagicAttack:
                    Stats.Instance.magicAttack.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Armor:
                    Stats.Instance.armor.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.MagicArmor:
                    Stats.Instance.magicArmor.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Critical:
                    Stats.Instance.critical.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.CDR:
                    Stats.Instance.cooldownReduction.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.GatheringPower:
                    Stats.Instance.gatheringPower.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.MoveSpeed:
                    Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.FishingPower:
                    Stats.Instance.fishingPower.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.AttackSpeed:
                    Stats.Instance.attackSpeed.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                // HP and Mana modify the Health and Mana singletons directly rather than an
                // attribute on Stats.
                case BuffArchetype.HP:
                    Health.Instance.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Mana:
                    Mana.Instance.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.ManaRegen:
                    Stats.Instance.manaRegeneration.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.HealthRegen:
                    Stats.Instance.healthRegeneration.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Drain:
                    Stats.Instance.drain.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Spirit:
                    Stats.Instance.spirit.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Retaliation:
                    Stats.Instance.retaliation.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.XP:
                    Stats.Instance.xp.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Gold:
                    Stats.Instance.gold.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                case BuffArchetype.Loot:
                    Stats.Instance.loot.AddModifier(new AttributeModifier(amount, id, isPercentage ? AttributeType.Multiplicative : AttributeType.Simple));
                    break;
                // WellFed turns amount into a flat health-regeneration bonus. With 200 max HP and
                // amount 5 it adds 200*5/100 = 10, computed once here, so later changes to max HP
                // do not alter it.
                case BuffArchetype.WellFed:
                    Stats.Instance.healthRegeneration.AddModifier(new AttributeModifier(Health.Instance.Max * amount / 100, id, AttributeType.Simple));
                    break;
                // Hydrated does the same with maximum mana: 150 max mana and amount 4 give a flat
                // 6 mana regeneration.
                case BuffArchetype.Hydrated:
                    Stats.Instance.manaRegeneration.AddModifier(new AttributeModifier(Mana.Instance.Max * amount / 100, id, AttributeType.Simple));
                    break;
            }

            // Effects play only when both a particle and a sound are set.
            if (particle != null && sfx != null )
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }
        
        /// <summary>
        /// Relies on the same archetype as Use. WellFed and Hydrated remove from the regeneration
        /// attributes they were added to, not from Health or Mana.
        /// </summary>
        public override void Remove()
        {
            // An archetype with no case removes nothing, matching Use, which added nothing for it.
            switch (archetype)
            {
                case BuffArchetype.Attack:
                    Stats.Instance.attack.RemoveModifier(id);
                    break;
                case BuffArchetype.MagicAttack:
                    Stats.Instance.magicAttack.RemoveModifier(id);
                    break;
                case BuffArchetype.Armor:
                    Stats.Instance.armor.RemoveModifier(id);
                    break;
                case BuffArchetype.MagicArmor:
                    Stats.Instance.magicArmor.RemoveModifier(id);
                    break;
                case BuffArchetype.Critical:
                    Stats.Instance.critical.RemoveModifier(id);
                    break;
                case BuffArchetype.CDR:
                    Stats.Instance.cooldownReduction.RemoveModifier(id);
                    break;
                case BuffArchetype.GatheringPower:
                    Stats.Instance.gatheringPower.RemoveModifier(id);
                    break;
                case BuffArchetype.MoveSpeed:
                    Stats.Instance.moveSpeed.RemoveModifier(id);
                    break;
                case BuffArchetype.FishingPower:
                    Stats.Instance.fishingPower.RemoveModifier(id);
                    break;
                case BuffArchetype.AttackSpeed:
                    Stats.Instance.attackSpeed.RemoveModifier(id);
                    break;
                // HP and Mana modifiers come off the Health and Mana singletons, where Use placed
                // them.
                case BuffArchetype.HP:
                    Health.Instance.RemoveModifier(id);
                    break;
                case BuffArchetype.Mana:
                    Mana.Instance.RemoveModifier(id);
                    break;
                case BuffArchetype.ManaRegen:
                    Stats.Instance.manaRegeneration.RemoveModifier(id);
                    break;
                case BuffArchetype.HealthRegen:
                    Stats.Instance.healthRegeneration.RemoveModifier(id);
                    break;
                case BuffArchetype.Drain:
                    Stats.Instance.drain.RemoveModifier(id);
                    break;
                case BuffArchetype.Spirit:
                    Stats.Instance.spirit.RemoveModifier(id);
                    break;
                case BuffArchetype.Retaliation:
                    Stats.Instance.retaliation.RemoveModifier(id);
                    break;
                case BuffArchetype.XP:
                    Stats.Instance.xp.RemoveModifier(id);
                    break;
                case BuffArchetype.Gold:
                    Stats.Instance.gold.RemoveModifier(id);
                    break;
                case BuffArchetype.Loot:
                    Stats.Instance.loot.RemoveModifier(id);
                    break;
                case BuffArchetype.WellFed:
                    Stats.Instance.healthRegeneration.RemoveModifier(id);
                    break;
                case BuffArchetype.Hydrated:
                    Stats.Instance.manaRegeneration.RemoveModifier(id);
                    break;
            }
        }
    }
}
