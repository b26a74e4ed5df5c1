/*
 * Holds the description and amount texts for one corruption source, and can recolour the amount
 * from a fixed HTML colour string.
 */
using UnityEngine;
using TMPro;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_CorruptionSource : MonoBehaviour {
        public TextMeshProUGUI description;
        public TextMeshProUGUI amount;
        
        public void SetSource(){
        }
        
        void SetNegativeColor(){
            Color color;
            ColorUtility.TryParseHtmlString("#43B441", out color);
            amount.color = color;
        }
    }
}
