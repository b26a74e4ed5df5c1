// Stand-in for Mirror's NetworkTransform and NetworkAnimator: on the host the object's own transform and animator are the authoritative ones, so nothing is sent.
namespace Mirror
{
    public class NetworkTransform : NetworkBehaviour { }

    public class NetworkAnimator : NetworkBehaviour
    {
        public UnityEngine.Animator animator;
    }
}
