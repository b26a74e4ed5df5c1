/*
 * Formats a duration given in seconds into the text component on the same object.
 */
using TMPro;
using UnityEngine;

namespace Dravirel.UI.Crafting
{
    public class CraftTimer : MonoBehaviour
    {
        private TextMeshProUGUI _text;

        private void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        public void UpdateTimer(int value)
        {
            // Values up to 60 show seconds, so 60 gives "60s". Above that, integer division drops
            // the remainder, so 119 gives "1m" and 150 gives "2m".
            if (value <= 60)
                _text.text = value.ToString() + "s";
            else
                _text.text = (value / 60).ToString() + "m";
        }
    }
}
