/*
 * On the client with authority, listens to Health damage and heal events and spawns a pooled popup
 * one unit above the pivot. A critical hit uses the critical prefab whatever its damage type;
 * other hits use the physical prefab for Physic and the magical prefab for every other type.
 */
using Lean.Pool;
using UnityEngine;
using Mirror;

namespace Dravirel.UI.RPG {
    public class LocalDamagePopupManager : NetworkBehaviour {
        public Transform pivot;
        Dravirel.RPG.Health health;

        void Start() {
            // Other clients never subscribe, so health stays null on them and no popups appear.
            if (!hasAuthority) return;
            // hook the takedamage event
            health = GetComponent<Dravirel.RPG.Health>();
            health.OnTakeDamage += ThrowPopup;
            health.OnTakeHeal += HealPopup;

        }

        public void HealPopup(float value, Dravirel.RPG.DamageType type, bool isCritical) {
            // Only heals in (0, 999999] show: 0, negative values and NaN are dropped, since any
            // comparison with NaN is false.
            if (!(value > 0 && value <= 999999)) return;
            GameObject damagePopup = LeanPool.Spawn(CombatUIConfig.Instance.healingDamagePopup, CombatUIConfig.Instance.IngameCanvas);
            // The one-unit upward offset places the popup above the pivot in world space.
            damagePopup.transform.position = new Vector3(pivot.position.x, pivot.position.y + 1, pivot.position.z);
            damagePopup.GetComponent<DamagePopup>().Initialize(value);
        }

        public void ThrowPopup(float value, Dravirel.RPG.DamageType damageType, bool isCritical) {
            // Show damage popup from network health
            GameObject damagePopup = null;
            // The critical check comes first, so a critical magic hit still uses the critical
            // prefab.
            if (isCritical) {
                damagePopup = LeanPool.Spawn(CombatUIConfig.Instance.criticalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
            } else {
                if (damageType == Dravirel.RPG.DamageType.Physic) {
                    damagePopup = LeanPool.Spawn(CombatUIConfig.Instance.physicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                }
                else {
                    damagePopup = LeanPool.Spawn(CombatUIConfig.Instance.magicalDamagePopup, CombatUIConfig.Instance.IngameCanvas);
                }
            }
            
            damagePopup.transform.position = new Vector3(pivot.position.x, pivot.position.y + 1, pivot.position.z);
            damagePopup.GetComponent<DamagePopup>().Initialize(value);
        }
    }
}
