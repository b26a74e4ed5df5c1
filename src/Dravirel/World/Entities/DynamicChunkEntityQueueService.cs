using System.Collections.Generic;
using System.Linq;
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.World.Entities
{
    /// <summary>
    /// Builds one queue per scriptable entity and picks among them at random.
    /// </summary>
    public class DynamicChunkEntityQueueService : IDynamicChunkEntityService
    {
        private List<Scriptable.ChunkEntity> _preEntites;

        private List<IChunkEntityQueue> _queue = new List<IChunkEntityQueue>();

        public DynamicChunkEntityQueueService(List<Scriptable.ChunkEntity> preEntites)
        {
            _preEntites = preEntites;

            PopulateQueue(_preEntites);
        }

        /// <summary>
        /// Populates its queues based on a IS entities collection.
        /// </summary>
        /// <param name="entities">The IS entities collection.</param>
        private void PopulateQueue(List<Scriptable.ChunkEntity> entities)
        {
            for (int i = 0; i < entities.Count; i++)
            {
                // Every entry must be a Scriptable.DynamicChunkEntity, or this cast throws.
                var queue = new DynamicChunkEntityQueue((Scriptable.DynamicChunkEntity)entities[i]);
                _queue.Add(queue);
            }
        }

        /// <summary>
        /// Gets a random dynamic entity from its queues.
        /// </summary>
        /// <returns>The random dynamic entity.</returns>
        public DynamicChunkEntity GetRandomEntity()
        {
            // The int overload of Random.Range excludes its maximum, so the range is 0 to Count-1.
            // An empty list would index out of range, and an empty chosen queue yields null.
            int randIndex = Random.Range(0, _queue.Count);
            return _queue[randIndex].Dequeue();
        }

        /// <summary>
        /// The queue built from the entity at that index of the list, or null when there is none.
        /// </summary>
        public IChunkEntityQueue GetEntityQueueByIndex(int index)
        {
            return index >= 0 && index < _queue.Count ? _queue[index] : null;
        }
    }
}
