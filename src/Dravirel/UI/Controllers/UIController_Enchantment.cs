/*
 * Runs an enchanting panel. Each frame, Show copies every inventory stack that is a listed
 * equipment type or a known stone, with power below 25, into itemStacks, and computes chance,
 * bonus gain, levels at risk and price from the stone and equipment slots. Enchant checks the
 * wallet and starts EnchantingCorroutine, which after 2.4 s takes the price and one stone, then
 * rolls. Success raises power by one, grants XP from itemXp and raises enchanted; failure cuts
 * power to ceil(85%). Right-click and drop handlers move stacks between the inventory and the two
 * slots, and Clear returns both slots when menus close.
 */
using System;
using System.Collections.Generic;
using TordeVel.Internationalization;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.RPG;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using MEC;
using UnityEngine.EventSystems;
using Sirenix.Utilities;

namespace Dravirel.UI.Controllers
{
    using Scriptable = Dravirel.Item.Scriptable;
    /// <summary>
    /// Links a stone item to its enchanting animation and to the base chance multiplier used by
    /// _chance.
    /// </summary>
    [Serializable]
    public class EnchantStone
    {
        public Scriptable.Item item;
        public GameObject animation;
        public float chanceMultiplier;
    }

    public class UIController_Enchantment : MonoBehaviour
    {
        /// <summary>
        /// Receives the item's new power after each successful enchant.
        /// </summary>
        public event Action<int> enchanted;

        public static UIController_Enchantment Instance;
        public List<EnchantStone> stones = new List<EnchantStone>();
        public List<UIStack> itemStacks = new List<UIStack>();
        public TextMeshProUGUI statusGainText;
        public TextMeshProUGUI levelsAtRiskText;
        public TextMeshProUGUI chanceText;
        public TextMeshProUGUI priceText;
        public GameObject successText;
        public GameObject failText;

        public Button enchantButton;

        public UIStack stone;

        public UIStack equipment;

        public TextMeshProUGUI goldItemsText;

        public TextMeshProUGUI silverItemsText;
        public TextMeshProUGUI cooperItemsText;

        /// <summary>
        /// An item is accepted in the equipment slot when its type is in this list.
        /// </summary>
        public List<ItemType> itemTypes;

        /// <summary>
        /// Evaluated at the new power and truncated to int to give the XP reward.
        /// </summary>
        public AnimationCurve itemXp;
        private CoroutineHandle _process;

        /// <summary>
        /// True when either slot is empty. Chance and price fall back to 0 in that case.
        /// </summary>
        private bool isEmpty => stone.item.IsEmpty || equipment.item.IsEmpty;

        private bool InFilter(Scriptable.Item item)
        {
            return IsInsideEquips(item) || IsInsideStones(item);
        }

        /// <summary>
        /// The entry whose item ID matches the stone slot's item, or null if none matches.
        /// </summary>
        private EnchantStone _currentStone => stones.FirstOrDefault(s => s.item.ID.Equals(stone.item.instance.item.ID));

        private float _statusBonusIncrease
        {
            get
            {
                if (!equipment.item.IsEmpty)
                {
                    // Gain from one more level. At power 4 this is PowerFunction(5) -
                    // PowerFunction(4) = 5.0 - 3.6 = 1.4.
                    return PowerFunction(equipment.item.instance.power + 1) - PowerFunction(equipment.item.instance.power);
                }
                return 0f;
            }
        }

        private float _currentStatusBonus
        {
            get
            {
                if (!equipment.item.IsEmpty)
                {
                    return PowerFunction(equipment.item.instance.power);
                }
                return 0f;
            }
        }

        private float _chance
        {
            get
            {
                if (!isEmpty)
                {
                    // Multiplier divided by (1 + power/30). A multiplier of 0.9 at power 15 gives
                    // 0.9 / 1.5 = 0.6. The result can exceed 1, and only the display clamps it.
                    return _currentStone.chanceMultiplier / (1f + (float)equipment.item.instance.power / 30f);
                }
                return 0f;
            }
        }

        private int price
        {
            get
            {
                if (!isEmpty)
                {
                    // 100 per power level, so power 0 costs nothing. Power 7 costs 700, which Show
                    // displays as 7.
                    return 100 * equipment.item.instance.power;
                }
                return 0;
            }
        }

        private void Start()
        {
            foreach (UIStack itemStack in itemStacks)
            {
                itemStack.RightClicked.AddListener(ItemsRightClickBehaviour);
                itemStack.OnRelease.AddListener(GenericDrop);
            }

            stone.RightClicked.AddListener(ReagentsRightClickBehaviour);
            stone.OnRelease.AddListener(StoneDrop);

            equipment.RightClicked.AddListener(ReagentsRightClickBehaviour);
            equipment.OnRelease.AddListener(EquipDrop);

            enchantButton.onClick.AddListener(Enchant);
            // Load waits for the menu controller before subscribing to uiClosed.
            Timing.RunCoroutine(Load());

            Instance = this;
        }

        private IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null)
            {
                yield return 0f;
            }
            // Every menu close empties both slots back into the inventory.
            GameMenusController.Instance.uiClosed += delegate
            {
                Clear();
            };
        }

        public void Clear()
        {
            successText.SetActive(false);
            failText.SetActive(false);

            // The charge happens after the coroutine's 2.4 s wait. Killing it during the wait
            // therefore takes no money and no stone.
            Timing.KillCoroutines(_process);
            foreach (EnchantStone e in stones)
            {
                e.animation.SetActive(value: false);
            }
            stone.button.interactable = true;
            equipment.button.interactable = true;
            PlayerInventory.Instance.AddItem(stone.item);
            PlayerInventory.Instance.AddItem(equipment.item);
        }

        private void Update()
        {
            Show();
        }

        public void Enchant()
        {
            // A click while an enchant is running, or with a slot empty, only plays the error
            // sound.
            if (!_process.IsRunning && !isEmpty)
            {
                if (Wallet.Instance.money >= price)
                {
                    successText.SetActive(false);
                    failText.SetActive(false);
                    // Keeping the handle lets Enchant block repeats and lets Clear stop the
                    // coroutine.
                    _process = Timing.RunCoroutine(EnchantingCorroutine());
                }
                else
                {
                    Chat.Instance.WriteText(InternationalizationManager.GetString("no-money", 0, "Not enough gold"), console: true);
                    UISoundDatabase.Instance.uiError.Play();
                }
            }
            else
            {
                UISoundDatabase.Instance.uiError.Play();
            }
        }

        public IEnumerator<float> EnchantingCorroutine()
        {
            UISoundDatabase.Instance.enchanting.Play();
            _currentStone.animation.SetActive(value: true);
            stone.button.interactable = false;
            equipment.button.interactable = false;
            // Both slot buttons stay disabled for the wait so their contents cannot change before
            // the charge.
            yield return Timing.WaitForSeconds(2.4f);
            // Price and chance are read after the wait. Chance is captured before Remove because
            // _chance depends on the stone slot.
            Wallet.Instance.RemoveMoney(price);
            float chance = _chance;
            stone.item.Remove(1);
            // The chance is scaled to 0–100 for the roll.
            if (PXDice.GiveMe(chance * 100f))
            {
                equipment.item.instance.power++;

                // At power 15 or more, each item ID adds to the enchant achievement once, and only
                // when Steam is initialized. Exceptions are logged so the rest of the success path
                // still runs.
                if (equipment.item.instance.power >= 15)
                {
                    try
                    {
                        if (SteamManager.Initialized)
                        {
                            if (NoyahSave.Instance != null && !NoyahSave.Instance.achievementStats.enchant.ContainsKey(equipment.item.ID))
                            {
                                NoyahSave.Instance.achievementStats.enchant.Add(equipment.item.ID, true);
                                NoyahAchievements.Instance.IncrementProgressStat("enchant", 1);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }

                UISoundDatabase.Instance.enchantSuccess.Play();
                successText.SetActive(true);
                // XP uses the power after the increment.
                Level.Instance.AddXP((int)itemXp.Evaluate(equipment.item.instance.power));
                InventoryNotificator.Instance.NotifyXP((int)itemXp.Evaluate(equipment.item.instance.power));
                this.enchanted?.Invoke(equipment.item.instance.power);
                // At 25 the item leaves the panel: Clear returns both slots, and Show no longer
                // lists stacks of power 25 or more.
                if (equipment.item.instance.power >= 25)
                {
                    Clear();
                }
            }
            else
            {
                // Power 10 drops to ceil(8.5) = 9, and power 20 drops to 17. Power 1 stays at 1.
                equipment.item.instance.power = (int)Mathf.Ceil((float)equipment.item.instance.power * 0.85f);
                UISoundDatabase.Instance.enchantFail.Play();
                failText.SetActive(true);
            }
            foreach (EnchantStone e in stones)
            {
                e.animation.SetActive(value: false);
            }
            stone.button.interactable = true;
            equipment.button.interactable = true;
        }

        public bool IsInsideEquips(Scriptable.Item item)
        {
            return itemTypes.Contains(item.type);
        }

        public bool IsInsideStones(Scriptable.Item item)
        {
            return stones.FirstOrDefault(s => s.item.ID.Equals(item.ID)) != null;
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                if (IsInsideEquips(item.instance.item))
                {
                    // Moves the clicked equipment into the equipment slot through the inventory's
                    // swap.
                    PlayerInventory.Instance.Swap(equipment.item, item);
                }
                else if (IsInsideStones(item.instance.item))
                {
                    PlayerInventory.Instance.Swap(item, this.stone.item);
                }
            }
        }

        public void ReagentsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // Right-clicking a slot sends its stack back to the inventory.
                PlayerInventory.Instance.AddItem(item);
            }
        }

        public float PowerFunction(int p)
        {
            // Computes 0.1·p² + 0.5·p rounded to two decimals, so p = 10 gives 10 + 5 = 15.
            return (float)Math.Round(0.1 * Math.Pow(p, 2.0) + 0.5 * (double)p, 2);
        }

        private void Show()
        {
            if (PlayerInventory.Instance == null) return;

            // num counts the matches and packs them into the front of itemStacks, so itemStacks
            // needs inventorySize entries.
            int num = 0;
            for (int i = 0; i < PlayerInventory.inventorySize; i++)
            {
                ItemStack itemStack = PlayerInventory.Instance.items[i];
                if (!itemStack.IsEmpty && itemStack.instance.power < 25 && InFilter(itemStack.instance.item))
                {
                    itemStacks[num].gameObject.SetActive(value: true);
                    itemStacks[num].item = itemStack;
                    num++;
                }
            }

            // Restore a valid selection when the selected slot has been hidden.
            if (GameMenusController.Instance.currentMenu != null && GameMenusController.Instance.currentMenu.id.Equals("enchant"))
            {
                if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
                {
                    EventSystem.current.SetSelectedGameObject(num == 0 ? equipment.gameObject : itemStacks[0].gameObject);
                }
            }

            // Hides every display slot after the last match.
            for (; num < PlayerInventory.inventorySize; num++)
            {
                itemStacks[num].gameObject.SetActive(value: false);
            }
            if (isEmpty)
            {
                chanceText.text = "--";
                statusGainText.text = "--";
                levelsAtRiskText.text = "--";
                priceText.text = "--";
            }
            else
            {
                // The displayed chance is clamped to 0–100%, while the roll uses the raw value.
                chanceText.text = (Mathf.Clamp(_chance, 0f, 1f) * 100f).ToString("0.##") + "%";
                statusGainText.text = _statusBonusIncrease.ToString("0.##") + "%";
                // Uses the same formula as a failed roll: at power 20 this shows 20 - 17 = 3.
                levelsAtRiskText.text = (equipment.item.instance.power - (int)Mathf.Ceil((float)equipment.item.instance.power * 0.85f)).ToString();
                priceText.text = (price / 100).ToString();
            }
            // Indices 0, 1 and 2 fill the gold, silver and copper labels.
            int[] moneyArray = Wallet.Instance.moneyArray;
            goldItemsText.text = moneyArray[0].ToString();
            silverItemsText.text = moneyArray[1].ToString();
            cooperItemsText.text = moneyArray[2].ToString();
        }

        public void GenericDrop(ItemStack item)
        {
            // A drop onto the list from any source outside itemStacks, such as a slot, returns the
            // dragged stack to the inventory.
            if (!itemStacks.Contains(DragNDrop.Instance.source))
            {
                PlayerInventory.Instance.AddItem(DragNDrop.Instance.source.item);
            }
        }

        public void StoneDrop(ItemStack item)
        {
            // Only stones are accepted here, and they are routed through the right-click logic.
            // EquipDrop does the same for equipment types.
            if (IsInsideStones(DragNDrop.Instance.source.item.instance.item))
            {
                ItemsRightClickBehaviour(DragNDrop.Instance.source.item);
            }
        }

        public void EquipDrop(ItemStack item)
        {
            if (IsInsideEquips(DragNDrop.Instance.source.item.instance.item))
            {
                ItemsRightClickBehaviour(DragNDrop.Instance.source.item);
            }
        }
    }
}
