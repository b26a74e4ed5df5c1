/*
 * Chooses one static entity for each child of a chunk instance whose tag has a static repository.
 * The repository picks a random entity, the spawn director rolls whether it appears, and the
 * result is stored under the child's index. Children with unknown tags get no slot, failed rolls
 * get a None entity, and slots already present are kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class StaticEntityPicker : IChunkEntityPicker
    {
        private EntityRepositoryProvider _repositoryProvider;
        private IChunkEntitySpawnDirector _spawnDirector;

        public StaticEntityPicker(EntityRepositoryProvider repositoryProvider, IChunkEntitySpawnDirector spawnDirector)
        {
            _repositoryProvider = repositoryProvider;
            _spawnDirector = spawnDirector;
        }

        public void DefineEntities(GameObject chunkInstance, Biomes biome, Levels level,
                                   Dictionary<int, ChunkEntity> entities)
        {
            var parent = chunkInstance.transform;

            for (var i = 0; i < parent.childCount; i++)
            {
                var child = parent.GetChild(i);
                var repository = _repositoryProvider.GetStaticEntityRepositoryByTag(child.tag);

                if (repository != null)
                {
                    // Biome and level are passed through, though StaticEntityRepository does not
                    // use them.
                    var entity = repository.GetRandomEntity(biome, level);
                    AddEntityOnDictionary(_spawnDirector.DefineSpawn(entity), i, entities);
                }
            }
        }

        private void AddEntityOnDictionary(ChunkEntity entity, int childIndex, Dictionary<int, ChunkEntity> entities)
        {
            // Existing entries are left alone, so calling twice with the same dictionary keeps the
            // first pick.
            if (!entities.ContainsKey(childIndex))
            {
                entities.Add(childIndex, entity);
            }
        }
    }
}
