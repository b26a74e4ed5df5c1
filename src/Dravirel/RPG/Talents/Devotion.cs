/*
 * Passive talent that reads a defense value from the Defense curve at the current level and, once
 * initialized, copies currentLevel into TalentManager.rhysDevotionLevel every frame. The rest
 * builds its tooltip and localized descriptions, with the maximized heal figures taken from two
 * flat fields rather than curves.
 */
using TordeVel.Internationalization;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class Devotion : Talent
    {
        public static Devotion Instance;
        public AnimationCurve Defense;
        public float baseHeal;
        public float spellPowerPercentage;
        
        public float defense => Defense.Evaluate(currentLevel);

        public override void Init(MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public override void Update()
        {
            base.Update();
            if (!init)
                return;

            // Written every frame so the shared level stays current after the level changes.
            TalentManager.Instance.rhysDevotionLevel = currentLevel;
        }

        public override string ToString()
        {
            return "" +
                   ParameterToString("armor", "Armor", Defense, ParamType.Normal, preAmountDisplay:"+") +
                   "\n\n\n" +
                   $"Level 15\n" +
                   MaximizedDescription();
        }

        public override string NormalDescription()
        {
            // The defense value is shown with a percent sign.
            return InternationalizationManager.GetString(name, 1, "Allies in the Consecration area have their defense increased by {{Defense}} for by 15s.")
                .Replace("{{Defense}}", $"<color=#C3A186>{defense:0.#}%</color>");
        }

        public override string MaximizedDescription()
        {
            // Uses three color tiers: below level 14, exactly 14, and above 14.
            string color = "#A25646";

            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";
            
            return ($"<color={color}>" + InternationalizationManager.GetString(name + "-max", 1, "Heals {{Heal}} + ({{SpellPower}}) of health per second.") + $"</color>")
                .Replace("{{Heal}}", $"<color=#C3A186>{baseHeal:0.#}</color>")
                .Replace("{{SpellPower}}", $"<color=#C3A186>{spellPowerPercentage:0.#}</color>");
        }
    }
}
