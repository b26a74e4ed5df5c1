/*
 * Holds attack data: a base damage scaled by a multiplier, and for melee attacks a list of 2D rays
 * that probe for hits from an offset origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Noyah.Combat
{
    public abstract class Attack
    {
        public float damage;
        public float multiplier;

        public Attack(float damage, float multiplier)
        {
            this.damage = damage;
            this.multiplier = multiplier;
        }

        /// <summary>
        /// Product of the two: damage 10 with multiplier 1.5 gives 15.
        /// </summary>
        public float totalDamage()
        {
            return damage * multiplier;
        }
    }

    public class AttackMelee : Attack
    {
        /// <summary>
        /// The constructor replaces this list with the one passed in.
        /// </summary>
        public List<CombatRay> combatRays = new List<CombatRay>();

        public AttackMelee(float damage, float multiplier, List<CombatRay> combatRays) : base(damage, multiplier)
        {
            this.combatRays = combatRays;
        }
    }

    public class CombatRay
    {
        public LayerMask mask;
        public float distance = 1.0f;
        public Vector2 centerDistance = Vector2.zero;

        public CombatRay(float distance, Vector2 centerDistance, LayerMask mask)
        {
            this.distance = distance;
            this.centerDistance = centerDistance;
            this.mask = mask;
        }

        /// <summary>
        /// Leaves centerDistance at zero and mask at its default value.
        /// </summary>
        public CombatRay(float distance)
        {
            this.distance = distance;
        }

        /// <summary>
        /// Casts from origin plus centerDistance for distance units. With useMask false the mask is
        /// ignored and Physics2D's default raycast layers apply.
        /// </summary>
        public RaycastHit2D Fire(Vector2 origin, Vector2 direction, bool useMask = true)
        {
            if(useMask)
                return Physics2D.Raycast(origin + centerDistance, direction, distance, mask);

            return Physics2D.Raycast(origin + centerDistance, direction, distance);
        }
    }
}
