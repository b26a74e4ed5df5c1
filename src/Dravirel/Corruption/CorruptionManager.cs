/*
 * Keeps the world's shared corruption total as a server-written SyncVar. Daily growth from the
 * difficulty curve, per-player Commands from Corruption and moderator console commands all feed
 * it. The total is split into levels of corruptionByLevel, clamped 0..5. The level raises enemy
 * levels through "CalculateCorruptedMobLevel" messages and gates the rift roll, which stores the
 * active rift room in currentRift every 5 minutes. Rift components poll currentRift and
 * CurrentLevel to decide their visibility and destination.
 */
using com.ootii.Messages;
using DebuggingEssentials;
using Mirror;
using Dravirel.Buff;
using Dravirel.DayCycle;
using Dravirel.Helpers;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using System;
using System.Collections.Generic;
using System.Linq;
using Dravirel.Time;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Dravirel.Corruption
{
    /// <summary>
    /// The roomId of each entry is a candidate value for currentRift, which Rift compares with its
    /// parent room id.
    /// </summary>
    [Serializable]
    public class NoyahRift
    {
        public string roomId;
        [HideInInspector]
        public int level;
    }

    public class CorruptionManager : NetworkBehaviour
    {
        public static CorruptionManager Instance;

        /// <summary>
        /// Written on the server by Commands, timers and console commands, and clamped there every
        /// frame to 0..totalCorruptionAmount.
        /// </summary>
        [SyncVar]
        public float currentCorruption;
        public float NetworkcurrentCorruption { get => currentCorruption; set => currentCorruption = value; } // Mirror weaver property (no hook)
        /// <summary>
        /// With these defaults, levels run from 0 to 5 in steps of 1000, so 2500 is level 2.
        /// </summary>
        public float totalCorruptionAmount = 5000;
        public float corruptionByLevel = 1000;

        [Header("Curse")] 
        public BuffGroup corruptionCurse;

        [Header("Rift Database")]
        public List<NoyahRift> rift = new List<NoyahRift>();

        [SyncVar] 
        public string currentRift;

        [SyncVar] 
        public float dailyCorruption;

        [SyncVar]
        public string corruptionSources;

        private float lastCorruptionDay = -1;
        

        /// <summary>
        /// Integer division returned as a float: 5000/1000 gives 5, and 4500/1000 gives 4.
        /// </summary>
        public float HowManyLevelsDoWeHave
        {
            get
            {
                return (int) (totalCorruptionAmount / corruptionByLevel);
            }
        }

        /// <summary>
        /// Truncates, then clamps: 3999 gives 3, and 5000 or more gives 5.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                return Mathf.Clamp((int) (currentCorruption / corruptionByLevel), 0, 5);
            }
        }

        /// <summary>
        /// A fraction from 0 to 1 once clamped, for example 1250/5000 = 0.25.
        /// </summary>
        public float NormalizedCorruption
        {
            get
            {
                return currentCorruption / totalCorruptionAmount;
            }
        }

        /// <summary>
        /// The current difficulty's dailyCorruption curve, evaluated at the current day number;
        /// DailyCorruption returns the same value.
        /// </summary>
        public float BaseDailyCorruption
        {
            get
            {
                return Difficulty.Instance.current.dailyCorruption.Evaluate(DayCounter.Instance.CurrentDay);
            }
        }

        public float DailyCorruption
        {
            get
            {
                return BaseDailyCorruption;
            }
        }

        /// <summary>
        /// Every instance sets Instance. Only the server schedules the rift roll (first after 10 s,
        /// then every 300 s), polls the day every 10 s and listens for mob-level requests.
        /// </summary>
        private void Start()
        {
            Instance = this;
            if (isServer)
            {
                InvokeRepeating("SpawnNoyahRifts", 10, 300f);

                InvokeRepeating("SumDailyCorruption", 0, 10f);
                MessageDispatcher.AddListener("CalculateCorruptedMobLevel", CalculateMobLevel);
            }
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("CalculateCorruptedMobLevel", CalculateMobLevel);
        }
        
        /// <summary>
        /// Adds the base daily amount once per change of the day value. lastCorruptionDay starts at
        /// -1, so the first poll always adds. If the day jumps from 3 to 5 between polls, only one
        /// addition is made, evaluated at day 5.
        /// </summary>
        void SumDailyCorruption()
        {
            float day = DayCounter.Instance.CurrentDay;
            if (day != lastCorruptionDay)
            {
                lastCorruptionDay = day;
                currentCorruption += BaseDailyCorruption;
            }
        }

        /// <summary>
        /// The message Data must be an EnemyStats. The bonus is the curve at CurrentLevel,
        /// truncated: a base of 7 with a curve value of 3.6 becomes level 10.
        /// </summary>
        void CalculateMobLevel(IMessage message)
        {
            EnemyStats stats = (EnemyStats)message.Data;
            int baseLevel = stats.currentLevel;
            int bonus = (int)Difficulty.Instance.current.bonusCorruptionLevel.Evaluate(CurrentLevel);
            int newLevel = baseLevel + bonus;

            stats.SetLevel(newLevel);
        }

        /// <summary>
        /// At level 0, currentRift is left as it is. Otherwise a successful roll stores a random
        /// entry's roomId, and a failed roll stores "", which matches no room and hides every rift.
        /// </summary>
        void SpawnNoyahRifts()
        {
            if (CurrentLevel > 0)
            {
                if (PXDice.GiveMe(60))
                {
                    var rd_rift = rift[PXDice.Range(0, rift.Count)];
                    if (rd_rift != null)
                    {
                        currentRift = rd_rift.roomId;
                    }
                }
                else
                {
                    currentRift = "";
                }
            }
        }

        void OnDayReset(IMessage message)
        {
            currentCorruption += DailyCorruption;
        }

        /// <summary>
        /// Builds "name-value" pairs joined by '|', starting with the daily amount and then one
        /// pair per observer connection of PlayerName.Instance that has both Corruption and
        /// PlayerName, for example "Daily Corruption-12|p1-0.5".
        /// </summary>
        void RefreshCorruptionSources()
        {
            corruptionSources = "";
            corruptionSources = corruptionSources + "Daily Corruption" + "-" + dailyCorruption;


            foreach (KeyValuePair<int, NetworkConnection> conn in PlayerName.Instance.netIdentity.observers)
            {
                Corruption playerCorruption = conn.Value.identity.gameObject.GetComponent<Corruption>();
                PlayerName playerName = conn.Value.identity.gameObject.GetComponent<PlayerName>();

                if (playerName != null && playerCorruption != null)
                {
                    corruptionSources = corruptionSources + "|" + playerName.name + "-" + playerCorruption.corruptionRatio;
                }
            }
        }

        /// <summary>
        /// Splits on '|' and then on '-', and skips any fragment without a second part. float.Parse
        /// uses the current culture.
        /// </summary>
        public List<Tuple<string, float>> DecodeCorruptionSources()
        {
            List<Tuple<string, float>> items = new List<Tuple<string, float>>();

            var fragments = corruptionSources.Split('|');
            for (int i = 0; i < fragments.Length; i++)
            {
                var data = fragments[i].Split('-');
                if (data.Length > 1)
                {
                    items.Add(new Tuple<string, float>(data[0], float.Parse(data[1])));
                }
            }

            return items;
        }

        /// <summary>
        /// Server only: clamping here bounds every change made elsewhere within one frame, and
        /// dailyCorruption mirrors the curve value so clients can read it.
        /// </summary>
        void Update()
        {
            if (isServer)
            {
                currentCorruption = Mathf.Clamp(currentCorruption, 0, totalCorruptionAmount);
                dailyCorruption = BaseDailyCorruption;

            }
        }

        public bool IsCorruptionOnThisLevel(int level)
        {
            return level == CurrentLevel;
        }

        /// <summary>
        /// Rebuilds the source string first so the log reflects the current observers.
        /// </summary>
        [ConsoleCommand("ShowCorruptionSources", "Show Corruption Sources", AccessLevel.Moderator)]
        public static void ShowCurrentCorruptionSources()
        {
            Instance.RefreshCorruptionSources();
            foreach (var source in Instance.DecodeCorruptionSources())
                Debug.Log(string.Format(" {0} {1} ", source.Item1, source.Item2));
        }

        [ConsoleCommand("ShowCorruptionInfo", "Show Corruption Info", AccessLevel.Moderator)]
        public static void ShowCurrentCorruptionInfo()
        {
            Debug.Log(string.Format(" Current Corruption Level {0} ", Instance.CurrentLevel));
        }

        /// <summary>
        /// Any value is accepted, including negative ones; the server Update clamps the result.
        /// </summary>
        [ConsoleCommand("AddCorruption", "Add more corruption", AccessLevel.Moderator)]
        public static void AddCorruption(int value)
        {
            Instance.currentCorruption += value;
        }

        public void ApplyBlackHoleCurse()
        {
        }

        public void RemoveBlackHoleCurse()
        {
        }
    }
}
