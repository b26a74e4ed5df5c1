/*
 * Shows at most one of three optional GameObjects (xbox, playstation, pc) to match the last active
 * controller and the saved icon style. It redoes the work only when either value has changed since
 * the last applied state.
 */
using Rewired;
using UnityEngine;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Ativa e desativa os GameObjects de acordo com o ultimo input usado
    /// </summary>
    public class DynamicObjectByInput : MonoBehaviour
    {
        public GameObject xbox;
        public GameObject playstation;
        public GameObject pc;

        /// <summary>
        /// The buffers hold the state last applied. Starting at Custom forces an initial refresh
        /// unless a custom controller is the last active one.
        /// </summary>
        ControllerType buffer = ControllerType.Custom;
        int iconStyleBuffer = 1;

        private void Update()
        {
            Check();
        }

        private void Check()
        {
            if (ButtonHolder.lastActive != buffer || iconStyleBuffer != ButtonHolder.iconStyle)
            {
                if (xbox != null)
                {
                    xbox.SetActive(false);
                }
                if (playstation != null)
                {
                    playstation.SetActive(false);
                }
                if (pc != null)
                {
                    pc.SetActive(false);
                }

                switch (ButtonHolder.lastActive)
                {
                    case ControllerType.Joystick:
                        // Any style above 0 shows the xbox object, which matches the default style
                        // 1; style 0 shows playstation.
                        if (ButtonHolder.iconStyle > 0)
                        {
                            if (xbox != null)
                            {
                                xbox.SetActive(true);
                            }
                        }
                        else
                        {
                            if (playstation != null)
                            {
                                playstation.SetActive(true);
                            }
                        }
                        break;
                    // Mouse, Custom and any other type fall through to the pc object.
                    default:
                    case ControllerType.Keyboard:
                        if (pc != null)
                        {
                            pc.SetActive(true);
                        }
                        break;
                }

                buffer = ButtonHolder.lastActive;
                iconStyleBuffer = ButtonHolder.iconStyle;
            }
        }
    }
}
