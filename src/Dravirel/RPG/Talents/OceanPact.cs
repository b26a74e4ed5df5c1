/*
 * A talent whose damage absorption percentage comes from a level curve and appears in its tooltip,
 * and whose maximized form drives an enraged state on the water elemental. Init registers the
 * static Instance and schedules CheckSendBuff every two seconds. When the talent is maximized,
 * CheckSendBuff sends the local player's normalized health through TalentManager. Buff takes a
 * health value and, when the elemental has an AI, turns the rage modifiers, animation speed and
 * attack interval on or off around lowHealthPoint. The remaining members build localized tooltip
 * text.
 */
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.TALSAREL;
using UnityEngine;
using UnityEngine.UI;
using TordeVel.Internationalization;

namespace Dravirel.RPG.Talents
{
    public class OceanPact : Talent
    {
        public static OceanPact Instance;
        /// <summary>
        /// Every key from level 1 to 5 holds 7, so damagePercentageAbsortion evaluates to 7 across
        /// that range unless the curve is edited in the inspector; at level 3 the description shows
        /// "7%".
        /// </summary>
        public AnimationCurve DamagePercentageAbsortion = new AnimationCurve(
            new Keyframe(1, 7),
            new Keyframe(2, 7), 
            new Keyframe(3, 7),
            new Keyframe(4, 7),
            new Keyframe(5, 7)
        );
        [Header("Maximized")]
        public float lowHealthPoint;
        public float summonMoveSpeedPercentageIncrease;
        public float summonDamagePercentageIncrease;
        /// <summary>
        /// Refreshed from elemental.currentAi on every Buff call and used only to decide whether
        /// the elemental has an AI to buff.
        /// </summary>
        private AIBrain ai;


        public WaterElemental elemental;

        public float damagePercentageAbsortion
        {
            get
            {
                return DamagePercentageAbsortion.Evaluate(currentLevel);
            }
        }

        /// <summary>
        /// Calls Unity's InvokeRepeating by method name: the first call to CheckSendBuff comes
        /// after 2 seconds, then one every 2 seconds.
        /// </summary>
        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
            InvokeRepeating("CheckSendBuff", 2f, 2f);
        }

        /// <summary>
        /// Found by its string name through InvokeRepeating, so renaming it silently stops the
        /// periodic send.
        /// </summary>
        public void CheckSendBuff()
        {
            if (Maximized)
            {
                //call rpc
                TalentManager.Instance.CmdOceanPact(Health.Instance.Normalized);
            }
        }

        /// <summary>
        /// Does nothing while the elemental has no current AI, so a buff request that arrives
        /// before the elemental spawns is dropped.
        /// </summary>
        public void Buff(float hp)
        {
            ai = elemental.currentAi;
            if (ai != null)
            {
                CheckLowHealthBuff(hp);
            }
        }

        /// <summary>
        /// Each call applies whichever branch fits the current health, so the named modifiers are
        /// added again, or removed again, on every request rather than only when health crosses the
        /// threshold.
        /// </summary>
        public void CheckLowHealthBuff(float hpPercentage)
        {
            // The test is inclusive: with lowHealthPoint 30, a value of exactly 30 enrages the
            // elemental, and 31 takes the else branch.
            if (hpPercentage <= lowHealthPoint)
            {
                //Enable buff
                elemental.currentModifier.AddAttackModifier(name, summonDamagePercentageIncrease, 1, true);
                elemental.currentModifier.AddMoveSpeedModifier(name, summonMoveSpeedPercentageIncrease, 1, true);

                elemental.currentAi.RpcPlayRageFeedback();
                elemental.currentAnimator.speed = 1.5f;

                // Rage runs animation at 1.5 and sets attack speed 0.25. The else branch restores
                // 1 and 0.5, which are the calm values this class assumes.
                elemental.currentAi.CmdSetAttackSpeed(0.25f);

                
            }
            else
            {
                //Disable buff
                elemental.currentModifier.RemoveMoveSpeedModifier(name);
                elemental.currentModifier.RemoveAttackModifier(name);

                elemental.currentAi.RpcStopRageFeedback();
                elemental.currentAnimator.speed = 1f;

                elemental.currentAi.CmdSetAttackSpeed(0.5f);
            }
        }

        public override string ToString()
        {
            string parameters = string.Empty;
            // Three newlines separate the level curve line from the maximized section, which is
            // always appended under a fixed "Level 15" label whatever the current level.
            parameters += ParameterToString("damage", "Damage", DamagePercentageAbsortion, ParamType.Percentage) + "\n\n\n";
            parameters += "Level 15" + "\n";
            parameters += MaximizedDescription();
            return parameters;
        }


        public override string NormalDescription()
        {
            string normal = InternationalizationManager.GetString(name, 1,
                "{{Percentage}} of damage taken by Ninn is absorbed by the water elemental.");
            normal = normal.Replace("{{Percentage}}", "<color=#C3A186>" + damagePercentageAbsortion.ToString("0.#") + "%</color>");
            return normal;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            // Colour depends on level: the default below 14, a separate colour at exactly 14, and
            // a third above 14.
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }
            string maximized = $"<color={color}>"
                + InternationalizationManager.GetString(name + "-max", 1, "If Ninn is below {{Percentage}} health, the elemental becomes enraged, dealing double damage and doubling its attack and movement speed.")
                + "</color>";
            maximized = maximized.Replace("{{Percentage}}", "<color=#C3A186>" + lowHealthPoint.ToString("0.#") + "%</color>");
            return maximized;
        }
    }
}
