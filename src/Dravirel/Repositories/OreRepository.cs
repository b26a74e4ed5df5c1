/*
 * Supplies ore prefabs from a configured list for chunk spawning. The biome and level arguments
 * are ignored, so every ore can be picked anywhere. The random pick returns a prefab together with
 * its list index, and GetPrefabById turns that index back into the same prefab.
 */
using Dravirel.Scriptable;
using Dravirel.World;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Repositories
{
    public class OreRepository : ChunkEntityRepository
    {
        public List<DynamicChunkEntity> ores = new List<DynamicChunkEntity>();
        public override GameObject[] GetByBiomeAndLevel(Biomes biome, Levels levels)
        {
            GameObject[] result = new GameObject[ores.Count];

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = ores[i].prefab;
            }

            return result;
        }

        public override EntityContainer GetRandomEntityByBiomeAndLevel(Biomes biome, Levels levels)
        {
            var prefabs = GetByBiomeAndLevel(biome, levels);
            // Integer Random.Range excludes the upper bound, so with 4 ores the variation is 0 to
            // 3.
            var variation = Random.Range(0, prefabs.Length);

            return new EntityContainer { entityVariationIndex = variation, entityObject = prefabs[variation]};
        }

        public override GameObject GetPrefabById(int id)
        {
            return ores[id].prefab;
        }
    }
}
