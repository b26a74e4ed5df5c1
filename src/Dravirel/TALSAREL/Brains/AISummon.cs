/*
 * Drives a server-side summoned creature that follows a target near its caster, chases and attacks
 * whatever it targets, and can taunt nearby enemies onto itself. Each server Update, ChooseState
 * keeps at most one of the damage, normal or combat MEC coroutines alive. Two AnimationWatchers
 * flip flags that those coroutines poll to learn when the Attack or Damage animation ends. Clients
 * only receive feedback through the Rpc methods.
 */
using Dravirel.Helpers;
using Dravirel.TALSAREL.States;
using Dravirel.RPG;
using SensorToolkit;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using MoreMountains.Feedbacks;
using MEC;
using DG.Tweening;

namespace Dravirel.TALSAREL.Brains
{
    [RequireComponent(typeof(Fly_Attacking))]
    [RequireComponent(typeof(DamageState))]
    [RequireComponent(typeof(Summon_Following))]
    [RequireComponent(typeof(Idle))]
    [RequireComponent(typeof(Fly_Chasing))]
    public class AISummon : AIBrain
    {
        public float maxFollowingDistance;
        [Header("References")]
        public ParticleSystem tauntParticle;
        public MMFeedbacks rageFeedback;
        public MMFeedbacks maxFeedback;
        public Transform followingTarget;
        public Transform caster;
        [Header("Parameters")]
        public float timeToNextAttack = 2f;
        [Header("Sensors")]
        public Sensor attackSensor;
        public Sensor tauntSensor;
        Stun stun;
        AnimationWatcher attackAnimationWatcher;
        AnimationWatcher damageAnimationWatcher;

        CoroutineHandle normalCoroutine;
        CoroutineHandle combatCoroutine;
        CoroutineHandle damageCoroutine;
        Summon_Following summon_Following;

        bool attackAnimationEnded = false;
        bool damageAnimationEnded = false;

        bool readyToAttack => HasTarget && attackSensor.DetectedObjects.Find(o => o == target);
        PXFeedbackPlayer feedback;

        public override void Start()
        {
            base.Start();
            // All setup below is server-only; on clients the watchers stay null, and Update
            // returns early before it would use them.
            if (!isServer) return;
            stun = GetComponent<Stun>();
            summon_Following = GetComponent<Summon_Following>();
            // The following state receives caster and followingTarget here, so both must be
            // assigned before Start runs.
            summon_Following.caster = caster;
            summon_Following.target = followingTarget;
            attackAnimationWatcher = new AnimationWatcher(_animator, "Attack");
            attackAnimationWatcher.OnEnterAnimation += delegate { attackAnimationEnded = false; };
            attackAnimationWatcher.OnEndAnimation += delegate { attackAnimationEnded = true; };
            attackAnimationWatcher.Watch();

            damageAnimationWatcher = new AnimationWatcher(_animator, "Damage");
            damageAnimationWatcher.OnEnterAnimation += delegate { damageAnimationEnded = false; };
            damageAnimationWatcher.OnEndAnimation += delegate { damageAnimationEnded = true; };
            damageAnimationWatcher.Watch();

            SetStartState(TALSARELState.Idling);
        }

        public override void Update()
        {
            base.Update();
            if (!isServer) return;
            // While caster is null, the summon removes 99999 from its own health on every server
            // frame.
            if(caster == null)
            {
                enemyHealth.Remove(99999f);
            }
            // For example, with maxFollowingDistance 10 and a gap of 12, the summon is placed on
            // followingTarget. This check runs before state selection each frame and needs
            // followingTarget to be set.
            if (Vector3.Distance(transform.position, followingTarget.position) > maxFollowingDistance) transform.position = followingTarget.position;

            ChooseState();
            attackAnimationWatcher.Watch();
            damageAnimationWatcher.Watch();
        }

        public void Taunt()
        {
            // The particle plays only when something is detected; every detected object must carry
            // an AIBrain, which is then made to target this summon.
            if(tauntSensor.DetectedObjects.Count > 0)
            {
                tauntParticle.Play();
                foreach (GameObject enemy in tauntSensor.DetectedObjects)
                {
                    enemy.GetComponent<AIBrain>().SetTarget(gameObject);
                }
            }
        }

        public void ChooseState()
        { 
            // Priority order: death stops everything, a running damage sequence blocks changes,
            // knockback restarts damage handling, paralysis idles, then no target means wandering
            // and a target means fighting.
            if (enemyHealth.isDead) { Timing.KillCoroutines(combatCoroutine, normalCoroutine, damageCoroutine); return; }
            if (damageCoroutine.IsRunning) return;
            if (_entity != null && _entity.Knockback.knockbacking)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine, damageCoroutine);
                damageCoroutine = Timing.RunCoroutine(DamageLogic().CancelWith(gameObject));
                return;
            }
            if(stun.Paralyzed)
            {
                Timing.KillCoroutines(normalCoroutine, combatCoroutine);
                ChangeState(TALSARELState.Idling);
                return;
            }

            if (!HasTarget)
            {
                Timing.KillCoroutines(combatCoroutine);
                // Coroutines restart only after they finish, so a combat or normal cycle runs to
                // its end before repeating; CancelWith ties them to this GameObject.
                if(!normalCoroutine.IsRunning) normalCoroutine = Timing.RunCoroutine(NormalLogic().CancelWith(gameObject));
                return;
            }
            Timing.KillCoroutines(normalCoroutine);
            if (!combatCoroutine.IsRunning) combatCoroutine = Timing.RunCoroutine(CombatLogic().CancelWith(gameObject));
            return;
        }

        [Command(requiresAuthority = false)]
        public void CmdSetAttackSpeed(float value) => timeToNextAttack = value;
        [ClientRpc]
        public void RpcPlayRageFeedback() => rageFeedback.PlayFeedbacks(true);

        [ClientRpc]
        public void RpcStopRageFeedback() => rageFeedback.StopFeedbacks();

        [ClientRpc]
        public void RpcPlayMaxFeedback() => maxFeedback.PlayFeedbacks(true);

        [ClientRpc]
        public void RpcStopMaxFeedback() => maxFeedback.StopFeedbacks();

        public IEnumerator<float> CombatLogic()
        {
            // One combat cycle chases until readyToAttack, attacks until the Attack animation
            // ends, then idles for timeToNextAttack seconds before ChooseState starts the next
            // cycle.
            ChangeState(TALSARELState.Chasing);
            while (!readyToAttack) yield return Timing.WaitForOneFrame;

            ChangeState(TALSARELState.Attacking);
            while (!attackAnimationEnded) yield return Timing.WaitForOneFrame;
            // The flag is reset so the next cycle waits for a fresh animation end instead of the
            // old one.
            attackAnimationEnded = false;

            ChangeState(TALSARELState.Idling);
            yield return Timing.WaitForSeconds(timeToNextAttack);
        }

        public IEnumerator<float> NormalLogic()
        {
            ChangeState(TALSARELState.Wandering);
            yield return Timing.WaitForOneFrame;
        }

        IEnumerator<float> DamageLogic()
        {
            ChangeState(TALSARELState.TakingDamage);
            if (fixedDamageTime)
            {
                yield return Timing.WaitForSeconds(damageTime);
            }
            else
            {
                // The flag is cleared before waiting, so a true value left by an earlier Damage
                // animation cannot end this wait at once.
                damageAnimationEnded = false;
                while (!damageAnimationEnded) yield return Timing.WaitForOneFrame;
            }

            ChangeState(TALSARELState.Idling);
        }
    }
}
