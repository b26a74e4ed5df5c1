/*
 * Tracks the local player's level and XP. The authority instance broadcasts "LevelData" every 0.5
 * s and sends its level to the server every 2 s, which stores it in nLevel and relays it to every
 * client. Update performs a level-up once XP reaches the curve threshold, carrying the overflow
 * back in through AddXP; LevelManager.SendXP is the caller that feeds XP in.
 */
using System;
using com.ootii.Messages;
using Mirror;
using Dravirel.Familiars;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.Perks;
using Dravirel.RPG.Talents;
using Rewired;
using UnityEngine;

namespace Dravirel.RPG
{
 
    public class Level : NetworkBehaviour
    {
        public int current = 1;
        private NoyahID _noyahID;
        
        
        public event Action<int> levelUp;
        private PXInterval levelUpdateInterval;
        public static Level Instance;
        
        public int currentXp;
        private Player _input;
        public int nLevel;

        private PXInterval syncClock;
        /// <summary>
        /// XP needed for the next level: the curve evaluated at the level clamped to 1..maxLevel,
        /// rounded up.
        /// </summary>
        public int XPToNextLevel => Mathf.CeilToInt(LevelManager.Instance.xpCurve.Evaluate(Mathf.Clamp(current, 1, LevelManager.Instance.maxLevel)));
        /// <summary>
        /// Progress as a whole percentage; e.g. 45 of 120 gives 37.5, rounded up to 38.
        /// </summary>
        public int NormalizedXP => Mathf.CeilToInt(100 * ((float) currentXp / (float) XPToNextLevel));

        
        void Start()
        {
            if (!hasAuthority)
            {
                return;
            }
            Instance = this;
            _noyahID = GetComponent<NoyahID>();
            levelUpdateInterval = new PXInterval(0.5f);
            levelUpdateInterval.OnInterval += BroadcastLevelData;
            levelUpdateInterval.StartInterval();
            BroadcastLevelData();
            _input = ReInput.players.GetPlayer(0);
            syncClock = new PXInterval(2f);
            syncClock.OnInterval += OnSyncTick;
            syncClock.StartInterval();
        }

        void Update()
        {
            if (!hasAuthority)
            {
                return;
            }
            if (currentXp >= XPToNextLevel && current < LevelManager.Instance.maxLevel)
            {
                // Overflow is taken before the level changes; e.g. 130 against a threshold of 120
                // carries 10, while an overflow of 1 or less is dropped.
                int xp = currentXp - XPToNextLevel;
                GoToTheNextLevel();
                if (xp > 1)
                {
                    AddXP(xp);
                }
            }

            syncClock.Evaluate();
        }

        void LateUpdate()
        {
            if (!hasAuthority)
            {
                return;
            }
            levelUpdateInterval.Evaluate();
        }

        private void BroadcastLevelData()
        {
            MessageDispatcher.SendMessage(gameObject, "LevelData", new int[] {current, currentXp, XPToNextLevel, NormalizedXP}, 0);
        }

        private void GoToTheNextLevel()
        {
            if (current >= LevelManager.Instance.maxLevel)
            {
                return;
            }

            current++;
            current = Mathf.Clamp(current, 0, LevelManager.Instance.maxLevel);
            currentXp = 0;
            // Each level grants three talent points and one perk point.
            TalentManager.Instance.currentPoints+= 3;
            PerkDatabase.Instance.currentPoints+= 1;
            // Listener exceptions are swallowed so the level data broadcast below still runs.
            try
            {
                MessageDispatcher.SendMessage(gameObject, "LevelUp", true, 0f);
                levelUp?.Invoke(current);
            }
            catch (Exception e)
            {
            }
            BroadcastLevelData();
        }

        public void AddXP(int xp)
        {
            currentXp += xp;
            try
            {
                // Familiars receive the same XP; a failure there is logged and the player's XP is
                // kept.
                FamiliarOwner.Instance.AddXpOnFamiliar(xp);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            
        }

        public void RemoveXPOnDeath()
        {
            // Death removes 15% of the current XP; e.g. 1000 becomes 850.
            float value = currentXp - (currentXp * 0.15f);
            currentXp = (int)Mathf.Clamp(value, 0, 10000000000);
        }

        private void OnSyncTick()
        {
            CmdSyncValues(current);
        }

        [Command]
        public void CmdSyncValues(int current)
        {
            // The server stores the level and relays it so every client's copy of nLevel matches.
            nLevel = current;
            RpcSyncValues(current);
        }

        [ClientRpc]
        public void RpcSyncValues(int current)
        {
            nLevel = current;
        }

    }
}
