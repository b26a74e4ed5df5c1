/*
 * Gives attacks a chance to attach blood bats to the struck target. CalcChance rolls applyChance
 * against that target. On success it asks the target's StatsModifier to add the bat effect with
 * the armor reduction, to run its damage over batDuration and to slow movement for the same time.
 * All per-level numbers come from curves evaluated at currentLevel, and the remaining methods
 * build tooltip text.
 */
using TordeVel.Internationalization;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class BloodBat : Talent
    {
        /// <summary>
        /// Assigned in Init; the last initialized instance wins.
        /// </summary>
        public static BloodBat Instance;
        /// <summary>
        /// Keyed at every level from 1 to 5, so each level reads its own key directly; level 3
        /// deals 140 base damage.
        /// </summary>
        public AnimationCurve BaseDamage = new AnimationCurve(
            new Keyframe(1, 100f),
            new Keyframe(2, 120f),
            new Keyframe(3, 140f),
            new Keyframe(4, 160f),
            new Keyframe(5, 180f)
        );
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(
            new Keyframe(1, 30f),
            new Keyframe(2, 30f),
            new Keyframe(3, 30f),
            new Keyframe(4, 30f),
            new Keyframe(5, 30f)
        );
        public AnimationCurve ApplyChance = new AnimationCurve(
            new Keyframe(1, 20f),
            new Keyframe(2, 30f),
            new Keyframe(3, 40f),
            new Keyframe(4, 50f),
            new Keyframe(5, 60f)
        );
        public AnimationCurve BatDuration = new AnimationCurve(
            new Keyframe(1, 5f),
            new Keyframe(2, 5f),
            new Keyframe(3, 5f),
            new Keyframe(4, 5f),
            new Keyframe(5, 5f)
        );
        public AnimationCurve SlowPercentage = new AnimationCurve(
            new Keyframe(1, 25f),
            new Keyframe(2, 25f),
            new Keyframe(3, 25f),
            new Keyframe(4, 25f),
            new Keyframe(5, 25f)
        );

        /// <summary>
        /// Sent with every successful roll regardless of Maximized.
        /// </summary>
        [Header("Maximized")]
        public float armorPercentageReduction = 40f;

        public float baseDamage => BaseDamage.Evaluate(currentLevel);

        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);

        public float applyChance => ApplyChance.Evaluate(currentLevel);

        public float batDuration => BatDuration.Evaluate(currentLevel);

        public float slowPercentage => SlowPercentage.Evaluate(currentLevel);

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public void CalcChance(GameObject target)
        {
            // Nothing happens until the talent is initialized and unlocked, so callers can invoke
            // this on every hit.
            if (!init) return;
            if (!isUnlocked) return;

            // At level 1 applyChance is 20, passed to PXDice.GiveMe as the roll's chance value.
            if (!PXDice.GiveMe(applyChance)) return;

            // The target is expected to carry a StatsModifier; the result is used without a null
            // check.
            var stmod = target.GetComponent<StatsModifier>();
            stmod.CmdAddBloodBat(armorPercentageReduction, batDuration);
            // The spell-power share is converted to a flat amount first: 30 with magic attack 200
            // gives 30 / 100 * 200 = 60, passed alongside the base damage.
            stmod.ProcessBloodBat(baseDamage, spellPowerPercentageScaling / 100f * Stats.Instance.magicAttack.Current, batDuration);
            // The slow is keyed by this talent's name and negated, so 25 becomes a -25 move speed
            // modifier lasting batDuration.
            stmod.AddMoveSpeedModifier(name, -slowPercentage, batDuration);
        }

        public override string ToString()
        {
            // Lists only damage and spell power; the apply chance appears only through
            // NormalDescription.
            return
               string.Empty +
               ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal, "", "", false) +
               ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage, "", "", false) +
               "\n\n\n" +
               "Level 15\n" +
               MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Your attacks have a {{ChancePercentage}} chance to summon blood bats that cling to the first target, dealing {{BaseDamage}} + ({{SpellPower}}) damage per second and reducing Movement Speed by 25%.").Replace("{{ChancePercentage}}", "<color=#C3A186>" + applyChance.ToString("0.#") + "%</color>").Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
        }

        public override string MaximizedDescription()
        {
            var color = "#A25646";
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Blood bats now stun the first target for 3s, reducing {{StatusPercentage}} their physical and magical armor during stun.").Replace("{{StatusPercentage}}", "<color=#C3A186>" + armorPercentageReduction.ToString("0.#") + "%</color>") + "</color>";
        }
    }
}
