/*
 * A pooled 2D projectile that stays inert until launched, then moves each physics step along a
 * stored direction and leaves play after reaching its hit limit or when its lifetime timer ends.
 * Init wires the hitbox's hit event and a lifetime timer. Launch enables the collider, starts the
 * timer and resets or mirrors the scale. For the caster, it also registers the main and secondary
 * hitboxes with HitboxManager under a per-launch name. Update ticks the timer and FixedUpdate sets
 * the velocity. Each hit counts toward maxHits, spawns impact FX and raises onHit, and
 * DestroyProjectile unregisters, resets state and despawns or destroys the object.
 */
using System;
using System.Collections;
using Lean.Pool;
using Dravirel.Helpers;
using Dravirel.RPG.Misc;
using UnityEngine;

namespace Dravirel.RPG
{
    using Time = UnityEngine.Time;
    public class Bullet : MonoBehaviour
    {
        public string skillName;
        /// <summary>
        /// HitboxManager key for the current launch; set only when launched as caster, and
        /// DestroyProjectile removes the hitboxes by this key.
        /// </summary>
        private string _tempName;
        
        public int maxHits = 1;
        public bool useGravity;
        /// <summary>
        /// Hits since the last launch; DestroyProjectile zeroes it so a respawned pooled bullet
        /// starts its count fresh.
        /// </summary>
        private int currentHits;

        private Rigidbody2D _rb2d;
        public Hitbox _hitbox;
        private Vector2 _direction;

        [SerializeField]
        private Collider2D _collider;

        public float speed;
        public bool launched;
        /// <summary>
        /// Lifetime in seconds, restarted on every Launch; when it runs out, OnTimerEnd despawns
        /// the bullet if it is still launched.
        /// </summary>
        public float maxTimeToDestruction = 6f;
        private PXTimer _bulletTimer;

        [Header("FX")]
        public GameObject projectileHit;

        public bool isCaster;

        private Vector3 origin;
        /// <summary>
        /// Seconds after ShootBoomerang before the horizontal direction reverses.
        /// </summary>
        public float timeToBommerang;

        public event System.Action onHit;

        public delegate void BoomerangFlipDelegate();
        public event BoomerangFlipDelegate OnBoomerangFlip;


        [Header("Secondary Hitbox")]
        public System.Collections.Generic.List<Hitbox> _secondaryHitboxes = new System.Collections.Generic.List<Hitbox>();

        public bool usePool = true;

        private void Awake()
        {
            Init();
        }

        /// <summary>
        /// Subscribes with +=, so a second call on the same object would deliver each hit and each
        /// timer end to the handlers twice.
        /// </summary>
        public void Init()
        {
            _rb2d = GetComponent<Rigidbody2D>();

            // A hitbox or collider assigned in the inspector wins; otherwise the component on this
            // object is used, and both must exist or the lines below throw.
            if (_hitbox == null)
            {
                _hitbox = GetComponent<Hitbox>();
            }

            if (_collider == null)
            {
                _collider = GetComponent<Collider2D>();
            }
            
            _hitbox.OnHitTarget += OnHit;

            // The collider starts off so a spawned but unlaunched bullet cannot touch anything;
            // Launch turns it on.
            _collider.enabled = false;
            
            _bulletTimer = new PXTimer();
            _bulletTimer.OnTimerEnd += OnTimerEnd;
        }

        /// <summary>
        /// The vector is used unnormalised and FixedUpdate multiplies it by speed, so (2,0) travels
        /// twice as fast as (1,0); this overload never mirrors the visuals.
        /// </summary>
        public void Launch(Vector2 direction, bool isCaster)
        {
            _collider.enabled = true;

            _direction = direction;
            launched = true;
            _bulletTimer.StartTimer(maxTimeToDestruction);

            // A pooled bullet may still carry the mirrored scale of an earlier leftward launch, so
            // scale is reset before any new flip.
            ResetFlip();
            
            if (isCaster)
            {
                // Adding the instance ID and Time.time makes each launch a separate hitbox group, so
                // two bullets of the same skill don't clash in HitboxManager.
                _tempName = skillName + GetInstanceID() + Time.time;
                HitboxManager.Instance.AddHitbox(_hitbox, _tempName);

                foreach (var hitbox in _secondaryHitboxes)
                {
                    HitboxManager.Instance.AddHitbox(hitbox, _tempName);
                }
            }

            // Launches with isCaster false skip HitboxManager registration entirely.
            this.isCaster = isCaster;
        }

        /// <summary>
        /// The sign picks the side: -1 gives direction (-1,0) plus a mirrored scale, while a value
        /// such as 3 would also triple the speed.
        /// </summary>
        public void Launch(int direction, bool isCaster)
        {
            _collider.enabled = true;

            _direction = new Vector2(direction, 0f);
            launched = true;
            _bulletTimer.StartTimer(maxTimeToDestruction);
            
            ResetFlip();

            if (direction < 0)
            {
                FlipParticleToLeft();
            }
            
            if (isCaster)
            {
                _tempName = skillName + GetInstanceID() + Time.time;
                HitboxManager.Instance.AddHitbox(_hitbox, _tempName);
            
                foreach (var hitbox in _secondaryHitboxes)
                {
                    HitboxManager.Instance.AddHitbox(hitbox, _tempName);
                }
            }

            this.isCaster = isCaster;
        }

        /// <summary>
        /// Launches horizontally, then a coroutine reverses the direction after timeToBommerang.
        /// </summary>
        public void ShootBoomerang(int direction, bool isCaster)
        {
            origin = transform.position;
            Launch(direction, isCaster);
            StartCoroutine(Boomerang(transform.position, direction));
        }

        /// <summary>
        /// After the wait the x direction is negated, e.g. 1 becomes (-1,0); the scale is not
        /// flipped, and only the caster raises OnBoomerangFlip.
        /// </summary>
        public IEnumerator Boomerang(Vector3 origin, float direction)
        {
            yield return new WaitForSeconds(timeToBommerang);

            _direction = new Vector2(-direction, 0f);

            if (isCaster)
            {
                OnBoomerangFlip?.Invoke();
            }
        }

        public void InjectCalculatorOnHitbox(IDamageCalculator calculator)
        {
            _hitbox.InjectCalculator(calculator);
        }

        private void FlipParticleToLeft()
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        void ResetFlip()
        {
            transform.localScale = new Vector3(1f, 1f, 1f);

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localScale = new Vector3(1f, 1f, 1f);
            }
        }

        /// <summary>
        /// The hit is counted first, which may already despawn the bullet; the FX and onHit still
        /// run afterwards in the same call.
        /// </summary>
        void OnHit(GameObject target)
        {
            CheckHitCount();
            
            ShowFX(target);

            onHit?.Invoke();
        }

        void CheckHitCount()
        {
            currentHits++;

            // With maxHits 1 the first hit ends the bullet, and 0 or a negative value behaves the
            // same.
            if (currentHits >= maxHits)
            {
                DestroyProjectile();
            }
        }

        void DestroyProjectile()
        {
            if (isCaster)
            {
                HitboxManager.Instance.RemoveHitbox(_tempName);
            }
            
            // Clears isCaster 0.15 s later, but only if the bullet has not been launched again, so
            // a quick relaunch keeps its new caster flag.
            Invoke("SetNoneAsCaster", 0.15f);
            
            _bulletTimer.ClearTimer();

            currentHits = 0;
            // Velocity is zeroed so the object does not keep drifting when next spawned from the
            // pool.
            _rb2d.velocity = Vector2.zero;
            launched = false;
            _collider.enabled = false;
            
            if (usePool)
            {
                LeanPool.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
            
            
        }

        void SetNoneAsCaster()
        {
            if (!launched) isCaster = false;
        }

        void OnTimerEnd()
        {
            if (launched)
            {
                DestroyProjectile();
            }
        }

        /// <summary>
        /// Spawns the impact prefab at the target's position; the prefab must carry an ImpactFX
        /// component or the Play call throws.
        /// </summary>
        void ShowFX(GameObject target)
        {
            GameObject hit = LeanPool.Spawn(projectileHit);
            hit.transform.position = target.transform.position;
            hit.GetComponent<ImpactFX>().Play();                         
        }

        /// <summary>
        /// The lifetime timer only advances through this per-frame Evaluate call.
        /// </summary>
        private void Update()
        {
            _bulletTimer.Evaluate();
        }

        public void FixedUpdate()
        {
            if (launched)
            {
                if (!useGravity)
                {
                    // Velocity is set, not added, each step: direction (1,0), speed 500 and
                    // fixedDeltaTime 0.02 give 10 units per second.
                    _rb2d.velocity = _direction * (speed * Time.fixedDeltaTime);
                }
                else
                {
                    // Any vertical component overrides both axes and cancels gravity's pull; a
                    // purely horizontal shot keeps the body's own y velocity, so it falls.
                    if (_direction.y != 0)
                    {
                        _rb2d.velocity = new Vector2(speed * _direction.x * Time.fixedDeltaTime, speed * _direction.y * Time.fixedDeltaTime);
   
                    }
                    else
                    {
                        _rb2d.velocity = new Vector2(speed * _direction.x * Time.fixedDeltaTime, _rb2d.velocity.y);
                    }
                }
            }

        }
    }
}
