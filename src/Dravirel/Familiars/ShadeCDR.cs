/*
 * Familiar buff that adds power as a FlatPercentage cooldown reduction modifier tagged "shade" for
 * secondaryPower seconds. Reapplying first removes the old modifier and cancels its pending
 * removal, which restarts the timer.
 */
using Dravirel.RPG;

namespace Dravirel.Familiars {
    public class ShadeCDR : IFamiliarEffect {
        public override void ApplyEffect(float power, float secondaryPower) {
            RemoveBuff();
            CancelInvoke("RemoveBuff");
            
            Stats.Instance.cooldownReduction.AddModifier(new AttributeModifier(power, "shade", AttributeType.FlatPercentage));
            
            Invoke("RemoveBuff", secondaryPower);
            Invoke("Fx", 0.45f);
        }
        
        void RemoveBuff() {
            Stats.Instance.cooldownReduction.RemoveModifier("shade");
        }
    }
}
