/*
 * Base for the states run by StateMachine. Start caches the sibling Unit, NetworkDamageable,
 * Animator, Rigidbody2D and Flip components, adding a Flip when none exists. The four virtual
 * hooks do nothing by default. Subclasses that declare their own Start must call base.Start to get
 * these references.
 */
using UnityEngine;

using Dravirel.DefinitiveCombat;

namespace TordeVel.AI.StateMachine {
    public class State : MonoBehaviour {
        protected Unit                unit;
        protected NetworkDamageable   damageable;
        protected Animator            animator;
        protected Rigidbody2D         rb2d;
        protected Flip flipper;

        public void Start() {
            animator     = GetComponent<Animator>();
            damageable   = GetComponent<NetworkDamageable>();
            unit         = GetComponent<Unit>();
            rb2d         = GetComponent<Rigidbody2D>();
            flipper      = GetComponent<Flip>();

            // I need this because i made a little change to acept NPC flip
            if (flipper == null) {
                flipper = gameObject.AddComponent<Flip>();
            }
        }

        /// <summary>
        /// StateMachine.ChangeState calls Enter and Exit, while its Update and FixedUpdate call
        /// Tick and FixedTick.
        /// </summary>
        public virtual void Enter() { }

        public virtual void Tick() { }

        public virtual void FixedTick() { }

        public virtual void Exit() { }
    }
}
