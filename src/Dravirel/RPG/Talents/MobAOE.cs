/*
 * Drives a pooled enemy area attack with PXTimers that advance only in Update. Cast resets every
 * timer and handler, then starts the delay, lifetime, particle and hitbox timers together, so each
 * duration counts from the same moment. When the delay ends, a tick interval starts that switches
 * the collider on briefly each tick; the collider is also enabled at once if applyFirstHit is set.
 * The hitbox timer stops the ticks, and the lifetime timer returns the object to the pool when
 * despawn is set. Each player hit reported by HurtDamager spawns a pooled impact effect at the
 * target.
 */
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using Dravirel.Time;
using UnityEngine;
using Lean.Pool;

namespace Dravirel.RPG.Talents
{
    public class MobAOE : MonoBehaviour
    {
        public float delay;
        public float particleDelay;
        public float hitboxTimeActive;
        public float timeActive;

        [Header("Timing")] public bool applyFirstHit = true;
        public bool despawn = true;
        public float tickRate = 1f;

        [Header("FX")] public ParticleSystem mainParticle;
        public MMFeedbacks onAOEStart;
        public GameObject AOEHit;

        /// <summary>
        /// HurtDamager and Collider2D must be on the same GameObject, since Awake uses both right
        /// away.
        /// </summary>
        private HurtDamager _hitbox; 
        private Collider2D _collider2D; 

        //Timers
        private PXTimer delayTimer;
        private PXTimer aoeTimer;
        private PXInterval aoeInterval;
        private PXTimer particleTimer;
        private PXTimer hitboxTimer;

        private void Awake()
        {
            _hitbox = GetComponent<HurtDamager>();
            _collider2D = GetComponent<Collider2D>();
            _collider2D.enabled = false;

            delayTimer = new PXTimer();
            aoeTimer = new PXTimer();
            // The interval takes tickRate once, here; a later tickRate change still alters the
            // pulse length in OnInterval but not the tick spacing.
            aoeInterval = new PXInterval(tickRate);
            particleTimer = new PXTimer();
            hitboxTimer = new PXTimer();
            
            // Subscribed once in Awake, which runs once per pooled instance, so reused objects
            // keep a single hit handler.
            _hitbox.OnHurtPlayer += OnHit;


            DeactivateCollider();
        }

        public void OnHit(GameObject target)
        {
            var obj = LeanPool.Spawn(AOEHit);
            obj.transform.position = target.transform.position;
            obj.GetComponent<ImpactFX>().Play();
        }


        /// <summary>
        /// Only resets the collider to off; timers are not touched until Cast.
        /// </summary>
        public void Init()
        {
            DeactivateCollider();
        }

        public void Cast()
        {
            if (mainParticle != null)
            {
                mainParticle.Stop(true);
            }

            DeactivateCollider();
            aoeInterval.StopInterval();

            delayTimer.ClearTimer();
            aoeTimer.ClearTimer();
            particleTimer.ClearTimer();
            hitboxTimer.ClearTimer();
            
            // Each pair first removes then adds the handler, so a reused pooled object never ends
            // up with the same handler twice.
            particleTimer.OnTimerEnd -= StartParticle;
            particleTimer.OnTimerEnd += StartParticle;

            delayTimer.OnTimerEnd -= StartAOE;
            delayTimer.OnTimerEnd += StartAOE;

            // EndAOE is always removed but re-added only when despawn is true, so changing despawn
            // between casts takes effect.
            aoeTimer.OnTimerEnd -= EndAOE;
            if (despawn) aoeTimer.OnTimerEnd += EndAOE;

            hitboxTimer.OnTimerEnd -= StopHitbox;
            hitboxTimer.OnTimerEnd += StopHitbox;
            
            
            // All timers start together. With delay 0.5, hitboxTimeActive 2 and timeActive 3,
            // ticks run from 0.5 s to 2 s and the object despawns at 3 s.
            delayTimer.StartTimer(delay);
            aoeTimer.StartTimer(timeActive);
            particleTimer.StartTimer(particleDelay);
            hitboxTimer.StartTimer(hitboxTimeActive);

            if (onAOEStart != null)
            {
                // The feedback is only initialized here; it plays when the particle timer ends.
                onAOEStart.Initialization();
            }
        }
        
        private void StartParticle()
        {
            if (onAOEStart != null)
            {
                onAOEStart.PlayFeedbacks(true);
            }
        }

        private void StartAOE()
        {
            aoeInterval.StartInterval();
            aoeInterval.OnInterval -= OnInterval;
            aoeInterval.OnInterval += OnInterval;
            // Without applyFirstHit, the first chance to hit comes at the first interval tick.
            if (applyFirstHit)
            {
                ActivateCollider();
            }
        }

        private void StopHitbox()
        {
            aoeInterval.StopInterval();
            DeactivateCollider();
        }
        private void EndAOE()
        {
            DeactivateCollider();
            LeanPool.Despawn(gameObject);
        }

        private void ActivateCollider()
        {
            _collider2D.enabled = true;
        }

        private void OnInterval()
        {
            ActivateCollider();
            // Each tick opens a window one tenth of tickRate long, so tickRate 1 gives 0.1 s of
            // contact every second.
            Invoke("DeactivateCollider", tickRate / 10);
        }

        private void DeactivateCollider()
        {
            _collider2D.enabled = false;
        }

        public void Update()
        {
            // Timers move only through these calls, so they pause whenever this component is not
            // updating.
            delayTimer.Evaluate();
            aoeTimer.Evaluate();
            aoeInterval.Evaluate();
            particleTimer.Evaluate();
            hitboxTimer.Evaluate();
        }


    }

}
