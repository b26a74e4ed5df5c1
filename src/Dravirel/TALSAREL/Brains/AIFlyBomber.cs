using System.Collections.Generic;
using MEC;
using Mirror;
using QFSW.QC;
using UnityEngine;
using Dravirel.RPG;
using Dravirel.Misc;
using Dravirel.RPG.Enemies;

namespace Dravirel.TALSAREL.Brains
{
    /// <summary>
    /// Server-only brain for flying enemies. It can act as a bomber, which destroys itself on
    /// contact or after a set duration.
    /// </summary>
    [RequireComponent(typeof(States.Fly_Wandering))]
    [RequireComponent(typeof(States.Fly_Chasing))]
    [RequireComponent(typeof(States.Idle))]
    [RequireComponent(typeof(States.DamageState))]
    public class AIFlyBomber : AIBrain
    {
        public bool isBomber;
        public bool hasDuration;
        public float duration;
        public float flyHeight;
        public bool isAlly;

        [Header("Attributes")]
        public float timeFlyingOnIdle = 2f;
        public float timeStoppedOnIdle = 2f;

        [Header("References")]
        public HurtDamager hurtDamager;

        private CoroutineHandle normalCoroutine;
        private CoroutineHandle combatCoroutine;
        private CoroutineHandle damageCoroutine;

        private Stun _stun;

        private States.Fly_Chasing fly_Chasing;
        private EnemyStats _stats;
        private EnemyHealth _health;

        // Death animation Helper
        private Helpers.AnimationWatcher damageAnimationWatcher;
        /// <summary>
        /// This starts false, so a non-fixed damage wait lasts until the Damage animation has
        /// played through once.
        /// </summary>
        private bool damageAnimationEnded;

        public override void Start()
        {
            base.Start();
            // Run only in server
            if (isServer)
            {
                SetStartState(global::TALSARELState.Idling);

                _stun = GetComponent<Stun>();
                _stats = GetComponent<EnemyStats>();
                _health = GetComponent<EnemyHealth>();
                
                // Animation Watcher to see if death animation has ended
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

                fly_Chasing = GetComponent<States.Fly_Chasing>();
                fly_Chasing.flyHeight = flyHeight;

                // Bombers subscribe their self-destruct to a hit event. An ally bomber reacts to
                // its hurt damager, and an enemy bomber reacts to attacking a player.
                if (isBomber)
                {
                    if (isAlly) 
                        hurtDamager.OnHurt += AutoDestruction;
                    else 
                        _stats.OnAttackPlayer += AutoDestruction;

                    // This is a time-based self-destruct. It uses Unity's Invoke, so it is
                    // cancelled by the CancelInvoke in AutoDestruction.
                    if (hasDuration)
                        Invoke(nameof(AutoDestruction), duration);
                }
            }
        }

        public void AutoDestruction()
        {
            // The pending timed call is cancelled so that a contact-triggered destruction does not
            // fire a second time when the duration runs out.
            CancelInvoke(nameof(AutoDestruction));
            // The damage is far above any expected health, so that one call kills the bomber.
            _health.Remove(9999999);
        }

        public override void Update()
        {
            base.Update();
            if (isServer)
            {
                ChooseState();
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
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                return;
            }
            // As the coroutine has the ability to change the state despite the conditions below, create a failsafe for any changing states
            if (damageCoroutine.IsRunning) return;

            // Execute damage logic when the player knockbacks
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                // Killing all three before starting lets knockback restart a damage reaction. No
                // unstoppable exception exists here.
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
            }
            // In-case it is in parapyhsis, kill all coroutines and set the state as idling
            else if (_stun.Paralyzed)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine);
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
        /// Chooses what goes on in the combat state
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            // The combat coroutine ends one frame after entering Chasing. ChooseState then
            // restarts it every frame while a target exists, which simply keeps the state at
            // Chasing.
            ChangeState(global::TALSARELState.Chasing);
            yield return 0;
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
    }
}
