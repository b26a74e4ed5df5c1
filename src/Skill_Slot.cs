/*
 * Skill bar slot that each frame copies its talent's icon and cooldown into the UI, showing the
 * remaining time while the cooldown is at or above 0.01 and blank text otherwise.
 */
using Dravirel.RPG.Talents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Skill_Slot : MonoBehaviour
{
    public Talent talent;
    public Image image;
    public Image waitbar;
    public TextMeshProUGUI timer;
    void Update()
    {
        if (talent != null) {
            image.sprite = talent.icon;

            ISkill skill = talent as ISkill;

            waitbar.fillAmount = talent.GetCooldown();

            if (talent.GetCooldown() < 0.01f) {
                timer.text = string.Empty;
            } else timer.text = skill.RemainTime.ToString();
        }
    }

}
