/*
 * Shows a ColdPerk's icon and one rarity marker, rebuilding the display in Start and again on
 * every frame so changes to perk appear without a separate call. RightClickInvoker raises
 * RightClicked with the current perk.
 */
using UnityEngine;
using UnityEngine.UI;
using Dravirel.Perks;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Dravirel.UI.Visualizers
{
    public class Visualizer_ColdPerk : MonoBehaviour
    {
        public Image sprite;
        public List<GameObject> rarities;
        public ColdPerkEvent RightClicked = new ColdPerkEvent();
        public ColdPerk perk;

        // Start is called before the first frame update
        void Start()
        {
            BuildUI();
        }

        // Update is called once per frame
        void Update()
        {
            BuildUI();
        }

        private void BuildUI()
        {
            // All markers are hidden first, so only the one for the current rarity is switched on.
            foreach(GameObject go in rarities)
            {
                go.SetActive(false);
            }

            if (perk.id.Equals(""))
            { 
                sprite.sprite = null;
                return;
            }

            sprite.sprite = perk.icon;

            // Each rarity value maps to the marker one index below it: a rarity cast to 2 turns on
            // rarities[1], and a value of 0 or less shows no marker. The list needs one entry for
            // each positive rarity value.
            if ((int)perk.rarity > 0)
                rarities[((int)perk.rarity) - 1].SetActive(true);
        }

        public void RightClickInvoker()
        {
            RightClicked.Invoke(perk);
        }
    }
}
