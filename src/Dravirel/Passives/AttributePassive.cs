/*
 * Defines an editor-creatable passive that raises one stat by a fixed value. It formats that bonus
 * as tooltip text, and builds a scene object by instantiating the shared "attribute" prefab and
 * loading its implementation component with this asset's id, stat, value and percentage flag.
 */
using System.Linq;
using UnityEngine;

namespace Dravirel.Passives
{

    [CreateAssetMenu(fileName = "New Passive Document", menuName = "Passives/new Attribute Passive", order = 0)]
    public class AttributePassive : PassiveDocument
    {
        public StatType stat;
        public float value;
        public bool isPercentage;

        /// <summary>
        /// Drain, Spirit, Cooldown_Reduction and Critical get a percent sign even when isPercentage
        /// is false.
        /// </summary>
        public bool ShowAsPercentage { get { return stat==StatType.Drain || stat== StatType.Spirit || stat == StatType.Cooldown_Reduction || stat == StatType.Critical; } }

        public override string GetDescription()
        {
            // Cooldown_Reduction is shown divided by ten, so a value of 50 reads +5 %. The
            // translation key is the stat name lowercased with hyphens, such as
            // cooldown-reduction, and the raw stat name is the fallback text.
            return $"<color=#AA7C55>+{(stat == StatType.Cooldown_Reduction ? value / 10f : value)}{(isPercentage || ShowAsPercentage ? " %" : " ")}</color> {TordeVel.Internationalization.InternationalizationManager.GetString(this.stat.ToString().ToLower().Replace("_", "-"), 0, this.stat.ToString())}";
        }

        public override GameObject Build()
        {
            PassiveRegister tempPassiveRegister = PassiveIndex.Instance.passives.FirstOrDefault(p => p.id == "attribute");

            if(tempPassiveRegister!=null)
            {
                GameObject tempPrefab = tempPassiveRegister.prefab;
                if(tempPrefab!=null)
                {
                    GameObject go = GameObject.Instantiate(tempPrefab);
                    AttributePassiveImplementation tempImplementation = go.GetComponent<AttributePassiveImplementation>();

                    if (tempImplementation != null)
                    {
                        tempImplementation.Load(id, stat, value, isPercentage);
                        return go;
                    }
                }
            }

            return null;
        }
    }
}
