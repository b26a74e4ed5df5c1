/*
 * Runs the controls rebinding menu on top of Rewired's InputMapper, with one mapper each for
 * mouse, keyboard and joystick on player 0's "Default" maps. A menu button calls M_, K_ or
 * J_Rebind with an action name, which opens a confirmation popup. Erase deletes the binding;
 * Confirm disables menu navigation, sets ButtonHolder.isRebiding and, after 0.1 s, starts the
 * mapper to replace the action's current element. A conflict pauses on a popup until Replace or
 * Cancel answers. Each path ends in Save, which stores the user data, restores navigation and, 0.1
 * s later, clears the flag and reselects the menu button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;
using UnityEngine.EventSystems;
using Doozy.Engine.UI.Input;
using TordeVel.Internationalization;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Responsável pelo Rebind
    /// </summary>
    public class Rebind : MonoBehaviour
    {
        public BackButton backButton;

        [Header("Waiting Input Popup")]
        public GameObject waitingPopup;

        [Header("Conflict Response")]
        public GameObject conflictPopup;
        public Button replace;
        public Button cCancel;
        public TextMeshProUGUI cTmp;

        [Header("Rebiding Confirmation")]
        public GameObject rebidingConfirmationPopup;
        public Button confirm;
        public Button erase;
        public Button rCancel;
        public TextMeshProUGUI rTmp;
        /// <summary>
        /// Set by the conflict popup buttons and handed to Rewired once WaitResponse sees
        /// awaitingResponse go false.
        /// </summary>
        InputMapper.ConflictResponse conflictResponse = InputMapper.ConflictResponse.Replace;
        /// <summary>
        /// True from the moment the conflict popup opens until a popup button calls SetResponse;
        /// WaitResponse polls it every frame.
        /// </summary>
        bool awaitingResponse = false;

        /// <summary>
        /// Each mapper keeps its own options and event handlers, all set once in Start.
        /// </summary>
        InputMapper MouseMapper = new InputMapper();
        InputMapper KeyboardMapper = new InputMapper();
        InputMapper JoystickMapper = new InputMapper();
        /// <summary>
        /// The StandaloneInputModule is disabled during capture so the pressed button does not also
        /// move or click the UI. Start requires the current EventSystem to carry one.
        /// </summary>
        StandaloneInputModule inputModule;

        GameObject lastSelected;

        Player player => ReInput.players.GetPlayer(0);

        Controller mouse => player.controllers.GetController(ControllerType.Mouse, player.controllers.Mouse.id);
        ControllerMap mouseMap
        {
            get
            {
                if (mouse == null)
                {
                    return null;
                }
                return player.controllers.maps.GetMap(mouse.type, mouse.id, "Default", "Default");
            }
        }

        Controller keyboard => player.controllers.GetController(ControllerType.Keyboard, player.controllers.Keyboard.id);
        ControllerMap keyboardMap
        {
            get
            {
                if (keyboard == null)
                {
                    return null;
                }
                return player.controllers.maps.GetMap(keyboard.type, keyboard.id, "Default", "Default");
            }
        }

        /// <summary>
        /// Reads the player's first joystick, or null when the player has no joystick.
        /// </summary>
        Controller joystick => player.controllers.joystickCount == 0 ? null : player.controllers.GetController(ControllerType.Joystick, player.controllers.Joysticks[0].id);
        ControllerMap joystickMap
        {
            get
            {
                if (joystick == null)
                {
                    return null;
                }
                return player.controllers.maps.GetMap(joystick.type, joystick.id, "Default", "Default");
            }
        }

        /// <summary>
        /// Inicializa os mapeadores (Mouse, Teclado, Joystick), os eventos de conflito, de finalizar o mapeamento, os botões do popup de conflito e
        /// finalmente o módulo de input
        /// </summary>
        void Start()
        {
            //Mouse Options
            MouseMapper.options.ignoreMouseXAxis = true;
            // Mouse movement axes are ignored so that moving the mouse while waiting is not taken
            // as the new binding.
            MouseMapper.options.ignoreMouseYAxis = true;
            MouseMapper.options.checkForConflicts = true;

            //Keyboard options
            KeyboardMapper.options.checkForConflicts = true;

            //Joystick Options
            JoystickMapper.options.checkForConflicts = true;

            //Rebinding Keyboard Modifiers
            KeyboardMapper.options.allowKeyboardModifierKeyAsPrimary = true;
            // Modifier keys such as Shift can be bound on their own. With a hold duration of 0
            // they are taken as soon as they are pressed.
            KeyboardMapper.options.allowKeyboardKeysWithModifiers = true;
            KeyboardMapper.options.holdDurationToMapKeyboardModifierKeyAsPrimary = 0.0f;

            //Events
            MouseMapper.ConflictFoundEvent += ConflictFoundEvent;
            KeyboardMapper.ConflictFoundEvent += ConflictFoundEvent;
            JoystickMapper.ConflictFoundEvent += ConflictFoundEvent;

            // StoppedEvent fires whenever a mapping session ends, so Save runs after a success, a
            // timeout and a cancel alike.
            MouseMapper.StoppedEvent += Save;
            KeyboardMapper.StoppedEvent += Save;
            JoystickMapper.StoppedEvent += Save;

            // After 3 seconds without input the mapper stops, which also ends in Save.
            MouseMapper.options.timeout = 3f;
            KeyboardMapper.options.timeout = 3f;
            JoystickMapper.options.timeout = 3f;

            //Buttons
            replace.onClick.AddListener(() =>
            {
                SetResponse(InputMapper.ConflictResponse.Replace);
            });  
            
            cCancel.onClick.AddListener(() =>
            {
                SetResponse(InputMapper.ConflictResponse.Cancel);
            });

            //Input Module
            inputModule = EventSystem.current.gameObject.GetComponent<StandaloneInputModule>();

            // Cancelling the confirmation also runs Save, which re-enables the back button and
            // reselects the menu entry.
            rCancel.onClick.AddListener(() =>
            {
                rebidingConfirmationPopup.SetActive(false);
                Save(null);
            });
        }

        void Update()
        {
            if (backButton == null)
            {
                // The BackButton may be missing when this starts, so it is looked up by the
                // GameObject name "Back Button" each frame until found.
                backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
            }
        }

        /// <summary>
        /// Clearing awaitingResponse lets WaitResponse pass the chosen answer to Rewired on its
        /// next frame.
        /// </summary>
        void SetResponse(InputMapper.ConflictResponse r)
        {
            awaitingResponse = false;
            conflictResponse = r;
        }

        /// <summary>
        /// Salva os controles e retira os popup informativos que informam que o player está rebireando
        /// </summary>
        void Save(InputMapper.StoppedEventData obj)
        {
            ReInput.userDataStore.Save();
            backButton.enabled = true;
            inputModule.enabled = true;
            waitingPopup.SetActive(false);
            conflictPopup.SetActive(false);
            // The flag stays set for another 0.1 s, so ActionToEvent keeps ignoring input just
            // after the capture ends; focus then returns to the entry stored in lastSelected.
            StartCoroutine(SaveCoroutine());
        }

        IEnumerator SaveCoroutine()
        {
            yield return new WaitForSeconds(0.1f);

            ButtonHolder.isRebiding = false;

            EventSystem.current.SetSelectedGameObject(lastSelected);
        }

        /// <summary>
        /// Evento de conflito encontrado
        /// Ativa o módulo de Input, mostra o popup de conflito, seleciona o botão de substituir e atualiza as variáveis responsáveis
        /// pelas respostas do player para essa ação
        /// </summary>
        void ConflictFoundEvent(InputMapper.ConflictFoundEventData conflict)
        {
            Debug.Log(conflict.assignment.elementDisplayName);
            // The input module is re-enabled so that the popup's Replace and Cancel buttons can be
            // navigated.
            inputModule.enabled = true;
            waitingPopup.SetActive(false);
            conflictPopup.SetActive(true);
            replace.Select();
            awaitingResponse = true;
            // Only the first conflicting action is named in the message, after the localized
            // "input-conflict" text.
            cTmp.text = InternationalizationManager.GetString("input-conflict", 0, "") + " '" + conflict.conflicts[0].action.name + "'";

            StartCoroutine(WaitResponse(conflict));
        }

        /// <summary>
        /// Espera a resposta do player quando a mesma invocar o popup de conflito
        /// </summary>
        IEnumerator WaitResponse(InputMapper.ConflictFoundEventData conflict)
        {
            // Polls once per frame until SetResponse clears the flag. Replace then lets Rewired
            // drop the conflicting binding and keep the new one, while Cancel abandons the new
            // one.
            while (awaitingResponse)
            {
                yield return null;
            }

            //Atualizar a resposta
            conflict.responseCallback(conflictResponse);

            Save(null);
        }

        public void DeleteMap(ControllerMap map, string action)
        {
            if (map != null)
            {
                // Removes every element bound to the action in that map; with a null map only Save
                // runs.
                map.DeleteElementMapsWithAction(action);
            }
            Save(null);
        }

        void PrepareRebiding()
        {
            waitingPopup.SetActive(true);
            backButton.enabled = false;
            inputModule.enabled = false;
            ButtonHolder.isRebiding = true;
        }

        void ConfirmRebiding(Controller controller, InputMapper mapper, ControllerMap map, string name)
        {
            if (controller != null)
            {
                // Menu names may carry an axis suffix. A "-" selects the negative range, and
                // everything from the first sign on is cut off: "Move-" becomes action "Move" with
                // Negative, while "Move+" or a plain name keeps Positive.
                AxisRange axisRange = AxisRange.Positive;
                if (name.Contains("-"))
                {
                    axisRange = AxisRange.Negative;
                    name = name.Remove(name.IndexOf('-'));
                }
                else if (name.Contains("+"))
                {
                    name = name.Remove(name.IndexOf('+'));
                }

                PrepareRebiding();
                StartCoroutine(RebidingListening(mapper, map, name, axisRange));
            }
            else
            {
                // When the controller is absent, for example with no joystick connected, nothing
                // is captured and Save only restores the menu.
                Save(null);
            }
        }

        public void M_Rebind(string name)
        {
            // Remembers the pressed menu entry so that SaveCoroutine can select it again.
            lastSelected = EventSystem.current.currentSelectedGameObject;

            backButton.enabled = false;
            rebidingConfirmationPopup.SetActive(true);
            rTmp.text = name;
            rCancel.Select();

            // Listeners are cleared first because all three Rebind methods share the popup
            // buttons, and each call rebinds them to its own action and device.
            erase.onClick.RemoveAllListeners();
            erase.onClick.AddListener(() =>
            {
                DeleteMap(mouseMap, name);
                rebidingConfirmationPopup.SetActive(false);
            });

            confirm.onClick.RemoveAllListeners();
            confirm.onClick.AddListener(() =>
            {
                rebidingConfirmationPopup.SetActive(false);
                ConfirmRebiding(mouse, MouseMapper, mouseMap, name);
            });
        }

        public void K_Rebind(string name)
        {
            lastSelected = EventSystem.current.currentSelectedGameObject;

            backButton.enabled = false;
            rebidingConfirmationPopup.SetActive(true);
            rTmp.text = name;
            rCancel.Select();

            erase.onClick.RemoveAllListeners();
            erase.onClick.AddListener(() =>
            {
                DeleteMap(keyboardMap, name);
                rebidingConfirmationPopup.SetActive(false);
            });

            confirm.onClick.RemoveAllListeners();
            confirm.onClick.AddListener(() =>
            {
                ConfirmRebiding(keyboard, KeyboardMapper, keyboardMap, name);
                rebidingConfirmationPopup.SetActive(false);
            });
        }

        public void J_Rebind(string name)
        {
            lastSelected = EventSystem.current.currentSelectedGameObject;

            backButton.enabled = false;
            rebidingConfirmationPopup.SetActive(true);
            rTmp.text = name;
            rCancel.Select();

            erase.onClick.RemoveAllListeners();
            erase.onClick.AddListener(() =>
            {
                DeleteMap(joystickMap, name);
                rebidingConfirmationPopup.SetActive(false);
            });

            confirm.onClick.RemoveAllListeners();
            confirm.onClick.AddListener(() =>
            {
                rebidingConfirmationPopup.SetActive(false);
                // joystick and joystickMap are read at click time, so they reflect the first
                // joystick at that moment, not when the popup opened.
                ConfirmRebiding(joystick, JoystickMapper, joystickMap, name);
            });
        }

        /// <summary>
        /// Espera 0.1 segundos e então inicia o mapeamento da ação escolhida, substituindo o mapeamento atual dela
        /// </summary>
        IEnumerator RebidingListening(InputMapper mapper, ControllerMap map, string name, AxisRange axisRange)
        {
            yield return new WaitForSeconds(0.1f);

            // The first element mapped to the action in the requested range is the one replaced,
            // so an action bound to several keys changes only that one; when none matches, the id
            // stays 0.
            int aemId = 0;

            foreach (ActionElementMap elementMap in map.ElementMapsWithAction(name))
            {
                if (elementMap.ShowInField(axisRange))
                {
                    aemId = elementMap.id;
                    break;
                }
            }

            // Rewired then listens on the map's controller, and the outcome arrives through
            // ConflictFoundEvent or StoppedEvent.
            mapper.Start(new InputMapper.Context()
            {
                actionName = name,
                controllerMap = map,
                actionRange = axisRange,
                actionElementMapToReplace = map.GetElementMap(aemId)
            });
        }

        public void RestoreDefaults()
        {
            // Reloads the default maps for all three controller types, discarding every custom
            // binding, then saves so that the reset persists.
            player.controllers.maps.LoadDefaultMaps(ControllerType.Joystick);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Keyboard);
            player.controllers.maps.LoadDefaultMaps(ControllerType.Mouse);
            Save(null);
        }
    }
}
