/*
 * Shows one hero entry in a list: the hero's picture and name object, the localized level and the
 * corruption value. Click and long-click events pass along the CharacterState given to Set.
 */
using System.Collections.Generic;
using Dravirel.Framework;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using TordeVel.Internationalization;

namespace Dravirel.UI.Visualizers{
    /// <summary>
    /// Unity event that carries the CharacterState of the clicked entry.
    /// </summary>
    public class CharacterAction : UnityEvent<CharacterState> { }
    
    public class Visualizer_Hero : MonoBehaviour {
        public List<GameObject> heroImages = new List<GameObject>();
        public List<GameObject> heroName = new List<GameObject>();
        public TextMeshProUGUI nameTxt;
        public TextMeshProUGUI levelTxt;
        public TextMeshProUGUI corruptionTxt;
        private CharacterState _character;
        public CharacterAction Clicked = new CharacterAction();
        public CharacterAction LongClicked = new CharacterAction();
        float timeHolding = 5;
        float counter;

        public void Set(SelectedCharacter.Characters hero, string name, int level, float corruption, CharacterState state) {
            // The enum value is used as an index, so both lists must follow the enum's order. Set
            // only switches the chosen hero on and never turns the others off.
            heroImages[(int)hero].SetActive(true);
            heroName[(int)hero].SetActive(true);
            nameTxt.text = name;
            // The localized label and the number are joined with no space between them.
            levelTxt.text = $"{InternationalizationManager.GetString("level")}{level}";
            // Corruption is cut toward zero: 12.9 shows as 12.
            corruptionTxt.text = $"{(int)corruption}";
            _character = state;
        }

        /// <summary>
        /// Passes null if Set has not been called yet.
        /// </summary>
        public void ClickedInvoker() => Clicked.Invoke(_character);
        public void LongClickInvoker() => LongClicked.Invoke(_character);
    }
}
