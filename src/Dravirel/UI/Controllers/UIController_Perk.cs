/*
 * Runs a perk screen with three parts: a grid mirroring the perks the player owns, a row of perk
 * offers bought with points, and an info panel for the selected perk widget. Start fills the owned
 * grid from perkGrid's children, hooks each offer's right click to OnGetPerk, and starts a
 * coroutine that fills the offers once PerkDatabase exists. Every frame, Update refreshes the
 * owned grid from Relics.Instance.perks and redraws the panel and the point count. OnGetPerk
 * spends one point per perk. ResetPoints removes all owned perks and sets the points to the
 * level's current value.
 */
using System.Collections.Generic;
using System.Linq;
using TordeVel.Internationalization;
using MEC;
using Dravirel.Perks;
using Dravirel.RPG;
using Dravirel.Relics;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using RPG = Dravirel.RPG;
    public class UIController_Perk : MonoBehaviour
    {
        /// <summary>
        /// Set in Start, so it stays null until this component has started.
        /// </summary>
        public static UIController_Perk Instance;
        public GameObject perkGrid;

        public UnityEngine.UI.Image perkSprite;
        public CanvasGroup perkFade;
        public TextMeshProUGUI perkName;
        public TextMeshProUGUI perkRarity;
        
        public TextMeshProUGUI perkDescription;
        public TextMeshProUGUI currentPoints;
        
        public List<Visualizer_ColdPerk> getPerks = new List<Visualizer_ColdPerk>();
        public List<Visualizer_Perk> myPerks = new List<Visualizer_Perk>();
        
        private void Start()
        {
            Instance = this;
            for (int i = 0; i < perkGrid.transform.childCount; i++)
            {
                myPerks.Add(perkGrid.transform.GetChild(i).GetComponent<Visualizer_Perk>());
            }

            foreach (var p in getPerks)
            {
                p.RightClicked.AddListener(OnGetPerk);
            }
            
            Timing.RunCoroutine(Load());
            
        }

        /// <summary>
        /// Uses MEC Timing coroutines. A yield of 0 waits one frame, so this polls each frame until
        /// PerkDatabase.Instance exists. It then refills the offers ten times, 0.25 seconds apart.
        /// </summary>
        IEnumerator<float> Load ()
        {
            while (PerkDatabase.Instance == null)
            {
                yield return 0.0f;
            }

            for (int i = 0; i < 10; i++)
            {
                yield return Timing.WaitForSeconds(0.25f);
                GenerateRandomPerks();
            }
        }
        
        private void Update()
        {
            if (Relics.Relics.Instance == null)
            {
                return;
            }
            
            // Owned perks fill the widgets from index 0 in list order, and the remaining widgets
            // are cleared. myPerks needs at least as many widgets as there are owned perks.
            int i = 0;
            for (; i < Relics.Relics.Instance.perks.Count; i++)
            {
                myPerks[i].perk = Relics.Relics.Instance.perks[i];
            }

            for (; i < myPerks.Count; i++)
            {
                myPerks[i].perk = null;
            }
            
            // The panel is reset to placeholders every frame and refilled below only when a widget
            // holding a perk is selected, so deselecting clears it at once.
            perkSprite.sprite = null;
            perkFade.alpha = 0;
            perkName.text = "--";
            perkRarity.text = "--";
            perkDescription.text = "--";
                
            if (EventSystem.current == null)
            {
                return;
            }

            // This is the EventSystem's selected object, so it follows navigation and clicks, not
            // the pointer position.
            GameObject hovered = EventSystem.current.currentSelectedGameObject;

            if (hovered != null)
            {
                if (hovered.GetComponent<Visualizer_Perk>() != null)
                {
                    var visua = hovered.GetComponent<Visualizer_Perk>();
                    if (visua.perk != null)
                    {
                        perkSprite.sprite = visua.perk.icon;
                        perkFade.alpha = 1;

                        // Default colour for Common and for any rarity not listed below.
                        string rarityString = "#D4C1B0";
                        switch (visua.perk.rarity)
                        {
                            case Item.Rarity.Uncommon:
                                rarityString = "#3CAD3A";
                                break;
                            case Item.Rarity.Rare:
                                rarityString = "#0084D2";
                                break;
                            case Item.Rarity.Epic:
                                rarityString = "#9C3DF0";
                                break;
                            case Item.Rarity.Legendary:
                                rarityString = "#FEB00A";
                                break;
                            case Item.Rarity.Corrupted:
                                rarityString = "#802BFF";
                                break;
                        }   
                        
                        // The rarity label is looked up by the enum name in lower case and wrapped
                        // in a TextMeshPro colour tag. For example, Rarity.Epic uses the key
                        // "epic".
                        perkRarity.text = "<color=" + rarityString + ">" + InternationalizationManager.GetString(visua.perk.rarity.ToString().ToLower()) + "</color>";
                        string title = InternationalizationManager.GetString(visua.perk.translationTitleId);
                        string desc = InternationalizationManager.GetString(visua.perk.translationDescriptionId, 1, "");

                        Debug.Log(desc);
                        
                        // An empty lookup falls back to the perk's default title. The description
                        // lookup passes an empty fallback so the same check can pick
                        // defaultDescription.
                        perkName.text = title.Equals("") ? visua.perk.defaultTitle : title;
                        perkDescription.text = desc.Equals("") ? visua.perk.defaultDescription : desc;
                    }
                    
                } else if (hovered.GetComponent<Visualizer_ColdPerk>() != null)
                {
                    var visua = hovered.GetComponent<Visualizer_ColdPerk>();
                    // An offer fills the panel only when its perk has a non-empty id.
                    if (!visua.perk.id.Equals(""))
                    {
                        perkSprite.sprite = visua.perk.icon;
                        perkFade.alpha = 1;

                        string rarityString = "#D4C1B0";
                        switch (visua.perk.rarity)
                        {
                            case Item.Rarity.Uncommon:
                                rarityString = "#3CAD3A";
                                break;
                            case Item.Rarity.Rare:
                                rarityString = "#0084D2";
                                break;
                            case Item.Rarity.Epic:
                                rarityString = "#9C3DF0";
                                break;
                            case Item.Rarity.Legendary:
                                rarityString = "#FEB00A";
                                break;
                            case Item.Rarity.Corrupted:
                                rarityString = "#802BFF";
                                break;
                        }   
                        
                        perkRarity.text = "<color=" + rarityString + ">" + InternationalizationManager.GetString(visua.perk.rarity.ToString().ToLower()) + "</color>";
                        
                        string title = InternationalizationManager.GetString(visua.perk.translationTitleId);
                        string desc = InternationalizationManager.GetString(visua.perk.translationDescriptionId, 1, "");
                        perkName.text = title.Equals("") ? visua.perk.defaultTitle : title;
                        perkDescription.text = desc.Equals("") ? visua.perk.defaultDescription : desc;
                    }
                }
            }

            // This line is reached only when an EventSystem exists, so the point count is not
            // refreshed on frames without one.
            currentPoints.text = "<color=#FFC400>" + PerkDatabase.Instance.currentPoints + "</color> " + InternationalizationManager.GetString("available-points");
        }

        /// <summary>
        /// Right-click handler for offers. With at least one point, it adds the perk to Relics by
        /// id, spends one point and refills the offers. At zero points nothing changes.
        /// </summary>
        public void OnGetPerk(ColdPerk perk)
        {
            if (PerkDatabase.Instance.currentPoints > 0)
            {
                Relics.Relics.Instance.AddPerk(perk.id);
                PerkDatabase.Instance.currentPoints--;
                GenerateRandomPerks();
            }
        }

        public void ResetPoints()
        {
            foreach (var p in Relics.Relics.Instance.perks)
            {
                // Each Remove is wrapped on its own, so an exception from one perk is logged and
                // the remaining perks are still removed.
                try
                {
                    p.Remove();
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
                
            }
            
            // Points are set to the level's current value, not to the number that was spent.
            PerkDatabase.Instance.currentPoints = RPG.Level.Instance.current;
            Relics.Relics.Instance.perks.Clear();
            // Broadcasts "ResetPerks" through the ootii MessageDispatcher with no delay. It is
            // sent after the perk list is cleared, so listeners see the emptied list.
            com.ootii.Messages.MessageDispatcher.SendMessage(this.gameObject, "ResetPerks", true, 0f);
        }

        /// <summary>
        /// Fills the six offer slots with six fixed perks looked up by id. FirstOrDefault leaves a
        /// slot null when no perk has that id, and getPerks needs at least six entries.
        /// </summary>
        public void GenerateRandomPerks()
        {
            getPerks[0].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("healthperk5"));
            getPerks[1].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("manaperk5"));
            getPerks[2].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("attackperk5"));
            getPerks[3].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("spellpowerperk5"));
            getPerks[4].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("armorperk5"));
            getPerks[5].perk = PerkDatabase.Instance.index.FirstOrDefault(i => i.id.Equals("magicarmorperk5"));
            
        }
    }
}
