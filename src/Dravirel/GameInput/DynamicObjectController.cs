/*
 * Each frame enables every listed object when this component's ControllerType matches the side of
 * the last active input, joystick versus anything else, and disables them otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.GameInput
{
    public class DynamicObjectController : MonoBehaviour
    {
        public List<GameObject> objects;
        public Rewired.ControllerType ControllerType = Rewired.ControllerType.Joystick;

        private void Update()
        {
            foreach (GameObject @object in objects)
            {
                bool able = false;

                // Any non-joystick setting, such as Keyboard or Mouse, counts as the PC side, so
                // the objects show for both keyboard and mouse use.
                if(ButtonHolder.lastActive == Rewired.ControllerType.Joystick)
                {
                    if (ControllerType == Rewired.ControllerType.Joystick)
                    {
                        able = true;
                    }
                }
                else
                {
                    if (ControllerType != Rewired.ControllerType.Joystick)
                    {
                        able = true;
                    }
                }

                @object.SetActive(able);
            }
        }
    }
}
