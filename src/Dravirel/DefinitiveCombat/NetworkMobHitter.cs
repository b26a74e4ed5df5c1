/*
 * Melee trigger for mobs: the attacker Unit is read from the assigned NetworkIdentity. Each entry
 * by an enemy-layer object that carries a Unit builds an Attack and passes it through OnHit to the
 * NetworkDamager. No server or authority check is made, so it acts wherever the trigger fires.
 */
using UnityEngine;
using Mirror;
using Dravirel.DefinitiveCombat.Scriptable;
using Random = UnityEngine.Random;

namespace Dravirel.DefinitiveCombat
{
    public class NetworkMobHitter : NetworkBehaviour
    {
        public event OnAttackDamage OnHit;
        public NetworkIdentity identity;
        public Scriptable.Skill skill;
        Unit unit;
        public NetworkDamager networkDamager;

        public LayerMask whatIsEnemy;
        public bool turnOff = false;

        void Start()
        {
            unit = identity.GetComponent<Unit>();
            OnHit += networkDamager.ApplyDamage;
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (turnOff)
                return;
            if (whatIsEnemy == (whatIsEnemy | (1 << other.gameObject.layer)))
            {
                var go = other.gameObject;
                var unit = other.GetComponent<Unit>();
                if (unit)
                {
                    Attack atk = new Attack(skill, this.unit, unit, Attack.IsLeftOfTheTarget(transform, go.transform));

                    if (OnHit != null)
                        OnHit(atk);
                }
            }
        }
    }
}
