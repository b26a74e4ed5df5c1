/*
 * Data types for per-biome spawning. A BiomeSpawn asset lists the music and ambience names for day
 * and night, plus entries for mobs, trees, ores, herbs, chests, relics and fish. Each entry
 * carries a spawn chance and a minimum corruption level, and some add night-only flags or an
 * experience reward.
 */
using Dravirel.RPG.Enemies;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dravirel.Events;
using Dravirel.Item.Scriptable;

namespace Dravirel.SpawnSystem {

    [Serializable]
    public class FishData {
        public Item.Scriptable.Item lootObject;
        /// <summary>
        /// Unlike the other chance fields, this one has no Range limit in the inspector.
        /// </summary>
        public float dropChance;
        public int minimum;
        public int maximum;
        public int minimumCorruptionToSpawn = 0;
        public bool spawnOnlyOnNight = false;
        public int xp = 50;
    }

    [Serializable]
    public class GatheringRecord {
        public GameObject resource;
        /// <summary>
        /// Chance is limited to 0 through 100 in the inspector and starts at 0.
        /// </summary>
        [Range(0, 100)]
        public float chance = 0;
        public int minimumCorruptionToSpawn = 0;
        public bool nightly = false;
    }

    [Serializable]
    public class RelicSpawn {
        public GameObject relic;
        [Range(0, 100)]
        public float chance = 0;
        public int minimumCorruptionToSpawn = 0;
    }

    [Serializable]
    public class NpcSpawn {
        public string npcId;
        [Range(0, 100)]
        public float chance = 0;
        public int minimumCorruptionToSpawn = 0;
    }

    [CreateAssetMenu(fileName = "BiomeSpawn", menuName = "BiomeSpawn", order = 0)]
    public class BiomeSpawn : ScriptableObject {

        [Header("Sound")]
        public string dayMusic;
        public string nightMusic;
        public string dayAmbient;
        public string nightAmbient;

        public List<MobSpawnData> mobs = new List<MobSpawnData>();
        public List<GatheringRecord> trees = new List<GatheringRecord>();
        public List<GatheringRecord> ores = new List<GatheringRecord>();
        public List<GatheringRecord> herbs = new List<GatheringRecord>();
        public List<GatheringRecord> chests = new List<GatheringRecord>();
        public List<RelicSpawn> relics = new List<RelicSpawn>();
        public List<FishData> fishes = new List<FishData>();
    }

    [Serializable]
    public class MobSpawnData {
        public GameObject mob;
        public MobSpawnDayPhase spawnTimespan;
        public Events.EventType mobEvent;
        [Range(0, 5)]
        public int minimumCorruptionLevelToSpawn = 0;
        [Range(0, 100)]
        public float chance = 100f;

        [Header("Invasion")]
        public float invasionHp = 120f;
    }
}
