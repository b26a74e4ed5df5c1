/*
 * Shows the player's level, experience and relics on a profile screen, polling every frame. Update
 * writes the level text, XP text and progress bar from Level.Instance. It rebuilds the relic grid
 * from Relics.Instance.relics whenever the relic count changes, and fills the relic info panel
 * when a widget in that grid is selected.
 */
using TordeVel.Internationalization;
using Dravirel.RPG;
using Dravirel.UI.General;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
 
namespace Dravirel.UI.Controllers
{
    public class UIController_Profile : MonoBehaviour
    {
        public TextMeshProUGUI level;
        public TextMeshProUGUI currentXp;
        public Image levelProgressBar;

        [Space(10)]
        public GameObject relicGrid;
        public GameObject relicVisualizerPrefab;

        [Space(10)]
        public Image relicSprite;
        public CanvasGroup relicFade;
        public TextMeshProUGUI relicName;
        public TextMeshProUGUI relicDescription;

        [Space(10)] 
        public SetSelectedOnEnable selectable;
        
        /// <summary>
        /// Relic count seen on the previous frame. Only a change in count triggers a grid rebuild,
        /// so replacing a relic without changing the count does not.
        /// </summary>
        private int countBuffer = 0;
        
        private void Update()
        {
            if (SystemInfo.graphicsDeviceName == null)
            {
                return;
            }
            
            level.text = "Level " + Level.Instance.nLevel;
            currentXp.text = "<color=#E6811F>" + Level.Instance.currentXp + "</color> / " + Level.Instance.XPToNextLevel + " EXP";
            // Both values are cast so the fill is a fraction: 150 of 300 XP gives 0.5.
            levelProgressBar.fillAmount = (float)Level.Instance.currentXp / (float)Level.Instance.XPToNextLevel;

            if (countBuffer != Relics.Relics.Instance.relics.Count)
            {
                try {
                    if (Relics.Relics.Instance.relics.Count == 0)
                    {
                        RemoveAll();
                    }
                    else
                    {
                        // Destroy takes effect at the end of the frame, so the old widgets and the
                        // new ones share the grid until then.
                        RemoveAll();
                        List<Visualizer_Relic> toSelect = new List<Visualizer_Relic>();
                        foreach (var relic in Relics.Relics.Instance.relics)
                        {
                            Visualizer_Relic v = Instantiate(relicVisualizerPrefab, relicGrid.transform).GetComponent<Visualizer_Relic>();
                            toSelect.Add(v);
                            v.SetRelic(relic);
                        }

                        if (toSelect.Count > 0)
                        {
                            // The first new widget becomes the object that SetSelectedOnEnable
                            // selects.
                            selectable.select = toSelect[0].gameObject;
                        }
                    
                    }
                }
                catch (System.Exception e)
                {
                    // countBuffer is still updated below after an error, so a failed rebuild is
                    // not retried until the count changes again.
                    Debug.LogError(e);
                }
                
               
            }

            countBuffer = Relics.Relics.Instance.relics.Count;
            
            if (EventSystem.current == null)
            {
                return;
            }
            
            GameObject hovered = EventSystem.current.currentSelectedGameObject;
            
            
            // Only a selection inside the relic grid updates the panel. Otherwise the panel keeps
            // its last contents.
            if (hovered != null && hovered.transform.IsChildOf(relicGrid.transform))
            {
                Visualizer_Relic vis = EventSystem.current.currentSelectedGameObject.GetComponent<Visualizer_Relic>();
                relicSprite.sprite = vis.relic.icon;
                relicFade.alpha = 1;

                // The text comes from the first entry of the selected relic's relics list. An
                // empty lookup falls back to the default title or description.
                var t = InternationalizationManager.GetString(vis.relic.relics[0].translationTitleId);
                var d = InternationalizationManager.GetString(vis.relic.relics[0].translationDescriptionId, 1, ""); 
                
                relicName.text = t.Equals("") ? vis.relic.relics[0].defaultTitle : t;
                relicDescription.text = d.Equals("") ? vis.relic.relics[0].defaultDescription : d;
            }
        }

        public void RemoveAll()
        {
            foreach (Transform t in relicGrid.transform)
            {
                Destroy(t.gameObject);
            }

            selectable.select = null;
            relicFade.alpha = 1;
        }
    }
}
