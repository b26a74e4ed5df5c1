/*
 * Converts mob XP rewards into player XP using a level-difference penalty curve and a bonus rate,
 * then passes them to Level.
 */
using Dravirel.Corruption;
using Dravirel.DayCycle;
using UnityEngine;

namespace Dravirel.RPG
{
    public delegate void ILevelManagerEventHandler(int final);
    
    public class LevelManager : MonoBehaviour
    {
        [SerializeField] public AnimationCurve xpCurve;

        public event ILevelManagerEventHandler OnGetXP;
        
        [Header("Mob XP")] 
        public AnimationCurve mobDecreaseLevel = new AnimationCurve();
        public GameObject xpMeter;
        public GameObject levelUpParticle;
        public GameObject levelUpText;
        public static LevelManager Instance;
        public int maxLevel = 50;
        public float Rate
        {
            get
            {
                // Sums the difficulty day-count bonus, the corruption bonus and the player's XP
                // stat into a single rate.
                return Difficulty.Instance.current.dayCountBonus.GetBonus(DayCounter.Instance.daysPassed, LootBonusType.XP) + Difficulty.Instance.current.corruptionBonus.GetBonus(CorruptionManager.Instance.currentCorruption, LootBonusType.XP) + Stats.Instance.xp.Current;
            }
        }
        
        void Start()
        {
            Instance = this;
        }

        public void SendXP(int value, int mobLevel)
        {
            if (value > 0)
            {
                // E.g. value 100 with a curve result of 20 for the level gap leaves 80, clamped to
                // at least 1; with Rate 0.5 it gains 40, for 120.
                float reduceValue = value * (mobDecreaseLevel.Evaluate(mobLevel - Level.Instance.current) / 100f);
                value -= (int) reduceValue;
                value = Mathf.Clamp(value, 1, 10000000);
                value += (int)Mathf.Floor(value * Rate);
                Level.Instance.AddXP(value);
                OnGetXP?.Invoke(value);
            }
        }
    }
}
