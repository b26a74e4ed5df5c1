/*
 * Familiar effect that restores a percentage of maximum mana at once; for example, Max 150 and
 * power 20 add 30 mana.
 */
using Dravirel.RPG;

namespace Dravirel.Familiars {
    public class UndineManaHeal : IFamiliarEffect {
        public override void ApplyEffect(float power, float secondaryPower) {
            RemoveBuff();

            Mana.Instance.Add(Mana.Instance.Max * power / 100);
            
            Invoke("RemoveBuff", secondaryPower);
            Invoke("Fx", 0.45f);
        }
        
        void RemoveBuff() {
        }
    }
}
