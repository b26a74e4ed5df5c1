/*
 * On-screen keyboard that appends to input and, after every edit, copies the whole text into
 * refered so the two match. CapsLock toggles a flag that upper-cases typed characters and relabels
 * every key.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Dravirel.UI.Structures
{
    public class VirtualKeyboard : MonoBehaviour
    {

        public GameObject Keys;

        public TMP_InputField input;
        public TMP_InputField refered;

        bool capsLock = false;

        public void CapsLock()
        {
            capsLock = !capsLock;

            if (capsLock)
            {
                foreach (Transform t in Keys.transform)
                {
                    // Each direct child of Keys must have a child of its own, because GetChild(0)
                    // throws otherwise. Labels are rewritten in place, so turning caps off also
                    // lower-cases any key label that started in upper case.
                    TextMeshProUGUI text = t.GetChild(0).GetComponent<TextMeshProUGUI>();

                    if (text != null)
                    {
                        text.text = text.text.ToUpper();
                    }
                }
            }
            else
            {
                foreach (Transform t in Keys.transform)
                {
                    TextMeshProUGUI text = t.GetChild(0).GetComponent<TextMeshProUGUI>();

                    if (text != null)
                    {
                        text.text = text.text.ToLower();
                    }
                }
            }
        }

        public void Backspace()
        {
            // Empty text returns early, because Remove would otherwise get index -1.
            if (input.text == "") return;

            input.text = input.text.Remove(input.text.Length - 1);
            refered.text = input.text;
        }

        public void Space()
        {
            input.text += " ";
            refered.text = input.text;
        }

        public void Char(string s)
        {
            // ToUpper follows the current culture's casing rules.
            if (capsLock)
                input.text += s.ToUpper();
            else
                input.text += s;

            refered.text = input.text;
        }
    }
}
