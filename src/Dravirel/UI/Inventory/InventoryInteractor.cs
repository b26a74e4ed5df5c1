/*
 * Applies the selected inventory slot's item when the "Confirm" action of Rewired player 0 or the
 * left mouse button is pressed. An item in an equipment slot is sent back through the
 * InventoryManipulator. A Consumable loses one unit and is removed from the inventory list at
 * zero. Chest, Head and Weapon items move into the matching equipment slot, or swap with what it
 * holds. Each removal or replacement in the slot's inventory list is followed by SetIndex on the
 * manipulator, and any exception ends the frame silently.
 */
using System;
using TordeVel.Internationalization;
using Dravirel.Items;
using Dravirel.Scriptable;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    public class InventoryInteractor : MonoBehaviour
    {
        public ItemGridStateHolder itemGridStateHolder;
        private Player _player;

        [SerializeField]
        private Dravirel.Inventory.InventoryManipulator _inventoryManipulator;
        [SerializeField]
        private ItemSlot _chest;
        [SerializeField]
        private ItemSlot _weapon;
        [SerializeField]
        private ItemSlot _helmet;

        void Start()
        {
            // Input comes from the first Rewired player, fetched once here, so LateUpdate relies
            // on Start having run.
            _player = ReInput.players.GetPlayer(0);
        }

        void LateUpdate()
        {
            // Any exception, including one from reading the item of a missing selection, is
            // swallowed, and steps already done in that frame stay done.
            try
            {
                var typed = itemGridStateHolder.currentSelectedSlot.item;
                var clickedSlot = itemGridStateHolder.currentSelectedSlot;
                if (itemGridStateHolder.currentSelectedSlot == null)
                {
                    return;
                }
                if (itemGridStateHolder.currentSelectedSlot.isEmpty)
                {
                    return;
                }

                if (typed != null)
                {
                    // usage is read once per frame; an ItemUsages value other than Consumable,
                    // Chest, Head or Weapon does nothing on confirm.
                    ItemUsages usage = typed.item.itemType;
                    // An item sitting in an equipment slot is always treated as an unequip,
                    // whatever its usage.
                    if (itemGridStateHolder.currentSelectedSlot.equipmentSlot)
                    {
                      // GetButtonDown and GetMouseButtonDown are true only on the press frame, so
                      // holding the button applies the action once.
                      if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
                      {
                        // Only one unit goes back to the inventory, and the equipment slot's item
                        // is cleared afterwards.
                        _inventoryManipulator.AddItem(clickedSlot.item.item, 1);
                        clickedSlot.UnloadItem(false);
                        clickedSlot.item = null;

                        //Desequipar
                      }
                    }

                    else
                    {

                        if (usage == ItemUsages.Consumable)
                        {
                            if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
                            {
                              // Example: amount 2 becomes 1 and the slot keeps the item; amount 1
                              // becomes 0 and the entry is removed.
                              clickedSlot.item.amount--;

                              if (clickedSlot.item.amount <= 0)
                              {
                                  // The entry is removed at the position stored in indexOnLoot.
                                  // RemoveAt shifts every later entry down by one, and SetIndex is
                                  // called after the slot is cleared.
                                  clickedSlot._inventory.items.RemoveAt(clickedSlot.item.indexOnLoot);
                                  clickedSlot.UnloadItem(false);
                                  // isEmpty and item are reset by hand after UnloadItem(false);
                                  // the two checks at the top of this method read these fields.
                                  clickedSlot.isEmpty = true;
                                  clickedSlot.item = null;

                                  _inventoryManipulator.SetIndex();
                              }
                            }
                        }

                        else
                        {
                          if (usage == ItemUsages.Chest)
                          {
                              if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
                              {
                                  // An empty chest slot simply takes the item, and both the
                                  // inventory entry and its grid slot are cleared.
                                  if (_chest.isEmpty)
                                  {
                                      _chest.LoadItem(clickedSlot.item);

                                      clickedSlot._inventory.items.RemoveAt(clickedSlot.item.indexOnLoot);
                                      clickedSlot.UnloadItem(false);
                                      clickedSlot.isEmpty = true;
                                      clickedSlot.item = null;

                                      _inventoryManipulator.SetIndex();
                                  }

                                  else
                                  {
                                      // Swap path: the equipped item is written into the list at
                                      // the same index, so the list keeps its length and only
                                      // SetIndex follows, with no removal.
                                      ItemCollection temp = clickedSlot.item;
                                      ItemCollection tempChest = _chest.item;

                                      clickedSlot._inventory.items[temp.indexOnLoot] = tempChest;
                                      clickedSlot.UnloadItem(false);
                                      clickedSlot.LoadItem(tempChest);
                                      _chest.UnloadItem(false);

                                      // The chest slot is unloaded before it loads the inventory
                                      // item. temp still holds that item, because clickedSlot has
                                      // already been reloaded with the old chest.
                                      _chest.LoadItem(temp);

                                      _inventoryManipulator.SetIndex();
                                  }
                              }
                          }
                          else
                          {
                              // Head and Weapon follow the same two paths as Chest, using the
                              // helmet and weapon slots.
                              if (usage == ItemUsages.Head)
                              {
                                  if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
                                  {
                                      if (_helmet.isEmpty)
                                      {
                                          _helmet.LoadItem(clickedSlot.item);

                                          clickedSlot._inventory.items.RemoveAt(clickedSlot.item.indexOnLoot);
                                          clickedSlot.UnloadItem(false);
                                          clickedSlot.isEmpty = true;
                                          clickedSlot.item = null;

                                          _inventoryManipulator.SetIndex();
                                      }

                                      else
                                      {
                                          ItemCollection temp = clickedSlot.item;
                                          ItemCollection tempHelmet = _helmet.item;

                                          clickedSlot._inventory.items[temp.indexOnLoot] = tempHelmet;
                                          clickedSlot.UnloadItem(false);
                                          clickedSlot.LoadItem(tempHelmet);
                                          _helmet.UnloadItem(false);

                                          _helmet.LoadItem(temp);
                                          _inventoryManipulator.SetIndex();
                                      }
                                  }
                              }
                              else
                              {
                                  if (usage == ItemUsages.Weapon)
                                  {
                                      if (_player.GetButtonDown("Confirm") || Input.GetMouseButtonDown(0))
                                      {
                                          if (_weapon.isEmpty)
                                          {
                                              _weapon.LoadItem(clickedSlot.item);

                                              clickedSlot._inventory.items.RemoveAt(clickedSlot.item.indexOnLoot);
                                              clickedSlot.UnloadItem(false);
                                              clickedSlot.isEmpty = true;
                                              clickedSlot.item = null;

                                              _inventoryManipulator.SetIndex();
                                          }

                                          else
                                          {
                                              // Here the weapon slot is loaded from
                                              // clickedSlot.item before clickedSlot is reloaded,
                                              // so it still receives the inventory's item, not the
                                              // one swapped out.
                                              ItemCollection temp = clickedSlot.item;
                                              ItemCollection tempWeapon = _weapon.item;

                                              clickedSlot._inventory.items[temp.indexOnLoot] = tempWeapon;
                                              _weapon.UnloadItem(false);

                                              _weapon.LoadItem(clickedSlot.item);
                                              clickedSlot.UnloadItem(false);
                                              clickedSlot.LoadItem(tempWeapon);
                                              _inventoryManipulator.SetIndex();
                                          }
                                      }
                                  }
                              }
                          }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }

        }
    }
}
