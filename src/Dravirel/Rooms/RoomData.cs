/*
 * Holds the runtime state and behavior of one room. On Awake it collects its spawn and gathering
 * cards. When RoomManager loads the room, OnSpawn fills it with mobs, resources, an epic chest,
 * treasure chests and relics, and OnDespawn removes them again. The work is split by the isServer
 * flag: network-spawned mobs and gatherables, the respawn coroutine and the server events run only
 * when isServer is true. Chests, relics and the client events run for every caller. The cards list
 * feeds both mob placement, through spawners, and resource spawning, while spawnedMobs and
 * spawnedResources track what must be destroyed on despawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Lean.Pool;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.Economy;
using Dravirel.Events;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Plugins.Parallax;
using Dravirel.RPG.Enemies;
using Dravirel.SpawnSystem;
using Dravirel.Time;

namespace Dravirel.Rooms
{
    public class RoomData : MonoBehaviour
    {
        public string id;
        public string name;
        /// <summary>
        /// RoomManager sets and clears this flag. SetRoomAsLoaded skips the show and spawn steps
        /// while it is true, and UnloadRoom only despawns when it is true.
        /// </summary>
        public bool isLoaded;
        /// <summary>
        /// While true, RoomManager.UnloadRoom returns without unloading this room.
        /// </summary>
        public bool dungeonInProgress;
        /// <summary>
        /// Persistent rooms are loaded as soon as they are generated and are never unloaded by
        /// UnloadRoom.
        /// </summary>
        public bool isPersistent;
        public bool isPacific;
        public string musicName = "ForestBiome";
        public string playlistName = "ForestBiome";
        
        public List<Portal> portals = new List<Portal>();
        /// <summary>
        /// Arrival points for this room. RoomManager picks the one whose whereItComesFrom matches
        /// the origin room id, and otherwise the first entry.
        /// </summary>
        public List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
        
        
        public DravirelParallaxManager parallax;

        /// <summary>
        /// On the server, OnSpawn spawns the entries that are not yet spawned and OnDespawn
        /// despawns the spawned ones. Null entries are skipped both times.
        /// </summary>
        public List<ISpawnnable> Spawnnables = new List<ISpawnnable>();
        
        /// <summary>
        /// Raised by RoomManager.SetRoomAsLoaded on the server each time it is called for this
        /// room, including when the room is already loaded.
        /// </summary>
        public event RoomDataEventHandler OnAnyOneJoinRoom;

        public void CallAnyOneJoinRoomEvent()
        {
            OnAnyOneJoinRoom?.Invoke();
        }
        
        public event RoomDataEventHandler OnRoomSpawn;
        public event RoomDataEventHandler OnRoomSpawnClientSide;
        public event RoomDataEventHandler OnRoomDespawn;
        public event RoomDataEventHandler OnRoomDespawnClientSide;

        #region Room Color

        public RoomColor color;

        #endregion

    #region Spawn Configuration

        public BiomeSpawn spawnData;
        /// <summary>
        /// Base delay in seconds between respawns in RespawnCycle, before the corruption, rain and
        /// missing-mob reductions.
        /// </summary>
        public float respawnRate = 10f;
        /// <summary>
        /// Cap on the mobs tracked in spawnedMobs; RespawnCycle only spawns while the count is
        /// below it.
        /// </summary>
        public int maxMobs = 8;
        public int CurrentSpawnedMobs => spawnedMobs.Count;

        /// <summary>
        /// Every direct child of the cards transform, filled by GetCards in Awake.
        /// </summary>
        public List<GameObject> cards = new List<GameObject>();
        /// <summary>
        /// The members of cards that carry a SpawnCard; mobs are placed on one of these.
        /// </summary>
        public List<SpawnCard> spawners = new List<SpawnCard>();
        /// <summary>
        /// Gatherables and treasure chests created by SpawnResource, cleared again on despawn.
        /// </summary>
        public List<GameObject> spawnedResources = new List<GameObject>();
        public List<GameObject> spawnedMobs = new List<GameObject>();

    #endregion

    #region Epic Chest Cooldown

        /// <summary>
        /// HasEpicChest reports true whenever this timer is not waiting.
        /// </summary>
        private PXTimer _epicChestTimer = new ();
        /// <summary>
        /// Duration passed to the epic chest timer when the chest is collected.
        /// </summary>
        public float cooldown = 3500f;
        public List<LootSet> epicChestLoot = new List<LootSet>();
        public GameObject epicChestNode;
        public float lastTimePicked;
        public GameObject epicChestInstance;
        public bool HasEpicChest => !_epicChestTimer.Waiting;

        /// <summary>
        /// Records the pick time, then restarts the timer from a cleared state with the full
        /// cooldown.
        /// </summary>
        public void SetEpicChestAsCollected()
        {
            lastTimePicked = UnityEngine.Time.time;
            _epicChestTimer.ClearTimer();
            _epicChestTimer.StartTimer(cooldown);
        }

        /// <summary>
        /// Caches the inspector value of hideCelestialBodies before Update starts overwriting it
        /// during rain. Also starts the chest timer with a zero duration rather than the full
        /// cooldown.
        /// </summary>
        public void Start()
        {
            defaultShouldHideCelestialBodies = hideCelestialBodies;
            lastTimePicked = 0f;
            _epicChestTimer.StartTimer(0f);
        }

        /// <summary>
        /// Takes a pooled epic chest, parents it to this room at the node's position and fills its
        /// LootBag from epicChestLoot. Rooms without a node get no chest.
        /// </summary>
        public void SpawnEpicChest()
        {
            if (epicChestNode != null)
            {
                epicChestInstance = LeanPool.Spawn(GodSpawner.Instance.epicChest, epicChestNode.transform.position, Quaternion.identity, gameObject.transform, true);
                epicChestInstance.GetComponent<LootBag>().GenerateLoot(epicChestLoot, this);
            }
        }

        /// <summary>
        /// Returns the chest instance to the pool with no delay; rooms without a node never created
        /// one.
        /// </summary>
        public void DespawnEpicChest()
        {
            if (epicChestNode != null)
            {
                LeanPool.Despawn(epicChestInstance, 0f);
            }
        }
        #endregion#

        #region NoyahRift

        public GameObject riftCard;
        public Rift rift;
        /// <summary>
        /// A rift exists only for rooms whose rift card is set; ShowRoom instantiates it the first
        /// time the room is shown.
        /// </summary>
        public bool HasNoyahRift => riftCard != null;

        #endregion

        #region Gathering Stuff

        public List<Transform> relicSpawnPoints = new List<Transform>();
        /// <summary>
        /// Relics placed locally by SpawnResourcesClientSide and destroyed by
        /// DespawnResourcesClient.
        /// </summary>
        private List<GameObject> spawnedRelics = new List<GameObject>();

        #endregion
        
        /// <summary>
        /// Gathers the direct children of a child named cards into cards, then copies the SpawnCard
        /// components among them into spawners. The lists are not cleared first, so each call
        /// appends. Without a cards child, both lists stay as they are.
        /// </summary>
        public void GetCards()
        {
            var cardsFolder = transform.Find("cards");
            if (cardsFolder != null)
            {
                for (int i = 0; i < cardsFolder.childCount; i++)
                {
                    var card = cardsFolder.GetChild(i);
                    if (card != null)
                    {
                        cards.Add(card.gameObject);
                    }
                }

                var spawnCards = cards.FindAll(c => c.gameObject.GetComponent<SpawnCard>() != null);
                foreach (var spawnCard in spawnCards)
                {
                    spawners.Add(spawnCard.GetComponent<SpawnCard>());
                }
            }
        }
        
        private void Awake()
        {
            GetCards();
        }

        /// <summary>
        /// RoomManager calls this after it assigns id and name, so the parallax receives the final
        /// room id.
        /// </summary>
        public void OnCreated()
        {
            if (parallax != null)
            {
                parallax.roomid = id;
            }
        }

        /// <summary>
        /// Only the first child is deactivated. The root stays active, so this component and its
        /// coroutines keep running while the room is hidden.
        /// </summary>
        public void HideRoom()
        {
            this.transform.GetChild(0).gameObject.SetActive(false);
        }

        /// <summary>
        /// The rift is created on the first show of a room that has a rift card. Later shows keep
        /// it, because rift is then set.
        /// </summary>
        public void ShowRoom()
        {
            if (HasNoyahRift && rift == null)
            {
                GameObject riftInstance = Instantiate(GodSpawner.Instance.noyahRift, riftCard.transform.position,
                    Quaternion.identity, this.transform);
                rift = riftInstance.GetComponent<Rift>();
            }
            
            this.transform.GetChild(0).gameObject.SetActive(true);
        }

        /// <summary>
        /// Server callers start the respawn loop and spawn pending spawnnables, the first mobs and
        /// the networked trees, ores and herbs, then raise OnRoomSpawn. Every caller, the server
        /// included, then places the epic chest, treasure chests and relics locally and raises
        /// OnRoomSpawnClientSide.
        /// </summary>
        public void OnSpawn(bool isServer)
        {
            if (isServer)
            {
                // Started by name so that OnDespawn can stop it with StopCoroutine and the same
                // string. Unity only stops coroutines that way if they were started by name.
                StartCoroutine("RespawnCycle");

                foreach (var spawnnable in Spawnnables)
                {
                    if (spawnnable != null)
                    {
                        if (!spawnnable.IsSpawned)
                        {
                            spawnnable.Spawn();
                        }
                    }
                }

                SpawnMobs();
                SpawnResources();

                // A subscriber that throws is logged instead of cutting off the rest of the spawn
                // sequence.
                try
                {
                    OnRoomSpawn?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            SpawnEpicChest();
            SpawnResourcesClientSide();
            
            // The same guard applies to client-side subscribers, so a failure still leaves the
            // room spawned.
            try
            {
                OnRoomSpawnClientSide?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Rolls a starting mob count. For each slot it picks a random eligible mob, rolls that
        /// mob's chance and places it on a spawn card that shares one of its archetypes. A failed
        /// chance roll just skips the slot, so fewer mobs than rolled can appear.
        /// </summary>
        private void SpawnMobs()
        {
            if (spawnData != null)
            {
                List<MobSpawnData> possibleMobs = GetAListOfPossibleMobs();

                var starterMobsNumber = PXDice.Range(1, maxMobs);

                for (int i = 0; i < starterMobsNumber; i++)
                {
                    var chosenOne = PXDice.Range(0, possibleMobs.Count);
                    
                    // Checked after the index roll but before indexing, so an empty candidate list
                    // never reaches possibleMobs[chosenOne].
                    if (possibleMobs.Count == 0)
                    {
                        break;
                    }
                    
                    var chosenMob = possibleMobs[chosenOne];
                    if (PXDice.GiveMe(chosenMob.chance))
                    {
                        // Created far off-screen first, because a spawn card can only be chosen
                        // once the mob's Archetypes component exists.
                        var spawnedMob = Instantiate(chosenMob.mob, new Vector3(-5000f, -5000f, 0f), Quaternion.identity);
                        SpawnCard spawnCard = SearchASpawnCardByArchetype(spawnedMob.GetComponent<Archetypes>());
                        if (spawnCard != null)
                        {
                            var transform = spawnCard.transform;
                            spawnedMob.transform.position = transform.position;
                            spawnedMob.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                            spawnedMob.AddComponent<MobDistanceDespawner>().Init(true);
                            spawnedMobs.Add(spawnedMob);
                            NetworkServer.Spawn(spawnedMob);
                        }
                        else
                        {
                            // No spawn card matches the mob's archetypes, so the unplaced instance
                            // is discarded.
                            Destroy(spawnedMob);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps mobs that meet three tests: the day phase is Any or the current phase, the event
        /// is NothingSpecial or the director's current event, and the minimum corruption is at most
        /// the current level. For example, a Night mob with NothingSpecial and minimum 2 qualifies
        /// at night with corruption 3, but not by day or at corruption 1.
        /// </summary>
        private List<MobSpawnData> GetAListOfPossibleMobs()
        {
            List<MobSpawnData> possibleMobs = new List<MobSpawnData>();
            if (TimeCounter.Instance.IsDay)
            {
                possibleMobs = spawnData.mobs.FindAll(m => 
                    (m.spawnTimespan == MobSpawnDayPhase.Any || m.spawnTimespan == MobSpawnDayPhase.Day) 
                    && (m.mobEvent == Dravirel.Events.EventType.NothingSpecial || m.mobEvent == EventDirector.Instance.currentEvent));
            }
            else
            {
                possibleMobs = spawnData.mobs.FindAll(m => 
                    (m.spawnTimespan == MobSpawnDayPhase.Any || m.spawnTimespan == MobSpawnDayPhase.Night) 
                    && (m.mobEvent == Dravirel.Events.EventType.NothingSpecial || m.mobEvent == EventDirector.Instance.currentEvent));
            }
            
            possibleMobs = possibleMobs.FindAll(m => m.minimumCorruptionLevelToSpawn <= CorruptionManager.Instance.CurrentLevel);
            return possibleMobs;
        }

        /// <summary>
        /// For each gathering card that can spawn, picks from the biome's trees, ores or herbs by
        /// card type. Other card types, Treasure included, are left to SpawnResourcesClientSide.
        /// </summary>
        private void SpawnResources()
        {
            if (spawnData == null) return;

            foreach (var objectC in cards)
            {
                var g = objectC.GetComponent<GatheringCard>();

                if (g != null)
                {
                    if (g.CanSpawn)
                    {
                        switch (g.type)
                        {
                            case GatheringCardType.Tree:
                                SelectResource(g, spawnData.trees);
                                break;
                            case GatheringCardType.Ore:
                                SelectResource(g, spawnData.ores);
                                break;
                            case GatheringCardType.Herb:
                                SelectResource(g, spawnData.herbs);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs for every caller. It fills Treasure cards from the biome's chests, then gives each
        /// relic point one random relic entry, which must pass both its chance roll and its
        /// corruption minimum.
        /// </summary>
        private void SpawnResourcesClientSide()
        {
            
            if (spawnData == null) return;
            
            foreach (var objectC in cards)
            {
                var g = objectC.GetComponent<GatheringCard>();

                if (g != null)
                {
                    if (g.CanSpawn)
                    {
                        switch (g.type)
                        {
                            case GatheringCardType.Treasure:
                                SelectResource(g, spawnData.chests);
                                break;
                        }
                    }
                }
            }

            if (relicSpawnPoints != null)
            {
                foreach (var node in relicSpawnPoints)
                {
                    // Skipped when the biome lists no relics, so the relic list is never indexed
                    // while empty.
                    if (spawnData.relics.Count > 0 && node != null)
                    {
                        var spawnInfo = spawnData.relics[PXDice.Range(0, spawnData.relics.Count)];
                        if (PXDice.GiveMe(spawnInfo.chance))
                        {
                            if (spawnInfo.minimumCorruptionToSpawn <= CorruptionManager.Instance.CurrentLevel)
                            {
                                GameObject relic = Instantiate(spawnInfo.relic, node.position, Quaternion.identity);
                                spawnedRelics.Add(relic);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// By day, nightly and null records are filtered out; at night the whole list is used.
        /// FindAll returns a new list, so the biome data itself is left unchanged. The integer form
        /// of UnityEngine.Random.Range excludes its upper bound, so every picked index is valid.
        /// </summary>
        private void SelectResource(GatheringCard node, List<GatheringRecord> prefabs)
        {
            if (prefabs.Count > 0)
            {
                if (TimeCounter.Instance.isDay)
                {
                    prefabs = prefabs.FindAll(p => p != null && !p.nightly);
                }

                if (prefabs.Count > 0)
                {
                    this.SpawnResource(node, prefabs[UnityEngine.Random.Range(0, prefabs.Count)], node.type == GatheringCardType.Treasure);
                }
            }
        }

        private void SpawnResource(GatheringCard node, GatheringRecord prefab, bool isChest)
        {
            if (prefab == null) return;
            if (prefab.resource == null) return;

            // For a non-chest, a failed chance roll spawns a citizen at the card instead of a
            // resource. For a chest, this roll's result has no effect because of the isChest test,
            // and only the next roll decides.
            if (!PXDice.GiveMe(prefab.chance) && !isChest)
            {
                try
                {
                    CitzenRepository.Instance.SpawnCitzen(node.transform.position);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }

                return;
            }

            if (isChest && !PXDice.GiveMe(prefab.chance)) return;

            var r = Instantiate(prefab.resource, node.transform.position, Quaternion.identity);
            // The GatheringMark links the spawned object back to the card it came from.
            GatheringMark m = r.AddComponent<GatheringMark>();
            m.card = node;
            spawnedResources.Add(r);
            // Gatherables are network-spawned. Chests stay local and get the mark directly, which
            // is why DespawnResources removes chests with a plain Destroy.
            if (!isChest)
            {
                NetworkServer.Spawn(r);
            }
            else
            {
                GatherableChest g = r.GetComponent<GatherableChest>();
                if (g != null)
                {
                    g.mark = m;
                }
            }
        }

        /// <summary>
        /// Runs on the server while the room is loaded. Each pass prunes destroyed mobs and, while
        /// below maxMobs, tries one mob. After a successful placement it waits newRate, then polls
        /// again after 0.25 seconds.
        /// </summary>
        System.Collections.IEnumerator RespawnCycle()
        {
            while (true)
            {
                // Destroyed objects compare equal to null in Unity, so mobs killed or removed
                // elsewhere are dropped before counting.
                spawnedMobs.RemoveAll(m => m == null);
                if (spawnedMobs.Count < maxMobs && spawnData != null)
                {
                    var difference = maxMobs - spawnedMobs.Count;
                    List<MobSpawnData> possibleMobs = GetAListOfPossibleMobs();
                    var starterMobsNumber = 1;

                    for (int i = 0; i < starterMobsNumber; i++)
                    {
                        var chosenOne = PXDice.Range(0, possibleMobs.Count);

                        if (possibleMobs.Count == 0)
                        {
                            break;
                        }

                        var chosenMob = possibleMobs[chosenOne];
                        if (PXDice.GiveMe(chosenMob.chance))
                        {
                            var spawnedMob = Instantiate(chosenMob.mob, new Vector3(-5000f, -5000f, 0f), Quaternion.identity);
                            // Distance is not ignored here, so spawn cards that pass
                            // MobDistanceDespawner.ShouldSpawnStatic are preferred.
                            SpawnCard spawnCard = SearchASpawnCardByArchetype(spawnedMob.GetComponent<Archetypes>(), false);
                            if (spawnCard != null)
                            {
                                spawnedMobs.Add(spawnedMob);
                                // The mob is network-spawned while still off-screen. SpawnMob
                                // moves it onto the card after two seconds while the spawn
                                // particle plays.
                                NetworkServer.Spawn(spawnedMob);
                                SpawnParticleManager.Instance.ShowParticle(spawnCard.transform);
                                StartCoroutine(SpawnMob(spawnedMob, spawnCard.transform));

                                // Each corruption level cuts half a second, rain cuts one second
                                // and each missing mob cuts dynamicTimer, with the result clamped
                                // to at least 0.5. Example: respawnRate 10, corruption 4, rain, 3
                                // missing mobs and a dynamicTimer of 0.5 give 10 - 2 - 1 - 1.5 =
                                // 5.5 seconds.
                                var newRate = Mathf.Clamp(
                                    respawnRate - 
                                    (CorruptionManager.Instance.CurrentLevel > 0 ? CorruptionManager.Instance.CurrentLevel / 2f : 0f) - 
                                    (InvasionManager.Instance.raining ? 1f : 0f) - 
                                    (difference * GodSpawner.Instance.dynamicTimer), 0.5f, 10000000f);
                                
                                yield return new WaitForSeconds(newRate);
                            }
                            else
                            {
                                Destroy(spawnedMob);
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(0.25f);
            }
        }

        /// <summary>
        /// Checks for null because the mob may be destroyed during the two-second delay.
        /// </summary>
        private IEnumerator SpawnMob(GameObject mob, Transform card)
        {
            yield return new WaitForSeconds(2f);
            if (mob != null)
            {
                mob.AddComponent<MobDistanceDespawner>().Init();
                mob.transform.position = card.position;
                mob.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }
        }

        /// <summary>
        /// A spawner qualifies when it lists any of the mob's archetypes, and the break adds it
        /// only once. When distance is not ignored, it returns a random qualifier that passes
        /// ShouldSpawnStatic if one does, otherwise a random one from all qualifiers. It returns
        /// null when the mob has no Archetypes or nothing matches.
        /// </summary>
        private SpawnCard SearchASpawnCardByArchetype(Archetypes archetypes, bool ignoreDistance = true)
        {
            if (archetypes == null)
                return null;

            List<SpawnCard> possibles = new List<SpawnCard>();
            List<Archetype> archetypesOfTheMob = archetypes.archetypes;

            foreach (var spawner in spawners)
            {
                foreach (var archetype in archetypesOfTheMob)
                {
                    if (spawner.archetypes.Contains(archetype))
                    {
                        possibles.Add(spawner);
                        break;
                    }
                }
            }

            if (possibles.Count > 0)
            {
                if (!ignoreDistance)
                {
                    var possiblesFiltered = possibles.FindAll(s =>
                        s != null &&
                        MobDistanceDespawner.ShouldSpawnStatic(s.transform.position));

                    if (possiblesFiltered.Count > 0)
                    {
                        return possiblesFiltered[UnityEngine.Random.Range(0, possiblesFiltered.Count)];
                    }
                }

                return possibles[UnityEngine.Random.Range(0, possibles.Count)];
            }

            return null;
        }

        private void DespawnMobs()
        {
            foreach (var mob in spawnedMobs)
            {
                NetworkServer.Destroy(mob);
            }
            spawnedMobs.Clear();
        }

        /// <summary>
        /// Non-chest resources were network-spawned, so they go through NetworkServer.Destroy;
        /// chests only exist locally.
        /// </summary>
        private void DespawnResources()
        {
            foreach (var resource in spawnedResources)
            {
                if (resource != null)
                {
                    if (resource.GetComponent<GatherableChest>() == null)
                    {
                        NetworkServer.Destroy(resource);
                    }
                    else
                    {
                        Destroy(resource);
                    }
                }
            }
            spawnedResources.Clear();
        }

        /// <summary>
        /// Destroys the objects carrying a LootBag among the spawned resources, then all relics. On
        /// the server, DespawnResources has already emptied spawnedResources, so only the relics
        /// are left for this pass there.
        /// </summary>
        private void DespawnResourcesClient()
        {
            foreach (var resource in spawnedResources)
            {
                if (resource != null && resource.GetComponent<LootBag>() != null)
                {
                    Destroy(resource);
                }
            }
            spawnedResources.Clear();

            foreach (var relic in spawnedRelics)
            {
                Destroy(relic);
            }
            spawnedRelics.Clear();
        }

        /// <summary>
        /// Reverses OnSpawn. Server callers stop the respawn loop, despawn spawnnables, mobs and
        /// resources, and raise OnRoomDespawn. Every caller then removes the epic chest, the local
        /// chests and the relics, and raises OnRoomDespawnClientSide.
        /// </summary>
        public void OnDespawn(bool isServer)
        {
            if (isServer)
            {
                this.StopCoroutine("RespawnCycle");

                foreach (var spawnnable in Spawnnables)
                {
                    if (spawnnable != null)
                    {
                        if (spawnnable.IsSpawned)
                        {
                            spawnnable.Despawn();
                        }
                    }
                }

                DespawnMobs();
                DespawnResources();
                DespawnNpcCages();
                
                try
                {
                    OnRoomDespawn?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            DespawnEpicChest();
            DespawnResourcesClient();
            
            try
            {
                OnRoomDespawnClientSide?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        #region CorruptionLoot

        /// <summary>
        /// Update overwrites this each frame while the local player is in this room and hideRain is
        /// false.
        /// </summary>
        public bool hideCelestialBodies;
        public bool hideRain;
        public bool isACorruptionRoom;

        [System.Serializable]
        public class CorruptionLootRoom
        {
            public Transform lootPoint;
            public GameObject portal;
        }

        public List<CorruptionLootRoom> corruptionLootRooms = new List<CorruptionLootRoom>();
        public GameObject corruptionChest;
        private GameObject corruptionLootInstance;

        /// <summary>
        /// Replaces any earlier chest and deactivates all portals. It then picks one entry at
        /// random, reactivates that entry's portal and places a freshly looted chest at its loot
        /// point. Expects at least one entry in corruptionLootRooms.
        /// </summary>
        public void GenerateCorruptionLoot()
        {
            if (corruptionLootInstance != null)
            {
                Destroy(corruptionLootInstance);
            }

            foreach (var lootRoom in corruptionLootRooms)
            {
                lootRoom.portal.SetActive(false);
            }
            
            var trueRoom = corruptionLootRooms[PXDice.Range(0, corruptionLootRooms.Count)];
            
            trueRoom.portal.SetActive(true);
            var lootPoint = trueRoom.lootPoint;
            GameObject prefab = Instantiate(corruptionChest, lootPoint.position, Quaternion.identity);
            var lootBag = prefab.GetComponent<LootBag>();
            lootBag.GenerateLoot();
            
            corruptionLootInstance = prefab;
        }

        #endregion

        #region NpcCage

        public void SpawnNpcCages()
        {
            
        }

        public void DespawnNpcCages()
        {

        }
        #endregion

        /// <summary>
        /// Inspector value of hideCelestialBodies captured in Start; Update restores it when the
        /// rain stops.
        /// </summary>
        public bool defaultShouldHideCelestialBodies;
        
        /// <summary>
        /// Only acts for the room the local passport is in. With hideRain false, rain forces
        /// celestial bodies hidden, and dry weather restores the captured default.
        /// </summary>
        public void Update()
        {
            if (Passport.Instance != null)
            {
                if (Passport.Instance.whereIam == this.id)
                {
                    if (!hideRain)
                    {
                        if (InvasionManager.Instance.raining)
                        {
                            hideCelestialBodies = true;
                        }
                        else
                        {
                            hideCelestialBodies = defaultShouldHideCelestialBodies;
                        }
                    }
                }
            }
        }
    }
}
