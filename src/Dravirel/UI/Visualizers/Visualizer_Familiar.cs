/*
 * Shows one familiar slot each frame: level, equipped markers, a lock marker and half opacity
 * while locked. Right-click equips or unequips it through the FamiliarOwner singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Dravirel.Familiars;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Familiar : MonoBehaviour {
        public FamiliarState familiar;
        public Image image;
        public TextMeshProUGUI level;
        public GameObject equip;
        public GameObject equip2;
        public GameObject locker;
        public CanvasGroup cg;

        /// <summary>
        /// Compares against the single id FamiliarOwner stores, so at most one slot reads as
        /// equipped at a time.
        /// </summary>
        public bool equipped{
            get{
                return FamiliarOwner.Instance.equippedFamiliarId == familiar.id;
            }
        }

        void Start(){
            // Takes the icon once from the prefab's SpriteRenderer, so a later change of familiar
            // keeps the old sprite.
            image.sprite = familiar.prefab.GetComponent<SpriteRenderer>().sprite;
        }

        void Update() {
            level.text = familiar.level.ToString();
            equip.SetActive(equipped);
            equip2.SetActive(equipped);
            locker.SetActive(!familiar.unlocked);
            // Alpha is reset to 1 every frame so that unlocking restores full opacity.
            cg.alpha = 1;
            if (!familiar.unlocked) cg.alpha = 0.5f;
            
        }

        public void RightClicked(){
            // Locked familiars ignore right-clicks.
            if(!familiar.unlocked) return;
            if(equipped) FamiliarOwner.Instance.UnequipFamiliar();
            else FamiliarOwner.Instance.EquipFamiliar(familiar.id);
        }
    }
}
