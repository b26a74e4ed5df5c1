/*
 * Runs a pooled area-of-effect object through a timed cycle: Cast resets it, switches the area
 * off, schedules StartAOE after delayToActivateArea seconds and Despawn after duration seconds,
 * and builds a new PXInterval whose OnInterval calls DealDamage. Update evaluates that interval
 * every frame while the object is active. Each DealDamage briefly enables the HurtDamager and its
 * collider. When the HurtDamager raises OnHurt, OnHit spawns the pooled hit effect.
 */
using UnityEngine;
using Dravirel.RPG;
using Lean.Pool;
using Dravirel.Helpers;
using MoreMountains.Feedbacks;

namespace Dravirel.Misc {
    public class AOEController : MonoBehaviour {

        HurtDamager _hurtDamager;
        Collider2D _collider2D;
        public float duration = 10f;
        public float delayToActivateArea = 2f;
        public GameObject HITFx;

        public float interval = 1f;

        /// <summary>
        /// Null until the first Cast, which is why Update and Cast check for null.
        /// </summary>
        PXInterval _interval;

        [Header("Feedbacks")]
        public MMFeedbacks castFeedback;
        public MMFeedbacks startAOEFeedback;

        private void Start() {
            GetDependecies();
        }

        void Update() {
            if (gameObject.activeInHierarchy && _interval != null) {
                // Only Update evaluates the interval, so pulses happen only while this object is
                // active in the hierarchy.
                _interval.Evaluate();
            }
        }

        void GetDependecies() {
            if (_collider2D == null) {
                _collider2D = GetComponent<Collider2D>();
            }

            // OnHit is subscribed only when the reference is first fetched, so later Cast calls on
            // a reused pooled instance do not add the handler twice.
            if(_hurtDamager == null) {
                _hurtDamager = GetComponent<HurtDamager>();
                _hurtDamager.OnHurt += OnHit;
            }
        }

        void OnHit() {
            // The effect is spawned unparented at this object's position and goes back to the pool
            // after 5 s.
            var spawnedHit = LeanPool.Spawn(HITFx, transform.position, Quaternion.identity, null);
            LeanPool.Despawn(spawnedHit, 5f);

            ParticleSystem particles = spawnedHit.GetComponent<ParticleSystem>();
            AudioSource audioSource = spawnedHit.GetComponent<AudioSource>();

            if (particles != null) {
                particles.Play();
            }

            if (audioSource != null) {
                audioSource.Play();
            }
        }

        public void Despawn() {
            // Reached through the Invoke scheduled in Cast, so _interval has been set by then.
            _interval.StopInterval();

            DeactivateArea();
            LeanPool.Despawn(gameObject, 0f);
        }

        public void Cast() {
            // The despawn timer starts at Cast, so the damaging window is duration minus
            // delayToActivateArea: with the defaults 10 and 2, that is about 8 s.
            Invoke("Despawn", duration);

            GetDependecies();

            DeactivateArea();

            Invoke("StartAOE", delayToActivateArea);

            if (_interval != null) {
                // Detaching the old interval before replacing it stops a recast instance from also
                // reacting to a stale interval.
                _interval.StopInterval();
                _interval.OnInterval -= DealDamage;
            }

            _interval = new PXInterval(interval);
            _interval.OnInterval += DealDamage;

            if (castFeedback != null) {
                castFeedback?.PlayFeedbacks(true);
            }
        }

        public void StartAOE() {
            // The area switched on here stays on until the first pulse's scheduled DeactivateArea
            // turns it off.
            ActivateArea();

            _interval.StartInterval();

            if (startAOEFeedback != null) {
                startAOEFeedback?.PlayFeedbacks(true);
            }
        }

        public void ActivateArea() {
            _hurtDamager.enabled = true;
            _collider2D.enabled = true;
        }

        public void DeactivateArea() {
            _hurtDamager.enabled = false;
            _collider2D.enabled = false;
        }

        public void DealDamage() {
            ActivateArea();
            // Each pulse keeps the area live for 0.1 s, so with interval 1 the area is live for
            // about a tenth of each cycle.
            Invoke("DeactivateArea", 0.1f);
        }
    }
}
