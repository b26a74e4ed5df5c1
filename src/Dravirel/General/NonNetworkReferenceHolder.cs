/*
 * Holds the scene's networking references: it picks the transport from the menu's choices, starts
 * hosting or joining after a delay, and shuts the session down when the player returns to the
 * menu. Awake sets the static Instance and turns on just one of the two transport objects. It
 * wires that transport into both Transport.activeTransport and the NetworkManager, then schedules
 * StartServer or StartClient three seconds later. BackToMenu saves, clears the ootii message
 * state, stops networking and loads the menu scene.
 */
using com.ootii.Messages;
using Mirror;
using Mirror.FizzySteam;
using Dravirel.Boss;
using Dravirel.NPCS;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dravirel.General {
    public class NonNetworkReferenceHolder : MonoBehaviour {
        public NetworkManager networkManager;

        public FizzySteamworks steamTransporter;

        public TelepathyTransport lanTransporter;

        /// <summary>
        /// Assigned in Awake, so if several instances wake, the last one to do so is kept.
        /// </summary>
        public static NonNetworkReferenceHolder Instance;

        public NPCManager npcManager;

        public BossManager bossManager;

        public Saver saver;

        private void Awake() {
            Instance = this;

            if (MenuCommunicator.isSteam) {
                steamTransporter.gameObject.SetActive(true);
                lanTransporter.gameObject.SetActive(false);
                Transport.activeTransport = steamTransporter;
                networkManager.transport = steamTransporter;
            } else {
                steamTransporter.gameObject.SetActive(false);
                lanTransporter.gameObject.SetActive(true);
                Transport.activeTransport = lanTransporter;
                networkManager.transport = lanTransporter;
            }

            if (MenuCommunicator.isHost) {
                // Invoke delays the start by three seconds, so the host or client start happens
                // after Awake and Start have run on the objects already in the scene.
                Invoke(nameof(StartServer), 3f);
            } else {
                // Only the client path needs an address; the host path calls StartHost and listens
                // instead.
                networkManager.networkAddress = MenuCommunicator.address;
                Invoke(nameof(StartClient), 3f);
            }
        }

        private void Start() {
            // Assigned in Start rather than Awake, so it replaces any BossManager.Instance value
            // set during Awake calls.
            BossManager.Instance = bossManager;
        }

        public void StartServer() {
            networkManager.StartHost();
        }

        public void StartClient() {
            networkManager.StartClient();
        }

        private void Update() {

        }

        public void BackToMenu() {
            if (saver != null) {
                saver.Save();
            }

            // Listeners and queued messages are dropped before the scene change, so handlers
            // registered during this session are gone.
            MessageDispatcher.ClearListeners();
            MessageDispatcher.ClearMessages();

            networkManager.StopHost();
            networkManager.StopClient();
            // Destroyed explicitly because a Mirror NetworkManager normally survives scene loads.
            Destroy(networkManager.gameObject);
            SceneManager.LoadScene("MONMainMenu");
        }
    }
}
