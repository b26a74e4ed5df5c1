using UnityEngine;

namespace Dravirel.World.Entities
{
    public class DynamicEntityRepository : EntityRepository
    {
        private IDynamicChunkEntityService _service;
        private ChunkEntityIndex _index;

        /// <summary>
        /// Registers the entities on the index before building the service. The ChunkEntityIndex
        /// must already have run Awake.
        /// </summary>
        public void Start()
        {
            _index = GameObject.FindGameObjectWithTag("ChunkEntityIndex").GetComponent<ChunkEntityIndex>();
            AddEntitiesOnIndex();
            _service = new DynamicChunkEntityQueueService(entites);
        }

        /// <summary>
        /// Gets a random entity which will be encapsulated from its queues.
        /// </summary>
        /// <param name="biome">The biome which the entity will spawn on.</param>
        /// <param name="level">The level which of the biome will house the entity.</param>
        /// <returns>A random entity encapsulated from its queues.</returns>
        public override ChunkEntity GetRandomEntity(Biomes biome, Levels level)
        {
            return _service.GetRandomEntity();
        }

        private void AddEntitiesOnIndex()
        {
            for(int i = 0; i < entites.Count; i++)
            {
                _index.Add(entites[i], i);
            }
        }
    }
}
