/*
 * Manages a fortify slot and a weaken slot for one stat. Each slot is a named modifier on the
 * stat's Attribute, paired with its own timer. Fortify and Weak replace the slot's modifier and
 * restart its timer. When a timer raises OnTimerEnd, the matching Remove method drops the
 * modifier. Evaluate forwards the owner's per-frame call to both timers.
 */
using Dravirel.Helpers;
using UnityEngine;

namespace Dravirel.RPG
{
    public class StatStatus : IStatStatus
    {
        public string name;
        PlayerStat type;

        PXTimer _fortifyTimer;
        PXTimer _weakTimer;

        string _fortifyName;
        string _weakName;

        public bool IsFortifing => _fortifyTimer.Waiting;
        public bool IsWeaking => _weakTimer.Waiting;

        /// <summary>
        /// Looked up again from Stats.Instance on each access; enum values without an arm here
        /// throw.
        /// </summary>
        public Attribute Attribute => type switch
        {
            PlayerStat.Armor => Stats.Instance.armor,
            PlayerStat.MagicArmor => Stats.Instance.magicArmor,
            PlayerStat.Attack => Stats.Instance.attack,
            PlayerStat.MagicAttack => Stats.Instance.magicAttack,
            PlayerStat.Critical => Stats.Instance.critical,
            PlayerStat.CDR => Stats.Instance.cooldownReduction,
            PlayerStat.AttackSpeed => Stats.Instance.attackSpeed,
            _ => throw new System.ArgumentOutOfRangeException()
        };

        public StatStatus(string name, PlayerStat type)
        {
            this.name = name;
            this.type = type;

            _fortifyTimer = new PXTimer();
            _weakTimer = new PXTimer();

            _fortifyTimer.OnTimerEnd += RemoveFortify;
            _weakTimer.OnTimerEnd += RemoveWeak;

            _fortifyName = name + "Fortify";
            _weakName = name + "Weak";
        }

        public void Evaluate()
        {
            _fortifyTimer.Evaluate();
            _weakTimer.Evaluate();
        }

        public void Fortify(float value, float time, AttributeType kind)
        {
            // Removing by name first keeps a single fortify modifier per stat. For example,
            // Fortify(10, 5) followed by Fortify(20, 3) leaves only +20 with a timer of 3, not
            // +30.
            Attribute.RemoveModifier(_fortifyName);
            Attribute.AddModifier(new AttributeModifier(value, _fortifyName, kind));
            _fortifyTimer.ClearTimer();
            _fortifyTimer.StartTimer(time);
        }

        public void Weak(float value, float time, AttributeType kind)
        {
            Attribute.RemoveModifier(_weakName);
            // The value is negated, so Weak(15, ...) adds -15. It uses its own name, so a fortify
            // and a weaken on the same stat can exist together.
            Attribute.AddModifier(new AttributeModifier(-value, _weakName, kind));
            _weakTimer.ClearTimer();
            _weakTimer.StartTimer(time);
        }

        public void RemoveFortify()
        {
            // Also runs through OnTimerEnd when the timer finishes; clearing the timer here lets a
            // caller end the effect early.
            _fortifyTimer.ClearTimer();
            Attribute.RemoveModifier(_fortifyName);
        }

        public void RemoveWeak()
        {
            _weakTimer.ClearTimer();
            Attribute.RemoveModifier(_weakName);
        }
    }
}
