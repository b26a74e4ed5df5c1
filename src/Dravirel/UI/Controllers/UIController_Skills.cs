/*
 * Fills the skill slots with ISkill talents once TalentTree exists. Each frame it shows the
 * trinket proc's charge, icon and facing indicator while a trinket is equipped, and hides them
 * otherwise.
 */
using MEC;
using Dravirel.Inventory;
using Dravirel.RPG.Talents;
using Dravirel.UI.Visualizers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Controllers
{
    using static MoreMountains.CorgiEngine.Character;

    public class UIController_Skills : MonoBehaviour
    {
        public List<Visualizer_Skill> skillSlots;
        public GameObject procCharged;
        public Image progressProc;
        public Image procIcon;
        public GameObject left;
        public CanvasGroup fade;

        void Start()
        {
            Timing.RunCoroutine(Init());
        }

        public IEnumerator<float> Init()
        {
            while (TalentTree.Instance == null)
            {
                yield return 0f;
            }

            // Slot i gets the i-th skill talent, so there must be at least as many skills as
            // slots.
            var skills = TalentTree.Instance.talents.FindAll(t => t != null && t is ISkill);
            for (int i = 0; i < skillSlots.Count; i++)
            {
                skillSlots[i].talent = skills[i];
            }
        }

        void Update()
        {
            if(!PlayerInventory.Instance.trinket.IsEmpty)
            {
                // The charged marker shows when procLoad is within 0.01 of 100. The fill is
                // procLoad / 100, so 50 gives 0.5.
                this.procCharged.SetActive(Math.Abs(ProcManager.Instance.procLoad - 100f) < 0.01f);
                this.progressProc.fillAmount = ProcManager.Instance.procLoad / 100f;
                this.procIcon.sprite = ProcManager.Instance.CurrentProc.icon;
                this.fade.alpha = 1f;
                // Instance here comes from the static import of Character. The marker shows while
                // that character is not facing right.
                this.left.SetActive(!Instance.IsFacingRight);
            }
            else
            {
                this.procCharged.SetActive(false);
                this.progressProc.fillAmount = 0f;
                this.fade.alpha = 0f;
                this.left.SetActive(false);
            }
        }
    }
}
