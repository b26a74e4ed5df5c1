/*
 * Area-of-effect trigger that, after a start delay, either enables its collider once or turns it
 * on for a single fixed step every frequency seconds. Only an instance flagged isServer turns
 * enemy contacts into Attacks, which go through OnHit to the NetworkDamager's ApplyDamage.
 */
using UnityEngine;
using Dravirel.DefinitiveCombat.Scriptable;

namespace Dravirel.DefinitiveCombat
{
    using Time = UnityEngine.Time;
    public class NetworkAreaHitter : MonoBehaviour
    {
        public event OnAttackDamage OnHit;
        public bool isOneShoot = false;
        bool hasShoot = false;

        public Scriptable.Skill skill;
        public Unit unit;
        public NetworkDamager networkDamager;

        public LayerMask whatIsEnemy;
        public bool turnOff = false;
        public float turnOffTime = 0;
        [Header("Time")]
        float lastDot = 0;
        public float frequency = 0;
        Collider2D _collider;
        public bool isServer = false;
        void Start()
        {
            _collider = GetComponent<Collider2D>();
            OnHit += networkDamager.ApplyDamage;
            _collider.enabled = false;
            turnOff = true;
            // The collider stays off and trigger callbacks are ignored until turnOffTime seconds
            // have passed.
            Invoke("TurnOnCollider", turnOffTime);
        }

        public void TurnOnCollider()
        {
            turnOff = false;
        }

        public void FixedUpdate()
        {
            if (turnOff)
                return;

            if (isOneShoot)
            {
                if (!hasShoot)
                {
                    _collider.enabled = true;
                    hasShoot = true;
                }
            }
            else
            {
                // lastDot starts at 0, so the first pulse comes on the first step after the delay;
                // with frequency 0.5, the next pulse waits until fixedTime exceeds that step's
                // time plus 0.5.
                if (Time.fixedTime > lastDot + frequency)
                {
                    _collider.enabled = true;
                    lastDot = Time.fixedTime;
                }
                else
                {
                    _collider.enabled = false;
                }
            }
        }
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (turnOff)
                return;
            // This is true when the other object's layer bit is already in the mask; for example,
            // layer 8 is bit 256.
            if (whatIsEnemy == (whatIsEnemy | (1 << other.gameObject.layer)) && isServer)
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
