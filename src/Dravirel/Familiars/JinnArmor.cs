/*
 * Adds a FlatPercentage modifier of size power, tagged "jinn", to both armor and magic armor for
 * secondaryPower seconds. A new trigger cancels the pending removal and strips both modifiers
 * first, so the new duration replaces the old one.
 */
using DG.Tweening;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class JinnArmor : IFamiliarEffect
{
    public override void ApplyEffect(float power, float secondaryPower)
    {
        CancelInvoke("RemoveBuff");
        RemoveBuff();
        Stats.Instance.armor.AddModifier(new AttributeModifier(power, "jinn", AttributeType.FlatPercentage));
        Stats.Instance.magicArmor.AddModifier(new AttributeModifier(power, "jinn", AttributeType.FlatPercentage));
        Invoke("RemoveBuff", secondaryPower);
        Invoke("Fx", 0.45f);
    }

    private void RemoveBuff()
    {
        Stats.Instance.armor.RemoveModifier("jinn");
        Stats.Instance.magicArmor.RemoveModifier("jinn");
    }
}
}
