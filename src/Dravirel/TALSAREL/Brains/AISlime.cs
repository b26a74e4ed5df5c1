/*
 * Server-side behaviour for a slime. Each server Update, ChooseState picks between a damage
 * reaction, a stun idle, a non-combat loop and a combat loop, each run as an MEC coroutine, and
 * kills the loops that no longer apply. The _takingDamage flag, set by the damage coroutine,
 * blocks every choice except a new knockback until timeTakingDamage has passed.
 */
using System.Collections.Generic;
using Mirror;
using MEC;
using Dravirel.Helpers;
using Dravirel.TALSAREL.States;
using Dravirel.TALSAREL.States.Slime;
using Dravirel.RPG;
using UnityEngine;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Wandering))]
    [RequireComponent(typeof(SimpleChasing))]
    [RequireComponent(typeof(SlimeJump))]
    public class AISlime : AIBrain
    {
        [Header("Non combat")]
        public float timeWandering = 1;
        public float timeIdle = 2;

        [Header("Combat")]
        public float timeChasing = 1.8f;
        public float timeTakingDamage = 0.5f;
        
        private Stun _stun;
        
        private bool _takingDamage;
        
        private CoroutineHandle _nonCombatCoroutineHandler;
        private CoroutineHandle _combatCoroutineHandler;
        private CoroutineHandle _damageCoroutineHandler;
        public override bool HasGroundCheck { get => true; }

        public override void Start()
        {
            base.Start();
            if(isServer)
            {
                SetStartState(TALSARELState.Idling);
                _stun = GetComponent<Stun>();
            }
        }

        public override void Update()
        {
            base.Update();
            if (isServer)
            {
                ChooseState();
            }
        }

        public void ChooseState()
        {
            // Knockback is checked before _takingDamage, so every knockback frame restarts the
            // damage coroutine. The flag therefore clears timeTakingDamage after the last such
            // frame: a 0.3 second knockback with the default 0.5 keeps it set for about 0.8
            // seconds.
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(_combatCoroutineHandler, _nonCombatCoroutineHandler, _damageCoroutineHandler);
                _damageCoroutineHandler = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                return;
            }

            if (_takingDamage) return;
            
            if(_stun.Paralyzed)
            {
                Timing.KillCoroutines(_combatCoroutineHandler, _nonCombatCoroutineHandler);
                ChangeState(TALSARELState.Idling);
                return;
            }
            
            if (!HasTarget)
            {
                Timing.KillCoroutines(_combatCoroutineHandler);

                if (!_nonCombatCoroutineHandler.IsRunning)
                    _nonCombatCoroutineHandler = Timing.RunCoroutine(NonCombatLogic().CancelWith(gameObject));
            }
            else
            {
                Timing.KillCoroutines(_nonCombatCoroutineHandler);

                if(!_combatCoroutineHandler.IsRunning)
                    _combatCoroutineHandler = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            }
        }

        private IEnumerator<float> DamageLogic()
        {
            _takingDamage = true;
            ChangeState(TALSARELState.TakingDamage);
            yield return Timing.WaitForSeconds(timeTakingDamage);
            _takingDamage = false;
        }
        /// <summary>
        /// Idles for timeIdle, then wanders for timeWandering, a 3 second cycle with the defaults.
        /// Each change is skipped if a target, paralysis or damage has appeared during the previous
        /// wait.
        /// </summary>
        private IEnumerator<float> NonCombatLogic()
        {
            if(!HasTarget && !_stun.Paralyzed && !_takingDamage)
                ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeIdle);
            
            if(!HasTarget && !_stun.Paralyzed && !_takingDamage)
                ChangeState(TALSARELState.Wandering);
            
            yield return Timing.WaitForSeconds(timeWandering);
        }

        /// <summary>
        /// Idles a quarter second, chases for timeChasing, then idles for timeIdle, with the same
        /// checks before each change. The defaults give a 4.05 second cycle before ChooseState
        /// starts the next one.
        /// </summary>
        private IEnumerator<float> CombatLogic()
        {
            if(HasTarget && !_stun.Paralyzed && !_takingDamage)
                ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(0.25f);
            
            if(HasTarget && !_stun.Paralyzed && !_takingDamage)
                ChangeState(TALSARELState.Chasing);
            yield return Timing.WaitForSeconds(timeChasing);
            
            if(HasTarget && !_stun.Paralyzed && !_takingDamage)
                ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeIdle);
        }
    }
}
