/*
 * Counts a timer down on a MEC coroutine and formats total, remaining or partial times as mm:ss.
 * Start sets both lengths, kills any earlier countdown and then runs CountDown, which takes half a
 * second off the remaining time every half second.
 */
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Dravirel.Helpers
{
    [Serializable]
    public class PXClock
    {
        /// <summary>
        /// Seconds per minute, used to turn seconds into minutes for display.
        /// </summary>
        public const float TO_SECONDS = 60f;

        public float length;
        public float currentLength;
        public CoroutineHandle routine;

        public bool isRunning;
        public float Normalized
        {
            get
            {
                // A length of 0 gives NaN or infinity here under float division.
                return currentLength / length;
            }
        }
        public float NormalizedPercentage
        {
            get
            {
                return Normalized * 100f;
            }
        }

        public string TotalLengthInString
        {
            get
            {
                float minutes = length / TO_SECONDS;
                float minutesFloored = Mathf.FloorToInt(minutes);
                float rest = minutes - minutesFloored;
                // Ceil rounds any part second up, e.g. 89.2 gives minutes 1.4867, floor 1, seconds
                // ceil(29.2) = 30, so "01:30".
                float seconds = Mathf.Ceil(TO_SECONDS * rest);

                return (minutesFloored < 10 ? "0" + minutesFloored : "" + minutesFloored) + ":" + (seconds < 10 ? "0" + seconds : "" + seconds);
            }
        }
        
        public string CurrentLengthInString
        {
            get
            {
                float minutes = currentLength / TO_SECONDS;
                float minutesFloored = Mathf.FloorToInt(minutes);
                float rest = minutes - minutesFloored;
                float seconds = Mathf.Ceil(TO_SECONDS * rest);

                return (minutesFloored < 10 ? "0" + minutesFloored : "" + minutesFloored) + ":" + (seconds < 10 ? "0" + seconds : "" + seconds);
            }
        }

        public void Start(float length)
        {
            this.length = length;
            this.currentLength = length;
            // Stop comes before the new coroutine, so two countdowns never subtract from
            // currentLength at once.
            this.Stop();
            this.isRunning = true;
            this.routine = Timing.RunCoroutine(CountDown());
        }

        public string GetNormalizedString(float percentage)
        {
            // Percentage runs 0 to 100 of length, e.g. length 120 at 25 gives 30 seconds and
            // "00:30".
            float minutes = (length * percentage / 100) / TO_SECONDS;
            float minutesFloored = Mathf.FloorToInt(minutes);
            float rest = minutes - minutesFloored;
            float seconds = Mathf.Ceil(TO_SECONDS * rest);

            return (minutesFloored < 10 ? "0" + minutesFloored : "" + minutesFloored) + ":" + (seconds < 10 ? "0" + seconds : "" + seconds);
        }

        public void Stop()
        {
            this.isRunning = false;
            Timing.KillCoroutines(this.routine);
        }

        public IEnumerator<float> CountDown()
        {
            // The loop runs ceil(length) times, taking one second each, so a length of 2.5 ends at
            // -0.5.
            for (int i = 0; i < length; i++)
            {
                yield return Timing.WaitForSeconds(0.5f);
                currentLength -= 0.5f;
                yield return Timing.WaitForSeconds(0.5f);
                currentLength -= 0.5f;
            }

            // Clamping pulls such overshoot back to 0.
            currentLength = Mathf.Clamp(currentLength, 0, 9999999f);
        }
    }
}
