/*
 * Drives a flying ranged enemy on the server and fires its projectiles on every client. Each frame
 * Update runs ChooseState, which checks death, a damage routine already running, knockback,
 * paralysis and whether there is a target, and keeps at most one of the normal, combat and damage
 * coroutines alive. CombatLogic chases until the attack sensor detects the target, waits, calls
 * InvokeProjectile and then cools down. InvokeProjectile sends the target's position through a
 * ClientRpc, which spawns a pooled projectile and launches it. DamageLogic waits on the damage
 * flag from its watcher unless a fixed damage time is set.
 */
using MEC;
using Mirror;
using Dravirel.TALSAREL.States;
using Dravirel.Helpers;
using Dravirel.Misc;
using System;
using System.Collections.Generic;
using Dravirel.RPG.Enemies;
using UnityEngine;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Fly_Wandering))]
    [RequireComponent(typeof(Fly_Chasing))]
    [RequireComponent(typeof(Fly_Attacking))]
    [RequireComponent(typeof(DamageState))]
    public class AIFlyRanged : AIBrain
    {
        [Header("Attributes")]
        public float timeFlyingOnIdle = 2f;
        public float timeStoppedOnIdle = 2f;
        /// <summary>
        /// Delay in Attacking before the shot, followed by timeAttacking more in Attacking and
        /// timeToNextAttack in Idling; with defaults one cycle after reaching range is 0.5 + 1 + 2
        /// = 3.5 s.
        /// </summary>
        public float timeForShootProjectile = .5f;
        public float timeToNextAttack = 2f;
        public float timeAttacking = 1f;
        public float flyHeight = 1f;

        [Header("Extra Sensors")]
        public SensorToolkit.Sensor attackSensor;

        [Header("Projectile")]
        public Transform projectilePoint;
        public GameObject projectile;
        /// <summary>
        /// Passed unchanged to ProjectileController.Shoot as its speed argument.
        /// </summary>
        public Vector2 projectileSpeed = new Vector2(240f, 120f);

        private AnimationWatcher attackAnimationWatcher;
        private AnimationWatcher damageAnimationWatcher;

        private CoroutineHandle normalCoroutine;
        private CoroutineHandle combatCoroutine;
        private CoroutineHandle damageCoroutine;

        private bool attackAnimationEnded;
        /// <summary>
        /// Only the Damage watcher's OnEndAnimation sets this true; DamageLogic clears it before it
        /// starts waiting.
        /// </summary>
        private bool damageAnimationEnded;

        private RPG.Stun stun;

        private States.Fly_Chasing fly_Chasing;

        // Determines if brain can attack
        private bool readyToAttack => target != null && attackSensor.DetectedObjects.Find((x) => x == target);

        public override void Start()
        {
            base.Start();

            if (isServer)
            {
                attackAnimationWatcher = new AnimationWatcher(_animator, "Attack");
                attackAnimationWatcher.OnEnterAnimation += () =>
                {
                    attackAnimationEnded = false;
                };
                attackAnimationWatcher.OnEndAnimation += () =>
                {
                    attackAnimationEnded = true;
                };
                attackAnimationWatcher.Watch();

                damageAnimationWatcher = new AnimationWatcher(_animator, "Damage");
                damageAnimationWatcher.OnEnterAnimation += () =>
                {
                    damageAnimationEnded = false;
                };
                damageAnimationWatcher.OnEndAnimation += () =>
                {
                    damageAnimationEnded = true;
                };
                damageAnimationWatcher.Watch();

                SetStartState(global::TALSARELState.Idling);

                stun = GetComponent<RPG.Stun>();

                fly_Chasing = GetComponent<States.Fly_Chasing>();
                // Pushes the inspector height into Fly_Chasing, which is the state that reads it.
                fly_Chasing.flyHeight = flyHeight;
            }
        }

        public override void Update()
        {
            base.Update();
            if (isServer)
            {
                ChooseState();
                attackAnimationWatcher.Watch();
                damageAnimationWatcher.Watch();
            }
        }

        /// <summary>
        /// Chooses what state to execute depending on different circumstances
        /// </summary>
        public void ChooseState()
        {
            // Kill all coroutines if dead
            if (enemyHealth.isDead)
            {
                // Death outranks every other case: all coroutines stop and none restarts while
                // dead.
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                return;
            }
            // As the coroutine has the ability to change the state despite the conditions below, create a failsafe for any changing states
            if (damageCoroutine.IsRunning) return;

            // Execute damage logic when the player knockbacks
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                // This is reached only when no damage routine is running, so ongoing knockback
                // starts a fresh damage cycle each time the last one finishes.
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
            }
            // In-case it is in parapyhsis, kill all coroutines and set the state as idling
            else if (stun.Paralyzed)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine);
                // Paralysis holds Idling each frame, and wandering or combat restart from the
                // beginning afterwards because their coroutines were killed.
                ChangeState(global::TALSARELState.Idling);
            }
            //Idling
            else if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                // A finished NormalLogic restarts on the next frame, giving a loop: with defaults,
                // 2 s wandering then 2 s idling.
                if (!normalCoroutine.IsRunning)
                    normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
            }
            //Chasing/Attacking
            else
            {
                Timing.KillCoroutines(normalCoroutine);
                // A finished CombatLogic restarts after its cooldown, so the chase-and-shoot cycle
                // repeats while a target exists.
                if (!combatCoroutine.IsRunning)
                    combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            }
        }

        /// <summary>
        /// Chooses what goes on in the combat state
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            ChangeState(global::TALSARELState.Chasing);
            // If the target is lost during the chase, ChooseState kills this routine, so the shot
            // is reached only after detection.
            while (!readyToAttack)
                yield return 0f;

            ChangeState(global::TALSARELState.Attacking);
            // The shot aims at where the target is after this delay, not where it was when first
            // detected.
            yield return Timing.WaitForSeconds(timeForShootProjectile);
            InvokeProjectile();
            yield return Timing.WaitForSeconds(timeAttacking);
            ChangeState(global::TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeToNextAttack);
        }

        /// <summary>
        /// Chooses what goes on in the normal state
        /// </summary>
        public IEnumerator<float> NormalLogic()
        {
            ChangeState(global::TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeFlyingOnIdle);
            ChangeState(global::TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

        /// <summary>
        /// Chooses what goes on in the damage state
        /// </summary>
        private IEnumerator<float> DamageLogic()
        {
            // Cleared before waiting so only an OnEndAnimation raised after this point ends the
            // wait.
            damageAnimationEnded = false;
            ChangeState(global::TALSARELState.TakingDamage);
            // Change state back to idling after damage wait time
            if (fixedDamageTime)
                yield return Timing.WaitForSeconds(damageTime);
            // Otherwise change state back to idling once the damage animation ends
            else
                while (!damageAnimationEnded)
                    yield return 0;

            ChangeState(global::TALSARELState.Idling);
        }

        // ------------------ Spawn Projectile ------------------
        private void InvokeProjectile()
        {
            // No shot is fired when no prefab is assigned or there is no target. The target's
            // position is sampled here on the server and sent to every client.
            if (projectile != null && HasTarget)
                RpcInvokeProjectile(target.transform.position);
        }

        /// <summary>
        /// Runs on every client; the parameter target is a world position and hides the field of
        /// the same name inside this method.
        /// </summary>
        [ClientRpc]
        public void RpcInvokeProjectile(Vector3 target)
        {
            // Any exception while spawning or setting up the projectile is caught and dropped, so
            // that call produces no shot. A null projectilePoint is replaced by this transform
            // once and kept.
            try
            {
                // Leave this code because some projectiles spawn from default position
                if (projectilePoint == null)
                    projectilePoint = transform;

                // LeanPool may hand back a reused instance; it is placed at projectilePoint with
                // identity rotation.
                GameObject newObj = Lean.Pool.LeanPool.Spawn(projectile, projectilePoint.position, Quaternion.identity);

                ProjectileController control = newObj.GetComponent<ProjectileController>();

                // Gives the projectile's HurtDamager this enemy's EnemyStats, reassigned on every
                // spawn because pooled instances are reused.
                newObj.GetComponent<RPG.HurtDamager>()._stats = GetComponent<EnemyStats>();

                // Shoot receives the same start point, the sampled target position and
                // projectileSpeed.
                control.Shoot(projectilePoint.position, target, projectileSpeed);
            }
            catch (Exception) { }
        }
    }
}
