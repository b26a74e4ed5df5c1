/*
 * Runs a refine panel that raises one equipment item's rarity by one step, with a success chance
 * built from reagent items in the input slots. Every frame, Show copies the qualifying player
 * inventory stacks into itemStacks and refreshes the chance, price and wallet texts. Right clicks
 * and drops send items into the output slot or the first free input slot through
 * PlayerInventory.Swap. Refine checks the wallet and starts EnchantingCorroutine, which waits,
 * charges, calls Remove(1) on each input stack, rolls and saves. Clear, hooked to the menu's
 * uiClosed event once GameMenusController exists, stops that coroutine and hands the output and
 * inputs back to PlayerInventory.AddItem.
 */
using MEC;
using Dravirel.Economy;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using Inventory;
    using TordeVel.Internationalization;

    public class UIController_Refine : MonoBehaviour
    {
        public static UIController_Refine Instance;

        public event Action<int> refined;

        public UIStack outputStack;
        public List<UIStack> itemStacks = new List<UIStack>();
        public List<UIStack> inputStacks = new List<UIStack>();
        public TMPro.TextMeshProUGUI chanceText;
        public TMPro.TextMeshProUGUI priceText;
        public GameObject successText;
        public GameObject failText;
        public Button refineButton;
        public TMPro.TextMeshProUGUI goldItemsText;
        public TMPro.TextMeshProUGUI silverItemsText;
        public TMPro.TextMeshProUGUI cooperItemsText;
        public Saver saver;
        public List<Image> animations = new List<Image>();
        public List<Color> colors = new List<Color>();
        public float tierFactor = 0.33f;
        public float rarityFactor = 0.25f;
        public List<ItemType> itemTypes;
        CoroutineHandle _process = new CoroutineHandle();

        bool InFilter(ItemInstance instance)
        {
            // With no output item, only the configured equipment types pass. Once an output item
            // is set, a candidate must also have at least that item's rarity. Show adds its own
            // check that excludes rarity 5.
            return isEmpty ? IsInsideEquips(instance.item) : IsInsideRarity(instance) && IsInsideEquips(instance.item);
        }


        bool isEmpty
        {
            get { return outputStack.item.IsEmpty; }
        }

        int price
        {
            get
            {
                // Cost grows with the output item's rarity: rarity 2 gives 20000, which Show
                // displays as 20000 / 100 = 200 using integer division.
                if (!isEmpty)
                    return 10000 * (int)outputStack.item.instance.rarity;
                else
                {
                    return 0;
                }
            }
        }


        void Start()
        {
            foreach (UIStack stack in itemStacks)
            {
                stack.RightClicked.AddListener(this.ItemsRightClickBehaviour);
                stack.OnRelease.AddListener(GenericDrop);
            }

            foreach (UIStack stack in inputStacks)
            {
                stack.RightClicked.AddListener(this.ReagentsRightClickBehaviour);
                stack.OnRelease.AddListener(EquipDrop);
            }

            outputStack.RightClicked.AddListener(this.ReagentsRightClickBehaviour);
            outputStack.OnRelease.AddListener(EquipDrop);

            refineButton.onClick.AddListener(this.Refine);

            Timing.RunCoroutine(Load());
            Instance = this;
        }

        IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null)
            {
                // Polls once per frame, because the menu controller may be created after this
                // component starts.
                yield return 0f;
            }

            // The closed menu's id is ignored, so closing any UI empties this panel.
            GameMenusController.Instance.uiClosed += delegate(string s) { Clear(); };
        }

        public void Clear()
        {
            this.successText.SetActive(false);
            this.failText.SetActive(false);

            // Stopping the coroutine first keeps a pending refine from charging money or consuming
            // reagents after the items have been handed back.
            Timing.KillCoroutines(_process);
            this.EndRefine();
            PlayerInventory.Instance.AddItem(outputStack.item);

            foreach (UIStack stack in inputStacks)
            {
                PlayerInventory.Instance.AddItem(stack.item);
            }
        }

        void Update()
        {
            // Rebuilding the list every frame keeps it in step with inventory changes made
            // anywhere else.
            Show();
        }

        public void Refine()
        {
            // Rejected with an error sound while a refine is running or when no output item is
            // set; the price is only checked after that.
            if (!_process.IsRunning && !isEmpty)
            {
                if (Wallet.Instance.money >= price)
                {
                    this.successText.SetActive(false);
                    this.failText.SetActive(false);
                    _process = Timing.RunCoroutine(EnchantingCorroutine());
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

        public IEnumerator<float> EnchantingCorroutine()
        {
            UISoundDatabase.Instance.enchanting.Play();

            this.InitRefine();

            yield return Timing.WaitForSeconds(2.4f);

            // The chance is read after the delay, so it reflects the inputs present at that
            // moment. It must also come before the reagents are removed below, or their
            // contribution would already be gone.
            float chance = this.Chance();
            Wallet.Instance.RemoveMoney(price);
            foreach (var stack in inputStacks)
            {
                stack.item.Remove(1);
            }

            // The chance is scaled to a 0–100 value, so 0.45 becomes 45. Chance is not clamped
            // here, so a value above 1 passes more than 100.
            bool success = PXDice.GiveMe(chance * 100f);

            if (success)
            {
                UISoundDatabase.Instance.enchantSuccess.Play();
                this.successText.SetActive(true);
                // Listeners receive the rarity from before the upgrade.
                refined?.Invoke((int)outputStack.item.instance.rarity);
                // Steps the rarity up by one, clamped to 0–5; for example, 3 becomes 4.
                outputStack.item.instance.rarity = (Dravirel.Item.Rarity)Mathf.Clamp(1 + (int)outputStack.item.instance.rarity, 0, 5);
                // At rarity 4 or higher the panel is emptied, which matches the right-click rule
                // that only items below rarity 4 may enter the output slot.
                if ((int)outputStack.item.instance.rarity >= 4)
                {
                    this.Clear();
                }
            }
            else
            {
                UISoundDatabase.Instance.enchantFail.Play();
                this.failText.SetActive(true);
            }

            // Saves after both success and failure, because money and reagents were spent either
            // way.
            saver.Save();

            this.EndRefine();
        }

        public void InitRefine()
        {
            UISoundDatabase.Instance.enchanting.Play();
            this.outputStack.button.interactable = false;
            // animations is indexed in parallel with inputStacks, and colors is indexed by rarity
            // value, so both lists need enough entries.
            for (int i = 0; i < inputStacks.Count; i++)
            {
                if (!inputStacks[i].item.IsEmpty)
                {
                    this.animations[i].gameObject.SetActive(true);
                    this.animations[i].color = colors[(int)inputStacks[i].item.instance.rarity];
                }

                inputStacks[i].button.interactable = false;
            }
        }

        public void EndRefine()
        {
            this.outputStack.button.interactable = true;
            for (int i = 0; i < inputStacks.Count; i++)
            {
                this.animations[i].gameObject.SetActive(false);
                inputStacks[i].button.interactable = true;
            }
        }

        public bool IsInsideEquips(Dravirel.Item.Scriptable.Item item)
        {
            return itemTypes.Contains(item.type);
        }


        public bool IsInsideRarity(ItemInstance item)
        {
            // Lets reagents of equal or higher rarity than the item being refined into the list.
            return (int)item.rarity >= (int)outputStack.item.instance.rarity;
        }

        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                // The output slot only takes an item while it is empty and the item is below
                // rarity 4. Every other item goes to an input slot.
                if (this.isEmpty && (int)item.instance.rarity < 4)
                {
                    PlayerInventory.Instance.Swap(outputStack.item, item);
                }

                else
                {
                    PlayerInventory.Instance.Swap(this.GetInputSlot().item, item);
                }
            }
        }

        public void ReagentsRightClickBehaviour(ItemStack item)
        {
            if (!item.IsEmpty)
            {
                PlayerInventory.Instance.AddItem(item);
            }
        }

        public UIStack GetInputSlot()
        {
            UIStack firstSlot = inputStacks.FirstOrDefault(s => s.item.IsEmpty);

            // When every input slot is full, slot 0 is used, and the Swap replaces what it holds.
            return firstSlot != null ? firstSlot : inputStacks[0];
        }

        void Show()
        {
            if (PlayerInventory.Instance == null) return;

            int i = 0;

            // Packs the matching inventory stacks into the front of itemStacks, so itemStacks[i]
            // holds the i-th match. itemStacks needs at least inventorySize entries.
            for (int j = 0; j < PlayerInventory.inventorySize; j++)
            {
                ItemStack item = PlayerInventory.Instance.items[j];
                if (!item.IsEmpty)
                {
                    if ((int)item.instance.rarity < 5 && InFilter(item.instance))
                    {
                        itemStacks[i].gameObject.SetActive(true);
                        itemStacks[i].item = item;
                        i++;
                    }
                }
            }

            if (GameMenusController.Instance.currentMenu != null && GameMenusController.Instance.currentMenu.id.Equals("refine"))
                if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
                {
                    // When the refine menu is open and the selected object has been hidden, focus
                    // moves to the output slot if the list is empty, otherwise to the first list
                    // entry.
                    EventSystem.current.SetSelectedGameObject(i == 0 ? outputStack.gameObject : itemStacks[0].gameObject);
                }

            // Hides the unused list entries left over from a longer previous frame.
            while (i < PlayerInventory.inventorySize)
            {
                itemStacks[i].gameObject.SetActive(false);
                i++;
            }

            if (this.isEmpty)
            {
                this.chanceText.text = "--";
                this.priceText.text = "--";
            }

            else
            {
                // Only the displayed value is clamped, so a raw chance of 1.3 shows as "100%".
                this.chanceText.text = (Mathf.Clamp(this.Chance(), 0f, 1f) * 100f).ToString("0.##") + "%";
                this.priceText.text = (price / 100).ToString();
            }

            // Indices 0, 1 and 2 of moneyArray feed the gold, silver and cooper texts.
            int[] moneyArray = Wallet.Instance.moneyArray;
            this.goldItemsText.text = moneyArray[0].ToString();
            this.silverItemsText.text = moneyArray[1].ToString();
            this.cooperItemsText.text = moneyArray[2].ToString();
        }

        /// <summary>
        /// Each non-empty input adds 0.2 × (1 + tier difference × tierFactor) × (1 + rarity
        /// difference × rarityFactor), with differences taken against the output item. With the
        /// defaults, a reagent one tier higher and of equal rarity adds 0.2 × 1.33 × 1 = 0.266. A
        /// reagent four tiers lower gives 1 − 1.32 &lt; 0 and is skipped. Five equal reagents sum
        /// to 1.0.
        /// </summary>
        public float Chance()
        {
            if (isEmpty)
            {
                return 0f;
            }

            int rarity = (int)outputStack.item.instance.rarity;
            int quality = outputStack.item.instance.item.tier;

            float chance = 0f;
            foreach (var stack in this.inputStacks)
            {
                if (!stack.item.IsEmpty)
                {
                    float scoreWeight = 0.2f * (1f + (stack.item.instance.item.tier - quality) * tierFactor) * (1f + ((int)stack.item.instance.rarity - rarity) * rarityFactor);

                    if (scoreWeight > 0f)
                        chance += scoreWeight;
                }
            }

            return chance;
        }

        public void GenericDrop(ItemStack item)
        {
            // A drop that starts from one of the list's own stacks is ignored. A drag from a panel
            // slot onto the list sends that slot's item back to the inventory.
            if (itemStacks.Contains(DragNDrop.Instance.source))
            {
                return;
            }

            PlayerInventory.Instance.AddItem(DragNDrop.Instance.source.item);
        }

        public void EquipDrop(ItemStack item)
        {
            // The dropped stack comes from DragNDrop's source, not the parameter. It is routed
            // like a right click, so the output-slot and input-slot rules apply.
            if (IsInsideEquips(DragNDrop.Instance.source.item.instance.item))
            {
                this.ItemsRightClickBehaviour(DragNDrop.Instance.source.item);
            }
        }
    }
}
