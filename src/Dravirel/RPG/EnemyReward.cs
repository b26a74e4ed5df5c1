/*
 * Gives an enemy its XP and gold reward by looking up its level, balance type and patent in the
 * current difficulty's tables, scaling by that difficulty's multiplier and truncating to int.
 * rewardless zeroes both rewards.
 */
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.RPG
{
    public class EnemyReward : MonoBehaviour, IReward
    {
        /// <summary>
        /// When set, XP and Gold both return 0 without touching the difficulty or stats.
        /// </summary>
        public bool rewardless;
        
        /// <summary>
        /// Computed on every read from the live Difficulty.Instance.current, so a change of
        /// difficulty or of the enemy's currentLevel changes the reward; the cast truncates toward
        /// zero.
        /// </summary>
        public int XP { 
            get 
            {
                if (!rewardless) 
                {
                    return (int)(Difficulty.Instance.current.xpBonus * 
                        Difficulty.Instance.current.GetXP(stats.currentLevel, stats.balanceBase, stats.patent));
                }
                else 
                {
                    return 0;
                }
            }
        }

        public int Gold 
        { 
            get 
            {
                if (!rewardless) 
                {
                    return (int)(Difficulty.Instance.current.goldBonus * 
                        Difficulty.Instance.current.GetGold(stats.currentLevel, stats.balanceBase, stats.patent));
                }
                else 
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Set only in Start, so XP and Gold need Start to have run and an EnemyStats on the same
        /// GameObject.
        /// </summary>
        private EnemyStats stats;
        
        public void Start()
        {
            stats = GetComponent<EnemyStats>();
        }
    }
}
