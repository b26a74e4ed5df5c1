/*
 * Runs the fishing loop for the player object this client has authority over. Trigger colliders
 * tagged Fishing set canFish. With canFish set and the character grounded, the Interaction button
 * casts; FishingRoutine then polls for a bite and starts Fishing, which opens a pull window of
 * random length. A press inside that window adds a catch from GetFishingLoot to the inventory, and
 * a press before it plays the fail effect. The fishing and pullingFish flags are shared by Update
 * and both coroutines, drive the Animator bools each frame, and are all reset by ExitFishing, also
 * reachable through the ExitFishing message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Corruption;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.Singletons;
using Dravirel.SpawnSystem;
using Dravirel.Time;
using UnityEngine;
using Rewired;

namespace Project.Framework.Fishing {
    public class FishingController : NetworkBehaviour {

        public bool canFish;
        public bool fishing;
        public bool pullingFish;

        [SerializeField] private Animator _animator;

        /// <summary>
        /// Bounds, in real seconds, of the random pull window opened by Fishing.
        /// </summary>
        public MinMaxRangeFloat actionTime;

        [Header("FXs")]
        public MMFeedbacks ThrowFX;
        public MMFeedbacks PullFX;
        public MMFeedbacks FailFX;

        Player _player;

        /// <summary>
        /// Base bite threshold; FishingRoutine subtracts fishing power from it, so higher values
        /// mean longer waits.
        /// </summary>
        [Range(0, 100)]
        public int fishingDifficulty = 40;

        /// <summary>
        /// Real seconds between bite rolls.
        /// </summary>
        public float pulseTime = .25f;

        private void Start() {

            _player = ReInput.players.GetPlayer(0);

            // Only the authoritative instance listens; OnDestroy removes the listener in every
            // case.
            if(hasAuthority) {
                MessageDispatcher.AddListener("ExitFishing", RHandler);
            }

        }

        private void RHandler(IMessage rmessage) {
            ExitFishing();
        }

        private void OnDestroy() {
            MessageDispatcher.RemoveListener("ExitFishing", RHandler);
        }

        private void Update() {
            if (!hasAuthority)
                return;

            // Leaving the water zone cancels any cast or open pull window.
            if (!canFish) {
                if (fishing || pullingFish) {
                    ExitFishing();
                }
                return;
            }

            // Casting and pulling are ignored while the shared character controller is airborne.
            if (!CorgiController.Instance.State.IsGrounded)
                return;

            if (_player.GetButtonDown("Interaction"))
            {
                if (!fishing && !pullingFish) {
                    _animator.SetBool("Fishing", true);
                    ThrowFX?.PlayFeedbacks(true);
                    Swift.Instance.isFishing = true;
                    CorgiController.Instance.SetForce(Vector2.zero);
                    fishing = true;
                    // Started by name so that ExitFishing and the second press can stop it with
                    // the same string.
                    StartCoroutine("FishingRoutine");
                } else {
                    // A press before the bite window counts as a failure unless the pull branch
                    // below clears the flag.
                    var canFail = true;
                    if (pullingFish) {
                        canFail = false;
                        pullingFish = false;
                        try
                        {
                            var fish = GetFishingLoot();
                        try {
                            // Records each fish ID once in the save's achievement stats and raises
                            // the fishes stat; an error here is logged and the catch is still
                            // added.
                            if (fish != null && SteamManager.Initialized && NoyahSave.Instance != null && !NoyahSave.Instance.achievementStats.fishes.ContainsKey(fish.item.ID)) {
                                NoyahSave.Instance.achievementStats.fishes.Add(fish.item.ID, true);
                                NoyahAchievements.Instance.IncrementProgressStat("fishes", 1);
                            }
                        } catch (Exception e) { Debug.LogError(e);}
                            // Example: fishing power 35 gives 3 fish; any power below 20 gives 1,
                            // and the count caps at 100.
                            var amount = Mathf.FloorToInt(1 * Mathf.Clamp((Stats.Instance.fishingPower.Current / 10), 1, 100));
                            PlayerInventory.Instance.AddItemByItemInstance(fish, amount);
                        } catch(Exception)
                        {
                            Debug.LogWarning("FALHA AO PUXAR PEIXE FRANGO!");
                        }
                        
                        // Also reached when the catch failed and only a warning was logged, so
                        // every press inside the window plays the pull effect.
                        PullFX?.PlayFeedbacks(true);
                        // Ends the pull window so that its coroutine cannot reset the flags again
                        // after this press.
                        StopCoroutine("Fishing");
                    }

                    if (canFail) {
                        FailFX?.PlayFeedbacks(true);
                    }

                    fishing = false;
                    Swift.Instance.isFishing = false;
                    // Cancels the bite polling when the press came before any bite.
                    StopCoroutine("FishingRoutine");
                }
            }

            // Update rewrites the Animator bools every frame from the flags, so the coroutines
            // only change the flags.
            if (fishing) {
                if (pullingFish) {
                    _animator.SetBool("FishingGet", true);
                } else {
                    _animator.SetBool("FishingGet", false);
                }
            } else {
                _animator.SetBool("Fishing", false);
                _animator.SetBool("FishingGet", false);
            }
        }

        /// <summary>
        /// Stops both coroutines and clears every flag and animation bool; canFish is cleared too,
        /// so a trigger callback must see the zone again before another cast.
        /// </summary>
        public void ExitFishing()
        {
            StopCoroutine("FishingRoutine");
            StopCoroutine("Fishing");
            Swift.Instance.isFishing = false;
            fishing = false;
            canFish = false;
            pullingFish = false;
            _animator.SetBool("Fishing", false);
            _animator.SetBool("FishingGet", false);
        }

        /// <summary>
        /// Stay sets canFish as well as Enter does, which restores it after ExitFishing while the
        /// player is still inside the zone.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other) {

            if (!hasAuthority)
                return;

            if(other.CompareTag("Fishing")) {
                canFish = true;
            }
        }

        /// <summary>
        /// Picks a biome fish that is allowed now; it falls back to a random global fish when the
        /// biome has none, the pick has no loot object or its drop roll fails. Both paths award XP
        /// equal to the fish's xp plus the current fishing power.
        /// </summary>
        private ItemInstance GetFishingLoot() {
            var currentBiome = BiomeGPS.Instance.data;

            if(currentBiome != null && currentBiome.fishes != null) {
                var fishes = currentBiome.fishes;
                // By day, night-only fish are removed; at night every biome fish stays eligible.
                if(TimeCounter.Instance.isDay) {
                    fishes = currentBiome.fishes.FindAll(f => f.spawnOnlyOnNight == false);
                }
                // Fish whose minimum corruption is above the current level are never picked.
                fishes = fishes.FindAll(f => f.minimumCorruptionToSpawn <= CorruptionManager.Instance.CurrentLevel);

                if(fishes.Count > 0) {
                    var fish = fishes[global::Dravirel.Helpers.PXDice.Range(0, fishes.Count)];
                    if(fish!=null && fish.lootObject != null) {
                        if(global::Dravirel.Helpers.PXDice.GiveMe(fish.dropChance)) {
                            Dravirel.RPG.LevelManager.Instance.SendXP(fish.xp + (int)Stats.Instance.fishingPower.Current, 100);
                            return new ItemInstance(fish.lootObject);
                        }
                    }
                }
            }
                
            // The fallback needs a non-empty global fish list to return.
            var globalFish = BiomeGPS.Instance.globalFishes[global::Dravirel.Helpers.PXDice.Range(0, BiomeGPS.Instance.globalFishes.Count)];
            Dravirel.RPG.LevelManager.Instance.SendXP(globalFish.xp + (int)Stats.Instance.fishingPower.Current, 100);
            return new ItemInstance(globalFish.lootObject);
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (!hasAuthority)
                return;

            if(other.CompareTag("Fishing")) {
                canFish = true;
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!hasAuthority)
                return;

            if (other.CompareTag("Fishing")) {
                canFish = false;
            }
        }

        /// <summary>
        /// Rolls an integer from -100 to 99 on each pulse until it reaches fishingDifficulty minus
        /// fishing power. Example: difficulty 40 and power 10 give a threshold of 30, met by 70 of
        /// the 200 values, so each pulse bites with a 35% chance; a threshold at or below -100
        /// bites on the first pulse.
        /// </summary>
        private IEnumerator FishingRoutine() {
            var value = -100;
            do {
                yield return new WaitForSecondsRealtime(pulseTime);
                value = UnityEngine.Random.Range(-100, 100);
                Debug.Log(value);
            } while (value < fishingDifficulty - Stats.Instance.fishingPower.Current);
            StartCoroutine("Fishing");
        }

        /// <summary>
        /// If the window runs out with no press, the cast ends with no loot and no fail effect.
        /// </summary>
        private IEnumerator Fishing() {
            pullingFish = true;
            var pullWindow = UnityEngine.Random.Range(actionTime.min, actionTime.max);
            yield return new WaitForSecondsRealtime(pullWindow);
            pullingFish = false;
            fishing = false;
            Swift.Instance.isFishing = false;
        }

        private void MirrorProcessed() { }
    }
}
