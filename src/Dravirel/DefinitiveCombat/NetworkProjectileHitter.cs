/*
 * Projectile trigger bound by Launcher, which sets unit and isServer on the server copy. Every
 * instance counts enemy-layer contacts, with or without a Unit, and destroys itself at maxHit, but
 * only the server copy builds Attacks and raises OnHit toward the NetworkDamager.
 */
using UnityEngine;
using Dravirel.DefinitiveCombat.Scriptable;

namespace Dravirel.DefinitiveCombat
{
    public class NetworkProjectileHitter : MonoBehaviour
    {
        public event OnAttackDamage OnHit;
        public int currentHits = 0;
        public int maxHit = 1;
        public Scriptable.Skill skill;
        public Unit unit;
        public NetworkDamager networkDamager;

        public LayerMask whatIsEnemy;
        public bool turnOff = false;
        public bool isServer = false;

        void Start()
        {
            OnHit += networkDamager.ApplyDamage;
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (turnOff)
                return;
            if (whatIsEnemy == (whatIsEnemy | (1 << other.gameObject.layer)))
            {
                currentHits++;
                if (isServer)
                {
                    var go = other.gameObject;
                    var unit = other.GetComponent<Unit>();
                    if (unit)
                    {
                        Debug.LogWarning(this.unit);
                        Attack atk = new Attack(skill, this.unit, unit, Attack.IsLeftOfTheTarget(transform, go.transform));

                        if (OnHit != null)
                            OnHit(atk);
                    }
                }
                // With maxHit 1, the first enemy contact destroys the projectile; with 3, it
                // passes through two and ends on the third.
                if(currentHits >= maxHit)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
