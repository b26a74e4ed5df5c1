/*
 * Paralyzes the target like Stun, but also ends on damage. Build hooks Remove onto the target's
 * OnTakeDamage event, and Remove unhooks it, zeroes expireDate and clears Networkparalized. Apply
 * and each Renew set the flag again, no more than once per stunFrequency seconds.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class Sleep : Effect
    {
        private float lastStun;
        private float stunFrequency;

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);
            stunFrequency = frequency;
            // Each Build adds one subscription and each Remove takes one away, so the two have to
            // be paired for damage to stop calling Remove.
            target.OnTakeDamage += Remove;
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            // Unhooking first means damage taken after Remove no longer calls it again.
            target.OnTakeDamage -= Remove;
            // expireDate is zeroed as well as the flag cleared, so Remove called from damage
            // changes the effect's own timing state and not just the unit.
            this.expireDate = 0;
            target.Networkparalized = false;
        }

        public override void Renew()
        {
            Action(target);
        }

        private void Action(Unit unit)
        {
            if (Expired())
            {
                return;
            }

            // Time of the last set starts at 0, so Apply sets the flag only once Time.time is past
            // stunFrequency.
            if (unit != null && lastStun + stunFrequency < Time.time)
            {
                target = unit;
                target.Networkparalized = true;
                lastStun = Time.time;
            }
        }

        public Sleep(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public Sleep(Effect effect) : base(effect)
        {

        }
    }
}
