/*
 * Familiar buff that adds power as a FlatPercentage modifier to attack and magic attack for
 * secondaryPower seconds.
 */
using Dravirel.RPG;

namespace Dravirel.Familiars {
    public class SalamanderAttack : IFamiliarEffect {
        public override void ApplyEffect(float power, float secondaryPower) {
            // The pending removal is cancelled and the tagged modifiers are removed first, so a
            // repeat refreshes the duration instead of stacking two modifiers.
            CancelInvoke("RemoveBuff");
            RemoveBuff();

            Stats.Instance.attack.AddModifier(new AttributeModifier(power, "salamander", AttributeType.FlatPercentage));
            Stats.Instance.magicAttack.AddModifier(new AttributeModifier(power, "salamander", AttributeType.FlatPercentage));
            
            Invoke("RemoveBuff", secondaryPower);
            Invoke("Fx", 0.45f);
        }

        void RemoveBuff() {
            Stats.Instance.attack.RemoveModifier("salamander");
            Stats.Instance.magicAttack.RemoveModifier("salamander");
        }
    }
}
