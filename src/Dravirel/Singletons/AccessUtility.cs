/*
 * Holds static references to scene services shared across the game, such as networking, time,
 * world entities, spawning, storage, inventory and UI controllers, so any code can reach them
 * directly. Every field is public and static with no initializer, so each starts as null until
 * other code assigns it, and any reader must run after that assignment. Nothing guards
 * reassignment, so every caller sees whatever the latest writer stored.
 */
using Dravirel.RPG;
using Dravirel.Entity;
using Dravirel.Game;
using Dravirel.UI.Inventory;
using Dravirel.Spawn;
using Dravirel.NoyahEvents;
using Dravirel.Item;
using Dravirel.Navigation;
using Dravirel.Quests.Misc;
using Dravirel.Time;
using Dravirel.Crafting;
using Dravirel.Save;
using Dravirel.Factions;
using Dravirel.DayCycle;
using Dravirel.DefinitiveEntitySystem;
using Dravirel.DefinitiveNetwork;
using Mirror.FizzySteam;
using UnityEngine;

namespace Dravirel.Singletons
{
    using Inventory = Dravirel.Item.Inventory;
    using Network = Dravirel.DefinitiveNetwork.Network;
    public static class AccessUtility
    {
        public static EntityInstancer EntityInstancer;
        public static Unit MockUnit;
        public static MistsOfNoyah MistsOfNoyah;
        /// <summary>
        /// Network is a GameObject field, while networkManager uses the aliased DefinitiveNetwork
        /// Network type and inventory uses the aliased Dravirel.Item.Inventory.
        /// </summary>
        public static GameObject Network;
        public static Chat chat;
        public static Network networkManager;
        public static GameObject IngameCanvas;
        public static FizzySteamworks SteamTransporter;
        public static TimeCounter timeCounter;
        public static DayCounter dayCounter;
        public static NetworkWorld networkWorld;
        public static WorldEntityManager worldEntities;
        public static EventManager eventManager;
        public static SpawnManager spawnManager;
        public static Storage storage;
        public static FactionsDirector factionsDirector;
        public static Transform respawnPoint;
        public static InventoryState inventoryState;
        public static Autosave autoSave;
        public static Inventory inventory;
        public static AudioDatabase audioDatabase;
        public static Dravirel.Crafting.Crafting crafting;
        public static RadialController radialController;
        public static TabController tabController;
        public static TutorialChain tutorial;
        public static PowerUpSave powerUpSave;
        public static GameObject GateNpcLeft;
        public static GameObject GateNpcRight;
    }
}
