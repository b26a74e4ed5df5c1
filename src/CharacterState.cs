/*
 * Serializable save record for one character, holding identity, progression counters, money,
 * inventory, equipped item slots, storage and farm plots keyed by string. A freshly constructed
 * instance has empty lists and dictionary rather than null.
 */
using System.Collections.Generic;
using Pathfinding.Nodes;
using Dravirel.Relics;
using Dravirel.UI;
using Dravirel.Helpers;

[System.Serializable]
public class CharacterState
{
    public string name;
    public string persistentName;
    public string path;
    public Dravirel.Framework.SelectedCharacter.Characters hero;

    public float dailyMediumCorruption;

    public List<RelicState> relics = new List<RelicState>();

    public List<PerkState> perks = new List<PerkState>();

    public List<TalentState> talents = new List<TalentState>();

    public List<ItemState> accessories = new List<ItemState>();

    public int currentLevel;

    public int currentXp;

    public int currentPerkPoints;

    public int currentTalentPoints;

    public int money;


    public List<ItemState> inventory = new List<ItemState>();

    public ItemState weapon;
    public ItemState armor;
    public ItemState helmet;
    public ItemState fishingRod;
    public ItemState trinket;
    public ItemState pickaxe;


    /// <summary>
    /// Nested list of item lists, with the outer level holding groups of ItemState slots.
    /// </summary>
    public List<List<ItemState>> storage = new List<List<ItemState>>();

    public int storageTier;

    public Dictionary<string, FarmState> farm = new Dictionary<string, FarmState>();

    public bool deleted;

    public int talentVersion;

    /// <summary>
    /// Defaults to true, so a new instance counts as completed unless set false.
    /// </summary>
    public bool tutorialCompleted = true;
}
