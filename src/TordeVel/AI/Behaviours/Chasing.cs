/*
 * Chasing behaviour. Each frame it picks left or right toward the target from the horizontal gap
 * and flips the sprite to face it. Each physics step it sets horizontal velocity from a
 * per-instance random speed while keeping vertical velocity. Enter takes the target as its data
 * argument, and Exit stops horizontal motion and switches the run animation off. Only x decides
 * direction, so the entity never chases vertically.
 */
using UnityEngine;

namespace TordeVel.AI.Behaviours {
    /// <summary>
    /// This behaviour is added to the machine behaviour when the entity is Agroed by player.
    /// </summary>
    public class Chasing : IBehaviour {
        public override string Id {
            get {
                return "Chasing";    
            }
        }

        /// <summary>
        /// x and y are the lower and upper bounds. Start picks one value per instance, for example
        /// 850, so a group of chasers moves at slightly different speeds.
        /// </summary>
        public Vector2 speedRange = new Vector2(700, 1000);
        private float speed;
        
        public bool   facingRight;
        public bool   invert; // I need this because the original asset doesn't have the sprite and the in scene they aren't one pointing to right...
        
        public string animatorParameter;
        public bool   isAnimatorParameterBoolean;
        
        private Animator    animator;
        private Rigidbody2D rb2d;

        // Move infos
        private Vector2 direction;
        private Vector2 normalizedDirection;

        public float  frequency = 2;
        private float lastDirectionCheck;
        
        private GameObject target;
        
        void Start() {
            animator = GetComponent<Animator>();
            rb2d     = GetComponent<Rigidbody2D>();
            
            speed = Random.Range(speedRange.x, speedRange.y);
        }

        public void DefineDirection() {
            if (rb2d == null || target == null) {
                return;
            }

            var distanceToTarget = transform.position.x - target.transform.position.x;

            // dont calculate if they are really close to each other
            if (Mathf.Abs(distanceToTarget) < 2) {
                return;
            }
            
            // A positive gap means the target is to the left, so the chaser heads left.
            if (distanceToTarget > 0) {
                direction = Vector2.left;
            }
            else {
                direction = Vector2.right;
            }

            normalizedDirection = direction;
        }

        void Flip(Vector2 position) {
            // A target to the left sets scale.x to 1 and one to the right sets -1. An equal x
            // leaves the scale unchanged. Any other x magnitude is overwritten with ±1.
            if (transform.position.x > position.x) {
                var scale = transform.localScale;
                scale.x = 1;
                transform.localScale = scale;
            }
            else if (transform.position.x < position.x) {
                var scale = transform.localScale;
                scale.x = -1;
                transform.localScale = scale;
            }
        }
        
        /// <summary>
        /// Mirror of Flip with the signs swapped, chosen when invert is set.
        /// </summary>
        void FlipInvert(Vector2 position) {
            if (transform.position.x > position.x) {
                var scale = transform.localScale;
                scale.x = -1;
                transform.localScale = scale;
            }
            else if (transform.position.x < position.x) {
                var scale = transform.localScale;
                scale.x = 1;
                transform.localScale = scale;
            }
        }
        
        public override void Enter(object data = null) {
            // data must be the target GameObject, since the flip calls below read its transform.
            target = (GameObject) data;

            DefineDirection();

            if (invert) {
                FlipInvert(target.transform.position);    
            }
            else {
                Flip(target.transform.position);
            }

        }

        public override void Execute() {
            DefineDirection();
            RunAnimation(true);
            
            if (invert) {
                FlipInvert(target.transform.position);    
            }
            else {
                Flip(target.transform.position);
            }
        }

        public override void FixedExecute() {
            // Velocity is scaled by fixedDeltaTime. With speed 800 and a 0.02 s step, x velocity
            // is 16 units per second.
            rb2d.velocity = new Vector2(normalizedDirection.x * speed * Time.fixedDeltaTime, rb2d.velocity.y);
        }

        public override void Exit() {
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            
            RunAnimation(false);
        }

        /// <summary>
        /// Drives the animator parameter as a bool (true/false) or a float (1/0), depending on
        /// isAnimatorParameterBoolean. The parameter type in the animator must match.
        /// </summary>
        public void RunAnimation(bool run) {
            if (run) {
                if (isAnimatorParameterBoolean) {
                    animator.SetBool(animatorParameter, true);    
                }
                else {
                    animator.SetFloat(animatorParameter, 1);
                }
            }
            else {
                if (isAnimatorParameterBoolean) {
                    animator.SetBool(animatorParameter, false);    
                }
                else {
                    animator.SetFloat(animatorParameter, 0);
                }
            }
        }
    }
}
