/*
 * Computes phase end times in local wall-clock minutes and tells whether such a time has been
 * reached.
 */
using System;

namespace Dravirel.Economy
{
    public class PhaseCooldownProvider : ICooldownCalculator
    {
        public DateTime CalculateEndTime(int timeToComplete)
        {
            DateTime calculatedTime = DateTime.Now;
            calculatedTime = calculatedTime.AddMinutes(timeToComplete);

            return calculatedTime;
        }

        public bool CheckIfTimeHasPassed(DateTime time)
        {
            // Returns true at the exact end time as well as after it.
            return (DateTime.Compare(DateTime.Now, time) >= 0);
        }
    }
}
