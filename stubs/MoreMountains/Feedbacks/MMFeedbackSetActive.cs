// Stand-in for MoreMountains.Feedbacks (Feel): MMFeedbackSetActive turns its target game object on or off when played.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    /// <summary>
    /// Only the on-play state applies here; Feel's feedback also sets states on init, stop and
    /// reset.
    /// </summary>
    [FeedbackPath("GameObject/Set Active")]
    public class MMFeedbackSetActive : MMFeedback
    {
        public enum PossibleStates { Active, Inactive, Toggle }

        public GameObject TargetGameObject;
        public bool SetStateOnPlay = false;
        public PossibleStates StateOnPlay = PossibleStates.Inactive;

        protected override void CustomPlayFeedback(Vector3 position, float attenuation = 1.0f)
        {
            if (TargetGameObject == null || !SetStateOnPlay) return;
            TargetGameObject.SetActive(StateOnPlay == PossibleStates.Toggle ? !TargetGameObject.activeSelf : StateOnPlay == PossibleStates.Active);
        }
    }
}
