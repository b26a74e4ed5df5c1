/*
 * Passive that sets the damage range of one element on the player's Stats and makes it the weapon
 * element while applied. OnApplyPassive finds the element's ElementalDamage entry, sets its min
 * and max, and then switches Stats.weaponElement. RemovePassive clears that entry and resets the
 * weapon element to Physic. Physic passives are skipped in both directions.
 */
using System.Linq;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Passives {
    using Time = UnityEngine.Time;
    public class ElementalDamagePassiveImplementation : Passive {
        public string id;

        public Elements element;

        public int min;

        public int max;

        public void Load(string id, Elements element, int min, int max) {
            // Same per-instance id scheme as the other passive implementations.
            this.id = id + Time.time + PXDice.Range(0, 10000000);

            this.element = element;
            this.min = min;
            this.max = max;
            
        }

        public override void OnApplyPassive() {
            base.OnApplyPassive();

            // Physic is the value RemovePassive resets to, so a Physic passive changes nothing.
            if (element == Elements.Physic) {
                return;
            }
            
            ElementalDamage elementalDamage =
                Stats.Instance.elementalDamages.FirstOrDefault(e => e.element == element);
            
            if (elementalDamage != null) {
                elementalDamage.Set(min, max);
            }

            // The weapon element is set even when no matching damage entry was found.
            Stats.Instance.weaponElement = element;
        }

        public override void RemovePassive() {
            base.RemovePassive();
            
            if (element == Elements.Physic) {
                return;
            }
            
            ElementalDamage elementalDamage =
                Stats.Instance.elementalDamages.FirstOrDefault(e => e.element == element);
            
            if (elementalDamage != null) {
                elementalDamage.Remove();
            }

            // Always resets to Physic, not to whatever element was set before this passive was
            // applied.
            Stats.Instance.weaponElement = Elements.Physic;

        }
    }
}
