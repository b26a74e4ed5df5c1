using UnityEngine;

using Dravirel.DefinitiveCombat.Scriptable;

namespace Dravirel.DefinitiveCombat {
    /// <summary>
    /// One hit from origin to target, with damage fixed when the hit is created.
    /// </summary>
    public class Attack {
        /// <summary>
        /// Skill that describes the Attack Sampled from a monobehaviour that references a Scriptable Object
        /// </summary>
        public Scriptable.Skill skill;

        /// <summary>
        /// Origin of the Attack
        /// </summary>
        public Unit origin;

        /// <summary>
        /// Target of the Attack
        /// </summary>
        public Unit target;

        /// <summary>
        /// DAMAGE!!
        /// </summary>
        public float finalDamage;

        /// <summary>
        /// Used to detrmine to Target to Origin Direction Target
        /// </summary>
        public bool isLeftOfTheTarget;

        public Attack(Scriptable.Skill skill, Unit origin, Unit target, bool isLeftOfTheTarget) {
            this.skill = skill;
            this.origin = origin;
            this.target = target;

            // Damage is computed once from the origin's stats now; later stat changes do not alter
            // this hit.
            this.finalDamage = skill.CalcDamageBasedOnUnit(this.origin);
            this.isLeftOfTheTarget = isLeftOfTheTarget;
        }

        /// <summary>
        /// Equal x counts as not left of the target.
        /// </summary>
        public static bool IsLeftOfTheTarget(Transform origin, Transform target) {
            return (origin.transform.position.x < target.transform.position.x);
        }
    }
}
