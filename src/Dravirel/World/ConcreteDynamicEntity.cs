/*
 * Describes a pool of dynamic chunk entities for one type, biome, level, day phase and event, with
 * a first-in-first-out queue of indices into its entities list. InitializeEntityQueue fills the
 * queue once the entities are in place. Activation takes the front index, marks that entity active
 * with its quadrant, chunk and child position, and dequeues it. DynamicChunkEntityInfo pairs an
 * entity with the time it may come back.
 */
using Dravirel.DayCycle;
using Dravirel.Events;
using Dravirel.World.Entities;
using System;
using System.Collections.Generic;
using UnityEngine;
using EventTypes = Dravirel.Events.EventType;
namespace Dravirel.World
{
    [Serializable]
    public class ConcreteDynamicEntity
    {
        // Entity details
        public ChunkEntityType type;
        public Biomes biome;
        public Levels levels;
        public DayPhase dayPhase;
        public EventTypes inEvent;
        public int maxActive;

        // Entity lists details
        public int currentActive;
        public int available;
        public int globalCooldown;
        public int queueSize;
		public List<DynamicChunkEntity> entities = new List<DynamicChunkEntity>();
		public List<int> queue = new List<int>();

		/// <summary>
		/// Leaves globalCooldown at 0.
		/// </summary>
		public ConcreteDynamicEntity(ChunkEntityType type, Biomes biome, Levels levels, DayPhase dayPhase, EventTypes inEvent, int maxActive)
        {
            this.type = type;
            this.biome = biome;
            this.levels = levels;
            this.dayPhase = dayPhase;
            this.inEvent = inEvent;
            this.maxActive = maxActive;

            currentActive = 0;
        }

		/// <summary>
		/// Same as the other constructor, but also sets globalCooldown.
		/// </summary>
		public ConcreteDynamicEntity(ChunkEntityType type, Biomes biome, Levels levels, DayPhase dayPhase, EventTypes inEvent, int maxActive, int globalCooldown)
		{
			this.type = type;
			this.biome = biome;
			this.levels = levels;
			this.dayPhase = dayPhase;
			this.inEvent = inEvent;
			this.maxActive = maxActive;

            currentActive = 0;
			this.globalCooldown = globalCooldown;
		}


		/// <summary>
		/// Appends every index in order; for example, three entities give queue [0,1,2] and
		/// queueSize 3. Calling it again appends the indices a second time.
		/// </summary>
		public void InitializeEntityQueue()
		{
			for (int i = 0; i < entities.Count; i++)
			{
				queue.Add(i);
			}

			// Records the entity count, not the current queue length.
			queueSize = entities.Count;
		}

		public bool TheresAnyEntityToActive()
		{
			if (queue.Count > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Throws on an empty queue, so check TheresAnyEntityToActive first.
		/// </summary>
		public int GetFirstOnQueue()
		{
			return queue[0];
		}

		public void RemoveFirstOnQueue()
		{
			// RemoveAt(0) shifts the rest down, bringing the next index to the front.
			queue.RemoveAt(0);
		}

		public DynamicChunkEntity GetEntityByIndex(int index)
		{
			return entities[index];
		}

        /// <summary>
        /// Removes the front of the queue whatever index was passed, so queue and entity stay in
        /// step only when the index came from GetFirstOnQueue, as in ActivateFirstEntityOnQueue.
        /// </summary>
        public DynamicChunkEntity ActivateEntity(int quadrantID, int chunkID, int childIndex, int index)
        {
            DynamicChunkEntity entity = GetEntityByIndex(index);
            entity.isActive = true;
            entity.quadrantID = quadrantID;
            entity.chunkID = chunkID;
            entity.childIndex = childIndex;
            RemoveFirstOnQueue();

            return entity;
        }

        public DynamicChunkEntity ActivateFirstEntityOnQueue(int quadrantID, int chunkID, int childIndex)
        {
            return ActivateEntity(quadrantID, chunkID, childIndex, GetFirstOnQueue());
        }
	}

	[Serializable]
	public class DynamicChunkEntityInfo
    {
        public DynamicChunkEntity entity;
        public DateTime comebackTime;

        public DynamicChunkEntityInfo(DynamicChunkEntity entity, DateTime comebackTime)
        {
            this.entity = entity;
            this.comebackTime = comebackTime;
        }
    }
}
