/*
 * Runs a Photon PUN login flow. The name screen sets the nickname and starts the connection, then
 * the room screen joins a room named in roomField, creating it when the join fails. On entering a
 * room it loads a scene additively, spawns the networked hero and attaches a local Cinemachine
 * camera to it. getRoom only joins once PhotonNetwork reports a connection, so getName has to run
 * first. Every handler returns early, or does nothing, when PhotonNetwork.OfflineMode is set.
 */
using Dravirel.Framework;
using Dravirel.Noyah;

using Cinemachine;

using Photon.Pun;
using Photon.Realtime;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Com.Dravirel.Noyah.Network
{
    public class NetworkManager : MonoBehaviourPunCallbacks
    {
        #region Photon variables

        /// <summary>
        /// Connect copies this into PhotonNetwork.GameVersion before it connects.
        /// </summary>
        string gameVersion = "0.1pa";

        /// <summary>
        /// Maximum players per room. When a room is full, it can't be joined by new players, and so new room will be created
        /// </summary>
        [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
        [SerializeField]
        private byte maxPlayersPerRoom = 5;

        #endregion

        public GameObject cinemachinePrefab;

        #region Hero

        [Header("Hero")]
        public GameObject heroPrefab = SelectedCharacter.heroPrefab;

        #endregion

        #region Login Screen

        [Header("Temp")]
        public GameObject loginScreen;
        public GameObject roomScreen;

        #endregion

        void Start()
        {
            // In offline mode the screens keep whatever active state the scene gave them.
            if (!PhotonNetwork.OfflineMode)
            {
                loginScreen.SetActive(true);
                roomScreen.SetActive(false);
            }


            heroPrefab = SelectedCharacter.heroPrefab;
        }

        private void Update()
        {
            Debug.Log(heroPrefab.name);
        }

        public InputField nameField;
        public InputField roomField;
        /// <summary>
        /// Swaps to the room screen right after starting the connection, without waiting for
        /// OnConnectedToMaster.
        /// </summary>
        public void getName()
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            PhotonNetwork.NickName = nameField.text;

            PhotonNetwork.ConnectUsingSettings();

            Connect();

            loginScreen.SetActive(false);
            roomScreen.SetActive(true);

        }

        public void getRoom()
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            // A click made before the connection is up is silently ignored.
            if (PhotonNetwork.IsConnected)
            {
                PhotonNetwork.JoinRoom(roomField.text);
            }
        }

        public override void OnConnectedToMaster()
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            Debug.Log("Conectado! em: " + PhotonNetwork.CloudRegion + " Ping: " + PhotonNetwork.GetPing());

            // After reaching the master server the client always enters the default lobby.
            PhotonNetwork.JoinLobby();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            Debug.LogWarningFormat("Não foi possível conectar", cause);
        }

        public override void OnJoinedLobby()
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            Debug.Log("Entrou no lobby");
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            // A failed join, for example because no room has that name, falls back to creating a
            // room with the same name, capped at maxPlayersPerRoom. Creating a room also joins it,
            // so OnJoinedRoom then runs for the creator.
            PhotonNetwork.CreateRoom(roomField.text, new RoomOptions
            {
                MaxPlayers = maxPlayersPerRoom
            });
        }
        public override void OnJoinedRoom()
        {
            if (!PhotonNetwork.OfflineMode)
            {
                Debug.Log("Na Sala");
            
                // Additive loading keeps this scene, and therefore this manager and its screens,
                // loaded alongside the game scene.
                SceneManager.LoadScene("JumpTestScene(Al)", LoadSceneMode.Additive);

                loginScreen.SetActive(false);
                roomScreen.SetActive(false);

                // PhotonNetwork.Instantiate looks the prefab up by name, so heroPrefab.name must
                // match a prefab Photon can load. The spawn pose is copied from the prefab's own
                // local transform.
                GameObject hero = PhotonNetwork.Instantiate(heroPrefab.name, heroPrefab.transform.localPosition, heroPrefab.transform.localRotation, 0);
                // Plain Instantiate gives each client its own camera that is not shared over the
                // network.
                GameObject virtualCamera = Instantiate(cinemachinePrefab);

                virtualCamera.transform.localPosition = new Vector3(80.95f, 0.6400002f, -10);

                virtualCamera.GetComponent<CinemachineVirtualCamera>().Follow = hero.transform ;

                // Hands the camera's CameraShake to the hero's combat controller so the hero can
                // shake its own view.
                hero.GetComponent<HeroCombatController>().myCameraShakeComponent = virtualCamera.GetComponent<CameraShake>();
            }
        }

        private void Connect()
        {
            if (PhotonNetwork.OfflineMode)
            {
                return;
            }

            PhotonNetwork.GameVersion = this.gameVersion;
            PhotonNetwork.ConnectUsingSettings();
        }
    }
}
