/*
 * Runs a two-armed dungeon boss whose decisions are made on the server and whose visible effects
 * reach clients through Mirror RPCs. After an intro delay the server spawns both arms, and each
 * frame it respawns missing arms, syncs whether both arms are down, and, while the range sensor
 * sees something, starts at most one skill coroutine in a fixed priority order. Each skill sets
 * the shared casting flag and plays its animation and feedback for its duration, then restarts its
 * own cooldown clock and the global cooldown. When the sensor is empty the boss resets itself and
 * restarts the calamity countdown, and its death grants dungeon rewards on the server and plays
 * the death sequence on clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Pool;
using MEC;
using Mirror;
using Dravirel.Helpers;
using Dravirel.Invasion;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using SensorToolkit;
using UnityEngine;

namespace Dravirel.Rooms.Dungeons.Bosses
{
    /// <summary>
    /// Skill clocks, skill coroutine handles and the casting flag are only acted on while isServer,
    /// so clients just receive RPCs and the synced bothDeadNetwork value.
    /// </summary>
    public class HellBossScript : NetworkBehaviour
    {
        /// <summary>
        /// Used in place of delayBetweenSkills for the global cooldown only when StartTimers is
        /// called at the start of battle.
        /// </summary>
        public float delayOnStartBattle = 2;
        //Global fields
        public float delayBetweenSkills = 5;
        /// <summary>
        /// Seconds between an arm reference becoming null and CheckArm's scheduled restore of that
        /// arm.
        /// </summary>
        public float TimeToBackArm = 5f;
        
        //Worm fields
        public float wormSkillCooldown = 20f;
        public float wormSpawnDuration = 4f;
        /// <summary>
        /// Float, but used as a multiplier in the worm loop bound: the default 2 gives 2 worms with
        /// both arms present and 4 when either arm is missing.
        /// </summary>
        public float wormsAmountPerHand = 2f;
        public float wormSpawnRange = 20f;
        /// <summary>
        /// Added to the boss's y position for every spawned worm, so the default -5 spawns worms
        /// below the boss.
        /// </summary>
        public float verticalWormOffset = -5f;
        
        //Rage fields
        public float rageSkillCooldown = 20f;
        public float rageSkillDuration = 7.5f;
        public float rageAlternationTime = .5f;
        
        //Meteor fields
        public float meteorSkillCooldown = 20f;
        public float meteorAmount = 20f;
        public float meteorRange = 30f;
        public float meteorHeight = 10f;
        /// <summary>
        /// Passed to SpawnBulletInAngles as meteorAngle + 275; the default 45 gives 320, which
        /// works out to a flight direction of about 314 degrees.
        /// </summary>
        public int meteorAngle = 45;
        public float delayBetweenMeteors = .5f;
        public float meteorBulletDuration = 10f;
        public float meteorSpeed = 1000f;
        
        //block horizontal
        public float blockHSkillCooldown = 20f;
        public float blockHDuration = 5f;
        
        //block vertical
        public float blockVSkillCooldown = 20f;
        public float blockVDuration = 5f;

        /// <summary>
        /// Seconds DOMove takes to carry a dustwave from its spawn side to the opposite side.
        /// </summary>
        public float verticalTimeToReachOtherSide = 5;
        /// <summary>
        /// Delay on clients before a spawned dustwave starts moving.
        /// </summary>
        private float timeToStartMoving = 4;

        //In Calamity
        public float delayToCastCalamity = 1.5f;
        
        /// <summary>
        /// Worms alive from Skill_Worms; each removes itself on death, and Restart removes and
        /// clears whatever remains.
        /// </summary>
        private List<EnemyHealth> wormList = new List<EnemyHealth>();
        
        [Header("General")] 
        public string deathFeedback;
        public string generalFeedback;
        public float introDuration;
        public float deathDuration;

        public float secondsToCalamity;
        public RangeSensor2D sensor;
        [Header("Worms")] 
        public string wormFeedback;
        
        [Header("Rage")] 
        public string rageFeedback;
        
        [Header("Meteor")]
        public string meteorFeedback;
        public GameObject meteorPrefab;

        [Header("Block Area Horizontal")]
        public string horizontalFeedback;
        public GameObject upPrefab;
        public GameObject downPrefab;
        private Transform upBlock;
        private Transform downBlock;

        [Header("Block Area Vertical")]
        public string verticalFeedback;
        private Transform verticalBlock;
        public float verticalDistance;
        public GameObject verticalPrefab;
        
        [Header("Calamity")]
        public string spawnCalamityFeedback;
        public string calamityFeedback;
        public bool calamityActive = false;
        public GameObject AOE;
        public Transform calamityPoint;
        
        //Stats and components
        [HideInInspector] public Animator animator;
        [HideInInspector] public EnemyHealth health;
        [HideInInspector] public EnemyStats stats;
        [HideInInspector] public Collider2D collider;
        
        private HellBossArm right;
        private HellBossArm left;
        
        private PXFeedbackPlayer feedback;
        /// <summary>
        /// Coroutine handles whose IsRunning drives the skill properties and the casting
        /// recomputation at the end of Update.
        /// </summary>
        private CoroutineHandle main;
        private CoroutineHandle worm;
        private CoroutineHandle rage;
        private CoroutineHandle meteor;
        private CoroutineHandle blockH;
        private CoroutineHandle blockV;
        private CoroutineHandle calamity;
        
        //Private fields
        private GameObject spawnPrefab;
        
        //Clocks
        private PXTimer _calamityTimer = new PXTimer();
        private PXTimer _battleClock = new PXTimer();
        private PXTimer _wormClock = new PXTimer();
        private PXTimer _rageClock = new PXTimer();
        private PXTimer _rageDurationClock = new PXTimer();
        private PXTimer _meteorClock = new PXTimer();
        private PXTimer _blockHClock = new PXTimer();
        private PXTimer _blockVClock = new PXTimer();
        private PXTimer _globalCooldown = new PXTimer();

        //Net sync
        [SyncVar] public bool bothDeadNetwork;

        /// <summary>
        /// Set to false when the calamity countdown starts and to true after secondsToCalamity,
        /// just before the AOE is cast.
        /// </summary>
        public bool inCalamity;

        /// <summary>
        /// A null arm reference counts as dead, so this is true when both references are null or
        /// both arms report dead.
        /// </summary>
        public bool bothDead 
        {
            get 
            {
                bool rightIsDead = false;
                bool leftIsDead = false;

                if (right != null)
                {
                    rightIsDead = right.dead;
                }
                else
                {
                    rightIsDead = true;
                }

                if (left != null)
                {
                    leftIsDead = left.dead;
                }
                else
                {
                    leftIsDead = true;
                }
                
                return rightIsDead && leftIsDead;
            }
        }

        /// <summary>
        /// True as soon as either arm reference is null, even while the other is alive; Skill_Worms
        /// doubles its count on this.
        /// </summary>
        public bool oneDead
        {
            get
            {
                return right == null || left == null;
            }
        }

        public bool worming
        {
            get
            {
                return worm.IsRunning;
            }
        }

        public bool raging
        {
            get
            {
                return rage.IsRunning;
            }
        }

        public bool meteoring
        {
            get
            {
                return meteor.IsRunning;
            }
        }

        public bool horizontalActive
        {
            get
            {
                return blockH.IsRunning;
            }
        }

        public bool verticalActive
        {
            get
            {
                return blockV.IsRunning;
            }
        }

        /// <summary>
        /// Local offset (8.5, -0.5) converted to world space, so the arm follows the boss's
        /// position, rotation and scale.
        /// </summary>
        private Vector2 RightArmPosition
        {
            get
            {
                return transform.TransformPoint(8.5f, -.5f, 0);
            }
        }
        
        private Vector2 LeftArmPosition
        {
            get
            {
                return transform.TransformPoint(-8.5f, -.5f, 0);
            }
        }

        /// <summary>
        /// Boss HP restored each time an arm regrows, e.g. Max 1000 gives 400.
        /// </summary>
        public float ArmHealthPoints
        {
            get
            {
                return health.Max * .4f;
            }
        }

        //If detector do not see player anymore, it restart boss

        private void Start()
        {
            // Components are fetched on every peer because RPC handlers and Update use them on
            // clients too.
            animator = GetComponent<Animator>();
            health = GetComponent<EnemyHealth>();
            stats = GetComponent<EnemyStats>();
            collider = GetComponent<Collider2D>();
            feedback = GetComponent<PXFeedbackPlayer>();

            // Only the server plays the intro, schedules Init and listens for death; clients never
            // run Init, so _initalized stays false for them.
            if(isServer)
            {
                feedback.PlayFeedback(generalFeedback);
                Invoke(nameof(Init), introDuration);
                health.OnDeath += HealthOnOnDeath;
            }
            
            //Set Position
            transform.position = GameObject.Find("HB Spawn Position").transform.position;

            upBlock = GameObject.Find("BlockArea Up").transform;
            downBlock = GameObject.Find("BlockArea Down").transform;
            verticalBlock = GameObject.Find("BlockArea Vertical").transform;
        }

        /// <summary>
        /// Server-side death handler: RpcDeath starts the death sequence on clients, then the
        /// dungeon is ended even when the cluster is not mythic.
        /// </summary>
        private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedShell)
        {
            RpcDeath();
            
            try
                {
                    if (RoomClusterManager.Instance.currentCluster != null)
                    {
                        if (RoomClusterManager.Instance.currentCluster.IsMythic)
                        {
                            try
                            {
                                InvasionManager.Instance.KillBossOnMythicAchievement("defeat_zamak");
                            }
                            catch (Exception e)
                            {
                                Debug.LogError(e);
                            }
                            
                            string id = RoomClusterManager.Instance.currentCluster.id;
                            // When timesToIncrement is nonzero the key is increased once plus
                            // timesToIncrement more times, e.g. 2 gives three IncreaseKey calls;
                            // zero gives none.
                            int timesToIncrement = RoomClusterManager.Instance.ShouldIncreaseKeyTimes();

                            if (timesToIncrement != 0)
                            {
                                RoomClusterManager.Instance.IncreaseKey(id);
                                
                                for (int i = 0; i < timesToIncrement; i++)
                                {
                                    RoomClusterManager.Instance.IncreaseKey(id);
                                }
                            }
                            
                        }
                    }

                    RoomClusterManager.Instance.EndDungeon();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
        }

        /// <summary>
        /// Server only, called once after introDuration; setting _initalized last keeps Update idle
        /// until both arms exist and the clocks run.
        /// </summary>
        private void Init()
        {
            right = CreateArm("hbarm_right", RightArmPosition);
            left = CreateArm("hbarm_left", LeftArmPosition);
            
            StartTimers(true);

            _initalized = true;
        }

        /// <summary>
        /// The handle is stored in calamity by Restart, so a new reset kills a countdown still in
        /// progress before starting another.
        /// </summary>
        private IEnumerator<float> Calamity()
        {
            inCalamity = false;
            
            feedback.PlayFeedback(spawnCalamityFeedback);
            
            yield return Timing.WaitForSeconds(this.secondsToCalamity);
            
            feedback.PlayFeedback(calamityFeedback);
            this.inCalamity = true;

            yield return Timing.WaitForSeconds(this.delayToCastCalamity);
            // Both feedback calls run on the server; only the AOE spawn is sent to clients.
            RpcSpawnCalamity();
        }

        [ClientRpc]
        public void RpcSpawnCalamity()
        {
            if (calamityPoint != null)
            {
                SpawnArea(AOE, calamityPoint.transform.position);
            }
        }

        /// <summary>
        /// Arms are spawned at the boss's current level and given a back-reference through Init
        /// before the caller stores them.
        /// </summary>
        private HellBossArm CreateArm(string spawnId, Vector2 position)
        {
            GameObject obj = GodSpawner.Instance.Spawn(spawnId, 1, stats.currentLevel);
            obj.transform.position = position;

            HellBossArm arm = obj.GetComponent<HellBossArm>();
            arm.Init(this);
            return arm;
        }

        /// <summary>
        /// Restarts the calamity timer and every skill clock at its full cooldown; only the global
        /// cooldown differs between battle start and a reset.
        /// </summary>
        private void StartTimers(bool startBattle = false)
        {
            _calamityTimer.StartTimer(this.secondsToCalamity);
            
            _wormClock.StartTimer(wormSkillCooldown);
            _rageClock.StartTimer(rageSkillCooldown);
            _meteorClock.StartTimer(meteorSkillCooldown);
            _blockHClock.StartTimer(blockHSkillCooldown);
            _blockVClock.StartTimer(blockVSkillCooldown);

            if (!startBattle)
            {
                _globalCooldown.StartTimer(delayBetweenSkills);
            }
            else
            {
                _globalCooldown.StartTimer(delayOnStartBattle);
            }
        }

        /// <summary>
        /// The in-load flags make this safe to call every frame: each missing arm gets a single
        /// delayed restore until that restore clears its flag.
        /// </summary>
        public void CheckArm()
        {
            if (right == null && !rightArmInLoad)
            {
                rightArmInLoad = true;
                Invoke(nameof(RestoreRightArm), TimeToBackArm);
            }
                
            if (left == null && !leftArmInLoad)
            {
                leftArmInLoad = true;
                Invoke(nameof(RestoreLeftArm), TimeToBackArm);
            }
        }

        /// <summary>
        /// If both arms count as dead when the restore fires, it returns without clearing
        /// rightArmInLoad, so CheckArm schedules nothing further for this arm.
        /// </summary>
        private void RestoreRightArm()
        {
            if (bothDead)
            {
                return;
            }
            
            // Regrowing an arm heals the boss by ArmHealthPoints before the new arm plays its
            // regen animation.
            health.AddHP(ArmHealthPoints);
            right = CreateArm("hbarm_right", RightArmPosition);
            right.GetComponent<Animator>().Play("Arm_Regen");
            rightArmInLoad = false;
        }
        
        private void RestoreLeftArm()
        {
            if (bothDead)
            {
                return;
            }
            
            health.AddHP(ArmHealthPoints);
            left = CreateArm("hbarm_left", LeftArmPosition);
            left.GetComponent<Animator>().Play("Arm_Regen");
            leftArmInLoad = false;
        }

        private bool rightArmInLoad = false;
        private bool leftArmInLoad = false;
        
        private bool _initalized = false;
        
        private void Update()
        {
            // Runs before the server check, so on every peer the body collider is enabled only
            // while both arms are down.
            collider.enabled = bothDeadNetwork;
            
            //To avoid sync problems
            if (!isServer)
            {
                return;
            }

            if (!_initalized)
            {
                return;
            }
            
            // Missing arms are queued for restore before bothDead is synced, so bothDeadNetwork
            // reflects this frame's arm references.
            CheckArm();

            bothDeadNetwork = bothDead;

            if (sensor.DetectedObjects.Count > 0)
            {
                // Tag changes with arm state: Ignore while any arm lives, Untagged once both are
                // dead.
                tag = bothDead ? "Untagged" : "Ignore";

                // A skill can start only when the boss is alive, the global cooldown has passed
                // and nothing is casting.
                if (!health.isDead && !_globalCooldown.Waiting)
                {
                    if (!casting)
                    {
                        //Do not enter  while last is casting
                        if (!_blockVClock.Waiting)
                        {
                            // CancelWith ties each skill coroutine to this GameObject, so
                            // destroying the boss stops it.
                            blockV = Timing.RunCoroutine(Skill_BlockV().CancelWith(gameObject));
                        }
                        else if (!_blockHClock.Waiting)
                        {
                            blockH = Timing.RunCoroutine(Skill_BlockH().CancelWith(gameObject));
                        }
                        else if (!_wormClock.Waiting)
                        {
                            worm = Timing.RunCoroutine(Skill_Worms().CancelWith(gameObject));
                        }
                        else if (!_rageClock.Waiting && !bothDead)
                        {
                            rage = Timing.RunCoroutine(Skill_Rage().CancelWith(gameObject));
                        }
                        else if (!_meteorClock.Waiting)
                        {
                            meteor = Timing.RunCoroutine(Skill_Meteor().CancelWith(gameObject));
                        }
                    }
                }
            }
            else
            {
                // While the sensor stays empty this runs every server frame, so HP, cooldowns and
                // the calamity countdown are reset each frame; the countdown only completes after
                // detection resumes and calls stop.
                Restart();
                return;
            }

            // Recomputed from the handles each frame, so casting ends even when Restart kills a
            // skill before it clears the flag itself.
            casting = blockV.IsRunning || blockH.IsRunning || worm.IsRunning || rage.IsRunning || meteor.IsRunning;
        }
            
        /// <summary>
        /// Set by each skill coroutine as it starts and cleared as it finishes; Update blocks new
        /// skills while true.
        /// </summary>
        [HideInInspector] public bool casting = false;

        public IEnumerator<float> Skill_Rage()
        {
            casting = true;
            
            animator.SetBool("Attack", true);
            feedback.PlayFeedback(rageFeedback);
            
            PXTimer timer = new PXTimer();
            
            // Checked only once per right-left pair, and each pair takes twice rageAlternationTime
            // (1 s by default), so the last pair may finish after rageSkillDuration.
            timer.StartTimer(rageSkillDuration, false);

            while (timer.Waiting)
            {
                // A missing arm just skips its turn, but the wait still runs so the rhythm is
                // kept.
                if (right != null)
                {
                    right.Attack();
                }
                yield return Timing.WaitForSeconds(rageAlternationTime);
                
                if (left != null)
                {
                    left.Attack();
                }
                yield return Timing.WaitForSeconds(rageAlternationTime);
            }
            
            animator.SetBool("Attack", false);
            EnterInCooldown(_rageClock, rageSkillCooldown);

            casting = false;
        }

        /// <summary>
        /// Runs on clients; the achievement flag is set only where the save singleton exists.
        /// </summary>
        [ClientRpc]
        void RpcDeath()
        {
            if (NoyahSave.Instance != null)
            {
                NoyahSave.Instance.achievementStats.killHellBoss = true;
            }
            
            try
            { 
                feedback.PlayFeedback(deathFeedback);

                if (right != null)
                {
                    right.Kill();
                }
                
                if (left != null)
                {
                    left.Kill();
                }

                animator.SetBool("Death", true);

                // Destruction is delayed by deathDuration so the death animation can play.
                Invoke(nameof(Kill), deathDuration);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        
        /// <summary>
        /// Resets the fight to its idle state: stops the calamity, restarts cooldowns, recovers
        /// arms, refills HP, removes worms, stops skills and starts a new calamity countdown.
        /// </summary>
        public void Restart()
        {
            if (calamity.IsRunning)
            {
                inCalamity = false;
                Timing.KillCoroutines(calamity);
            }
            
            casting = false;

            inCalamity = false;
            
            StartTimers(false);

            if (right != null)
            {
                right.Recover();
            }
            
            if (left != null)
            {
                left.Recover();
            }
            
            // The large value relies on AddHP filling health up to Max, and the same pattern
            // removes worms regardless of their HP.
            health.AddHP(100000000);

            foreach (var entry in wormList)
            {
                entry.Remove(9999999);
            }
            
            wormList.Clear();
            
            animator.SetBool("Attack", false);

            // Killing the skill handles makes their IsRunning false, so Update's recomputation
            // clears casting.
            Timing.KillCoroutines(new CoroutineHandle[] { main, worm, rage, meteor, blockH, blockV });

            this.calamity = Timing.RunCoroutine(Calamity().CancelWith(gameObject));
        }
        
        /// <summary>
        /// Used at the end of every skill: restarts that skill's clock and makes all skills wait
        /// delayBetweenSkills.
        /// </summary>
        private void EnterInCooldown(PXTimer timer, float cd)
        {
            timer.StartTimer(cd);
            _globalCooldown.StartTimer(delayBetweenSkills, false);
        }

        public IEnumerator<float> Skill_Worms()
        {
            casting = true;
            
            animator.SetBool("Attack", true);
            
            feedback.PlayFeedback(wormFeedback);

            for (int i = 0; i < (oneDead ? 2 : 1) * wormsAmountPerHand; i++)
            {
                float randomX = UnityEngine.Random.Range(-wormSpawnRange, wormSpawnRange);
                // Each worm appears at a random x within wormSpawnRange on either side of the
                // boss, at the boss's level.
                List<GameObject> enemy = GodSpawner.Instance.Spawn("hbworm", 1, new Vector3(transform.position.x + randomX, transform.position.y + verticalWormOffset, 0), stats.currentLevel);

                EnemyHealth health = enemy[0].GetComponent<EnemyHealth>();

                // The lambda captures this worm's own EnemyHealth, shadowing the field, so only
                // that worm leaves the list.
                health.OnDeath += (normalized, amount, max, normalizedShell) =>
                {
                    wormList.Remove(health);
                };
                
                wormList.Add(health);
            }

            yield return Timing.WaitForSeconds(wormSpawnDuration);
            
            animator.SetBool("Attack", false);
            EnterInCooldown(_wormClock, wormSkillCooldown);

            casting = false;
        }
        
        public IEnumerator<float> Skill_Meteor()
        {
            casting = true;
            
            feedback.PlayFeedback(meteorFeedback);

            animator.SetBool("Attack", true);
        
            // With defaults this spawns 20 meteors 0.5 s apart, so the skill lasts about 10 s.
            for (int i = 0; i < meteorAmount; i++)
            {
                float randomX = UnityEngine.Random.Range(-meteorRange, meteorRange);
                // Spawn x is random within meteorRange of the boss, meteorHeight above it; amount
                // and d are both 360, so the angle formula reduces to (i - 6) degrees.
                SpawnBulletInAngles(new Vector3(transform.position.x + randomX, transform.position.y + meteorHeight, 0), meteorAngle + 275, 360, 360, meteorSpeed, false);
                yield return Timing.WaitForSeconds(delayBetweenMeteors);
            }
        
            animator.SetBool("Attack", false);
            EnterInCooldown(_meteorClock, meteorSkillCooldown);

            casting = false;
        }

        public IEnumerator<float> Skill_BlockH()
        {
            casting = true;

            feedback.PlayFeedback(horizontalFeedback);

            animator.SetBool("Attack", true);
            
            // The block areas are spawned on clients at their scene anchors; the server only waits
            // blockHDuration.
            RpcSetHorizontal();

            yield return Timing.WaitForSeconds(blockHDuration);

            EnterInCooldown(_blockHClock, blockHSkillCooldown);

            animator.SetBool("Attack", false);

            casting = false;
        }

        public IEnumerator<float> Skill_BlockV()
        {
            casting = true;
            
            feedback.PlayFeedback(verticalFeedback);
            
            animator.SetBool("Attack", true);

            var rnd = UnityEngine.Random.Range(0, 100);
            // The wall and its movement are decided on the server and replayed on clients through
            // RpcSpawnDustwave.
            SpawnDustwaveArea();
            
            yield return Timing.WaitForSeconds(blockVDuration);
            
            EnterInCooldown(_blockVClock, blockVSkillCooldown);
            animator.SetBool("Attack", false);

            casting = false;
        }

        /// <summary>
        /// Builds a velocity from index i and the server broadcasts the projectile; only the
        /// direction and a sprite rotation are computed here.
        /// </summary>
        public void SpawnBulletInAngles(Vector2 pos, int i, int amount, float d, float speed, bool type)
        {
            // Angle in radians: (i - 6) * (d / 180) * PI / amount. For i = 320, d = 360, amount =
            // 360 this is 314 * PI / 180, about 5.48 rad, or 314 degrees.
            float an = ((i - 6) * (d / 180) * Mathf.PI / amount);
            float vx = speed;
            float tx = Mathf.Cos(an) * vx;
            // With speed 1000 and 314 degrees, tx is about 694.7 and ty about -719.3.
            float ty = Mathf.Sin(an) * vx;
            float v = Mathf.Sqrt(tx * tx + ty * ty);
            float angle = 90f;
            if (ty != 0)
                angle = Mathf.Acos((v * v + ty * ty - tx * tx) / (2 * v * ty)) * 57.2957796f;
            if (tx > 0)
                angle = 360 - (angle - 90);
            else angle += 90;
            Vector2 speed2 = new Vector2(tx, ty);
            RpcInvokeProjectileMeteor(pos, angle, speed2);
        }

        [ClientRpc]
        public void RpcInvokeProjectileMeteor(Vector3 point, float rotation, Vector3 velocity)
        {
            try
            {
                // Pooled through LeanPool, so the projectile's lifetime and damage stats are set
                // again on each spawn.
                GameObject obj = LeanPool.Spawn(meteorPrefab, point, Quaternion.identity);
                obj.transform.rotation = Quaternion.Euler(0, 0, rotation);
                ProjectileController con = obj.GetComponent<ProjectileController>();
                con.Shoot(velocity);
                con.timeAlive = meteorBulletDuration;
                // Damage from the meteor uses the boss's stats, so it scales with the boss level.
                obj.GetComponent<HurtDamager>()._stats = this.stats;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        
        [ClientRpc]
        public void RpcInvokeProjectileVertical(Vector3 point, float rotation, Vector3 velocity)
        {
            try
            {
                GameObject obj = LeanPool.Spawn(verticalPrefab, point, Quaternion.identity);
                obj.transform.rotation = Quaternion.Euler(0, 0, rotation);
                ProjectileController con = obj.GetComponent<ProjectileController>();
                con.Shoot(velocity);
                // Vertical projectiles also take meteorBulletDuration as their lifetime.
                con.timeAlive = meteorBulletDuration;
                obj.GetComponent<HurtDamager>()._stats = this.stats;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
        
        [ClientRpc]
        public void RpcSetHorizontal()
        {
            SpawnArea(upPrefab, upBlock.position);
            SpawnArea(downPrefab, downBlock.position); 
        }
        
        [ClientRpc]
        public void RpcSpawnArea(Vector3 position)
        {
            SpawnArea(AOE, position);
        }

        public void SpawnDustwaveArea()
        {
            // Chooses a side at random: a roll above 50 gives +1, otherwise -1.
            float rnd = PXDice.Range(0, 100) > 50 ? 1 : -1;
            // With verticalDistance 10 and rnd = 1, the wall spawns 10 units right of the anchor
            // and later moves to 10 units left.
            Vector3 targetPosition = verticalBlock.position + (new Vector3(rnd, 0, 0) * verticalDistance);
            Vector3 backPosition  = verticalBlock.position + (new Vector3(-rnd, 0, 0) * verticalDistance);
            RpcSpawnDustwave(targetPosition, backPosition);
        }
        
        [ClientRpc]
        public void RpcSpawnDustwave(Vector3 position, Vector3 targetPosition)
        {
            GameObject obj = SpawnArea(verticalPrefab, position);
            
            // A Unity coroutine, not MEC, delays the move on each client.
            StartCoroutine(MoveDelayed(obj, targetPosition));
        }

        private IEnumerator MoveDelayed(GameObject obj, Vector3 targetPosition)
        {
            yield return new WaitForSeconds(timeToStartMoving);
            
            // DOTween moves the wall across in verticalTimeToReachOtherSide seconds, 5 by default.
            obj.transform.DOMove(targetPosition, verticalTimeToReachOtherSide);
        }

        /// <summary>
        /// Shared spawner for calamity, block and dustwave areas: the pooled object is given the
        /// boss's stats for damage, and it is started only when it has a MobAOE.
        /// </summary>
        public GameObject SpawnArea(GameObject obj, Vector3 position)
        {
            GameObject g = LeanPool.Spawn(obj, position, Quaternion.identity);
            g.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
            MobAOE mobaoe = g.GetComponent<MobAOE>();
            
            if (mobaoe != null)
            {
                mobaoe.Init();
                mobaoe.Cast();
            }

            return g;
        }
        
        /// <summary>
        /// Invoked from RpcDeath after deathDuration, so it runs on every client that received the
        /// RPC.
        /// </summary>
        private void Kill()
        {
            health.AutoDestruction();
        }
    }
}
