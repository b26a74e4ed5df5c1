/*
 * Controls a server-side ground enemy that wanders without a target and chases when it has one.
 * After being knocked back, it retreats into its shell with a temporary armor bonus. ChooseState
 * runs each server Update and keeps only one MEC coroutine among damage, normal and combat. The
 * damage coroutine sets damageTaken, which the next combat cycle consumes to hide, and while
 * hiding is true, knockback starts no new damage reaction.
 */
using System.Collections.Generic;
using Dravirel.Helpers;
using Dravirel.TALSAREL.States;
using Dravirel.RPG;
using SensorToolkit;
using UnityEngine;
using Mirror;
using MEC;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Turtle_Hiding))]
    [RequireComponent(typeof(Ground_Chasing))]
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Ground_Wandering))]
    [RequireComponent(typeof(DamageState))]
    public class AITurtle : AIBrain
    {
        public float timeWalkingOnIdle;
        public float timeStoppedOnIdle;
        public float timeExitingShell;
        public float timeHiding;
        /// <summary>
        /// This value is passed to AddArmorModifier under the key turtleHide for timeHiding seconds
        /// while shielding.
        /// </summary>
        public float armorIncrease = 90f;
        public bool patrolOnAgro;
        public Sensor borderSensor;
        AnimationWatcher damageAnimationWatcher;
        /// <summary>
        /// Unlike the other flags, this one starts true; DamageLogic forces it false before
        /// waiting.
        /// </summary>
        bool damageAnimationEnded = true;
        CoroutineHandle normalCoroutine;
        CoroutineHandle combatCoroutine;
        CoroutineHandle damageCoroutine;
        Stun stun;
        StatsModifier stats;
        Ground_Wandering ground_Wandering;
        Ground_Chasing ground_Chasing;
        bool damageTaken = false;
        bool hiding = false;

        public override bool HasGroundCheck => true;

        public override void Start()
        {
            base.Start();
            if (isServer)
            {
                stun = GetComponent<Stun>();
                ground_Wandering = GetComponent<Ground_Wandering>();
                ground_Chasing = GetComponent<Ground_Chasing>();
                damageAnimationWatcher = new AnimationWatcher(_animator, "Damage");
                damageAnimationWatcher.OnEnterAnimation += delegate { damageAnimationEnded = false; };
                damageAnimationWatcher.OnEndAnimation += delegate { damageAnimationEnded = true; };
                damageAnimationWatcher.Watch();
                ground_Wandering.fallSensor = borderSensor;
                if (patrolOnAgro) ground_Chasing.borderSensor = borderSensor;
                stats = GetComponent<StatsModifier>();
                SetStartState(TALSARELState.Idling);
            }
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

        public void ChooseState()
        {
            if (enemyHealth.isDead)
            {
                Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine);
                return;
            }
            if (damageCoroutine.IsRunning) return;
            // Because of the hiding check, hits taken inside the shell skip the damage state, and
            // the shielding coroutine finishes its timeHiding wait.
            if (_entity != null && _entity.Knockback.knockbacking && !hiding)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine, damageCoroutine);
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                return;
            }
            if (stun.Paralyzed)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine);
                ChangeState(TALSARELState.Idling);
                // Paralysis and losing the target both clear hiding, because the combat coroutine
                // that would reset it is killed before it gets there.
                hiding = false;
                return;
            }

            if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                if (!normalCoroutine.IsRunning) normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
                hiding = false;
                return;
            }
            Timing.KillCoroutines(normalCoroutine);
            if (!combatCoroutine.IsRunning) combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            return;
        }

        public IEnumerator<float> CombatLogic()
        {
            // Each combat cycle either hides or chases. A pending damageTaken starts a shield
            // lasting timeHiding seconds, for example 3 seconds at the default +90 armor. The next
            // cycle then finds damageTaken false and leaves the shell.
            if (damageTaken)
            {
                ChangeState(TALSARELState.Shielding);
                damageTaken = false;
                hiding = true;
                stats.AddArmorModifier("turtleHide", armorIncrease, timeHiding, false);
                yield return Timing.WaitForSeconds(timeHiding);
                hiding = false;
            }
            else
            {
                // Coming out of Shielding adds an Idling pause of timeExitingShell before chasing
                // resumes; later cycles skip it because the state is already Chasing.
                if(CurrentState == TALSARELState.Shielding)
                {
                    ChangeState(TALSARELState.Idling);
                    yield return Timing.WaitForSeconds(timeExitingShell);
                }
                ChangeState(TALSARELState.Chasing);
                // Chasing cycles last one frame, so ChooseState rechecks damageTaken nearly every
                // frame while chasing.
                yield return Timing.WaitForOneFrame;
            }
        }

        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

        IEnumerator<float> DamageLogic()
        {
            ChangeState(TALSARELState.TakingDamage);
            // CombatLogic reads and clears this flag, so the turtle shields once this reaction
            // ends.
            damageTaken = true;
            if (fixedDamageTime)
            {
                yield return Timing.WaitForSeconds(damageTime);
            }
            else
            {
                damageAnimationEnded = false;
                while (!damageAnimationEnded) yield return Timing.WaitForOneFrame;
            }
            ChangeState(TALSARELState.Idling);
        }
    }
}
