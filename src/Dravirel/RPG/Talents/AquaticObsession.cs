/*
 * Stacking passive. Each Increase adds a stack, up to counterLimit, and Apply rebuilds a magic
 * attack bonus equal to the per-stack percentage times the stack count, refreshes the buff and
 * schedules Decrease 10 s later. Decrease clears all stacks at once, so the bonus lasts only while
 * Increase keeps being called within 10 s. When maximized and at five stacks, it also raises
 * movement speed and cooldown reduction.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class AquaticObsession : Talent
    {
        public static AquaticObsession Instance;

        [Header("Maximized")]
        public int moveSpeedPercentageModifier = 25;
        public int cooldownPercentageModifier = 25;

        public int counterLimit = 5;

        /// <summary>
        /// Current stack count, kept between 0 and counterLimit by Increase and reset to 0 by
        /// Decrease and by Update while inactive.
        /// </summary>
        private int _counter;

        public AnimationCurve SpellPowerPercentagePerCounter = new(
                        new Keyframe(1, 5f),
                        new Keyframe(2, 7f),
                        new Keyframe(3, 9f),
                        new Keyframe(4, 11f),
                        new Keyframe(5, 13f));

        public float spellPowerPercentagePerCounter
        {
            get
            {
                return SpellPowerPercentagePerCounter.Evaluate(currentLevel);
            }
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        private void Update()
        {
            // While uninitialized or locked, each frame clears the stacks and reapplies, which
            // leaves only a zero magic attack modifier and adds no buff.
            if (init == false || !isUnlocked)
            {
                _counter = 0;
                Apply();
            }
        }

        public void Increase()
        {
            if(init == false || !isUnlocked)
            {
                return;
            }

            if (_counter < counterLimit)
            {
                _counter++;
            }

            Apply();
        }

        public void Decrease()
        {
            if (_counter > 0)
            {
                _counter = 0;
                Apply();
                BuffManager.Instance.BuffRemove(name);
            }
        }

        public void Apply()
        {
            Stats.Instance.magicAttack.RemoveModifier(name);
            Stats.Instance.moveSpeed.RemoveModifier(name);
            Stats.Instance.cooldownReduction.RemoveModifier(name);

            if (_counter > 0)
            {
                BuffManager.Instance.AddBuffOverId(new BuffInfo(name, icon, 10f, null));
            }

            // Added even at zero stacks; for example, level 3 (value 9) with 3 stacks gives 27.
            Stats.Instance.magicAttack.AddModifier(new AttributeModifier(spellPowerPercentagePerCounter * _counter, name, AttributeType.Percentage));

            // The extra bonuses require exactly five stacks.
            if (Maximized && _counter == 5)
            {
                Stats.Instance.moveSpeed.AddModifier(new AttributeModifier(moveSpeedPercentageModifier, name, AttributeType.Percentage));
                // cooldownReduction receives a Simple value ten times the percentage, so 25
                // becomes 250.
                Stats.Instance.cooldownReduction.AddModifier(new AttributeModifier(cooldownPercentageModifier*10f, name, AttributeType.Simple));
            }

            // Cancelling first makes each Apply restart the 10 s countdown. Decrease itself calls
            // Apply, which schedules another Decrease that finds no stacks and does nothing.
            CancelInvoke("Decrease");
            Invoke(nameof(Decrease), 10f);
        }
        public override string ToString()
        {
            string text = "";
            text += ParameterToString("increased-spell", "Increased Spell", SpellPowerPercentagePerCounter, ParamType.Percentage);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();
            return text;
        }

        public override string NormalDescription()
        {
            return (InternationalizationManager.GetString(name, 1, "Whenever you use an ability, your magic damage is increased by {{Percentage}} for 10s, stacking up to 5x. Using an ability resets the duration of the effect.")).Replace("{{Percentage}}", "<color=#C3A186>" + spellPowerPercentagePerCounter.ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";

            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            // The maximized text fills its placeholder from moveSpeedPercentageModifier alone.
            return ("<color=" + color + ">" + (InternationalizationManager.GetString(name + "-max", 1, "On maximum stack, you also gain {{Percentage}} of reduced cooldown and movement speed.")).Replace("{{Percentage}}", "<color=#C3A186>" + moveSpeedPercentageModifier.ToString("0.#") + "%</color>") + "</color>");
        }
    }
}
