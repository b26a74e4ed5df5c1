/*
 * Asset for a passive that raises either resistance to one element or the damage bonus for it, by
 * a percentage. GetDescription renders a line such as a green-gold "+10%" followed by the element
 * name and either Resistance or Damage Bonus in that element's color. Build creates a GameObject
 * with an ElementalEnhancementPassiveImplementation that carries the same element, value and flag.
 */
using System.Linq;
using TordeVel.Internationalization;
using Dravirel.RPG;
using Dravirel.Scripts;
using UnityEngine;

namespace Dravirel.Passives {
    [CreateAssetMenu(fileName = "New Passive Document", menuName = "Passives/new ElementalEnhancement Passive", order = 0)]
    public class ElementalEnhancementPassive : PassiveDocument {
        public Elements element;

        public bool isResistance;

        public float value;
        
        public override string GetDescription() {

            ElementalTextColor elemColor =
                AffixDatabase.Instance.elementalTextColors.FirstOrDefault(e => e.element == element);

            // The same isResistance flag chooses both this label and, at runtime, whether
            // resistances or bonuses are changed.
            string type = isResistance ? InternationalizationManager.GetString("resistance", 0, "Resistance") : InternationalizationManager.GetString("damage-bonus", 0, "Damage Bonus");
                
            // The value is shown as stored, followed by a percent sign, so 12.5 renders as +12.5%.
            return $"<color=#AA7C55>+{value}%</color> <color=#{ColorUtility.ToHtmlStringRGBA(elemColor.color)}>{InternationalizationManager.GetString(element.ToString().ToLower(), 0, element.ToString())} {type}</color>";
        }

        public override GameObject Build() {
            GameObject holder = new GameObject {
                name = id
            };
            ElementalEnhancementPassiveImplementation implementation = holder.AddComponent<ElementalEnhancementPassiveImplementation>();
            implementation.Load(id, element, value, isResistance);
            return holder;
        }
    }
}
