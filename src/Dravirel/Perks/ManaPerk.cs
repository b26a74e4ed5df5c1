/*
 * Perk that adds a Simple mana modifier keyed by the perk id and replaces it whenever the stack
 * count changes.
 */
using System.Collections.Generic;
using Dravirel.Item;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Perks {
    public class ManaPerk : Perk
    {
        [Header("Variaveis do mana Perk")]
        public float power = 15;

        public override void Remove()
        {
            base.Remove();
            Mana.Instance.RemoveModifier(id);
        }

        public override void OnApplyPerk()
        {
            base.OnApplyPerk();
            // Uses power alone here; when called from Init, amount has just been set to 1, so this
            // equals power times amount.
            Mana.Instance.AddModifier(new AttributeModifier(power, id, AttributeType.Simple));
        }

        public override void OnPerkChange()
        {
            base.OnPerkChange();
            Mana.Instance.RemoveModifier(id);
            Mana.Instance.AddModifier(new AttributeModifier(power * amount, id, AttributeType.Simple));
        }
    }
}
