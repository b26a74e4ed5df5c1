/*
 * Wires two buttons to Mirror networking. The client button connects to the address typed into
 * lobbyId. LobbyCreated uses the local Steam ID as the host address and starts hosting.
 */
using Steamworks;
using UnityEngine;
using Mirrors = Mirror;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class SteamNetworkManager : MonoBehaviour
    {
        public Button lanHostBtn;
        public Button lanClientBtn;
        public InputField lobbyId;

        public Mirrors.NetworkManager manager;

        void Start()
        {
            lanHostBtn.onClick.AddListener(StartHost);
            lanClientBtn.onClick.AddListener(Client);
        }

        public void StartHost()
        {
        }

        public void LobbyCreated(LobbyCreated_t info)
        {
            // The host's address is its Steam ID as text, and Client uses whatever text is in
            // lobbyId as its address in the same way.
            manager.networkAddress = SteamUser.GetSteamID().ToString();
            manager.StartHost();

            Debug.LogWarning("O LOBBY DE FULANO É: " + SteamUser.GetSteamID());
            
        }

        public void Client()
        {
            manager.networkAddress = lobbyId.text;
            manager.StartClient();
        }
    }
}
