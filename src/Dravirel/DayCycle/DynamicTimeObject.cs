/*
 * Shows or hides its GameObject to match the day or night period reported by the shared
 * TimeCounter. It re-checks each time the counter's onPeriodChanged event fires.
 */
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.DayCycle
{
    public class DynamicTimeObject : MonoBehaviour
    {
        public Period period;

        private Time.TimeCounter timeCounter;

        private void Start()
        {
            // AccessUtility.timeCounter must already be assigned when Start runs, because it is
            // read immediately here.
            timeCounter = AccessUtility.timeCounter;
            timeCounter.onPeriodChanged.AddListener(Check);
        }

        private void Check()
        {
            // The object is active only when its period matches the counter's isDay flag. Every
            // mismatch hides it.
            if(timeCounter.isDay && period == Period.Day)
            {
                gameObject.SetActive(true);
            }
            else if(!timeCounter.isDay && period == Period.Night)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public enum Period
        {
            Day, Night
        }
    }
}
