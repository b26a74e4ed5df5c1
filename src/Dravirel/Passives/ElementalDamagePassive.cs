/*
 * Asset describing a passive that gives a fixed min–max damage range in one element.
 * GetDescription renders a rich-text line with the range and the element name in that element's
 * configured color. Build creates a new GameObject that carries an
 * ElementalDamagePassiveImplementation loaded with the same values.
 */
using System.Linq;
using TordeVel.Internationalization;
using Dravirel.RPG;
using Dravirel.Scripts;
using UnityEngine;

namespace Dravirel.Passives {
    [CreateAssetMenu(fileName = "New Passive Document", menuName = "Passives/new ElementalDamage Passive", order = 0)]
    public class ElementalDamagePassive : PassiveDocument {
        public Elements element;

        public int min;

        public int max;

        public override string GetDescription() {
            ElementalTextColor elemColor =
                AffixDatabase.Instance.elementalTextColors.FirstOrDefault(e => e.element == element);
            // The element's label is looked up by its lowercase enum name, with the enum name as
            // the default text; for example, Fire looks up "fire".
            return
                $"<color=#AA7C55>{min}-{max}</color> <color=#{ColorUtility.ToHtmlStringRGBA(elemColor.color)}>{InternationalizationManager.GetString(element.ToString().ToLower(), 0, element.ToString())} {InternationalizationManager.GetString("damage", 0, "Damage")}</color>";
        }

        public override GameObject Build() {
            // The holder is named after the document id, not the per-instance id that the
            // implementation builds.
            GameObject holder = new GameObject {
                name = id
            };
            ElementalDamagePassiveImplementation implementation = holder.AddComponent<ElementalDamagePassiveImplementation>();
            implementation.Load(id, element, min, max);
            return holder;
        }
    }
}
