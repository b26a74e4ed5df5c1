/*
 * Binds a text label to a named string property. Start looks up a Context by name in
 * ContextHolder.map and reads the public field named by Property through reflection as a
 * BindProperty<string>. It then shows the field's current value and, when observeChanges is set,
 * follows its OnDataChange. Any failure to find or cast the binding shows "Non binded" instead.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TordeVel.DataBinding.UI {
    public class TextBinder : MonoBehaviour {
        public string Context;
        public string Property;
        public TextMeshProUGUI _text;
        public Text _legacyText;

        [Header("Color")] public bool useColor;
        public string color;
        
        [Header("If is Local context")]
        public bool                       isLocalContext;
        public ILocalContext localContext;

        private BindProperty<string> _bind = new();

        public bool isTextMesh = true;
        public bool observeChanges = true;

        public void Start() {
            // The component is fetched from this object, overwriting anything assigned in the
            // inspector. isTextMesh picks which of the two is used here and in OnTextUpdate.
            if (isTextMesh) {
                _text = GetComponent<TextMeshProUGUI>();
            }
            else {
                _legacyText = GetComponent<Text>();    
            }
            

            if (ContextHolder.map.ContainsKey(Context)) {
                Context ctx = ContextHolder.map[Context];

                try {
                    // A missing field yields null, which makes the next use of _bind throw; a
                    // field of another type fails the cast. Both cases land in the catch.
                    _bind = (BindProperty<string>) ctx.GetType().GetField(Property)?.GetValue(ctx);

                    if (observeChanges) {
                        _bind.OnDataChange += OnTextUpdate;
                    }
                    
                    OnTextUpdate(_bind.Data);
                }
                catch (Exception) {
                    OnTextUpdate("Non binded");
                }
            }
            else {
                OnTextUpdate("Non binded");
            }
        }

        public void OnTextUpdate(string text) {
            if (isTextMesh) {
                // With useColor the text is wrapped in a rich-text tag: color "#FF0000" and text
                // "12" give "<color=#FF0000>12</color>".
                _text.text = useColor ? $"<color={color}>{text}</color>" : text;
            }
            else {
                _legacyText.text = useColor ? $"<color={color}>{text}</color>" : text;    
            }
        }
    }
}
