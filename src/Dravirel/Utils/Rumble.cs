/*
 * Routes controller rumble through the message dispatcher. Any sender posts a RumbleConfig under
 * "RumbleController". This component listens from Start until OnDestroy and applies the config to
 * the first Rewired player, unless the static vibration switch is off.
 */
using Rewired;
using UnityEngine;
using com.ootii.Messages;

namespace Dravirel.Utils
{
    /// <summary>
    /// Message payload for a rumble: motor index, speed and duration, defaulting to motor 0 at
    /// speed 1 for 2.
    /// </summary>
    public class RumbleConfig
    {
        public int motorIndex;
        public float motorSpeed = 1f;
        public float duration = 2.0f;

        public RumbleConfig(int motorIndex = 0, float motorSpeed = 1f, float duration = 2f)
        {
            this.motorIndex = motorIndex;
            this.motorSpeed = motorSpeed;
            this.duration = duration;
        }
    }
    public class Rumble : MonoBehaviour
    {
        [Header("Test")]
        public int testMotorIndex;
        public float testMotorSpeed = 1f;
        public float testDuration = 2f;
        public static bool vibration = true;
        /// <summary>
        /// Fetched on every access, and always player 0.
        /// </summary>
        private Player _input { get { return ReInput.players.GetPlayer(0); } }

        /// <summary>
        /// Posts the test fields as a normal message, so they go through the same listener and
        /// vibration switch as real requests.
        /// </summary>
        private void TestRumble()
        {
            MessageDispatcher.SendMessage(this, "RumbleController", new RumbleConfig(testMotorIndex, testMotorSpeed, testDuration), 0f);
        }

        private void Start()
        {
            MessageDispatcher.AddListener("RumbleController", OnRumbleController);
        }

        private void OnDestroy()
        {
            // Removing the listener keeps the dispatcher from calling into a destroyed component.
            MessageDispatcher.RemoveListener("RumbleController", OnRumbleController);
        }

        public void OnRumbleController(IMessage message)
        {
            if (!vibration) return;
            
            // The payload must be a RumbleConfig; any other data makes this cast throw.
            RumbleConfig config = (RumbleConfig) message.Data;
            _input.SetVibration(config.motorIndex, config.motorSpeed, config.duration);
        }
    }
}
