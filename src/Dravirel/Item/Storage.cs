/*
 * Runs a multi-tab storage chest: its slots sit in per-tab grids of 48 under itemGrid, and tabs
 * unlock by buying tiers. Start collects the slots, gives the panel and a first-selected button to
 * the Inventory, builds the tab navigation and prepares Easy Save settings, so Save and Load need
 * Start to have run. Save writes one state entry per slot in itemList order plus the tier, keyed
 * by the network world id, and Load restores them by the same position. Put moves an inventory
 * slot into the active tab, filling partial stacks up to 99 first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Doozy.Engine;
using Doozy.Engine.UI;
using JetBrains.Annotations;
using Dravirel.Item.UI;
using Dravirel.Singletons;
using Dravirel.UI.Inventory;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace Dravirel.Item
{
    public class Storage : MonoBehaviour
    {
        public string id;
        
        /// <summary>
        /// Holds every storage slot across all tabs in hierarchy order. Tab n covers indices n*48
        /// to n*48+47, which SetTab, SetTabsNavigation and Put rely on.
        /// </summary>
        public List<Slot> itemList = new List<Slot>();
        public List<GameObject> grids = new List<GameObject>();

        public GameObject itemGrid;
        /// <summary>
        /// Highest unlocked tab index. Tab 0 counts as unlocked at tier 0.
        /// </summary>
        public int tier;
        
        public List<ItemEntityState> state = new List<ItemEntityState>();

        /// <summary>
        /// One entry per tab: the purchase button, the unlocked tab button and the active-tab
        /// marker. LoadStorageTiers fills them from child 0 of the panel.
        /// </summary>
        private List<Button> buy = new List<Button>();
        private List<Button> earned = new List<Button>();
        private List<GameObject> actual = new List<GameObject>();

        /// <summary>
        /// Index of the tab currently shown; it starts at 0.
        /// </summary>
        private int actualTab;
        private ES3Settings _settings;
        private ES3Settings _storageTierSetting;
        private string tierKey = "Storage_Tier";

        private Inventory inventory;

        void Awake()
        {
            AccessUtility.storage = this;
        }
        
        void Start()
        {
            LoadList();

            inventory = AccessUtility.inventory;

            // The panel is the grid's parent, and slot 5 of tab 0 becomes the storage overlay's
            // left-navigation target.
            var p = itemGrid.transform.parent;
            inventory.storage = p.gameObject;
            inventory.storageFirstSelected = itemList[5].GetComponent<Button>();
            
            LoadStorageTiers();
            SetTabsNavigation();

            _settings = new ES3Settings();
            _settings.directory = ES3.Directory.PersistentDataPath;
            _settings.path = "Storage.es3";

            _storageTierSetting = new ES3Settings();
            _storageTierSetting.directory = ES3.Directory.PersistentDataPath;
            _storageTierSetting.path = "StorageTier.es3";
        }

        /// <summary>
        /// Each child of the panel's first child is one tab entry, with buy, earned and marker
        /// children at positions 0, 1 and 2. Entries up to tier show earned instead of buy. Entries
        /// above tier keep their scene state.
        /// </summary>
        private void LoadStorageTiers()
        {
            var p = itemGrid.transform.parent;
            var index = 0;
            foreach (Transform child in p.GetChild(0))
            {
                buy.Add(child.GetChild(0).GetComponent<Button>());
                earned.Add(child.GetChild(1).GetComponent<Button>());
                actual.Add(child.GetChild(2).gameObject);
                if (index <= tier)
                {
                    buy[index].gameObject.SetActive(false);
                    earned[index].gameObject.SetActive(true);
                }
                
                index++;
            }
        }
        
        #region AUX METHODS
        
        /// <summary>
        /// Each child of itemGrid is one tab grid, and its Slot children are appended to itemList,
        /// so tab and slot order follow the hierarchy.
        /// </summary>
        void LoadList()
        {
            foreach (Transform t in itemGrid.transform)
            {
                grids.Add(t.gameObject);
                foreach (Transform s in t)
                {
                    itemList.Add(s.GetComponent<Slot>());
                }
            }
        }

        /// <summary>
        /// Chains nine tab buttons (indices 0 to 8) vertically. The first loop links each button
        /// down to the next, using earned for unlocked indices and buy otherwise, and links right
        /// to the active tab's first slot. The second loop walks back from index 8 and sets the up
        /// links. At least nine tab entries must exist.
        /// </summary>
        void SetTabsNavigation()
        {
            var temp = earned[0];
            
            for (var i = 0; i < 8; i++)
            {
                var nav = temp.navigation;
                Button t;
                if (i + 1 <= tier)
                {
                    t = earned[i + 1];
                }
                else
                {
                    t = buy[i + 1];
                }
                nav.selectOnDown = t;
                nav.selectOnRight = itemList[actualTab * 48].GetComponent<Button>();
                temp.navigation = nav;
                
                temp = t;
            }
            
            for (var i = 8; i > 0; i--)
            {
                var nav = temp.navigation;
                Button t;
                if (i - 1 <= tier)
                {
                    t = earned[i - 1];
                }
                else
                {
                    t = buy[i - 1];
                }
                nav.selectOnUp = t;
                temp.navigation = nav;
                
                temp = t;
            }
        }
        
        #endregion

        #region BUTTONS

        /// <summary>
        /// Only the next tier can be bought. The cost is 10000 + (t - 1) * 20000, so tier 1 costs
        /// 10000, tier 2 costs 30000 and tier 3 costs 50000. Without enough money nothing is
        /// bought, but the navigation is still rebuilt.
        /// </summary>
        public void BuyTier(int t)
        {
            if (t > tier + 1) return;

            var cost = 10000;
            if (PlayerManager.wallet.money >= (cost + (t -1) * 2 * cost))
            {
                tier = t;

                buy[t].gameObject.SetActive(false);
                earned[t].gameObject.SetActive(true);
                EventSystem.current.SetSelectedGameObject(earned[t].gameObject);
                
                PlayerManager.wallet.RemoveMoney((cost + (t -1) * 2 * cost));
            }
            
            SetTabsNavigation();
        }

        public void DisableGrids()
        {
            foreach (var t in grids)
            {
                t.SetActive(false);
            }
        }
        
        /// <summary>
        /// Shows only the chosen grid and moves the active marker. It then reopens the storage
        /// overlay so the inventory's left links point at slot 5 of the new tab; for tab 2 that is
        /// index 101.
        /// </summary>
        public void SetTab(int tab)
        {
            DisableGrids();
            grids[tab].SetActive(true);
            
            actual[actualTab].SetActive(false);
            actualTab = tab;
            
            inventory.storageFirstSelected = itemList[actualTab * 48 + 5].GetComponent<Button>();
            inventory.SetStorage();
            actual[tab].SetActive(true);
            
            SetNavigation();
            SetTabsNavigation();
        }

        /// <summary>
        /// Every sixth slot of the active grid (indices 0, 6, 12…) navigates left to the active
        /// tab's earned button. That slot is the leftmost column when the grid is six wide.
        /// </summary>
        public void SetNavigation()
        {
            var q = 0;
            
            foreach (Transform t in grids[actualTab].transform)
            {
                var b = t.GetComponent<Button>();
                if (q %6 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = earned[actualTab];
                    b.navigation = nav;
                }

                q++;
            }
        }

        #endregion
        
        #region SAVE AND LOAD

        /// <summary>
        /// Rebuilds state from scratch, so entry i always describes itemList[i]. The tier goes to a
        /// separate file under the same key.
        /// </summary>
        public void Save()
        {
            id = AccessUtility.networkWorld.id;
            
            state.Clear();
            foreach (var item in itemList)
            {
                state.Add(ItemEntityState.Build(item));
            }
            
            ES3.Save(id, state, _settings);
            ES3.Save(id, tier, _storageTierSetting);
        }

        /// <summary>
        /// Restores slots by position. A null entry, a null id or an unknown id cleans its slot. A
        /// known id gets a new ItemEntity with the saved power, then CalculatePower. An exception
        /// for a slot, such as state being shorter than itemList, is caught, and that slot keeps
        /// its contents.
        /// </summary>
        public void Load()
        {
            id = AccessUtility.networkWorld.id;

            if (ES3.FileExists("Storage.es3"))
            {
                state = ES3.Load(id, new List<ItemEntityState>(), _settings);

                if (state != null)
                {
                    if (state.Count > 0)
                    {
                        for(var i = 0; i < itemList.Count; i++)
                        {
                            try
                            {
                                var slot = itemList[i];
                                var s = state[i];

                                if (s != null)
                                {
                                    if (s.id != null)
                                    {
                                        var item = GlobalItemManager.Get(s.id);

                                        if (item != null)
                                        {
                                            var entity = new ItemEntity(item)
                                            {
                                                power = s.power
                                            };

                                            entity.CalculatePower();

                                            slot.Assign(entity, s.amount);
                                        }
                                        else
                                        {
                                            slot.Clean();
                                        }
                                    }
                                    else
                                    {
                                        slot.Clean();
                                    }
                                }
                                else
                                {
                                    slot.Clean();
                                }
                            }
                            catch (Exception)
                            {
                                // Nothing
                            }
                        }
                    }
                }
            }
            
            // Tier defaults to 0 when nothing is stored, and LoadStorageTiers then refreshes the
            // buy and earned buttons.
            tier = ES3.Load(id, 0, _storageTierSetting);
            LoadStorageTiers();
        }
        
        /// <summary>
        /// Works only on the active tab's 48 slots. A stackable item fills partial stacks first: a
        /// stack of 90 and 15 incoming units gives dif 9, leaving 99 in the stack and 6 in the
        /// source. Any remainder moves whole into the first empty slot; if there is none, the
        /// source keeps it.
        /// </summary>
        public void Put(Slot slot)
        {
            var s = itemList.GetRange(actualTab * 48, 48);

            var hasItem = s.FindAll(x => x.item != null && x.item.data.ID == slot.item.data.ID && x.amount < 99);
            
            if (slot.item.data.stackable && hasItem.Count != 0)
            {
                for (var j = 0; j < hasItem.Count; j++)
                {
                    if (hasItem[j].amount + slot.amount <= 99)
                    {
                        hasItem[j].amount += slot.amount;
                        slot.Clean();
                        return;
                    }
                    else
                    {
                        var dif = Mathf.Abs(hasItem[j].amount - 99);
                        hasItem[j].amount = 99;
                        slot.amount -= dif;

                        if (slot.amount == 0)
                        {
                            slot.Clean();
                            return;
                        }
                    }
                }
            }
            
            hasItem = s.FindAll(x => x.item == null);

            if (hasItem.Count == 0)
            {
                return;
            }
            
            hasItem[0].Assign(slot);
            slot.Clean();
        }
        
        #endregion
    }
}
