/*
 * Keeps an Image and a TextMeshPro label showing the binding of one Rewired action, asking
 * ButtonHolder.GetBidingByLast again on Start and on every Update. The controller type it asks for
 * is the last active one when lastActive is set, otherwise the fixed controllerType. With
 * dynamicPC on a Keyboard setting, it tries the mouse first and falls back to the keyboard. The
 * image alpha is set to 0 or 1 by whether a sprite was found. onlyTextKeyboard removes the sprite
 * when the keyboard is the shown device, leaving only the key name text.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;

namespace Dravirel.GameInput
{
    /// <summary>
    /// Atualiza o sprite que representa a ação atribuída ao Input atual
    /// </summary>
    public class ActionToSprite : MonoBehaviour
    {
        public string action;
        public AxisRange axisRange;
        public SpriteType spriteType;
        public bool lastActive;
        public string category = "Default";
        public ControllerType controllerType;
        public bool dynamicPC = false;
        public bool onlyTextKeyboard = false;

        public Image image;
        public TextMeshProUGUI tmp;

        private void Start()
        {
            image.sprite = null;
            tmp.text = "";
            ChangeSprite();
        }

        void Update()
        {
            ChangeSprite();
        }

        /// <summary>
        /// Muda o sprite dependendo do state atual
        /// </summary>
        void ChangeSprite()
        {
            // A joystick icon hides itself when the player has no joystick assigned; in that case
            // GetBidingByLast would only return an empty result anyway.
            if (ButtonHolder.player.controllers.joystickCount == 0 && controllerType == ControllerType.Joystick)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
                tmp.text = "";
                return;
            }
            BidingPerAction biding;

            if (lastActive)
            {
                biding = ButtonHolder.GetBidingByLast(action, axisRange, spriteType, ButtonHolder.lastActive, true, category);
            }
            else if (dynamicPC && controllerType == ControllerType.Keyboard)
            {
                biding = ButtonHolder.GetBidingByLast(action, axisRange, spriteType, ControllerType.Mouse, false, category);

                if (biding.sprite == null)
                {
                    biding = ButtonHolder.GetBidingByLast(action, axisRange, spriteType, controllerType, false, category);
                }
            }
            else
            {
                biding = ButtonHolder.GetBidingByLast(action, axisRange, spriteType, controllerType, false, category);
            }

            if (biding.sprite == null)
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
            }
            else
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
            }

            image.sprite = biding.sprite;
            tmp.text = biding.text;

            // This runs after the sprite is assigned so that it can clear it; for keyboard
            // bindings the label still carries the key name.
            if (lastActive)
            {
                if (ButtonHolder.lastActive == ControllerType.Keyboard && onlyTextKeyboard)
                {
                    image.sprite = null;
                }
            }
            else
            {
                if (controllerType == ControllerType.Keyboard && onlyTextKeyboard)
                {
                    image.sprite = null;
                }
            }
        }
    }
}
