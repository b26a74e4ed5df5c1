/*
 * Spawn table rows. Each SpawnSetting pairs a prefab with a day phase, a chance, a level span and
 * an event, and can mark itself as a named NPC. SpawnSettings is the asset that holds a Biome's
 * list of these rows.
 */
using Dravirel.Events;
using Dravirel.Singletons;
using UnityEngine;
using EventTypes = Dravirel.Events.EventType;

namespace Dravirel.Scriptable{
    [System.Serializable]
    public class SpawnSetting
    {
        public DayPhaseSpawn dayPhase;
        public float chance;
        public LevelSpan levelSpan;
        public EventTypes onEvent;
        public GameObject prefab;
        [Header("If it's a NPC")]
        public bool isNpc;
        public string name;

        public bool CanSpawnThisNpc(){
            if(!isNpc)
                return false;
            
            // name is the key into AccessUtility.MistsOfNoyah.NpcStates. ContainsKey is checked
            // first, so the indexer never receives a missing key.
            if(AccessUtility.MistsOfNoyah.NpcStates.ContainsKey(name))
                _ = AccessUtility.MistsOfNoyah.NpcStates[name];

            return false;
        }

        public void SetNpcAsSpawned(){
            // Nothing past this guard runs unless CanSpawnThisNpc returns true.
            if(!CanSpawnThisNpc())
                return;

            if(AccessUtility.MistsOfNoyah.NpcStates.ContainsKey(name))
                _ = AccessUtility.MistsOfNoyah.NpcStates[name];
        }
    }

    [CreateAssetMenu(fileName = "New SpawnSettings", menuName = "Biome/SpawnSettigns")]
    public class SpawnSettings : ScriptableObject
    {
        public System.Collections.Generic.List<SpawnSetting> spawnSettings = new System.Collections.Generic.List<SpawnSetting>();   
    }
}
