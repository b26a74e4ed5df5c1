/*
 * Draws a perk slot from the assigned Perk on Start and every frame: icon, stack count and at most
 * one rarity marker. With no perk, the slot is blanked.
 */
using System.Collections.Generic;
using Dravirel.Perks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Perk : MonoBehaviour{
        public Image sprite;
        public CanvasGroup fade;
        public TextMeshProUGUI amount;
        public List<GameObject> rarities;
        public Perk perk;
        /// <summary>
        /// Alpha used when a perk is present.
        /// </summary>
        public float maxFade = 1;

        void Start(){
            BuildUI();
        }

        void Update(){
            BuildUI();
        }

        void BuildUI() {
            // Every marker is turned off first, so a rarity change leaves only the new marker on.
            foreach (GameObject r in rarities) r.SetActive(false);
            if(perk == null) {
                sprite.sprite = null;
                fade.alpha = 0;
                amount.text = "";
                return;
            }
            sprite.sprite = perk.icon;
            fade.alpha = maxFade;
            // A count of 1 shows no number.
            amount.text = perk.amount > 1 ? perk.amount.ToString() : "";
            // Common has no marker, and the list is offset by one: a rarity value of 3 turns on
            // rarities[2].
            if(perk.rarity != Dravirel.Item.Rarity.Common) rarities[((int)perk.rarity) - 1].SetActive(true);
        }
    }
}
