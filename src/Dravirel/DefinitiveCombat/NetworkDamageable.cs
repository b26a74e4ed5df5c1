/*
 * Entry point for damage to a Unit. Hit drops the attack if the Unit is dead, immune or disabled.
 * Otherwise it sends only the skill ID, the side and the attacker's identity to the server, which
 * rebuilds the Attack from GlobalSkillManager, lowers the synced HP by its final damage and adds
 * the skill's buffs. HitRPC instead applies an already computed damage value and buffs, using a
 * snapshot of the caster's stats.
 */
using Mirror;
using UnityEngine;
using Dravirel.Singletons;
using Dravirel.Combat;

namespace Dravirel.DefinitiveCombat
{
    public class NetworkDamageable : NetworkBehaviour
    {
        Unit _unit;
        public bool disabled;


        void Start()
        {
            _unit = GetComponent<Unit>();
        }

        public void Hit(Attack attack)
        {
            if (_unit.dead)
                return;

            if (_unit.immune)
                return;

            if (disabled)
                return;

            CmdHit(attack.skill.ID, attack.isLeftOfTheTarget, attack.origin.identity);
        }

        [Command]
        public void CmdHit(string skillId, bool isLeftOfTheTarget, NetworkIdentity origin)
        {
            // The server recomputes the Attack here, so damage comes from the server's view of the
            // origin Unit and this Unit.
            Attack attack = new Attack(GlobalSkillManager.Get(skillId), origin.GetComponent<Unit>(), _unit, isLeftOfTheTarget);
            _unit.NetworkcurrentHp -= attack.finalDamage;
            for (int i = 0; i < attack.skill.buffs.Count; i++)
            {
                var buff = attack.skill.buffs[i];
                _unit.AddBuff(buff, buff.syncOnNetwork);
            }
            Debug.LogWarning("BIRINA");
        }
        public void HitRPC(string skillId, float damage, bool isLeftOfTheTarget,Element element, FactionKind faction,
            float currentHp, float currentArmor, float currentCritical, float currentMana, float currentAttackSpeed, float currentFishingPower, float currentGatheringPower, float currentMagicArmor, float currentMoveSpeed)
        {
            Scriptable.Skill skill = GlobalSkillManager.Get(skillId);
            // An unknown skill ID leaves HP and buffs untouched.
            if (skill != null)
            {
                // The unit from AccessUtility.MockUnit is filled with the passed stat values and
                // handed to AddBuff as its second argument, in place of a live caster.
                Unit u = AccessUtility.MockUnit;
                u.NetworkcurrentHp = currentHp;
                u.currentArmor = currentArmor;
                u.currentCritical = currentCritical;
                u.NetworkcurrentMana = currentMana;
                u.currentAttackSpeed = currentAttackSpeed;
                u.currentFishingPower = currentFishingPower;
                u.currentGatheringPower = currentGatheringPower;
                u.currentMagicArmor = currentMagicArmor;
                u.currentMoveSpeed = currentMoveSpeed;

                _unit.NetworkcurrentHp -= damage;
                for (int i = 0; i < skill.buffs.Count; i++)
                {
                    var buff = skill.buffs[i];
                    _unit.AddBuff(buff, u, false);
                }
            }
        }
    }
}
