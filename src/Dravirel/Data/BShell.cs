/*
 * A one-shot buff that grants a shell through Health.AddShell instead of healing. It is sized like
 * the heal buffs: healAmount flat, or a percentage of lost or maximum HP. The shell's duration is
 * passed to Health; nothing is registered with BuffManager, so Remove is empty.
 */
using Dravirel.RPG;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "New Buff Shell", menuName = "Buffs/Shell", order = 0)]
    public class BShell : BaseBuff
    {
        public float duration = 20f;
        
        public float healAmount;
        public bool isPercentage;
        public bool reefersToTheLostHp;
        public GameObject particle;
        public AudioClip sfx;

        public override void Use()
        {
            var healAmount = this.healAmount;
            var currentHp = Health.Instance.Current;
            var maxHp = Health.Instance.Max;
            var difference = maxHp - currentHp;
            
            var finalShell = healAmount;
            if (isPercentage)
            {
                if (reefersToTheLostHp)
                {
                    finalShell = healAmount * difference / 100;
                }
                else
                {
                    finalShell = healAmount * maxHp / 100;
                }
            }
            
            // With healAmount 25 as a percentage of 200 max HP, a shell of 50 is added with
            // duration 20 by default.
            Health.Instance.AddShell(finalShell, duration);
            BuffFXer.Instance.ShowFX(particle, sfx);
        }

        public override void Remove()
        {
        }
    }
}
