/*
 * Applies an Attack through the owning Unit and announces it through three events; for projectiles
 * it also destroys the object after any call. Hitters subscribe ApplyDamage to their OnHit event,
 * so every accepted trigger contact ends here. While the owner is knockbacking, both the per-frame
 * check and ApplyDamage do nothing.
 */
using DG.Tweening;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DefinitiveCombat
{
    /// <summary>
    /// Serializable so a listener that takes a Vector2 can be wired in the Inspector.
    /// </summary>
    [System.Serializable]
    public class OnDamageEvent : UnityEvent<Vector2>
    {

    }
    public class NetworkDamager : MonoBehaviour
    {
        public Unit unit;
        public delegate void DamageDelegate();
        public event DamageDelegate onDamage;
        Collider2D _collider2D;

        Knockback knockback;

        public bool isProjectile = false;
        public UnityEvent OnDamage;
        public OnDamageEvent OnDamageWithTargetPosition;

        public void Start()
        {
            _collider2D = GetComponent<Collider2D>();
            knockback = unit.GetComponent<Knockback>();
        }
        public void Update()
        {
            if (unit == null)
                return;
            if (knockback != null)
            {
                if (knockback.isKnockbacking)
                    return;
            }

            // A dead player Unit that should despawn turns this damager off for good, so later
            // contacts reach ApplyDamage with enabled false and return.
            if (unit.dead && !unit.isNpc && unit.shouldHaveDespawner)
            {
                _collider2D.enabled = false;
                enabled = false;
            }
        }

        public void ApplyDamage(Attack attack)
        {
            if (!this.enabled)
                return;

            if (knockback != null)
            {
                if (knockback.isKnockbacking)
                    return;
            }

            if (attack.target.damageable != null)
            {
                // With no owner set, the attack's origin Unit applies the damage.
                if (unit == null)
                {
                    attack.origin.ApplyDamageOnSomeone(attack);
                }
                else
                {
                    unit.ApplyDamageOnSomeone(attack);
                }
                if (OnDamage != null)
                {
                    OnDamage.Invoke();
                }
                if (onDamage != null)
                {
                    onDamage();
                }
                if (OnDamageWithTargetPosition != null)
                {
                    if (attack.target != null)
                        OnDamageWithTargetPosition.Invoke(attack.target.transform.position);
                }
            }

            // This runs even when the target had no damageable, so any hit a projectile registers
            // ends it.
            if (isProjectile)
            {
                var audioSource = GetComponent<Combat.ProjectileAudioSource>();
                if (audioSource != null)
                {
                    audioSource.Instantiate();
                }
                GetComponent<Collider2D>().enabled = false;
                Destroy(GetComponent<Rigidbody2D>());
                Destroy(gameObject);
            }
        }
    }
}
