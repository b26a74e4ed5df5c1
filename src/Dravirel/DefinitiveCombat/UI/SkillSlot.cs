/*
 * Shows one skill in the UI: its icon, the remaining cooldown as whole numbers, a fill overlay,
 * and the command hint at its order position. The text and fill are recalculated only when the
 * whole-second value changes. The overlay fills completely whenever the skill lacks the mana to
 * cast.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

namespace Dravirel.DefinitiveCombat.UI
{

    public class SkillSlot : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI text;
        private Skill _skill;
        public Image cooldownBg;
        public GameObject commands;
        private int order;

        private Transform orderList;

        /// <summary>
        /// Whole seconds last shown; Update compares against it so the text is rewritten only on
        /// change.
        /// </summary>
        private int buffer;

        public void LoadSkill(Skill skill, int order)
        {
            _skill = skill;
            icon.sprite = _skill.icon;
            this.text.text = "";
            cooldownBg.fillAmount = 0;
            this.order = order;
            orderList = commands.transform;
            // Activates the child of commands at this slot's order, so commands needs at least
            // order + 1 children.
            orderList.GetChild(order).gameObject.SetActive(true);
        }

        public void Update()
        {
            // Truncates toward zero, so a countdown of 3.7 is shown as 3.
            int buffer = (int)_skill.cooldownCountDown;
            if (buffer != this.buffer)
            {
                if (buffer < 1)
                {
                    this.text.text = "";
                    cooldownBg.fillAmount = 0;
                }
                else
                {
                    this.text.text = buffer.ToString();
                    // Dividing the int by the float cooldown gives a float. A value of 3 against a
                    // cooldown of 5 fills 0.6 of the overlay.
                    cooldownBg.fillAmount = (buffer / _skill.currentCooldown);
                }
                this.buffer = buffer;
            }

            // Checked every frame after the cooldown update, so a lack of mana overrides the fill
            // with 1.
            if (_skill.CanCast() == false)
            {
                cooldownBg.fillAmount = 1;
                return;
            }
            else
            {
                if (buffer < 1)
                {
                    cooldownBg.fillAmount = 0;
                }
            }
        }
    }
}
