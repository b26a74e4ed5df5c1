/*
 * Displays one item of a chest's loot in a grid cell and moves it into the player's inventory when
 * grabbed. LoadItem fills in the icon, amount text and rarity overlay. UnloadItem clears them. In
 * grab mode, a non-master player also asks the master to blank the loot entry, and the item is
 * then taken out of the loot and added to the inventory.
 */
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Items;
using Dravirel.Treasures.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI
{
    public class ItemSlot : MonoBehaviour
    {
        public ItemCollection item;
        /// <summary>
        /// Stays true until LoadItem runs; AllItemsOnGridGrabber skips slots while it is set.
        /// </summary>
        public bool isEmpty = true;
        public bool equipmentSlot = false;

        [Header("Components")]
        public GameObject itemImage;
        public GameObject itemAmount;
        public GameObject itemRaritiesContainer;

        private Image _itemImageComponent;
        private Text _textComponent;
        private IUIImageLoader _imageLoader;
        private IUITextLoader _textLoader;
		private ItemRarityOverlaySelector _raritySelector;

        private GrabItemOnChestSync _grabItemSync;

		[SerializeField]
		private ChestUIController _chestUIController;
		public Dravirel.Inventory.Inventory _inventory;
		private InventoryManipulator _inventoryManipulator;

        /// <summary>
        /// Needs objects tagged LootSynchronizers and Inventory, and expects the ChestUIController
        /// two levels up in the hierarchy, since grabbing reads the chest identity from it.
        /// </summary>
        private void Awake()
        {
            _itemImageComponent = itemImage.GetComponent<UnityEngine.UI.Image>();
            _textComponent = itemAmount.GetComponent<Text>();
            _imageLoader = new ItemSlotImageLoader();
            _textLoader = new ItemSlotTextLoader();
			_raritySelector = new ItemRarityOverlaySelector(itemRaritiesContainer);
			_grabItemSync = GameObject.FindGameObjectWithTag("LootSynchronizers").GetComponent<GrabItemOnChestSync>();
            _chestUIController = this.transform.parent.parent.gameObject.GetComponent<ChestUIController>();
			_inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Dravirel.Inventory.Inventory>();
			_inventoryManipulator = GameObject.FindGameObjectWithTag("Inventory").GetComponent<InventoryManipulator>();
		}

        public void LoadItem(ItemCollection item)
        {
            this.item = item;
            // The slot is marked filled even when the item or its inner item is null; in that case
            // nothing is displayed.
            this.isEmpty = false;

            if(item != null && item.item != null)
            {
				_imageLoader.LoadImageOnComponent(_itemImageComponent, item.item.icon);
            	_textLoader.LoadTextOnComponent(_textComponent, item.amount.ToString());
				_raritySelector.SelectRarity(item.item.rarity);
			}
        }

        public void UnloadItem(bool isGrabbing = false)
        {
            if (this.item != null)
            {
                // An entry with no inner item is cleared from the slot without touching the loot
                // or the inventory.
                if (this.item.item != null)
                {
                    this._imageLoader.UnloadImageOnComponent(this._itemImageComponent);
                    this._textLoader.UnloadTextOnComponent(this._textComponent);
                    this._raritySelector.UnloadRarity();

                    if (isGrabbing)
                    {
                        if (!Photon.Pun.PhotonNetwork.IsMasterClient)
                        {
                            _grabItemSync.RemoveItemFromChest(this._chestUIController.identity, this.item.indexOnLoot);
                        }
                        // This local item hides the field and holds what UnloadFromLoot returned.
                        ItemCollection item = this.item.UnloadFromLoot();
                        this._inventoryManipulator.AddItem(item.item, item.amount);
                    }
                }
                this.item = null;
            }
            
            // Runs whether or not an item was present, so the slot always ends empty.
            this.isEmpty = true;
        }
    }
}
