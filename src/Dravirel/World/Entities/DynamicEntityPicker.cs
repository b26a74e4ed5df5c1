/*
 * Fills a chunk's entity dictionary with dynamic entities for child slots that are still empty.
 * For each child of the chunk instance, it looks up a dynamic repository by the child's tag and
 * draws a random entity for the biome and level. It passes that entity through the spawn director
 * and stores the result under the child's index. EntityHolder runs it after the static picker, so
 * slots already taken keep their entity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class DynamicEntityPicker : IChunkEntityPicker
    {
        private EntityRepositoryProvider _repositoryProvider;
        private IChunkEntitySpawnDirector _spawnDirector;

        public DynamicEntityPicker(EntityRepositoryProvider repositoryProvider, IChunkEntitySpawnDirector spawnDirector)
        {
            _repositoryProvider = repositoryProvider;
            _spawnDirector = spawnDirector;
        }

        public void DefineEntities(GameObject chunkInstance, Biomes biome, Levels level, Dictionary<int, ChunkEntity> entities)
        {
            Transform parent = chunkInstance.transform;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);

                if (!entities.ContainsKey(i))
                {
                    EntityRepository repository = _repositoryProvider.GetDynamicEntityRepositoryByTag(child.tag);
                    if (repository != null)
                    {
                        ChunkEntity pickEntity = repository.GetRandomEntity(biome, level);
                        AddEntityOnDictionary(_spawnDirector.DefineSpawn(pickEntity), i, entities);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a entities to the current chunk entities dictionary.
        /// </summary>
        /// <param name="entity">The entity to be added.</param>
        /// <param name="childIndex">The index of the entity.</param>
        /// <param name="entities">The current chunk entities dictionary. </param>
        private void AddEntityOnDictionary(ChunkEntity entity, int childIndex, Dictionary<int, ChunkEntity> entities)
        {
            // The key is checked again here, so a direct call never throws on a duplicate and the
            // existing entry is kept.
            if (!entities.ContainsKey(childIndex))
            {
                entities.Add(childIndex, entity);
            }
        }
    }
}
