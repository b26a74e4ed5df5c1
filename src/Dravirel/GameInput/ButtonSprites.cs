/*
 * Serializable sprite data for ButtonList. Each entry pairs a high-quality sprite with a pixel-art
 * sprite, and joystick and mouse options are matched to bindings by their name field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.GameInput
{
    [Serializable]
    public class ButtonSprites
    {
        public Sprite HighQuality;
        public Sprite PixelArt;
    }

    [Serializable]
    public class JoystickOption
    {
        public ButtonSprites xbox;
        public ButtonSprites playstation;

        public string name;
    }

    [Serializable]
    public class MouseOption
    {
        public ButtonSprites sprites;
        public string name;
    }
}
