/*
 * Runs the forest boss's AI on the server, on top of AIBrain. Each server Update chooses between
 * two MEC routines. One is a non-combat pass of wandering and then idling, started again each time
 * it ends. The other is a combat cycle that chases until an attack is allowed and then performs a
 * rock stomp, a defensive poison stomp, an axe boomerang or a smash. Attacks are gated by cooldown
 * timestamps compared with Time.time, by distance to targetTransform and by health. Projectiles
 * and effects are spawned on clients through ClientRpc methods, while the flags the coroutines
 * wait on are written on the server.
 */
using MEC;
using Mirror;
using MoreMountains.Feedbacks;
using Dravirel.Boss;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Misc;
using Dravirel.TALSAREL.States;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Dravirel.Rooms.Dungeons;
using SensorToolkit;
using System;
using System.Collections;
using System.Collections.Generic;
using Lean.Pool;
using UnityEngine;

namespace Dravirel.TALSAREL
{
    using Time = UnityEngine.Time;
    public class AIForestBoss : AIBrain
    {
        /// <summary>
        /// Handles for the two MEC routines started by ChooseState. It checks IsRunning so that
        /// only one of each runs, and it kills the other one when switching between combat and
        /// non-combat.
        /// </summary>
        private CoroutineHandle _nonCombatRoutine;
        private CoroutineHandle _combatRoutine;
        
        [Header("Non-Combat state")]
        public float timeOnIdle = 4f;
        public float timeWandering = 8f;
        [Header("Retargeting")]
        public float retargetTime = 15f;
        
        [Header("Smash")]
        public string startSmash;
        public string endSmash;
        public float smashCooldown = 2f;
        public float minimumRangeToSmash = 5f;
        public float smashTime = 2f;
        public float lastSmash;
        /// <summary>
        /// True once more than smashCooldown seconds have passed since lastSmash. For example,
        /// lastSmash 10 with cooldown 2 allows a smash once Time.time passes 12.
        /// </summary>
        public bool CanSmash => lastSmash + smashCooldown < Time.time;
        
        [Header("Bommerang")] 
        public string startBoomerang;
        public string endBoomerang;
        public GameObject boomerangInstance;
        public Transform boomerangPoint;
        /// <summary>
        /// Cleared by Boomerang when the axe is thrown and set again by Update when the thrown axe
        /// passes back behind boomerangPoint. CombatLogic waits on it to finish a throw.
        /// </summary>
        public bool hasAxeInHands = true;
        public float delayToThrowAxe = 2f;
        public float minimumDistanceToBoomerang = 10f;
        public float boomerangCooldown = 2f;
        public float timeBoomeranging = 10f;
        public Vector2 boomerangSpeed = new Vector2(600, 0);
        public float lastBoomerang;
        /// <summary>
        /// Start sets lastBoomerang to Time.time plus the cooldown, so the first throw needs twice
        /// boomerangCooldown. With the default 2 and a start at time 0, the first throw can happen
        /// after time 4.
        /// </summary>
        public bool CanThrowAxe => lastBoomerang + boomerangCooldown < Time.time;
        public GameObject boomerangObject;
        /// <summary>
        /// Set by DefensiveStomp and cleared 1.5 seconds later by DisableDefensiveStompAnimation.
        /// CombatLogic waits for it to turn false.
        /// </summary>
        public bool defensiveStomp;
        
        [Header("Stomp")] 
        public string startStomp;
        public string endStomp;
        
        /// <summary>
        /// Uses a fixed 5-unit radius that does not depend on the inspector ranges. It reads
        /// targetTransform, so it is only evaluated after HasTarget has been checked.
        /// </summary>
        public bool CanDefensiveStomp => Vector2.Distance(transform.position, targetTransform.position) <= 5f;
        
        /// <summary>
        /// Uses the same threshold of 40 as CanStomp, so the halved move speed in Update and
        /// eligibility for the rock stomp switch on together.
        /// </summary>
        public bool IsBerserking => _health._networkedNormalized <= 40f;

        public string startRockStomp;
        public string endRockStomp;
        public float delayBetweenRocks = 1f;
        public int maxNumberOfRocks = 20;
        public float rockDuration = 7f;
        public float rockVelocity = 1000f;
        public float rockHeight = 10f;
        public float rockRange = 25f;
        public float rockDelay = 0.25f;
        public string rockFeedback;
        public GameObject rockProjectile;

        /// <summary>
        /// Starts the rock stomp. The Stomp2 bool and the stomping flag last 1.5 seconds through
        /// Invoke; during that time Update zeroes the velocity, and when it ends CombatLogic
        /// resumes. The rock volley runs on its own in ShootRocks and outlasts the stomp. With
        /// defaults the volley takes 1 + 20 × 0.25 = 6 seconds.
        /// </summary>
        public void Stomp()
        {
            _animator.SetBool("Stomp2", true);
            stomping = true;
            lastStomp = Time.time;
            Invoke("StopStomp", 1.5f);
            StartCoroutine("ShootRocks");
        }

        public bool stomping;

        private void StopStomp()
        {
            _animator.SetBool("Stomp2", false);
            stomping = false;
        }

        /// <summary>
        /// Sends each rock's spawn point to the clients. The point is rockHeight above the boss,
        /// with a random x offset within rockRange. For example, a boss at (0,0) with defaults gets
        /// points at y 10 and x between -25 and 25, one every rockDelay seconds after an initial
        /// delayBetweenRocks.
        /// </summary>
        private IEnumerator ShootRocks()
        {
            yield return new WaitForSeconds(delayBetweenRocks);
            for (int i = 0; i < maxNumberOfRocks; i++)
            {
                var newY = transform.position.y + rockHeight;
                var newX = transform.position.x + PXDice.Range(-rockRange, rockRange);
                var point = new Vector2(newX, newY);
                RpcInvokeRock(point);
                _feedback.PlayFeedback(rockFeedback);
                yield return new WaitForSeconds(rockDelay);
            }
        }

        /// <summary>
        /// Each client spawns its own pooled rock and fires it straight down at rockVelocity, with
        /// this boss's EnemyStats as the damage source. Exceptions, such as a missing component,
        /// are logged and do not propagate to the caller.
        /// </summary>
        [ClientRpc]
        public void RpcInvokeRock(Vector2 point)
        {
            try
            {
                var projectileGO = LeanPool.Spawn(rockProjectile, point, Quaternion.identity);
                var projectile = projectileGO.GetComponent<ProjectileController>();
                projectile.Shoot(new Vector2(0, -rockVelocity));
                projectile.timeAlive = rockDuration;
                projectileGO.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public float lastStomp;
        /// <summary>
        /// All three conditions must hold: the cooldown has elapsed (using &lt;=, where smash and
        /// axe use a strict &lt;), health is at or below 40, and the target is within
        /// minimumRangeToStomp. For example, lastStomp 20 with cooldown 10 allows a stomp from
        /// Time.time 30.
        /// </summary>
        public bool CanStomp => lastStomp + stompCooldown <= Time.time && _health._networkedNormalized <= 40f && Vector2.Distance(transform.position, targetTransform.position) <= minimumRangeToStomp;
        public float stompCooldown = 10f;
        public float minimumRangeToStomp = 30f;

        private EnemyHealth _health;
        private EnemyStats _stats;
        private PXFeedbackPlayer _feedback;
        
        /// <summary>
        /// This is the gate CombatLogic waits on. While the axe cooldown is ready, only the
        /// boomerang range counts; otherwise the smash cooldown and smash range decide. With
        /// defaults, a target 8 units away qualifies while the axe is ready (8 ≤ 10) but not after
        /// a throw (8 &gt; 5).
        /// </summary>
        private bool CanAttack
        {
            get
            {
                if (CanThrowAxe) return HasTarget && Vector2.Distance(targetTransform.position, transform.position) <= minimumDistanceToBoomerang;
                return CanSmash && HasTarget && Vector2.Distance(targetTransform.position, transform.position) <= minimumRangeToSmash;
            }
        }

        [Header("Poison")] 
        public float delayToCastPoison = 1f;
        public GameObject poisonPrefab;
        public float yOffset = 2f;
        
        [Header("Death Feedback")]
        public GameObject deathFeedbackPrefab;

        public string deathFeedback = "death";
        
        public GameObject jungleBossPoint;

        /// <summary>
        /// The server caches components, enters Idling, pushes back the first throw and subscribes
        /// to death. TargetRoutine is started on every instance, server or client.
        /// </summary>
        private void Start()
        {
            base.Start();

            if (isServer)
            {
                hasAxeInHands = true;
                _health = GetComponent<EnemyHealth>();
                _stats = GetComponent<EnemyStats>();
                _feedback = GetComponent<PXFeedbackPlayer>();
                
                SetStartState(TALSARELState.Idling);
                lastBoomerang = Time.time + boomerangCooldown;
            }

            if (isServer)
            {
                _health.OnDeath += HealthOnOnDeath;
                // Reset moves the boss back to this object when no players are detected.
                jungleBossPoint = GameObject.FindWithTag("JungleBossSpawnPoint");
            }
            
            StartCoroutine("TargetRoutine");
        }

        /// <summary>
        /// Called every server frame. When the player sensor is assigned but detects nothing, it
        /// adds 100000 to health and places the boss 2 units above jungleBossPoint.
        /// </summary>
        private void Reset()
        {
            if (playerSensor != null)
            {
                if (playerSensor.DetectedObjects.Count < 1)
                {
                    _health.Add(100000f);
                    transform.position = new Vector3(jungleBossPoint.transform.position.x,
                        jungleBossPoint.transform.position.y + 2);
                }
            }
        }

        /// <summary>
        /// Runs on each client. It marks the local jungle boss achievement and plays a death
        /// effect, which is destroyed after 5 seconds.
        /// </summary>
        [ClientRpc]
        public void RpcDeathFX()
        {
            if (NoyahSave.Instance != null)
            {
                NoyahSave.Instance.achievementStats.killJungleBoss = true;
            }
            if (deathFeedbackPrefab != null)
            {
                var fx = Instantiate(deathFeedbackPrefab, transform.position, Quaternion.identity);
                Destroy(fx, 5f);
                var feedback = fx.GetComponent<MMFeedbacks>();
                feedback.PlayFeedbacks(true);
            }
        }

        public SensorToolkit.RangeSensor2D playerSensor;
        
        /// <summary>
        /// Server-side death handler. In a mythic cluster it reports the achievement and grants
        /// keys: a non-zero n from ShouldIncreaseKeyTimes gives n + 1 IncreaseKey calls (for
        /// example, 2 gives 3), and 0 gives none. EndDungeon runs whenever a cluster is active,
        /// mythic or not.
        /// </summary>
        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
        {
            RpcDeathFX();

            if (RoomClusterManager.Instance.currentCluster != null)
            {
                if (RoomClusterManager.Instance.currentCluster.IsMythic)
                {
                    // Wrapped in try so a failing achievement call still lets the key grant and
                    // EndDungeon run.
                    try
                    {
                        InvasionManager.Instance.KillBossOnMythicAchievement("defeat_mekhan");
                    }
                    catch (Exception err)
                    {
                        Debug.LogError(err);
                    }

                    var clusterId = RoomClusterManager.Instance.currentCluster.id;
                    var extraKeys = RoomClusterManager.Instance.ShouldIncreaseKeyTimes();
                    if (extraKeys != 0)
                    {
                        RoomClusterManager.Instance.IncreaseKey(clusterId);
                        for (int i = 0; i < extraKeys; i++)
                        {
                            RoomClusterManager.Instance.IncreaseKey(clusterId);
                        }
                    }
                }
                RoomClusterManager.Instance.EndDungeon();
            }
        }
        
        /// <summary>
        /// After the base retarget, picks a random living ITarget among the vision sensor's
        /// detections and passes it to OnDetectTarget. Objects without ITarget and dead targets are
        /// skipped. With nothing left, this method does not change the target.
        /// </summary>
        protected override void Retarget()
        {
            base.Retarget();
            var possibleTargets = vision.DetectedObjects;
            List<ITarget> targets = new List<ITarget>();
            foreach (var go in possibleTargets)
            {
                var target = go.GetComponent<ITarget>();
                if (target == null)
                {
                    continue;
                }
                if (!target.IsDead())
                {
                    targets.Add(target);
                }
            }
            
            if (targets.Count > 0)
            {
                var newTarget = targets[PXDice.Range(0, targets.Count)];
                if (newTarget != null)
                {
                    OnDetectTarget(newTarget.Target, vision);
                }
            }
        }

        /// <summary>
        /// Once a second it calls Retarget, but only while there is no target. CombatLogic also
        /// retargets after every attack.
        /// </summary>
        public IEnumerator TargetRoutine()
        {
            while (true)
            {
                if (!HasTarget)
                {
                    Retarget();
                }
                yield return new WaitForSeconds(1f);
            }
        }
        
        /// <summary>
        /// Server only. Reset runs before ChooseState, so a teleport happens before the state is
        /// chosen. Apart from Start, the catch check at the end is the only place in this class
        /// that sets hasAxeInHands back to true.
        /// </summary>
        public override void Update ()
        {
            base.Update();
            if (isServer)
            {
                Reset();
                ChooseState();

                if (IsBerserking)
                {
                    moveSpeedMultiplier = 0.5f;
                }
                else
                {
                    moveSpeedMultiplier = 1f;
                }

                if (stomping)
                {
                    // The velocity is zeroed on every frame while stomping, which keeps the boss
                    // in place for the 1.5-second stomp.
                    _rb2d.velocity = Vector2.zero;
                }
                
                if (!hasAxeInHands)
                {
                    if (boomerangInstance != null)
                    {
                        // Positive when the axe is left of boomerangPoint. Facing right, the axe
                        // counts as caught once it returns to the left of the point; facing left,
                        // once it is to the right. A freshly spawned axe sits exactly at the point
                        // and gives 0, which matches neither branch. For example, point x 5 and
                        // axe x 3 while facing right gives sign 1, so the axe is caught.
                        var sign = boomerangPoint.transform.position.x - boomerangInstance.transform.position.x;

                        if (IsFacingRight)
                        {
                            if (Math.Sign(sign) == 1)
                            {
                                hasAxeInHands = true;
                                RpcDestroyBoomerang();
                            }
                        }
                        else
                        {
                            if (Math.Sign(sign) == -1)
                            {
                                hasAxeInHands = true;
                                RpcDestroyBoomerang();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called every server frame. A dead boss kills both routines and enters Death. With a
        /// target, the combat routine is kept running; without one, the non-combat routine is.
        /// CancelWith(gameObject) ties each routine to this object's lifetime.
        /// </summary>
        public void ChooseState()
        {
            if (_health._current <= 0)
            {
                Timing.KillCoroutines(new CoroutineHandle[] { _nonCombatRoutine, _combatRoutine });
                ChangeState(TALSARELState.Death);
                return;
            }
            if (HasTarget)
            {
                Timing.KillCoroutines(_nonCombatRoutine);
                if (!_combatRoutine.IsRunning)
                {
                    _combatRoutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
                }
                return;
            }
            
            Timing.KillCoroutines(_combatRoutine);
            if (!_nonCombatRoutine.IsRunning)
            {
                _nonCombatRoutine = Timing.RunCoroutine(NonCombatLogic().CancelWith(gameObject));
            }
        }

        /// <summary>
        /// Makes one pass: Wandering for timeOnIdle seconds, then Idling for timeWandering seconds.
        /// ChooseState restarts it when it ends, so with defaults the boss alternates 4 seconds of
        /// wandering and 8 seconds of idling.
        /// </summary>
        public IEnumerator<float> NonCombatLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeWandering);
        }

        /// <summary>
        /// Makes one attack cycle. It chases until CanAttack, then takes the first option that
        /// applies: rock stomp; if the axe is ready, a defensive stomp when the target is within 5
        /// or otherwise a throw; else a smash. It then idles for 1 second with a retarget, returns
        /// to Chasing and yields three frames before ending. ChooseState then starts the next
        /// cycle, or kills this one mid-wait if the target is lost.
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            ChangeState(TALSARELState.Chasing);

            while (!CanAttack)
            {
                yield return 0f;
            }

            float delay = 0f;
                if (HasTarget)
                {
                    if (CanStomp)
                    {
                        _feedback.PlayFeedback(startRockStomp);
                        Stomp();
                        ChangeState(TALSARELState.Idling);
                        // Resumes when StopStomp clears stomping, 1.5 seconds after Stomp.
                        yield return Timing.WaitUntilFalse(() => stomping);
                        _feedback.PlayFeedback(endRockStomp);
                    }
                    else if (CanThrowAxe)
                    {
                        if (HasTarget)
                        {
                            if (CanDefensiveStomp)
                            {
                                _feedback.PlayFeedback(startStomp);
                                DefensiveStomp();
                                yield return Timing.WaitUntilFalse(() => defensiveStomp);
                                _feedback.PlayFeedback(endStomp);
                            }
                            else
                            {
                                _feedback.PlayFeedback(startBoomerang);
                                Boomerang(targetTransform.position);
                                // Resumes once Update has seen the returning axe pass
                                // boomerangPoint.
                                yield return Timing.WaitUntilTrue(() => hasAxeInHands);
                                _feedback.PlayFeedback(endBoomerang);
                            }
                            
                        }
                    }
                    else if (CanSmash)
                    {
                        _feedback.PlayFeedback(startSmash);
                        Smash();
                        // The smash has no completion flag, so the routine waits smashTime seconds
                        // before playing the end feedback.
                        delay = smashTime;
                        yield return Timing.WaitForSeconds(delay);
                        _feedback.PlayFeedback(endSmash);
                    }
                }

            ChangeState(TALSARELState.Idling);
            Retarget();
            yield return Timing.WaitForSeconds(1f);
            
            ChangeState(TALSARELState.Chasing);

            yield return 0f;
            yield return 0f;
            yield return 0f;
        }

        /// <summary>
        /// Enters Attacking, which an attacking state such as Fighter_Attacking animates, and
        /// starts the smash cooldown.
        /// </summary>
        public void Smash()
        {
            ChangeState(TALSARELState.Attacking);
            lastSmash = Time.time;
        }
        
        /// <summary>
        /// Marks the axe as thrown, enters Boomeranging and starts the cooldown. The projectile
        /// itself is spawned delayToThrowAxe seconds later by ThrowAxeRoutine.
        /// </summary>
        public void Boomerang(Vector3 targetPosition)
        {
            Invoke("ActivateBoomerangCheck", 2e+08f);
            hasAxeInHands = false;
            ChangeState(TALSARELState.Boomeranging);
            lastBoomerang = Time.time;
            Timing.RunCoroutine(ThrowAxeRoutine(targetPosition).CancelWith(gameObject));
        }

        public IEnumerator<float> ThrowAxeRoutine(Vector3 targetPosition)
        {
            yield return Timing.WaitForSeconds(delayToThrowAxe);
            
            // Aims 10 units ahead in the facing direction, not at the target. For example, a boss
            // at x 3 facing left throws toward x -7.
            Vector2 target = IsFacingRight ? transform.position + Vector3.right * 10 : transform.position + Vector3.left * 10;
            RpcInvokeBoomerang(target);
        }

        [ClientRpc]
        public void RpcInvokeBoomerang(Vector3 target)
        {
            try
            {
                if (boomerangPoint == null)
                {
                    boomerangPoint = transform;
                }
                var go = LeanPool.Spawn(boomerangObject, boomerangPoint.position, Quaternion.identity);
                var projectile = go.GetComponent<ProjectileController>();
                go.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
                projectile.ShootBoomerang(boomerangPoint.position, target, boomerangSpeed);
                boomerangInstance = go;
            }
            catch (Exception)
            {
            }
        }

        [ClientRpc]
        public void RpcDestroyBoomerang()
        {
            if (isServer)
            {
                lastBoomerang = Time.time;
            }
            if (boomerangInstance != null)
            {
                var projectile = boomerangInstance.GetComponent<ProjectileController>();
                if (projectile != null)
                {
                    projectile.Despawn();
                }

                boomerangInstance = null;
            }
        }

        [ClientRpc]
        public void RpcSpawnArea(Vector3 position)
        {
            SpawnArea(position);
        }
        
        /// <summary>
        /// Spawns the pooled poison area with this boss's stats. Init and Cast run only when a
        /// MobAOE component is present.
        /// </summary>
        public void SpawnArea(Vector3 position)
        {
            var poison = LeanPool.Spawn(poisonPrefab, position, Quaternion.identity);
            poison.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
            var aoe = poison.GetComponent<MobAOE>();
            if (aoe != null)
            {
                aoe.Init();
                aoe.Cast();
            }
        }
        
        /// <summary>
        /// With defaults the poison area is requested after 1 second, while the Stomp bool is still
        /// set. Both the Stomp bool and the flag CombatLogic waits on are cleared at 1.5 seconds.
        /// </summary>
        public void DefensiveStomp()
        {
            Invoke("CallStompAreaDelayed", delayToCastPoison);
            _animator.SetBool("Stomp", true);
            defensiveStomp = true;
            Invoke("DisableDefensiveStompAnimation", 1.5f);
        }

        private void CallStompAreaDelayed()
        {
            // Centres the area yOffset units below the boss and flattens the position to 2D.
            RpcSpawnArea(PXVector3.To2D(new Vector3(transform.position.x, transform.position.y - yOffset)));
        }

        private void DisableDefensiveStompAnimation()
        {
            _animator.SetBool("Stomp", false);
            defensiveStomp = false;
        }
    }
}
