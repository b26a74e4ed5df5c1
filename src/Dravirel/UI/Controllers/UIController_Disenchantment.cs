/*
 * Runs the disenchant window. Item grid slots mirror the inventory stacks of the filtered item
 * types, and items moved into input slots are turned into green, blue or purple enchant stacks.
 * Show rebuilds the grid every frame. Right-clicks and drops move stacks between the grid, the
 * input slots, the outputs and the inventory, and closing any menu returns inputs and outputs to
 * the inventory through Clear. Disenchant works out each input's yield from its tier and rarity
 * and skips any input whose output stack would overflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Dravirel.UI.Inventory;
using Dravirel.Item;
using Dravirel.Inventory;
using Dravirel.Item.Scriptable;
using Dravirel.UI.Navigation;
using MEC;

namespace Dravirel.UI.Controllers
{
  public class UIController_Disenchantment : MonoBehaviour
  {
    public static UIController_Disenchantment Instance;
    /// <summary>
    /// Raised after every Disenchant call, even when no input was converted.
    /// </summary>
    public event Action disenchanted;
    public List<UIStack> inputStacks = new List<UIStack>();
    /// <summary>
    /// Needs at least PlayerInventory.inventorySize entries, because Show indexes up to that size.
    /// </summary>
    public List<UIStack> itemStacks = new List<UIStack>();
    public UIStack greenStack;
    public UIStack blueStack;
    public UIStack purpleStack;
    public Button disenchantButton;
    public GameObject inputGrid;
    public GameObject itemGrid;
    /// <summary>
    /// The item types InFilter accepts; only these appear in the grid.
    /// </summary>
    public List<ItemType> itemTypes;
    private bool InFilter(Item.Scriptable.Item item) {return itemTypes.Contains(item.type);}
    private void Start()
    {
      foreach(UIStack uiStack in itemStacks)
      {
        uiStack.RightClicked.AddListener(ItemsRightClickBehaviour);
        uiStack.OnRelease.AddListener(GenericDrop);
      }
      foreach (UIStack uiStack in inputStacks)
      {
        uiStack.RightClicked.AddListener(ReagentsRightClickBehaviour);
        uiStack.OnRelease.AddListener(EquipDrop);
      }
      greenStack.RightClicked.AddListener(ReagentsRightClickBehaviour);
      blueStack.RightClicked.AddListener(ReagentsRightClickBehaviour);
      purpleStack.RightClicked.AddListener(ReagentsRightClickBehaviour);
      disenchantButton.onClick.AddListener(Disenchant);
      Timing.RunCoroutine(Load());
      Instance = this;
    }
    private IEnumerator<float> Load()
    {
      while (GameMenusController.Instance == null) { yield return 0; }
      GameMenusController.Instance.uiClosed += s => Clear();
    }
    public void Clear()
    {
      PlayerInventory.Instance.AddItem(greenStack.item);
      PlayerInventory.Instance.AddItem(blueStack.item);
      PlayerInventory.Instance.AddItem(purpleStack.item);
      // Both the three outputs and every occupied input go back to the inventory.
      foreach(UIStack uiStack in inputStacks.FindAll(s => !s.item.IsEmpty)) { PlayerInventory.Instance.AddItem(uiStack.item); }
    }
    public void Update()
    {
      Show();
    }
    public void Show()
    {
      if(PlayerInventory.Instance == null) { return; }
      int itemPointer = 0;
      for (int i = 0; i < PlayerInventory.inventorySize; i++)
      {
        ItemStack item = PlayerInventory.Instance.items[i];
        if (!item.IsEmpty && InFilter(item.instance.item))
        {
          itemStacks[itemPointer].gameObject.SetActive(true);
          // The grid slot is given the inventory's own ItemStack, so right-clicks and drops on it
          // act directly on that inventory entry.
          itemStacks[itemPointer].item = item;
          itemPointer++;
        }
      }
      // While the disenchant menu is open and the selected object has just been hidden, selection
      // moves to the first grid slot, or to the first input slot when the grid is empty, so
      // navigation keeps an active target.
      if(GameMenusController.Instance.currentMenu != null) { if (GameMenusController.Instance.currentMenu.id.Equals("disenchant")) { if(EventSystem.current.currentSelectedGameObject != null) { if (!EventSystem.current.currentSelectedGameObject.activeInHierarchy) { EventSystem.current.SetSelectedGameObject(itemPointer == 0 ? inputStacks[0].gameObject : itemStacks[0].gameObject); } } } }
      while (itemPointer < PlayerInventory.inventorySize) { itemStacks[itemPointer].gameObject.SetActive(false); itemPointer++; }
    }
    public void GetAll()
    {
      PlayerInventory.Instance.AddItem(greenStack.item);
      PlayerInventory.Instance.AddItem(blueStack.item);
      PlayerInventory.Instance.AddItem(purpleStack.item);
    }
    public void Disenchant()
    {
      foreach (UIStack uiStack in inputStacks.FindAll(s => !s.item.IsEmpty))
      {        
        int itemTier = uiStack.item.instance.item.tier;
        int maxAmount = 0;
        UIStack uiStackOut;
        string id;
        // Tiers form bands of three. Each band gives 1 for its lowest tier plus 2 for each tier
        // above it, and rarity adds 2 to the power of its enum value. Tier 5 with rarity value 2
        // gives 1 + 2 * 1 + 4 = 7 blue enchant.
        if(itemTier <= 3)
        {
          maxAmount += 1 + 2 * (itemTier - 1);
          id = "green-enchant";
          uiStackOut = greenStack;
        }
        else if(itemTier <= 6)
        {
          maxAmount += 1 + 2 * (itemTier - 4);
          id = "blue-enchant";
          uiStackOut = blueStack;
        }
        else
        {
          maxAmount += 1 + 2 * (itemTier - 7);
          id = "purple-enchant";
          uiStackOut = purpleStack;
        }
        maxAmount += (int)Mathf.Pow(2, (int)uiStack.item.instance.rarity);
        // The input is consumed only when the output total stays strictly below maxStackSize;
        // otherwise the item stays in its input slot.
        if(maxAmount + uiStackOut.item.amount < ItemStack.maxStackSize)
        {
          if (uiStackOut.item.IsEmpty) { uiStackOut.item.Put(id, maxAmount, Rarity.Common); } else { uiStackOut.item.amount += maxAmount; }
          uiStack.item.Clear();          
        }
      }
      // The sound plays even when nothing was converted.
      UISoundDatabase.Instance.onDisenchant.Play();
      disenchanted?.Invoke();
    }
    public ItemStack FindEmptySlot()
    {
      // Returns the slot's ItemStack, not the UIStack, so callers can swap into it directly.
      foreach(UIStack uiStack in inputStacks) { if (uiStack.item.IsEmpty) { return uiStack.item; } }
      return null;
    }
    public void ItemsRightClickBehaviour(ItemStack item)
    {
      ItemStack stack = FindEmptySlot();
      // Swapping an inventory stack with an empty input moves the item out of the inventory.
      // Nothing happens when every input is full.
      if(!item.IsEmpty && stack != null) { PlayerInventory.Instance.Swap(stack, item); }
    }
    public void ReagentsRightClickBehaviour(ItemStack item)
    {
      if(!item.IsEmpty) { PlayerInventory.Instance.AddItem(item); }
    }
    public void GenericDrop(ItemStack item)
    {
      // A drop from another grid slot is ignored; a drop from anywhere else sends the dragged
      // stack back to the inventory.
      if (itemStacks.Contains(DragNDrop.Instance.source)) { return; }
      PlayerInventory.Instance.AddItem(DragNDrop.Instance.source.item);
    }
    public void EquipDrop(ItemStack item)
    {
      DragNDrop.Instance.Swap();
    }
  }
}
