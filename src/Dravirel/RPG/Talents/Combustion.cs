/*
 * Runs a grounded area skill triggered by an input action. Each frame, while the talent is
 * initialized and unlocked, it advances a cast timer and a cooldown timer and polls the button. A
 * press spends mana, starts the cooldown and casts. Casting makes the character immune, plays the
 * "Skill2" animation and spawns a pooled area, plus a ground area when maximized. When the 0.5 s
 * cast timer ends, the animation stops and a delayed ExitCast ends the cast and the immunity.
 * Other clients replay the areas through SyncFXOnNetwork without initializing their AOE.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lean.Pool;
using TordeVel.Internationalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Dravirel.GameInput;
using Dravirel.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Dravirel.RPG.Talents
{
    using Character = MoreMountains.CorgiEngine.Character;
    public class Combustion : Talent, ISkill
    {
        /// <summary>
        /// Cooldown in seconds by talent level. Both keys are 10, so it stays 10 from level 1 to
        /// level 5.
        /// </summary>
        public AnimationCurve cooldownCurve = new AnimationCurve(new []{new Keyframe(1, 10), new Keyframe(5, 10)});
        /// <summary>
        /// Mana cost by talent level: 100 at level 1 and 200 at level 5, with the levels between
        /// read from the curve's shape.
        /// </summary>
        public AnimationCurve manaCostCurve = new AnimationCurve(new []{new Keyframe(1, 100), new Keyframe(5, 200)});

        public string inputAction;
        public GameObject area;
        public GameObject groundArea;

        [HeaderAttribute("FX")] public MMFeedbacks CastFX;

        private Animator _animator;
        /// <summary>
        /// Times the 0.5 s cast; Awake hooks its end to OnCastEnd.
        /// </summary>
        private PXTimer _castTimer;
        private Rewired.Player _player;
        private PXTimer _cooldown;

        public Sprite Icon
        {
            get { return icon; }
        }


        public int RemainTime
        {
            get { return _cooldown.RemainTime; }
        }

        public float NormalizedCooldown
        {
            get { return _cooldown.NormalizedTime; }
        }

        public float cooldown
        {
            get { return cooldownCurve.Evaluate(currentLevel); }
        }

        public float manaCost
        {
            get { return manaCostCurve.Evaluate(currentLevel); }
        }

        public float nextManaCost
        {
            get { return manaCostCurve.Evaluate(currentLevel + 1); }
        }

        private void Awake()
        {
            _castTimer = new PXTimer();
            _castTimer.OnTimerEnd += OnCastEnd;
            _player = Rewired.ReInput.players.GetPlayer(0);
            _cooldown = new PXTimer();
        }

        public override float GetCooldown()
        {
            // Remaining seconds divided by the unreduced curve cooldown, so 5 s left of a 10 s
            // cooldown gives 0.5.
            return RemainTime / cooldown;
        }

        public override void Update()
        {
            base.Update();
            if (!init) return;
            if (!isUnlocked) return;
            
            // Both timers only advance here, so they pause whenever the talent is not initialized
            // or is locked.
            _castTimer.Evaluate();
            _cooldown.Evaluate();
            Evaluate();
        }

        public void Cast()
        {
            if(!init) return;
            _animator = Character.Instance._animator;
            StartCast();
            // The caster passes true so its AOE runs Init; the network call below makes other
            // clients spawn their own uninitialized copies.
            SpawnArea(true);
            if (Maximized)
            {
                SpawnGroundArea(true);
            }

            TalentManager.Instance.ShowTalentFXOnNetwork(name, Maximized, true);
        }

        private void StartCast()
        {
            Immunity.Instance.BecomeImmune();
            Character.Instance.StartCast();
            _animator.SetFloat("Speed", 0f);
            _animator.SetBool("Skill2", true);
            _castTimer.ClearTimer();
            // ClearTimer first, so a new cast restarts the 0.5 s timer even if an earlier one is
            // still running.
            _castTimer.StartTimer(0.5f, false);
        }

        private void SpawnArea(bool isCaster)
        {
            // The area comes from the LeanPool pool, so the object may be a reused instance, and
            // it is moved to the talent's position each time.
            var castArea = LeanPool.Spawn(area, null, false);
            castArea.transform.position = transform.position;
            var aoe = castArea.GetComponent<AOE>();
            // Only the caster's copy runs Init; every copy runs Cast.
            if (isCaster)
            {
                aoe.Init();
            }
            aoe.Cast();
            CastFX?.PlayFeedbacks(init);
        }

        private void SpawnGroundArea(bool isCaster)
        {
            var castArea = LeanPool.Spawn(groundArea, null, false);
            castArea.transform.position = transform.position;
            var aoe = castArea.GetComponent<AOE>();
            if (isCaster)
            {
                aoe.Init();
            }
            aoe.Cast();
        }

        private void OnCastEnd()
        {
            _animator.SetBool("Skill2", false);
            // The animation flag drops when the cast timer ends and ExitCast follows 0.5 s later,
            // so immunity lasts about 1 s from StartCast.
            Invoke("ExitCast", 0.5f);
        }

        private void ExitCast()
        {
            Character.Instance.EndCast();
            Immunity.Instance.EndImmunity();
        }

        public void Evaluate()
        {
            if (ButtonHolder.player.GetButtonDown(inputAction))
                if (!Character.Instance.casting)
                {
                    if (Swift.Instance.Paralyzed) return;
                    if (!CorgiController.Instance.State.IsGrounded) return;


                    // Mana and cooldown are both checked before anything is spent, so a failed
                    // press costs nothing.
                    if (Mana.Instance.Current >= manaCost && !_cooldown.Waiting)
                    {
                        Mana.Instance.Remove(manaCost);
                        // Cooldown reduction is divided by 1000: a 10 s cooldown with
                        // cooldownReduction 100 starts a 9 s timer (10 - 10 * 100 / 1000).
                        _cooldown.StartTimer(cooldown - (cooldown * Stats.Instance.cooldownReduction.Current / 1000f));
                        Cast();
                    }
                }
        }

        public void Proc()
        {
        }

        public override void SyncFXOnNetwork(bool isMaximized, bool facingRight)
        {
            base.SyncFXOnNetwork(isMaximized, facingRight);
            // The caster already spawned its areas in Cast, so only uninitialized copies spawn
            // them here, with isCaster false so Init is skipped.
            if(init) return;
            SpawnArea(false);
            if (isMaximized)
            {
                SpawnGroundArea(false);
            }
        }
    }
}
