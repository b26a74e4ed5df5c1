/*
 * Holds per-difficulty tuning as a Unity ScriptableObject asset: reward multipliers, corruption
 * curves, rarity weights, a permadeath flag and five mob balance tables. Each Get* method takes a
 * level, a balance type and a patent, picks the table for the type and forwards level and patent
 * to the matching MobBalanceTable method, which scales a base curve by a patent growth curve.
 * LootBonusRecord groups three curves and returns one of them, evaluated at a level, for a
 * LootBonusType. EnemyReward reads this asset through Difficulty.Instance.current and multiplies
 * the returned XP or gold by xpBonus or goldBonus.
 */
using System;
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// Serializable so Unity can show and save it inline as a field of DifficultyData
    /// (dayCountBonus and corruptionBonus); it holds no state beyond its three curves.
    /// </summary>
    [Serializable]
    public class LootBonusRecord
    {
        public AnimationCurve lootBonus;
        public AnimationCurve goldBonus;
        public AnimationCurve xpBonus;

        /// <summary>
        /// Picks the curve for the bonus type and evaluates it at level, which is a float, so
        /// levels between keys are interpolated along the curve.
        /// </summary>
        public float GetBonus(float level, LootBonusType type)
        {
            switch (type)
            {
                case LootBonusType.Loot:
                    return lootBonus.Evaluate(level);
                case LootBonusType.Gold:
                    return goldBonus.Evaluate(level);
                case LootBonusType.XP:
                    return xpBonus.Evaluate(level);
                // A LootBonusType with no case here yields a bonus of 0 rather than throwing,
                // unlike the mob getters below.
                default:
                    return 0;
            }
        }
    }

    [CreateAssetMenu( fileName = "DifficultyData", menuName = "New Difficulty", order = 0)]
    public class DifficultyData : ScriptableObject
    {
        /// <summary>
        /// EnemyReward multiplies these into its rewards, for example xpBonus 1.5 on a table XP of
        /// 15 gives (int)22.5 = 22; a value of 1 leaves the table value unchanged.
        /// </summary>
        [Header("Rewards")]
        public float xpBonus = 1;
        public float goldBonus = 1;
        public float lootAmountBonus = 1;
        public float lootProbabilityBonus = 1;
        
        /// <summary>
        /// Keys run from 10 at day 1 to 100 at day 10, rising by 10 per day, then by 100 per day up
        /// to 500 at day 14; past the last key the curve holds 500, and before day 1 it holds 10.
        /// </summary>
        [Header("Corruption")]
        public AnimationCurve dailyCorruption = new AnimationCurve(
            new Keyframe(1,  10),
            new Keyframe(2,  20),
            new Keyframe(3,  30),
            new Keyframe(4,  40),
            new Keyframe(5,  50),
            new Keyframe(6,  60),
            new Keyframe(7,  70),
            new Keyframe(8,  80),
            new Keyframe(9,  90),
            new Keyframe(10, 100),
            new Keyframe(11, 200),
            new Keyframe(12, 300),
            new Keyframe(13, 400),
            new Keyframe(14, 500)
        );
        /// <summary>
        /// Two separate loot, gold and XP curve sets; each is evaluated through
        /// LootBonusRecord.GetBonus with its own float level.
        /// </summary>
        public LootBonusRecord dayCountBonus;
        public LootBonusRecord corruptionBonus;
        
        /// <summary>
        /// Defaults sum to 1001, so common sits at 700 of that total and corrupted at 1.
        /// </summary>
        [Header("Item Rarity Drop Chance - Quanto maior o numero, maior a chance(Não exagere muito no valor :D)")]
        public int commonChance = 700;
        public int uncommonChance = 150;
        public int rareChance = 100;
        public int epicChance = 40;
        public int legendaryChance = 10;
        public int corruptedChance = 1; 
        
        [Header("Corruption")]
        public float chanceToSpawnNoyahRift = 12f;
        /// <summary>
        /// Keys at 0 to 5 give 0, 5, 10, 15 and 20, then a jump to 30 at 5; inputs above 5 stay at
        /// 30.
        /// </summary>
        public AnimationCurve bonusCorruptionLevel = new AnimationCurve(
            new Keyframe(0, 0),
            new Keyframe(1, 5),
            new Keyframe(2, 10),
            new Keyframe(3, 15),
            new Keyframe(4, 20),
            new Keyframe(5, 30)
        );
        
        [Header("Death")]
        public bool isPermaDeath;
        
        [Header("Mobs")]
        public int mobBonusLevels;
        /// <summary>
        /// Each Get* method below dereferences one of these tables, so all five must be assigned on
        /// the asset for every balance type to resolve.
        /// </summary>
        public MobBalanceTable fighter;
        public MobBalanceTable mage;
        public MobBalanceTable ranged;
        public MobBalanceTable tanker;
        public MobBalanceTable bossFighter;
        
        /// <summary>
        /// Routes to the table for the mob's type; the returned value already includes the patent
        /// multiplier from MobBalanceTable and no difficulty multiplier is applied here.
        /// </summary>
        public float GetAttack(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetAttack(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetAttack(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetAttack(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetAttack(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetAttack(level, patent);
                default:
                    // A MobBalanceType outside the five handled values throws instead of falling
                    // back to a table.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public float GetHealth(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetHealth(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetHealth(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetHealth(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetHealth(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetHealth(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        public float GetMagicAttack(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetMagicAttack(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetMagicAttack(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetMagicAttack(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetMagicAttack(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetMagicAttack(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        public float GetArmor(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetArmor(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetArmor(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetArmor(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetArmor(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetArmor(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        public float GetMagicArmor(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetMagicArmor(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetMagicArmor(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetMagicArmor(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetMagicArmor(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetMagicArmor(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        /// <summary>
        /// Forwards patent as the other getters do, but MobBalanceTable.GetMoveSpeed does not scale
        /// by it, so the result depends only on type and level.
        /// </summary>
        public float GetMoveSpeed(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetMoveSpeed(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetMoveSpeed(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetMoveSpeed(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetMoveSpeed(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetMoveSpeed(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        public float GetCritical(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetCritical(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetCritical(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetCritical(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetCritical(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetCritical(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        /// <summary>
        /// EnemyReward.XP multiplies this by xpBonus and truncates to int.
        /// </summary>
        public float GetXP(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetXP(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetXP(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetXP(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetXP(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetXP(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
        
        /// <summary>
        /// EnemyReward.Gold multiplies this by goldBonus and truncates to int.
        /// </summary>
        public float GetGold(int level, MobBalanceType type, MobPatent patent)
        {
            switch (type)
            {
                case MobBalanceType.Fighter:
                    return fighter.GetGold(level, patent);
                case MobBalanceType.Ranged:
                    return ranged.GetGold(level, patent);
                case MobBalanceType.Mage:
                    return mage.GetGold(level, patent);
                case MobBalanceType.Tanker:
                    return tanker.GetGold(level, patent);
                case MobBalanceType.BossFighter:
                    return bossFighter.GetGold(level, patent);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
