/*
 * Runs the event cycle over Mirror from the server. The server first tries to start an event 5
 * seconds after Start, then every 20 seconds, and the chosen type reaches clients through the
 * currentEvent SyncVar. EventType.Always serves as the idle state: a new event is considered only
 * while it is set, and a coroutine sets it back after the drawn duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using Dravirel.Corruption;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.Events
{
    public class EventDirector : NetworkBehaviour
    {
        public static EventDirector Instance;

        [SyncVar]
        public EventType currentEvent;
        
        [Header("Events")]
        public EventConfig rain;

        private List<EventType> _events = new List<EventType>();
        
        private void Start()
        {
            Instance = this;
            
            if(isServer)
            {
                InvokeRepeating(nameof(ChooseEvent), 5f, 20f);
                LoadEventList();
            }
        }

        private void LoadEventList()
        {
            _events.Add(EventType.Rain);
        }

        private void ChooseEvent()
        {
            // Returning here keeps a running event from being replaced before its scheduled end.
            if (currentEvent != EventType.Always)
                return;

            // Only Rain is loaded into the list, and Rain is also the only type GetEventConfig
            // maps to a config.
            var selectedEvent = _events[PXDice.Range(0, _events.Count)];
            var config = GetEventConfig(selectedEvent); 
            if (PXDice.GiveMe(config.chance))
            {
                // Both the chance roll and the corruption check must pass. A failed attempt waits
                // for the next 20-second tick.
                if (config.minimumCorruptionLevel <= CorruptionManager.Instance.CurrentLevel)
                {
                    currentEvent = selectedEvent;
                    StartCoroutine(ScheduleEventEnd(PXDice.Range(Mathf.CeilToInt(config.minDuration), Mathf.CeilToInt(config.maxDuration))));
                }
            }
        }

        public EventConfig GetEventConfig(EventType type)
        {
            if (type == EventType.Rain)
                return rain;
            return null;
        }

        private IEnumerator ScheduleEventEnd(float duration)
        {
            yield return new WaitForSeconds(duration);

            currentEvent = EventType.Always;
        }

        private void Update()
        {
            
        }
    }
}
