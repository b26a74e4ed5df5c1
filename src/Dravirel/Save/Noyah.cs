/*
 * Serializable save model. Noyah keeps up to 99 single-player and 99 multiplayer World slots, and
 * each World records one world's identity, clock, day, NPC states and gates.
 */
using System.Collections.Generic;
using Dravirel.DayCycle;
using Dravirel.Game;
using Dravirel.Repositories;
using Dravirel.Singletons;
using UnityEngine;

namespace Dravirel.Save{
    [System.Serializable]
    public class Noyah{
        public World[] singlePlayerWorlds = new World[99];
        public World[] multiPlayerWorlds = new World[99];

        /// <summary>
        /// index must lie between 0 and 98, or the array access throws, and an occupied slot is
        /// replaced. Password and description come from Dravirel.Game.World, because plain World
        /// here names the save class.
        /// </summary>
        public void AddWorld(int seed, int index, string name, string id, bool isMultiPlayer = false){
            if(isMultiPlayer)
                multiPlayerWorlds[index] = new World(name, seed, id){password = Game.World.password, description = Game.World.description };
            else
                singlePlayerWorlds[index] = new World(name, seed, id){password = Game.World.password, description = Game.World.description };
        }
    }

    [System.Serializable]
    public class World{
        public string id;
        public string name;
        public int seed;
        public string description;
        public string password;
        public Dravirel.Time.TimeData currentHour;
        public int currentDay;
        public Dictionary<string, NPCStates> npcStates;
        public GateState[] gates;

        public World(){}
        public World(string name, int seed, string id){
            this.id = id;
            this.name = name;
            this.seed = seed;
            this.description = description;
        }
    }
}
