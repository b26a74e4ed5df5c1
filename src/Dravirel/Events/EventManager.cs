/*
 * Schedules daily events on the Photon master client. CheckIfAnyEventWillHappenToday flips a coin
 * between the morning and night phases and rolls that phase's percentage. On a pass it picks an
 * event by priority and registers the controller's StartEvent with the TimeListener at the phase
 * start plus the controller's delay. The pick is stored as nextEvent; EventController later
 * promotes it to currentEvent, which EventSync copies to other clients. Start must resolve the
 * controllers first, and lockEvents blocks new scheduling.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Dravirel.Time;
using UnityEngine;
using Random = UnityEngine.Random;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Events
{
    /// <summary>
    /// One schedulable event: the name passed to the time listener, the object holding its
    /// EventController, and its weight in the priority draw.
    /// </summary>
    [Serializable]
    public class EventStruct
    {
        public string name;
        public GameObject eventObject;
        public int priority;
        public EventController controller;
    }

    public class EventManager : MonoBehaviour
    {
        [SerializeField]
        private TimeListener timeListener;
        
        [Header("Event Status")]
        public EventTypes currentEvent;
        public EventTypes previousEvent;
        public EventTypes nextEvent;

        [Header("Phases")]
        public EventPhase morning;
        public EventPhase night;

        [Header("Others")]
        public TimeData morningStartHourForEvents;
        public TimeData nightStartHourForEvents;
        
        [Header("Status")]
        public bool lockEvents = false;

        private void Start()
        {
            LoadEventsController(ref morning.events);
            LoadEventsController(ref night.events);
        }

        public void CheckIfAnyEventWillHappenToday()
        {
            if(PhotonNetwork.IsMasterClient)
            {
                if(lockEvents)
                {
                Debug.Log("OS eventos tão lockados otário.... perdeu perdeu");
                return;
                }

                // Integer range 0–1, so morning and night each get half the days.
                if (Random.Range(0, 2) == 0)
                {
                    // For a phase percentage of 30 the threshold is 70, so rolls 70–100 pass: 31
                    // of 101 outcomes, about 30.7%.
                    var diceOne = 100f - morning.eventPercentageToHappen;
                    if (Random.Range(0, 101) >= diceOne)
                    {
                        var choosedEvent = ChoseEventToHappen(ref morning.events);
                        ScheduleEvent(choosedEvent, morningStartHourForEvents);
                    }
                }
                else
                {
                    var diceTwo = 100f - night.eventPercentageToHappen;
                    if (Random.Range(0, 101) >= diceTwo)
                    {
                        var choosedEvent = ChoseEventToHappen(ref night.events);
                        ScheduleEvent(choosedEvent, nightStartHourForEvents);
                    }
                }
            }
        }

        private void ScheduleEvent(EventStruct chosedEvent, TimeData phaseStartTime)
        {
            // A morning start hour of 6 with a delay of 2 schedules the event at hour 8.
            phaseStartTime.Hours += chosedEvent.controller.DelayInGameHour;
                
            timeListener.AddTimeEvent(
                chosedEvent.name,
                phaseStartTime,
                chosedEvent.controller.StartEvent,
                true
            );
            
            SetNextEvent(chosedEvent);
        }
        
        private void SetNextEvent(EventStruct nextEvent)
        {
            this.nextEvent = nextEvent.controller.identifier;
        }

        /// <summary>
        /// Repeats each event's index priority times, then draws one entry uniformly: priorities 1
        /// and 3 give [0,1,1,1], a 25% and 75% split. An event with priority 0 or below is never
        /// picked, and if no event has a positive priority the list is empty and the index throws.
        /// </summary>
        private EventStruct ChoseEventToHappen(ref List<EventStruct> events)
        {
            List<int> dicedArray = new List<int>();
            for (int index = 0; index < events.Count; index++)
            {
                var priority = events[index].priority;
                for (var i = 0; i < priority; i++)
                {
                    dicedArray.Add(index);
                }
            }

            var randomIndex = Random.Range(0, dicedArray.Count);
            var chosedEventIndex = dicedArray[randomIndex];

            return events[chosedEventIndex];
        }

        /// <summary>
        /// Each eventObject must carry an EventController. Otherwise controller stays null, and
        /// scheduling that event throws.
        /// </summary>
        private void LoadEventsController(ref List<EventStruct> events)
        {
            for (var index = 0; index < events.Count; index++)
            {
                events[index].controller = events[index].eventObject.GetComponent<EventController>();
            }
        }
        
        public void LockEvents()
        {
            lockEvents = true;
        }

        public void UnlockEvents()
        {
            lockEvents = false;
        }
    }
}
