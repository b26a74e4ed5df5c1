/*
 * Asset for a passive that restores health or mana on certain weapon hits. Unlike the other
 * passive documents, Build instantiates the prefab registered as "weaponhit" in PassiveIndex
 * instead of creating an empty object. It then loads the prefab's WeaponHitPassiveImplementation
 * with this id, type and value.
 */
using System.Linq;
using TordeVel.Internationalization;
using UnityEngine;

namespace Dravirel.Passives {
    [CreateAssetMenu(fileName = "New Passive Document", menuName = "Passives/new WeaponHit Passive", order = 0)]
    public class WeaponHitPassive : PassiveDocument {
        public WeaponHitPassiveTypes stat;

        public float value;
        
        public override string GetDescription() {
            // Any type other than Health_Regen is described as mana regeneration, which matches
            // the implementation's else branch.
            if (stat == WeaponHitPassiveTypes.Health_Regen) {
                return
                    $"<color=#AA7C55>{value}</color> {InternationalizationManager.GetString("health-regen", 0, "Health regeneration")}/hit";
            } else {
                return
                    $"<color=#AA7C55>{value}</color> {InternationalizationManager.GetString("mana-regen", 0, "Mana regeneration")}/hit";
            }
        }
        
        public override GameObject Build() {
            // Requires PassiveIndex.Instance to be set, so a PassiveIndex must have run Awake
            // before Build is called.
            PassiveRegister register = PassiveIndex.Instance.passives
                .FirstOrDefault(h => h.id == "weaponhit");
            if (register != null) {
                GameObject passiveGameObject = register.prefab;
                if (passiveGameObject != null) {
                    GameObject spawn = Instantiate(passiveGameObject);
                    WeaponHitPassiveImplementation implementation =
                        spawn.GetComponent<WeaponHitPassiveImplementation>();
                    if (implementation != null) {
                        implementation.Load(id, stat, value);
                        return spawn;
                    }
                }
            }

            // Returns null when there is no register, no prefab, or the prefab lacks the
            // implementation component.
            return null;
        }
    }
}
