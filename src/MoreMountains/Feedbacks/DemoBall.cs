#pragma warning disable 109, 114, 219, 429, 162

using System.Collections;
using UnityEngine;
using MoreMountains.Feedbacks;

namespace MoreMountains.Feedbacks
{
    /// <summary>
    /// A simple demonstration class for the MMFeedbacks inspector demo
    /// </summary>
    public class DemoBall : MonoBehaviour
    {
        /// a feedback to play when the ball is being destroyed
        public MMFeedbacks DeathFeedback;

        /// the ball's lifespan
        public float LifeSpan = 2f;
        /// <summary>
        /// Built once in Start, so changing LifeSpan after Start has no effect.
        /// </summary>
        protected WaitForSeconds _demoBallLifespan;

        /// <summary>
        /// On Start, we wait and destroy ourselves after a while
        /// </summary>
        protected virtual void Start()
        {
            _demoBallLifespan = new WaitForSeconds(LifeSpan);
            StartCoroutine(ProgrammedDeath());
        }

        /// <summary>
        /// This coroutine runs for as long as the ball's gameobject is active
        /// and then initiates the destruction and triggers the destruction feedback
        /// </summary>
        /// <returns>The programmed death.</returns>
        protected virtual IEnumerator ProgrammedDeath()
        {
            // If the object is deactivated earlier, the coroutine stops and the death feedback
            // never plays.
            yield return _demoBallLifespan;

            DeathFeedback?.PlayFeedbacks();
            // The object is deactivated, not destroyed, so it can be re-enabled.
            this.gameObject.SetActive(false);
        }
    }
}
