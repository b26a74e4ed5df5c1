/*
 * UI hook that copies the inspector's single-player, host, Steam and address choices into
 * Game.World's static fields when Join is called. With no input field assigned, the address falls
 * back to localhost.
 */
using Dravirel.Game;
using TMPro;
using UnityEngine;

namespace Dravirel.DefinitiveNetwork
{
    public class NetworkSelector : MonoBehaviour
    {
        public TMP_InputField IPadressField;
        public bool isSteam;
        public bool isSinglePlayer;
        public bool isHost;
        
        public void Join()
        {
            Game.World.singlePlayer = isSinglePlayer;
            Game.World.isHost = isHost;
            Game.World.isSteamMultiplayer = isSteam;
            Game.World.ip = IPadressField == null ? "localhost" : IPadressField.text;
            Debug.Log("CHAMA CHAM CHAMA");
            Debug.Log(Game.World.ip);
        }
    }
}
