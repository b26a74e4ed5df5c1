/*
 * Shared hero combat state: attack and skill flags set by skill components, plus an overridable
 * CancelAttack hook.
 */
using Mirror;

namespace Dravirel.Combat.Hero
{
    public abstract class HeroCombat : NetworkBehaviour
    {
        public bool isAttacking;
        public bool isAirAttacking;
        public bool castingSkills;
        public bool skilling;

        public virtual void CancelAttack()
        {

        }
    }
}
