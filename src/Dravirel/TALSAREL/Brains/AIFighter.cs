using MEC;
using Mirror;
using System.Collections.Generic;
using UnityEngine;

namespace Dravirel.TALSAREL.Brains
{
    /// <summary>
    /// Server-only brain for a ground fighter. Each frame ChooseState picks one of three coroutines
    /// (normal, combat, damage) and kills the others, so at most one of them drives the state at a
    /// time.
    /// </summary>
    [RequireComponent(typeof(States.Ground_Wandering))]
    [RequireComponent(typeof(States.DamageState))]
    [RequireComponent(typeof(States.Ground_Jump))]
    [RequireComponent(typeof(States.Idle))]
    [RequireComponent(typeof(States.Ground_Chasing))]
    [RequireComponent(typeof(States.Fighter_Attacking))]
    public class AIFighter : AIBrain
    {
        public bool patrolOnAgro;
        public bool unstoppable;

        [Header("Parameters")]
        public float timeWalkingOnIdle = 2f;
        public float timeStoppedOnIdle = 2f;
        public float timeToNextAttack = 2f;

        [Header("Sensors")]
        public SensorToolkit.Sensor attackSensor;
        public SensorToolkit.Sensor jumpSensor;
        public SensorToolkit.Sensor borderSensor;

        private Helpers.AnimationWatcher attackAnimationWatcher;
        private Helpers.AnimationWatcher damageAnimationWatcher;

        private CoroutineHandle normalCoroutine;
        private CoroutineHandle combatCoroutine;
        private CoroutineHandle damageCoroutine;

        private bool attackAnimationEnded = true;
        private bool damageAnimationEnded = true;

        private RPG.Stun stun;

        private States.Ground_Wandering ground_Wandering;
        private States.Ground_Chasing ground_Chasing;
        private States.Ground_Jump ground_Jump;

        public override bool HasGroundCheck => true;

        /// <summary>
        /// All setup runs on the server only. On clients the watchers, stun and states stay null,
        /// so Update must keep its isServer guard.
        /// </summary>
        public override void Start()
        {
            base.Start();

            if (isServer)
            {
                stun = GetComponent<RPG.Stun>();

                ground_Wandering = GetComponent<States.Ground_Wandering>();
                ground_Chasing = GetComponent<States.Ground_Chasing>();
                ground_Jump = GetComponent<States.Ground_Jump>();

                // The watchers turn animator state changes into the two ended flags. Update calls
                // Watch every frame, so the flags track the animation.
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

                // The border sensor stops wandering off ledges. While chasing, it is only used
                // when patrolOnAgro is set.
                ground_Wandering.fallSensor = borderSensor;
                if (patrolOnAgro)
                    ground_Chasing.borderSensor = borderSensor;
                ground_Jump.jumpSensor = jumpSensor;

                SetStartState(global::TALSARELState.Idling);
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
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
            // As the coroutine has the ability to change the state despite the conditions below, create a failsafe for any changing states
            if (enemyHealth.isDead || damageCoroutine.IsRunning) return;

            // Execute damage logic when the player knockbacks
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                // The damage coroutine is killed here even though it was just checked as not
                // running. This clears any stale handle before a new one is started.
                Timing.KillCoroutines(normalCoroutine, damageCoroutine);

                // An unstoppable fighter ignores knockback while its attack animation is playing.
                // The normal coroutine is already killed at this point, but combat keeps running
                // so the attack can finish.
                if (unstoppable && !attackAnimationEnded) return;

                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));

                // Combat is killed only after the unstoppable check. Moving this above line 121
                // would cancel the attack an unstoppable fighter is meant to finish.
                Timing.KillCoroutines(combatCoroutine);
            }
            // In-case it is in parapyhsis, kill all coroutines and set the state as idling
            else if (stun.Paralyzed)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine);
                ChangeState(global::TALSARELState.Idling);
            }
            //Idling
            else if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                if (!normalCoroutine.IsRunning)
                    normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
            }
            //Chasing/Attacking
            else
            {
                Timing.KillCoroutines(normalCoroutine);
                if (!combatCoroutine.IsRunning)
                    combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            }
        }

        /// <summary>
        /// The target must be inside the attack sensor. The result of Find is an object, which
        /// Unity converts to true when it is not null.
        /// </summary>
        private bool readyToAttack => HasTarget && attackSensor.DetectedObjects.Find((x) => x == target);

        /// <summary>
        /// Chooses what goes on in the combat state
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            ChangeState(global::TALSARELState.Chasing);
            // The fighter only attacks when grounded. A target in range while the fighter is
            // airborne keeps it in Chasing.
            while (!readyToAttack || !IsGrounded)
                yield return 0f;

            ChangeState(global::TALSARELState.Attacking);
            // This clears the flag so the wait lasts until this attack's OnEndAnimation.
            // Otherwise the wait would be skipped because the flag is still true from the
            // start or from the previous attack.
            attackAnimationEnded = false;
            while (!attackAnimationEnded)
                yield return 0f;

            ChangeState(global::TALSARELState.Idling);
            // This cooldown is spent inside the combat coroutine. combatCoroutine stays running,
            // so ChooseState does not restart the chase until timeToNextAttack has passed.
            yield return Timing.WaitForSeconds(timeToNextAttack);
        }

        /// <summary>
        /// Chooses what goes on in the normal state
        /// </summary>
        public IEnumerator<float> NormalLogic()
        {
            ChangeState(global::TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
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
            {
                damageAnimationEnded = false;
                while (!damageAnimationEnded)
                    yield return 0;
            }

            ChangeState(global::TALSARELState.Idling);
        }
    }
}
