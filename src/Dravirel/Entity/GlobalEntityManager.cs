/*
 * Static registry of world caps keyed by prefab name. DynamicEntityChooser checks it before a
 * dynamic spawn.
 */
using System.Collections.Generic;

namespace Dravirel.Entity
{
    public static class GlobalEntityManager
    {
        public static Dictionary<string, GlobalEntity> GlobalEntities = new Dictionary<string, GlobalEntity>();

        public static void Reset()
        {
            GlobalEntities = new Dictionary<string, GlobalEntity>();
        }

        /// <summary>
        /// Starts each entity at its default chance. Dictionary.Add throws on a repeated key, so a
        /// prefab name that appears twice, or a second load without Reset, throws.
        /// </summary>
        public static void LoadDatabase(List<GlobalEntity> globalEntitiesList)
        {
            foreach (var globalEntity in globalEntitiesList)
            {
                globalEntity.currentSpawnChance = globalEntity.defaultSpawnChance;
                GlobalEntities.Add(globalEntity.prefab.name, globalEntity);
            }
        }
    }
}
