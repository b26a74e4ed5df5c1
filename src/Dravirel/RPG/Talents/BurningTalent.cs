/*
 * Applies stacking burn effects. ApplyBurning first checks that the target has a Burning component
 * below the stack cap. It then computes fire damage from a base plus a share of magic attack,
 * reduces it by magic armor and hands it to HitboxManager with a duration. Maximized raises both
 * the stack cap and the duration. BurningRushCalculator reads IsTargetBurning to decide its stun.
 */
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class BurningTalent : Talent
    {
        public static BurningTalent Instance;

        [Header("Burning Config")]
        public int maxStacksOnMaximized = 5;
        public int maxStacks = 2;
        public int timeOnMaximized = 10;
        public int time = 3;

        /// <summary>
        /// Both curves are created without keys, so their values come from what is set on the
        /// component.
        /// </summary>
        public AnimationCurve damageBaseCurve = new AnimationCurve();
        public AnimationCurve percentageOfMagicAttackCurve = new AnimationCurve();
        [HideInInspector]
        public float damageBase => damageBaseCurve.Evaluate(currentLevel);
        [HideInInspector]
        public float percentageOfMagicAttack => percentageOfMagicAttackCurve.Evaluate(currentLevel);

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public void ApplyBurning(ITarget target)
        {
            if (!init) return;
            if (!isUnlocked) return;

            // Skips targets without a Burning component and targets already at the cap.
            if (!CanApplyBurning(target.Target.GetComponent<Burning>())) return;

            // Base plus a share of magic attack: base 50, magic attack 200 and 20 give 50 + 200 *
            // 20 / 100 = 90. The result is truncated to an int before the fire bonus is applied.
            var dmg = damageBase + Stats.Instance.magicAttack.Current * percentageOfMagicAttack / 100f;
            dmg = Stats.Instance.GetBonus((int)dmg, Elements.Fire);

            // The damage is armor-reduced once here, before it is sent along with the caster's ID
            // from NoyahID.Instance.
            HitboxManager.Instance.AddBurningOn(
                target.GetID(),
                NoyahID.Instance.GetID(),
                ArmorManager.Instance.ReduceDamage(dmg, target.GetMagicArmor(), Level.Instance.current, target.GetLevel()),
                Maximized ? timeOnMaximized : time
            );
        }

        public bool IsTargetBurning(ITarget target)
        {
            var burning = target.Target.GetComponent<Burning>();
            // A component with zero stacks counts as not burning.
            return burning != null && burning.stacks > 0;
        }

        public bool CanApplyBurning(Burning burning)
        {
            if (burning == null) return false;
            return burning.stacks < (Maximized ? maxStacksOnMaximized : maxStacks);
        }

        public override string ToString()
        {
            return
               string.Empty +
               ParameterToString("damage", "Damage", damageBaseCurve, ParamType.Normal, "", "", false) +
               ParameterToString("spell-power", "Spell Power", percentageOfMagicAttackCurve, ParamType.Percentage, "", "", false) +
               "\n\n\n" +
               "Level 15\n" +
               MaximizedDescription();
        }

        public override string NormalDescription()
        {
            return InternationalizationManager.GetString(name, 1, "Your third attack of the combo burns the target with {{BaseDamage}} + ({{SpellPower}}) damage, over 3s, stacking up to 2 times.").Replace("{{BaseDamage}}", "<color=#E6811F>" + damageBase.ToString("0.#") + "</color>").Replace("{{SpellPower}}", "<color=#8649E9>" + percentageOfMagicAttack.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");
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
            return "<color=" + color + ">" + InternationalizationManager.GetString(name + "-max", 1, "Your targets now burn for 10s, stacking up to 5 times.") + "</color>";
        }
    }
}
