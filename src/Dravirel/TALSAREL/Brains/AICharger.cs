/*
 * Runs a ground enemy's behaviour on the server: it wanders and idles when it has no target, and
 * charges at a target with a temporary speed boost. Each server Update calls ChooseState, which
 * picks one of three MEC coroutines (normal, combat, damage) in priority order: death, a damage
 * coroutine still running, knockback while not attacking, paralysis, and then whether a target
 * exists. CombatLogic and StopCombat share the attacking flag and the "aiCharger" speed modifier,
 * and the modifier is on exactly while attacking is true. DamageLogic waits on
 * damageAnimationEnded, which the animation watcher's callbacks keep up to date.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MEC;
using SensorToolkit;
using Dravirel.TALSAREL.States;
using Dravirel.Helpers;
using Dravirel.RPG;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Ground_Wandering))]
    [RequireComponent(typeof(DamageState))]
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Charger_Chasing))]
    [RequireComponent(typeof(Charger_Charging))]

    public class AICharger : AIBrain
    {
        /// <summary>
        /// CombatLogic turns this into a percentage: 3 gives (3 - 1) * 100 = 200.
        /// </summary>
        public float chargingSpeedMultiplier = 3f;
        [Header("Attributes")]
        public float timeWalkingOnIdle;
        public float timeStoppedOnIdle;
        public float timeCharging;
        public float timeStopCharger;

        [Header("Sensors")]
        public Sensor chargingSensor;


        /// <summary>
        /// Created only on the server in Start, and Update only uses it on the server.
        /// </summary>
        AnimationWatcher damageAnimationWatcher;

        CoroutineHandle normalCoroutine;
        CoroutineHandle combatCoroutine;
        CoroutineHandle damageCoroutine;

        Stun stun;

        /// <summary>
        /// Set false when the "Damage" animation starts and true when it ends; DamageLogic polls it
        /// when the damage time is not fixed.
        /// </summary>
        bool damageAnimationEnded;

        /// <summary>
        /// True from the moment the speed modifier is added until it is removed, so StopCombat
        /// knows whether there is a modifier to take off. It also stops knockback from breaking
        /// into a charge.
        /// </summary>
        bool attacking = false;

        /// <summary>
        /// True only while there is a target and chargingSensor lists it among its detected
        /// objects; Find yields null when nothing matches, and null converts to false.
        /// </summary>
        bool playerAhead => target != null && chargingSensor.DetectedObjects.Find(o => o == target);



    #region Unity Following Methods

        public override void Start()
        {
            base.Start();

            if (isServer)
            {
                stun = GetComponent<Stun>();
                damageAnimationWatcher = new AnimationWatcher(_animator, "Damage");
                damageAnimationWatcher.OnEnterAnimation += () => damageAnimationEnded = false;
                damageAnimationWatcher.OnEndAnimation += () => damageAnimationEnded = true;
                damageAnimationWatcher.Watch();

                // Only the server picks states, so clients never set a start state here.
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

            // Killing the coroutines then returns, so the checks below do not run this frame.
            if (enemyHealth.isDead)
            {
                StopCombat();
                Timing.KillCoroutines(normalCoroutine);
                Timing.KillCoroutines(damageCoroutine);
                return;
            }


            // While the damage coroutine runs, no other state is chosen; it hands control back by
            // switching to Idling.
            if (damageCoroutine.IsRunning)
                return;

            // Knockback interrupts everything except an active charge. attacking is false here, so
            // no speed modifier is on and killing combatCoroutine directly leaves nothing behind.
            if (_entity != null && _entity.Knockback.knockbacking && !attacking)
            {
                Timing.KillCoroutines(combatCoroutine);
                Timing.KillCoroutines(normalCoroutine);
                Timing.KillCoroutines(damageCoroutine);


                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(this.gameObject));
                return;
            }

            // While paralyzed the enemy is forced to Idling every frame, and any charge is ended
            // first so its speed boost is removed.
            if (stun.Paralyzed)
            {
                StopCombat();
                Timing.KillCoroutines(normalCoroutine);
                ChangeState(TALSARELState.Idling);
                return;
            }



            if (!HasTarget)
            {
                StopCombat();

                // Restarts only after the previous run ends, so wander and idle repeat in a loop;
                // with timeWalkingOnIdle 2 and timeStoppedOnIdle 1 the cycle lasts 3 s.
                if (!normalCoroutine.IsRunning)
                    normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(this.gameObject));
            }

            else
            {
                Timing.KillCoroutines(normalCoroutine);

                // A finished charge is followed at once by a new wind-up for as long as a target
                // exists.
                if (!combatCoroutine.IsRunning)
                    combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(this.gameObject));
            }
        }
    #endregion

    #region Aggressive Ground Logic

        /// <summary>
        /// One charge: a wind-up in Charging for timeCharging, then a boosted chase that lasts as
        /// long as the target stays in chargingSensor, then a timeStopCharger wait before the boost
        /// is removed.
        /// </summary>
        public IEnumerator<float> CombatLogic()
        {
            ChangeState(TALSARELState.Charging);
            yield return Timing.WaitForSeconds(timeCharging);

            attacking = true;
            statsModifier.AddMoveSpeedModifier("aiCharger", (chargingSpeedMultiplier - 1f) * 100f, 1f, true);
            ChangeState(TALSARELState.Chasing);

            // Checked once per frame; the chase ends as soon as the target leaves the sensor or is
            // lost.
            while(playerAhead)
                yield return 0f;

            yield return Timing.WaitForSeconds(timeStopCharger);
            statsModifier.RemoveMoveSpeedModifier("aiCharger");
            attacking = false;
        }

        /// <summary>
        /// Ends the charge from outside the coroutine and removes the boost only if CombatLogic had
        /// added it.
        /// </summary>
        void StopCombat()
        {
            Timing.KillCoroutines(combatCoroutine);
            if (attacking)
            {
                statsModifier.RemoveMoveSpeedModifier("aiCharger");
                attacking = false;
            }
        }

    #endregion


    #region Normal Ground Logic

        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForSeconds(timeWalkingOnIdle);
            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeStoppedOnIdle);
        }

    #endregion


    #region OTHER LOGIC


        IEnumerator<float> DamageLogic()
        {
            // Cleared before the state change, so a true value left over from an earlier hit
            // cannot end the wait at once.
            damageAnimationEnded = false;
            ChangeState(TALSARELState.TakingDamage);

            // Either waits a fixed damageTime or waits one frame at a time until the watcher
            // reports the animation's end.
            if (fixedDamageTime)
                yield return Timing.WaitForSeconds(damageTime);

            else while (!damageAnimationEnded)
                yield return 0f;


            ChangeState(TALSARELState.Idling);

        }

        #endregion
    }

}
