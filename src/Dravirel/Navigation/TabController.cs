/*
 * Routes controller input to in-game menu tabs. Each frame Update reads Rewired buttons and opens,
 * closes or cycles tab panels. On the interaction button it opens the inventory, gate or crafting
 * tab that suits the station area the player unit stands in. Select and Deselect show and hide a
 * tab: they toggle its GameObject, move EventSystem focus and set or clear the unit's localStun
 * flag. actualID and actualTab remember the last tab selected, and Left and Right step to the
 * neighbouring tabID.
 */
using Dravirel.DefinitiveNetwork;
using Dravirel.Economy;
using Dravirel.Game.Crafting;
using Dravirel.Item;
using Dravirel.Singletons;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dravirel.Navigation
{
    using Inventory = Dravirel.Item.Inventory;
    public class TabController : MonoBehaviour
    {
        /// <summary>
        /// tabID sets the left-right order for Left and Right; a tab with tabID -1 is left out of
        /// cycling and out of ITabsActive.
        /// </summary>
        public List<Tab> tabs;
        /// <summary>
        /// tabID of the last tab passed to Select; a value of -1 stops Left and Right from moving.
        /// </summary>
        public int actualID;
        public Tab actualTab;
        public CategorySelector category; 

        private Player player;
        private Chat chat;
        private Inventory inventory;
        private Storage storage;

        public AudioSource errorAudio;

        private Gathering gather;
        void Awake()
        {
            player = ReInput.players.GetPlayer(0);

            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();

            // Copies the first tab's fields, points firstSelected at the first child of the
            // inventory item grid, and writes the copy back to index 0 so that Select focuses that
            // slot. Needs a non-empty tabs list and a grid with at least one child.
            Tab tab = default(Tab);
            tab.obj = tabs[0].obj;
            tab.firstSelected = inventory.itemGrid.transform.GetChild(0).gameObject;
            tab.tabID = tabs[0].tabID;
            tab.type = tabs[0].type;
            tabs[0] = tab;
            AccessUtility.tabController = this;
        }

        void Start()
        {
            // Read in Start, after every Awake has run, so another object's Awake can fill
            // AccessUtility.storage first.
            storage = AccessUtility.storage;
        }

        /// <summary>
        /// Returns true only when the local unit has authority, has a Gathering component and is
        /// gathering; it then also plays the error sound. The component is looked up once and
        /// cached in gather.
        /// </summary>
        bool IsPlayerGathering()
        {
            if(PlayerManager.unit != null)
            {
                if (!PlayerManager.unit.hasAuthority)
                    return false;

                if(gather == null)
                    gather = PlayerManager.unit.GetComponent<Gathering>();

                if(gather !=null)
                {
                    if (gather.isGathering)
                    {
                        errorAudio.Play();
                        return true;
                    }
                }
            }

            return false;
        }

        void Update()
        {
            if (chat == null)
                chat = AccessUtility.chat;

            if (PlayerManager.unit == null)
                return;
            
            // Short-circuit order matters here: IsPlayerGathering, which plays a sound, runs only
            // after the button is confirmed pressed. The early return skips the rest of this
            // frame's input.
            if (player.GetButtonDown("Pause") && !IsActive() && !IsPlayerGathering())
            {
                Select(GetTab("Pause"));
                return;
            }
            else if (player.GetButtonDown("Inventory") && !IsPlayerGathering())
            {
                Tab tab = GetTab("Inventory");

                // Toggles the inventory: an open inventory is closed with its overlays reset, and
                // a closed one opens only when IsActive reports no other tab open.
                if (tab.obj.activeInHierarchy)
                {
                    inventory.ResetOverlays();
                    Deselect(tab);
                }
                else
                {
                    if(!IsActive())
                        Select(tab);
                }
            }

            // blockTabs stops left/right cycling, and cycling also needs at least one numbered tab
            // to be open.
            if (!inventory.blockTabs)
            {
                if (player.GetButtonDown("MenuLeft") && ITabsActive())
                {
                    Left();
                }

                if (player.GetButtonDown("MenuRight") && ITabsActive())
                {
                    Right();
                }
            }
            

            // Only the first matching area in this chain is used, so the store wins over storage,
            // enchanting, the gates and the crafting stations. The gate tabs open only on the
            // server. Each crafting station loads its own fixed category index into the selector.
            if (player.GetButtonDown("Interaction") && !IsActive())
            {
                

                if (PlayerManager.unit.storeArea)
                {
                    Select(GetTab("Inventory"));
                    inventory.SetVendor();
                }
                else if (PlayerManager.unit.storageArea)
                {
                    Select(GetTab("Inventory"));
                    inventory.SetStorage();
                    storage.SetTab(0);
                }
                else if (PlayerManager.unit.enchantingArea)
                {
                    Select(GetTab("Inventory"));
                    inventory.SetEnchant();
                } 
                else if(PlayerManager.unit.buyGateArea && NetworkInfo.isServer)
                {
                    Select(GetTab("Gate"));
                }
                else if (PlayerManager.unit.buyGateArea2 && NetworkInfo.isServer)
                {
                    Select(GetTab("Gate2"));
                }
                else if (PlayerManager.unit.millArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(15);
                }
                else if (PlayerManager.unit.anvilArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(13);
                }
                else if (PlayerManager.unit.furnaceArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(16);
                }
                else if (PlayerManager.unit.farmArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(14);
                }
                else if (PlayerManager.unit.alchemyArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(6);
                }
                else if (PlayerManager.unit.cookingArea)
                {
                    Select(GetTab("Crafting"));
                    category.Load(9);
                }
            }
        }
    
        /// <summary>
        /// Opens the first tab whose type equals name, without closing the current tab; an unknown
        /// name does nothing.
        /// </summary>
        public void LoadTab(string name)
        {
            var tab = tabs.FindAll(t => t.type == name);
            if(tab.Count != 0)
            {
                Select(tab[0]);
            }
        }

        /// <summary>
        /// Unlike the string overload, this closes actualTab before it opens the tab with this
        /// tabID; -1 and ids with no match are ignored.
        /// </summary>
        public void LoadTab(int id)
        {
            if (id == -1)
                return;

            var tab = tabs.FindAll(t => t.tabID == id);
            if (tab.Count != 0)
            {
                Deselect(actualTab);
                Select(tab[0]);
            }
        }

        /// <summary>
        /// Returns false unconditionally, so every !IsActive() guard in Update passes.
        /// </summary>
        public bool IsActive()
        {
            return false;
        }

        public bool ITabsActive()
        {
            foreach(Tab t in tabs)
            {
                if (t.tabID != -1)
                {
                    if (t.obj.activeInHierarchy)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs a non-null PlayerManager.unit, because it sets localStun on it.
        /// </summary>
        public void Select(Tab tab)
        {
            tab.obj.SetActive(true);
            EventSystem.current.SetSelectedGameObject(tab.firstSelected);
            PlayerManager.unit.localStun = true;
            actualID = tab.tabID;
            actualTab = tab;
        }

        public void Deselect(Tab tab)
        {
            var go = EventSystem.current.currentSelectedGameObject;
            if(go != null)
            {
                Doozy.Engine.UI.UIButton btn = go.GetComponent<Doozy.Engine.UI.UIButton>();
                if(btn != null)
                {
                    btn.DeselectButton();
                }
            }
            tab.obj.SetActive(false);
            PlayerManager.unit.localStun = false;


            // Tests actualTab, the tab last passed to Select, rather than the tab argument.
            if (actualTab.type == "Inventory")
            {
                inventory.ResetOverlays();
            }
        }

        /// <summary>
        /// List.Find returns the first tab of this type, or the default Tab when none matches.
        /// </summary>
        public Tab GetTab(string sTab)
        {
            return tabs.Find(tab => tab.type == sTab);
        }

        /// <summary>
        /// Example: with actualID 2 it looks for tabID 1; if found, overlays are reset, actualTab
        /// is closed and tab 1 is opened. At the lowest id nothing happens, so there is no
        /// wrap-around.
        /// </summary>
        public void Left()
        {
            if (actualID == -1)
                return;

            var tab = tabs.FindAll(t => t.tabID == this.actualID - 1);
            if(tab.Count != 0)
            {
                inventory.ResetOverlays();
                Deselect(actualTab);
                Select(tabs.Find(t => t.tabID == this.actualID - 1));
            }
        }

        /// <summary>
        /// Mirror of Left using actualID + 1, with no wrap past the highest id.
        /// </summary>
        public void Right()
        {
            if (actualID == -1)
                return;

            var tab = tabs.FindAll(t => t.tabID == this.actualID + 1);
            if (tab.Count != 0)
            {
                inventory.ResetOverlays();
                Deselect(actualTab);
                Select(tabs.Find(t => t.tabID == this.actualID + 1));
            }
        }

        /// <summary>
        /// Clears localStun without closing any tab.
        /// </summary>
        public void RemoveStun()
        {
            PlayerManager.unit.localStun = false;
        }
    }
}
