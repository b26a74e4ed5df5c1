/*
 * Grants a magic attack FlatPercentage modifier of size power, tagged "burpee", for secondaryPower
 * seconds; a new trigger cancels the pending removal and strips the old modifier first, so the new
 * duration replaces the old one.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class BurpeeSpellPower : IFamiliarEffect
{
    public override void ApplyEffect(float power, float secondaryPower)
    {
        CancelInvoke("RemoveBuff");
        RemoveBuff();
        Stats.Instance.magicAttack.AddModifier(new AttributeModifier(power, "burpee", AttributeType.FlatPercentage));
        Invoke("RemoveBuff", secondaryPower);
        Invoke("Fx", 0.45f);
    }

    private void RemoveBuff()
    {
        Stats.Instance.magicAttack.RemoveModifier("burpee");
    }
}
}
