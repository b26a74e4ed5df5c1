/*
 * Passive that adds a value to an element's resistance or bonus entry on Stats while applied, and
 * removes the same value afterwards. Load fixes the element, the amount, and which list to use.
 * OnApplyPassive and RemovePassive pick the same list and entry, so the two calls pair up.
 */
using System.Linq;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Passives {
    using Time = UnityEngine.Time;
    public class ElementalEnhancementPassiveImplementation : Passive {
        public string id;

        public Elements element;

        public bool isResistance;

        public float value;

        public void Load(string id, Elements element, float value, bool isResistance) {
            this.id = id + Time.time + PXDice.Range(0, 10000000);

            this.element = element;
            this.value = value;
            this.isResistance = isResistance;
        }

        public override void OnApplyPassive() {
            base.OnApplyPassive();

            // Physic is skipped on both apply and remove, which keeps the two symmetric.
            if (element == Elements.Physic) {
                return;
            }

            if (isResistance) {
                // Uses Add rather than a set, so several passives on one element accumulate;
                // RemovePassive passes this same value to Remove.
                Stats.Instance.resistances.FirstOrDefault(r => r.element == element).Add(value);
            } else {
                Stats.Instance.bonuses.FirstOrDefault(r => r.element == element).Add(value);
            }
        }

        public override void RemovePassive() {
            base.RemovePassive();
            
            if (element == Elements.Physic) {
                return;
            }

            if (isResistance) {
                Stats.Instance.resistances.FirstOrDefault(r => r.element == element).Remove(value);
            } else {
                Stats.Instance.bonuses.FirstOrDefault(r => r.element == element).Remove(value);
            }
        }
    }
}
