/*
 * Adds power percent of max health on top of the current shell, e.g. Max 500, power 10 and shell
 * 20 give 70, with secondaryPower passed on to AddShell.
 */
using DG.Tweening;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class CryonShell : IFamiliarEffect
{
    public override void ApplyEffect(float power, float secondaryPower)
    {
        var current = Health.Instance.shell;
        var shellPower = Health.Instance.Max * power / 100;
        Health.Instance.AddShell(current + shellPower, secondaryPower);
        Invoke("Fx", 0.45f);
    }
}
}
