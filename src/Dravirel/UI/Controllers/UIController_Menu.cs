/*
 * Drives the main menu: world and character lists, their creation and deletion, and the choice to
 * host or join a session. Start runs a coroutine that waits for the NoyahSave singleton, wires
 * every button, and then calls Load two seconds later. Load rebuilds four lists from saved data,
 * and each create or delete action calls Load again so the lists match the save. The host and join
 * methods only record connection settings in MenuCommunicator's static fields, which CheckHost
 * later reads to pick the next menu event.
 */
using System.Collections.Generic;
using com.ootii.Messages;
using Doozy.Engine;
using MEC;
using Dravirel.Framework;
using Dravirel.Misc;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MessageDispatcher = com.ootii.Messages.MessageDispatcher;

namespace Dravirel.UI.Controllers
{
    public class UIController_Menu : MonoBehaviour
    {
        #region Properties
        
        public GameObject worldContainer;
        public GameObject worldDeleteContainer;
        public GameObject characterContainer;
        public GameObject characterDeleteContainer;
        public TMP_InputField ipInput;
        public TMP_InputField codeInput;
        
        public TMP_InputField worldName;
        public TMP_InputField characterName;

        public Button singlePlayer;
        public Button hostIp;
        public Button hostSteam;
        public Button joinIp;
        public Button joinSteam;
        public Button createWorld;
        public Button createCharacter;
        
        public Button allure;
        public Button ninn;
        public Button lance;
        public Button vylat;
        public Button rhys;

        
        [Header("Prefabs")] 
        [Space(10)]
        public GameObject worldPrefab;
        public GameObject characterPrefab;
        
        [Space(10)]
        private string filter =
            " !\"%'()*+,-./0123456789:;<=>?ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]_abcdefghijklmnopqrstuvwxyz~ÀÁÃÇÉÊÍÓÔÕÚàáãçéêíóôõú©ñöüä&";
        /// <summary>
        /// Hero that CheckCreateCharacter uses when no hero button was pressed.
        /// </summary>
        private SelectedCharacter.Characters _characterType = SelectedCharacter.Characters.Lance;

        private NoyahSave _saveSystem;
        #endregion
        #region Lifecycle
        private void Awake()
        {
            // Sends a message through the ootii dispatcher with zero delay as the menu wakes.
            MessageDispatcher.SendMessage("OlaMundo",0.0f);
        }
        
        public void Start()
        {
            Timing.RunCoroutine(Init());
        }
        #endregion
        #region Methods
        private IEnumerator<float> Init()
        {
            // Button wiring waits for the save singleton, because the handlers use _saveSystem.
            while (NoyahSave.Instance == null)
            {
                yield return 0f;
            }

            _saveSystem = NoyahSave.Instance;
            
            createWorld.onClick.AddListener(CheckCreateWorld);
            createCharacter.onClick.AddListener(CheckCreateCharacter);
            
            allure.onClick.AddListener(() => { _characterType = SelectedCharacter.Characters.Allure; });
            ninn.onClick.AddListener(() => { _characterType = SelectedCharacter.Characters.Ninn; });
            lance.onClick.AddListener(() => { _characterType = SelectedCharacter.Characters.Lance; });
            vylat.onClick.AddListener(() => { _characterType = SelectedCharacter.Characters.Vylat; });
            rhys.onClick.AddListener(() => { _characterType = SelectedCharacter.Characters.Rhys; });

            // Single player uses the same setup as hosting by address, with localhost as the
            // address.
            singlePlayer.onClick.AddListener(HostIP);
            hostIp.onClick.AddListener(HostIP);
            hostSteam.onClick.AddListener(HostSteam);
            joinIp.onClick.AddListener(CheckJoinIP);
            joinSteam.onClick.AddListener(CheckJoinCode);

            // Load runs two seconds after the wiring, not at once.
            Invoke(nameof(Load), 2f);
        }

        public void CheckHost()
        {
            if(MenuCommunicator.isHost)
                GameEventMessage.SendEvent("OpenWorld");
            else 
                GameEventMessage.SendEvent("LoadGame");
        }

        /// <summary>
        /// Clears and refills all four containers from the loaded worlds and characters; the delete
        /// lists reuse the same prefabs, but their click handlers delete the entry and call Load
        /// again.
        /// </summary>
        public void Load()
        {
            _saveSystem.LoadWorld();
            _saveSystem.LoadCharacters();
            
            // Destroy takes effect at the end of the frame, so old and new children briefly share
            // the containers.
            foreach (Transform child in worldContainer.transform)
            {
                Destroy(child.gameObject);
            }
            
            foreach (Transform child in characterContainer.transform)
            {
                Destroy(child.gameObject);
            }
            
            foreach (Transform child in worldDeleteContainer.transform)
            {
                Destroy(child.gameObject);
            }
            
            foreach (Transform child in characterDeleteContainer.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (WorldState w in _saveSystem.worlds)
            {
                Visualizer_World instantiate = Instantiate(worldPrefab, worldContainer.transform).GetComponent<Visualizer_World>();
                instantiate.Set(w.name,w.day,w.corruption,w);
                instantiate.Clicked.AddListener(state =>
                {
                    // Selecting a world or hero only records its persistentName as the current one
                    // in the save system.
                    _saveSystem.SetCurrentWorld(state.persistentName);
                });
            }
            
            foreach (CharacterState c in _saveSystem.characters)
            {
                Visualizer_Hero instantiate = Instantiate(characterPrefab, characterContainer.transform).GetComponent<Visualizer_Hero>();
                instantiate.Set(c.hero, c.name,c.currentLevel,c.dailyMediumCorruption,c);
                instantiate.Clicked.AddListener(state =>
                {
                    _saveSystem.SetCharacterWorld(state.persistentName);
                });
            }
            
            foreach (WorldState w in _saveSystem.worlds)
            {
                Visualizer_World instantiate = Instantiate(worldPrefab, worldDeleteContainer.transform).GetComponent<Visualizer_World>();
                instantiate.Set(w.name,w.day,w.corruption,w);
                instantiate.Clicked.AddListener(state =>
                {
                    _saveSystem.DeleteWorld(state.persistentName);
                    Load();
                });
            }
            
            foreach (CharacterState c in _saveSystem.characters)
            {
                Visualizer_Hero instantiate = Instantiate(characterPrefab, characterDeleteContainer.transform).GetComponent<Visualizer_Hero>();
                instantiate.Set(c.hero, c.name,c.currentLevel,c.dailyMediumCorruption,c);
                instantiate.Clicked.AddListener(state =>
                {
                   _saveSystem.DeleteCharacter(state.persistentName);
                   Load();
                });
            }
        }
        
        public void CheckJoinIP()
        {
            // Only a fully empty field is rejected here; JoinIP trims the text afterwards, so
            // input made only of spaces yields an empty address.
            if (ipInput.text == string.Empty)
            {
                GameEventMessage.SendEvent("InvalidIP");
                return;
            }
            
            GameEventMessage.SendEvent("JoinIP");
            JoinIP();
        }
        
        public void CheckJoinCode()
        {
            if (codeInput.text == string.Empty)
            {
                GameEventMessage.SendEvent("InvalidCode");
                return;
            }
            
            GameEventMessage.SendEvent("JoinSteam");
            JoinSteam();
        }

        public void CheckCreateWorld()
        {
            // Rejects an empty name, then any name holding a character outside filter; both cases
            // raise the same InvalidWorld event.
            var tmp = worldName.text;
            if (tmp == string.Empty)
            {
                GameEventMessage.SendEvent("InvalidWorld");
                return;
            }

            foreach (var c in tmp)
            {
                // Each character is checked against the allowed filter set.
                if (!filter.Contains(c.ToString()))
                {
                    GameEventMessage.SendEvent("InvalidWorld");
                    return;
                }
            }
            
            // On success the lists are rebuilt before WorldCreated is sent.
            _saveSystem.CreateWorld(tmp);
            Load();
            GameEventMessage.SendEvent("WorldCreated");
            
        }

        public void CheckCreateCharacter()
        {
            var tmp = characterName.text;
            if (tmp == string.Empty)
            {
                GameEventMessage.SendEvent("InvalidCharacter");
                return;
            }

            foreach (var c in tmp)
            {
                if (!filter.Contains(c.ToString()))
                {
                    GameEventMessage.SendEvent("InvalidCharacter");
                    return;
                }
            }
            
            // Uses the hero chosen last with the hero buttons, or Lance by default.
            _saveSystem.CreateCharacter(tmp, _characterType);
            Load();
            GameEventMessage.SendEvent("HeroCreated");
        }

        public void HostIP()
        {
            // Reset runs first so that no value from an earlier choice survives; each of these
            // methods then sets the host flag, transport flag and address.
            MenuCommunicator.Reset();
            MenuCommunicator.address = "localhost";
            MenuCommunicator.isHost = true;
            MenuCommunicator.isSteam = false;
        }
        
        public void HostSteam()
        {
            MenuCommunicator.Reset();
            MenuCommunicator.isHost = true;
            MenuCommunicator.isSteam = true;
        }

        public void JoinIP()
        {
            MenuCommunicator.Reset();
            MenuCommunicator.address = ipInput.text.Trim();
            MenuCommunicator.isHost = false;
            MenuCommunicator.isSteam = false;
        }
        
        public void JoinSteam()
        {
            MenuCommunicator.Reset();
            MenuCommunicator.address = codeInput.text.Trim();
            MenuCommunicator.isHost = false;
            MenuCommunicator.isSteam = true;
        }
        #endregion
    }
}
