// Stand-in for Mirror's NetworkManager: starts and stops the server and the local client, calling the virtual callbacks in Mirror's order.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    internal enum NetworkManagerMode { Offline, ServerOnly, ClientOnly, Host }

    public class NetworkManager : MonoBehaviour
    {
        public bool dontDestroyOnLoad = true;
        public string offlineScene = "";
        public Transport transport;
        public string networkAddress = "localhost";
        public int maxConnections = 100;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;

        NetworkManagerMode mode;

        bool stoppingClient;

        /// <summary>
        /// No NetworkManager.singleton is set and a second manager is not destroyed here, unlike
        /// Mirror's Awake.
        /// </summary>
        public virtual void Awake()
        {
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
            if (transport == null) transport = GetComponent<Transport>();
            if (transport != null) Transport.activeTransport = transport;
        }

        public virtual void Start() { }

        /// <summary>When the manager that runs the session is gone (a scene ended, the player was reset), so is the session.</summary>
        public virtual void OnDestroy()
        {
            if (mode == NetworkManagerMode.Offline) return;
            mode = NetworkManagerMode.Offline;
            // No callback reaches a manager that is being destroyed.
            NetworkServer.OnConnectedEvent = null;
            NetworkServer.OnDisconnectedEvent = null;
            NetworkClient.Shutdown();
            NetworkServer.Shutdown();
        }

        void SetupServer()
        {
            NetworkServer.Listen(maxConnections);
            NetworkServer.RegisterAddPlayer(conn => OnServerAddPlayer(conn));
            NetworkServer.OnConnectedEvent = conn => OnServerConnect(conn);
            NetworkServer.OnDisconnectedEvent = conn => OnServerDisconnect(conn);
            // After Listen, so that NetworkServer.Spawn works in OnStartServer.
            OnStartServer();
        }

        void RegisterClientMessages()
        {
            NetworkClient.OnConnectedEvent = () => OnClientConnect(NetworkClient.connection);
            NetworkClient.OnDisconnectedEvent = () => OnClientDisconnect(NetworkClient.connection);
        }

        public void StartServer()
        {
            if (NetworkServer.active) { Debug.LogWarning("Server already started."); return; }
            mode = NetworkManagerMode.ServerOnly;
            SetupServer();
            NetworkServer.SpawnObjects();
        }

        /// <summary>Server and client in this process: the server starts, the host's client connects to it, then the callbacks add its player.</summary>
        public void StartHost()
        {
            if (NetworkServer.active || NetworkClient.active) { Debug.LogWarning("Server or Client already started."); return; }
            mode = NetworkManagerMode.Host;
            SetupServer();
            OnStartHost();
            networkAddress = "localhost";
            RegisterClientMessages();
            NetworkClient.ConnectHost();
            NetworkServer.SpawnObjects();
            OnStartClient();
            NetworkClient.ConnectLocalServer();
        }

        /// <summary>A client reaches only a server that runs in this process; otherwise the connection fails and OnClientDisconnect follows.</summary>
        public void StartClient()
        {
            if (NetworkClient.active) { Debug.LogWarning("Client already started."); return; }
            mode = NetworkManagerMode.ClientOnly;
            RegisterClientMessages();
            if (string.IsNullOrEmpty(networkAddress)) { Debug.LogError("Must set the Network Address field in the manager"); return; }
            OnStartClient();
            if (NetworkServer.active) { NetworkClient.ConnectHost(); NetworkClient.ConnectLocalServer(); }
            else NetworkClient.ConnectRemote(networkAddress);
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            mode = NetworkManagerMode.Offline;
            LoadOfflineScene();
        }

        public void StopClient()
        {
            if (stoppingClient || !NetworkClient.active) return;
            stoppingClient = true;
            OnStopClient();
            NetworkClient.Disconnect();
            NetworkClient.Shutdown();
            mode = mode == NetworkManagerMode.Host ? NetworkManagerMode.ServerOnly : NetworkManagerMode.Offline;
            stoppingClient = false;
            if (mode == NetworkManagerMode.Offline) LoadOfflineScene();
        }

        void LoadOfflineScene()
        {
            if (!string.IsNullOrEmpty(offlineScene) && SceneManager.GetActiveScene().name != offlineScene)
                SceneManager.LoadScene(offlineScene);
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }

        public virtual void OnServerConnect(NetworkConnection conn) { }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayerForConnection(conn);
        }

        /// <summary>
        /// The player is instantiated at the prefab's own position, while Mirror's version places
        /// it at the transform from GetStartPosition when there is one and names it after its
        /// connection.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null) { Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab."); return; }
            if (conn.identity != null) { Debug.LogError("There is already a player for this connection."); return; }
            GameObject player = Instantiate(playerPrefab);
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        /// <summary>Readies the client and, with autoCreatePlayer, asks the server for its player.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // Mirror skips this step while the client is still loading an online scene; the stub
            // has no online scene, so the client readies here at once.
            if (!NetworkClient.ready) NetworkClient.Ready();
            if (autoCreatePlayer) NetworkClient.AddPlayer();
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }
    }
}
