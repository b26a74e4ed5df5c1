/*
 * Supplies chest prefabs through the ChunkEntityRepository contract, from an inspector-filled list
 * of DynamicChunkEntity assets. The random pick and the id lookup share one indexing: position i
 * in the built array is chests[i]. An EntityContainer's entityVariationIndex can therefore be
 * passed to GetPrefabById to get the same prefab back.
 */
using System.Collections.Generic;
using Dravirel.Scriptable;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.Repositories{
    public class ChestRepository : ChunkEntityRepository
    {
        public List<DynamicChunkEntity> chests = new List<DynamicChunkEntity>();

        public override GameObject[] GetByBiomeAndLevel(Biomes biome, Levels levels)
        {
            GameObject[] result = new GameObject[chests.Count];
            
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = chests[i].prefab;
            }

            return result;
        }

        public override EntityContainer GetRandomEntityByBiomeAndLevel(Biomes biome, Levels levels)
        {
            GameObject[] objects = GetByBiomeAndLevel(biome, levels);
            // The int overload of Random.Range excludes the maximum, so the index runs from 0 to
            // Length-1. With an empty chests list it returns 0, and the array access below throws.
            int variationIndex = Random.Range(0, objects.Length);

            return new EntityContainer
            {
                entityObject = objects[variationIndex],
                entityVariationIndex = variationIndex
            };
        }

        public override GameObject GetPrefabById(int id)
        {
            return chests[id].prefab;
        }
   }
}
