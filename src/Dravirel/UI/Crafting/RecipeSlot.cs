/*
 * One ingredient entry in the recipe panel, showing an input's icon, its required amount and an
 * inventory amount. IngredientsPopulator calls LoadRecipe with one RecipeInput and unloads every
 * slot before each reload. The image, text and rarity helpers built in Awake do the drawing, while
 * isEmpty and recipe record what the slot holds. The inventory amount has its own text component
 * and uses a RecipeTextLoader that is given this slot.
 */
using Dravirel.Inventory;
using Project.Framework.Crafting;
using DravirelInventory = Dravirel.Inventory.Inventory;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class RecipeSlot : MonoBehaviour
    {
        public bool isEmpty = true;
        public RecipeInput recipe;

        [Header("Components")]
        public GameObject itemImage;
        public GameObject itemAmount;
        public GameObject itemRaritiesContainer;
        public GameObject itemAmountOnInventory;

        private Image _itemImageComponent;
        private Text _textComponent;
        private Text _amountOnInventoryTextComponent;
        private IUIImageLoader _imageLoader;
        private IUITextLoader _textLoader;
        private IUITextLoader _recipeTextLoader;

        private ItemRarityOverlaySelector _raritySelector;

        public DravirelInventory inventory;
        private IItemCounter _itemCounter;

        [Header("Colors")]
        public Color lessColor;
        public Color enoughColor;
        public int amountOnInventory;

        /// <summary>
        /// The child objects must carry an Image and UI Text components as read here. Each slot
        /// creates its own loaders, counter and rarity selector.
        /// </summary>
        private void Awake()
        {
            _itemImageComponent = itemImage.GetComponent<Image>();
            _textComponent = itemAmount.GetComponent<Text>();
            _imageLoader = new ItemSlotImageLoader();
            _textLoader = new ItemSlotTextLoader();
            _raritySelector = new ItemRarityOverlaySelector(itemRaritiesContainer);
            _itemCounter = new InventoryItemCounter();
            _amountOnInventoryTextComponent = itemAmountOnInventory.GetComponent<Text>();
            _recipeTextLoader = new RecipeTextLoader(this);
        }

        /// <summary>
        /// Loading marks the slot filled even when the item is null. In that case no icon or text
        /// is shown.
        /// </summary>
        public void LoadRecipe(RecipeInput recipe)
        {
            this.recipe = recipe;
            isEmpty = false;

            if (recipe.item != null)
            {
                _imageLoader.LoadImageOnComponent(_itemImageComponent, recipe.item.sprite);
                _textLoader.LoadTextOnComponent(_textComponent, recipe.amount.ToString());

                // The inventory amount is set to 0 here and that 0 is passed to the recipe text
                // loader for display. amountOnInventory keeps the same value.
                int amount = 0;
                amountOnInventory = amount;
                _recipeTextLoader.LoadTextOnComponent(_amountOnInventoryTextComponent, amount.ToString());
            }
        }

        /// <summary>
        /// The visuals are cleared only when the stored input has an item, which mirrors
        /// LoadRecipe. isEmpty becomes true either way, and the stored input stays assigned.
        /// </summary>
        public void UnloadRecipe(bool isGrabbing = false)
        {
            if (recipe.item != null)
            {
                _imageLoader.UnloadImageOnComponent(_itemImageComponent);
                _textLoader.UnloadTextOnComponent(_textComponent);
                // Resets the rarity overlay and the inventory amount text along with the icon and
                // the required amount, and sets amountOnInventory back to 0.
                _raritySelector.UnloadRarity();
                _recipeTextLoader.UnloadTextOnComponent(_amountOnInventoryTextComponent);
                amountOnInventory = 0;
            }

            isEmpty = true;
        }
    }
}
