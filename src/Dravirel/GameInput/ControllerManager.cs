/*
 * Tracks which keyboard, mouse and joystick Rewired currently knows about, and whether the
 * joystick's hardware type is in the sonyControllers table, for components such as
 * DynamicInputIcon to read. Each LateUpdate rescans all controllers and then updates
 * joystickConnected. Once per connection it classifies the joystick by its hardware type GUID
 * against the table filled in Start. Any joystick not in the table counts as Xbox-type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Controls the state of the connected controllers
    /// </summary>
    public class ControllerManager : MonoBehaviour
    {
        public Controller keyboard;
        public Controller mouse;
        public Controller joystick;

        public bool joystickTypeVerified = false;
        public bool joystickConnected = false;
        public bool joystickIsXboxType = false;

        /// <summary>
        /// Keys are hardware type GUIDs in string form, compared against
        /// joystick.hardwareTypeGuid.ToString(); the values are never read.
        /// </summary>
        public Dictionary<string, string> sonyControllers = new Dictionary<string, string>();

        private void Start()
        {
            sonyControllers.Add("c3ad3cad-c7cf-4ca8-8c2e-e3df8d9960bb", "Sony DualShock 2");
            sonyControllers.Add("71dfe6c8-9e81-428f-a58e-c7e664b7fbed", "Sony DualShock 3");
            sonyControllers.Add("cd9718bf-a87a-44bc-8716-60a0def28a9f", "Sony DualShock 4");
        }

        private void LateUpdate()
        {
            UpdateControllers();
            // UpdateControllers must run first so that the check sees this frame's joystick.
            CheckIfTheresJoystick();
        }

        /// <summary>
        /// Mostra os controles que estão conectados no console
        /// </summary>
        private void ShowControllersOnConsole()
        {
            Debug.Log("Keyboard: " + keyboard); 
            Debug.Log("Mouse: " + mouse);
            Debug.Log("Joystick: " + joystick);
        }

        /// <summary>
        /// Mostra tipo do joystick no console, pelo GUID
        /// </summary>
        private void ShowControllerType()
        {
            if (joystick != null)
            {
                Debug.Log(joystick.hardwareTypeGuid);
            }
        }

        /// <summary>
        /// Atualiza os controles, atribuindo eles as suas respectivas variáveis   
        /// </summary>
        private void UpdateControllers()
        {
            IList<Controller> controllers = ReInput.controllers.Controllers;

            Controller _keyboard = null;
            Controller _mouse = null;
            Controller _joystick = null;

            // When several controllers share a type, the last one in Rewired's list wins, so with
            // two joysticks only the later one is tracked.
            for (int i = 0; i < controllers.Count; i++)
            {
                switch (controllers[i].type)
                {
                    case ControllerType.Mouse:
                        _mouse = controllers[i];
                        break;
                    case ControllerType.Keyboard:
                        _keyboard = controllers[i];
                        break;
                    case ControllerType.Joystick:
                        _joystick = controllers[i];
                        break;
                }
            }

            joystick = _joystick;
            mouse = _mouse;
            keyboard = _keyboard;
        }

        /// <summary>
        /// Confere se há um joystick atualmente conectado, caso tenha, testa se ele é um modelo da família Sony ou não
        /// e salva essa informação
        /// </summary>
        private void CheckIfTheresJoystick()
        {
            if (joystick == null)
            {
                joystickConnected = false;
                
            }
            else
            {
                joystickConnected = true;
            }

            // The type is decided once per connection. A joystick that replaces the old one
            // without a frame where none is connected keeps the earlier classification.
            if (joystickConnected && !joystickTypeVerified)
            {
                if (sonyControllers.ContainsKey(joystick.hardwareTypeGuid.ToString()))
                {
                    joystickIsXboxType = false;
                }
                else
                {
                    joystickIsXboxType = true;
                }
                joystickTypeVerified = true;
            }

            // Clearing the flag on disconnect lets the next joystick connected be classified
            // again.
            if (joystick == null && joystickTypeVerified)
            {
                joystickTypeVerified = false;
            }
        }
    }
}
