/*
 * Runs the Mirror session for the game. On the server it loads saved world state and spawns world
 * objects on a timed schedule; on clients it sends the chosen character and forwards dungeon and
 * room-cluster messages. Start registers three client handlers, and each one returns early when
 * this process is also the server, so a host applies that state only once. OnStartServer registers
 * the character-creation handler and queues the loading steps at fixed delays. OnClientConnect
 * sends a CreateCharacterMessage, and the server answers it by instantiating the matching hero
 * prefab and adding that as the connection's player.
 */
using System;
using com.ootii.Messages;
using Dravirel.Buildings;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.DefinitiveNetwork;
using Dravirel.Framework;
using Dravirel.NPCS;
using Dravirel.Rooms.Dungeons;
using Dravirel.Scripts;
using Dravirel.Time;
using Mirror;
using Dravirel.City;
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.MONNetwork {
    public class MONNetworkManager : NetworkManager {
        [Header("Managers")]
        public LotSpawnerManager lotSpawnerManager;

        [Header("Prefabs")]
        public TimeCounter timeCounter;

        /// <summary>
        /// Hero prefabs chosen by OnCreateCharacter; Vylat is also the fallback for any name that
        /// matches none of the others.
        /// </summary>
        public GameObject Allure;
        public GameObject Ninn;
        public GameObject Lance;
        public GameObject Rhys;
        public GameObject Vylat;

        public GameObject lotPrefab;
        public GameObject Mock;

        public GameObject charSelectionScreen;
        public GameObject connectingView;

        public Saver saver;

        public BuildingDispatcher buildingDispatcher;

        /// <summary>
        /// Prefab that SpawnDummy spawns three times, at the positions tagged Dummy1, Dummy2 and
        /// Dummy3.
        /// </summary>
        public GameObject dummy;

        public SelectedCharacter.Characters currentCharacter;

        /// <summary>
        /// Activated two seconds after a client disconnect.
        /// </summary>
        public GameObject dcScreen;

        /// <summary>
        /// Its id keys what each world keeps on its own (the faction counts).
        /// </summary>
        public NetworkWorld networkWorld;
        /// <summary>
        /// Called from Start, so these client handlers are in place before the manager starts a
        /// connection.
        /// </summary>
        public void MessageRegister() {
            NetworkClient.RegisterHandler<ClusterStatus>(OnClusterStatus);
            NetworkClient.RegisterHandler<StartCluster>(OnClusterStart);
            NetworkClient.RegisterHandler<DungeonState>(OnDungeonState);
        }

        private void OnDungeonState(DungeonState state) {
            // On a host the server already holds this state, so the message is ignored here.
            if (NetworkServer.active) {
                return;
            }

            DungeonManager.Instance.UpdateDungeon(state);
        }

        private void OnClusterStart(StartCluster cluster) {
            if (NetworkServer.active) {
                return;
            }

            RoomClusterManager.Instance.ClientClusterStart(cluster);
        }

        private void OnClusterStatus(ClusterStatus status) {
            if (NetworkServer.active) {
                return;
            }

            RoomClusterManager.Instance.UpdateClusterStatus(status);
        }

        public override void Start() {
            TimeCounter.Instance = timeCounter;
        
            // Registration errors are logged instead of propagating out of Start.
            try {
                MessageRegister();
            } catch (Exception err) {
                Debug.LogError(err);
            }
        }

        public void StartServerFunc() {
            StartServer();
        }

        public void LoadComponents() {

        }

        public override void OnStartServer() {
            base.OnStartServer();

        
            // Only the server turns on world saving.
            saver.shouldSaveWorld = true;

            // The world the menu started gives its persistent name as the id.
            if (NoyahSave.Instance != null && NoyahSave.Instance.currentWorld != null) {
                networkWorld.id = NoyahSave.Instance.currentWorld.persistentName;
            }

            // The false argument lets this handler accept messages from connections that have not
            // authenticated.
            NetworkServer.RegisterHandler<CreateCharacterMessage>(OnCreateCharacter, false);

            // These delays alone fix the order: saved time at 1 s, dungeon keys and corruption at
            // 4.8 s, the portal at 4.9 s, NPCs and lots at 5 s, WorldLoadComplete at about 8 s,
            // and the dummies at 8 s.
            Invoke(nameof(LoadTimeInfo), 1);
            Invoke(nameof(LoadCorruptionData), 4.8f);
            Invoke(nameof(SummonNetworkPortal), 4.9f);
            Invoke(nameof(SummonNPCs), 5);
            Invoke(nameof(SpawnDummy), 8);
        }

        private void SpawnDummy() {
            try {
                // If a tag has no object, FindGameObjectWithTag returns null and reading its
                // transform throws. The catch logs the error, and any dummies spawned before that
                // point stay spawned.
                GameObject dummy1 = Instantiate(dummy, GameObject.FindGameObjectWithTag("Dummy1").transform.position, Quaternion.identity);
                // A negative x scale mirrors the first dummy horizontally.
                dummy1.transform.localScale = new Vector3(-1, 1, 1);
                NetworkServer.Spawn(dummy1);
                NetworkServer.Spawn(Instantiate(dummy, GameObject.FindGameObjectWithTag("Dummy2").transform.position, Quaternion.identity));
                NetworkServer.Spawn(Instantiate(dummy, GameObject.FindGameObjectWithTag("Dummy3").transform.position, Quaternion.identity));
            }
            catch (Exception e) {
                Debug.LogError(e);
            }
        }

        private void LoadCorruptionData() {
            try {
                if (RoomClusterManager.Instance != null) {
                    WorldState currentWorld = NoyahSave.Instance.currentWorld;
                
                    // Each dungeon key is clamped into 1..15, so a saved 0 becomes 1 and a saved
                    // 20 becomes 15.
                    RoomClusterManager.Instance.witchDungeonKey = Mathf.Clamp(currentWorld.witchDungeonKey, 1, 15);
                    RoomClusterManager.Instance.jungleDungeonKey = Mathf.Clamp(currentWorld.jungleDungeonKey, 1, 15);
                    RoomClusterManager.Instance.iceDungeonKey = Mathf.Clamp(currentWorld.iceDungeonKey, 1, 15);
                    RoomClusterManager.Instance.oceanDungeonKey = Mathf.Clamp(currentWorld.oceanDungeonKey, 1, 15);
                    RoomClusterManager.Instance.hellDungeonKey = Mathf.Clamp(currentWorld.hellDungeonKey, 1, 15);
                    RoomClusterManager.Instance.veromusDungeonKey = Mathf.Clamp(currentWorld.veromusDungeonKey, 1, 15);
                }
            
                //Corruption Loading
            
                if (NoyahSave.Instance.currentWorld != null) {
                    WorldState currentWorld = NoyahSave.Instance.currentWorld;
                    CorruptionManager.Instance.NetworkcurrentCorruption = currentWorld.corruption;
                }
            }
            catch (Exception e) {
                // Any exception here is only logged, and the remaining steps of this method are
                // skipped.
                Debug.Log(e);
            }
        }

        private void SummonNPCs() {
            // Scheduled before the spawns, so WorldLoadComplete goes out three seconds after NPC
            // spawning and lot creation, about 8 s after the server starts.
            Invoke(nameof(LoadWorldLots), 3f);

            NPCManager.Instance.SpawnNpcs();
            buildingDispatcher.CreateLots();
        }

        private void LoadWorldLots() {
            try {
                MessageDispatcher.SendMessage("WorldLoadComplete");
            }
            catch (Exception e) {
                Debug.LogError(e);
            }
        }

        private void SummonNetworkPortal() {
            GameObject portal =
                Instantiate(GodSpawner.Instance.networkPortal, new Vector3(-5000, -5000), Quaternion.identity);
            if (portal == null) {
                return;
            }
            NetworkServer.Spawn(portal);
        }

        public void LoadTimeInfo() {
            // The ticker starts before the saved values are applied, and it still runs if reading
            // the save throws.
            TimeCounter.Instance.StartTicker();

            try {
                if (NoyahSave.Instance.currentWorld != null) {
                    WorldState currentWorld = NoyahSave.Instance.currentWorld;
                    DayCounter.Instance.NetworkdaysPassed = currentWorld.day;
                    // Hour and minute are packed as hour plus minute/100, so 14:30 becomes 14.30,
                    // not 14.5.
                    TimeCounter.Instance.NetworkTimeInFloat = currentWorld.hour + currentWorld.minute / 100f;
                }
            }
            catch (Exception e) {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Runs on the server for each client's CreateCharacterMessage. The string must equal a
        /// Characters enum name, and anything other than Allure, Ninn, Lance or Rhys spawns Vylat.
        /// </summary>
        public void OnCreateCharacter(NetworkConnection conn, CreateCharacterMessage msg) {
            string type = msg.ch;

            GameObject player;

            if (SelectedCharacter.Characters.Allure.ToString().Equals(type)) {
                // Every hero spawns at this manager's own transform position.
                player = Instantiate(Allure, transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Ninn.ToString().Equals(type)) {
                player = Instantiate(Ninn, transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Lance.ToString().Equals(type)) {
                player = Instantiate(Lance, transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Rhys.ToString().Equals(type)) {
                player = Instantiate(Rhys, transform.position, Quaternion.identity);
            }
            else {
                player = Instantiate(Vylat, transform.position, Quaternion.identity);
            }
        
            NetworkServer.AddPlayerForConnection(conn, player);
            // Requires a ClientTransformSync component on the same object as this manager.
            GetComponent<Dravirel.Network.ClientTransformSync>().GetClientTransform();
        }

        /// <summary>
        /// Runs on clients, including a host's local client: it starts autosave, stores the
        /// connection, requests the player and starts the client ticker.
        /// </summary>
        public override void OnClientConnect(NetworkConnection conn) {
            base.OnClientConnect(conn);
            saver.StartAutoSave();

            // Must come before CreateChar, which sends over this stored connection.
            SelectedCharacter.conn = conn;
            CreateChar();
            TimeCounter.Instance.ClientStartTicker();
        }

        public void CreateChar() {
            CreateCharacterMessage ch;
            ch = new CreateCharacterMessage();

            // The menu's selection is the default, and a loaded save character's hero overrides
            // it; for example, a selection of Ninn with saved hero Rhys sends "Rhys".
            string type = SelectedCharacter.selectedCharacter.ToString();

            if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null) {
                type = NoyahSave.Instance.currentCharacter.hero.ToString();
            }

            ch.ch = type;
        
            SelectedCharacter.conn.Send(ch);
        }

        public override void OnServerDisconnect(NetworkConnection conn) {
            base.OnServerDisconnect(conn);
        }

        public override void OnStopServer() {
            base.OnStopServer();
        }

        public override void OnStopClient() {
            base.OnStopClient();
        }

        public override void OnClientDisconnect(NetworkConnection conn) {
            base.OnClientDisconnect(conn);
            // Broadcast at once, so listeners react two seconds before the disconnect screen
            // appears.
            MessageDispatcher.SendMessage("ClientDC");
            Invoke(nameof(ShowDCScreen), 2);
        }

        private void ShowDCScreen() {
            dcScreen.SetActive(true);
        }
    }
}
