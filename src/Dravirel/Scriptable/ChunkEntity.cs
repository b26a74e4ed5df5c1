/*
 * Assets describing what chunks can contain: a prefab, its biome and level, an index id, an expiry
 * time, a cooldown defaulting to 1, and a spawn probability. Range limits that probability to 0
 * through 100 only in the inspector. DynamicChunkEntity adds an event type, a day phase and
 * maxActive, and ChestRepository lists entries of that type.
 */
using UnityEngine;
using Dravirel.World;
using Dravirel.World.Entities;
using Dravirel.Events;
using Dravirel.DayCycle;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Scriptable{
    [CreateAssetMenu(fileName = "New ChunkEntity", menuName = "ChunkEntity/Entity")]
    public class ChunkEntity : ScriptableObject {
        public ChunkEntityType type;
        public GameObject prefab;
        public Biomes biome;
        public Levels levels;
        public int idOnEntitiesIndex;
        public float expirationTime;
        public int globalCooldown = 1;
        [Range(0f, 100f)]
        public float spawnProbability = 100f;
    }

    [CreateAssetMenu(fileName = "New DynamicChunkEntity", menuName = "ChunkEntity/Dynamic Entity")]
    public class DynamicChunkEntity : ChunkEntity
    {
        [Header("Dynamic")]
        public EventTypes inEvent;
        public DayPhase dayPhase;
        public int maxActive;
    }
}
