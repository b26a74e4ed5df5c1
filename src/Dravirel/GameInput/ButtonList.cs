/*
 * ScriptableObject asset that ButtonHolder uses to turn binding element names into sprites:
 * per-name joystick and mouse entries plus one shared keyboard key base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.GameInput
{
    [CreateAssetMenu(fileName = "ButtonList", menuName = "Input/ButtonList")]
    public class ButtonList : ScriptableObject
    {
        [Header("Joystick")]
        public List<JoystickOption> joystick;

        [Header("Mouse")]
        public List<MouseOption> mouse;

        [Header("Keyboard")]
        public ButtonSprites keyboardBase;
    }
}
