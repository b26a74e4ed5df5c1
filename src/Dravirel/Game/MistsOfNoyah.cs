/*
 * Bootstraps the game scene and carries per-world state between the live game and the save file.
 * Awake sets static mode flags on NetworkInfo and World, publishes this object and key scene
 * objects through AccessUtility, makes sure localization is loaded, resets and reloads the global
 * item, buff, entity and skill managers from the assigned databases, and hands coin and item
 * prefabs to the item manager. Save and LoadWorld find the saved world whose seed matches
 * AccessUtility.networkWorld and copy hour, day, NPC states and gates between it and the running
 * game.
 */
using TordeVel.Internationalization;
using Mirror;
using Dravirel.Buff;
using Dravirel.Buff.Scriptable;
using Dravirel.DefinitiveCombat;
using Dravirel.DefinitiveCombat.Scriptable;
using Dravirel.DefinitiveNetwork;
using Dravirel.Entity;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Misc;
using Dravirel.Save;
using Dravirel.Singletons;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Dravirel.Game
{
    public class MistsOfNoyah : MonoBehaviour
    {
        #region fields
        [Header("Network")]
        public GameObject NetworkManager;
        public TelepathyTransport TelepathyTransport;

        [Header("Databases")]
        public GlobalEntityDatabase entityDatabase;
        public GlobalBuffDatabase buffDatabase;
        public GlobalItemDatabase itemDatabase;
        public GlobalSkillDatabase skillDatabase;

        [Header("Static prefabs")]
        public GameObject itemObject;
        public GameObject copperPrefab;
        public GameObject silverPrefab;
        public GameObject goldPrefab;

        [Header("Static Sprites")]
        public Sprite copper;
        public Sprite silver;
        public Sprite gold;

        [Header("UI")]
        public GameObject skillPrefab;
        public GameObject skillBar;

        [Header("HealthBar")]
        public GameObject HPAlly;
        public GameObject HPCommon;
        public GameObject IngameCanvas;

        public GameObject CollisionFixer;

        /// <summary>
        /// When true, Awake overrides playInWorld and sets host, non-Steam, non-single-player mode.
        /// </summary>
        public bool playAsDedicated = false;

        public bool running = false;      
        public Light[] lights;

        [NonSerialized, Header("NPCs")]
        public Dictionary<string, NPCStates> NpcStates = new Dictionary<string, NPCStates>();

        [Header("BuffUI")]
        public GameObject buffUI;

        [Header("NPC")]
        public GameObject Warder;
        public GameObject Saege;
        public GameObject Peham;
        public GameObject Datun;
        public GameObject Visage;
        public GameObject Frogo;

        [Header("Settings")]
        public static float cameraZoom;
        public bool playInWorld = true;

        [Header("Gates")]
        public GateScript[] gates = new GateScript[2];
        public GameObject GateRight;
        public GameObject GateLeft;

        #endregion

        #region update

        private void Awake()
        {
            NetworkInfo.isServer = false;

            if (playInWorld)
            {
                World.singlePlayer = true;
            }
            // Checked after playInWorld, so with both set, singlePlayer ends up false.
            if (playAsDedicated)
            {
                World.isHost = true;
                World.isSteamMultiplayer = false;
                World.singlePlayer = false;
            }

            // Other code reaches these scene objects through AccessUtility, so they are published
            // in Awake, before any Start runs.
            AccessUtility.MistsOfNoyah = this;
            AccessUtility.Network = NetworkManager;
            AccessUtility.IngameCanvas = IngameCanvas;
            AccessUtility.GateNpcLeft = GateLeft;
            AccessUtility.GateNpcRight = GateRight;

            // Falls back to English when no language has been loaded yet.
            if (!InternationalizationManager.loaded) { InternationalizationManager.Load("EN"); }

            // The managers are static and outlive this object, so each is reset before its
            // database is loaded.
            GlobalItemManager.Reset();
            GlobalBuffManager.Reset();
            GlobalEntityManager.Reset();
            GlobalSkillManager.Reset();

            GlobalItemManager.LoadDatabase(itemDatabase.items);
            GlobalBuffManager.LoadDatabase(buffDatabase.buffs);
            GlobalEntityManager.LoadDatabase(entityDatabase.GlobalEntitiesList);
            GlobalSkillManager.LoadDatabase(skillDatabase.skills);

            GlobalItemManager.itemPrefab = itemObject;
            GlobalItemManager.copperCoinPrefab = copperPrefab;
            GlobalItemManager.silverCoinPrefab = silverPrefab;
            GlobalItemManager.goldCoinPrefab = goldPrefab;
        }

        public void Start()
        {
            // Replaces the inspector value with the object tagged "SkillBar", or null if none
            // exists.
            skillBar = GameObject.FindGameObjectWithTag("SkillBar");
        }

        public void Update()
        {
            if (running) return;

            var steamNetwork = GameObject.FindGameObjectWithTag("SteamNetwork") != null;
        }

        #endregion

        /// <summary>
        /// Writes hour, day, NPC states and gate states into the saved world whose seed matches the
        /// networked world, then persists the whole save file. Does nothing if no world has that
        /// seed, and any exception is caught and logged as an error.
        /// </summary>
        public void Save()
        {
            try
            {
                Debug.Log("MANDOU SALVAR!");
                var worlds = PersistenceManager.GetWorldList();
                // Only the single-player world list is searched. Null entries are skipped and the
                // first world with a matching seed wins.
                var world = worlds.ToList().Where(w => w != null && w.seed == AccessUtility.networkWorld.seed).FirstOrDefault();
                if (world != null)
                {
                    world.currentHour = AccessUtility.timeCounter.currentHour;
                    world.currentDay = AccessUtility.dayCounter.daysPassed;
                    // The world object is an element of the cached save, so changes here reach the
                    // save file written below.
                    world.npcStates = NpcStates;
                    Debug.Log("SALVOU NPC");
                    // A missing gate array is created with two slots, matching the gates field.
                    if (world.gates == null) world.gates = new GateState[2];
                    for (int i = 0; i < world.gates.Length; i++)
                    {
                        var gate = world.gates[i];
                        var g = gates[i];
                        // A slot whose scene gate is null keeps its stored state.
                        if (g != null)
                        {
                            Debug.Log("MANDOU gate!");
                            // A fresh GateState replaces whatever was stored in this slot.
                            gate = new GateState()
                            {
                                type = g.type,
                            };
                            if (g.current != null)
                            {
                                gate.hp = g.current.hp;
                                gate.currentHp = g.current.currentHp;
                            }
                            else
                            {
                                // A gate with no current entry is saved with zero hit points.
                                gate.hp = 0;
                                gate.currentHp = 0;
                            }
                            world.gates[i] = gate;
                        }
                    }
                    // Writes the entire cached save, including every other world.
                    PersistenceManager.SaveNoyah();
                    Debug.Log(world);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);

            }
        }

        public Dravirel.Save.World LoadWorld()
        {
            // Copies the array into a list so that removing nulls leaves the stored array
            // untouched.
            var worlds = PersistenceManager.GetWorldList().ToList();
            worlds.RemoveAll(w => w == null);
            var world = worlds.Where(w => w.seed == AccessUtility.networkWorld.seed).FirstOrDefault();
            if (world != null)
            {
                // Without stored NPC states, the current dictionary is kept.
                if (world.npcStates != null)
                {
                    NpcStates = world.npcStates;
                    Debug.Log(NpcStates);
                }
            }

            // Any failure while restoring time is swallowed, and the world is still returned. The
            // result is null when no world matches the seed.
            try
            {
                if (world != null)
                {
                    if (world.currentHour != null)
                    {
                        AccessUtility.timeCounter.currentHour = world.currentHour;
                    }
                    AccessUtility.dayCounter.NetworkdaysPassed = world.currentDay;
                }
            }
            catch (Exception e)
            {

            }

            return world;
        }

        public void LoadNpcs()
        {

        }
    }
}
