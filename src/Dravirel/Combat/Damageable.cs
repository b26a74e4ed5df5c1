/*
 * Tracks an object's health, takes hits and raises hit, death and heal events. When a Unit sits on
 * the same object, its hp and currentHp are copied here every frame and damage is written back
 * through it. An optional immunity window after each hit blocks further hits until it runs out.
 * currentHealthPoints is also sent to other clients through Photon.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Combat
{
    using Time = UnityEngine.Time;
    public class Damageable : MonoBehaviour, IPunObservable
    {
        [Header("Main Config")]
        public float healthPoints = 100;

        /// <summary>
        /// Copied from the Unit each frame when one is present; this is the value serialized over
        /// the network.
        /// </summary>
        public float currentHealthPoints;
        public bool dead;

        //Events
        [Header("Damage Events")]
        public HitEvent onHit;

        public HitEvent onDeath;
        public HitEvent onHeal;

        [SerializeField]
        private float _immunityTime;

        [SerializeField]
        public bool isImmune;

        [SerializeField]
        private UnityEvent OnImmunityEnter;

        [SerializeField]
        private UnityEvent OnImmunityExit;

        /// <summary>
        /// Turns the immunity window on; without it, hits never make the object immune.
        /// </summary>
        [SerializeField]
        private bool _immunityActive;

        private float _lastHitTime;
        /// <summary>
        /// When true, hits are ignored once health is zero or less; entering immunity sets it and
        /// leaving immunity clears it.
        /// </summary>
        public bool lockHitAfterDie = true;

        //References..
        public bool turnOffColliderWhenDie;

        private Collider2D col2d;
        private Unit unit;

        public void Start()
        {
            col2d = GetComponent<Collider2D>();
            unit = GetComponent<Unit>();

            if (unit != null)
            {
                currentHealthPoints = unit.currentHp;
                healthPoints = unit.hp;
            }

            // This runs last, so the object starts at healthPoints, its full health, not at the
            // Unit's currentHp.
            currentHealthPoints = healthPoints;
        }

        private void Update()
        {
            // With a Unit attached, this per-frame copy also replaces any value received from the
            // network.
            if (unit != null)
            {
                currentHealthPoints = unit.currentHp;
                healthPoints = unit.hp;
            }

            if (_immunityActive)
                Immunity();
        }

        private void Immunity()
        {
            // Immunity ends _immunityTime seconds after the last hit: a hit at 10.0 s with 0.5 s
            // exits at 10.5 s or later.
            if (Time.time >= _lastHitTime + _immunityTime && isImmune)
            {
                if (OnImmunityExit != null)
                    OnImmunityExit.Invoke();

                lockHitAfterDie = false;
                isImmune = false;
            }
        }

        /// <summary>
        /// Call this a hit! Here the dead state is checked and then treated its state
        /// accordinlgy
        /// </summary>
        /// <param name="damage"> </param>
        public void Hit(float damage, GameObject attacker)
        {
            // The checks run in order: dead, immune, then no health left while locked; any of them
            // drops the hit without raising events.
            if (dead)
                return;

            if (isImmune)
                return;

            if (lockHitAfterDie && currentHealthPoints <= 0)
                return;

            DecreaseHP(damage);
            _lastHitTime = Time.time;

            if (onHit != null)
                onHit.Invoke(damage, attacker);

            // Only the first hit starts immunity; later hits are blocked above until Immunity
            // clears the flag.
            if (_immunityActive)
            {
                if (isImmune == false)
                {
                    if (OnImmunityEnter != null)
                        OnImmunityEnter.Invoke();

                    lockHitAfterDie = true;
                    isImmune = true;
                }
            }
        }

        /// <summary>
        /// Uses the same checks, damage and immunity handling as the other overload, but raises no
        /// onHit.
        /// </summary>
        public void Hit(float damage, bool isLeftSide)
        {
            if (dead)
                return;

            if (isImmune)
                return;

            if (lockHitAfterDie && currentHealthPoints <= 0)
                return;

            DecreaseHP(damage);
            _lastHitTime = Time.time;

            if (_immunityActive)
            {
                if (isImmune == false)
                {
                    if (OnImmunityEnter != null)
                        OnImmunityEnter.Invoke();

                    lockHitAfterDie = true;
                    isImmune = true;
                }
            }
        }

        /// <summary>
        /// Dicrease HP from hit rules and die if reach zero..
        /// </summary>
        /// <param name="damage"> </param>
        private void DecreaseHP(float damage)
        {
            // Damage reaches health only through the Unit's NetworkcurrentHp; with no Unit
            // attached, nothing changes and no death follows.
            if (unit != null)
            {
                unit.NetworkcurrentHp -= damage;

                if (unit.currentHp <= 0)
                {
                    Death();
                }
            }
        }

        /// <summary>
        /// Skips the dead, immunity and lock checks that Hit applies.
        /// </summary>
        public void InstantDeath()
        {
            currentHealthPoints = 0;
            Death();
        }

        /// <summary>
        /// SHOULD be called after decreaseHP... but only dies after checking for life before.
        /// </summary>
        private void Death()
        {
            // Runs once: dead is set on the first pass, and only when onDeath is assigned; the
            // collider goes off before the listeners run.
            if (dead == false)
            {
                if (onDeath != null)
                {
                    if (turnOffColliderWhenDie == true)
                        col2d.enabled = false;

                    dead = true;
                    onDeath.Invoke(0, null);
                }
            }
        }

        /// <summary>
        /// To reset should be the Spawn() func or Heal.. (first just put here, second only want to reset the Hp)
        /// </summary>
        public void ResetHealthPoints()
        {
            currentHealthPoints = healthPoints;
        }

        public void SimulateHit()
        {
            Debug.Log("Hit simulado!");

            Hit(1, gameObject);
        }

        /// <summary>
        /// Clears dead, refills to healthPoints, writes that value to the Unit and raises onHeal
        /// with it.
        /// </summary>
        public void Heal()
        {
            dead = false;
            ResetHealthPoints();
            if (unit != null)
                unit.NetworkcurrentHp = healthPoints;
            onHeal.Invoke(healthPoints, this.gameObject);
        }

        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // The owner sends currentHealthPoints; other clients overwrite theirs with the
            // received float.
            if (stream.IsWriting)
            {
                stream.SendNext(currentHealthPoints);
            }
            else
            {
                //Network player, receive and apply values.
                this.currentHealthPoints = (float)stream.ReceiveNext();
            }
        }
    }
}
