/*
 * Feedback that asks for controller rumble by broadcasting a "RumbleController" message that
 * carries a RumbleConfig built from motorIndex, motorSpeed and duration. Whatever listens for that
 * message performs the rumble. Nothing is sent while Active is false, and the initialize, stop and
 * reset overrides only defer to the base class.
 */
#pragma warning disable 109, 114, 219, 429, 162

using MoreMountains.Feedbacks;
using UnityEngine;
using Dravirel.Utils;

namespace MoreMountains.FeedbacksForThirdParty
{
    [AddComponentMenu("")]
    [FeedbackPath("Noyah/Rumble")]
    public class MMFeedbackRumbleController : MMFeedback
    {
        public int motorIndex;
        public float motorSpeed = 1f;
        public float duration = 2f;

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
            if (Active)
            {
                // The message carries this feedback as the sender, and the config is built fresh
                // on each play, so inspector changes take effect on the next play.
                com.ootii.Messages.MessageDispatcher.SendMessage(
                this,
                "RumbleController",
                new RumbleConfig(
                    motorIndex, 
                    motorSpeed, 
                    duration));
            }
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
