/*
 * Reports, on each poll, whether the wall-clock minute has moved on since the last reported
 * change. TimePassed seeds both times on first use, refreshes currentTime and compares the two
 * with seconds and milliseconds dropped. Only a true result moves previousTime forward.
 */
using System;
using UnityEngine;

namespace Dravirel.Economy
{
    public class DateTimeMinutePasser : ITimerPasserProvider
    {
        private bool _started = false;
        public DateTime currentTime { get; set; }
        public DateTime previousTime { get; set; }

        public void StartTimerPasser()
        {
            StartTimes();
        }

        /// <summary>
        /// Example: with previousTime at 10:41:59, a poll at 10:42:00 compares 10:42 against 10:41
        /// and returns true, and previousTime moves to the current time. Later polls during 10:42
        /// return false.
        /// </summary>
        public bool TimePassed () {
			StartTimes();

			UpdateCurrentTime();

			DateTime time = RemoveSecondsAndMillisecondsFromDateTime(currentTime);
			DateTime other = RemoveSecondsAndMillisecondsFromDateTime(previousTime);

			if (TimeIsGreaterThanOtherTime(time, other))
			{
				UpdatePreviousTime();
				return true;
			}

			return false;
		}

		private void StartTimes()
		{
			if (_started == false)
			{
				currentTime = DateTime.Now;
				previousTime = currentTime;
				_started = true;
			}
		}

		private DateTime RemoveSecondsAndMillisecondsFromDateTime(DateTime t1)
		{
			DateTime t2 = new DateTime(t1.Year, t1.Month, t1.Day);
			
            t2 = t2.AddHours(t1.Hour);
            t2 = t2.AddMinutes(t1.Minute);
            

			return t2;
		}

		private bool TimeIsGreaterThanOtherTime (DateTime time, DateTime other) {
			int timeComparison = DateTime.Compare(time, other);
			if (timeComparison > 0)
				return true;
			return false;
		}

		private void UpdatePreviousTime() {
			previousTime = DateTime.Now;
		}

		private void UpdateCurrentTime() {
			currentTime = DateTime.Now;
		}

		private void PrintDebugTimeString (string description, DateTime time) {
			Debug.Log(description + ": " + time);
		}
    }
}
