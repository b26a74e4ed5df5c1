/*
 * Defines a heal asset that adds health to the Health singleton at once and then optionally plays
 * FX. The amount is either the flat healAmount or a percentage of maximum or missing health.
 */
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.Data
{
    [CreateAssetMenu(fileName = "new Heal", menuName = "Buffs/Heal")]
    public class BHeal : BaseBuff
    {
        public float healAmount;
        public bool isPercentage;
        public bool reefersToTheLostHp;
        public GameObject particle;
        public AudioClip sfx;

        public override void Use()
        {
            float amount = healAmount;
            float hp = Health.Instance.Current;
            float maxHp = Health.Instance.Max;
            float loss = maxHp - hp;
            float result = amount;
            // In percentage mode, with max 200 and current 150, a healAmount of 20 heals 10 when
            // reefersToTheLostHp is set (20% of 50 lost) or 40 otherwise (20% of 200).
            if (isPercentage)
            {
                if (reefersToTheLostHp)
                {
                    result = amount * loss / 100;
                }
                else
                {
                    result = amount * maxHp / 100;
                }
            }

            Health.Instance.Add(result);
            if (particle != null && sfx != null)
            {
                BuffFXer.Instance.ShowFX(particle, sfx);
            }
        }

        public override void Remove()
        {
        }
    }
}
