/*
 * Spawns a pooled damaging area at a given position and, at the maximized level, grants a timed
 * attack speed buff. Apply is the caster path: it spawns the area with this talent's damage, asks
 * TalentManager to show the area over the network and adds the buff, whose expiry calls Remove.
 * SpawnArea with isCaster set to false only casts the area and sets no damage. Damage and spell
 * power come from level curves keyed at levels 1 to 5.
 */
using Lean.Pool;
using TordeVel.Internationalization;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class StaticSeal : Talent
    {
        public static StaticSeal Instance;

        /// <summary>
        /// Base damage by level; level 3 gives 150, which SpawnArea multiplies by
        /// staticSealMultiplier.
        /// </summary>
        public AnimationCurve BaseDamage = new AnimationCurve(new Keyframe(1, 100), new Keyframe(2, 125), new Keyframe(3, 150), new Keyframe(4, 175), new Keyframe(5, 200));
        public AnimationCurve SpellPowerPercentageScaling = new AnimationCurve(new Keyframe(1, 20), new Keyframe(2, 25), new Keyframe(3, 30), new Keyframe(4, 35), new Keyframe(5, 40));
        public AnimationCurve Duration = new AnimationCurve(new Keyframe(1, 7), new Keyframe(2, 7), new Keyframe(3, 7), new Keyframe(4, 7), new Keyframe(5, 7));
        public GameObject staticSealAOE;


        [Header("Maximized")]
        public float attackSpeedDuration = 3;
        /// <summary>
        /// Private, so it is only set here; it is added as a percentage modifier on attack speed.
        /// </summary>
        private float attackSpeedIncreasePercentage = 30;

        /// <summary>
        /// Scales the base damage of caster areas only.
        /// </summary>
        public float staticSealMultiplier = 1;

        public float baseDamage => BaseDamage.Evaluate(currentLevel);
        public float spellPowerPercentageScaling => SpellPowerPercentageScaling.Evaluate(currentLevel);
        public float duration => Duration.Evaluate(currentLevel);
        
        public override void Init(Dravirel.MONNetwork.Core.NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public void Apply(Vector3 position)
        {
            SpawnArea(position, true);
            TalentManager.Instance.CmdShowStaticSealArea(position);

            if (Maximized)
            {
                // The buff and the modifier both use the talent's name as their key; when the buff
                // expires it calls Remove, which drops the modifier by that name.
                BuffManager.Instance.AddBuff(new BuffInfo(name, icon, attackSpeedDuration, Remove));
                Stats.Instance.attackSpeed.AddModifier(new AttributeModifier(attackSpeedIncreasePercentage, name, AttributeType.Percentage));
            }
        }

        public void SpawnArea(Vector3 position, bool isCaster)
        {
            // The object comes from LeanPool and may be a reused instance, which is why the caster
            // path sets its hitbox values again on every spawn.
            GameObject areaObject = LeanPool.Spawn(staticSealAOE);
            areaObject.transform.position = position;

            AOE aoe = areaObject.GetComponent<AOE>();
            // Only the caster's copy gets damage values and Init, while a remote copy only calls
            // Cast; for example, level 2 with a multiplier of 1.5 gives 125 * 1.5 = 187.5 damage.
            if (isCaster)
            {
                Hitbox hitbox = areaObject.GetComponent<Hitbox>();
                hitbox.damage.statusPercentage = spellPowerPercentageScaling;
                hitbox.damage.damage = baseDamage * staticSealMultiplier;
                aoe.Init();
            }

            aoe.Cast();
        }
        
        public void Remove()
        {
            Stats.Instance.attackSpeed.RemoveModifier(name);
        }

        public override string ToString()
        {
            string text = string.Empty;

            // Duration gets no stat line here.
            text += ParameterToString("damage", "Damage", BaseDamage, ParamType.Normal);
            text += ParameterToString("spell-power", "Spell Power", SpellPowerPercentageScaling, ParamType.Percentage);

            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();

            return text;
        }

        public override string NormalDescription()
        {
            string text = InternationalizationManager.GetString(name, 1, "Using an offensive skill marks the target for 7s. If any damage is dealt to it, the mark is consumed, dealing {{BaseDamage}} + ({{SpellPower}}) damage.");
            text = text.Replace("{{BaseDamage}}", "<color=#E6811F>" + baseDamage.ToString("0.#") + "</color>");
            text = text.Replace("{{SpellPower}}", "<color=#8649E9>" + spellPowerPercentageScaling.ToString("0.#") + "% " + InternationalizationManager.GetString("spell-power", 0, "") + "</color>");

            return text;
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";
            if (currentLevel > 14)
                color = "#DCCAB8";
            else if (currentLevel == 14)
                color = "#00B532";
            
            // Both values are fixed fields rather than curves, so this text is the same at every
            // level and only the color changes.
            string text = InternationalizationManager.GetString(name + "-max", 1, "Consuming the mark increases {{AtkSpeedPercentage}} attack speed for {{AtkSpeedDuration}}.");
            text = text.Replace("{{AtkSpeedPercentage}}", "<color=#C3A186>" + attackSpeedIncreasePercentage.ToString("0.#") + "%</color>");
            text = text.Replace("{{AtkSpeedDuration}}", "<color=#C3A186>" + attackSpeedDuration.ToString("0.#") + "s</color>");
            
            return "<color=" + color + ">" + text + "</color>";
        }
    }
}
