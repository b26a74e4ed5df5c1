/*
 * Picks a prefab for a chest, herb or power-up spot from the gather table of the biome at that
 * spot, using only settings that match the spot's world level. It picks one matching setting at
 * random, then rolls 0 to 100. Prefabs listed in GlobalEntityManager use that entity's current
 * spawn chance as the threshold and are refused once their world cap is full. Exceptions raised
 * while reading the gather table or picking from it return null, which EntityDirector stores as an
 * empty spot.
 */
using UnityEngine;

namespace Dravirel.Entity
{
    /// <summary>
    /// Holds the picked prefab and its name. EntityDirector and EntityInstancer test that name
    /// against null to tell filled spots from empty ones.
    /// </summary>
    public class ChoosedEntity
    {
        public string prefabName;
        public GameObject prefab;

        public ChoosedEntity(GameObject prefab)
        {
            prefabName = prefab.name;
            this.prefab = prefab;
        }
    }
    
    public static class DynamicEntityChooser
    {
        public static ChoosedEntity GetRandomEntityFromBiome(Vector2 position, Dravirel.Scriptable.EntityType type)
        {
            var wc = World.GPS.GetPositionInWorld(position);
            var biome = World.GPS.GetBiomeObject(wc);
            Dravirel.Scriptable.GatherSettings gather = null;

            try
            {
                switch (type)
                {
                    case Scriptable.EntityType.Chest:
                        gather = biome.herbGather;
                        break;
                    
                    case Scriptable.EntityType.Herb:
                        gather = biome.herbGather;
                        break;
                    
                    case Scriptable.EntityType.PowerUp:
                        gather = biome.powerUpGather;
                        break;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
            
            try
            {
                // Keeps settings whose level span contains the spot's level, inclusive at both
                // ends: a span of 3–5 matches levels 3, 4 and 5.
                var gatherSettings = gather.gatherSettings.FindAll(s =>
                    !(s.levelSpan.min > wc.level) && s.levelSpan.max >= wc.level);
                // Integer Random.Range excludes its upper bound, so each match is equally likely.
                // With no matches it returns 0, the index below throws, and the catch turns that
                // into null.
                var randomIndex = Random.Range(0, gatherSettings.Count);
                var gatherSetting = gatherSettings[randomIndex];

                // A roll of 0 to 100 inclusive, which is 101 outcomes.
                var chance = Random.Range(0, 101);
                // Every roll passes this threshold, so it applies to prefabs with no global cap
                // entry.
                var maxSpawn = 100000000f;
                if (GlobalEntityManager.GlobalEntities.ContainsKey(gatherSetting.prefab.name))
                {
                    var globalEntity = GlobalEntityManager.GlobalEntities[gatherSetting.prefab.name];
                    // Once the cap is reached, nothing spawns. The count goes up before the roll,
                    // even when the roll then fails.
                    if (globalEntity.CanSpawn())
                    {
                        maxSpawn = globalEntity.currentSpawnChance;
                        globalEntity.Add();
                    }
                    else
                    {
                        return null;
                    }
                }

                // With a current spawn chance of 30, rolls 0–30 pass, which is 31 of 101 outcomes.
                if (chance <= maxSpawn)
                {
                    return new ChoosedEntity(gatherSetting.prefab);
                }
                return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
