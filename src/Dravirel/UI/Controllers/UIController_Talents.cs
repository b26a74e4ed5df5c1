/*
 * Drives the talent panel. Once TalentTree.Instance exists, each Visualizer_Talent in uiTalents is
 * handed the shared detail widgets and this controller, then initialised with the talent whose id
 * matches its own. Every frame the point counter shows TalentManager's current points, and
 * PointSound plays the talent sound from UISoundDatabase.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
using System.Collections.Generic;

using TMPro;
using UnityEngine.SceneManagement;
using System.Collections;
using Dravirel.Inventory;

using Dravirel.RPG.Talents;
using UnityEngine.Events;
using Dravirel.UI.Visualizers;
using System.Linq;
using Mirror;
using UnityEngine.EventSystems;
using System.Runtime;
using Dravirel.RPG;

namespace Dravirel.UI.Controllers
{
    public class UIController_Talents : MonoBehaviour
    {
        public static UIController_Talents Instance;
        public TextMeshProUGUI currentPoints;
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


        public List<Visualizer_Talent> uiTalents = new List<Visualizer_Talent>();

        private void Start()
        {
            // Instance is only assigned once Start runs.
            Instance = this;

            Timing.RunCoroutine(Init());
        }

        private IEnumerator<float> Init()
        {
            // Waits one frame at a time until the talent tree singleton appears, since the lookup
            // below reads its talent list.
            while (TalentTree.Instance == null)
            {
                yield return 0;
            }

            foreach (var t in uiTalents)
            {
                t.geralIcon = geralIcon;
                t.name = name;
                t.lockStatus = lockStatus;
                t.manaCost = manaCost;
                t.cooldown = cooldown;
                t.description = description;
                t.geralLevel = geralLevel;
                t.geralNextLevel = geralNextLevel;
                t.pointCost = pointCost;
                t.talentData = talentData;
                t.controller = this;

                // A visualizer whose id matches no talent receives the list's default value.
                t.Init(TalentTree.Instance.talents.FirstOrDefault(p => p.id == t.id));
            }

        }

        private void Update()
        {
            // The counter keeps its old text until TalentManager exists.
            if (TalentManager.Instance != null)
            {
                currentPoints.text = TalentManager.Instance.currentPoints.ToString();
            }
        }

        public void PointSound()
        {
            UISoundDatabase.Instance.getTalent.Play();
        }

    }

}
