// Stand-in for Unity UI's Button, Toggle, Scrollbar, InputField: a click invokes onClick when interactable; a toggle tells its listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        /// <summary>A copy gets its own event: listeners added at run time are not copied, as in Unity.</summary>
        internal override void Cloned() { base.Cloned(); onClick = new ButtonClickedEvent(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool on;

        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        internal override void Cloned() { base.Cloned(); onValueChanged = new ToggleEvent(); }
    }

    public class Scrollbar : Selectable
    {
        float handleSize = 0.2f;
        public float size { get => handleSize; set => handleSize = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        string content = "";
        public string text { get => content; set => content = value ?? ""; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out here: the game's code places its UI itself, so a rebuild has nothing to move.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
