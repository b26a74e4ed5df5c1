/*
 * Mirror network manager that runs a session. On server start it sets the server flag, registers
 * the character-creation handler, starts chunk loading and spawning, and five seconds later
 * restores the saved time, NPCs and gates. A client sees a connecting view until it connects, and
 * then a character selection screen. CreateChar sends the chosen name, and the server's
 * OnCreateCharacter instantiates the matching hero prefab and binds it to that connection.
 * ClientTransformSync is refreshed after each player is added and after each server-side
 * disconnect. On stop the manager is handed back to the active scene; on client disconnect the
 * inventory is saved and a disconnected panel is shown.
 */
using Mirror;
using Dravirel.Framework;
using Dravirel.Game;
using Dravirel.Network;
using Dravirel.Save;
using Dravirel.Singletons;
using Dravirel.Spawn;
using Dravirel.Time;
using Dravirel.UI.Inventory;
using Dravirel.World;
using QFSW.QC;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dravirel.DefinitiveNetwork
{
    public class Network : NetworkManager
    {
        public ClientTransformSync TransformSync;

        public GameObject Allure;
        public GameObject Ninn;
        public GameObject Lance;
        public GameObject Rhys;
        public GameObject Vylat;

        /// <summary>
        /// Looked up by the ChunkManager tag when the inspector leaves this empty.
        /// </summary>
        public ChunkChargeDirector _chunkChargeDirector;

        [SerializeField] private NetworkWorld _networkWorld;
        [SerializeField] SpawnPathFinder _spawnPathFinder;
        public GameObject Mock;
        public GameObject charSelectionScreen;
        public GameObject connectingView;
        public TimeCounter TimeManager;

        public override void Start()
        {
            // LoadComponents repeats this lookup and the AccessUtility registration, but it does
            // not show the connecting view.
            if (_chunkChargeDirector == null)
            {
                _chunkChargeDirector = GameObject.FindGameObjectWithTag("ChunkManager")
                    .GetComponent<ChunkChargeDirector>();
            }

            AccessUtility.networkManager = this;
            connectingView.SetActive(true);
        }

        public void LoadComponents()
        {
            if (_chunkChargeDirector == null)
            {
                _chunkChargeDirector = GameObject.FindGameObjectWithTag("ChunkManager")
                    .GetComponent<ChunkChargeDirector>();
            }

            AccessUtility.networkManager = this;
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
            NetworkInfo.isServer = true;
            // Passing false accepts the message before authentication, so a freshly connected
            // client can request its hero.
            NetworkServer.RegisterHandler<CreateCharacterMessage>(OnCreateCharacter, false);
            PlayerManager.LoadChunkTime = UnityEngine.Time.time;
            _chunkChargeDirector.LoadNeededComponents(gameObject.transform, true);
            _spawnPathFinder.StartSpawnProcess();
            TransformSync.GetClientTransform();
            // Saved time, NPCs and gates are loaded five seconds after server start, through
            // Unity's Invoke on this component.
            Invoke(nameof(LoadTimeInfo), 5f);
        }

        public void LoadTimeInfo()
        {
            Save.World World = AccessUtility.MistsOfNoyah.LoadWorld();
            if (World != null)
            {
                // Saved time is restored only when both the day and the hour are nonzero. A save
                // at day 3, hour 0 keeps the ticker's own start values, but the ticker still
                // starts.
                if (World.currentDay != 0 && World.currentHour.Hours != 0)
                {
                    TimeManager.currentHour = World.currentHour;
                    TimeManager.startHour = World.currentHour;
                    AccessUtility.dayCounter.NetworkdaysPassed = World.currentDay;
                }
            }
            TimeManager.StartTicker();


            AccessUtility.MistsOfNoyah.LoadNpcs();

            // Exactly two gates are restored, at indexes 0 and 1.
            AccessUtility.MistsOfNoyah.gates[0].LoadState();
            AccessUtility.MistsOfNoyah.gates[1].LoadState();
        }

        public void LobbyCreated(LobbyCreated_t info)
        {
            Debug.LogWarning("O LOBBY DE FULANO É: " + SteamUser.GetSteamID());
        }

        public void OnCreateCharacter(NetworkConnection conn, CreateCharacterMessage msg)
        {
            Debug.LogWarning("MSG CHEGOU");
            Debug.LogWarning(msg.ch);
            GameObject heroObj;

            string ch = msg.ch;

            // The message string is compared with enum names. Anything that matches none of the
            // first four names, including Vylat or an unknown string, spawns Vylat.
            if (SelectedCharacter.Characters.Allure.ToString().Equals(ch))
            {
                // Every hero spawns at the network manager's own position.
                heroObj = Instantiate(Allure, gameObject.transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Ninn.ToString().Equals(ch))
            {
                heroObj = Instantiate(Ninn, gameObject.transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Lance.ToString().Equals(ch))
            {
                heroObj = Instantiate(Lance, gameObject.transform.position, Quaternion.identity);
            }
            else if (SelectedCharacter.Characters.Rhys.ToString().Equals(ch))
            {
                heroObj = Instantiate(Rhys, gameObject.transform.position, Quaternion.identity);
            }
            else
            {
                heroObj = Instantiate(Vylat, gameObject.transform.position, Quaternion.identity);
            }

            NetworkServer.AddPlayerForConnection(conn, heroObj);
            TransformSync.GetClientTransform();
        }

        public override void OnClientConnect(NetworkConnection conn)
        {
            base.OnClientConnect(conn);
            // Stored here so that CreateChar can send on it later, which means CreateChar depends
            // on this having run first.
            SelectedCharacter.conn = conn;
            charSelectionScreen.SetActive(true);
            connectingView.SetActive(false);
        }

        public void CreateChar()
        {
            charSelectionScreen.SetActive(false);
            // Sends the enum name of the selected character, which OnCreateCharacter matches by
            // string.
            SelectedCharacter.conn.Send(new CreateCharacterMessage { ch = SelectedCharacter.selectedCharacter.ToString() });
        }

        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);
            TransformSync.GetClientTransform();
        }

        public override void OnStopServer()
        {
            base.OnStopServer();

            // If the manager was kept across scene loads, it is moved into the active scene
            // (unless that scene is already the offline scene), so its lifetime is tied to that
            // scene again.
            if (this.gameObject.scene.name == "DontDestroyOnLoad")
            {
                if (!string.IsNullOrEmpty(this.offlineScene))
                {
                    if (!SceneManager.GetActiveScene().name.Equals(this.offlineScene))
                    {
                        SceneManager.MoveGameObjectToScene(this.gameObject, SceneManager.GetActiveScene());
                    }
                }
            }
        }

        public override void OnStopClient()
        {
            base.OnStopClient();

            // Same scene hand-back as in OnStopServer.
            if (this.gameObject.scene.name == "DontDestroyOnLoad")
            {
                if (!string.IsNullOrEmpty(this.offlineScene))
                {
                    if (!SceneManager.GetActiveScene().name.Equals(this.offlineScene))
                    {
                        SceneManager.MoveGameObjectToScene(this.gameObject, SceneManager.GetActiveScene());
                    }
                }
            }
        }

        public override void OnClientDisconnect(NetworkConnection conn)
        {
            base.OnClientDisconnect(conn);
            // The local inventory is saved before the disconnect panel appears.
            GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryState>().SaveInv();
            // FindObjectsOfTypeAll also returns inactive objects and prefab assets. The scene
            // check keeps only scene objects, and only the first object tagged Disconnected is
            // activated.
            foreach (GameObject panel in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                if (panel.scene.IsValid() && panel.CompareTag("Disconnected"))
                {
                    panel.SetActive(true);
                    break;
                }
            }
        }
    }
}
