/*
 * Base type for one timed effect. It carries the tuning values set in the inspector or copied from
 * a template. Subclasses override Apply, Remove and Renew to change a target Unit. Build must run
 * before Apply, because it binds target and origin and sets the expiry time that Expired checks.
 * EffectFactory.Create copies a template through the copy constructor into the subclass chosen by
 * type.
 */
using UnityEngine;

using Dravirel.Combat;
using Dravirel.Buff.Effects;
using System;

namespace Dravirel.Buff
{
    using Time = UnityEngine.Time;
    [Serializable]
    public class Effect
    {
        [Header("Info")]
        public EffectType type;
        protected Unit origin;
        protected Unit target;
        public float duration;
        public float power;
        public float frequency;
        /// <summary>
        /// Absolute expiry in Time.time seconds, set only by Build; it stays 0 before Build, so
        /// Expired already returns true once the game clock is above zero.
        /// </summary>
        protected float expireDate;
        public Element element;

        /// <summary>
        /// These fields are only stored and copied here; they reach AttributeSummer.Calc when a
        /// subclass passes the effect as this.
        /// </summary>
        [Header("Attributes modifiers(% of)")]
        public float ATKPercentage;
        public float MATKPercentage;
        public float HPPercentage;
        public float ManaPercentage;
        public float ArmorPercentage;
        public float MArmorPercentage;
        public float AtkSpeedPercentage;
        public float CDRPercentage;
        public float MoveSpeedPercentage;
        public float CriticalPercentage;
        public float FishingPowerPercentage;
        public float GatheringPowerPercentage;

        [Header("For Drain Only!")]
        public float drainRate;

        [Header("Power value is percentage or static number?")]
        public bool fixedValue;

        protected bool builded;
        public Effect(EffectType type, Unit origin, Unit target, float duration, float power, float frequency, Element element, float atkPercentage, float matkPercentage, float hpPercentage, float manaPercentage, float armorPercentage, float mArmorPercentage, float atkSpeedPercentage, float cdrPercentage, float moveSpeedPercentage, float criticalPercentage, float fishingPowerPercentage, float gatheringPowerPercentage, bool fixedValue)
        {
            this.type = type;
            this.origin = origin;
            this.target = target;
            this.duration = duration;
            this.power = power;
            this.frequency = frequency;
            this.element = element;

            ATKPercentage = atkPercentage;
            MATKPercentage = matkPercentage;
            HPPercentage = hpPercentage;
            ManaPercentage = manaPercentage;
            ArmorPercentage = armorPercentage;
            MArmorPercentage = mArmorPercentage;
            AtkSpeedPercentage = atkSpeedPercentage;
            CDRPercentage = cdrPercentage;
            MoveSpeedPercentage = moveSpeedPercentage;
            CriticalPercentage = criticalPercentage;
            FishingPowerPercentage = fishingPowerPercentage;
            GatheringPowerPercentage = gatheringPowerPercentage;
            this.fixedValue = fixedValue;
        }

        /// <summary>
        /// Copies every tuning field, drainRate included, but not expireDate, so each copy expires
        /// according to its own Build call.
        /// </summary>
        public Effect(Effect effect)
        {
            this.type = effect.type;
            this.origin = effect.origin;
            this.target = effect.target;
            this.duration = effect.duration;
            this.power = effect.power;
            this.frequency = effect.frequency;
            this.element = effect.element;

            ATKPercentage = effect.ATKPercentage;
            MATKPercentage = effect.MATKPercentage;
            HPPercentage = effect.HPPercentage;
            ManaPercentage = effect.ManaPercentage;
            ArmorPercentage = effect.ArmorPercentage;
            MArmorPercentage = effect.MArmorPercentage;
            AtkSpeedPercentage = effect.AtkSpeedPercentage;
            CDRPercentage = effect.CDRPercentage;
            MoveSpeedPercentage = effect.MoveSpeedPercentage;
            CriticalPercentage = effect.CriticalPercentage;
            FishingPowerPercentage = effect.FishingPowerPercentage;
            GatheringPowerPercentage = effect.GatheringPowerPercentage;

            fixedValue = effect.fixedValue;
            drainRate = effect.drainRate;
        }

        /// <summary>
        /// Example: duration 5 built at Time.time 10 gives expireDate 15. Subclasses call this
        /// first so their own calculations see the new target and origin.
        /// </summary>
        public virtual void Build(Unit target, Unit origin)
        {
            this.target = target;
            this.origin = origin;
            expireDate = Time.time + duration;
        }

        /// <summary>
        /// Empty hooks: a plain Effect does nothing when applied, removed or renewed, and each
        /// subclass fills in only the ones it needs.
        /// </summary>
        public virtual void Apply()
        {
        }

        public virtual void Remove()
        {
        }

        public virtual void Renew()
        {
        }

        /// <summary>
        /// Strict comparison: with expireDate 15 the effect still counts as live at exactly 15.
        /// </summary>
        public virtual bool Expired()
        {
            return Time.time > expireDate;
        }
    }
}
