/*
 * Trigger hitter for a Unit reached through a NetworkIdentity, which hits either on entry or, when
 * onStay is set, continuously while overlapping. isServer picks the side that resolves hits: the
 * server copy of that identity, or the client with authority over it. Accepted contacts with
 * enemy-layer Units become Attacks sent through OnHit to the NetworkDamager, and nothing is hit
 * once the owner Unit is dead.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Dravirel.DefinitiveCombat.Scriptable;

namespace Dravirel.DefinitiveCombat
{
    using Time = UnityEngine.Time;
    public class NetworkSimpleHitter : MonoBehaviour
    {
        public event OnAttackDamage OnHit;
        public bool isServer = false;
        public NetworkIdentity identity;
        public Scriptable.Skill skill;
        Unit unit;
        public NetworkDamager networkDamager;

        public LayerMask whatIsEnemy;
        public bool turnOff = false;
        [Header("Stay")]
        public bool onStay;
        /// <summary>
        /// Minimum seconds between stay hits on the same target; each target keeps its own timer.
        /// </summary>
        private float hitRate = 0.8f;
        public float lastHit = 0;
        /// <summary>
        /// Keyed by target Unit, this holds the Time.time of that target's last stay hit.
        /// </summary>
        private Dictionary<Unit, float> lastHits = new Dictionary<Unit, float>();

        void Start()
        {
            unit = identity.GetComponent<Unit>();
            OnHit += networkDamager.ApplyDamage;
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Entry and stay modes exclude each other, so only one of the two callbacks ever
            // builds Attacks.
            if (onStay)
                return;

            if (unit.dead)
                return;

            bool hasHitAuthority = false;

            if (isServer)
            {
                hasHitAuthority = identity.isServer;
            }
            else
            {
                hasHitAuthority = identity.hasAuthority;
            }

            if (hasHitAuthority)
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

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!onStay)
                return;

            if (unit.dead)
                return;

            bool hasHitAuthority = false;
            if (isServer)
            {
                hasHitAuthority = identity.isServer;
            }
            else
            {
                hasHitAuthority = identity.hasAuthority;
            }

            if (hasHitAuthority)
            {
                if (turnOff)
                    return;

                if (whatIsEnemy == (whatIsEnemy | (1 << other.gameObject.layer)))
                {
                    var go = other.gameObject;
                    var unit = other.GetComponent<Unit>();
                    if (unit)
                    {
                        float last;
                        // A target hit at Time.time 1.0 is skipped until 1.8, and a target not yet
                        // in the dictionary is hit at once.
                        if (lastHits.TryGetValue(unit, out last) && Time.time < last + hitRate)
                        {
                            return;
                        }
                        lastHits[unit] = Time.time;
                        // lastHit records the latest stay hit on any target and gates nothing
                        // here.
                        lastHit = Time.time;
                        Attack atk = new Attack(skill, this.unit, unit, Attack.IsLeftOfTheTarget(transform, go.transform));

                        if (OnHit != null)
                            OnHit(atk);
                    }
                }
            }
        }
    }
}
