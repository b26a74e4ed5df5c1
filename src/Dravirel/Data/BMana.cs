/*
 * A one-shot buff that restores mana once when used, with no duration and no BuffManager entry, so
 * Remove does nothing. The amount is manaAmount flat or, with isPercentage set, that percent of
 * either missing or maximum mana.
 */
using Dravirel.Invasion;
using Dravirel.RPG;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "New Buff Mana", menuName = "Buffs/Mana", order = 0)]
    public class BMana : BaseBuff
    {
        public float manaAmount;
        public bool isPercentage;
        public bool reefersToTheLostMana;
        public GameObject particle;
        public AudioClip sfx;

        public override void Use()
        {
            var healAmount = this.manaAmount;
            var currentMana = Mana.Instance.Current;
            var maxMana = Mana.Instance.Max;
            var difference = maxMana - currentMana;
            
            var finalMana = healAmount;
            // With manaAmount 20 at 50 of 200 mana, lost-mana mode adds 20*150/100 = 30 and
            // max-mana mode adds 40.
            if (isPercentage)
            {
                if (reefersToTheLostMana)
                {
                    finalMana = healAmount * difference / 100;
                }
                else
                {
                    finalMana = healAmount * maxMana / 100;
                }
            }
            
            Mana.Instance.Add(finalMana);
            BuffFXer.Instance.ShowFX(particle, sfx);
        }

        public override void Remove()
        {
        }
    }
}
