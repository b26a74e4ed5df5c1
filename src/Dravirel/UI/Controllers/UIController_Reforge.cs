/*
 * Runs a reforge panel that rerolls an equipment item's prefix and suffix. It costs gold and one
 * stone, and which stone it takes depends on the equipment's tier. Every frame, Show lists the
 * inventory stacks that are equipment or the matching stone, and refreshes the price, wallet and
 * affix texts. Right clicks and drops move items between that list and the stone and equipment
 * slots. Reforge checks the wallet and starts ReforgeCoroutine, which waits, confirms the same
 * equipment is still in place, charges, uses a stone and rolls affixes. Clear, hooked to uiClosed,
 * stops that coroutine and hands both slots' items back to PlayerInventory.AddItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MEC;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Scripts;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.UI.Controllers
{
    using Inventory;
    using Item.Scriptable;

    public class UIController_Reforge : MonoBehaviour
    {
        public static UIController_Reforge Instance;
        public event Action reforged;
        public Button reforgeButton;
        public GameObject itemGrid;
        public UIStack stone;
        public UIStack equipment;
        public TMPro.TextMeshProUGUI goldItemsText;
        public TMPro.TextMeshProUGUI silverItemsText;
        public TMPro.TextMeshProUGUI cooperItemsText;
        public TMPro.TextMeshProUGUI priceText;
        public GameObject animation;
        public TMPro.TextMeshProUGUI prefixName;
        public List<TMPro.TextMeshProUGUI> prefixText;
        public TMPro.TextMeshProUGUI suffixName;
        public List<TMPro.TextMeshProUGUI> suffixText;
        public List<ItemType> itemTypes;
        public List<Item> stones = new List<Item>();
        public List<UIStack> itemStacks = new List<UIStack>();
        CoroutineHandle _process = new CoroutineHandle();

        bool isEmpty
        {
            // Counts as empty when either slot is empty, so reforging needs both a stone and
            // equipment.
            get { return stone.item.IsEmpty || equipment.item.IsEmpty; }
        }

        bool InFilter(Dravirel.Item.Scriptable.Item item)
        {
            // Stones only pass once equipment is placed, because IsInsideStones returns false
            // without it.
            return IsInsideEquips(item) || IsInsideStones(item);
        }

        int price
        {
            get
            {
                // Cost is 100 per equipment tier; tier 5 gives 500.
                if (!isEmpty)
                    return 100 * equipment.item.instance.item.tier;
                else
                    return 0;
            }
        }

        void Start()
        {
            foreach (UIStack stack in itemStacks)
            {
                stack.RightClicked.AddListener(this.ItemsRightClickBehaviour);
                stack.OnRelease.AddListener(GenericDrop);
            }

            stone.RightClicked.AddListener(this.StoneRightClickBehaviour);
            stone.OnRelease.AddListener(StoneDrop);
            equipment.RightClicked.AddListener(this.EquipRightClickBehaviour);
            equipment.OnRelease.AddListener(EquipDrop);

            reforgeButton.onClick.AddListener(this.Reforge);

            Timing.RunCoroutine(Load());
            Instance = this;
        }

        IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null)
            {
                yield return 0f;
            }

            // Closing any UI empties this panel.
            GameMenusController.Instance.uiClosed += delegate { Clear(); };
        }

        public void Clear()
        {
            // Stopping the coroutine first keeps a pending reforge from charging after the items
            // have been handed back.
            Timing.KillCoroutines(_process);
            animation.SetActive(false);
            PlayerInventory.Instance.AddItem(stone.item);
            PlayerInventory.Instance.AddItem(equipment.item);
        }

        void Update()
        {
            Show();
        }

        void Show()
        {
            if (PlayerInventory.Instance == null)
                return;

            int i = 0;

            for (int j = 0; j < PlayerInventory.inventorySize; j++)
            {
                ItemStack item = PlayerInventory.Instance.items[j];
                if (!item.IsEmpty)
                {
                    // Packs the matching inventory stacks into the front of itemStacks. itemStacks
                    // needs at least inventorySize entries for the hiding loop below.
                    if (InFilter(item.instance.item))
                    {
                        itemStacks[i].gameObject.SetActive(true);
                        itemStacks[i].item = item;
                        i++;
                    }
                }
            }

            if (GameMenusController.Instance.currentMenu != null)
            {
                // When the reforge menu is open and the selected object is hidden, focus moves to
                // the equipment slot if the list is empty, otherwise to the first list entry.
                if (GameMenusController.Instance.currentMenu.id.Equals("reforge") &&
                    EventSystem.current.currentSelectedGameObject != null &&
                    !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
                    if (i == 0)
                    {
                        EventSystem.current.SetSelectedGameObject(equipment.gameObject);
                    }
                    else
                    {
                        EventSystem.current.SetSelectedGameObject(itemStacks[0].gameObject);
                    }
            }

            while (i < PlayerInventory.inventorySize)
            {
                itemStacks[i].gameObject.SetActive(false);
                i++;
            }

            int[] moneyArray = Wallet.Instance.moneyArray;
            goldItemsText.text = moneyArray[0].ToString();
            silverItemsText.text = moneyArray[1].ToString();
            cooperItemsText.text = moneyArray[2].ToString();

            // Float division keeps fractions, so 250 shows as "2.5".
            priceText.text = (price / 100f).ToString();

            if (!equipment.item.IsEmpty)
            {
                ShowPrefix(equipment.item.instance.prefix);
                ShowSuffix(equipment.item.instance.suffix);
            }
            else
            {
                prefixName.text = string.Empty;
                foreach (TMPro.TextMeshProUGUI text in prefixText)
                {
                    text.text = string.Empty;
                }

                suffixName.text = string.Empty;
                foreach (TMPro.TextMeshProUGUI text in suffixText)
                {
                    text.text = string.Empty;
                }
            }
        }

        public void ShowPrefix(Affix affix)
        {
            // Clearing first stops passive lines from a previous affix with more passives from
            // staying visible.
            prefixName.text = string.Empty;
            foreach (TMPro.TextMeshProUGUI text in prefixText)
            {
                text.text = string.Empty;
            }

            if (affix != null)
            {
                // Shows the localized name, falling back to the affix's default name.
                prefixName.text = InternationalizationManager.GetString(affix.id, defaultValue: affix.defaultName);

                // prefixText needs at least as many entries as the affix has passives. Null
                // passives leave their line blank.
                for (int i = 0; i < affix.passives.Count; i++)
                {
                    if (affix.passives[i] != null)
                    {
                        prefixText[i].text = affix.passives[i].GetDescription();
                    }
                }
            }
        }

        public void ShowSuffix(Affix affix)
        {
            suffixName.text = string.Empty;
            foreach (TMPro.TextMeshProUGUI text in suffixText)
            {
                text.text = string.Empty;
            }

            if (affix != null)
            {
                // Shows the localized name, falling back to the affix's default name.
                suffixName.text = InternationalizationManager.GetString(affix.id, defaultValue: affix.defaultName);

                // suffixText needs at least as many entries as the affix has passives.
                for (int i = 0; i < affix.passives.Count; i++)
                {
                    if (affix.passives[i] != null)
                    {
                        suffixText[i].text = affix.passives[i].GetDescription();
                    }
                }
            }
        }

        public void Reforge()
        {
            // Rejected with an error sound while a reforge is running or when either slot is
            // empty.
            if (!_process.IsRunning && !isEmpty)
            {
                if (Wallet.Instance.money >= price)
                {
                    _process = Timing.RunCoroutine(ReforgeCoroutine());
                    // The event fires when the coroutine starts, before the delay, so it is raised
                    // even if the coroutine later aborts.
                    reforged?.Invoke();
                }
                else
                {
                    Chat.Instance.WriteText(
                        InternationalizationManager.GetString("no-money", defaultValue: "Not enough gold"), true);
                    UISoundDatabase.Instance.uiError.Play();
                }
            }
            else
            {
                UISoundDatabase.Instance.uiError.Play();
            }
        }

        public IEnumerator<float> ReforgeCoroutine()
        {
            UISoundDatabase.Instance.enchanting.Play();

            animation.SetActive(true);

            // Captures the instance so that a swap during the wait can be detected.
            var reforgeTarget = equipment.item.instance;

            yield return Timing.WaitForSeconds(2.4f);

            // Aborts without taking money or a stone if a slot was emptied or different equipment
            // was put in during the delay.
            if (isEmpty || equipment.item.instance != reforgeTarget)
            {
                animation.SetActive(false);
                UISoundDatabase.Instance.uiError.Play();
                yield break;
            }

            // Money and the stone are taken before the reroll.
            Wallet.Instance.RemoveMoney(price);

            stone.item.Remove(1);


            // Rerolls both affixes, choosing weapon or non-weapon pools, until both are non-null.
            // It waits one frame between failed attempts.
            while (true)
            {
                equipment.item.instance.prefix =
                    AffixDatabase.Instance.GetPrefix(equipment.item.instance.item.type == ItemType.Weapons);
                equipment.item.instance.suffix =
                    AffixDatabase.Instance.GetSuffix(equipment.item.instance.item.type == ItemType.Weapons);

                if (equipment.item.instance.prefix != null && equipment.item.instance.suffix != null)
                {
                    break;
                }

                yield return 0f;
            }

            UISoundDatabase.Instance.enchantSuccess.Play();

            animation.SetActive(false);
        }

        public bool IsInsideEquips(Item item)
        {
            return itemTypes.Contains(item.type);
        }

        public bool IsInsideStones(Item item)
        {
            if (equipment.item.IsEmpty)
                return false;

            // Tiers 1–4 need stones[0], 5–7 need stones[1] and 8–10 need stones[2]; any other tier
            // falls back to stones[0]. For example, tier 6 matches stones[1]. stones needs at
            // least three entries.
            int tier = equipment.item.instance.item.tier;
            switch (tier)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                {
                    return item.ID.Equals(stones[0].ID);
                }
                case 5:
                case 6:
                case 7:
                {
                    return item.ID.Equals(stones[1].ID);
                }
                case 8:
                case 9:
                case 10:
                {
                    return item.ID.Equals(stones[2].ID);
                }

                default:
                {
                    return item.ID.Equals(stones[0].ID);
                }
            }
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                if (IsInsideEquips(item.instance.item))
                {
                    // New equipment is swapped in and the current stone is returned to the
                    // inventory, since the required stone depends on the equipment's tier.
                    PlayerInventory.Instance.Swap(equipment.item, item);
                    PlayerInventory.Instance.AddItem(stone.item);
                }
                else if (IsInsideStones(item.instance.item))
                {
                    // A matching stone is swapped into the stone slot.
                    PlayerInventory.Instance.Swap(item, stone.item);
                }
            }
        }

        public void StoneRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                PlayerInventory.Instance.AddItem(item);
            }
        }

        public void EquipRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // Taking the equipment out also returns the stone, whose validity depends on that
                // equipment.
                PlayerInventory.Instance.AddItem(item);
                PlayerInventory.Instance.AddItem(stone.item);
            }
        }

        public void GenericDrop(ItemStack item)
        {
            // A drop that starts from one of the list's own stacks is ignored. A drag from a panel
            // slot onto the list returns that slot's item.
            if (itemStacks.Contains(DragNDrop.Instance.source))
            {
                return;
            }

            PlayerInventory.Instance.AddItem(DragNDrop.Instance.source.item);
        }

        public void StoneDrop(ItemStack item)
        {
            // The dropped stack comes from DragNDrop's source and goes through the same routing as
            // a right click.
            if (IsInsideStones(DragNDrop.Instance.source.item.instance.item))
            {
                this.ItemsRightClickBehaviour(DragNDrop.Instance.source.item);
            }
        }

        public void EquipDrop(ItemStack item)
        {
            // The dropped stack comes from DragNDrop's source; if it is an equipment type, it goes
            // through the same routing as a right click.
            if (IsInsideEquips(DragNDrop.Instance.source.item.instance.item))
            {
                this.ItemsRightClickBehaviour(DragNDrop.Instance.source.item);
            }
        }
    }
}
