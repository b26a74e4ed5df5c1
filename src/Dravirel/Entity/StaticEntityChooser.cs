/*
 * Picks a tree or ore prefab for a spot from the biome's treeGather or oreGather, using only
 * settings whose level span contains the spot's world level. It picks one matching setting at
 * random and keeps it when a roll of 0 to 100 is at most that setting's chance; no global cap
 * applies here. Exceptions while reading the table or picking return null. These come, for
 * example, from a missing biome, another entity type or no matching setting.
 */
using Dravirel.Scriptable;
using UnityEngine;

namespace Dravirel.Entity
{
    public static class StaticEntityChooser
    {
        public static ChoosedEntity GetRandomEntityFromBiome(Vector2 position, EntityType type)
        {
            var wc = World.GPS.GetPositionInWorld(position);
            var biome = World.GPS.GetBiomeObject(wc);
            GatherSettings gather = null;

            try
            {
                switch (type)
                {
                    case EntityType.Tree:
                        gather = biome.treeGather;
                        break;
                    
                    case EntityType.Ore:
                        gather = biome.oreGather;
                        break;
                }
            }
            catch (System.Exception)
            {
                return null;
            }
            
            try
            {
                var gatherSettings = gather.gatherSettings.FindAll(s =>
                    !(s.levelSpan.min > wc.level) && s.levelSpan.max >= wc.level);
                var randomIndex = Random.Range(0, gatherSettings.Count);
                var gatherSetting = gatherSettings[randomIndex];

                var chance = Random.Range(0, 101);

                // A chance of 100 always passes. A chance of 0 passes only on a roll of 0, which
                // is one in 101.
                if (chance <= gatherSetting.chance)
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
