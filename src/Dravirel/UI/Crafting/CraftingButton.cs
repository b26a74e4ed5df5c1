/*
 * Enables the craft button and restores its cached text color while the recipe grid has a selected
 * slot, and otherwise disables the button and uses disabledColor. The check repeats in every
 * LateUpdate, after the frame's Update calls, so it follows selection changes made earlier in the
 * same frame.
 */
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Crafting
{
    public class CraftingButton : MonoBehaviour
    {
        public RecipeGridStateHolder _grid;

        private Button _button;

        [Header("Text")]
        public TextMeshProUGUI text;
        public Color disabledColor;
        private Color _defaultColor;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _defaultColor = text.color;
        }

        private void LateUpdate()
        {
            if (_grid.selected != null)
            {
                _button.interactable = true;
                text.color = _defaultColor;
            }
            else
            {
                _button.interactable = false;
                text.color = disabledColor;
            }
        }
    }
}
