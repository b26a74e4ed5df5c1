/*
 * Serializable world save records. WorldState holds the clock, corruption, flags, per-NPC alive
 * entries and buildings keyed by int. CharacterState.farm stores FarmState values, whose isEmpty
 * is kept separately from seedId. MiscCache maps string keys to int counts.
 */
using System.Collections.Generic;
using Dravirel.Buildings;

[System.Serializable]
public class NPCStates {
    public string id;
    public bool isAlive;
}

[System.Serializable]
public class FarmState {
    public string id;
    public string seedId;
    public float currentProgress;
    public bool isEmpty;
}

[System.Serializable]
public class WorldState
{
    public string name;
    public string persistentName;
    public string path;
    public float corruption;
    public int day;
    public int hour;
    public int minute;
    public bool deleted;
    public bool invasionInProgress;
    public List<NPCStates> npcStates = new List<NPCStates>();
    public  Dictionary<int, BuildingContainerState> buildings = new Dictionary<int, BuildingContainerState>();
    /// <summary>
    /// Each dungeon key field starts at 1 in a new instance, not 0.
    /// </summary>
    public int witchDungeonKey = 1;
    public int jungleDungeonKey = 1;
    public int iceDungeonKey = 1;
    public int oceanDungeonKey = 1;
    public int hellDungeonKey = 1;
    public int veromusDungeonKey = 1;
}

[System.Serializable]
public class MiscCache
{
    public Dictionary<string,int> extractorsState = new Dictionary<string,int>();
}
