/*
 * Runs a server-side ground enemy that wanders when idle, chases a target and, during its attack,
 * spawns summoned enemies through GodSpawner. ChooseState is called every server Update and keeps
 * at most one of the damage, normal or combat MEC coroutines alive. AnimationWatchers set flags
 * that those coroutines poll for the ends of the Attack and Damage animations. Spawned objects are
 * tracked in summons, which Clean prunes every two seconds so the limit check counts only live
 * ones.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Helpers;
using Dravirel.TALSAREL.States;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using SensorToolkit;
using UnityEngine;
using Mirror;
using MEC;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Ground_Wandering))]
    [RequireComponent(typeof(Ground_Jump))]
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Ground_Chasing))]
    [RequireComponent(typeof(DamageState))]
    [RequireComponent(typeof(Fighter_Attacking))]
    public class AISummoner : AIBrain
    {
        public List<GameObject> summons = new List<GameObject>();
        public float timeWalkingOnIdle;
        public float timeStoppedOnIdle;
        public float timeToSummonAttack;
        public int summonsPerTick;
        /// <summary>
        /// This is compared with summons.Count, and a whole batch of summonsPerTick spawns whenever
        /// the count is below it. For example, a limit of 5, a count of 4 and 3 per tick gives 7.
        /// </summary>
        public float summonsLimit;
        public float attackDelayToSummon;
        public string summonId;
        public bool patrolOnAgro;
        public bool unstoppable;
        public Transform summonSpawnPosition;
        public Sensor attackSensor;
        public Sensor jumpSensor;
        public Sensor borderSensor;
        EnemyStats stats;
        AnimationWatcher attackAnimationWatcher;
        AnimationWatcher damageAnimationWatcher;
        bool readyToAttack => HasTarget && attackSensor.DetectedObjects.Find(o => o == target);
        CoroutineHandle normalCoroutine;
        CoroutineHandle combatCoroutine;
        CoroutineHandle damageCoroutine;
        Stun stun;
        Ground_Wandering ground_Wandering;
        Ground_Chasing ground_Chasing;
        Ground_Jump ground_Jump;
        bool attackAnimationEnded = false;
        bool damageAnimationEnded = false;

        public override bool HasGroundCheck => true;

        public override void Start()
        {
            base.Start();
            if (isServer)
            {
                stun = GetComponent<Stun>();
                stats = GetComponent<EnemyStats>();
                ground_Wandering = GetComponent<Ground_Wandering>();
                ground_Chasing = GetComponent<Ground_Chasing>();
                ground_Jump = GetComponent<Ground_Jump>();
                attackAnimationWatcher = new AnimationWatcher(_animator, "Attack");
                attackAnimationWatcher.OnEnterAnimation += delegate { attackAnimationEnded = false; };
                attackAnimationWatcher.OnEndAnimation += delegate { attackAnimationEnded = true; };
                attackAnimationWatcher.Watch();

                damageAnimationWatcher = new AnimationWatcher(_animator, "Damage");
                damageAnimationWatcher.OnEnterAnimation += delegate { damageAnimationEnded = false; };
                damageAnimationWatcher.OnEndAnimation += delegate { damageAnimationEnded = true; };
                damageAnimationWatcher.Watch();

                // The shared sensors are handed to the movement states; chasing gets the border
                // sensor only when patrolOnAgro is set.
                ground_Wandering.fallSensor = borderSensor;
                if(patrolOnAgro) ground_Chasing.borderSensor = borderSensor;
                ground_Jump.jumpSensor = jumpSensor;
                SetStartState(TALSARELState.Idling);
                InvokeRepeating(nameof(Clean), 1f, 2f);
            }
        }

        public override void Update()
        {
            base.Update();
            if(isServer)
            {
                ChooseState();
                attackAnimationWatcher.Watch();
                damageAnimationWatcher.Watch();
            }
        }

        /// <summary>
        /// Unity's overloaded null comparison also matches destroyed objects, so destroyed summons
        /// are dropped here.
        /// </summary>
        public void Clean() => summons.RemoveAll(s => s == null);

        public void ChooseState()
        {
            if (enemyHealth.isDead) { Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine); return; }
            if (damageCoroutine.IsRunning) return;
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(normalCoroutine, damageCoroutine);
                // With unstoppable set, knockback is ignored whenever attackAnimationEnded is
                // false, and the combat coroutine keeps running. The flag is true only between an
                // Attack animation ending and CombatLogic resetting it.
                if(unstoppable && !attackAnimationEnded) return;
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                Timing.KillCoroutines(combatCoroutine);
                return;
            }
            if (stun.Paralyzed)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine);
                ChangeState(TALSARELState.Idling);
                return;
            }

            if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                if (!normalCoroutine.IsRunning) normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
                return;
            }
            Timing.KillCoroutines(normalCoroutine);
            if (!combatCoroutine.IsRunning) combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            return;
        }

        public IEnumerator<float> CombatLogic()
        {
            // The coroutine waits until the attack sensor sees the target and the body is
            // grounded, so the Attacking state never begins mid-air.
            ChangeState(TALSARELState.Chasing);
            while (!readyToAttack || !IsGrounded) yield return Timing.WaitForOneFrame;
            ChangeState(TALSARELState.Attacking);
            // Spawning happens this many seconds into the attack, at summonSpawnPosition and at
            // this enemy's current level.
            yield return Timing.WaitForSeconds(attackDelayToSummon);
            if (summonsLimit > summons.Count) GodSpawner.Instance.Spawn(summonId, summonsPerTick, summonSpawnPosition.position, stats.currentLevel).ForEach(i => summons.Add(i));
            while (!attackAnimationEnded) yield return Timing.WaitForOneFrame;
            // The flag is cleared so the next cycle waits on its own Attack animation.
            attackAnimationEnded = false;
            ChangeState(TALSARELState.Idling);
            // This is the cooldown before ChooseState can launch the next combat cycle.
            yield return Timing.WaitForSeconds(timeToSummonAttack);
        }

        /// <summary>
        /// The enemy walks for timeWalkingOnIdle, then stands for timeStoppedOnIdle; ChooseState
        /// restarts this cycle once it finishes.
        /// </summary>
        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

        IEnumerator<float> DamageLogic()
        {
            // The flag is cleared before entering the damage state, so a leftover true value
            // cannot end the wait immediately.
            damageAnimationEnded = false;
            ChangeState(TALSARELState.TakingDamage);
            if (fixedDamageTime)
            {
                yield return Timing.WaitForSeconds(damageTime);
            }
            else
            {
                while (!damageAnimationEnded) yield return Timing.WaitForOneFrame;
            }
            ChangeState(TALSARELState.Idling);
        }
    }
}
