/*
 * Keeps a list of actions, each fired when a given clock time arrives. AddTimeEvent wraps a
 * delegate in a TimeEvent and appends it. ExecuteEvents, given the current time, invokes every
 * entry whose hour and minute match and drops one-time entries after they fire.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Dravirel.Time
{
    public class TimeListener : MonoBehaviour
    {
        [System.Serializable]
        public struct TimeAction
        {
            public string name;
            public TimeData timeToExecuteAction;
            public TimeEvent onHour;
            public bool oneTime;
        }

        public delegate void TimeEventDelegate(TimeData t);

        public List<TimeAction> timeEvents = new List<TimeAction>();

        public TimeData currentHour;

        public void ExecuteEvents(TimeData currentHour)
        {
            for (int i = 0; i < timeEvents.Count; i++)
            {
                // Only hour and minute are compared; seconds play no part in the match.
                if (timeEvents[i].timeToExecuteAction.Hours == currentHour.Hours
                    && timeEvents[i].timeToExecuteAction.Minutes == currentHour.Minutes)
                {
                    // An entry with no event is skipped and stays in the list, even if it is
                    // marked oneTime.
                    if (timeEvents[i].onHour != null)
                    {
                        timeEvents[i].onHour.Invoke(currentHour);
                        if (timeEvents[i].oneTime)
                        {
                            timeEvents.RemoveAt(i);
                            // Stepping back keeps the loop on the entry that slid down into slot
                            // i.
                            i--;
                        }
                    }
                }
            }

            this.currentHour = currentHour;
        }

        public int AddTimeEvent(string name, TimeData timeToExecuteAction, TimeEventDelegate method, bool oneTime)
        {
            TimeAction timeAction = new TimeAction
            {
                name = name,
                timeToExecuteAction = timeToExecuteAction
            };

            UnityAction<TimeData> action = new UnityAction<TimeData>(method);
            timeAction.onHour = new TimeEvent();
            timeAction.oneTime = oneTime;
            timeAction.onHour.AddListener(action);

            timeEvents.Add(timeAction);

            // The index stays valid only until a one-time entry before it is removed, which shifts
            // later entries down.
            return timeEvents.Count - 1;
        }
    }
}
