/*
 * Server-side switch between behaviour slots: default, aggro, ideal attack position, hit and
 * death. It runs the current behaviour's Execute each frame and its FixedExecute each physics
 * step. The public methods exit the current behaviour and enter a new one, each with its own
 * guard. Slots are told apart by Id strings, so two behaviours with equal Ids count as the same
 * state. Death pauses the machine, which blocks every later transition except another Death.
 */
using System;
using UnityEngine;

using Mirror;

namespace TordeVel.AI.Behaviours {
    public class BehaviourMachine : NetworkBehaviour {
        // for debug
        public string currentBehaviour;

        public IBehaviour behaviour;
        [Header("Machine")] 
        public IBehaviour onDefault;
        public IBehaviour onAgro;
        public IBehaviour onIdealPositionToAttack;
        public IBehaviour onHit;
        public IBehaviour onDeath;

        // system
        private GameObject target;

        [Header("Control")]
        public bool paused;

        void Start() {
            if (!isServer) {
                return;
            }
            
            // intial machine behaviour
            behaviour = onDefault;
            
            behaviour.Enter();
        }

        void Update() {
            if (!isServer) {
                return;
            }

            behaviour.Execute();

            // Records the type name for watching in the inspector. It can differ from Id, for
            // example for an alternator.
            currentBehaviour = behaviour.GetType().Name;
        }
        
        void FixedUpdate() {
            if (!isServer) {
                return;
            }
            behaviour.FixedExecute();
        }

        public void AgroOn(GameObject target) {
            if (paused) {
                return;
            }
            // Aggro is refused while already aggroed, while in the hit state, or when the current
            // behaviour says it cannot change.
            if (behaviour.Id.Equals(onAgro.Id)) {
                return;
            }

            if (behaviour.Id.Equals(onHit.Id)) {
                return;
            }

            if (!behaviour.CanChange()) {
                return;
            }

            this.target = target;

            behaviour.Exit();
            behaviour = onAgro;
            behaviour.Enter(target);
        }

        public void Default() {
            if (paused) {
                return;
            }
            // Default runs even when the machine is already in default, so that behaviour is
            // exited and entered again.
            target = null;

            behaviour.Exit();
            behaviour = onDefault;
            behaviour.Enter();
        }

        public void IdealPositionToAttack(GameObject target) {
            if (paused) {
                return;
            }
            // Refused while already in this slot or in hit. Unlike AgroOn, this transition does
            // not consult CanChange.
            if (behaviour.Id.Equals(onIdealPositionToAttack.Id)) {
                return;
            }
            if (behaviour.Id.Equals(onHit.Id)) {
                return;
            }

            this.target = target;

            behaviour.Exit();
            behaviour = onIdealPositionToAttack;
            behaviour.Enter(target);
        }

        public void Hit(float damage, GameObject target) {
            if (paused) {
                return;
            }
            // Hit overrides every other non-paused behaviour, including aggro and ideal position.
            // A hit while already in hit is ignored.
            if (behaviour.Id.Equals(onHit.Id)) {
                return;
            }

            behaviour.Exit();
            behaviour = onHit;
            behaviour.Enter();
        }
        
        public void Death() {
            behaviour.Exit();
            behaviour = onDeath;
            behaviour.Enter();
            // Pausing after the switch makes the paused checks in AgroOn, Default,
            // IdealPositionToAttack and Hit drop all later requests.
            paused = true;
        }
    }
}
