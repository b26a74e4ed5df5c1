/*
 * Cycles through the moon objects once per in-game day and raises the full-moon event. After the
 * time counter starts, the first frame at hour 16 hides the current moon, advances currentMoon
 * with wrap-around and shows the next one. The buffer flag re-arms only once the hour leaves 16,
 * so the advance happens once per day. Index 3 counts as the full moon: reaching it invokes
 * FullMoon and, at hour 18, sets the event manager to "full_moon".
 */
using Dravirel.Singletons;
using Dravirel.Time;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DayCycle
{
    public class MoonPhases : MonoBehaviour
    {
        [System.Serializable]
        public struct Moon {
            public string name;
            public GameObject moon;
        }

        [Header("Moons")]
        public System.Collections.Generic.List<Moon> moons;
        private int moonsCount;

        [Header("Events")]
        public UnityEvent FullMoon;

        [Header("Variables")]
        private int currentMoon = 3;
        private TimeCounter timeCounter;
        private bool buffer;
        private bool callFullMoon;

        private void Start()
        {
            moonsCount = moons.Count;
        }

        public void Update()
        {
            // The shared counter is fetched lazily in Update rather than in Start.
            if (timeCounter == null)
            {
                timeCounter = AccessUtility.timeCounter;
            }

            if (timeCounter.started)
            {
                if (timeCounter.currentHour.Hours == 16 && buffer)
                {
                    moons[currentMoon].moon.SetActive(false);

                    if (currentMoon < moonsCount - 1)
                    {
                        currentMoon++;
                    }
                    else{
                        currentMoon = 0;
                    }

                    if (currentMoon == 3)
                    {
                        FullMoon.Invoke();
                        callFullMoon = true;
                    }
                    else{
                        callFullMoon = false;
                    }

                    moons[currentMoon].moon.SetActive(true);
                    buffer = false;
                }
                else if(timeCounter.currentHour.Hours != 16)
                {
                    buffer = true;
                }
            }

            // Checked even before the counter has started. callFullMoon is cleared after use, so
            // the event is set only once per full moon.
            if (timeCounter.currentHour.Hours == 18 && callFullMoon)
            {
                AccessUtility.eventManager.SetEvent("full_moon");
                callFullMoon = false;
            }
            else if(AccessUtility.eventManager.actualEventKey.Equals("full_moon") && !callFullMoon && currentMoon != 3)
            {
                AccessUtility.eventManager.SetEvent("none");
            }
        }
    }
}
