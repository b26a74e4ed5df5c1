/*
 * Runs timed mob invasions on the server and keeps the shared state in SyncVars for clients. On
 * night start, an invasion begins every seventh day if none has finished that day. It spawns waves
 * of mobs at two spawn points, and each mob carries an InvasionMark. The invasion ends with a win
 * when the pooled HP drops below 1, or without one at day start, and a per-day InvasionState list
 * prevents restarting on the same day. A separate server loop rolls for rain every 180 seconds and
 * tells clients when rain starts and ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Mirror;
using Dravirel.Corruption;
using Dravirel.DayCycle;
using Dravirel.Helpers;
using Dravirel.RPG;
using Dravirel.SpawnSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.Invasion
{
    public class InvasionManager : NetworkBehaviour
    {
        public static InvasionManager Instance;
        [SyncVar]
        public bool invasionInProgress;
        public InvasionData corruptionInvasion;
        /// <summary>
        /// Set by StartInvasion, and read by GetMob, Waver and GenerateWave, so those depend on an
        /// invasion having been started.
        /// </summary>
        private InvasionData _currentInvasion;
        public GameObject spawnPointLeft;
        public GameObject spawnPointRight;
        [SyncVar][Header("Current Invasion")] public float HP;
        [SyncVar] public float currentHP;
        /// <summary>
        /// Estimated count of live invasion mobs. It rises by the full wave size when a wave spawns
        /// and falls by one on each RemoveHP.
        /// </summary>
        private int _mobNumber;
        public Saver saver;
        [SyncVar] public bool raining;
        [SyncVar] public float rainChance = 15f;
        public float rainTimeInSeconds = 300f;

        /// <summary>
        /// One entry per day on which an invasion started or ended, used to tell whether that day's
        /// invasion already finished.
        /// </summary>
        private List<InvasionState> invasionStates = new List<InvasionState>();
        
        /// <summary>
        /// True on days that are multiples of 7, such as 0, 7 or 14, and false on a day like 15.
        /// </summary>
        public bool IsDayToInvasionHappen => DayCounter.Instance.CurrentDay % 7 == 0;
        public bool ShouldStartInvasionToday => IsDayToInvasionHappen && !AnyInvasionIsFinishedToday;

        public bool AnyInvasionIsFinishedToday => invasionStates.FirstOrDefault(
                                                                                i => i.day == DayCounter.Instance.CurrentDay
                                                                                     && i.isFinished)
                                               != null;

        /// <summary>
        /// Uses float division, so an HP of 0 yields NaN or infinity rather than throwing.
        /// </summary>
        public float NormalizedHP => currentHP / HP;

        /// <summary>
        /// Keeps only mobs whose minimum corruption level is at or below the current level, then
        /// picks one at random and rolls its chance. When the roll fails it falls back to the first
        /// eligible mob instead of spawning nothing, so only the mob type varies. It returns null
        /// when no mob is eligible.
        /// </summary>
        public MobSpawnData GetMob()
        {
            List<MobSpawnData> mobs = _currentInvasion.mobs;
            mobs = mobs.FindAll(m => m.minimumCorruptionLevelToSpawn <= CorruptionManager.Instance.CurrentLevel);
            
            if (mobs.Count > 0)
            {
                MobSpawnData data = mobs[PXDice.Range(0, mobs.Count)];
                if (PXDice.GiveMe(data.chance))
                    return data;

                return mobs[0];
            }
            return null;
        }
        
        /// <summary>
        /// Spawns the first wave at once, then one more wave every waveInterval seconds. The loop
        /// also checks the flag after each wait, so an invasion that ends mid-wait spawns no extra
        /// wave.
        /// </summary>
        public IEnumerator Waver()
        {
            GenerateWave();
            while (invasionInProgress)
            {
                yield return new WaitForSeconds(_currentInvasion.waveInterval);
                if (!invasionInProgress)
                    break;
                
                GenerateWave();
            }
        }

        public void GenerateWave()
        {
            if (!isServer)
                return;

            // The whole wave is skipped once the count reaches the cap. With mobsPerWave 3 and a
            // cap of 10, the count goes 0, then 6, then 12, and later waves wait until kills bring
            // it below 10.
            if (_mobNumber >= _currentInvasion.maxCurrentMobs)
                return;
            
            for (int i = 0; i < _currentInvasion.mobsPerWave; i++)
            {
                var data = GetMob();
                if (data != null)
                    SpawnMob(data, spawnPointLeft.transform.position);
            }
            
            for (int i = 0; i < _currentInvasion.mobsPerWave; i++)
            {
                var data = GetMob();
                if (data != null)
                    SpawnMob(data, spawnPointRight.transform.position);
            }

            // Counts both sides in full, even when GetMob returned null and nothing spawned.
            _mobNumber += (_currentInvasion.mobsPerWave * 2);
        }

        public void SpawnMob(MobSpawnData data, Vector3 position)
        {
            if (!isServer)
                return;

            if (!invasionInProgress)
                return;
            
            GameObject go = Instantiate(data.mob, position, Quaternion.identity);
            // The mark is added before NetworkServer.Spawn, and it makes the mob's death subtract
            // its invasionHp from the pool.
            InvasionMark invasionMark = go.AddComponent<InvasionMark>();
            invasionMark.HP = data.invasionHp;
            NetworkServer.Spawn(go);
        }

        public void StartInvasion(InvasionData invasion)
        {
            if (!isServer)
                return;
            
            if (invasionInProgress)
                return;

            _mobNumber = 0;
            
            _currentInvasion = invasion;
            HP = _currentInvasion.MaxHP;
            currentHP = HP;
            invasionInProgress = true;
            _mobNumber = 0;
            
            // Recorded as unfinished so that EndInvasion can mark this day's entry as finished.
            invasionStates.Add(new InvasionState
            {
                day = DayCounter.Instance.CurrentDay,
                isFinished = false
            });

            // Started by name so that the matching StopCoroutine("Waver") in EndInvasion can stop
            // it.
            StartCoroutine("Waver");
            MessageDispatcher.SendMessage("InvasionStart", 0);
        }

        
        public void EndInvasion(bool win = false)
        {
            if (!isServer)
                return;
            
            invasionInProgress = false;

            // Errors from saving are swallowed, so the finished flag, the end message and any
            // achievement still go through.
            try
            {
                if (saver != null)
                    saver.Save();
            }
            catch (System.Exception){ }
            
            // If no entry exists for today, for example because the day changed during the
            // invasion, a finished entry is added so today still counts as done.
            var state = invasionStates.FirstOrDefault(i => i.day == DayCounter.Instance.CurrentDay);

            if (state != null)
            {
                state.isFinished = true;
                MessageDispatcher.SendMessage("InvasionEnd", 0);
            }
            else
            {
                invasionStates.Add(new InvasionState
                {
                    day = DayCounter.Instance.CurrentDay,
                    isFinished = true
                });
                MessageDispatcher.SendMessage("InvasionEnd", 0);
            }

            
            StopCoroutine("Waver");
            // Only an HP-based win grants an achievement, and the current corruption level decides
            // which one.
            if (win)
                RpcSendAchive(CorruptionManager.Instance.CurrentLevel);
        }
        
        [ClientRpc]
        public void RpcSendAchive(int corruptionLevel)
        {
           // Levels 1 to 5 each map to one achievement. Any other level grants nothing.
           if (SteamManager.Initialized)
            {
                switch (corruptionLevel)
                {
                    case 1:
                        NoyahAchievements.Instance.SetAchievement("survivor");
                        break;

                    case 2:
                        NoyahAchievements.Instance.SetAchievement("warrior");
                        break;

                    case 3:
                        NoyahAchievements.Instance.SetAchievement("gladiator");
                        break;

                    case 4:
                        NoyahAchievements.Instance.SetAchievement("challenger");
                        break;

                    case 5:
                        NoyahAchievements.Instance.SetAchievement("hero");
                        break;
                }
            } 
        }

        /// <summary>
        /// Called once per marked mob death, which is why the mob count drops by one. The HP is
        /// clamped to the range 0 to HP.
        /// </summary>
        public void RemoveHP(float amount)
        {
            if (!isServer)
                return;
            
            _mobNumber--;
            currentHP = currentHP - amount;
            currentHP = Mathf.Clamp(currentHP, 0, HP);
        }

        private void Start ()
        {
            Instance = this;
            if (isServer)
            {
                // The listeners and the rain loop exist only on the server. Clients get rain
                // changes through the RPCs and invasion state through the SyncVars.
                MessageDispatcher.AddListener("OnNightStart", OnNightStart);
                MessageDispatcher.AddListener("OnDayStart", OnDayStart);
                
                StartCoroutine(CheckForRain());
            }
                
        }

        private void OnDestroy()
        {
            MessageDispatcher.RemoveListener("OnNightStart", OnNightStart);
            MessageDispatcher.RemoveListener("OnDayStart", OnDayStart);
        }

        /// <summary>
        /// Rolls rainChance every 180 seconds and starts rain only if none is already falling.
        /// </summary>
        public IEnumerator CheckForRain()
        {
            while (true)
            {
                yield return new WaitForSeconds(180);
                
                if (PXDice.GiveMe(rainChance))
                    if (!raining)
                        StartRain();
            }
        }

        public void StartRain()
        {
            raining = true;
            // EndRain is scheduled for rainTimeInSeconds later, and it sends RpcRainEnd before
            // clearing the flag.
            Invoke("EndRain", rainTimeInSeconds);
            RpcRainStart();
        }

        [ClientRpc]
        public void RpcRainStart()
        {
            MessageDispatcher.SendMessage("RainStart", 0);
        }

        [ClientRpc]
        public void RpcRainEnd()
        {
            MessageDispatcher.SendMessage("RainEnd", 0);
        }

        public void EndRain()
        {
            RpcRainEnd();
            raining = false;
        }
        
        private void OnNightStart(IMessage message)
        {
            if (!isServer)
                return;

            StartCorruptionInvasion();
        }

        public void StartCorruptionInvasion()
        {
            // Both conditions must hold: the invasion data must allow a start, and today must be
            // an invasion day on which no invasion has finished yet.
            if (corruptionInvasion.IsAbleToStart && ShouldStartInvasionToday)
            {
                StartInvasion(corruptionInvasion);
            }
        }

        private void OnDayStart(IMessage message)
        {
            if (!isServer)
                return;

            // Daybreak ends an invasion still running, with no win and so no achievement.
            if (invasionInProgress)
            {
                EndInvasion();
            }
        }

        private void Update()
        {
            if (!isServer) 
                return;
            
            CheckIvasionEnd();
        }

        private void CheckIvasionEnd()
        {
            // The check is below 1 rather than equal to 0, so a fractional remainder such as 0.4
            // still counts as a win.
            if (invasionInProgress && currentHP < 1)
            {
                EndInvasion(true);
            }
        }

        [ClientRpc]
        public void RpcKillBossOnMythicAchievement(string bossId)
        {
            if (SteamManager.Initialized && NoyahSave.Instance != null)
            {
                Debug.Log("rata tulioooooo!");
                NoyahAchievements.Instance.SetAchievement(bossId);
            }
        }

        public void KillBossOnMythicAchievement(string bossId)
        {
            RpcKillBossOnMythicAchievement(bossId);
        }
    }
}
