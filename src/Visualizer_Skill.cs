/*
 * Skill button display that each frame shows the talent's icon, cooldown, lock state and a mana
 * overlay.
 */
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Visualizer_Skill : MonoBehaviour
{
    public Talent talent;
    public Image image;
    public Image waitbar;

    public GameObject mana;
    public GameObject locked;
    public TextMeshProUGUI timer;

    void Update()
    {
        if (talent != null) {

            ISkill skill = talent as ISkill;

            image.sprite = talent.icon;

            waitbar.fillAmount = talent.GetCooldown();

            if (talent.GetCooldown() < 0.01f) {
                timer.text = string.Empty;
            } else timer.text = skill?.RemainTime.ToString();

            locked.SetActive(!talent.isUnlocked);

            // The overlay shows when mana is below cost, when the talent is locked, or for
            // Hemorrhage when health is at or below its HP cost; for example Max 200 at 25% gives
            // 50. If the talent is not an ISkill, the mana comparison is against null and is
            // false.
            mana.SetActive( 
                (Mana.Instance.Current < skill?.manaCost) 
                || !talent.isUnlocked 
                || ( talent is Hemorrhage && Health.Instance.Current <= Health.Instance.Max*(Hemorrhage.Instance.hpPercentageConsumed/100))
            );
        }
    }
}
