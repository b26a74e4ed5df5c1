/*
 * Drives a flying melee enemy on the server by choosing each frame which coroutine controls its
 * state. Update calls ChooseState, which checks in order: death, a damage routine already running,
 * knockback, paralysis, and whether there is a target. It keeps at most one of the normal, combat
 * and damage coroutines going. Those coroutines call ChangeState and wait on timers or on the
 * attack and damage flags, which the two AnimationWatcher callbacks flip as the Attack and Damage
 * animations start and end. Start copies inspector values into Fly_Chasing and Fly_Dashing, so
 * those states read them.
 */
using MEC;
using Dravirel.TALSAREL.States;
using Dravirel.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(States.Idle))]
    [RequireComponent(typeof(States.Fly_Wandering))]
    [RequireComponent(typeof(States.Fly_Chasing))]
    [RequireComponent(typeof(States.Fly_Dashing))]
    [RequireComponent(typeof(States.DamageState))]
    public class AIFlyFighter : AIBrain
    {
        public float flyHeight;
        [Header("Attributes")]
        public float timeFlyingOnIdle = 2f;
        public float timeStoppedOnIdle = 2f;
        /// <summary>
        /// Becomes Fly_Dashing.attackDelay in Start and is not read anywhere else in this class.
        /// </summary>
        public float timeStoppedBeforeAttack = .5f;
        public float timeToNextAttack = 2f;
        /// <summary>
        /// Handed to Fly_Dashing as its moveSpeedIncreasePercentage in Start and not used otherwise
        /// here.
        /// </summary>
        public float moveSpeedIncreasePercentageOnAttack = 200;

        [Header("Extra Sensors")]
        public SensorToolkit.Sensor attackSensor;

        private Helpers.AnimationWatcher attackAnimationWatcher;
        private Helpers.AnimationWatcher damageAnimationWatcher;

        private MEC.CoroutineHandle normalCoroutine;
        private MEC.CoroutineHandle combatCoroutine;
        private MEC.CoroutineHandle damageCoroutine;

        /// <summary>
        /// Both flags start false and only a watcher's OnEndAnimation callback sets them true; the
        /// coroutines clear them after waiting, so each wait needs a fresh end event.
        /// </summary>
        private bool attackAnimationEnded;
        private bool damageAnimationEnded;

        private RPG.Stun stun;

        private States.Fly_Chasing fly_Chasing;
        private States.Fly_Dashing fly_Dashing;

        // Determines if brain can attack
        private bool readyToAttack => target != null && attackSensor.DetectedObjects.Find((x) => x == target);

        public override void Start()
        {
            base.Start();

            // All setup below happens only on the server, and Update guards the same way, so the
            // watchers are never touched on clients, where they stay null.
            if (isServer)
            {
                attackAnimationWatcher = new Helpers.AnimationWatcher(_animator, "Attack");
                attackAnimationWatcher.OnEnterAnimation += () =>
                {
                    attackAnimationEnded = false;
                };
                attackAnimationWatcher.OnEndAnimation += () =>
                {
                    attackAnimationEnded = true;
                };
                attackAnimationWatcher.Watch();

                damageAnimationWatcher = new Helpers.AnimationWatcher(_animator, "Damage");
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

                // ChooseState reads stun every frame, so the object needs a Stun component; Stun
                // is not among the RequireComponent attributes above.
                stun = GetComponent<RPG.Stun>();

                fly_Chasing = GetComponent<States.Fly_Chasing>();
                fly_Dashing = GetComponent<States.Fly_Dashing>();

                fly_Chasing.flyHeight = flyHeight;

                fly_Dashing.moveSpeedIncreasePercentage = moveSpeedIncreasePercentageOnAttack;
                fly_Dashing.attackDelay = timeStoppedBeforeAttack;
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
                // Death outranks every other case: all three coroutines are stopped and none is
                // restarted while dead.
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                return;
            }
            // As the coroutine has the ability to change the state despite the conditions below, create a failsafe for any changing states
            if (damageCoroutine.IsRunning) return;

            // Execute damage logic when the player knockbacks
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                // This is reached only when no damage routine is running, so while knockback
                // persists a new damage cycle starts each time the previous one ends.
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
            }
            // In-case it is in parapyhsis, kill all coroutines and set the state as idling
            else if (stun.Paralyzed)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine);
                // Paralysis pins the brain in Idling each frame without running any coroutine, so
                // wandering or combat restart from their beginning once it ends.
                ChangeState(global::TALSARELState.Idling);
            }
            //Idling
            else if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                // The IsRunning check keeps one instance alive and restarts it the frame after it
                // finishes, which gives a loop: with defaults, 2 s wandering then 2 s idling.
                if (!normalCoroutine.IsRunning)
                    normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
            }
            //Chasing/Attacking
            else
            {
                Timing.KillCoroutines(normalCoroutine);
                // CombatLogic restarts the same way, so with defaults each attack is followed by 2
                // s of Idling before chasing starts again.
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
            // Chasing lasts until the attack sensor sees the current target; if the target is lost
            // first, ChooseState kills this routine instead.
            while (!readyToAttack)
                yield return 0f;

            ChangeState(global::TALSARELState.Attacking);
            // Waits for the Attack animation's end event; the flag is cleared right after so the
            // next attack waits for its own end.
            while (!attackAnimationEnded)
                yield return 0f;

            attackAnimationEnded = false;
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
            ChangeState(global::TALSARELState.TakingDamage);
            // Change state back to idling after damage wait time
            if (fixedDamageTime)
                yield return Timing.WaitForSeconds(damageTime);
            // Otherwise change state back to idling once the damage animation ends
            else
                while (!damageAnimationEnded)
                    yield return 0;

            // Cleared after the wait so the next damage cycle cannot reuse the end event from this
            // one.
            damageAnimationEnded = false;
            ChangeState(global::TALSARELState.Idling);
        }
    }
}
