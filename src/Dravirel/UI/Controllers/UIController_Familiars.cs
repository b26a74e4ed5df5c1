/*
 * Lists the player's familiars and shows details for the one the EventSystem has selected. Load
 * waits for FamiliarBag, creates one prefab per state under container, and makes the first the
 * selector's target. Each frame, Update reads the selected object's Visualizer_Familiar and fills
 * the name, element, description, level, XP and progress bar, treating level 25 as the maximum.
 */
using System.Collections.Generic;
using TordeVel.Internationalization;
using MEC;
using Dravirel.Familiars;
using Dravirel.UI.General;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Dravirel.UI.Controllers
{
    public class UIController_Familiars : MonoBehaviour
    {
        public List<Visualizer_Familiar> familiars = new List<Visualizer_Familiar>();
        public GameObject prefab;
        public GameObject container;

        public TextMeshProUGUI familiarName;
        public TextMeshProUGUI familiarType;
        public TextMeshProUGUI familiarDescription;
        public TextMeshProUGUI familiarLevel;
        public TextMeshProUGUI familiarXp;

        public Image progressBar;

        public SetSelectedOnEnable selector;

        private void Start()
        {
            Timing.RunCoroutine(Load());
        }

        private IEnumerator<float> Load()
        {
            while (FamiliarBag.Instance == null)
            {
                yield return 0f;
            }

            foreach (FamiliarState state in FamiliarBag.Instance.states)
            {
                GameObject go = Instantiate(prefab, container.transform);
                Visualizer_Familiar v = go.GetComponent<Visualizer_Familiar>();

                v.familiar = state;
                familiars.Add(v);
            }

            // Reads index 0, so at least one familiar state is required.
            selector.select = familiars[0].gameObject;
        }


        private void Update()
        {
            if (EventSystem.current != null)
            {
                GameObject obj = EventSystem.current.currentSelectedGameObject;
                // Frames where the selection has no Visualizer_Familiar leave the previous details
                // unchanged.
                if (obj != null && obj.GetComponent<Visualizer_Familiar>() != null)
                {
                    Visualizer_Familiar s = obj.GetComponent<Visualizer_Familiar>();
                    if (s.familiar != null)
                    {
                        familiarName.text = s.familiar.ColdInfo.title;
                        familiarType.text = InternationalizationManager.GetString(s.familiar.ColdInfo.Element, 0, s.familiar.ColdInfo.Element);
                        familiarDescription.text = InternationalizationManager.GetString(s.familiar.id, 1, s.familiar.ColdInfo.defaultDescription);
                        // Level is shown plus one, so a stored 4 reads "Level 5". At 25 or more it
                        // shows just "25".
                        familiarLevel.text = (s.familiar.level >= 25) ? "25" : $"{InternationalizationManager.GetString("level", 0, "Level")} {s.familiar.level + 1}";
                        familiarXp.text = (s.familiar.level >= 25) ? "Max" : s.familiar.currentXp + "/" + s.familiar.levelXp;
                        // Both values are cast to float so the division is fractional: 30 of 120
                        // fills 0.25.
                        progressBar.fillAmount = (s.familiar.level >= 25) ? 1f : (float)s.familiar.currentXp / (float)s.familiar.levelXp;
                    }
                }
            }
        }
    }
}
