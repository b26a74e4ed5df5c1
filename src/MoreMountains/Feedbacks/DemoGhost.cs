#pragma warning disable 109, 114, 219, 429, 162

using UnityEngine;

namespace MoreMountains.Feedbacks
{
    /// <summary>
    /// A simple class to demonstrate how to use MMFeedbacks in the inspector for the demo_ball and ghost scene
    /// </summary>
    public class DemoGhost : MonoBehaviour
    {
        /// <summary>
        /// A method designed to be triggered by animation events
        /// When the animation ends it will deactivate the ghost's game object
        /// </summary>
        public virtual void OnAnimationEnd()
        {
            // This must be called by name from an animation event. The object is deactivated
            // rather than destroyed, so it can be reused.
            this.gameObject.SetActive(false);
        }
    }
}
