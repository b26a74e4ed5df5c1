/*
 * At Start, registers each scriptable entity in ChunkEntityIndex under its list position, then
 * serves random entries mapped to ChunkEntity.
 */
using UnityEngine;

namespace Dravirel.World.Entities
{
    public class StaticEntityRepository : EntityRepository
    {
        private ChunkEntityIndex _index;
        private IScriptableChunkEntityMapper _mapper = new StaticChunkEntityMapper();

        private void Start()
        {
            _index = GameObject
                     .FindGameObjectWithTag("ChunkEntityIndex")
                     .GetComponent<ChunkEntityIndex>();

            AddEntitiesOnIndex();
        }

        public override ChunkEntity GetRandomEntity(Biomes biome, Levels level)
        {
            // The list position doubles as the variation, so 5 entities give 0 to 4; biome and
            // level are not used, and an empty list makes the indexer throw.
            var variation  = Random.Range(0, entites.Count);
            var selectedEntity = entites[variation];
            return _mapper.Map(selectedEntity, variation);
        }

        private void AddEntitiesOnIndex()
        {
            for (var i = 0; i < entites.Count; i++)
            {
                // Position i matches the variation that GetRandomEntity reports for the same
                // entry.
                _index.Add(entites[i], i);
            }
        }
    }
}
