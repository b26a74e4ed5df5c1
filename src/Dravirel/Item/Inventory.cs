/*
 * Keeps the player's item grid, equipment slots, accessory grid and shortcut slots in step, and
 * switches the grid between normal, vendor, storage, disenchant and enchant modes. Awake publishes
 * the instance through AccessUtility. Start resolves child objects by fixed hierarchy positions
 * and then adds the test items, so the prefab layout must match those indices. Adding, stacking,
 * consuming and searching all walk itemGrid's children in hierarchy order, with a stack cap of 99.
 * Equipping moves an item into an equipment Slot and calls EquipItem or UnequipItem on
 * PlayerManager.unit, and dropping asks the unit's ItemDropper for one world drop per unit.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Doozy.Engine;
using Doozy.Engine.UI;
using JetBrains.Annotations;
using Dravirel.Item.Scriptable;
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
    public class Inventory : MonoBehaviour
    {
        /// <summary>
        /// Root of the inventory UI. Verify finds the equipment slots, overlays and tab bar by
        /// child index under it.
        /// </summary>
        [Header("Data")] 
        public GameObject inventory;
        public GameObject itemGrid;
        public GameObject acessoriesGrid;
        /// <summary>
        /// Verify reassigns weapon, chest and helmet from fixed child positions, so any values set
        /// in the Inspector are replaced at Start.
        /// </summary>
        public GameObject weapon;
        public GameObject chest;
        public GameObject helmet;

        /// <summary>
        /// Entries set in the Inspector are kept, and Start appends the radial controller's button
        /// Slots. SetShortcut and RemoveShortcut scan this list.
        /// </summary>
        [Header("Shortcuts")] 
        public List<Slot> shortcuts;
        
        [Header("Overlays")]
        public GameObject vendor;
        public Button vendorFirstSelected;
        public bool isVendor;
        
        public GameObject storage;
        public Button storageFirstSelected;
        public bool isStorage;

        public GameObject disenchant;
        public Button disenchantFirstSelected;
        public bool isDisenchant;

        public GameObject enchant;
        public Button enchantFirstSelected;
        public bool isEnchant;

        /// <summary>
        /// SetDisenchant and SetEnchant raise this when they hide the tab bar, and ResetOverlays
        /// clears it.
        /// </summary>
        public bool blockTabs;

        /// <summary>
        /// Start adds each entry through Add, so units that don't fit are dropped into the world
        /// like a normal pickup.
        /// </summary>
        [Header("Tests")] 
        public List<TestItens> tests;

        /// <summary>
        /// Verify fills this with one Slot per itemGrid child, but the methods below read itemGrid
        /// directly rather than this list.
        /// </summary>
        public List<Slot> slots = new List<Slot>();
        
        private InventoryNotificator notificator;
        private Player player;
        private GameObject tabs;

        /// <summary>
        /// Runs before any Start, which Storage.Start relies on when it reads
        /// AccessUtility.inventory.
        /// </summary>
        private void Awake()
        {
            AccessUtility.inventory = this;
        }
        void Start()
        {
            player = ReInput.players.GetPlayer(0);
            // The scene needs an object tagged Notificator that has an InventoryNotificator
            // component. If none is found, GetComponent is called on null and this line throws.
            notificator = GameObject.FindGameObjectWithTag("Notificator").GetComponent<InventoryNotificator>();
            Verify();

            foreach (var t in tests)
            {
                Add(new ItemEntity(t.item), t.amount);
            }

            // Each radial controller button is expected to carry a Slot component.
            foreach (var b in AccessUtility.radialController.buttons)
            {
                shortcuts.Add(b.GetComponent<Slot>());
            }
        }

        /// <summary>
        /// Resolves objects by child index. Child 1/2 holds weapon, chest and helmet at 0, 1 and 2.
        /// Child 10 holds disenchant at 2 and enchant at 3. Child 0 is the tab bar. Reordering the
        /// prefab hierarchy rebinds these fields.
        /// </summary>
        void Verify()
        {
            weapon = inventory.transform.GetChild(1).GetChild(2).GetChild(0).gameObject;
            chest = inventory.transform.GetChild(1).GetChild(2).GetChild(1).gameObject;
            helmet = inventory.transform.GetChild(1).GetChild(2).GetChild(2).gameObject;

            disenchant = inventory.transform.GetChild(10).GetChild(2).gameObject;
            enchant = inventory.transform.GetChild(10).GetChild(3).gameObject;

            tabs = inventory.transform.GetChild(0).gameObject;

            for (var i = 0; i < itemGrid.transform.childCount; i++)
            {
                var s = itemGrid.transform.GetChild(i).GetComponent<Slot>();
                
                slots.Add(s);
            }
        }

        /// <summary>
        /// Places amount units in two passes: first it tops up stacks with the same ID to 99, then
        /// it fills empty slots in hierarchy order, and anything left is dropped. Example: adding
        /// 250 stackable units with one stack at 80 gives 19 to that stack, then 99, 99 and 33 to
        /// three empty slots.
        /// </summary>
        public void Add(ItemEntity item, int amount)
        {
            // A null item or missing data is ignored, with no sound, event or drop.
            if (item == null || item.data == null) return;

            // Remembers the requested amount so the feedback below can tell whether any unit was
            // stored.
            var old = amount;
            
            if (item.data.stackable)
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var slot = t.gameObject.GetComponent<Slot>();
                    if (slot.item != null && slot.item.data.ID == item.data.ID)
                    {
                        // Moves units one at a time until this stack reaches 99 or nothing is
                        // left.
                        for (; amount > 0 && slot.amount < 99; amount--) slot.amount++;
                        if (amount <= 0) break;
                    }
                }
            }

            if (amount > 0)
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var slot = t.gameObject.GetComponent<Slot>();
                    if (amount <= 0) break;

                    if (slot.item == null)
                    {
                        if (item.data.stackable)
                        {
                            // A stackable item puts at most 99 units in each empty slot. A
                            // non-stackable item takes one slot per unit.
                            if (amount > 99)
                            {
                                slot.Assign(item, 99);
                                amount -= 99;
                            }
                            else
                            {
                                slot.Assign(item, amount);
                                amount = 0;
                                break;
                            }
                        }
                        else
                        {
                            slot.Assign(item, 1);
                            amount--;
                        }
                    }
                }
            }
            
            // Plays the pickup sound if at least one unit was stored. If nothing fit, it sends
            // UI_Error instead, and the whole amount is dropped below.
            if (old - amount > 0)
            {
                AccessUtility.audioDatabase.GetWorldItem.Play();
            }
            else
            {
                GameEventMessage.SendEvent("UI_Error");
            }
            
            // Leftover units become world drops, one per unit.
            if(amount > 0)
                DropItemEntity(item, amount);
        }
        
        /// <summary>
        /// Moves a Slot's contents into itemGrid, as the equip swaps do with the old item. A
        /// stackable item first merges into matching stacks up to 99, and the source is cleaned
        /// once it empties. Any remainder moves whole into the first empty slot, or stays in the
        /// source if there is none. emitMessage only picks between the pickup sound and UI_Error,
        /// whatever was moved.
        /// </summary>
        public void Put(Slot slot, bool emitMessage)
        {
            if (slot.item == null) return;

            if (slot.item.data.stackable)
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var s = t.gameObject.GetComponent<Slot>();
                    if (s.item != null && s.item.data.ID == slot.item.data.ID)
                    {
                        while(slot.amount > 0 && s.amount < 99)
                        {
                            s.amount++;
                            slot.amount--;
                        }

                        if (slot.amount <= 0)
                        {
                            slot.Clean();
                            break;
                        }
                    }
                }
            }

            if (slot.amount > 0)
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var s = t.gameObject.GetComponent<Slot>();
                    if (s.item == null)
                    {
                        // Only the first empty slot is used, so the remainder is never split
                        // across several slots.
                        s.Assign(slot);
                        slot.Clean();
                        break;
                    }
                }
            }
            
            if (emitMessage)
            { 
                AccessUtility.audioDatabase.GetWorldItem.Play();
            }
            else
            {
                GameEventMessage.SendEvent("UI_Error");
            }
        }

        /// <summary>
        /// Equips the item from an inventory Slot into the slot for its ItemType; other types leave
        /// everything unchanged. When the target is occupied, order matters: the old item's stats
        /// are removed first. Then the incoming item is kept in temp before its source is cleaned,
        /// which frees a grid slot. Next, the old item returns through Put with emitMessage false.
        /// Only then is the new item assigned with amount 1 and its stats applied.
        /// </summary>
        public void PutIn(Slot slot)
        {
            var type = slot.item.data.type;

            switch (type)
            {
                case ItemType.Accessories:
                    foreach (Transform t in acessoriesGrid.transform)
                    {
                        var s = t.GetComponent<Slot>();
                        // An equipped accessory with the same ID is swapped out instead of a
                        // second copy being equipped.
                        if (s.item != null && s.item.data.ID == slot.item.data.ID)
                        {
                            DecreaseStatus(s.item);

                            var temp = slot.item;
                            slot.Clean();
                            Put(s, false);
                            s.Assign(temp, 1);

                            IncreaseStatus(temp);
                            return;
                        }
                    }

                    // Otherwise the first empty accessory slot is used. If none is empty, nothing
                    // changes.
                    foreach (Transform t in acessoriesGrid.transform)
                    {
                        var s = t.GetComponent<Slot>();
                        if (s.item == null)
                        {
                            s.Assign(slot);

                            // Stats are read from slot.item before slot.Clean, while the source
                            // still holds the item.
                            IncreaseStatus(slot.item);

                            slot.Clean();
                            break;
                        }
                    }
                    break;
                case ItemType.Armors:
                    // Armor, helmet and weapon each have a single equipment slot, and each follows
                    // the same swap-or-assign steps as the accessory case.
                    var armor = chest.GetComponent<Slot>();
                    if (armor.item != null)
                    {
                        DecreaseStatus(armor.item);

                        var temp = slot.item;
                        slot.Clean();
                        Put(armor, false);
                        armor.Assign(temp, 1);

                        IncreaseStatus(temp);
                    }
                    else
                    {
                        armor.Assign(slot);
                        
                        IncreaseStatus(slot.item);
                        
                        slot.Clean();
                    }
                    break;
                case ItemType.Helmets:
                    var helm = helmet.GetComponent<Slot>();
                    if (helm.item != null)
                    {
                        DecreaseStatus(helm.item);

                        var temp = slot.item;
                        slot.Clean();
                        Put(helm, false);
                        helm.Assign(temp, 1);

                        IncreaseStatus(temp);
                    }
                    else
                    {
                        helm.Assign(slot);
                        
                        IncreaseStatus(slot.item);
                        
                        slot.Clean();
                    }
                    break;
                case ItemType.Weapons:
                    var wp = weapon.GetComponent<Slot>();
                    if (wp.item != null)
                    {
                        DecreaseStatus(wp.item);

                        var temp = slot.item;
                        slot.Clean();
                        Put(wp, false);
                        wp.Assign(temp, 1);

                        IncreaseStatus(temp);
                    }
                    else
                    {
                        wp.Assign(slot);
                        
                        IncreaseStatus(slot.item);
                        
                        slot.Clean();
                    }
                    break;
            }
        }

        /// <summary>
        /// Equips an ItemEntity that is not held in any Slot. Armor, helmet and weapon slots are
        /// assigned directly with amount 1, without checking what they held or calling
        /// DecreaseStatus. An accessory goes to the first empty accessory slot; if there is none,
        /// it is neither placed nor applied.
        /// </summary>
        public void PutIn(ItemEntity item)
        {
            var type = item.data.type;

            switch (type)
            {
                case ItemType.Accessories:
                    foreach (Transform t in acessoriesGrid.transform)
                    {
                        var s = t.GetComponent<Slot>();
                        if (s.item == null)
                        {
                            s.Assign(item, 1);
                            
                            IncreaseStatus(item);
                            break;
                        }
                    }
                    break;
                case ItemType.Armors:
                    var armor = chest.GetComponent<Slot>();
                    armor.Assign(item, 1);
                    IncreaseStatus(item);
                    break;
                case ItemType.Helmets:
                    var helm = helmet.GetComponent<Slot>();
                    helm.Assign(item, 1);
                    IncreaseStatus(item);
                    break;
                case ItemType.Weapons:
                    var wp = weapon.GetComponent<Slot>();
                    wp.Assign(item, 1);  
                    IncreaseStatus(item);
                    break;
            }
        }
        
        /// <summary>
        /// Adds up the amount of every grid slot whose data is this exact Item asset. It compares
        /// references, not IDs, and returns 0 when nothing matches.
        /// </summary>
        public int Search(Scriptable.Item item)
        {
            var amount = 0;
            
            foreach (Transform t in itemGrid.transform)
            {
                var slot = t.gameObject.GetComponent<Slot>();
                if (slot.item != null && slot.item.data == item)
                {
                    amount += slot.amount;
                }
            }
            
            return amount;
        }

        /// <summary>
        /// Removes amount units from matching slots in hierarchy order and cleans each slot that
        /// reaches zero. Example: stacks of 5 and 20 with amount 8 empty the first slot and leave
        /// 17 in the second. If fewer units exist than requested, every match is emptied.
        /// </summary>
        public void Consume(Scriptable.Item item, int amount)
        {
            foreach (Transform t in itemGrid.transform)
            {
                var slot = t.gameObject.GetComponent<Slot>();
                if (slot.item != null && slot.item.data == item)
                {
                    for (; slot.amount > 0 && amount > 0; amount--) slot.amount--;
                    if(slot.amount <= 0) slot.Clean();
                    if (amount == 0) break;
                }
            }
        }

        /// <summary>
        /// Returns true when the grid can't take amount more units. For a stackable item, capacity
        /// is 99 per empty slot plus the room left in same-ID stacks. For a non-stackable item, it
        /// is the number of empty slots. Example: two empty slots and one stack at 95 give 202, so
        /// 203 reports full and 202 does not.
        /// </summary>
        public bool isFull(Scriptable.Item item, int amount)
        {
            var count = 0;

            if (item.stackable)
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var slot = t.gameObject.GetComponent<Slot>();
                    if (slot.item == null)
                    {
                        count += 99;
                    }
                    else
                    {
                        if (slot.item.data.ID == item.ID)
                        {
                            count += (99 - slot.amount);   
                        }
                    }
                }            
            }
            else
            {
                foreach (Transform t in itemGrid.transform)
                {
                    var slot = t.gameObject.GetComponent<Slot>();

                    if (slot.item == null)
                    {
                        count++;
                    }
                }
            }

            return (count < amount);
        }

        /// <summary>
        /// Acts on the selected Slot with up to 10 units: it sells them while the vendor overlay is
        /// open and drops them otherwise. It does nothing in disenchant mode, with no selection, or
        /// when the selection has no Slot.
        /// </summary>
        public void FastAction()
        {
            if (isDisenchant) return;

            var obj = EventSystem.current.currentSelectedGameObject;
            if (obj != null)
            {
                var slot = obj.GetComponent<Slot>();
                if (slot != null)
                {
                    var count = 10;
                    if (slot.amount < 10) count = slot.amount;

                    if (isVendor)
                    {
                        slot.Sell(count);
                        return;
                    }
                    
                    // An equipped item has its stats removed before it is dropped.
                    if (slot.slotType == SlotType.Equipment && slot.item != null)
                    {
                        DecreaseStatus(slot.item);
                    }
                    
                    // DropItemEntity returns false for an empty slot, so Erase is skipped.
                    if (DropItemEntity(slot.item, count))
                    {
                        slot.Erase(count);
                    }
                }
            }
        }

        /// <summary>
        /// Works like FastAction but with a single unit and without the vendor or disenchant
        /// checks.
        /// </summary>
        public void DropItem()
        {
            var obj = EventSystem.current.currentSelectedGameObject;
            if (obj != null)
            {
                var slot = obj.GetComponent<Slot>();
                if (slot != null)
                {
                    if (slot.slotType == SlotType.Equipment && slot.item != null)
                    {
                        DecreaseStatus(slot.item);
                    }

                    if (DropItemEntity(slot.item, 1))
                    {
                        slot.Erase(1);
                    }
                }
            }
        }

        /// <summary>
        /// Requests one world drop per unit, passing the item's ID and power. Returns true for any
        /// non-null item, even when amount is 0 and nothing drops, and false only for a null item.
        /// </summary>
        public bool DropItemEntity(ItemEntity item, int amount)
        {
            if (item != null)
            {
                for (var i = 0; i < amount; i++)
                {
                    PlayerManager.unit.GetComponent<Utils.ItemDropper>()
                        .RequestDrop(item.data.ID, item.power);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a new list of accessory Slots in hierarchy order. A child without a Slot adds a
        /// null entry.
        /// </summary>
        public List<Slot> GetAcessories()
        {
            var list = new List<Slot>();

            foreach (Transform t in acessoriesGrid.transform)
            {
                var slot = t.gameObject.GetComponent<Slot>();
                
                list.Add(slot);
            }

            return list;
        }

        /// <summary>
        /// Same as GetAcessories, but over itemGrid.
        /// </summary>
        public List<Slot> GetInventory()
        {
            var list = new List<Slot>();

            foreach (Transform t in itemGrid.transform)
            {
                var slot = t.gameObject.GetComponent<Slot>();
                
                list.Add(slot);
            }

            return list;
        }
        
        /// <summary>
        /// Opens the vendor overlay, selects the first grid slot and points the left navigation of
        /// every tenth grid child (indices 0, 10, 20…) at vendorFirstSelected. That child is the
        /// leftmost column when the grid is ten wide.
        /// </summary>
        public void SetVendor()
        {
            isVendor = true;
            vendor.SetActive(true);
            EventSystem.current.SetSelectedGameObject(itemGrid.transform.GetChild(0).gameObject);

            var q = 0;
            foreach (Transform t in itemGrid.transform)
            {
                var b = t.GetComponent<Button>();
                if (q %10 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = vendorFirstSelected;
                    b.navigation = nav;
                }

                q++;
            }
        }

        /// <summary>
        /// Same pattern for storage. Storage.SetTab updates storageFirstSelected before calling
        /// this, so the left link targets the active tab.
        /// </summary>
        public void SetStorage()
        {
            isStorage = true;
            storage.SetActive(true);
            EventSystem.current.SetSelectedGameObject(itemGrid.transform.GetChild(0).gameObject);
            
            var q = 0;
            foreach (Transform t in itemGrid.transform)
            {
                var b = t.GetComponent<Button>();
                if (q % 10 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = storageFirstSelected;
                    b.navigation = nav;
                }

                q++;
            }
        }
        
        /// <summary>
        /// Also hides the tab bar and raises blockTabs, which ResetOverlays undoes.
        /// </summary>
        public void SetDisenchant()
        {
            isDisenchant = true;
            disenchant.SetActive(true);
            blockTabs = true;
            tabs.SetActive(false);
            EventSystem.current.SetSelectedGameObject(itemGrid.transform.GetChild(0).gameObject);
            
            var q = 0;
            foreach (Transform t in itemGrid.transform)
            {
                var b = t.GetComponent<Button>();
                if (q % 10 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = disenchantFirstSelected;
                    b.navigation = nav;
                }

                q++;
            }
        }

        /// <summary>
        /// Mirrors SetDisenchant for the enchant overlay.
        /// </summary>
        public void SetEnchant()
        {
            isEnchant = true;
            enchant.SetActive(true);
            blockTabs = true;
            tabs.SetActive(false);
            EventSystem.current.SetSelectedGameObject(itemGrid.transform.GetChild(0).gameObject);
            
            var q = 0;
            foreach (Transform t in itemGrid.transform)
            {
                var b = t.GetComponent<Button>();
                if (q % 10 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = enchantFirstSelected;
                    b.navigation = nav;
                }

                q++;
            }
        }
        
        /// <summary>
        /// Closes all four overlays, clears their flags, shows the tab bar again and points the
        /// first-column left navigation back at the helmet slot's Button. The Set methods never
        /// clear each other's flags, so this is what returns the grid to normal mode.
        /// </summary>
        public void ResetOverlays()
        {
            var q = 0;
            
            storage.SetActive(false);
            vendor.SetActive(false);
            disenchant.SetActive(false);
            enchant.SetActive(false);
            
            isVendor = false;
            isStorage = false;
            isDisenchant = false;
            isEnchant = false;
            blockTabs = false;

            tabs.SetActive(true);
            
            foreach (Transform t in itemGrid.transform)
            {
                var b = t.GetComponent<Button>();
                if (q %10 == 0)
                {
                    var nav = b.navigation;
                    nav.selectOnLeft = helmet.GetComponent<Button>();
                    b.navigation = nav;
                }

                q++;
            }
        }

        /// <summary>
        /// Wraps the item in a new ItemEntityNetwork for the unit's EquipItem. Every equip path
        /// calls this once the item is in place.
        /// </summary>
        public void IncreaseStatus(ItemEntity item)
        {
            PlayerManager.unit.EquipItem(new ItemEntityNetwork(item));
        }

        /// <summary>
        /// The counterpart, called before an equipped item leaves its slot.
        /// </summary>
        public void DecreaseStatus(ItemEntity item)
        {
            PlayerManager.unit.UnequipItem(new ItemEntityNetwork(item));
        }

        /// <summary>
        /// Uses the last empty shortcut slot, because the loop keeps overwriting target. It assigns
        /// the item there and sets the shortcut's amount to the total of all same-ID grid stacks,
        /// marking each of those stacks as a favorite. With no empty shortcut, nothing changes. The
        /// total is a snapshot taken here.
        /// </summary>
        public void SetShortcut(ItemEntity item)
        {
            var available = false;
            Slot target = null;

            foreach (var slot in shortcuts)
            {
                if (slot.item == null)
                {
                    available = true;
                    target = slot;
                }
            }

            if (available)
            {
                target.Assign(item, 1);

                var amount = 0;

                foreach (Transform t in itemGrid.transform)
                {
                    var i = t.GetComponent<Slot>();
                    if (i.item != null)
                    {
                        if (i.item.data.ID == item.data.ID)
                        {
                            amount += i.amount;
                            i.favorite.SetActive(true);
                        }
                    }
                }

                target.amount = amount;
            }
        }

        /// <summary>
        /// Clears every shortcut holding this ID and hides the favorite marker on every matching
        /// grid slot.
        /// </summary>
        public void RemoveShortcut(ItemEntity item)
        {
            foreach (var slot in shortcuts)
            {
                if (slot.item != null)
                {
                    if (slot.item.data.ID == item.data.ID)
                    {
                        slot.Clean();
                    }
                }
            }
            
            foreach (Transform t in itemGrid.transform)
            {
                var i = t.GetComponent<Slot>();
                if (i.item != null)
                {
                    if (i.item.data.ID == item.data.ID)
                    {
                        i.favorite.SetActive(false);
                    }
                }
            }
        }
    }
}
