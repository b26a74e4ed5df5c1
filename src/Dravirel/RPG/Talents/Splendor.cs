/*
 * Passive talent that, once unlocked, tells HitboxManager on every frame that Splendor is active
 * and which heal percentage applies at the current level. Init publishes the instance through the
 * static Instance field. Update sets the flag back to false while the talent is locked. The
 * remaining methods build the tooltip texts.
 */
using TordeVel.Internationalization;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class Splendor : Talent
    {
        public static Splendor Instance;
        /// <summary>
        /// Static and fixed; shown in the maximized description as the damage reduction percentage.
        /// </summary>
        public static float damageReduction = 25f;
        [Header("Curves")]
        public AnimationCurve HealPercentage;

        /// <summary>
        /// Only shown in the description text in this class.
        /// </summary>
        public float splendorTime;
        
        public float healPercentage => HealPercentage.Evaluate(currentLevel);
        public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
            // Instance is set in Init, not in Awake, so it stays null until the talent is
            // initialized.
            Instance = this;
        }

        public override void Update()
        {
            base.Update();

            // Before Init, HitboxManager is left unchanged.
            if (!init) return;

            if (isUnlocked == false)
            {
                HitboxManager.Instance.hasSplendor = false;
                return;
            }

            HitboxManager.Instance.hasSplendor = true;
            // Evaluated again every frame, so a level change takes effect on the next Update.
            HitboxManager.Instance.splendorPercentage = HealPercentage.Evaluate(currentLevel);
        }

        public override string ToString()
        {
            string text = string.Empty;
            // Heal is the only stat line, and it is left out if the curve is flat between levels 1
            // and 5.
            text += ParameterToString("heal", "Heal", HealPercentage, ParamType.Percentage);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();
            return text;
        }

        public override string NormalDescription()
        {
            string text = InternationalizationManager.GetString(name, 1, "Applies Splendor to all allies affected by Divine Star for {{Time}}, each time Rhys deals damage, he will heal {{Percentage}} of the damage dealt to all allies affected by Splendor.");
            text = text.Replace("{{Time}}", "<color=#C3A186>" + splendorTime.ToString("0.#") + "s</color>");
            text = text.Replace("{{Percentage}}", "<color=#C3A186>" + healPercentage.ToString("0.#") + "%</color>");

            return text;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";

            string text = InternationalizationManager.GetString(name + "-max", 1, "Allies affected by Splendor take {{Percentage}} less damage.");
            text = text.Replace("{{Percentage}}", "<color=#C3A186>" + damageReduction.ToString("0.#") + "%</color>");
            
            return "<color=" + color + ">" + text + "</color>";
        }
    }
}
