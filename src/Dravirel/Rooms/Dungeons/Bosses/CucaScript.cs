/*
 * Runs a witch boss fight on the server. Once the room's spawn points are found, Update picks one
 * skill at a time by priority and cooldown and runs it as a MEC coroutine. Visuals are sent to
 * clients through ClientRpc calls. The skills share isCasting, their own PXTimers and a global
 * cooldown, so a new skill starts only after the previous one has finished and restarted its
 * timers. Teleport moves the boss between spawn points A and B, and that side decides facing and
 * where summons and cauldron areas appear. While no players are detected the boss keeps refilling
 * its health, and on death the server ends the dungeon.
 */
#pragma warning disable 618
using System;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using MEC;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Misc;
using Dravirel.RPG.Talents;
using QFSW.QC.Utilities;
using SensorToolkit;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.Rooms.Dungeons.Bosses {
    public class CucaScript : NetworkBehaviour {
        [HideInInspector] public PXFeedbackPlayer feedbackPlayer;
        [HideInInspector] public RangeSensor2D roomSensor;
        //General stuff
        private Animator _animator;
        private EnemyHealth _health; //How the boss regens some health on skill 3
        private EnemyStats _stats; //How the boss gets stronger during the fight

        private float waitTime = 1.25f;
        private Transform _spawnPointA;
        private Transform _spawnPointB;
        public float maxHpForRage = 40f;

        /// <summary>
        /// Each skill timer is started in SetNormalCooldown with its StartCooldown value and
        /// restarted with its NormalCooldown value when the skill ends; once a timer is no longer
        /// Waiting, that skill can be chosen.
        /// </summary>
        private PXTimer _teleportCooldown = new PXTimer(); //Normal teleport skill
        private PXTimer _summonCooldown = new PXTimer(); //Summoning skill
        private PXTimer _drainCooldown = new PXTimer(); //Drain health skill
        private PXTimer _cauldronCooldown = new PXTimer(); //Summon AOEs skill
        /// <summary>
        /// Restarted with globalCooldown (0.75 s by default) at the end of every skill, which
        /// leaves a short gap before SkillCastingLogic may start the next one.
        /// </summary>
        private PXTimer _globalCooldown = new PXTimer(); //Cooldown between the skills

        /// <summary>
        /// Flipped by Teleport and read by Face, Summon and Cauldron, which place their effects at
        /// x -5 on point A and +5 on point B.
        /// </summary>
        private bool isOnSpawnPointA = false;
        /// <summary>
        /// True for the whole run of a skill coroutine and set false just before that skill
        /// restarts its cooldowns; SkillCastingLogic starts nothing while it is true.
        /// </summary>
        public bool isCasting = false;
        /// <summary>
        /// Set only at the end of GetRoomInteraction, so no skill runs before the boss has been
        /// placed on spawn point A.
        /// </summary>
        public bool ready = false;
        public bool isOnRageMode = false;

        public float globalCooldown = 0.75f;

        [Header("Teleport")]
        //Teleport skill
        public float teleportStartCooldown = 2f;
        public float teleportNormalCooldown = 5f;
        public float beforeTeleportTime = 1.5f;
        public string teleportStartFeedback;
        public float teleportEndTime = 2f;
        public string teleportEndFeedback;


        [Header("Summon")]
        //Summon Skill
        public float summonStartCooldown = 8f;
        public float summonNormalCooldown = 10f;
        public float delayToSpawnSmoke = .3f;
        public GameObject summonSmoke;
        public float timeHoldingSmoke = 10f;
        public string summonStartFeedback;
        public int summonAmount = 5;
        public float firstSummonDelay = 1f;
        public float delayBetweenSummonCast = 1.5f;
        public string summonOnSpawnFeedback;
        public GameObject summonMob;
        public int summonLevelOffset = -5;
        public string summonEndFeedback;


        [Header("Cauldron")]
        //Cauldron Skill
        public float cauldronStartCooldown = 8f;
        public float cauldronNormalCooldown = 10f;
        public float delayToSpawnCauldron = .75f;
        public bool isOnWaitingZone = false;
        public float timeHoldingCauldron = 3f;
        [FormerlySerializedAs("cauldronFeedback")] public string cauldronStartFeedback;
        public string cauldronEndFeedback;
        [FormerlySerializedAs("cauldronPrefab")] public GameObject cauldronAOE;
        public float cauldronGroundOffset = -3f;
        /// <summary>
        /// Filled in GetRoomInteraction from detected objects tagged WitchCouldron; the extra
        /// rage-mode area picks one of these at random.
        /// </summary>
        private List<GameObject> cauldronsSpawnPoints = new List<GameObject>();

        [Header("Drain")]
        //Drain Skill
        public RangeSensor2D drainSensor;
        public float drainStartCooldown = 12f;
        public float drainNormalCooldown = 12f;
        public string drainStartFeedback;
        public string drainEndFeedback;
        public float timeDraining = 14f;
        public float firstDrainTick = 1f;
        public float tickRate = 2f;
        /// <summary>
        /// A percentage, so 10 makes each drain hit 10% of the boss's magic attack.
        /// </summary>
        public float spellPowerPercentage = 10f; //The amount of MagicAttack the boss gains to drain
        public float drainMultiplier = 3f;
        public GameObject drainParticle;

        private Rigidbody2D _rb2d;
        /// <summary>
        /// Stays false for the first 3 seconds (see Start), so Reset cannot report an empty room in
        /// that time.
        /// </summary>
        private bool _canCheckFoPlayers = false;
        /// <summary>
        /// Started for 5 seconds at each teleport, and Reset returns false while it runs. With the
        /// default times a teleport takes 1.5 + 0.8 + 2 = 4.3 seconds, so this window covers the
        /// whole time the boss is moved 200 units down.
        /// </summary>
        private PXTimer _teleportTimer = new PXTimer();

        [Header("Death Feedback")] public GameObject deathFeedbackPrefab;

        [Header("Reset")]
        //Reset the room if it fails
        public RangeSensor2D playerSensor;

        //Coroutines
        private CoroutineHandle teleportRoutine;
        private CoroutineHandle drainRoutine;
        private CoroutineHandle aoeRoutine;
        private CoroutineHandle minionRoutine;


        private void Start() {
            _rb2d = GetComponent<Rigidbody2D>();

            //Frezzes the rigidbody position on client
            if (!isServer) {
                // Only the server simulates this body; on clients it is made kinematic so local
                // physics does not move it.
                _rb2d.bodyType = RigidbodyType2D.Kinematic;
            }

            _health = GetComponent<EnemyHealth>();
            _animator = GetComponent<Animator>();
            _stats = GetComponent<EnemyStats>();
            // Spawn points are read after a 1.25 second delay, and until then ready stays false.
            Invoke(nameof(GetRoomInteraction), 1.25f);

            Invoke(nameof(StartPlayerChecking), 3f);

            //Set Skill Cooldowns
            SetNormalCooldown();

            //Ensure only the server can call the code below
            if (isServer) {
                // Death handling is subscribed on the server only; clients get their death effects
                // through RpcDeathFX.
                _health.OnDeath += HealthOnOnDeath;
            }
        }

        private void StartPlayerChecking() {
            _canCheckFoPlayers = true;
        }

        [ClientRpc]
        public void RpcDeathFX() {
            if (NoyahSave.Instance != null) {
                // Runs on every client, so each player's local save records the kill.
                NoyahSave.Instance.achievementStats.killCuca = true;
            }
            
            if (deathFeedbackPrefab != null) {
                var instance = Instantiate(deathFeedbackPrefab, transform.position, Quaternion.identity);
                // The feedback object is destroyed 5 seconds after it is created, whether or not
                // its feedbacks have finished.
                Destroy(instance, 5f);
                
                var player = instance.GetComponent<MMFeedbacks>();
                player.PlayFeedbacks(forceplay: true);
            }
        }

        
        //Do stuff after the boss dies
        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell) {
            RpcDeathFX();

            // If the boss dies while parked below the room during a teleport, it is put back on
            // spawn point A.
            if (isOnWaitingZone) {
                transform.position = _spawnPointA.position.To2D();
            }

            try {
                if (RoomClusterManager.Instance.currentCluster != null) {
                    if (RoomClusterManager.Instance.currentCluster.IsMythic) {
                        try {
                            // This call has its own try, so a failure here is logged and the key
                            // increase below still runs.
                            InvasionManager.Instance.KillBossOnMythicAchievement("witch_hunter");
                        }
                        catch(Exception e) {
                            Debug.LogError(e);
                        }

                        string id = RoomClusterManager.Instance.currentCluster.id;
                        int mythicKeyExtra = RoomClusterManager.Instance.ShouldIncreaseKeyTimes();
                        if (mythicKeyExtra != 0) {
                            // The key is raised once, plus once more per extra. A return of 2
                            // raises it 3 times, and a return of 0 leaves it unchanged.
                            RoomClusterManager.Instance.IncreaseKey(id);

                            for (int i = 0; i < mythicKeyExtra; i++) {
                                RoomClusterManager.Instance.IncreaseKey(id);
                            }
                        }

                        
                    }
                }
                
                // Reached for mythic and non-mythic clusters alike; an exception earlier in this
                // block skips it, because the outer catch only logs.
                RoomClusterManager.Instance.EndDungeon();
            }
            catch (Exception e) {
                Debug.LogError(e);
            }
        }

        private void PlayFeedback(string feedbacks) {
            // With no feedbackPlayer assigned, skills still run but play no feedbacks.
            if (feedbackPlayer != null) {
                feedbackPlayer.PlayFeedback(feedbacks);
            }
        }

        //Set the cooldown in each skill
        private void SetNormalCooldown() {
            // Each timer is cleared before it starts, so an earlier countdown is replaced rather
            // than kept.
            _teleportCooldown.ClearTimer();
            _teleportCooldown.StartTimer(teleportStartCooldown, false);

            _summonCooldown.ClearTimer();
            _summonCooldown.StartTimer(summonStartCooldown, false);

            _cauldronCooldown.ClearTimer();
            _cauldronCooldown.StartTimer(cauldronStartCooldown, false);

            _drainCooldown.ClearTimer();
            _drainCooldown.StartTimer(drainStartCooldown, false);
        }

        //Get the Spawnpoints
        void GetRoomInteraction() {
            // Uses whatever roomSensor has detected when this runs 1.25 seconds after Start; the
            // boss is then moved onto spawn point A.
            foreach (GameObject room in roomSensor.DetectedObjects) {
                if (room.CompareTag("WitchSpawnA")) {
                    _spawnPointA = room.transform;
                }
                else if (room.CompareTag("WitchSpawnB")) {
                    _spawnPointB = room.transform;
                }
                else if(room.CompareTag("WitchCouldron")) {
                    cauldronsSpawnPoints.Add(room);
                }
            }

            transform.position = _spawnPointA.position;
            isOnSpawnPointA = true;

            ready = true;
        }

        #region Skill 1: Teleport

        //Starts the teleport skill
        private IEnumerator<float> Teleport() {
            _teleportTimer.ClearTimer();
            // This timer is separate from the teleport cooldown and only holds off Reset, see
            // _teleportTimer.
            _teleportTimer.StartTimer(5f, false);
            
            //Starts every animation needed
            isCasting = true;
            PlayFeedback(teleportStartFeedback);
            _animator.SetBool("Teleport", true);

            yield return Timing.WaitForSeconds(beforeTeleportTime);

            //Change the Spawnpoint
            Vector3 targetPos = isOnSpawnPointA ? _spawnPointB.transform.position.To2D() : _spawnPointA.transform.position.To2D();
            isOnSpawnPointA = !isOnSpawnPointA;

            //Teleport
            var newSpawnPos = new Vector3(transform.position.x, transform.position.y - 200, transform.position.z);
            transform.position = newSpawnPos;
            isOnWaitingZone = true;
            
            //Wait
            yield return Timing.WaitForSeconds(.8f);

            //Spawn him on the another Spawnpoint
            var finalSpawn = new Vector3(targetPos.x, targetPos.y - 200, targetPos.z);
            transform.position = finalSpawn;
            
            //Wait for the effect works
            yield return Timing.WaitForSeconds(teleportEndTime);
            
            isOnWaitingZone = false;
            transform.position = targetPos;

            _animator.SetBool("Teleport", false);
            PlayFeedback(teleportEndFeedback);
            isCasting = false;

            //Start the new cooldown
            _teleportCooldown.ClearTimer();
            _teleportCooldown.StartTimer(teleportNormalCooldown, false);

            _globalCooldown.ClearTimer();
            _globalCooldown.StartTimer(globalCooldown, false);
        }

        #endregion


        #region Skill 2: Summon

        //Summon skill
        private IEnumerator<float> Summon() {
            //Anims things
            isCasting = true;
            PlayFeedback(summonStartFeedback);
            // The smoke appears 5 units to the left on point A and 5 units to the right on point
            // B.
            float offset = isOnSpawnPointA ? -5f : 5f;

            _animator.SetBool("Skill1", true);

            //wait
            yield return Timing.WaitForSeconds(delayToSpawnSmoke);

            //Spawn a smoke to call the mobs, the smokes also indicates who will spawn
            var smokePos = new Vector3(transform.position.x + offset, transform.position.y, 0);
            // The smoke is only visual and is created on each client; the mobs themselves are
            // spawned by the server in SpawnSummons.
            RpcSpawnSummonSmoke(smokePos, timeHoldingSmoke);

            //Cretates the mobs
            Timing.RunCoroutine(SpawnSummons(smokePos).CancelWith(gameObject));

            //Wait
            yield return Timing.WaitForSeconds(timeHoldingSmoke);

            //Ends anims
            _animator.SetBool("Skill1", false);
            PlayFeedback(summonEndFeedback);
            isCasting = false;

            //Create new cooldown
            _summonCooldown.ClearTimer();
            _summonCooldown.StartTimer(summonNormalCooldown, false);

            _globalCooldown.ClearTimer();
            _globalCooldown.StartTimer(globalCooldown, false);
        }

        //Cretes the mobs
        private IEnumerator<float> SpawnSummons(Vector3 position) {
            int amount = 0;

            // Its own timer has the same length as the smoke, so spawning stops when the smoke is
            // held no longer.
            PXTimer _timer = new PXTimer();
            _timer.ClearTimer();
            _timer.StartTimer(timeHoldingSmoke, false);

            //Wait to create the first one
            yield return Timing.WaitForSeconds(firstSummonDelay);

            //Main Loop, ends with the smoke animation
            while (_timer.Waiting) {
                //Create a mob
                if (amount < summonAmount) {
                    // With the defaults, mobs appear at 1, 2.5, 4, 5.5 and 7 seconds. After the
                    // fifth, the loop keeps waiting without spawning until the 10 second timer
                    // ends.
                    var mob = Instantiate(summonMob, position.To2D(), Quaternion.identity);
                    var enemyStats = mob.GetComponent<EnemyStats>();
                    // The level is set before NetworkServer.Spawn. With the -5 offset, a level 30
                    // boss summons level 25 mobs.
                    enemyStats.SetLevel(_stats.currentLevel + summonLevelOffset);

                    NetworkServer.Spawn(mob);
                    amount++;
                }

                //Wait the time between each create mob
                yield return Timing.WaitForSeconds(delayBetweenSummonCast);
            }
        }

        //RPC to synching create the smoke
        [ClientRpc]
        public void RpcSpawnSummonSmoke(Vector3 position, float timeHoldingSmoke) {
            // The parameter shadows the field, so clients use the hold time that the server sent.
            Timing.RunCoroutine(RemoteSummonSmokeRoutine(position, timeHoldingSmoke).CancelWith(gameObject));
        }

        //Create a copy on the client
        private IEnumerator<float> RemoteSummonSmokeRoutine(Vector3 position, float timeHoldingSmoke) {
            //Create
            var smoke = Instantiate(summonSmoke, position, Quaternion.identity);

            //Play anim
            var _animator = smoke.GetComponent<Animator>();
            // Off false keeps the smoke in its active state for the whole hold time.
            _animator.SetBool("Off", false);
            yield return Timing.WaitForSeconds(timeHoldingSmoke);

            //Destroy
            _animator.SetBool("Off", true);
            // Off true starts the smoke's closing state, and the object is destroyed 2 seconds
            // later.
            Destroy(smoke, 2f);
        }

        #endregion


        #region Skill 3: Cauldron
        //Create AOEs that hits the player and the mobs
        private IEnumerator<float> Cauldron() {
            //Start the animations
            isCasting = true;
            PlayFeedback(cauldronStartFeedback);
            // Same side rule as Summon: the area goes 5 units left on point A and 5 units right on
            // point B.
            float offset = isOnSpawnPointA ? -5f : 5f;


            _animator.SetBool("Skill2", true);

            //wait
            yield return Timing.WaitForSeconds(delayToSpawnCauldron);

            //Spawn the AOE
            var aoePos = new Vector3(transform.position.x + offset, transform.position.y + cauldronGroundOffset, 0);
            // Areas are created on every client through the RPC, not spawned as networked objects.
            RpcSpawnArea(aoePos);

            //Spawn one more AOE if is on "Rage Mode"
            if (isOnRageMode) {
                // In rage mode a second area is placed on a random WitchCouldron point, and z
                // stays 0 from aoePos.
                GameObject point = cauldronsSpawnPoints[PXDice.Range(0, cauldronsSpawnPoints.Count)];
                if (point != null) {
                    aoePos.x = point.transform.position.x;
                    aoePos.y = point.transform.position.y;
                    RpcSpawnArea(aoePos);
                }
            }

            //Wait
            yield return Timing.WaitForSeconds(timeHoldingCauldron);

            //stp the anim and start the cooldown
            _animator.SetBool("Skill2", false);
            PlayFeedback(cauldronEndFeedback);
            isCasting = false;
            _cauldronCooldown.ClearTimer();
            _cauldronCooldown.StartTimer(cauldronNormalCooldown, false);

            _globalCooldown.ClearTimer();
            _globalCooldown.StartTimer(globalCooldown, false);
        }
        #endregion

        #region Skill 4: Drain

        //Start the Drain
        private IEnumerator<float> Drain() {
            //Anims
            isCasting = true;
            PlayFeedback(drainStartFeedback);
            _animator.SetBool("Skill3", true);

            //Main Loop
            Timing.RunCoroutine(DrainHit().CancelWith(gameObject));

            //Wait
            yield return Timing.WaitForSeconds(timeDraining);

            //Ending anims and starting cooldown
            _animator.SetBool("Skill3", false);
            PlayFeedback(drainEndFeedback);
            isCasting = false;
            _drainCooldown.ClearTimer();
            _drainCooldown.StartTimer(drainNormalCooldown, false);
            
            _globalCooldown.ClearTimer();
            _globalCooldown.StartTimer(globalCooldown, false);
        }

        private IEnumerator<float> DrainHit() {
            PXTimer _timer = new PXTimer();
            _timer.ClearTimer();
            _timer.StartTimer(timeDraining, false);

            //Calculate damage and the amount of health the boss will drain
            float damage = _stats._magicAttack * (spellPowerPercentage / 100);
            float drain = damage * drainMultiplier;

            //Wait to the first tick
            yield return Timing.WaitForSeconds(firstDrainTick);

            //Main Loop
            while (_timer.Waiting) {
                foreach (GameObject player in drainSensor.DetectedObjects) {
                    var target = player.GetComponent<Health>();
                    if (target != null) {
                        //Damage the target and heal itself
                        target.RpcDamage(damage, DamageType.Magic, false);
                        _health.AddHP(drain);

                        //Draw the FX
                        RpcShowDrainFX(target.transform.position.To2D());
                    }
                }

                //Wait each tick
                yield return Timing.WaitForSeconds(tickRate);
            }
        }

        //Show the particle on the desired position
        [ClientRpc]
        public void RpcShowDrainFX(Vector3 position) {
            // The particle comes from a LeanPool pool rather than a fresh Instantiate, and
            // ImpactFX plays it at the target.
            var fx = LeanPool.Spawn(drainParticle, position, Quaternion.identity).GetComponent<ImpactFX>();
            fx.Play();
        }
        #endregion

        #region Skill 5: Cauldron skill

        //Create the AOE
        [ClientRpc]
        public void RpcSpawnArea(Vector3 position) {
            // Runs on each client, including a host.
            SpawnArea(position);
        }

        public void SpawnArea(Vector3 position) {
            var aoeInstance = LeanPool.Spawn(cauldronAOE, position, Quaternion.identity);
            // The HurtDamager reads the boss's stats, so area damage scales with the boss.
            aoeInstance.GetComponent<HurtDamager>()._stats = _stats;
            var aoeScript = aoeInstance.GetComponent<MobAOE>();
            var aoeScript2 = aoeInstance.GetComponent<CaldrounDisabler>();

            //Neccessary for a stupid reason
            if (aoeScript2 != null) {
                // Gives the area a reference to the boss's health.
                aoeScript2.witchHealth = _health;
            }

            if (aoeScript != null) {
                // Init is called before Cast on every spawn, so each area is set up again when it
                // is reused from the pool.
                aoeScript.Init();
                aoeScript.Cast();
            }
        }
        #endregion

        #region Logic

        private void Update() {
            if (isServer) {
                //Infite health
                if (Reset()) {
                    // On every server frame where Reset returns true, 100000 health is added,
                    // which keeps the boss effectively unkillable while no players are present.
                    _health.Add(100000);
                }

                Face();
                // Skill choice runs every server frame, but it starts something only when the
                // gates in SkillCastingLogic allow it.
                SkillCastingLogic();

                //Set the boss to "Rage Mode" if is below the health thresholds
                isOnRageMode = _health.Normalized <= maxHpForRage;
            }
        }

        //Logic to choose each skill
        private void SkillCastingLogic() {
            // All three gates must hold at once: spawn points known, no skill running, and the
            // global cooldown over.
            if (ready && !isCasting && !_globalCooldown.Waiting) {
                
                
                // The order sets priority: teleport, then drain, cauldron and summon, and at most
                // one skill starts per frame. Teleport also needs Normalized to be at least 5.
                if (!_teleportCooldown.Waiting && _health.Normalized >= 5) {
                    //teleport will keep track of the routine
                    teleportRoutine = Timing.RunCoroutine(Teleport().CancelWith(gameObject));
                }
                else if (!_drainCooldown.Waiting) {
                    drainRoutine = Timing.RunCoroutine(Drain().CancelWith(gameObject));
                }
                else if (!_cauldronCooldown.Waiting) {
                    aoeRoutine = Timing.RunCoroutine(Cauldron().CancelWith(gameObject));
                }
                else if (!_summonCooldown.Waiting) {
                    minionRoutine = Timing.RunCoroutine(Summon().CancelWith(gameObject));
                }
            }
        }

        //Face Left if it's on Spawn Point A and Right if its on B
        private void Face() {
            if (isOnSpawnPointA) {
                // Face flips the x scale, so child objects and effects are mirrored too: 1 on
                // point A and -1 on point B.
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        //If there's no players, the boss get infite health
        private bool Reset() {
            // Reports an empty room only when player checking has begun, no teleport window is
            // active, and playerSensor detects nothing.
            if (_canCheckFoPlayers) {
                if (!_teleportTimer.Waiting) {
                    if (playerSensor.DetectedObjects.Count < 1) {
                        return true;
                    }
                }
            }



            return false;
        }
        #endregion
    }
}
