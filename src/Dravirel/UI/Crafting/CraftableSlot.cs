/*
 * A grid slot that shows a Craftable's output icon and amount. Awake builds the image, text and
 * rarity helpers from the child objects. LoadItem stores the craftable and fills in the icon and
 * amount, and UnloadItem clears them. The isEmpty and info fields record what the slot holds.
 */
using Dravirel.Crafting;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class CraftableSlot : MonoBehaviour
    {
        public bool isEmpty = true;
        public Craftable info;

        [Header("Components")]
        public GameObject itemImage;
        public GameObject itemAmount;

        public GameObject itemRaritiesContainer;
        public Image progress;

        /// <summary>
        /// Both components are cached in Awake from itemImage and itemAmount, which must carry an
        /// Image and a UI Text.
        /// </summary>
        private Image _itemImageComponent;
        private Text _textComponent;
        private IUIImageLoader _imageLoader;
        private IUITextLoader _textLoader;

        private ItemRarityOverlaySelector _raritySelector;

        private void Awake()
        {
            _itemImageComponent = itemImage.GetComponent<Image>();
            _textComponent = itemAmount.GetComponent<Text>();

            _imageLoader = new ItemSlotImageLoader();
            _textLoader = new CraftableSlotTextLoader();
            _raritySelector = new ItemRarityOverlaySelector(itemRaritiesContainer);
        }

        /// <summary>
        /// The slot is marked filled even when craftable is null. The icon and text are loaded only
        /// when there is an output item.
        /// </summary>
        public void LoadItem(Craftable craftable)
        {
            info = craftable;
            isEmpty = false;

            if (craftable != null && craftable.recipe.output.item != null)
            {
                _imageLoader.LoadImageOnComponent(_itemImageComponent, craftable.recipe.output.item.sprite);
                // Loading does not touch the rarity overlay; only UnloadItem resets it.
                _textLoader.LoadTextOnComponent(_textComponent, craftable.amount.ToString());
            }
        }

        public void UnloadItem()
        {
            // With no stored craftable there is nothing to clear, so only isEmpty changes. The
            // visuals are cleared only when the stored craftable had an output item, which matches
            // the case in which LoadItem drew them.
            if (info != null)
            {
                if (info.recipe.output.item != null)
                {
                    _imageLoader.UnloadImageOnComponent(_itemImageComponent);
                    _textLoader.UnloadTextOnComponent(_textComponent);
                    _raritySelector.UnloadRarity();
                }

                info = null;
            }

            // isEmpty becomes true on every path, including for a slot that was already empty.
            isEmpty = true;
        }
    }
}
