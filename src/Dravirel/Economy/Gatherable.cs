/*
 * Models a networked resource node whose health lives in Mirror SyncVars and is only lowered on
 * the server. A Gathering command calls TakeHit, which subtracts the power and, 0.2 seconds later,
 * broadcasts RpcOnHit so every client raises OnHit and plays the hit feedback. Update on the
 * server watches for hp reaching zero, flags dead once, grants xp, sends RpcSendDeathFX and
 * schedules Destruct after dieDelay. Clients then throw loot, hide the sprite and count dropped
 * wood or ore after takeHitDelay, while every peer's collider follows the synced dead flag.
 */
using Mirror;
using Dravirel.RPG;
using Dravirel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MoreMountains.Feedbacks;
using Lean.Pool;
using MoreMountains.Tools;

namespace Dravirel.Economy
{
    public class Gatherable : NetworkBehaviour
    {
        [Header("Timers")]
        public float dieDelay = 2f;
        public float takeHitDelay = 0.2f;

        public GatherKind type;

        /// <summary>
        /// Set from the inspector value of hp in Start on the server, so it is the full-health
        /// reference for NormalizedHP.
        /// </summary>
        [SyncVar]
        public float maxHp;
        [SyncVar]
        public float hp;
        [SyncVar]
        public bool dead;

        private Collider2D _collider2D;
        public MMFeedbacks hitFeedback;
        public MMFeedbacks dieFeedback;
        private SpriteRenderer _spriteRenderer;

        public string typeInText;

        public event GatherableHandler OnHit;
        public event GatherableHandler OnDeath;
        public GatheringMark mark;

        [Header("Loot")]
        public int rate = 1;
        public List<LootSet> loot = new List<LootSet>();
        public int xp;

        public void Start()
        {
            _collider2D = GetComponent<Collider2D>();

            if (isServer)
                maxHp = hp;

            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Percent of health left: hp 30 of maxHp 120 gives 25. After overkill the value is
        /// negative, and while maxHp is still 0 the float division gives infinity or NaN.
        /// </summary>
        public float NormalizedHP
        {
            get { return hp / maxHp * 100f; }
        }

        public void DisableCollider()
        {
            _collider2D.enabled = false;
        }

        [Server]
        public void TakeHit(float gatherPower)
        {
            // Guard for the [Server] attribute: a call without an active server logs a warning and
            // leaves hp untouched.
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Dravirel.Economy.Gatherable::TakeHit(System.Single)' called when server was not active");
                return;
            }
            // hp may drop below zero; Update on the server turns any value at or below zero into
            // the single death transition.
            hp -= gatherPower;
            Invoke(nameof(Hit), 0.2f);
        }

        public void Hit()
        {
            RpcOnHit();
        }

        [ClientRpc]
        public void RpcOnHit()
        {
            OnHit?.Invoke(NormalizedHP, hp, maxHp, 0);
            hitFeedback.PlayFeedbacks();
        }

        public void PlayFXs(float gatherPower)
        {
            StartCoroutine(FXs(gatherPower));
        }

        public IEnumerator FXs(float gatherPower)
        {
            yield return new WaitForSeconds(takeHitDelay);
        }

        [ClientRpc]
        public void RpcSendDeathFX()
        {
            // Both wait takeHitDelay so the last hit can show before the node disappears; the
            // server removes the object later, after dieDelay.
            Invoke(nameof(ThrowLoot), takeHitDelay);
            Invoke(nameof(DisableSprite), takeHitDelay);
        }

        private void ThrowLoot()
        {
            // A failing dieFeedback is swallowed so OnDeath, the loot throw and the stat updates
            // still run.
            try
            {
                dieFeedback.PlayFeedbacks();
            }
            catch (Exception)
            {
            }

            OnDeath?.Invoke(0, 0, 0, 0);

            // The return value is used as the number of items dropped and added to the wood or ore
            // stats; any other kind adds nothing.
            var dropped = GodSpawner.Instance.ThrowLootSimple(loot, transform.position);

            // This runs on every client that receives the RPC, so each peer adds the drop to its
            // own saved stats.
            if (SteamManager.Initialized && NoyahSave.Instance != null)
            {
                if (type == GatherKind.Wood)
                {
                    NoyahSave.Instance.achievementStats.wood += dropped;
                    NoyahAchievements.Instance.IncrementProgressStat("wood", dropped);
                }
                else if (type == GatherKind.Ore)
                {
                    NoyahSave.Instance.achievementStats.ore += dropped;
                    NoyahAchievements.Instance.IncrementProgressStat("ore", dropped);
                }
            }
        }

        public void Update()
        {
            // Runs on every peer, so clients disable the collider as soon as the synced dead flag
            // arrives.
            if (_collider2D != null)
                _collider2D.enabled = !dead;

            if (!isServer)
                return;

            // The dead flag makes this one-shot: later frames with hp still at or below zero do
            // nothing more.
            if (hp <= 0 && !dead)
            {
                dead = true;
                CombatExchange.Instance.AddXpToAll(transform.position, xp);
                RpcSendDeathFX();
                Invoke(nameof(Destruct), dieDelay);
                mark.Destroy();
            }
        }

        private void DisableSprite()
        {
            _spriteRenderer.enabled = false;
        }

        public void Destruct()
        {
            // Only the server may destroy; NetworkServer.Destroy also removes the object on the
            // clients.
            if (!isServer) return;

            // destroy it
            NetworkServer.Destroy(gameObject);
        }

        /// <summary>
        /// Payload is percent, current hp and max hp, plus a fourth value that both callers here
        /// pass as 0.
        /// </summary>
        public delegate void GatherableHandler(float normalized, float current, float max, float normalizedShell);
    }
}
