/*
 * Feedback that plays a named sound from the SFX object library at soundPoint's position, using
 * the sound manager's sfx volume. It does nothing while Active is false; the initialize, stop and
 * reset overrides only defer to the base class.
 */
#pragma warning disable 109, 114, 219, 429, 162

using MoreMountains.Feedbacks;
using UnityEngine;

namespace MoreMountains.FeedbacksForThirdParty
{
    [AddComponentMenu("")]
    [FeedbackPath("Noyah/PlayAMPSFX")]
    public class MMFeedbackPlayAMPSFX : MMFeedback
    {
        public string SFXname;
        public bool isSFXGroup;
        public Transform soundPoint;

        protected override void CustomInitialization(GameObject owner)
        {
            base.CustomInitialization(owner);
            if (!Active)
            {
                return;
            }
        }
        protected override void CustomPlayFeedback(Vector3 position, float attenuation = 1.0f)
        {
            if (!Active)
            {
                return;
            }

            // soundPoint must be assigned, since its position is read on every play.
            SFXManager.Main.PlayFromSFXObjectLibrary(
            SFXname, 
            soundPoint.position, 
            0, 
            Dravirel.Managers.SoundManager.Main.sfxVolume,
            null,
            true);
        }
        protected override void CustomStopFeedback(Vector3 position, float attenuation = 1.0f)
        {
            base.CustomStopFeedback(position, attenuation);
            if (!Active)
            {
                return;
            }
        }
        protected override void CustomReset()
        {
            base.CustomReset();
            if (!Active)
            {
                return;
            }
        }
    }
}
