// Stand-in for Unity UI's Selectable and Navigation: interactable flags, selection through the EventSystem, explicit neighbours.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color pressedColor { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f)
        };
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        bool isInteractable = true;

        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        Graphic graphic;

        /// <summary>The graphic the selectable tints; when none was set, the one on its own object, as the editor sets it.</summary>
        public Graphic targetGraphic { get => graphic ?? (graphic = GetComponent<Graphic>()); set => graphic = value; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        /// <summary>
        /// Unity's setter also refreshes the tint state and clears the selection when the selected
        /// object becomes non-interactable; this one only stores the flag.
        /// </summary>
        public bool interactable { get => isInteractable; set => isInteractable = value; }

        /// <summary>Interactable when its own flag is set and no parent CanvasGroup forbids it.</summary>
        public virtual bool IsInteractable()
        {
            if (!isInteractable) return false;
            // Unity stops climbing at a CanvasGroup whose ignoreParentGroups is set; this loop
            // checks the CanvasGroup on every ancestor up to the root.
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.currentSelectedGameObject == gameObject) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }
}
