/*
 * Perk that adds a Simple health modifier keyed by the perk id, sized at healthPercentage times
 * the stack count.
 */
using System.Collections.Generic;
using Dravirel.Item;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Perks
{
    public class HealthPerk : Perk
    {
        [Header("Detalhes do Perk")]
        public float healthPercentage = 10;

        public override void Remove()
        {
            base.Remove();
            Health.Instance.RemoveModifier(id);
        }

        public override void OnApplyPerk()
        {
            base.OnApplyPerk();
            ApplyPerkEffect();
        }

        public override void OnPerkChange()
        {
            base.OnPerkChange();
            // Removing the old modifier before adding keeps one entry per id; with the default 10
            // and three stacks the new modifier is 30.
            Health.Instance.RemoveModifier(id);
            ApplyPerkEffect();
        }

        private void ApplyPerkEffect()
        {
            Health.Instance.AddModifier(new AttributeModifier(healthPercentage * amount, id, AttributeType.Simple));
        }
    }
}
