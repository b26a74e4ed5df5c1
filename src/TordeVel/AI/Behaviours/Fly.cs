/*
 * Flying enemy whose movement runs only on the server. It wanders along a random diagonal,
 * switching every few seconds, until DetectTarget hands it a target; it then heads toward that
 * target until the target is gone. Update picks directions and facing, while FixedUpdate turns
 * them into velocity, so both halves of Wandering and Aggroing must run. Damage and death arrive
 * as events from the Unit component, and each is echoed to clients by a ClientRpc that fires
 * UnityEvents there. Dying is terminal: server methods check it and return, and the object is
 * despawned after deadTime.
 */
using UnityEngine;
using UnityEngine.Events;
using Dravirel.DefinitiveCombat;

using Mirror;

namespace TordeVel.AI.Behaviours {
    public class Fly : NetworkBehaviour {
        public bool    facingRight;
        public Vector2 speed = new Vector2(0f, 0f);

        public               Transform target;
        public               FlyState  state;
        private              float     lastWanderChange;
        public               bool      isKnockbacking;
        private Knockback _knockback;

        private Rigidbody2D rb2d;
        private Transform   _transform;

        [Header("Wandering")] public Vector2 wanderDir = new Vector2(0f, 0f);
        public float                         timeToChangeWanderDir = 4f;

        [Header("Aggro")] public Vector2 aggroDir = new Vector2(0.0f, 0.0f);

        [Header("Knockback")]     // in case this have an animation on damage, the time
        public bool  hasDamageAnim;
        private Animator _animator;
        public  float    damageAnimTime = 0.5f;

        public float time = 0.5f;
        public float magnitude = 10f;

        [Header("Dead")] public float deadTime = 1f;

        private Unit _unit;

        [Header("Events")] public UnityEvent OnDeath;
        public UnityEvent OnHit;
        public UnityEvent OnAggro;

        private Collider2D _collider2D;

        public string targetName;

        private float variation = 15f;
        private float choosenVariation;

        public void Start() {
            rb2d = GetComponent<Rigidbody2D>();
            _collider2D = GetComponent<Collider2D>();

            if (!isServer) {
                // Clients make the body kinematic so local physics does not move it, then skip the
                // rest of setup. _unit, _animator and _knockback therefore stay null on clients.
                rb2d.isKinematic = true;
                return;
            }
            _animator = GetComponent<Animator>();
            _knockback = GetComponent<Knockback>();
            _unit = GetComponent<Unit>();

            ChooseDir();
            _transform = transform;

            // Subscribed on the server only, so Death and Hitted run there and reach clients
            // through the Rpc methods.
            _unit.OnDead      += Death;
            _unit.OnTakeDamage += Hitted;

            // Example: moveSpeed 100 and a roll of -7 give speed.x 93. Only x is used, and it
            // drives both axes of wandering and aggro.
            choosenVariation = Random.Range(-variation, variation);
            speed.x = _unit.moveSpeed + choosenVariation;
        }

        public void Hitted() {
            if (hasDamageAnim) {
                // The damage bool is set only if layer 0 is not already in the Damage state, so a
                // hit during the animation does not restart it. DisableDamage clears the bool
                // after damageAnimTime seconds.
                if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Damage")) {
                    _animator.SetBool("Damage", true);
                    Invoke(nameof(DisableDamage), damageAnimTime);
                }    
            }

            RpcOnHit();
        }

        public void DisableDamage() {
            _animator.SetBool("Damage", false);
        }

        public void DetectTarget(GameObject target) {
            if (!isServer) {
                return;
            }
            
            if (state == FlyState.Dying) {
                return;
            }

            // The first target is kept. Later detections are ignored until it is lost and the fly
            // returns to wandering.
            if (this.target == null) {
                this.target = target.transform;
                state       = FlyState.Aggroing;

                targetName = this.target.name;

                RpcOnAggro();
            }
        }

        public void Aggroing(bool fixedUpdate) {
            if (!isServer) {
                return;
            }

            if (state == FlyState.Dying) {
                return;
            }

            var dir = _transform.position.x - target.position.x;

            // Update calls this with false and FixedUpdate with true. The first pass faces the
            // target and stores the direction; the second applies it.
            if (!fixedUpdate) {
                var movement = (target.position - _transform.position);

                // A positive dir means the target is to the left. That case sets scale.x to 1 and
                // facingRight to true.
                if (dir > 0) {
                    Vector3 scale = transform.localScale;
                    scale.x = 1;
                    rb2d.transform.localScale = scale;

                    facingRight = true;
                }
                else {
                    Vector3 scale = transform.localScale;
                    scale.x = -1;
                    rb2d.transform.localScale = scale;

                    facingRight = false;
                }

                aggroDir = movement.normalized;
            }
            else {
                // Horizontal speed is 1.5 times speed.x and vertical is 0.5 times. With speed.x
                // 100, aggroDir (0.6, 0.8) and a 0.02 s step, velocity is (1.8, 0.8).
                rb2d.velocity = new Vector2(aggroDir.x * speed.x * 1.5f,
                    aggroDir.y * speed.x * 0.5f) * Time.fixedDeltaTime;
            }
        }

        public void Wandering(bool fixedUpdate) {
            if (!isServer) {
                return;
            }

            if (state == FlyState.Dying) {
                return;
            }

            if (!fixedUpdate) {
                // A new direction is drawn every timeToChangeWanderDir seconds (4 by default).
                // Between changes this pass does nothing.
                if (Time.time > lastWanderChange + timeToChangeWanderDir) {
                    ChooseDir();
                    lastWanderChange = Time.time;
                    return;
                }
            }
            else {
                // wanderDir is one of four diagonals such as (-1, 1) and is not normalized. With
                // speed.x 100 and a 0.02 s step, velocity is (-2, 2).
                rb2d.velocity = new Vector2(wanderDir.x * speed.x, wanderDir.y * speed.x) * Time.fixedDeltaTime;
            }
        }

        public void ChooseDir() {
            if (!isServer) {
                return;
            }

            if (state == FlyState.Dying) {
                return;
            }

            Vector2 tempDir;

            // Random.Range over floats includes both ends. A roll of 50 or more, slightly over
            // half the range, moves left and sets scale.x to 1 and facingRight to true.
            var random = Random.Range(0f, 101f);
            if (random >= 50) {
                tempDir = Vector2.left;

                Vector3 scale = rb2d.transform.localScale;
                scale.x = 1;
                rb2d.transform.localScale = scale;

                facingRight = true;
            }
            else {
                tempDir = Vector2.right;
                Vector3 scale = rb2d.transform.localScale;
                scale.x = -1;
                rb2d.transform.localScale = scale;

                facingRight = false;
            }

            // A second, independent roll adds up or down, so the result is always a diagonal.
            random = Random.Range(0f, 101f);
            if (random >= 50) {
                tempDir += Vector2.up;
            }
            else {
                tempDir += Vector2.down;
            }

            wanderDir = tempDir;
        }

        public void Death() {
            // A kinematic body and a disabled collider stop physics and further hits. RpcOnDeath
            // makes the same changes on clients.
            rb2d.isKinematic = true;
            state            = FlyState.Dying;
            _collider2D.enabled = false;

            _animator.SetBool("Death", true);
            _unit.RemoveAllBuffs();

            // Despawn waits deadTime seconds (1 by default) after the death animation is started.
            Invoke("Destruction", deadTime);

            RpcOnDeath();
        }

        public void Destruction() {
            _unit.despawner.Despawn();
        }

        public void Knockback() {
            // Pushes along the direction from the target to the fly, so a target must be held.
            var dir = (target.position - _transform.position);
            var tempVec = new Vector2(-dir.x, -dir.y);

            _knockback.ApplyKnockback(tempVec.normalized, time, magnitude);
        }

        public void Update() {
            if (!isServer) {
                return;
            }

            if (state == FlyState.Dying) {
                return;
            }

            // While paralized, no direction or facing changes happen. FixedUpdate holds velocity
            // at zero under the same condition.
            if (_unit.paralized) {
                return;
            }

            // A lost target sends the fly back to wandering with a fresh direction. FixedUpdate
            // repeats this check because Aggroing reads target.position in both passes.
            if (target == null && state != FlyState.Dying && state != FlyState.Wandering) {
                state = FlyState.Wandering;
                ChooseDir();
            }

            switch (state) {
                case FlyState.Wandering: {
                    Wandering(false);
                    break;
                }
                case FlyState.Aggroing: {
                    Aggroing(false);
                    break;
                }
            }
        }

        [ClientRpc]
        public void RpcOnHit() {
            OnHit?.Invoke();
        }

        [ClientRpc]
        public void RpcOnDeath() {
            rb2d.isKinematic = true;
            _collider2D.enabled = false;

            OnDeath?.Invoke();
        }

        [ClientRpc]
        public void RpcOnAggro() {
            OnAggro?.Invoke();
        }

        public void FixedUpdate() {
            if (!isServer) {
                return;
            }

            if (state == FlyState.Dying || _unit.paralized) {
                rb2d.velocity = Vector2.zero;
                return;
            }

            if (target == null && state != FlyState.Dying && state != FlyState.Wandering) {
                state = FlyState.Wandering;
                ChooseDir();
            }

            switch (state) {
                case FlyState.Wandering: {
                    Wandering(true);
                    break;
                }
                case FlyState.Aggroing: {
                    Aggroing(true);
                    break;
                }
            }
        }
    }
}
