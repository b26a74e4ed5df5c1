/*
 * Picks what to spawn at a world position from the spawn table of the biome found there.
 * Candidates are filtered by day phase and by the position's level, one is drawn uniformly, and it
 * must then pass its chance roll. Any failure along the way yields null.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel;
using Dravirel.Scriptable;
using Dravirel.Time;
using Dravirel.World;
using UnityEngine;

namespace Dravirel.Spawn{
    public static class MobSelector{
        public static SpawnSetting Select(Vector2 position, TimeCounter timeCounter){
            WorldCoordinate coord = GPS.GetPositionInWorld(position);
            SpawnSettings obj = GPS.GetBiomeObject(coord).spawn;
            try{
                List<SpawnSetting> spawnSettings;
                // Entries marked Both qualify in either phase.
                if(timeCounter.isDay)
                    spawnSettings = obj.spawnSettings.FindAll(s => s.dayPhase == DayPhaseSpawn.Day || s.dayPhase == DayPhaseSpawn.Both);
                else
                    spawnSettings = obj.spawnSettings.FindAll(s => s.dayPhase == DayPhaseSpawn.Nigth || s.dayPhase == DayPhaseSpawn.Both);
                // The level span is inclusive at both ends: a span of 3 to 5 accepts level 5.
                List<SpawnSetting> result = spawnSettings.FindAll(s => s.levelSpan.min <= coord.level && s.levelSpan.max >= coord.level);

                // With no candidates, this gives 0, and indexing the empty list throws; the catch
                // below turns that into null.
                int rand = Random.Range(0, result.Count);
                var spawn = result[rand];
                // The roll is 0 to 100 inclusive, so a chance of 30 passes on 31 of 101 values.
                if(Random.Range(0, 101) <= (int)spawn.chance){
                    if(spawn.isNpc){
                        // An NPC entry is marked as spawned before it is returned, and refused
                        // when CanSpawnThisNpc says no.
                        if(spawn.CanSpawnThisNpc()) spawn.SetNpcAsSpawned();
                        else return null;
                    }
                    return spawn;
                }
                return null;
            }catch{
                return null;
            }
        }
    }
}
