/*
 * Mirrors the health version for the Mana singleton: a strengthening modifier and a weakening
 * modifier, each tied to its own PXTimer whose end event removes that modifier by its name. Both
 * timers need Evaluate to be called every frame, or the modifiers never expire.
 */
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.RPG
{
    public class ManaStatus : IStatStatus
    {
        public string name;

        public bool IsFortifing
        {
            get
            {
                return _fortifyTimer.Waiting;
            }
        }

        public bool IsWeaking
        {
            get
            {
                return _weakTimer.Waiting;
            }
        }

        //time
        PXTimer _fortifyTimer;
        PXTimer _weakTimer;

        string _fortifyName, _weakName;

        public ManaStatus()
        {
            name = "Mana";
            _fortifyTimer = new PXTimer();
            _weakTimer = new PXTimer();
            _fortifyTimer.OnTimerEnd += this.RemoveFortify;
            _weakTimer.OnTimerEnd += this.RemoveWeak;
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
            // Clearing the old named modifier first keeps at most one fortify active, and calling
            // again swaps its value and restarts the countdown from time.
            Mana.Instance.RemoveModifier(_fortifyName);
            Mana.Instance.AddModifier(new AttributeModifier(value, _fortifyName, kind));
            _fortifyTimer.ClearTimer();
            _fortifyTimer.StartTimer(time, false);
        }

        public void Weak(float value, float time, AttributeType kind)
        {
            Mana.Instance.RemoveModifier(_weakName);
            // Weak takes a positive amount and stores its negative, so a value of 5 becomes a -5
            // modifier.
            Mana.Instance.AddModifier(new AttributeModifier(-value, _weakName, kind));
            _weakTimer.ClearTimer();
            _weakTimer.StartTimer(time, false);
        }

        public void RemoveFortify()
        {
            _fortifyTimer.ClearTimer();
            Mana.Instance.RemoveModifier(_fortifyName);
        }

        public void RemoveWeak()
        {
            _weakTimer.ClearTimer();
            Mana.Instance.RemoveModifier(_weakName);
        }

    }
}
