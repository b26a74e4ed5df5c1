/*
 * Local, non-networked counterpart of Gatherable for chests, with the same hit and death flow run
 * directly on this instance; the Rpc-named methods are plain calls here. TakeHit lowers hp and
 * raises the hit event 0.2 seconds later. Update catches hp at or below zero once, schedules loot
 * and sprite hiding after takeHitDelay and destroys the object after dieDelay. partialLootSpawn
 * chooses whether loot is thrown whole or partially.
 */
using Dravirel.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dravirel.Economy
{
    public class GatherableChest : MonoBehaviour
    {
        [Header("Timers")]
        public float dieDelay = 2f;
        public float takeHitDelay = 0.2f;

        public GatherKind type;

        public float maxHp;
        public float hp;
        public bool dead;

        private Collider2D _collider2D;
        public MMFeedbacks hitFeedback;
        public MMFeedbacks dieFeedback;
        private SpriteRenderer _spriteRenderer;

        public string typeInText;

        public event GatherableHandler OnHit;
        public event GatherableHandler OnDeath;

        public int rate = 1;
        public List<LootSet> loot = new List<LootSet>();

        [Header("Loot")]
        public bool partialLootSpawn = false;

        public GatheringMark mark;

        public void Start()
        {
            // The inspector hp is always taken as full health, so NormalizedHP starts at 100.
            maxHp = hp;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider2D = GetComponent<Collider2D>();
        }

        public float NormalizedHP
        {
            get { return hp / maxHp * 100f; }
        }

        public void DisableCollider()
        {
            _collider2D.enabled = false;
        }

        public void TakeHit(float gatherPower)
        {
            hp -= gatherPower;
            Invoke(nameof(Hit), 0.2f);
        }

        public void Hit()
        {
            RpcOnHit();
        }

        public void RpcOnHit()
        {
            // Exceptions from listeners or a missing hitFeedback are logged, so they do not escape
            // the Invoke callback.
            try
            {
                OnHit?.Invoke(NormalizedHP, hp, maxHp, 0);
                hitFeedback.PlayFeedbacks();
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

        }

        public void PlayFXs(float gatherPower)
        {
            StartCoroutine(FXs(gatherPower));
        }

        public IEnumerator FXs(float gatherPower)
        {
            yield return new WaitForSeconds(takeHitDelay);
        }

        public void RpcSendDeathFX()
        {
            Invoke(nameof(ThrowLoot), takeHitDelay);
            Invoke(nameof(DisableSprite), takeHitDelay);
        }

        private void ThrowLoot()
        {
            dieFeedback.PlayFeedbacks();
            OnDeath?.Invoke(0, 0,0, 0);

            // partialLootSpawn picks ThrowLootPartial over ThrowLootSimple; no drop count is
            // recorded for chests.
            if (!partialLootSpawn)
                GodSpawner.Instance.ThrowLootSimple(loot, transform.position);
            else
                GodSpawner.Instance.ThrowLootPartial(loot, transform.position);
        }

        public void Update()
        {
            // Checked every frame on each instance; the dead flag makes the death sequence start
            // only once.
            if (hp <= 0 && !dead)
            {
                dead = true;
                
                RpcSendDeathFX();
                Invoke(nameof(Destruct), dieDelay);

                // A chest may have no mark, so it is checked before removal.
                if (mark != null)
                    mark.Destroy();
            }
        }

        private void DisableSprite()
        {
            _spriteRenderer.enabled = false;
        }

        public void Destruct()
        {
            // destroy it
            Destroy(this.gameObject);
        }

        public delegate void GatherableHandler(float normalized, float current, float max, float normalizedShell);
    }
}
