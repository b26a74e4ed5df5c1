/*
 * Displays one buff entry with its icon, localized name and description, and remaining time.
 * SetBuff fills in the entry and registers Remove on the buff's removal list, so removing the buff
 * asks the controller to drop this entry by id. Update then recomputes the remaining time on each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Dravirel.UI.Controllers;
using PyxBuffInfo = Dravirel.RPG.BuffInfo;
using TordeVel.Internationalization;

namespace Dravirel.UI.Visualizers
{
    using Time = UnityEngine.Time;
    public class Visualizer_Buffs : MonoBehaviour
    {
        public UIController_Buffs controller;
        public PyxBuffInfo buff;
        public Image image;
        public TextMeshProUGUI buffName;
        public TextMeshProUGUI description;
        public TextMeshProUGUI time;

        /// <summary>
        /// The name and description use the buff id with indices 0 and 1 and fall back to the
        /// default texts. The first time shown is the full duration: 90 seconds prints "1 m" and 45
        /// prints "45 s".
        /// </summary>
        public void SetBuff(PyxBuffInfo buff)
        {
            this.buff = buff;
            image.sprite = buff.icon;
            buff.Removal.Add(Remove);

            if (buffName != null)
                buffName.text = InternationalizationManager.GetString(buff.id, 0, buff.defaultName);

            if (description != null)
                description.text = InternationalizationManager.GetString(buff.id, 1, buff.defaultDescription);

            if (buff.isEndless)
            {
                time.text = "--";

                return;
            }

            if (buff.timeToRemove > 60)
                time.text = (int)(buff.timeToRemove / 60) + " m";
            else
                time.text = (int)buff.timeToRemove + " s";
        }

        /// <summary>
        /// buff must be assigned before the first frame, since Update reads it without a check.
        /// </summary>
        private void Update()
        {
            if (time != null)
                time.text = "--";

            // The remaining seconds are the start time plus the duration minus the current time.
            // For a 100-second buff started at 10, the time 30 gives 80 and shows "1 m", and the
            // time 75 gives 35 and shows "35 s". Endless buffs keep the "--" written above.
            if (!buff.isEndless)
            {
                float r = (buff.startTime + buff.timeToRemove) - Time.time;

                if (r > 60)
                {
                    if (time != null)
                        time.text = Mathf.FloorToInt(r / 60) + " m";
                }
                else
                {
                    if (time != null)
                        time.text = Mathf.FloorToInt(r) + " s";
                }
            }
        }

        private void Remove()
        {
            controller.Remove(buff.id);
        }
    }
}
