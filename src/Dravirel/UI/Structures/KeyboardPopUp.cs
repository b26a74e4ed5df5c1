/*
 * Opens the shared Doozy popup named "Keyboard" and sets its title. It also points the popup's
 * VirtualKeyboard at refered, so typed keys are copied into that field.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;

namespace Dravirel.UI.Structures
{
    public class KeyboardPopUp : MonoBehaviour
    {

        private TMP_InputField input;
        private TextMeshProUGUI title;
        private UIPopup popup;

        public TMP_InputField refered;


        public void ShowPopup(string title)
        {
            popup = UIPopup.GetPopup("Keyboard");
            // The popup's labels must be the input field at index 0 and the title at index 1.
            input = popup.Data.Labels[0].GetComponent<TMP_InputField>();
            this.title = popup.Data.Labels[1].GetComponent<TextMeshProUGUI>();
            this.title.text = title;
            // The keyboard component is Dravirel.UI.Structures.VirtualKeyboard.
            popup.gameObject.GetComponent<global::Dravirel.UI.Structures.VirtualKeyboard>().refered = refered;

            popup.Show(false);

        }

        /// <summary>
        /// Works only after ShowPopup has run, because input is assigned there.
        /// </summary>
        public string GetInputText() { return input.text; }
    }
}
