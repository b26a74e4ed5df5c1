/*
 * Event object on the Photon side that EventManager schedules through a time listener. When its
 * hour arrives, only the master client runs the attached IEventBehaviour. It then advances
 * EventManager's previous, current and next event fields and broadcasts the new current event to
 * the other clients through EventSync. Start must run first, because it finds the behaviour and
 * the EventManager object by tag.
 */
using System.Collections.Generic;
using Photon.Pun;
using Dravirel.Time;
using Dravirel.World;
using Dravirel.DayCycle;
using UnityEngine;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Events
{
    public class EventController : MonoBehaviour
    {
        [Header("Attributes")]
        public EventTypes identifier;
        public Biomes biome;
        public GeneralLevel level;
        public DayPhase phase;
        /// <summary>
        /// Game hours added to the phase start hour when EventManager schedules this event.
        /// </summary>
        public int DelayInGameHour;
        public IEventBehaviour eventBehaviour;

        [Header("Spawn")]
        public float maxMobsInScreen = 20f;
        public float spawnRate = 2f;

        [Header("FX")]
        public List<EventParticle> CameraParticles;
        public List<EventLight> Lights;
        
        private EventManager eventManager;
        private EventSync eventSync;

        private void Start()
        {
            eventBehaviour = GetComponent<IEventBehaviour>();
            eventManager = GameObject.FindGameObjectWithTag("EventManager").GetComponent<EventManager>();
            eventSync = GameObject.FindGameObjectWithTag("EventManager").GetComponent<EventSync>();
        }

        public void StartEvent(TimeData currentHour)
        {
            if(PhotonNetwork.IsMasterClient)
            {
                // Without a behaviour component nothing begins, and the manager's event fields
                // stay unchanged.
                if(eventBehaviour != null)
                {
                    eventBehaviour.Begin();
                    EventManagerUpdateCurrentEvent();
                }
            }
        }

        /// <summary>
        /// Shifts the queue: current becomes previous, the scheduled next becomes current, and next
        /// is cleared until another event is scheduled.
        /// </summary>
        private void EventManagerUpdateCurrentEvent()
        {
            eventManager.previousEvent = eventManager.currentEvent;
            eventManager.currentEvent = eventManager.nextEvent;
            eventManager.nextEvent = EventTypes.None;
            eventSync.CallSycnEventStateRPC(eventManager.currentEvent);
        }
    }
}
