/*
 * Server-side behaviour for a ranged enemy that shoots projectiles and backs away from targets
 * that come close. Each server Update first runs EscapeEvaluate, which sets the escaping flag from
 * the run sensor and two timers. It then runs ChooseState, which keeps one MEC coroutine (damage,
 * escape, wandering or combat) and kills the rest. The combat coroutine chases until the target is
 * in the attack sensor, then fires through a ClientRpc so clients spawn the projectile. It then
 * waits for the attack animation to end and pauses before the next cycle.
 */
using System;
using System.Collections.Generic;
using Mirror;
using MEC;
using Lean.Pool;
using SensorToolkit;
using Dravirel.Helpers;
using Dravirel.Misc;
using Dravirel.TALSAREL.States;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using UnityEngine;
using Dravirel.RPG.Talents;

namespace Dravirel.TALSAREL.Brains
{
    using Time = UnityEngine.Time;
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Ground_Wandering))]
    [RequireComponent(typeof(Ground_Chasing))]
    [RequireComponent(typeof(Ground_Escape))]
    [RequireComponent(typeof(Ground_Jump))]
    [RequireComponent(typeof(Fighter_Attacking))]
    [RequireComponent(typeof(DamageState))]
    public class AIRanged : AIBrain
    {
        [Header("Attributes")]
        public float timeWalkingOnIdle = 2;
        public float timeStoppedOnIdle = 2;
        public float timeForShootProjectile = 0.5f;
        public float timeToNextAttack = 1;
        public float timeEscaping = 2f;
        public float timeToNextEscape = 2;
        public bool patrolOnAgro = true;
        public bool unstoppable;
        
        [Header("Sensors")]
        public Sensor attackSensor;
        public Sensor jumpSensor;
        public Sensor borderSensor;
        public Sensor runSensor;
        
        [Header("Projectile")]
        public GameObject projectile;
        public Transform projectilePoint;
        public Vector2 projectileSpeed = new Vector2(240, 120);

        private AnimationWatcher attackAnimationWatcher;
        private AnimationWatcher damageAnimationWatcher;

        private CoroutineHandle normalCoroutine, combatCoroutine, damageCoroutine, escapeCoroutine;

        private Stun _stun;
        private EnemyHealth _enemyHealth;
        private Ground_Wandering ground_Wandering;
        private Ground_Chasing ground_Chasing;
        private Ground_Jump ground_Jump;

        /// <summary>
        /// escapingTimer measures how long the current escape has lasted; nextEscapeTimer measures
        /// the time since the last escape ended.
        /// </summary>
        private float escapingTimer, nextEscapeTimer;
        private bool attackAnimationEnded, damageAnimationEnded, escaping;
        private bool readyToAttack => HasTarget && attackSensor.DetectedObjects.Find(o => o == target);
        public override bool HasGroundCheck { get => true; }

        public override void Start()
        {
            base.Start();

            if (isServer)
            {
                attackAnimationWatcher = new AnimationWatcher(_animator, "Attack", null, null);
                attackAnimationWatcher.OnEnterAnimation += () => attackAnimationEnded = false;
                attackAnimationWatcher.OnEndAnimation += () => attackAnimationEnded = true;
                attackAnimationWatcher.Watch();

                damageAnimationWatcher = new AnimationWatcher(_animator, "Damage", null, null);
                damageAnimationWatcher.OnEnterAnimation += () => damageAnimationEnded = false;
                damageAnimationWatcher.OnEndAnimation += () => damageAnimationEnded = true;
                damageAnimationWatcher.Watch();

                _stun = GetComponent<Stun>();
                _enemyHealth = GetComponent<EnemyHealth>();
                ground_Wandering = GetComponent<Ground_Wandering>();
                ground_Chasing = GetComponent<Ground_Chasing>();
                ground_Jump = GetComponent<Ground_Jump>();

                ground_Wandering.fallSensor = borderSensor;

                if (patrolOnAgro)
                    ground_Chasing.borderSensor = borderSensor;

                ground_Jump.jumpSensor = jumpSensor;
                SetStartState(TALSARELState.Idling);
            }
        }

        public override void Update()
        {
            base.Update();
            if (isServer)
            {
                // Runs before ChooseState so the escaping flag it reads belongs to this frame.
                EscapeEvaluate();
                ChooseState();
                attackAnimationWatcher.Watch();
                damageAnimationWatcher.Watch();
            }
        }

        public void EscapeEvaluate()
        {
            // Escape needs three things: the target inside the run sensor, less than timeEscaping
            // spent escaping, and a cooldown that is either at zero or past timeToNextEscape. With
            // both defaults at 2, the enemy escapes for about 2 seconds, stops for about 2, then
            // may escape again.
            if (target != null && runSensor.DetectedObjects.Find(o => o == target) && escapingTimer < timeEscaping)
            {
                if (nextEscapeTimer > timeToNextEscape || nextEscapeTimer <= 0)
                {
                    nextEscapeTimer = 0;

                    // Escape time grows only while no attack is running. An attack under way keeps
                    // the flag set without using up the escape window.
                    if (!combatCoroutine.IsRunning)
                        escapingTimer += Time.deltaTime;

                    escaping = true;

                    return;
                }
            }

            // Reaching timeEscaping, or losing the target from the run sensor, ends the escape.
            // nextEscapeTimer is then above zero, so the next escape waits until it passes
            // timeToNextEscape.
            nextEscapeTimer += Time.deltaTime;
            escapingTimer = 0;
            escaping = false;
        }

        public void ChooseState()
        {
            if (enemyHealth.isDead)
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine, escapeCoroutine);
            
            if (enemyHealth.isDead || damageCoroutine.IsRunning)
                return;

            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, escapeCoroutine, damageCoroutine);
                
                // An unstoppable enemy whose attack animation is still playing skips the damage
                // reaction. ChooseState starts the killed loops again once knockback ends.
                if (unstoppable && !attackAnimationEnded)
                    return;
                
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                Timing.KillCoroutines(combatCoroutine);
                return;
            }

            if (_stun.Paralyzed)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, escapeCoroutine);
                ChangeState(TALSARELState.Idling);
                return;
            }

            // While escaping, a running attack is left to finish; the escape coroutine starts only
            // when no combat coroutine is running.
            if (escaping)
            {
                Timing.KillCoroutines(normalCoroutine);

                if (!combatCoroutine.IsRunning)
                {
                    Timing.KillCoroutines(combatCoroutine);

                    if (!escapeCoroutine.IsRunning)
                        escapeCoroutine = Timing.RunCoroutine(EscapeLogic().CancelWith(gameObject));
                }
            }
            else if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine, escapeCoroutine);

                if (!normalCoroutine.IsRunning)
                    normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
            }
            else
            {
                Timing.KillCoroutines(normalCoroutine, escapeCoroutine);

                if (!combatCoroutine.IsRunning)
                    combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            }
        }

        public IEnumerator<float> CombatLogic()
        {
            // Chases until the target is in the attack sensor, fires timeForShootProjectile
            // seconds into Attacking, and waits for the attack animation to end. It then idles for
            // timeToNextAttack; with the defaults, the shot leaves 0.5 seconds in and 1 second of
            // idle follows.
            ChangeState(TALSARELState.Chasing);
            while (!readyToAttack) yield return 0;

            ChangeState(TALSARELState.Attacking);
            
            yield return Timing.WaitForSeconds(timeForShootProjectile);
            InvokeProjectile();

            while (!attackAnimationEnded) yield return 0;

            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeToNextAttack);
        }

        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

        /// <summary>
        /// Only sets Escaping and ends after one frame; ChooseState starts it again while the
        /// escaping flag stays set.
        /// </summary>
        public IEnumerator<float> EscapeLogic()
        {
            ChangeState(TALSARELState.Escaping);

            yield return 0;
        }

        private IEnumerator<float> DamageLogic()
        {
            // Cleared first so that a true left from an earlier Damage animation cannot end the
            // wait before the watcher sees the new animation begin.
            damageAnimationEnded = false;
            ChangeState(TALSARELState.TakingDamage);
            
            if (fixedDamageTime)
                yield return Timing.WaitForSeconds(damageTime);
            else
                while (!damageAnimationEnded) yield return 0;
            
            ChangeState(TALSARELState.Idling);
        }
        
        private void InvokeProjectile()
        {
            // Fires only when a projectile prefab is assigned and a target exists. The target's
            // position is read on the server and sent with the RPC.
            if(projectile != null && HasTarget)
                RpcInvokeProjectile(target.transform.position);
        }

        [ClientRpc]
        public void RpcInvokeProjectile(Vector3 target)
        {
            try
            {
                // Falls back to this enemy's own transform as the spawn point and keeps it for
                // later shots.
                if (projectilePoint == null) projectilePoint = transform;

                // Takes a pooled instance with no parent and gives its damager this enemy's stats.
                // The controller then launches it from the spawn point toward the sent position at
                // projectileSpeed.
                GameObject newShot = LeanPool.Spawn(projectile, projectilePoint.position, Quaternion.identity, null);
                ProjectileController controller = newShot.GetComponent<ProjectileController>();
                newShot.GetComponent<HurtDamager>()._stats = GetComponent<EnemyStats>();
                controller.Shoot(projectilePoint.position, target, projectileSpeed);
            }
            catch (Exception e)
            {
                // Any exception during spawning or launching is logged and not rethrown.
                Debug.Log(e);
            }
        }
    }
}
