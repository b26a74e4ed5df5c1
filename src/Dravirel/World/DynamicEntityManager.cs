/*
 * Holds the ore, herb and chest repositories and the lists of concrete dynamic entities for each,
 * and hands out a random concrete chest or herb.
 */
using Dravirel.DayCycle;
using Dravirel.Events;
using Dravirel.Repositories;
using Dravirel.World;
using Dravirel.World.Entities;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.World
{
    public class DynamicEntityManager : MonoBehaviour
    {
        [Header("Repositories")]
        public OreRepository ores;
        public Repositories.HerbRepository herbs;
        public ChestRepository chests;

        [Header("Dynamic Entites")]
        public List<ConcreteDynamicEntity> concreteOres = new List<ConcreteDynamicEntity>();
        public List<ConcreteDynamicEntity> concreteHerbs = new List<ConcreteDynamicEntity>();
        public List<ConcreteDynamicEntity> concreteChests = new List<ConcreteDynamicEntity>();

        private void Start()
        {
            ProcessRepositories();
        }

        private void ProcessRepositories()
        {

        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        /// Count-1 and the choice is uniform over the whole list. An empty list makes the indexing
        /// throw.
        /// </summary>
        public ConcreteDynamicEntity GetDynamicChest(Biomes biome, Levels levels)
        {
            int concreteChestIndex = Random.Range(0, concreteChests.Count);
            return concreteChests[concreteChestIndex];
        }

        /// <summary>
        /// Same uniform pick as GetDynamicChest, over the herb list.
        /// </summary>
        public ConcreteDynamicEntity GetDynamicHerb(Biomes biome, Levels levels)
        {
            int concreteHerbIndex = Random.Range(0, concreteHerbs.Count);
            return concreteHerbs[concreteHerbIndex];
        }
    }
}
