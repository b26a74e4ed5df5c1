/*
 * Familiar buff that adds power as a BasePercentage move-speed modifier tagged "wisp" for
 * secondaryPower seconds. Reapplying cancels the scheduled removal and replaces the modifier.
 */
using Dravirel.RPG;

namespace Dravirel.Familiars {
    public class WispSpeed : IFamiliarEffect {
        public override void ApplyEffect(float power, float secondaryPower) {
            CancelInvoke("RemoveBuff");
            RemoveBuff();

            Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(power, "wisp", AttributeType.BasePercentage));
            Invoke("RemoveBuff", secondaryPower);
            Invoke("Fx", 0.45f);
        }

        void RemoveBuff() {
            Stats.Instance.moveSpeed.RemoveModifier("wisp");
        }
    }
}
