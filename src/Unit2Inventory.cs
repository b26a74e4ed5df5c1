/*
 * Every frame, copies the player unit's current stats from PlayerManager.unit into twelve labels,
 * so PlayerManager.unit must be set whenever this component updates. HP and mana show
 * current/maximum, attack speed uses two decimals, and every other value is rounded to a whole
 * number.
 */
using UnityEngine;
using TMPro;
using Dravirel.Singletons;
using Dravirel.RPG;

public class Unit2Inventory : MonoBehaviour
{
    public TextMeshProUGUI hp;
    public TextMeshProUGUI mana;
    public TextMeshProUGUI physicalAttack;
    public TextMeshProUGUI magicAttack;
    public TextMeshProUGUI armor;
    public TextMeshProUGUI magicArmor;
    public TextMeshProUGUI cooldown;
    public TextMeshProUGUI attackSpeed;
    public TextMeshProUGUI moveSpeed;
    public TextMeshProUGUI critical;
    public TextMeshProUGUI fishingPower;
    public TextMeshProUGUI gatheringPower;

    // Update is called once per frame
    void Update()
    {
        // The "0" format rounds rather than truncates; for example currentHp 73.6 and hp 120 show
        // "74/120".
        hp.text = PlayerManager.unit.currentHp.ToString("0") + "/" + PlayerManager.unit.hp.ToString("0");
        mana.text = PlayerManager.unit.currentMana.ToString("0") + "/" + PlayerManager.unit.mana.ToString("0");
        physicalAttack.text = PlayerManager.unit.physicAttack.ToString("0");
        magicAttack.text = PlayerManager.unit.magicAttack.ToString("0");
        // The cooldown label shows cooldownRate as a whole number.
        cooldown.text = PlayerManager.unit.cooldownRate.ToString("0");
        armor.text = PlayerManager.unit.armor.ToString("0");
        magicArmor.text = PlayerManager.unit.magicArmor.ToString("0");
        // Unlike UIStat's decimal rows, attackSpeed is shown as is, without dividing by 100.
        attackSpeed.text = PlayerManager.unit.attackSpeed.ToString("0.00");
        moveSpeed.text = PlayerManager.unit.moveSpeed.ToString("0");
        critical.text = PlayerManager.unit.critical.ToString("0");
        fishingPower.text = PlayerManager.unit.fishingPower.ToString("0");
        gatheringPower.text = PlayerManager.unit.gatheringPower.ToString("0");
    }
}
