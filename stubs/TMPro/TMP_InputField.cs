// Stand-in for TextMesh Pro's input field: keeps the text that the player typed and tells its listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        string content = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();

        public string text
        {
            get => content;
            set { var v = value ?? ""; if (v == content) return; content = v; onValueChanged.Invoke(v); }
        }

        internal override void Cloned()
        {
            base.Cloned();
            onEndEdit = new SubmitEvent(); onValueChanged = new OnChangeEvent(); onSelect = new SelectionEvent();
        }

        /// <summary>Selecting the field starts an edit; leaving it ends the edit, as in TextMesh Pro.</summary>
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); onSelect.Invoke(content); }
        public override void OnDeselect(BaseEventData eventData) { base.OnDeselect(eventData); onEndEdit.Invoke(content); }
    }
}
