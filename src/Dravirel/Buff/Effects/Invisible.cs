/*
 * Marks the target invisible through Networkinvisible while the effect runs and clears the flag in
 * Remove. Apply and each Renew set the flag again, but no more than once per stunFrequency
 * seconds, as tracked by lastStun.
 */
using UnityEngine;
using Dravirel.Combat;

namespace Dravirel.Buff.Effects
{
    using Time = UnityEngine.Time;
    public class Invisible : Effect
    {
        /// <summary>
        /// Time of the last set. It starts at 0, so the first Action sets the flag only once
        /// Time.time is past stunFrequency.
        /// </summary>
        private float lastStun;
        private float stunFrequency;

        public override void Build(Unit target, Unit origin)
        {
            base.Build(target, origin);
            stunFrequency = frequency;
        }

        public override void Apply()
        {
            Action(target);
        }

        public override void Remove()
        {
            // Sets the flag to false regardless of what else set it to true.
            target.Networkinvisible = false;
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

            // Setting the flag again on Renew restores it if it was cleared mid-effect. With
            // frequency 1 this happens at most once per second.
            if (unit != null && lastStun + stunFrequency < Time.time)
            {
                target = unit;
                target.Networkinvisible = true;
                lastStun = Time.time;
            }
        }

        public Invisible(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue) : base(type, origin, target, duration, power, frequency, element, atkPercentage, matkPercentage, hpPercentage, manaPercentage, armorPercentage, mArmorPercentage, atkSpeedPercentage, cdrPercentage, moveSpeedPercentage, criticalPercentage, fishingPowerPercentage, gatheringPowerPercentage, fixedValue)
        {

        }
        public Invisible(Effect effect) : base(effect)
        {

        }
    }
}
