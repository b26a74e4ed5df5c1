/*
 * Designer asset gathering what one biome needs: pattern files, spawn and gather tables, fishing
 * spawns, a faction building, room prefabs per chunk shape, day-phase ambience, audio and a global
 * event database. Unity does not serialize the private id, so the field initializer gives a new
 * GUID each time the asset is loaded.
 */
using Dravirel.DayCycle;
using static Dravirel.DayCycle.DayPhases;
using Dravirel.NoyahEvents;
using Project.Framework.Fishing;
using System;
using UnityEngine;

namespace Dravirel.Scriptable {
    [CreateAssetMenu(fileName = "New Biome", menuName = "Database/Biome")]
    [Serializable]
    public class Biome : ScriptableObject {

        //Name
        [Header("Name")]
        public string name;

        public string parallaxTitle;

        //Id
        private string id = Guid.NewGuid().ToString();
        public FactionKind faction;
        //Pattern Files
        [Header("Pattern Files")]
        public string folderName;
        /// <summary>
        /// Default array sizes like this one apply only to a newly created asset. Once the asset is
        /// saved, the length set in the inspector wins.
        /// </summary>
        public PatternFile[] patterns = new PatternFile[3];
        
        /// <summary>
        /// One pattern file inside folderName, together with the percentage given to it.
        /// </summary>
        [System.Serializable]
        public struct PatternFile {
            public string fileName;
            public float percentage;
        }

        //Settings
        [Header("Settings")]
        public SpawnSettings spawn;
        /// <summary>
        /// Each gather asset holds its own list of GatherSetting rows, one asset per resource kind.
        /// </summary>
        public GatherSettings treeGather;
        public GatherSettings oreGather;
        public GatherSettings herbGather;
        public GatherSettings chestGather;
        public GatherSettings powerUpGather;
        public FishingSpawnConfigs fishingSpawn;

        //Faction
        [Header("Faction")]
        public GameObject FactionBuilding;
        
        //General Chunks
        [Header("Chunks")]
        public ChunkRoom[] Passage = new ChunkRoom[3];
        public ChunkRoom[] BossRoomLeft = new ChunkRoom[3];
        public ChunkRoom[] BossRoomCenter = new ChunkRoom[3];
        public ChunkRoom[] BossRoomRight = new ChunkRoom[3];
        public ChunkRoom[] Pipe = new ChunkRoom[3];
        public ChunkRoom[] Cross = new ChunkRoom[3];
        public ChunkRoom[] SurfacePassage = new ChunkRoom[3];
        public ChunkRoom[] SurfaceUndergroundPassage = new ChunkRoom[3];
        public ChunkRoom[] LLeftTop = new ChunkRoom[3];
        public ChunkRoom[] LRightTop = new ChunkRoom[3];
        public ChunkRoom[] LeftDoor = new ChunkRoom[3];
        public ChunkRoom[] RightDoor = new ChunkRoom[3];
        public ChunkRoom[] LLeftBottom = new ChunkRoom[3];
        public ChunkRoom[] LRightBottom = new ChunkRoom[3];
        public ChunkRoom[] TransitionLeft = new ChunkRoom[3];
        public ChunkRoom[] TransitionRight = new ChunkRoom[3];
        public ChunkRoom[] HalfHLeft = new ChunkRoom[3];
        public ChunkRoom[] HalfHRight = new ChunkRoom[3];
        public ChunkRoom[] T = new ChunkRoom[3];
        public ChunkRoom[] InverseT = new ChunkRoom[3];
        public ChunkRoom[] EndRoomRight = new ChunkRoom[3];
        public ChunkRoom[] EndRoomLeft = new ChunkRoom[3];
        public ChunkRoom[] EndRoomTop = new ChunkRoom[3];
        public ChunkRoom[] EndRoomBottom = new ChunkRoom[3];
        public ChunkRoom[] City = new ChunkRoom[1];
        public ChunkRoom[] Transition = new ChunkRoom[1];

        /// <summary>
        /// Entry type for the chunk shape arrays above: one room prefab and its percentage. City
        /// and Transition default to one entry and the other shapes to three.
        /// </summary>
        [System.Serializable]
        public struct ChunkRoom {
            public GameObject roomPrefab;
            public float percentage;
        }

        //Ambient
        [Header("Ambient")]
        public DayPhaseConfig morning;
        public DayPhaseConfig afternoon;
        public DayPhaseConfig night;

        //SFX
        [Header("SFX")]
        public AudioClip dayMusic;
        /// <summary>
        /// Day and night each get a music clip and an ambient clip.
        /// </summary>
        public AudioClip dayAmbient;
        public AudioClip nightMusic;
        public AudioClip nightAmbient;

        //Events
        [Header("Events")]
        public GlobalEventDatabase events;
    }
}
