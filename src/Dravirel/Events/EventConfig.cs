/*
 * Settings for one world event: its particles, the corruption level it needs, its start chance in
 * percent, and its duration range, which EventDirector rounds up to whole seconds.
 */
using System;
using UnityEngine;

namespace Dravirel.Events
{
    [Serializable]
    public class EventConfig
    {
        public EventParticleController particle;
        public int minimumCorruptionLevel;
        [Range(0, 100)] public float chance = 100f;
        public float minDuration = 120f;
        public float maxDuration = 400f;
    }
}
