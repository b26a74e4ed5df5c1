/*
 * Shows the clock on the HUD every frame. The time comes from the TimeCounter singleton as
 * two-digit HH:MM, the day comes from DayCounter, and isDay picks the sun or moon icon.
 */
using DG.Tweening;
using TordeVel.Internationalization;
using Dravirel.DayCycle;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Dravirel.Time.TimeListener;

namespace Dravirel.Time
{
    public class UIController_Clock : MonoBehaviour
    {

        private TimeCounter timeCounter;

        public TextMeshProUGUI time;

        public TextMeshProUGUI day;

        public GameObject sunClock;

        public GameObject moonClock;

        void Start()
        {
            // Relies on TimeCounter.Awake having set Instance before this Start runs.
            timeCounter = TimeCounter.Instance;
        }

        // Update is called once per frame
        void Update()
        {
            ChangeClock(timeCounter.currentHour);
        }

        public void ChangeClock(TimeData t)
        {
            // The argument t is not used; the values come straight from timeCounter.
            time.text = string.Format("{0:00}:{1:00}", timeCounter.currentHour.Hours, timeCounter.currentHour.Minutes);
            day.text = $"{InternationalizationManager.GetString("day", 0, "")} {DayCounter.Instance.CurrentDay}";
            sunClock.SetActive(timeCounter.isDay);
            moonClock.SetActive(!timeCounter.isDay);
        }
    }
}
