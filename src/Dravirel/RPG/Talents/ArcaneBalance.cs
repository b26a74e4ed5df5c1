/*
 * Passive that picks one of two states each frame based on mana. Above the threshold of 50 it
 * grants percentage bonuses to attack and magic attack; otherwise it boosts mana regeneration.
 * Entering one state first removes the other state's modifiers and buff. A state's modifiers are
 * added only when its buff id is absent, so they are applied on entry rather than every frame.
 * When maximized, each entry into the low state also raises StaticSeal's multiplier, and a timed
 * buff's removal callback takes that increase back.
 */
using com.ootii.Messages;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using Dravirel.MONNetwork.Core;
using UnityEngine;
using System.Linq;

namespace Dravirel.RPG.Talents
{
    public class ArcaneBalance : Talent
    {
        [Header("Maximized")]
        public float sealIncreaseMultiplier = 3;
        public float sealIncreaseDuration = 3;

        public static ArcaneBalance Instance;

        /// <summary>
        /// Level 1 gives 20 and level 5 gives 40; manaRegenIncreasePercentageCurve below uses the
        /// same keys.
        /// </summary>
        public AnimationCurve damageIncreasePercentageCurve = new(
                        new Keyframe(1, 20f),
                        new Keyframe(5, 40f));

        public float damageIncreasePercentage
        {
            get
            {
                return damageIncreasePercentageCurve.Evaluate(currentLevel);
            }
        }

        public AnimationCurve manaRegenIncreasePercentageCurve = new(
                       new Keyframe(1, 20f),
                       new Keyframe(5, 40f));

        public float manaRegenIncreasePercentage
        {
            get
            {
                return manaRegenIncreasePercentageCurve.Evaluate(currentLevel);
            }
        }


        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        private void Update()
        {
            if(init == false)
            {
                return;
            }

            // A locked talent strips both states, so no bonus remains once it is locked.
            if (!isUnlocked)
            {
                RemoveMore();
                RemoveLess();
                return;
            }

            // Mana.Normalized is compared against 50, and exactly 50 falls into the low state.
            if (Mana.Instance.Normalized > 50f)
            {
                More();
            }
            else
            {
                Less();
            }
        }

        public void More()
        {
            RemoveLess();

            // The buff id also marks that this state's modifiers are already in place.
            if (BuffManager.Instance.buffs.FirstOrDefault(b => b.id.Equals(name + "-more")) == null)
            {
                // The buff and both modifiers share the id name + "-more", which RemoveMore uses
                // to remove them together.
                BuffManager.Instance.AddBuff(new BuffInfo(name + "-more", icon, 1f, null, true));

                Stats.Instance.magicAttack.AddModifier(new AttributeModifier(damageIncreasePercentage, name + "-more", AttributeType.Percentage));
                Stats.Instance.attack.AddModifier(new AttributeModifier(damageIncreasePercentage, name + "-more", AttributeType.Percentage));
            }  
        }

        public void Less()
        {
            RemoveMore();

            if (BuffManager.Instance.buffs.FirstOrDefault(b => b.id.Equals(name + "-less")) == null)
            {
                BuffManager.Instance.AddBuff(new BuffInfo(name + "-less", icon, 1f, null, true));

                Stats.Instance.manaRegeneration.AddModifier(new AttributeModifier(manaRegenIncreasePercentage, name + "-less", AttributeType.Percentage));

                // Every entry into the low state adds sealIncreaseMultiplier again; it is
                // subtracted only through OnSealBuffEnds when BuffManager removes the "-max" buff.
                if (Maximized)
                {
                    StaticSeal.Instance.staticSealMultiplier += sealIncreaseMultiplier;
                    BuffManager.Instance.AddBuff(new BuffInfo(name + "-max", icon, sealIncreaseDuration, new BuffRemoval(OnSealBuffEnds), false));
                }
            } 
        }

        private void OnSealBuffEnds()
        {
            StaticSeal.Instance.staticSealMultiplier -= sealIncreaseMultiplier;
        }

        public override string ToString()
        {
            string text = "";
            text += ParameterToString("damage-bonus", "Damage Bonus", damageIncreasePercentageCurve, ParamType.Percentage);
            text += ParameterToString("mana-regen", "Mana Regen", manaRegenIncreasePercentageCurve, ParamType.Percentage);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();
            return text;
        }
        public override string NormalDescription()
        {
            return (InternationalizationManager.GetString(name, 1, "Whenever Mana is above 50% it increases {{StatusPercentage}} damage. Whenever Mana is below 50% it increases {{ManaRegenPercentage}} mana regeneration.")).Replace("{{StatusPercentage}}", "<color=#C3A186>" + damageIncreasePercentage.ToString("0.#") + "%</color>").Replace("{{ManaRegenPercentage}}", "<color=#C3A186>" + manaRegenIncreasePercentage.ToString("0.#") + "%</color>");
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

            return ("<color=" + color + ">" + (InternationalizationManager.GetString(name + "-max", 1, "Going below 50% mana triples the damage dealt by Static Seal within {{Time}}.")).Replace("{{Time}}", "<color=#C3A186>" + sealIncreaseDuration.ToString("0.#") + "s</color>") + "</color>");
        }

        /// <summary>
        /// Leaves the "-max" buff in place, so a StaticSeal boost runs its full duration even after
        /// mana rises again.
        /// </summary>
        public void RemoveLess()
        {
            Stats.Instance.manaRegeneration.RemoveModifier(name + "-less");
            BuffManager.Instance.BuffRemove(name + "-less");
        }

        /// <summary>
        /// Clears both attack stats because More adds to both.
        /// </summary>
        public void RemoveMore()
        {
            Stats.Instance.magicAttack.RemoveModifier(name + "-more");
            Stats.Instance.attack.RemoveModifier(name + "-more");
            BuffManager.Instance.BuffRemove(name + "-more");
        }


    }
}
