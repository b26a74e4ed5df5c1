/*
 * Counts elapsed days for the networked game. The counter is replicated through Mirror's SyncVar,
 * and a static Instance is registered at Awake for other code. DayPass advances the count, raises
 * onDayPassed with the new value, and then scans the configured CertainDay entries for any that
 * match that day. SetDayTo only rewrites the count and raises neither event.
 */
using DebuggingEssentials;
using Mirror;
using Dravirel.FX;
using Dravirel.Singletons;
using Dravirel.UI.DataBinding.Contexts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.DayCycle
{
    public class DayCounter : NetworkBehaviour
    {
        public static DayCounter Instance;

        [Header("Days")]
        public int starterDayAmount;

        [SyncVar]
        public int daysPassed;
        /// <summary>
        /// daysPassed counts completed days; CurrentDay is derived from it, so a value of 0 means
        /// day 1.
        /// </summary>
        public int NetworkdaysPassed { get => daysPassed; set => daysPassed = value; } // Mirror weaver property (no hook)

        #region Temporal

        [Header("Events")]
        public DayEvent onDayPassed;
        /// <summary>
        /// Each entry's event fires when daysPassed equals its day, which is checked right after
        /// DayPass increments.
        /// </summary>
        public List<CertainDay> onCertainDays;

        private GameOverContext _context;

        #endregion

        public int CurrentDay
        {
            get
            {
                return (daysPassed + 1);
            }
        }

        public void Awake()
        {
            // Instance and AccessUtility.dayCounter both point to the last DayCounter that woke,
            // so code reaching either one sees the same object.
            Instance = this;
            AccessUtility.dayCounter = this;
        }

        public void Start()
        {
            
        }

        public void DayPass()
        {
            daysPassed = daysPassed + 1;
            onDayPassed?.Invoke(daysPassed);
            // Runs after onDayPassed, so general listeners always see the new count before any
            // day-specific event fires.
            StartCoroutine(CheckIfTheresAnyEventThisDay());
        }

        private IEnumerator CheckIfTheresAnyEventThisDay()
        {
            // The loop yields one frame per entry, so the last of three entries is checked two
            // frames after the first. Each comparison reads daysPassed at the moment it runs.
            for (int i = 0; i < onCertainDays.Count; i++)
            {
                if (onCertainDays[i].day == daysPassed)
                {
                    onCertainDays[i].onCertainDay.Invoke(daysPassed);
                }
                yield return null;
            }
            StopCoroutine(CheckIfTheresAnyEventThisDay());
        }

        [ConsoleCommand("SetDayTo", "Set day to", AccessLevel.Special)]
        public static void SetDayTo(int day)
        {
            // Stores day minus one so that CurrentDay then reports exactly the requested day. For
            // example, SetDayTo(5) gives daysPassed 4 and CurrentDay 5.
            Instance.daysPassed = (day - 1);
        }
    }

    [System.Serializable]
    public class CertainDay
    {
        public string name;
        public int day;
        public DayEvent onCertainDay;
    }

    [System.Serializable]
    public class DayEvent : UnityEvent<int>
    {

    }
}
