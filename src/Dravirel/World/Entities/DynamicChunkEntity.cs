using System;
using Dravirel.Scriptable;
using Dravirel.Utils;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// A pooled entity that leaves its queue and returns to it after entityCooldown minutes.
    /// </summary>
    [Serializable]
    public class DynamicChunkEntity : ChunkEntity
    {
        public int quadrantID;
        public int chunkID;
        public bool isActive;
        public bool inCooldown;
        public GameObject instance;
        public DateTime removeDate;
        public DateTime comebackDate;
        public int entityCooldown;

        public DynamicChunkEntityQueue entityQueue;

        public DynamicChunkEntity(
            ChunkEntityType type, 
            GameObject prefab, 
            int globalCooldown, 
            float spawnProbability) : base(type, prefab, globalCooldown, spawnProbability) {  }

        /// <summary>
        /// Returns itself to its queue.
        /// </summary>
        public void ReturnToEntityQueue()
        {
            // The flag is cleared before re-enqueueing; DynamicEntityQueue later drops entries
            // whose inCooldown is false.
            inCooldown = false;
            entityQueue.Enqueue(this);
        }

        /// <summary>
        /// Sets the remove date as the current system date.
        /// </summary>
        private void SetRemoveDate()
        {
            // Local DateTime.Now is used, so cooldowns follow the system clock and its changes.
            removeDate = DateTime.Now;
        }

        /// <summary>
        /// Calculates the comeback date as the remove date plus entity cooldown.
        /// </summary>
        private void CalculateComebackDate()
        {
            // For example, removed at 10:00 with entityCooldown 15 gives a comeback at 10:15.
            comebackDate = removeDate.AddMinutes(entityCooldown);
        }   

        /// <summary>
        /// Defines the cooldown information of the entity.
        /// </summary>
        public void DefineCooldownTime()
        {
            //Removal DateTime
            SetRemoveDate();

            //Comeback DateTime
            CalculateComebackDate();

            inCooldown = true;
        }
    }
}
