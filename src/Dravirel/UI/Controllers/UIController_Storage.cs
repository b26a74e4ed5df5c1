/*
 * Runs the storage screen along the same lines as the stash screen: pages of storage slots, a
 * mirror of the player's non-empty inventory slots, and page buttons that switch to owned pages or
 * sell the next one. Two serializable holders describe a page (root object plus slots) and a
 * button (click target, sprite image, selection marker, gold object). Start connects slot events
 * and reads the owned count from the current character, and Update keeps the mirror packed.
 * AddItem and its helpers fill only the shown page, whereas Has and Remove total and draw from
 * every page.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.Economy;

namespace Dravirel.UI.Controllers
{
    using Navigation = UnityEngine.UI.Navigation;
  /// <summary>
  /// Serializable so Unity can fill a page's root object and slot list from the inspector.
  /// </summary>
  [System.Serializable]
  public class StorageTier
  {
    public GameObject storage;
    public List<UIStack> storageStacks = new List<UIStack>();
  }
  /// <summary>
  /// One page button, shared with the stash screen: current is the marker lit on the selected
  /// page's button, and gold is an object hidden once the page is owned.
  /// </summary>
  [System.Serializable]
  public class StorageButton
  {
    public Button button;
    public Image image;
    public Image current;
    public GameObject gold;
  }

  public class UIController_Storage : MonoBehaviour
  {
    public static UIController_Storage Instance;

    public List<UIStack> itemStacks = new List<UIStack>();
    public List<StorageTier> storageTier = new List<StorageTier>();
    public List<StorageButton> buttons = new List<StorageButton>();
    public Sprite change;
    public Sprite buy;


    /// <summary>
    /// The page that placement, IsFull, Sort and Renavigate act on; SetTier replaces it.
    /// </summary>
    public StorageTier currentTier;
    /// <summary>
    /// Owned page count; buttons at positions below it are page switches.
    /// </summary>
    public int tier = 0;

    void Awake()
    {
      Instance = this;
    }

    private void Start()
    {
      foreach (UIStack stack in itemStacks)
      {
        stack.RightClicked.AddListener(ItemsRightClickBehaviour);
        stack.OnRelease.AddListener(ItemDrop);
      }
      foreach (StorageTier tier in storageTier)
      {
        foreach (UIStack stack in tier.storageStacks)
        {
          stack.RightClicked.AddListener(StorageRightClickBehaviour);
          stack.OnRelease.AddListener(GenericDrop);
        }
      }

      // Taken as stored, with no clamping; without a loaded character the serialized value stays.
      if (NoyahSave.Instance != null && NoyahSave.Instance.currentCharacter != null)
        tier = NoyahSave.Instance.currentCharacter.storageTier;

      SetTier(0);
      for (int i = 0; i < tier; i++)
        SetButtonChange(buttons[i]);
      for (int i = tier; i < buttons.Count; i++)
        SetButtonBuy(buttons[i]);
    }

    public void Sort()
    {
      List<ItemStack> current = new List<ItemStack>();
      foreach (UIStack stack in currentTier.storageStacks)
        current.Add(stack.item);
      current =
      (
          from i in current
          orderby i.IsEmpty ? (ItemType.Trinket) : i.instance.item.type,
          i.IsEmpty ? (string.Empty) : i.instance.item.ID descending,
          i.IsEmpty ? (Rarity.Common) : i.instance.rarity descending
          select i
      ).ToList();

      for (int i = 0; i < current.Count; i++)
        currentTier.storageStacks[i].item = current[i];
    }

    void Update()
    {
      Show();
    }

    /// <summary>
    /// Swaps which page root is active, then lights only button tier's marker. SetButtonChange
    /// passes the button's list position, so button k opens page k.
    /// </summary>
    public void SetTier(int tier)
    {
      if (currentTier.storage != null)
        currentTier.storage.SetActive(false);

      currentTier = storageTier[tier];
      currentTier.storage.SetActive(true);

      for (int i = 0, size = buttons.Count; i < size; i++)
        buttons[i].current.gameObject.SetActive(i == tier);

      Renavigate();
    }

    #region NOYAH Behaviours

    /// <summary>
    /// Generic Right Click Behaviour for the STORAGE.
    /// </summary>
    /// <param name="item"></param>
    public void ItemsRightClickBehaviour(ItemStack item)
    {
      if (!item.IsEmpty)
      {
        AddItem(item);
      }
    }

    public void StorageRightClickBehaviour(ItemStack item)
    {
      if (!item.IsEmpty)
      {
        PlayerInventory.Instance.AddItem(item);
      }
    }

    #endregion

    #region STORAGE CALLS

    /// <summary>
    /// Generic addition method. Checks for stackability prior to calling other methods.
    /// </summary>
    /// <param name="from"></param>
    /// <returns></returns>
    public int AddItem(ItemStack from)
    {
      // Stackable sources are re-created by ID: a source of 7 with room for all 7 is cleared and
      // the call returns 7.
      if (from.instance.item.stackable)
      {
        int amount = AddItemByID(from.instance.item.ID, from.amount, from.instance.rarity);
        if (amount >= from.amount)
        {
          from.Clear();
        }
        else
        {
          from.amount -= amount;
        }
        return amount;
      }

      // Unstackable sources need an empty slot; Swap then moves the item in and the call returns
      // 1.
      if (!IsFull(from.instance.item))
      {
        Swap(GetEmptySlot(), from);
        return 1;
      }

      return 0;
    }

    /// <summary>
    /// Add a specific amount of item to the Storage.
    /// </summary>
    /// <param name="id">ID of the target item</param>
    /// <param name="amount">Amount of the target item</param>
    /// <returns>Amount added to the Storage</returns>
    public int AddItemByID(string id, int amount = 1, Rarity rarity = Rarity.Common)
    {
      // An ID missing from the database leaves amount untouched, so the method returns 0.
      Item.Scriptable.Item item = PlayerInventory.Instance.GetItemInDatabase(id);

      int initial = amount;

      if (item != null)
      {
        if (item.stackable)
        {
          while (amount > 0)
          {
            // Partial stacks on the shown page are filled before any empty slot is opened.
            ItemStack slot = GetStackbleSlot(item);
            if (slot == null)
            {
              slot = GetEmptySlot();
              if (slot == null)
              {
                return initial - amount;
              }
            }

#pragma warning disable CS0618 // Type or member is obsolete
            // Adding 5 to a stack 2 below the cap fills it, and the remaining 3 go to the next
            // matching or empty slot.
            if (amount + slot.amount > ItemStack.maxStackSize)
            {
              amount -= ItemStack.maxStackSize - slot.amount;
              slot.Put(new ItemInstance(item, rarity, null, null, 0, 0), ItemStack.maxStackSize);
            }
            else
            {
              slot.Put(new ItemInstance(item, rarity, null, null, 0, 0), slot.amount + amount);
              amount = 0;
            }
#pragma warning restore CS0618 // Type or member is obsolete
          }
        }
        else
        {
          // Each unstackable unit takes its own empty slot; when slots run out, it returns early
          // with the count placed.
          while (amount > 0)
          {
            ItemStack slot = GetEmptySlot();
            if (slot == null)
            {
              return initial - amount;
            }
#pragma warning disable CS0618 // Type or member is obsolete
            slot.Put(new ItemInstance(item, rarity, null, null, 0, 0), 1);
#pragma warning restore CS0618 // Type or member is obsolete
            amount--;
          }
        }
      }
      return initial - amount;
    }

    /// <summary>
    /// For a stackable item, a partly filled matching stack is enough; otherwise an empty slot on
    /// the shown page decides.
    /// </summary>
    public bool IsFull(Item.Scriptable.Item item)
    {
      if (item.stackable && GetStackbleSlot(item) != null)
        return false;

      if (GetEmptySlot() != null)
        return false;

      return true;
    }

    /// <summary>
    /// Get a storage cubicle holding the item that still has room on its stack.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public ItemStack GetStackbleSlot(Item.Scriptable.Item item)
    {
      // Matches on ID below the cap, with rarity ignored; returns null when no slot qualifies.
      UIStack stack = currentTier.storageStacks.FirstOrDefault((s) =>
      {
        return !s.item.IsEmpty && s.item.instance.item.ID.Equals(item.ID) && s.item.amount < ItemStack.maxStackSize;
      });

      return stack == null ? null : stack.item;
    }

    /// <summary>
    /// Get an empty slot in Storage.
    /// </summary>
    /// <returns></returns>
    public ItemStack GetEmptySlot()
    {
      UIStack stack = currentTier.storageStacks.FirstOrDefault((s) =>
      {
        return s.item.IsEmpty;
      });

      return stack == null ? null : stack.item;
    }

    /// <summary>
    /// Check for the amount of an item the Storage has.
    /// </summary>
    /// <param name="item"></param>
    /// <returns>the amount of items they have</returns>
    public int Has(Item.Scriptable.Item item)
    {
      int count = 0;
      // Totals every page, so it can count items that placement on the shown page would not see.
      foreach (StorageTier tier in storageTier)
      {
        foreach (UIStack stack in tier.storageStacks)
        {
          if (!stack.item.IsEmpty && stack.item.instance.item.ID.Equals(item.ID))
          {
            count += stack.item.amount;
          }
        }
      }
      return count;
    }

    /// <summary>
    /// Remove an amount of item from the Storage.
    /// </summary>
    /// <param name="item">The target item</param>
    /// <param name="amount">Amount of the target item</param>
    /// <returns>Amount left to remove. 0 means all items were removed. > 0 means the storage didn't have enough items.</returns>
    public int Remove(Item.Scriptable.Item item, int amount)
    {
      if (amount == 0)
        return amount;

      // Takes from pages in list order, so earlier pages are drained first; a result above 0 means
      // all pages together held too little.
      foreach (StorageTier tier in storageTier)
      {
        foreach (UIStack stack in tier.storageStacks)
        {
          if (!stack.item.IsEmpty && stack.item.instance.item.ID.Equals(item.ID))
          {
            amount -= stack.item.Remove(amount);
          }
          if (amount <= 0)
            return amount;
        }
      }
      return amount;
    }

    /// <summary>
    /// Swap function.
    /// </summary>
    /// <param name="to"></param>
    /// <param name="from"></param>
    public void Swap(ItemStack to, ItemStack from)
    {
      // Merging applies only to the same stackable ID on both sides; anything else, including an
      // empty side, is a plain exchange.
      if (!to.IsEmpty && !from.IsEmpty && to.instance.item.stackable && to.instance.item.ID.Equals(from.instance.item.ID))
      {
        if (to.amount + from.amount > ItemStack.maxStackSize)
        {
          // Overflow stays in from: to at 2 below the cap plus from at 6 leaves to full and from
          // at 4.
          from.amount = to.amount + from.amount - ItemStack.maxStackSize;
          to.amount = ItemStack.maxStackSize;
        }
        else
        {
          to.amount += from.amount;
          from.Clear();
        }
      }
      else
      {
        ItemInstance temp_instance = to.instance;
        int temp_amount = to.amount;
        to.Put(from.instance, from.amount);
        from.Put(temp_instance, temp_amount);
      }
    }

    #endregion

    private void Show()
    {
      if (PlayerInventory.Instance == null) return;

      int j = 0;

      // Binds each non-empty inventory stack to the next mirror slot, so gaps in the inventory
      // close up in the mirror.
      for (int i = 0; i < PlayerInventory.inventorySize; i++)
      {
        ItemStack stack = PlayerInventory.Instance.items[i];

        if (!stack.IsEmpty)
        {
          itemStacks[j].gameObject.SetActive(true);
          itemStacks[j].item = stack;
          j++;
        }
      }

      // Only while the storage menu is open: if the selected object is now hidden, selection falls
      // back to storage slot 0 when the mirror is empty, else to mirror slot 0.
      if (GameMenusController.Instance.currentMenu != null && GameMenusController.Instance.currentMenu.id.Equals("storage"))
      {
        if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
          EventSystem.current.SetSelectedGameObject(j == 0 ? currentTier.storageStacks[0].gameObject : itemStacks[0].gameObject);
      }

      // Leftover mirror slots are hidden when their bound stack is not empty.
      for (; j < PlayerInventory.inventorySize; j++)
      {
        if (!itemStacks[j].item.IsEmpty)
          itemStacks[j].gameObject.SetActive(false);
      }
    }

    public void SetButtonChange(StorageButton button)
    {
      button.button.onClick.RemoveAllListeners();
      // IndexOf runs on each click, giving the button's current list position as the page index.
      button.button.onClick.AddListener(() => { SetTier(buttons.IndexOf(button)); });
      button.image.sprite = change;
      button.gold.SetActive(false);
      Renavigate();
    }

    public void SetButtonBuy(StorageButton button)
    {
      button.button.onClick.RemoveAllListeners();
      button.button.onClick.AddListener(() =>
      {
        // Only the button right after the owned ones can be bought: with tier 0, index must be 1
        // and the wallet must hold 10000.
        int index = buttons.IndexOf(button) + 1;
        if ((tier + 1) == index && Wallet.Instance.money >= 10000 + ((index - 1) * 20000))
        {
          // The price asked and charged is 10000 + (index - 1) * 20000, so the second button costs
          // 30000.
          Wallet.Instance.RemoveMoney(10000 + ((index - 1) * 20000));
          SetButtonChange(button);
          tier++;
        }
      });
      button.image.sprite = buy;
      Renavigate();
    }

    /// <summary>
    /// Recalculates the navigation. (Not optimised)
    /// </summary>
    public void Renavigate()
    {
      // Storage slots form rows of six; each row's first slot gets a left link to the button with
      // that row's number, so slot 6 links to buttons[1].
      for (int i = 0; i < currentTier.storageStacks.Count; i += 6)
      {
        if (i > currentTier.storageStacks.Count)
          break;

        // Navigation is a struct, so it is read, modified and written back for the change to take
        // effect.
        Navigation temp = currentTier.storageStacks[i].GetComponent<Button>().navigation;
        temp.selectOnLeft = buttons[i / 6].button;
        currentTier.storageStacks[i].GetComponent<Button>().navigation = temp;
      }

      for (int i = 0; i < buttons.Count; i++)
      {
        Navigation temp = buttons[i].button.navigation;
        temp.selectOnRight = currentTier.storageStacks[0].GetComponent<Button>();
        buttons[i].button.navigation = temp;
      }

      for (int i = 0; i < itemStacks.Count; i += 5)
      {
        if (i > itemStacks.Count)
          break;

        Navigation temp = itemStacks[i].button.navigation;
        // Mirror rows are five wide; their first slots link left to storage slot 5, which
        // therefore must exist.
        temp.selectOnLeft = currentTier.storageStacks[5].GetComponent<Button>();
        itemStacks[i].button.navigation = temp;
      }
    }

    public void ItemDrop(ItemStack item)
    {
      // Adds the stack of the slot where the drag began, read from DragNDrop, to the player
      // inventory.
      PlayerInventory.Instance.AddItem(DragNDrop.Instance.source.item);
    }
    public void GenericDrop(ItemStack item)
    {
      // Drops onto storage slots are resolved by DragNDrop's own swap.
      DragNDrop.Instance.Swap();
    }
  }
}
