/*
 * Passive talent that, every frame, turns a share of the player's flat maximum mana into bonus
 * attack and magic attack, and when maximized also raises maximum mana from magic attack. Update
 * clears its modifiers by name and then adds new ones, so the bonuses follow current stats.
 * ToString and the description methods build localized, color-tagged tooltip text.
 */
using TordeVel.Internationalization;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG.Talents
{
    public class Amplification : Talent
    {
        [Header("Maximized")]
        public float manaConversionOfSpellPower = 100f;

        public static Amplification Instance;

        /// <summary>
        /// Keyed by talent level: level 1 gives 2 and level 5 gives 10, and the curve interpolates
        /// the levels between them.
        /// </summary>
        public AnimationCurve damageIncreasePercentageCurve = new(
                        new Keyframe(1, 2f),
                        new Keyframe(5, 10f));

        public float damageIncreasePercentage
        {
            get
            {
                return damageIncreasePercentageCurve.Evaluate(currentLevel);
            }
        }

        public override void Init(NoyahID noyahID)
        {
            base.Init(noyahID);
            Instance = this;
        }

        public void Update()
        {
            if(init == false)
            {
                return;
            }

            // Removing first means each frame starts with no modifier under these keys, and a
            // locked talent is left with none at all.
            Stats.Instance.magicAttack.RemoveModifier(name);
            Stats.Instance.attack.RemoveModifier(name);
            Mana.Instance.RemoveModifier(name + "-max");
            
            if (!isUnlocked)
            {
                return;
            }

            // Example: at level 1 (value 2) with Mana.Flat 500, increasedDamage is 1000; with
            // magicAttack.Flat 200 the magic modifier is 1000 / 200 = 5. Each stat's modifier is
            // scaled to that stat's own flat value.
            float increasedDamage = damageIncreasePercentage * Mana.Instance.Flat;
            Stats.Instance.magicAttack.AddModifier(new AttributeModifier(increasedDamage / Stats.Instance.magicAttack.Flat,name,AttributeType.FlatPercentage));
            Stats.Instance.attack.AddModifier(new AttributeModifier(increasedDamage/Stats.Instance.attack.Flat, name, AttributeType.FlatPercentage));
    
            if(Maximized)
            {
                // Uses magic attack flat over mana flat times 100, for example 200 / 500 * 100 =
                // 40.
                Mana.Instance.AddModifier(new AttributeModifier((Stats.Instance.magicAttack.Flat/Mana.Instance.Flat)*100f, name + "-max", AttributeType.FlatPercentage));
            }   
        }

        public override string ToString()
        {
            string text = "";
            text += ParameterToString("damage-bonus", "Damage Bonus", damageIncreasePercentageCurve, ParamType.Percentage);
            text += "\n\n\n";
            text += "Level 15\n";
            text += MaximizedDescription();
            return text;
        }
        public override string NormalDescription()
        {
            return (InternationalizationManager.GetString(name, 1, "Your damage is increased by {{StatusPercentage}} of your maximum mana.")).Replace("{{StatusPercentage}}", "<color=#C3A186>" + damageIncreasePercentage.ToString("0.#") + "%</color>");
        }

        public override string MaximizedDescription()
        {
            string color = "#A25646";

            // Picks one of three tooltip colors: one above level 14, one at exactly 14, and a
            // default below that.
            if (currentLevel > 14)
            {
                color = "#DCCAB8";
            }
            else if (currentLevel == 14)
            {
                color = "#00B532";
            }

            return ("<color=" + color + ">" + (InternationalizationManager.GetString(name + "-max", 1, "Your maximum mana is increased by {{StatusPercentage}} of your spell damage.")).Replace("{{StatusPercentage}}", "<color=#C3A186>" + manaConversionOfSpellPower.ToString("0.#") + "%</color>") + "</color>");
        }
    }
}
