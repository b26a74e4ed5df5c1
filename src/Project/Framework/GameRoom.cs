/*
 * Backs one entry in a room list: LoadInfo fills its name, description and player-count labels,
 * Update refreshes the Photon ping label every frame, and Join or Authenticate send realName to
 * the LobbyManager found at Start. A room with a password is joined in two steps: Join opens the
 * keyboard popup, and Authenticate, called later, compares the typed text with password before
 * joining. A successful join also raises the PasswordCorrect game event.
 */
using Doozy.Engine;
using Photon.Pun;
using Dravirel.Game;
using Project.Testing.Scenes.DoozyUI.Rooms.VirtualKeyboard;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Framework
{
    public class GameRoom : MonoBehaviour
    {
        public LobbyManager LobbyManager;
        public string realName;
        public TextMeshProUGUI nameTxt;
        public TextMeshProUGUI descriptionTxt;
        public TextMeshProUGUI pingTxt;
        public TextMeshProUGUI currentPlayersTxt;
        public void Start()
        {
            // Start must run before Join or Authenticate. It finds the LobbyManager on the object
            // tagged MasterCanvas and the KeyboardPopUp on this same object.
            LobbyManager = GameObject.FindGameObjectWithTag("MasterCanvas").GetComponent<LobbyManager>();
            _keyboardPopUp = GetComponent<KeyboardPopUp>();
        }

        public void LoadInfo(string name, string description, int current, int max)
        {
            nameTxt.text = name;
            descriptionTxt.text = description;
            // For example, current 3 and max 8 show "3/8".
            currentPlayersTxt.text = current.ToString()+"/"+max.ToString();
        }

        public void Update()
        {            
            pingTxt.text = PhotonNetwork.GetPing() +"ms";
        }

        string password = "ROOM_PASSWORD";
        /// <summary>
        /// A null or empty password joins at once. Any other value opens the popup and leaves the
        /// join to Authenticate.
        /// </summary>
        public void Join()
        {
            if (password == null || password == "")
            {
                LobbyManager.JoinRoom(realName);
                GameEventMessage.SendEvent("PasswordCorrect");
                return;
            }
            _keyboardPopUp.ShowPopup("Password");            
        }

        KeyboardPopUp _keyboardPopUp;
        public void Authenticate()
        {
            // The == compare is ordinal and case-sensitive, and it reads the popup's input field,
            // so ShowPopup must have run first. On a mismatch the player does not join and only a
            // log line is written.
            if (_keyboardPopUp.GetInputText() == password)
            {
                LobbyManager.JoinRoom(realName);
                GameEventMessage.SendEvent("PasswordCorrect");
                return;
            }

            Debug.Log("HOJE NÃO");            
        }
    }
}
