/*
 * Toggles a set of particle systems every frame to follow EventDirector's current event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Events
{
    public class EventParticleController : MonoBehaviour
    {
        public List<ParticleSystem> particles;
        public EventType ownedBy;
        public bool hideInRoom;
        
        private void Update()
        {
            // Until an EventDirector exists, the particles stay stopped.
            if (EventDirector.Instance == null)
            {
                foreach (var t in particles)
                    t.Stop();
                return;
            }
            
            // Plays only when the current event is the one this controller belongs to and
            // hideInRoom is off; in every other case the particles stop.
            if (EventDirector.Instance.currentEvent == ownedBy && !hideInRoom)
            {
                foreach (var t in particles)
                    t.Play();
            }
            else
            {
                foreach (var t in particles)
                    t.Stop();
            }
        }
    }
}
