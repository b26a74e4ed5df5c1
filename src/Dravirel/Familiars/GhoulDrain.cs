/*
 * Adds a Simple drain modifier of size power, tagged "ghoul", for secondaryPower seconds; a new
 * trigger cancels the pending removal and clears the old modifier first.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class GhoulDrain : IFamiliarEffect
{
    public override void ApplyEffect(float power, float secondaryPower)
    {
        CancelInvoke("RemoveBuff");
        RemoveBuff();
        Stats.Instance.drain.AddModifier(new AttributeModifier(power, "ghoul", AttributeType.Simple));
        Invoke("RemoveBuff", secondaryPower);
        Invoke("Fx", 0.45f);
    }

    private void RemoveBuff()
    {
        Stats.Instance.drain.RemoveModifier("ghoul");
    }
}
}
