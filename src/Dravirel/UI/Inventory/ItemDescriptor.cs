/*
 * Detail panel for one item: a preview slot plus name, type, rarity and description labels.
 * LateUpdate watches the grid's selection and loads the selected slot's item only when the
 * selection changes, and InventoryGridStateHolder also calls Load directly when a slot is
 * selected. Plain labels go through InventoryDescriptorTextLoader and the rarity label through
 * InventoryRarityTextLoader, both created in Awake.
 */
using TordeVel.Internationalization;
using Dravirel.Item;
using Dravirel.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Inventory
{
    public class ItemDescriptor : MonoBehaviour
    {
        public ItemCollection item;
        public ItemSlot itemSlot;
        public Text itemName;
        public Text itemType;
        public Text itemRarity;
        public Text itemDescription;

        public ItemGridStateHolder itemGrid;

        public GameObject currentSelected;

        public IUITextLoader _textLoader;

        public IUITextLoader _rarityTextLoader;

        private void Awake()
        {
            this._textLoader = new InventoryDescriptorTextLoader();
            this._rarityTextLoader = new InventoryRarityTextLoader();
        }

        private void LateUpdate()
        {
            if (itemGrid == null)
            {
                return;
            }

            if (itemGrid.currentSelected == null)
            {
                return;
            }

            // Comparing with the cached object makes the reload happen once per selection change
            // instead of every frame.
            if (currentSelected != null)
            {
                if (currentSelected == itemGrid.currentSelected)
                {
                    return;
                }
            }

            // The cache is updated before the ItemSlot check, so a selected object without one is
            // not looked at again until the selection changes.
            currentSelected = itemGrid.currentSelected;

            ItemSlot itemSlot = itemGrid.currentSelected.GetComponent<ItemSlot>();

            if (itemSlot == null)
            {
                return;
            }


            Load(itemSlot.item);

        }

        public void Load(ItemCollection item)
        {
            this.item = item;

            // A null collection, or one with no item, clears the preview and hides every label,
            // the same as Unload.
            if (item != null && item.item != null)
            {
                itemSlot.LoadItem(this.item);
                _textLoader.LoadTextOnComponent(itemName, item.item.name);
                _rarityTextLoader.LoadTextOnComponent(itemRarity, item.item.rarity.ToString());
                _textLoader.LoadTextOnComponent(itemType, item.item.type.ToString());
                _textLoader.LoadTextOnComponent(itemDescription, item.item.description);
            }

            else
            {
                itemSlot.UnloadItem(false);
                _textLoader.UnloadTextOnComponent(itemName);
                _textLoader.UnloadTextOnComponent(itemType);
                _textLoader.UnloadTextOnComponent(itemDescription);
                _rarityTextLoader.UnloadTextOnComponent(itemRarity);
            }
        }

        public void Unload()
        {
            itemSlot.UnloadItem(false);
            _textLoader.UnloadTextOnComponent(itemName);
            _textLoader.UnloadTextOnComponent(itemType);
            _textLoader.UnloadTextOnComponent(itemDescription);
            _rarityTextLoader.UnloadTextOnComponent(itemRarity);
        }
    }
}
