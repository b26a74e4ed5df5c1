/*
 * Runs its child behaviours one after another, each for a fixed real-time slot, and forwards
 * Execute and FixedExecute to whichever child is current. A coroutine walks the list, exiting the
 * previous child and entering the next, then starts itself again to loop back to the first child.
 * The Id reported is the current child's, so a machine comparing Ids sees the alternator as
 * whichever child it is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

using TordeVel.AI.Behaviours;

namespace TordeVel.AI {
    /// <summary>
    /// This behaviour changes it behaviour between determined time.
    /// </summary>
    public class BehaviourAlternator : IBehaviour {
        public override string Id {
            get {
                return current.Id;
            }
        }

        public List<IBehaviour> behaviours;
        /// <summary>
        /// current stays null until Alternate's first step runs from Enter. Id, Execute,
        /// FixedExecute and Exit all read it, so Enter must come first.
        /// </summary>
        private IBehaviour      current;

        public float time;
        public int   currentIndex;

        /// <summary>
        /// Example: with three children and time 2, child 0 runs for seconds 0–2, child 1 for 2–4
        /// and child 2 for 4–6, then the coroutine restarts with child 0. WaitForSecondsRealtime
        /// ignores Time.timeScale.
        /// </summary>
        public IEnumerator Alternate() {
            for (int i = 0; i < behaviours.Count; i++) {
                if (current != null) {
                    current.Exit();
                }

                current = behaviours[i];
                current.Enter();

                currentIndex = i;

                yield return new WaitForSecondsRealtime(time);
            }

            StartCoroutine(nameof(Alternate));
        }

        public override void Enter(object data = null) {
            // Stopping first prevents a second copy of the loop from running if Enter is called
            // twice.
            StopCoroutine(nameof(Alternate));
            // The coroutine's first step, run at once, enters the first child.
            StartCoroutine(nameof(Alternate));
        }

        public override void Execute() {
            current.Execute();
        }

        public override void FixedExecute() {
            current.FixedExecute();
        }

        public override void Exit() {
            StopCoroutine(nameof(Alternate));
            current.Exit();
        }
    }
}
