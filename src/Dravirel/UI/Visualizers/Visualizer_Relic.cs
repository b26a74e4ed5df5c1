/*
 * Shows a relic's icon and a count that follows relic.Amount every frame once SetRelic has run.
 */
using Dravirel.Relics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Relic : MonoBehaviour {
        public Image sprite;
        public TextMeshProUGUI amount;
        public RelicInstance relic;
        
        void Update() {
            // Only the amount is refreshed here; the icon is set once in SetRelic.
            if(relic != null) amount.text = relic.Amount.ToString();
        }
        public void SetRelic(RelicInstance source){
            relic = source;
            sprite.sprite = source.icon;
            amount.text = source.Amount.ToString();
        }
    }
}
