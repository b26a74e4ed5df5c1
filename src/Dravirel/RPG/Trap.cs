/*
 * Damages the player through IHurt by a percentage of max health. The damage is halved when the
 * player has Cigarin, optionally reduced by ArmorManager using the trap's level, and optionally
 * followed by a knockback away from the trap. Disable switches the trap off for two seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Dravirel.RPG
{
    public class Trap : MonoBehaviour, IHurt
    {
        public bool disable;
        public bool isLava;
        public float level = 15f;
        public float damageBasedOnHealthPercentage;
        public bool interceptedByArmor;
        
        public bool applyKnockback;
        public float knockbackForce = 18;

        /// <summary>
        /// A second call within two seconds schedules another TurnOn, but the first one still
        /// re-enables the trap two seconds after the first call.
        /// </summary>
        public void Disable()
        {
            disable = true;
            Invoke("TurnOn", 2);
        }

        public void TurnOn()
        {
            disable = false;
        }

        public void Hurt()
        {
            if (disable)
            {
                return;
            }

            if (isLava && Stats.Instance.immuneToLava)
            {
                return;
            }

            float damage = 0;

            if (Cigarin.Instance.hasCigarin)
            {
                // With max health 500 and damageBasedOnHealthPercentage 20, the damage is 100, or
                // 50 with Cigarin.
                damage = (Health.Instance.Max * damageBasedOnHealthPercentage / 100) / 2;
            }
            else
            {
                damage = (Health.Instance.Max * damageBasedOnHealthPercentage / 100);
            }

            if (!interceptedByArmor)
            {
                Health.Instance.Remove(damage, DamageType.Physic, true);
                
                if (applyKnockback)
                {
                    // A trap to the right of the player pushes in direction -1, and one to the
                    // left in direction 1.
                    Stats.Instance.GetComponent<PXKnockback>().ApplyKnockback(transform.position.x > Stats.Instance.transform.position.x ? -1 : 1, knockbackForce);
                }
                
                return;
            }
            // Armor reduction weighs the trap's level against the player's current level and
            // armor.
            var reducedDamage = ArmorManager.Instance.ReduceDamage(damage, Stats.Instance.armor.Current, level,
                Level.Instance.current);
            Health.Instance.Remove(reducedDamage, DamageType.Physic, true);
            
            if (applyKnockback)
            {
                Stats.Instance.GetComponent<PXKnockback>().ApplyKnockback(transform.position.x > Stats.Instance.transform.position.x ? -1 : 1, knockbackForce);
            }
        }

        public void SetDestruction(float time)
        {
            Destroy(gameObject, time);
        }
    }
}
