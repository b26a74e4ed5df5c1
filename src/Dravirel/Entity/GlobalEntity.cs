/*
 * World-wide cap for one prefab. It tracks how many exist and lowers the spawn chance linearly as
 * the count rises.
 */
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Entity
{
    [System.Serializable]
    public class GlobalEntity
    {
        public GameObject prefab;
        public float defaultSpawnChance;
        public int maxInWorld;
        public int currentInWorld;
        public float currentSpawnChance;

        public bool CanSpawn()
        {
            return currentInWorld < maxInWorld;
        }

        /// <summary>
        /// Does nothing at the cap, so Add never pushes currentInWorld above maxInWorld.
        /// </summary>
        public void Add()
        {
            if (!CanSpawn())
                return;

            currentInWorld += 1;
            UpdatePercentage();
        }

        /// <summary>
        /// Does nothing at zero, so Remove never takes the count below zero.
        /// </summary>
        public void Remove()
        {
            if (currentInWorld <= 0)
                return;
            
            currentInWorld -= 1;
            UpdatePercentage();
        }

        /// <summary>
        /// With defaultSpawnChance 50 and maxInWorld 5, each instance takes away 10, so two in the
        /// world give 30 and five give 0.
        /// </summary>
        private void UpdatePercentage()
        {
            var eachSpawnPertencage = defaultSpawnChance / maxInWorld;
            var subtractPercentage = eachSpawnPertencage * currentInWorld;
            currentSpawnChance = defaultSpawnChance - subtractPercentage;
        }
    }
}
