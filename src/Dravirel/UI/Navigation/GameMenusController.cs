/*
 * Acts as the central menu switcher: it keeps a single current menu, opens and closes menus from
 * player input each frame, and reports each closed menu's id through uiClosed. While a menu is
 * open, it stops horizontal movement and handles cancel, left/right paging and map closing. While
 * none is open, the interaction button opens a menu chosen by the tag of the interaction
 * detector's target, and other buttons open chat, pause or map. Menus are found by id across the
 * game menu list, the interaction menu list and a fixed set of single menus. Other controllers
 * reach it through the static Instance set in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lean.Pool;
using MEC;
using MoreMountains.CorgiEngine;
using Dravirel.Corruption;
using Dravirel.GameInput;
using Dravirel.Inventory;
using Project.Game.UI.Controllers;
using Dravirel.Rooms.Dungeons;
using Dravirel.RPG;
using Dravirel.Sensors;
using Dravirel.UI.Controllers;
using Dravirel.UI.Crafting;
using Dravirel.UI.General;
using Dravirel.UI.Inventory;
using Dravirel.UI.Structures;
using Dravirel.UI.Tooltips;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Dravirel.UI.Navigation
{
    public class GameMenusController : MonoBehaviour
    {
        public static GameMenusController Instance;
        
        public List<GameMenu> gameMenus;
        public List<InteractionMenu> interactionMenus;

        public RandomMenu chat;
        public RandomMenu pause;
        public RandomMenu options;
        public RandomMenu map;
        public RandomMenu death;
        public RandomMenu papyrus;
        public RandomMenu credits;

        public Menu currentMenu;
        /// <summary>
        /// Returns "none" when nothing is targeted, and the interaction branch checks for that
        /// sentinel before switching on the tag.
        /// </summary>
        public string currentTag => InteractionDetector.Instance.target != null? InteractionDetector.Instance.target.tag : "none";
        public bool uiIsOpen => currentMenu != null;

        public event Action<string> uiClosed;
        
        private void Start()
        {
            Instance = this;
        }

        private void Update()
        {
            if (Swift.Instance == null) return;
            // While the console is open, the UI-in-use flag is cleared and all menu input is
            // skipped for this frame.
            if (ConsoleStun.Instance.open)
            {
                Swift.Instance.isUsingUI = false;
                return;
            }
            Swift.Instance.isUsingUI = uiIsOpen;
            if (uiIsOpen)
            {
                CorgiController.Instance.SetHorizontalForce(0);

                // This else-if chain handles at most one of these actions per frame, with cancel
                // taking priority.
                if (ButtonHolder.player.GetButtonDown("Cancel"))
                    Disable(currentMenu);
                else if (ButtonHolder.player.GetButtonDown("MenuRight"))
                    MenuRight();
                else if (ButtonHolder.player.GetButtonDown("MenuLeft"))
                    MenuLeft();
                else if (ButtonHolder.player.GetButtonDown("Map") && currentMenu.id.Equals("map"))
                    Disable(map);
            }
            else
            {
                if (ButtonHolder.player.GetButtonDown("Interaction"))
                {
                    if (!currentTag.Equals("none"))
                        switch (currentTag)
                        {
                            // Every crafting station tag opens the same crafting menu.
                            case "Anvil":
                            case "Cooking":
                            case "Alchemy":
                            case "Furnace":
                            case "Mill":
                                Enable("crafting");
                                break;
                            case "Dungeon":
                            {
                                // A current cluster whose counter coroutine is running blocks
                                // entry and plays the error sound instead.
                                if (RoomClusterManager.Instance.currentCluster != null && RoomClusterManager.Instance.currentCluster.counterCoroutine.IsRunning)
                                {
                                    UISoundDatabase.Instance.uiError.Play();
                                    break;
                                }
                                
                                // With a current cluster the enter menu opens. Otherwise the start
                                // menu opens, and the dungeon panel gets the target's RoomID with
                                // 0 as the second argument.
                                if (RoomClusterManager.Instance.currentCluster != null) Enable("dungeonEnter");
                                else
                                {
                                    Enable("dungeonStart");
                                    string id = InteractionDetector.Instance.target.GetComponent<RoomID>().ID;
                                    UIController_Dungeon.Instance.SetRoom(id, 0);
                                }
                                break;
                            }
                            default:
                            {
                                // Any other tag opens the first interaction menu with the same
                                // tag; with no match nothing opens.
                                InteractionMenu menu = interactionMenus.FirstOrDefault(m => m.tag.Equals(currentTag));
                                if (menu != null) Enable(menu);
                                break;
                            }
                        }
                }
                else
                {
                    if (ButtonHolder.player.GetButtonDown("Chat"))
                        Enable(chat);
                    else if (ButtonHolder.player.GetButtonDown("Pause"))
                        Enable(pause);
                    else if (ButtonHolder.player.GetButtonDown("Map"))
                        Enable(map);
                }
            }

            // Checked every frame after the branches above, so uiIsOpen here already reflects any
            // menu they just opened or closed.
            foreach (GameMenu m in gameMenus)
            {
                if (ButtonHolder.player.GetButtonDown(m.inputAction))
                {
                    // With no menu open, a hotkey opens its menu, and pressing the current menu's
                    // own key closes it. If Inventory is also down this frame, the open game menu
                    // closes. Otherwise the hotkey switches between game menus, but never away
                    // from a non-game menu.
                    if (!uiIsOpen)
                        Enable(m);
                    else if (m == currentMenu) 
                        Disable(m);
                    else if (ButtonHolder.player.GetButtonDown("Inventory"))
                    {
                        if (currentMenu is GameMenu) Disable(currentMenu);
                    }
                    else
                    {
                        if (currentMenu is GameMenu) Enable(m);
                    }
                }
            }
        }

        /// <summary>
        /// Searches game menus first, then interaction menus, then the fixed single menus; an
        /// unknown id does nothing. Credits also initializes the credits controller before the menu
        /// opens.
        /// </summary>
        public void Enable(string id)
        {
            Menu menu = gameMenus.FirstOrDefault(m => m.id.Equals(id));
            if (menu == null) menu = interactionMenus.FirstOrDefault(m => m.id.Equals(id));
            
            if (menu == null)
            {
                switch (id)
                {
                    case "pause":
                        menu = pause;
                        break;
                    case "chat":
                        menu = chat;
                        break;
                    case "options":
                        menu = options;
                        break;
                    case "map":
                        menu = map;
                        break;
                    case "death":
                        menu = death;
                        break;
                    case "papyrus":
                        menu = papyrus;
                        break;
                    case "credits":
                        menu = credits;
                        UIController_Credits.Instance.Init();
                        break;
                }
            }

            if (menu == null) return;
            
            Enable(menu);
        }
        
        /// <summary>
        /// Closes the current menu and does nothing when none is open. It clears the selection,
        /// hides the tooltip, calls the menu's Disable unless kill is false, raises uiClosed with
        /// the id, and then clears currentMenu.
        /// </summary>
        public void Disable(bool kill = true)
        {
            if (currentMenu != null)
            {
                if (currentMenu.id.Equals("credits"))
                    UIController_Credits.Instance.DisableCredits();
                
                EventSystem.current.SetSelectedGameObject(null);
                Tooltip_Item.Instance.Hide();
                if (kill) currentMenu.Disable();
                uiClosed?.Invoke(currentMenu.id);
                Tooltip_Item.Instance.Hide();
                
                currentMenu = null;
            }
        }

        /// <summary>
        /// Switching raises uiClosed for the previous menu and disables it before enabling the new
        /// one. Unlike Disable, it leaves the selection and tooltip alone. Enabling the menu that
        /// is already current disables it and then enables it again.
        /// </summary>
        public void Enable(Menu menu)
        {
            if (currentMenu != null)
            {
                uiClosed?.Invoke(currentMenu.id);
                currentMenu.Disable();
            }
            menu.Enable();
            currentMenu = menu;
        }
        /// <summary>
        /// Follows the same steps as Disable(bool), except that kill disables the given menu while
        /// the credits check and uiClosed use currentMenu. Nothing happens when no menu is current.
        /// </summary>
        public void Disable(Menu menu, bool kill = true)
        {
            if (currentMenu != null)
            {
                if (currentMenu.id.Equals("credits"))
                    UIController_Credits.Instance.DisableCredits();
                
                EventSystem.current.SetSelectedGameObject(null);
                Tooltip_Item.Instance.Hide();
                if (kill) menu.Disable();
                uiClosed?.Invoke(currentMenu.id);
                Tooltip_Item.Instance.Hide();
                currentMenu = null;
            }
        }

        #region Menu Switching

        /// <summary>
        /// Advances to the next game menu in list order and stops at the last one. It then steps
        /// through the enchant, disenchant, reforge, refine chain; for example, right from enchant
        /// opens disenchant, and from refine it does nothing.
        /// </summary>
        public void MenuRight()
        {
            if (currentMenu is GameMenu menu && gameMenus.Contains(menu))
            {
                int index = gameMenus.IndexOf(menu);
                if (index < gameMenus.Count - 1)
                {
                    GameMenu next = gameMenus[index + 1];
                    Enable(next);
                }
            }

            // currentMenu here may already be the game menu opened just above.
            switch (currentMenu.id)
            {
                case "enchant":
                    Enable("disenchant");
                    break;
                case "disenchant":
                    Enable("reforge");
                    break;
                case "reforge":
                    Enable("refine");
                    break;
            }
        }
        
        /// <summary>
        /// Mirrors MenuRight: it goes back one game menu, stopping at index 0, then follows the
        /// chain refine → reforge → disenchant → enchant.
        /// </summary>
        public void MenuLeft()
        {
            if (currentMenu is GameMenu menu && gameMenus.Contains(menu))
            {
                int index = gameMenus.IndexOf(menu);
                if (index > 0)
                {
                    GameMenu next = gameMenus[index - 1];
                    Enable(next);
                }
            }

            switch (currentMenu.id)
            {
                case "disenchant":
                    Enable("enchant");
                    break;
                case "reforge":
                    Enable("disenchant");
                    break;
                case "refine":
                    Enable("reforge");
                    break;
            }
        }
        
        #endregion
    }
}
