/*
 * Server-side behaviour for a mage enemy. Each server Update runs ChooseState, which looks at
 * death, knockback, stun and whether a target exists. It keeps one MEC coroutine running (damage
 * reaction, wandering loop or combat loop) and kills the others, so only one of them drives the
 * states. The combat coroutine ends by telling clients through a ClientRpc to spawn a pooled area
 * effect at the target's position. Start must run on the server before Update, because Update uses
 * the watchers and component references that are set only there.
 */
using System.Collections.Generic;
using Mirror;
using MEC;
using Lean.Pool;
using SensorToolkit;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.TALSAREL.States;
using Dravirel.RPG.Enemies;
using UnityEngine;
using Dravirel.Helpers;
using Dravirel.RPG.Talents;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(DamageState))]
    [RequireComponent(typeof(Ground_Chasing))]
    [RequireComponent(typeof(Ground_Wandering))]
    [RequireComponent(typeof(Ground_Jump))]
    [RequireComponent(typeof(Fighter_Attacking))]
    [RequireComponent(typeof(Idle))]
    public class AIMage : AIBrain
    {
        [Header("Parameters")]
        public float timeWalkingOnIdle;
        public float timeStoppedOnIdle;
        public float timeCooldown;
        public float timeCasting;
        public float timeDelayToCast;
        public bool patrolOnAgro;
        public bool unstoppable;
        
        [Header("Sensors")]
        public Sensor attackSensor;
        public Sensor jumpSensor;
        public Sensor borderSensor;

        [Header("References")]
        public GameObject cast;
        

        private bool _attackAnimationEnded = true;
        private bool _damageAnimationEnded = true;

        private AnimationWatcher _attackAnimationWatcher;
        private AnimationWatcher _damageAnimationWatcher;

        private CoroutineHandle _normalCoroutine;
        private CoroutineHandle _combatCoroutine;
        private CoroutineHandle _damageCoroutine;

        private EnemyStats _enemyStats;
        private Stun _stun;
        private Ground_Wandering _groundWandering;
        private Ground_Chasing _groundChasing;
        private Ground_Jump _groundJump;

        /// <summary>
        /// True when a target exists and the attack sensor's detected objects contain it; a null
        /// result from Find reads as false.
        /// </summary>
        private bool readyToAttack => HasTarget && attackSensor.DetectedObjects.Find(o => o == target);
        public override bool HasGroundCheck { get => true; }

        public override void Start()
        {
            base.Start();

            // Fetched outside the server branch because SpawnArea runs on clients through the RPC,
            // and it hands these stats to the spawned effect.
            _enemyStats = GetComponent<EnemyStats>();

            if (isServer)
            {
                _stun = GetComponent<Stun>();
                _groundWandering = GetComponent<Ground_Wandering>();
                _groundChasing = GetComponent<Ground_Chasing>();
                _groundJump = GetComponent<Ground_Jump>();

                // Each watcher clears its ended flag when the named animation is entered and sets
                // it when the animation is left. Update also calls Watch every server frame to
                // keep the flags current.
                _attackAnimationWatcher = new AnimationWatcher(_animator, "Attack", null, null);
                _attackAnimationWatcher.OnEnterAnimation += () => { _attackAnimationEnded = false;};
                _attackAnimationWatcher.OnEndAnimation += () => { _attackAnimationEnded = true;};
                _attackAnimationWatcher.Watch();

                _damageAnimationWatcher = new AnimationWatcher(_animator, "Damage", null, null);
                _damageAnimationWatcher.OnEnterAnimation += () => { _damageAnimationEnded = false;};
                _damageAnimationWatcher.OnEndAnimation += () => { _damageAnimationEnded = true;};
                _damageAnimationWatcher.Watch();

                // Gives this brain's sensors to the movement states: wandering uses the border
                // sensor as its fall sensor, chasing gets it only when patrolOnAgro is set, and
                // jumping gets the jump sensor.
                _groundWandering.fallSensor = borderSensor;
                
                if (patrolOnAgro)
                    _groundChasing.borderSensor = borderSensor;

                _groundJump.jumpSensor = jumpSensor;
                
                
                SetStartState(TALSARELState.Idling);
            }
        }

        public override void Update()
        {
            base.Update();
            if(isServer)
            {
                ChooseState();
                _attackAnimationWatcher.Watch();
                _damageAnimationWatcher.Watch();
            }
        }

        public void ChooseState()
        {
            // While a damage reaction runs, every other decision waits, so death or knockback on
            // later frames does not restart it.
            if (_damageCoroutine.IsRunning)
                return;

            if (enemyHealth.isDead)
            {
                Timing.KillCoroutines(_combatCoroutine, _normalCoroutine, _damageCoroutine);
                
                // An unstoppable mage that dies mid-attack gets no damage reaction and stays with
                // every coroutine killed. Otherwise the reaction starts once, and the check above
                // returns early while it runs.
                if (unstoppable && CurrentState == TALSARELState.Attacking)
                    return;
                
                _damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                Timing.KillCoroutines(_combatCoroutine);
                return;
                
            }

            // Knockback starts the damage reaction once. On later frames the running damage
            // coroutine returns early above. An unstoppable mage that is mid-attack keeps casting.
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(_normalCoroutine, _damageCoroutine);
                if (unstoppable && CurrentState == TALSARELState.Attacking)
                    return;
                _damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                Timing.KillCoroutines(_combatCoroutine);
                return;
            }

            if (_stun.Paralyzed)
            {
                Timing.KillCoroutines(_normalCoroutine, _combatCoroutine);
                ChangeState(TALSARELState.Idling);
                return;
            }

            // A loop coroutine is restarted only after it finishes, so its waits run to the end.
            // Gaining or losing a target kills the other loop at once.
            if (!HasTarget)
            {
                Timing.KillCoroutines(_combatCoroutine);

                if (!_normalCoroutine.IsRunning)
                    _normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
            }
            else
            {
                Timing.KillCoroutines(_normalCoroutine);

                if (!_combatCoroutine.IsRunning)
                    _combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            }
        }

        /// <summary>
        /// One cast cycle, which ChooseState starts again once it ends. With timeCooldown 1,
        /// timeDelayToCast 0.5 and timeCasting 2, and the target already in range while grounded,
        /// casts come 3.5 seconds apart.
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            ChangeState(TALSARELState.Chasing);
            yield return Timing.WaitForSeconds(timeCooldown);

            while (!readyToAttack || !IsGrounded)
                yield return 0;
            
            ChangeState(TALSARELState.Attacking);
            yield return Timing.WaitForSeconds(timeDelayToCast);
            RpcSpawnArea(target.transform.position);
            yield return Timing.WaitForSeconds(timeCasting);
        }

        [ClientRpc]
        public void RpcSpawnArea(Vector3 position)
        {
            SpawnArea(position);
        }

        public void SpawnArea(Vector3 position)
        {
            // Takes an instance from the Lean pool with no parent and gives its damager the mage's
            // stats. MobAOE is optional; when present it is initialised before Cast.
            var aoe = LeanPool.Spawn(cast, position, Quaternion.identity, null);
            aoe.GetComponent<HurtDamager>()._stats = _enemyStats;
            
            MobAOE mobAOE = aoe.GetComponent<MobAOE>();

            if (mobAOE != null)
            {
                mobAOE.Init();
                mobAOE.Cast();
            }
        }

        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

        private IEnumerator<float> DamageLogic()
        {
            ChangeState(TALSARELState.TakingDamage);
            
            // With fixedDamageTime set, the reaction lasts damageTime seconds; otherwise it waits
            // until the Damage watcher reports the animation's end.
            if (fixedDamageTime)
                yield return Timing.WaitForSeconds(damageTime);
            else
                while (!_damageAnimationEnded) yield return 0;
            
            
            ChangeState(TALSARELState.Idling);
        }
    }
}
