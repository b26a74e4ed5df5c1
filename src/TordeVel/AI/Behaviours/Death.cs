/*
 * Final behaviour: Enter halts the rigidbody, and the death animator flag is held on by
 * reasserting it every frame. FixedExecute does nothing, so no velocity is applied afterward.
 */
using UnityEngine;

namespace TordeVel.AI.Behaviours {
    public class Death : IBehaviour {
        public string animationName;

        private Animator animator;
        private Rigidbody2D rb2d;
        
        public override string Id {
            get {
                return "Death";    
            }
        }

        void Start() {
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
        }

        public override void Enter(object data = null) {
            animator.SetBool(animationName, true);
            rb2d.velocity = Vector2.zero;
        }

        public override void Execute() {
            animator.SetBool(animationName, true);
        }

        public override void Exit() {
            animator.SetBool(animationName, true);
        }

        public override void FixedExecute() {
            
        }
    }
}
