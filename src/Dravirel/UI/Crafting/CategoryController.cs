/*
 * A category button in the crafting panel that toggles its own pressed look and reports to the
 * CategoriesSelector on its parent. Selecting applies the styling, hands control to the selector,
 * which deselects the previous button, and then focuses the first item slot of the grid.
 * Deselecting restores the cached colors and sprite. When this button was the active category,
 * deselecting also clears the selector, grid, descriptor and ingredient state.
 */
using Dravirel.Crafting;
using Dravirel.Scriptable.Categories;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class CategoryController : MonoBehaviour
    {
        [Header("Status")]
        public bool selected = false;

        [Header("Styling")]
        public Button button;
        public Image icon;
        public TMPro.TextMeshProUGUI title;

        private Color buttonColor;
        private Color buttonPressedColor;

        private Color titleColor;
        public Color titlePressedColor;

        [Header("OnSelected")]
        public GameObject selectedBorder;
        private Image _selectedBorderComponent;
        public Sprite selectedSprite;
        private Sprite _defaultSelectedSprite;

        [Header("Components")]
        private CategoriesSelector _selector;
        public Category category;
        public ItemGridItemSlotProvider slotProvider;
        public IngredientsPopulator ingredientsPopulator;

        /// <summary>
        /// Caches the normal and pressed button colors, the title color and the border's default
        /// sprite before anything changes them, so OnDeselect can restore them. The parent must
        /// hold a CategoriesSelector and selectedBorder must have an Image.
        /// </summary>
        private void Awake()
        {
            button = GetComponent<Button>();
            buttonColor = button.colors.normalColor;
            buttonPressedColor = button.colors.pressedColor;
            titleColor = title.color;

            _selector = transform.parent.gameObject.GetComponent<CategoriesSelector>();

            _selectedBorderComponent = selectedBorder.GetComponent<Image>();
            _defaultSelectedSprite = _selectedBorderComponent.sprite;
        }

        /// <summary>
        /// Works as a toggle: a selected button deselects, and any other button selects.
        /// </summary>
        public void DefineSelection()
        {

            if (selected)
            {
                OnDeselect();

                return;
            }

            OnSelect();
        }

        public void OnSelect()
        {
            selected = true;
            button.image.color = buttonPressedColor;
            icon.color = buttonPressedColor;
            title.color = titlePressedColor;
            _selectedBorderComponent.sprite = selectedSprite;
            selectedBorder.SetActive(true);

            // This must run after selected is set and before the grid focus below. The selector
            // deselects the previous controller, whose OnDeselect sets the grid's currentSelected
            // to null, so focusing first would be undone.
            _selector.SetAsSelected(this);

            // Needs at least one item slot. Slot 0 becomes both the grid's current selection and
            // the EventSystem's selected object.
            _selector.gridStateHolder.currentSelected = _selector.slotProvider.itemSlots[0].gameObject;
            _selector.eventSystem.SetSelectedGameObject(_selector.gridStateHolder.currentSelected);
        }

        public void OnDeselect()
        {
            slotProvider.ResetSlots();
            selected = false;
            button.image.color = buttonColor;
            icon.color = buttonColor;
            title.color = titleColor;

            _selectedBorderComponent.sprite = _defaultSelectedSprite;
            selectedBorder.SetActive(false);

            // Only the active category clears the shared state, so deselecting an inactive button
            // leaves it alone. Setting ingredientsPopulator.currentSelected to null makes its next
            // LateUpdate treat any non-null selection as new.
            if (_selector.selected == this)
            {
                _selector.selected = null;
                _selector.categoryNameText.text = "";
                _selector.gridStateHolder.currentSelected = null;
                _selector.descriptor.Unload();
                _selector.gridStateHolder.selected = null;
                ingredientsPopulator.currentSelected = null;
            }

        }
    }
}
