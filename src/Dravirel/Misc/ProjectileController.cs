/*
 * A pooled 2D projectile driven by a stored direction and speed. Shoot arms a lifetime despawn,
 * resets the hit count and sets the aim. FixedUpdate rewrites the velocity every physics step and
 * returns the object to the pool once hits reach maxHits. Each hit reported by HurtDamager plays
 * pooled effects. In boomerang mode the projectile flies out and returns to its origin after a
 * delay, or sooner and faster on first ground contact.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.Misc
{
    using Time = UnityEngine.Time;
    public class ProjectileController : MonoBehaviour
    {
        public float timeAlive = 10f;
        public int maxHits = 1;
        public int currentHits = 1;
    
        private HurtDamager _hurtDamager;
        private Rigidbody2D _rb2d;
        private Collider2D _collider2D;

        private Vector3 _direction;
        private Vector2 _speed;

        public GameObject HITFx;

        public Vector3 origin;
        public Vector2 defaultSpeed;

        public bool isBommerang;
        private bool boomerangCheckOn = false;
        public RangeSensor2D boomerangGroundCheck;
        public bool groundBoosted;
        public float timeToBoomerang = 4f;
        public float groundBoostMultiplier = 4f;
        Coroutine boomerangRoutine;
    
        private void Start()
        {
            GetDependecies();

            if (isBommerang && boomerangGroundCheck != null)
            {
                boomerangGroundCheck.OnDetected.AddListener(OnHitGround);
            }
          
        }

        void OnHitGround(GameObject ground, Sensor sensor)
        {
            if (!groundBoosted)
            {
                groundBoosted = true;
                // Stops the timed return so that only one return is issued.
                StopCoroutine(boomerangRoutine);
                // Heads back to the origin at speed × groundBoostMultiplier, for example (200,
                // 200) × 4 = (800, 800).
                Shoot(transform.position, origin, defaultSpeed * groundBoostMultiplier);
            }

        }

        private void GetDependecies()
        {
            if (_rb2d == null)
            {
                _rb2d = GetComponent<Rigidbody2D>();
            }

            if (_collider2D == null)
            {
                _collider2D = GetComponent<Collider2D>();
            }

            if (_hurtDamager == null)
            {
                _hurtDamager = GetComponent<HurtDamager>();
                _hurtDamager.OnHurt += OnHit;
            }
        }

        private void OnHit()
        {
            currentHits++;
            var poolObject = Lean.Pool.LeanPool.Spawn(HITFx, transform.position, Quaternion.identity);
            Lean.Pool.LeanPool.Despawn(poolObject, 5f);


            var particleSystem = poolObject.GetComponent<ParticleSystem>();
            var audioSource = poolObject.GetComponent<AudioSource>();
            
            if (particleSystem != null)
            {
                particleSystem.Play();
            }

            if (audioSource != null)
            {
                audioSource.Play();
            }
        }

        private void FixedUpdate()
        {
            // The multiplication is per component. For example, direction (0.6, 0.8), speed (500,
            // 500) and a 0.02 s step give velocity (6, 8).
            _rb2d.velocity = _direction * _speed * Time.fixedDeltaTime;
            // Until Shoot resets it, currentHits keeps its default of 1, which already meets a
            // maxHits of 1.
            if (gameObject.activeInHierarchy && currentHits >= maxHits)
            {
                // Cancels the lifetime timer so the pooled object is not despawned a second time
                // after it is reused.
                CancelInvoke("Despawn");
                Lean.Pool.LeanPool.Despawn(this.gameObject, 0f);
            }
        }

        public void Despawn()
        {
            Lean.Pool.LeanPool.Despawn(this.gameObject, 0f);
        }

        public void Shoot(Vector3 origin, Vector3 target, Vector2 speed)
        {
            
            // Replaces any pending lifetime timer from an earlier use of this pooled object.
            CancelInvoke("Despawn");
            Invoke("Despawn", timeAlive);
            
            currentHits = 0;
            
            GetDependecies();
            _rb2d.velocity = Vector2.zero;
            _direction = (target - origin).normalized;
            _speed = speed;

            var v = transform.localScale;
            // Mathf.Sign returns 1 for zero, so only a leftward shot flips the sprite to -1.
            v.x = 1 * Mathf.Sign(_direction.x);
            transform.localScale = v;

            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var vv = child.localScale;
                v.x = 1 * Mathf.Sign(_direction.x);
                child.localScale = vv;
            }
        }
        
        public void Shoot(Vector2 speed)
        {
            CancelInvoke("Despawn");
            Invoke("Despawn", timeAlive);
            
            currentHits = 0;
            GetDependecies();
            _rb2d.velocity = Vector2.zero;
            _speed = speed;
            // With direction (1, 1, 1) the speed vector alone sets the velocity. For example,
            // (-300, 0) gives (-6, 0) at a 0.02 s step.
            _direction = new Vector3(1,1,1);
        }

        public void ShootBoomerang(Vector3 origin, Vector3 target, Vector2 speed)
        {
            groundBoosted = false;
            boomerangCheckOn = false;
            defaultSpeed = speed;
            this.origin = origin;
            Shoot(origin, target, speed);
            // The handle is kept so OnHitGround can stop the timed return.
            boomerangRoutine = StartCoroutine(Boomerang(origin, speed));
        }

        public IEnumerator Boomerang(Vector3 origin, Vector2 speed)
        {
            yield return new WaitForSeconds(timeToBoomerang);


            // Returns from wherever the projectile is now, boosted if it has already touched
            // ground.
            Shoot(transform.position, origin, groundBoosted ? speed * groundBoostMultiplier : speed);
        }
    }
}
