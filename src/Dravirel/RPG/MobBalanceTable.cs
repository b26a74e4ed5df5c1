/*
 * Stores one mob archetype's stat and reward curves by level plus five patent growth curves. Each
 * stat getter evaluates the stat's base curve at the level and multiplies it by the patent's
 * growth curve at the same level, so patent raises a stat by a level-dependent factor.
 * DifficultyData holds one table per balance type and picks which one to ask. The initializers
 * only set default keys at levels 1 and 80; an asset's serialized curves replace them.
 */
using System;
using UnityEngine;
using Dravirel.RPG.Enemies;

namespace Dravirel.RPG
{
    [Serializable]
    public class MobBalanceTable
    {
        /// <summary>
        /// Defaults go from 200 at level 1 to 5000 at level 80; levels outside 1..80 take the
        /// nearest end value.
        /// </summary>
        [Header("Stats")]
        public AnimationCurve health = new AnimationCurve(
            new Keyframe(1, 200),
            new Keyframe(80, 5_000)
        );
        
        public AnimationCurve attack = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        public AnimationCurve magicAttack = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        public AnimationCurve armor = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        public AnimationCurve magicArmor= new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        /// <summary>
        /// Move speed ranges only from 1 to 1.2 and is not multiplied by a patent curve.
        /// </summary>
        public AnimationCurve moveSpeed = new AnimationCurve(
            new Keyframe(1, 1),
            new Keyframe(80, 1.2f)
        );
        
        /// <summary>
        /// Critical is multiplied by the patent curve like the other stats, so a legendary mob at
        /// level 80 gets 1.2 × 3 = 3.6 by default.
        /// </summary>
        public AnimationCurve critical = new AnimationCurve(
            new Keyframe(1, 1),
            new Keyframe(80, 1.2f)
        );
        
        [Header("Rewards")]
        public AnimationCurve xp = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        public AnimationCurve gold = new AnimationCurve(
            new Keyframe(1, 10),
            new Keyframe(80, 200)
        );
        
        /// <summary>
        /// Multipliers for each patent; by default Normal stays at 1 at every level and Legendary
        /// grows from 1.8 to 3, so higher patents also pull further ahead with level.
        /// </summary>
        [Header("Rarities")]
        public AnimationCurve normalGrowthCurve = new AnimationCurve(
            new Keyframe(1, 1),
            new Keyframe(80, 1f)
        );
        
        public AnimationCurve rareGrowthCurve = new AnimationCurve(
            new Keyframe(1, 1.2f),
            new Keyframe(80, 1.4f)
        );
        
        public AnimationCurve eliteGrowthCurve = new AnimationCurve(
            new Keyframe(1, 1.4f),
            new Keyframe(80, 1.6f)
        );
        
        public AnimationCurve exoticGrowthCurve = new AnimationCurve(
            new Keyframe(1, 1.6f),
            new Keyframe(80, 1.8f)
        );
        
        public AnimationCurve legendaryGrowthCurve = new AnimationCurve(
            new Keyframe(1, 1.8f),
            new Keyframe(80, 3)
        );

        /// <summary>
        /// Maps a patent to its multiplier curve; any MobPatent without a case throws
        /// ArgumentOutOfRangeException, which every getter except GetMoveSpeed passes on.
        /// </summary>
        private AnimationCurve GetPatentCurve(MobPatent patent)
        {
            switch (patent)
            {
                case MobPatent.Normal:
                    return normalGrowthCurve;
                case MobPatent.Rare:
                    return rareGrowthCurve;
                case MobPatent.Elite:
                    return eliteGrowthCurve;
                case MobPatent.Exotic:
                    return exoticGrowthCurve;
                case MobPatent.Legendary:
                    return legendaryGrowthCurve;
                default:
                    throw new ArgumentOutOfRangeException(nameof(patent), patent, null);
            }
        }
        
        /// <summary>
        /// With default curves, level 1 Normal gives 200 × 1 = 200, level 1 Rare 200 × 1.2 = 240,
        /// and level 80 Legendary 5000 × 3 = 15000.
        /// </summary>
        public float GetHealth(int level, MobPatent patent)
        {
            float healthAmount = health.Evaluate(level);
            
            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return healthAmount * curveMultiplier;
        }
        
        public float GetAttack(int level, MobPatent patent)
        {
            float attackAmount = attack.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return attackAmount * curveMultiplier;
        }
        
        public float GetMagicAttack(int level, MobPatent patent)
        {
            float magicAttackAmount = magicAttack.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return magicAttackAmount * curveMultiplier;
        }
        
        public float GetArmor(int level, MobPatent patent)
        {
            float defenseAmount = armor.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return defenseAmount * curveMultiplier;
        }
        
        public float GetMagicArmor(int level, MobPatent patent)
        {
            float magicArmorAmount = magicArmor.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return magicArmorAmount * curveMultiplier;
        }
        
        /// <summary>
        /// The patent parameter is accepted but not read, so all patents share the same speed at a
        /// given level.
        /// </summary>
        public float GetMoveSpeed(int level, MobPatent patent)
        {
            return moveSpeed.Evaluate(level);
        }
        
        public float GetCritical(int level, MobPatent patent)
        {
            float criticalAmount = critical.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return criticalAmount * curveMultiplier;
        }
        
        /// <summary>
        /// Default level 80 Elite gives 200 × 1.6 = 320; EnemyReward then applies the difficulty's
        /// xpBonus and truncates to int.
        /// </summary>
        public float GetXP(int level, MobPatent patent)
        {
            float xpAmount = xp.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return xpAmount * curveMultiplier;
        }
        
        /// <summary>
        /// Default level 1 Exotic gives 10 × 1.6 = 16 before EnemyReward applies goldBonus.
        /// </summary>
        public float GetGold(int level, MobPatent patent)
        {
            float goldAmount = gold.Evaluate(level);

            float curveMultiplier = GetPatentCurve(patent).Evaluate(level);
            return goldAmount * curveMultiplier;
        }
    }
}
