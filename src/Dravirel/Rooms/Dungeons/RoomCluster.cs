/*
 * Defines one dungeon run: its id, difficulty level, rooms, loot, mob presets and recommendations
 * per difficulty, and affixes per level. Init starts a run by counting tagged players that carry
 * Stats, marking the cluster active, clearing the spawn cache so rooms spawn mobs again, and
 * restarting a 20-second CountDown. When the countdown ends, it requests travel to entryPoint.
 * Level 0 is normal, 1 is heroic and 2 or more is mythic; GetMobLevel and the affix lookups both
 * key off that level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using Mirror;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons
{
    public class RoomCluster : MonoBehaviour
    {
        public string id;
        public bool isActive;
        public int level;
        
        
        
        [Header("Room")]
        public string entryPoint = "f1";

        [Header("Loot")] 
        public List<Item.Scriptable.Item> normalLoots = new List<Item.Scriptable.Item>();
        public List<Item.Scriptable.Item> heroicLoots = new List<Item.Scriptable.Item>();

        public PXCacheCluster<string> spawnCache = new PXCacheCluster<string>(true);
        
        public List<string> roomList = new List<string>();
        
        /// <summary>
        /// Holds -1 when no countdown runs, and 20 down to 1 while one does.
        /// </summary>
        public int counter = -1;

        [Header("Mythic")]
        public float timeToPlus2;
        public float timeToPlus1;
        public float mythicTime = 8f;
        public Sprite bossKey;
        

        public int playerCount = 1;

        [Header("Mobs")] 
        public DungeonMobPreset normalMobPreset;
        public DungeonMobPreset heroicMobPreset;
        public DungeonMobPreset mythicMobPreset;
        
        
        [Header("Recommendation")] 
        public DungeonRecommendation normalRecommendation;
        public DungeonRecommendation heroicRecommendation;
        public DungeonRecommendation mythicRecommendation;
        
        [Header("Affixes")]
        public List<DungeonAffixContainer> affixes = new List<DungeonAffixContainer>();
        
        public CoroutineHandle counterCoroutine;
        public bool IsNormal => level == 0;
        
        
        public bool IsHeroic => level == 1;
        
        public bool IsMythic => level > 1;

        /// <summary>
        /// Mythic levels start at 0: level 2 is mythic 0 and level 5 is mythic 3.
        /// </summary>
        public int MythicLevel => level - 2;

        public void Init(int level)
        {
            try
            {
                // Only objects tagged Player that carry Stats are counted. If this throws,
                // playerCount keeps its previous value.
                var ps = GameObject.FindGameObjectsWithTag("Player")
                                      .Where(p => p != null && p.GetComponent<Stats>() != null).ToArray();
                playerCount = ps.Length;
            }
            catch (Exception ex)
            {
                
            }
            this.level = level;
            isActive = true;
            spawnCache.ClearCluster();
            // Kills any earlier countdown, so repeated Init calls don't leave two timers that both
            // request travel.
            Timing.KillCoroutines(counterCoroutine);
            counterCoroutine = Timing.RunCoroutine(CountDown());
        }

        public int GetMobLevel(DungeonMobType mobType)
        {
            // Any level other than 0 or 1, negative ones included, uses the mythic preset.
            var preset = level switch
            {
                0 => normalMobPreset,
                1 => heroicMobPreset,
                _ => mythicMobPreset
            };

            var mobLevel = 1;
            
            mobLevel = mobType switch
            {
                DungeonMobType.Trash => preset.trashMobLevel,
                DungeonMobType.Elite => preset.eliteMobLevel,
                DungeonMobType.Miniboss => preset.miniBossLevel,
                DungeonMobType.Boss => preset.bossLevel,
                _ => preset.trashMobLevel
            };

            return mobLevel;
        }

        public bool HasAffixOnThisLevel()
        {
            try
            {
                // Affix containers are indexed by level, so a level past the end of the list
                // returns false instead of throwing.
                return affixes[level].affixes.Count > 0;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        public DungeonAffixContainer GetAffixesOnLevel()
        {
            // Unlike HasAffixOnThisLevel, this indexes directly and throws for a level with no
            // container.
            return affixes[level];
        }
        
        /// <summary>
        /// counter runs 20, 19, down to 1, once per second. Travel to entryPoint is then requested
        /// and counter goes back to -1.
        /// </summary>
        public IEnumerator<float> CountDown()
        {
            for (int i = 0; i < 20; i++)
            {
                counter = 20 - i;
                yield return Timing.WaitForSeconds(1f);
            }
            Passport.Instance.RequestTravel(entryPoint);
            counter = -1;
        }
    }
}
