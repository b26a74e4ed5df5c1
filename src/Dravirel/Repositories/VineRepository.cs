/*
 * Supplies vine prefabs from a configured list of plain chunk entities for spawning. The biome and
 * level arguments are ignored, so every vine can be picked anywhere. The random pick returns a
 * prefab with its list index, and GetPrefabById maps that index back to the prefab.
 */
using Dravirel.Scriptable;
using Dravirel.World;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.Repositories
{
    public class VineRepository : ChunkEntityRepository
    {
        public List<ChunkEntity> vines = new List<ChunkEntity>();

        public override GameObject[] GetByBiomeAndLevel(Biomes biome, Levels levels)
        {
            GameObject[] result = new GameObject[vines.Count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = vines[i].prefab;
            }

            return result;
        }
        public override GameObject GetPrefabById(int id)
        {
            return vines[id].prefab;
        }

        public override EntityContainer GetRandomEntityByBiomeAndLevel(Biomes biome, Levels levels)
        {
            var prefabs = GetByBiomeAndLevel(biome, levels);
            // Integer Random.Range excludes the upper bound, so with 2 vines the variation is 0 or
            // 1.
            var variation = Random.Range(0, prefabs.Length);

            return new EntityContainer { entityVariationIndex = variation, entityObject = prefabs[variation]};
        }
    }
}
