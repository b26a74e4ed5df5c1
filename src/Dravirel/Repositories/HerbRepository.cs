/*
 * Supplies herb prefabs from a configured list for chunk spawning. The biome and level arguments
 * are ignored, so every herb can be picked anywhere. The random pick returns a prefab together
 * with its list index, and GetPrefabById turns that index back into the same prefab.
 */
using Dravirel.Scriptable;
using Dravirel.World;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Repositories
{
    public class HerbRepository : ChunkEntityRepository
    {
        public List<DynamicChunkEntity> herbs = new List<DynamicChunkEntity>();

        public override GameObject[] GetByBiomeAndLevel(Biomes biome, Levels levels)
        {
            GameObject[] result = new GameObject[herbs.Count];

            for (var i = 0; i < result.Length; i++)
            {
                result[i] = herbs[i].prefab;
            }

            return result;
        }

        public override EntityContainer GetRandomEntityByBiomeAndLevel(Biomes biome, Levels levels)
        {
            var prefabs = GetByBiomeAndLevel(biome, levels);
            // Integer Random.Range excludes the upper bound, so with 3 herbs the variation is 0, 1
            // or 2.
            var variation = Random.Range(0, prefabs.Length);

            return new EntityContainer { entityObject = prefabs[variation], entityVariationIndex = variation };
        }

        public override GameObject GetPrefabById(int id)
        {
            return herbs[id].prefab;
        }
    }
}
