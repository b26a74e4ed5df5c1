// Stand-in for Mirror's NetworkTransform and NetworkAnimator: on the host the object's own transform and animator are the authoritative ones, so nothing is sent.
namespace Mirror
{
    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkAnimator : NetworkBehaviour
    {
        public UnityEngine.Animator animator;

        /// <summary>Sets the trigger on the owner's animator; the host has no other client to send it to.</summary>
        public void SetTrigger(string triggerName) => animator.SetTrigger(triggerName);
    }
}
