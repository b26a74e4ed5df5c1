/*
 * Opens the shared Doozy popup named Keyboard with a given title and reads back what was typed.
 * ShowPopup takes the popup's first label as the input field and its second as the title, and
 * points its VirtualKeyboard at refered. GetInputText fails before the first ShowPopup.
 */
using TMPro;
using UnityEngine;

namespace Project.Testing.Scenes.DoozyUI.Rooms.VirtualKeyboard
{
    public class KeyboardPopUp : MonoBehaviour
    {        
        TMP_InputField input;
        TextMeshProUGUI title;
        Doozy.Engine.UI.UIPopup popup;
        public TMP_InputField refered;

        public void ShowPopup(string title) {
            popup = Doozy.Engine.UI.UIPopup.GetPopup("Keyboard");
            input = popup.Data.Labels[0].GetComponent<TMP_InputField>();
            this.title = popup.Data.Labels[1].GetComponent<TextMeshProUGUI>();
            this.title.text = title;
            popup.gameObject.GetComponent<global::Dravirel.UI.Structures.VirtualKeyboard>().refered = refered;
            popup.Show(false);
        }
                
        public string GetInputText() {
            return input.text;
        }
    }
}
