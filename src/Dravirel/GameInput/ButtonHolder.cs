/*
 * Static lookup shared by the input UI. It holds the rebind flag, the ButtonList asset, the saved
 * icon style and Rewired player 0, and it works out which sprite and text represent an action.
 * GetBidingByLast picks a controller and finds the first element mapped to the action in the
 * category's "Default" layout for the wanted axis range. It then turns that element's name into a
 * sprite through ButtonList. Keyboard results carry the shared key base sprite plus the key name
 * as text, while mouse and joystick results are sprite-only. An empty result (null sprite, empty
 * text) means nothing is bound or no controller applies.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.GameInput
{
    public static class ButtonHolder
    {
        /// <summary>
        /// Rebind sets this flag while it waits for a new binding and clears it after saving;
        /// ActionToEvent ignores all input while it is true.
        /// </summary>
        public static bool isRebiding = false;

        /// <summary>
        /// The asset is loaded once, when the class is first used, so it must be named ButtonList
        /// and sit in a Resources folder.
        /// </summary>
        public static ButtonList buttonList = Resources.Load<ButtonList>("ButtonList");
        /// <summary>
        /// PlayerPrefs key for the icon style. When nothing was saved the style reads as 1, which
        /// GetBidingByLast maps to the xbox sprites; 0 maps to the playstation sprites.
        /// </summary>
        public const string iconStyleKey = "iconStyle";

        /// <summary>
        /// Retorna o estilo do icone do controle que o player escolheu (Xbox ou Playstation)
        /// </summary>
        public static int iconStyle => PlayerPrefs.GetInt(iconStyleKey, 1);

        /// <summary>
        /// Retorna o tipo do controle que foi ativado por último (PC ou Joystick)
        /// </summary>
        public static ControllerType lastActive
        {
            get
            {
                // Any exception while reading the last active controller makes Keyboard the
                // reported type, so callers never receive an exception from this property.
                try
                {
                    return player.controllers.GetLastActiveController().type;
                }
                catch
                {
                    return ControllerType.Keyboard;
                }
            }
        }

        /// <summary>
        /// Retorna o jogador
        /// </summary>
        public static Player player => ReInput.players.GetPlayer(0);

        /// <summary>
        /// Retorna o Rewired.Input de acordo com as informações escolhidas
        /// </summary>
        public static BidingPerAction GetBidingByLast(string action, AxisRange axisRange, SpriteType spriteType, ControllerType controllerType, bool la, string category = "Default")
        {
            // With la set, the caller's controllerType is ignored and the last active type is used
            // instead; la also enables the mouse/keyboard fallback below.
            if (la)
            {
                controllerType = lastActive;
            }

            BidingPerAction b = new BidingPerAction();
            b.sprite = null;
            b.text = "";

            int id = 0;

            // Types not listed here, such as Custom, keep id 0 and go on to the map lookup with
            // it.
            switch (controllerType)
            {
                case ControllerType.Mouse:
                    id = player.controllers.Mouse.id;
                    break;
                case ControllerType.Keyboard:
                    id = player.controllers.Keyboard.id;
                    break;
                case ControllerType.Joystick:
                    // Takes the first joystick assigned to the player; with none assigned the
                    // empty result is returned.
                    if (player.controllers.Joysticks.Count == 0)
                    {
                        return b;
                    }
                    id = player.controllers.Joysticks[0].id;
                    break;
                default:
                    break;
            }

            //Pegar o mapa para depois pegar o nome
            ControllerMap map = player.controllers.maps.GetMap(controllerType, id, category, "Default");

            string nameS = "";

            // Only the first element map whose field matches axisRange is taken, so an action
            // bound to two keys shows just one of them.
            foreach (ActionElementMap elementMap in map.ElementMapsWithAction(action))
            {
                if (elementMap.ShowInField(axisRange))
                {
                    nameS = elementMap.elementIdentifierName;
                    break;
                }
            }

            // When nothing is bound and la is set, the other PC device is tried: a Mouse lookup
            // falls back to the keyboard map and a Keyboard lookup to the mouse map, and the
            // sprite is then built for that device. Example: with la true and Mouse last active,
            // an action bound only to a keyboard key returns the keyboard base sprite with that
            // key's name as text.
            if (nameS.Equals(""))
            {
                if (controllerType == ControllerType.Mouse && la)
                {
                    foreach (ActionElementMap elementMap in player.controllers.maps.GetMap(ControllerType.Keyboard, player.controllers.Keyboard.id, category, "Default").ElementMapsWithAction(action))
                    {
                        if (elementMap.ShowInField(axisRange))
                        {
                            nameS = elementMap.elementIdentifierName;
                            break;
                        }
                    }
                    controllerType = ControllerType.Keyboard;
                    if (nameS.Equals(""))
                    {
                        return b;
                    }
                }
                else if (controllerType == ControllerType.Keyboard && la)
                {
                    foreach (ActionElementMap elementMap in player.controllers.maps.GetMap(ControllerType.Mouse, player.controllers.Mouse.id, category, "Default").ElementMapsWithAction(action))
                    {
                        if (elementMap.ShowInField(axisRange))
                        {
                            nameS = elementMap.elementIdentifierName;
                            break;
                        }
                    }
                    controllerType = ControllerType.Mouse;
                    if (nameS.Equals(""))
                    {
                        return b;
                    }
                }
                else
                {
                    return b;
                }
            }

            // Mouse and joystick names are matched against ButtonList entries with List.Find,
            // which yields null when no entry has that name, so those lists need an entry for
            // every element name that can be bound.
            switch (controllerType)
            {
                case ControllerType.Mouse:
                    MouseOption mo = buttonList.mouse.Find(mb =>
                    {
                        return mb.name == nameS;
                    });
                    switch (spriteType)
                    {
                        case SpriteType.HighQuality:
                            b.sprite = mo.sprites.HighQuality;
                            break;
                        case SpriteType.PixelArt:
                            b.sprite = mo.sprites.PixelArt;
                            break;
                    }
                    break;
                case ControllerType.Keyboard:
                    //Get the sprites
                    switch (spriteType)
                    {
                        case SpriteType.HighQuality:
                            b.sprite = buttonList.keyboardBase.HighQuality;
                            break;
                        case SpriteType.PixelArt:
                            b.sprite = buttonList.keyboardBase.PixelArt;
                            break;
                    }

                    b.text = nameS;
                    break;
                case ControllerType.Joystick:
                    JoystickOption jo = buttonList.joystick.Find(jb => jb.name == nameS);

                    // Icon styles other than 0 and 1 leave the sprite null.
                    switch (iconStyle)
                    {
                        case 0:
                            switch (spriteType)
                            {
                                case SpriteType.HighQuality:
                                    b.sprite = jo.playstation.HighQuality;
                                    break;
                                case SpriteType.PixelArt:
                                    b.sprite = jo.playstation.PixelArt;
                                    break;
                            }
                            break;
                        case 1:
                            switch (spriteType)
                            {
                                case SpriteType.HighQuality:
                                    b.sprite = jo.xbox.HighQuality;
                                    break;
                                case SpriteType.PixelArt:
                                    b.sprite = jo.xbox.PixelArt;
                                    break;
                            }
                            break;
                    }
                    break;
            }

            return b;
        }
    }
}
