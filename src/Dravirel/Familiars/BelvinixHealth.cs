/*
 * Heals by power percent of the missing health, e.g. Max 200, Current 150 and power 20 add 10,
 * then plays Fx after 0.45 seconds.
 */
using DG.Tweening;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Familiars
{
    
public class BelvinixHealth : IFamiliarEffect
{
    public override void ApplyEffect(float power, float secondaryPower)
    {
        var hpPower = (Health.Instance.Max - Health.Instance.Current) * power / 100;
        Health.Instance.Add(hpPower);
        Invoke("Fx", 0.45f);
    }
}
}
