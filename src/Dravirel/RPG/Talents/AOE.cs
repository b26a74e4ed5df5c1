/*
 * Runs a timed area-of-effect hitbox. Cast resets and starts four timers and an interval, and
 * Update advances them each frame: one delays the damage ticks, one delays the start feedback, one
 * closes the damage window and one ends the object's lifetime. Each tick turns the 2D collider on
 * briefly so the attached Hitbox can strike, and every hit spawns a pooled impact effect at the
 * target. Init registers the Hitbox with HitboxManager, and EndAOE unregisters it and then
 * despawns or destroys the object.
 */
using Lean.Pool;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.RPG.Misc;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    using Time = UnityEngine.Time;
    public class AOE : MonoBehaviour
    {
        public string skillName;

        [Header("Hitbox Manager")]
        public bool useLeanPool = true;

        [Header("Timing")]
        public bool applyFirstHit = true;
        /// <summary>
        /// When false, Cast never attaches EndAOE to aoeTimer, so this component never unregisters,
        /// despawns or destroys the object.
        /// </summary>
        public bool despawn = true;
        /// <summary>
        /// Read in two places: Awake passes it to aoeInterval as the tick period, and OnInterval
        /// reads it again for each collider window, so a change after Awake alters the window but
        /// not the period.
        /// </summary>
        public float tickRate = 1f;
        public float delay = 0f;
        public float particleDelay = 0f;
        public float hitboxTimeActive = 0f;
        public float timeActive = 0f;

        [Header("FX")]

        public ParticleSystem mainParticle;

        public MMFeedbacks onAOEStart;

        public GameObject AOEHit;

        private string tempName;

        private Hitbox _hitbox;
        private Collider2D _collider2D;

        public bool isCaster = false;

        private PXTimer delayTimer;
        private PXTimer aoeTimer;
        private PXInterval aoeInterval;

        private PXTimer particleTimer;
        private PXTimer hitboxTimer;


        private void Awake()
        {
            _hitbox = GetComponent<Hitbox>();
            _collider2D = GetComponent<Collider2D>();
            // The collider stays off outside ticks, and OnInterval is the only place that turns it
            // on.
            _collider2D.enabled = false;

            delayTimer = new();
            aoeTimer = new();
            aoeInterval = new(tickRate);

            particleTimer = new();
            hitboxTimer = new();

            _hitbox.OnHitTarget += OnHit;

            DeactivateCollider();
        }

        public void OnHit(GameObject target)
        {
            var clone = LeanPool.Spawn(AOEHit);
            clone.transform.position = target.transform.position;
            clone.GetComponent< ImpactFX >().Play();
        }

        public void Init()
        {
            DeactivateCollider();
            isCaster = true;

            // Appending the instance ID and Time.time keeps the key distinct when several casts of
            // the same skill are registered, and EndAOE removes the hitbox under this same key.
            tempName = skillName + GetInstanceID() + Time.time;
            HitboxManager.Instance.AddHitbox(_hitbox,tempName);
        }

        /// <summary>
        /// Can run again on a pooled or still-running object: the collider and every timer are
        /// reset, and each handler is removed before it is added, so repeated casts never attach a
        /// handler twice.
        /// </summary>
        public void Cast()
        {
            if(mainParticle != null)
            {
                mainParticle.Stop(true);
            }

            DeactivateCollider();

            aoeInterval.StopInterval();
            delayTimer.ClearTimer();
            aoeTimer.ClearTimer();
            particleTimer.ClearTimer();
            hitboxTimer.ClearTimer();

            particleTimer.OnTimerEnd -= StartParticle;
            particleTimer.OnTimerEnd += StartParticle;

            delayTimer.OnTimerEnd -= StartAOE;
            delayTimer.OnTimerEnd += StartAOE;

            aoeTimer.OnTimerEnd -= EndAOE;

            // EndAOE is removed above in every case and re-attached only when despawn is set, so a
            // change to despawn takes effect on the next Cast.
            if(despawn)
            {
                aoeTimer.OnTimerEnd += EndAOE;
            }

            hitboxTimer.OnTimerEnd -= StopHitbox;
            hitboxTimer.OnTimerEnd += StopHitbox;
            
            delayTimer.StartTimer(delay);
            aoeTimer.StartTimer(timeActive);
            particleTimer.StartTimer(particleDelay);
            hitboxTimer.StartTimer(hitboxTimeActive);
      
            if (onAOEStart != null)
            {
                onAOEStart.Initialization();
            }
        }

        private void StartParticle()
        {
            if (onAOEStart != null)
            {
                onAOEStart.PlayFeedbacks(isCaster);
            }
        }

        private void StartAOE()
        {
            aoeInterval.StartInterval();
            aoeInterval.OnInterval -= OnInterval;
            aoeInterval.OnInterval += OnInterval;

            if(applyFirstHit)
            {
                OnInterval();
            }
        }

        /// <summary>
        /// Ends damage early without ending the object: ticking stops and the collider goes off,
        /// while the object remains until EndAOE.
        /// </summary>
        private void StopHitbox()
        {
            aoeInterval.StopInterval();
            DeactivateCollider();
        }

        private void EndAOE()
        {
            // Only a caster copy registered a key, and clearing isCaster first stops a second
            // EndAOE from removing it again.
            if(isCaster)
            {
                isCaster = false;
                HitboxManager.Instance.RemoveHitbox(tempName);
            }

            DeactivateCollider();
            //Destroy
            if(useLeanPool)
            {
                LeanPool.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }    
        }

        private void ActivateCollider()
        {
            _collider2D.enabled = true;
        }

        private void OnInterval()
        {
            ActivateCollider();
            // Each tick leaves the collider on for a tenth of tickRate, for example 0.1 s when
            // tickRate is 1.
            Invoke(nameof(DeactivateCollider), tickRate / 10f);
        }

        private void DeactivateCollider()
        {
            _collider2D.enabled = false;
        }

        public void Update()
        {
            delayTimer.Evaluate();
            aoeTimer.Evaluate();
            aoeInterval.Evaluate();

            particleTimer.Evaluate();
            hitboxTimer.Evaluate();
        }
    }
}
