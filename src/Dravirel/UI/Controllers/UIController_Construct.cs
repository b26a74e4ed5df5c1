/*
 * Drives the construction panel for one building container. Every frame it fills the slot views
 * with the blueprint stacks from the player's inventory. It also shows the destruct and collect
 * controls according to what the current container holds. Right-clicking a blueprint builds it in
 * an empty container, uses up one item and closes the open menu. Start publishes the static
 * instance, hooks the right-click handler to each slot view, and waits in a coroutine for the menu
 * controller so the item tooltip is hidden whenever a menu closes.
 */
using System.Collections.Generic;
using MEC;
using Dravirel.Buildings;
using Dravirel.Inventory;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.UI.Tooltips;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    public class UIController_Construct : MonoBehaviour
    {
        public static UIController_Construct Instance;
        
        public List<UIStack> itemStacks = new List<UIStack>();
        
        public GameObject collect;
        public Image item;
        public TextMeshProUGUI amount;
        public GameObject destruct;
        public Image fill;
        /// <summary>
        /// Container being worked on. An empty token means nothing is built there, which is what
        /// both the panel display and the build guard test.
        /// </summary>
        public BuildingContainer current;

        private void Start()
        {
            Instance = this;
            
            foreach (UIStack stack in itemStacks) stack.RightClicked.AddListener(ItemsRightClickBehaviour);
            Timing.RunCoroutine(Load());
        }

        /// <summary>
        /// The MEC coroutine yields 0 to wait one frame at a time until the menu controller has set
        /// its Instance. That controller sets it in its own Start, whose order relative to this one
        /// isn't fixed.
        /// </summary>
        IEnumerator<float> Load()
        {
            while (GameMenusController.Instance == null) yield return 0f;
            GameMenusController.Instance.uiClosed += s =>
            {
                Tooltip_Item.Instance.Hide();
            };
        }
        
        private void Update()
        {
            Show();
        }

        void Show()
        {
            if (PlayerInventory.Instance == null) return;
            
            // i counts the filled views, so blueprints are packed from view 0 wherever they sit in
            // the inventory. For example, blueprints at inventory slots 3 and 7 fill views 0 and
            // 1.
            int i = 0;

            for (int y = 0; y < PlayerInventory.inventorySize; y++)
            {
                ItemStack stack = PlayerInventory.Instance.items[y];
                if (stack.IsEmpty) continue;
                
                if (!stack.instance.item.isBlueprint) continue;
                itemStacks[i].gameObject.SetActive(true);
                itemStacks[i].item = stack;
                i++;
            }

            // Hides every view past the last blueprint. itemStacks needs at least inventorySize
            // entries, or this indexing runs out of range.
            for (; i < PlayerInventory.inventorySize; i++)
                itemStacks[i].gameObject.SetActive(false);

            // Both controls are reset every frame. Destruct comes back for any built container,
            // and collect only for an extractor, along with its stored amount and item sprite.
            destruct.SetActive(false);
            collect.SetActive(false);
            
            if (current != null && !current.token.Equals(string.Empty))
            {
                destruct.SetActive(true);
                if (current.currentBuilding is Extractor extractor)
                {
                    collect.SetActive(true);
                    amount.text = extractor.currentAmount.ToString();
                    item.sprite = extractor.Item.sprite;
                }
            }
        }

        /// <summary>
        /// Builds only when the stack holds a blueprint and the container exists with an empty
        /// token; every other case returns without change.
        /// </summary>
        public void ItemsRightClickBehaviour(ItemStack item)
        {
            if (item.IsEmpty) return;
            if (!item.instance.item.isBlueprint) return;
            if (current == null) return;
            if (!current.token.Equals(string.Empty)) return;
            // The blueprint's buildID picks what is built, and one item is removed from the stack
            // after the Build call.
            current.Build(item.instance.item.buildID);
            item.Remove(1);
            GameMenusController.Instance.Disable(GameMenusController.Instance.currentMenu);
        }
    }
}
