/*
 * Shows one talent's icon, level and availability, and fills a shared detail panel with its name,
 * description, levels, point cost, and mana cost and cooldown for skills while it is selected.
 * Right-click spends a point through TalentManager, then plays the controller's point sound on
 * success or an error sound and chat message on failure.
 */
using TordeVel.Internationalization;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Dravirel.UI.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Visualizers{
    public class Visualizer_Talent : MonoBehaviour {
        [Range(1, 8)]
        public int id;
        public Image icon;
        public TextMeshProUGUI level;
        public GameObject locked;
        
        public Image geralIcon;
        public TextMeshProUGUI name;
        public TextMeshProUGUI lockStatus;
        public TextMeshProUGUI manaCost;
        public TextMeshProUGUI cooldown;
        public TextMeshProUGUI description;
        public TextMeshProUGUI geralLevel;
        public TextMeshProUGUI geralNextLevel;
        public TextMeshProUGUI pointCost;
        public TextMeshProUGUI talentData;

        /// <summary>
        /// Set through Init; Update draws nothing until it is assigned.
        /// </summary>
        public Talent talent;

        /// <summary>
        /// Set by the UI selection events. Only the selected visualizer writes to the shared detail
        /// fields.
        /// </summary>
        public bool selected;
        /// <summary>
        /// Must be assigned before a right-click succeeds, because its PointSound is called then.
        /// </summary>
        [HideInInspector] public UIController_Talents controller;
        Color c;

        public void Init(Talent talent){
            this.talent = talent;
        }

        public void OnSelected(){
            selected = true;
        }
        public void OnDeselect(){
            selected = false;
        }
        public void OnRightClick(){
            // AddPoint reports whether a point was spent, and only failure reaches the sound and
            // message below.
            if(TalentManager.Instance.AddPoint(talent)){
                controller.PointSound();
                return;
            }
            UISoundDatabase.Instance.uiError.Play();
            // The English text is the fallback when no localized string exists.
            Chat.Instance.WriteText(InternationalizationManager.GetString("no-talent-points", 0, "You have no talent points"), true);
        }

        void Update() {
            if(talent == null) return;
            icon.sprite = talent.icon;
            level.text = talent.currentLevel.ToString();
            if(talent.isAvailable) {locked.SetActive(false); lockStatus.text = InternationalizationManager.GetString("available", 0, "Available");}
            else {locked.SetActive(true); lockStatus.text = InternationalizationManager.GetString("unavailable", 0, "Unavailable");}
            
            if(selected){
                geralIcon.sprite = talent.icon;
                name.text = InternationalizationManager.GetString(talent.name);    
                // Placeholders for talents that are not skills; the ISkill branch below replaces
                // them.
                manaCost.text = "--";
                cooldown.text = "--";    
                description.text = talent.NormalDescription();
                geralLevel.text = $"{InternationalizationManager.GetString("level", 0, "Level")} {talent.currentLevel}";
                geralNextLevel.text = $"{InternationalizationManager.GetString("level", 0, "Level")} {talent.currentLevel + 1}";
                // The point cost is ceil((currentLevel + 1) / 3): at level 4 that is ceil(5 / 3) =
                // 2.
                if(TalentManager.Instance.currentPoints < Mathf.CeilToInt((talent.currentLevel + 1) / 3f)){
                    // The color tags are TextMeshPro rich text; left unclosed, they colour the
                    // rest of the string.
                    pointCost.text = $"<color=#FF0000>{InternationalizationManager.GetString("cost")}: {talent.currentLevel + 1}";
                } else{
                    pointCost.text = $"{InternationalizationManager.GetString("cost")}: <color=#43B441>{talent.currentLevel + 1}";
                }
                pointCost.text = $"{InternationalizationManager.GetString("cost")}: <color=#43B441>{Mathf.CeilToInt((talent.currentLevel + 1) / 3f)}";
                
                talentData.text = talent.ToString();
                if(talent is ISkill skill){
                    // The cost turns red when it is higher than the player's maximum mana, not
                    // current mana.
                    if(Mana.Instance.Max < skill.manaCost){
                        manaCost.text = $"<color=#FF0000>{(int)skill.manaCost}";    
                    }else{
                        manaCost.text = ((int)skill.manaCost).ToString();    
                    }
                    // Shows at most one decimal: 1.5 shows as 1.5 and 3 shows as 3.
                    cooldown.text = skill.cooldown.ToString("0.#");
                }
                // A maximized talent has no next level, so both fields show dashes.
                if(talent.Maximized) {
                    geralNextLevel.text = "--";
                    pointCost.text = "--";
                }
            }
        }
    }
}
