/*
 * Shows one world entry with its name, localized day and corruption against a maximum of 5000,
 * plus a fill bar. Click and long-click events pass along the WorldState given to Set.
 */
using Dravirel.Framework;
using Dravirel.RPG;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using TordeVel.Internationalization;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    public class WorldAction : UnityEvent<WorldState> { }
    
    public class Visualizer_World : MonoBehaviour {
        public TextMeshProUGUI nameTxt;
        public TextMeshProUGUI dayTxt;
        public TextMeshProUGUI corruptionTxt;
        public Image fill;
        private WorldState _world;
        public WorldAction Clicked = new WorldAction();
        public WorldAction LongClicked = new WorldAction();

        public void Set(string name, int day, float corruption, WorldState state) {
            nameTxt.text = name;
            dayTxt.text = $"{InternationalizationManager.GetString("day")} {day}";
            // The maximum is fixed in the text, and the value is cut toward zero: 1234.7 shows as
            // 1234/5000.
            corruptionTxt.text = $"{(int)corruption}/5000";
            // The bar uses the same scale as the text: 2500 gives a fill of 0.5.
            fill.fillAmount = corruption / 5000f;
            _world = state;
        }

        /// <summary>
        /// Passes null if Set has not been called yet.
        /// </summary>
        public void ClickedInvoker() => Clicked.Invoke(_world);
        public void LongClickInvoker() => LongClicked.Invoke(_world);
    }
}
