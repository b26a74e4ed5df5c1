/*
 * Data rows for gather tables. LevelSpan is a min/max pair, also used by SpawnSetting.
 * GatherSetting ties an entity type and prefab to a day phase, a chance, a level span and an
 * event.
 */
using Dravirel.Events;
using UnityEngine;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Scriptable
{
    [System.Serializable]
    public class LevelSpan
    {
        public int min;
        public int max;
    }

    [System.Serializable]
    public class GatherSetting 
    {
        public EntityType type;
        public DayPhaseSpawn dayPhase;
        public float chance;
        public LevelSpan levelSpan;
        public EventTypes onEvent;
        public GameObject prefab;
    }
}
