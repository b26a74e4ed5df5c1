/*
 * Runs a three-step networked lance melee combo for a Corgi Engine character. Each frame on the
 * authoritative client, ProcessAbility checks a list of grounded and movement conditions. A
 * released Attack button advances comboCount through 0, 1, 2 and consumes an InputBuffer charge,
 * and failing the conditions clears the buffer, whose clear event resets the combo. Other code
 * calls PlayAttackAnimation and EnterAttackState, which fire the animator trigger, play feedbacks
 * locally and relay them over Mirror, switch to Attacking and schedule a return to Idle. Message
 * listeners keyed by the character's NoyahID id add per-hit horizontal pushes and clear the buffer
 * on dash.
 */
using System.Collections;
using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using com.ootii.Messages;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Rewired;
using UnityEngine;

namespace Dravirel.MONRPG.Combat
{
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class CharacterLanceCombo : CharacterAbility
    {
        [Header("Buffer")]
        public float bufferCooldown = 0.1f;

        /// <summary>
        /// Built in Initialization from dropTime, player 0's input and actionButton; ResetCombo is
        /// subscribed to its clear event.
        /// </summary>
        InputBuffer _buffer;
        float lastAttack = 0f;
        public float dropTime;
        /// <summary>
        /// Seconds after EnterAttackState before RecheckIfIsAttacking returns the character to
        /// Idle, unless another attack restarts the countdown.
        /// </summary>
        public float recheckTime = 0.3f;
        public string actionButton;
        private Player _input;
        [Header("Freeze")]
        public float timing = 0.2f;

        [Header("Status")]
        public int comboCount;

        [Header("Combo Feedbacks")]
        public MMFeedbacks OnAttack1;
        public MMFeedbacks OnAttack1Hits;
        public MMFeedbacks OnAttack2;
        public MMFeedbacks OnAttack2Hits;
        public MMFeedbacks OnAttack3;
        public MMFeedbacks OnAttack3Hits;
        AnimationWatcher[] watchers;

        [Header("Force")]
        public float[] forces = new float[] { 0.25f, 0.8f, 2f };
        /// <summary>
        /// Started for 0.25 seconds on each attack entry; while it runs, ProcessAbility keeps
        /// re-reading the stick so the character can turn during the attack's start.
        /// </summary>
        private PXTimer flipTimer;

        NoyahID _noyahID;

        protected CharacterTimerManager _timerManager;

        CharacterHold _hold;

        MessageHandler _onStartDash;

        protected override void Initialization()
        {
            base.Initialization();
            _hold = GetComponent<CharacterHold>();
            _input = ReInput.players.GetPlayer(0);
            // dropTime and actionButton must already be set in the inspector, since the buffer is
            // built from them here.
            _buffer = new InputBuffer(dropTime, _input, actionButton, 3);
            _buffer.OnClearBuffer += ResetCombo;

            _noyahID = GetComponent<NoyahID>();
            _timerManager = GetComponent<CharacterTimerManager>();

            // All three attack states zero horizontal force on exit; only atk_1 also zeroes it on
            // entry.
            watchers = new AnimationWatcher[]
            {
                new AnimationWatcher(_animator, "atk_1", OnEnterAtk1, OnExitAtk),
                new AnimationWatcher(_animator, "atk_2", null, OnExitAtk),
                new AnimationWatcher(_animator, "atk_3", null, OnExitAtk)
            };

            MessageDispatcher.AddListener("StopLanceAttack", RHandler);

            // Registered under this character's id so only impulse messages addressed to it are
            // handled.
            MessageDispatcher.AddListener("MeleeCombo1Impulse", _noyahID.GetID(), OnAttackImpulse1);
            MessageDispatcher.AddListener("MeleeCombo2Impulse", _noyahID.GetID(), OnAttackImpulse2);
            MessageDispatcher.AddListener("MeleeCombo3Impulse", _noyahID.GetID(), OnAttackImpulse3);
            // Kept in a field so OnDestroy can remove this same delegate instance; a new lambda
            // written there would not match the registered one.
            _onStartDash = (m) => 
            {
                _buffer.ClearBuffer();
                _animator.ResetTrigger("Attack1");
            };
            MessageDispatcher.AddListener("StartDash", _noyahID.GetID(), _onStartDash);

            flipTimer = new PXTimer();
        }


        void OnDestroy()
        {
            // Compared by reference: the NoyahID may be destroyed before this component, and its id
            // is still readable then.
            if (ReferenceEquals(_noyahID, null))
                return;

            MessageDispatcher.RemoveListener("StopLanceAttack", RHandler);
            MessageDispatcher.RemoveListener("MeleeCombo1Impulse", _noyahID.GetID(), OnAttackImpulse1);
            MessageDispatcher.RemoveListener("MeleeCombo2Impulse", _noyahID.GetID(), OnAttackImpulse2);
            MessageDispatcher.RemoveListener("MeleeCombo3Impulse", _noyahID.GetID(), OnAttackImpulse3);
            if (_onStartDash != null)
                MessageDispatcher.RemoveListener("StartDash", _noyahID.GetID(), _onStartDash);
        }

        void RHandler(IMessage rmessage)
        {
            StopAttackNow();
        }

        void Freeze(IMessage message)
        {
            if (!hasAuthority)
                return;
        }

        void ExitFreeze()
        {
            if (!hasAuthority)
                return;

            _buffer.Unfreeze();
            _animator.speed = 1f;
        }

        void OnEnterAtk1()
        {
            if (!hasAuthority)
                return;

            // Skipped when no longer Attacking, so an interrupted attack does not cancel movement
            // the character has since started.
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
                return;

            _controller.SetHorizontalForce(0f);
        }

        void OnExitAtk()
        {
            if (!hasAuthority)
                return;

            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
                return;
            _controller.SetHorizontalForce(0f);
            _animator.speed = 1f;
        }

        void OnAttackImpulse1(IMessage message)
        {
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
                return;

            float inputValue = _input.GetAxisRaw("Horizontal");
            // Mathf.Sign returns 1 for 0, so without the magnitude check below a centred stick
            // would still push right.
            int flipDir = (int)Mathf.Sign(inputValue);

            if (Mathf.Abs(inputValue) > 0)
                _controller.AddHorizontalForce(forces[0] * flipDir);
        }

        void OnAttackImpulse2(IMessage message)
        {
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
                return;

            float inputValue = _input.GetAxisRaw("Horizontal");
            int flipDir = (int)Mathf.Sign(inputValue);

            if (Mathf.Abs(inputValue) > 0)
                _controller.AddHorizontalForce(forces[1] * flipDir);
        }


        void OnAttackImpulse3(IMessage message)
        {
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
                return;

            float inputValue = _input.GetAxisRaw("Horizontal");
            int flipDir = (int)Mathf.Sign(inputValue);

            if (Mathf.Abs(inputValue) > 0)
                _controller.AddHorizontalForce(forces[2] * flipDir);
        }

        public override void ProcessAbility()
        {
            if (!hasAuthority)
                return;
            // Remote copies return before this point, so they never read local input or touch the
            // buffer.
            base.ProcessAbility();
            flipTimer.Evaluate();

            _buffer.Buffer();

            // An attack counts only while grounded and outside every listed movement state; any
            // other case empties the buffer, which through its clear event also sets comboCount
            // back to 0.
            if (!_character.casting && !Swift.Instance.Paralyzed && !_character.stunned && !_timerManager.GroundMeleeTimer.Waiting && AbilityPermitted && _controller.State.IsGrounded
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.Jumping
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.DoubleJumping
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.Crouching
                    && _character.MovementState.CurrentState != CharacterStates.MovementStates.Crawling)
            {
                // Triggers on release rather than press, and only once the hold ability's shoot
                // cooldown has finished.
                if (_input.GetButtonUp("Attack") && !_hold._shootCooldown.Waiting)
                {
                    lastAttack = Time.time;
                    IncrementComboCount();
                    _buffer.ConsumeCharge();
                }
            }
            else
            {
                _buffer.ClearBuffer();
            }

            // Refacing needs both the 0.25 second window and an Attacking state, so a cancelled
            // attack stops turning the character.
            if (flipTimer.Waiting && _character.MovementState.CurrentState == CharacterStates.MovementStates.Attacking)
                AttackFlip();

            if (_character.casting)
            {
                // Drops a pending attack trigger so it cannot fire once the cast ends.
                _animator.ResetTrigger("Attack1");
            }

        }

        public override void LateProcessAbility()
        {
            if (!hasAuthority)
                return;
            base.LateProcessAbility();

            // Watchers run in the late pass so they see the animator state after this frame's
            // updates.
            foreach (AnimationWatcher watcher in watchers)
            {
                watcher.Watch();
            }
        }

        void IncrementComboCount()
        {
            // Wraps after the third step: 2 becomes 3, which is reset to 0.
            comboCount++;
            if (comboCount > 2)
            {
                comboCount = 0;
            }
        }

        void ResetCombo()
        {
            comboCount = 0;
        }

        public void PlayAttackAnimation()
        {
            _animator.SetTrigger("Attack1");
            // Uses comboCount as it stands at the call, so the feedback follows whatever step
            // ProcessAbility last set.
            PlayAttackFX(comboCount);
        }

        public void EnterAttackState()
        {
            // Stopping by name before starting restarts the recheckTime countdown, so a chained
            // attack is not ended by the previous attack's timer; both calls must keep using the
            // string form to match.
            flipTimer.StartTimer(0.25f);
            StopCoroutine("RecheckIfIsAttacking");
            StartCoroutine("RecheckIfIsAttacking");
            _animator.SetFloat("Speed", 0f);
            // attackSpeed is read as a percentage, so a value of 120 plays the attack animations
            // at 1.2 times normal speed.
            _animator.speed = Stats.Instance.attackSpeed.Current / 100f;
            ApplyAttackImpulse();

            _character.MovementState.ChangeState(CharacterStates.MovementStates.Attacking);
        }

        public void StopAttackNow()
        {
            // Acts only in Attacking or AirAttacking, and cancels the pending recheck so it cannot
            // change state again afterwards.
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Attacking || _character.MovementState.CurrentState == CharacterStates.MovementStates.AirAttacking)
            {
                StopCoroutine("RecheckIfIsAttacking");
                _character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
                _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
            }
        }

        void ApplyAttackImpulse()
        {
            AttackFlip();
        }

        void AttackFlip()
        {
            // A centred stick leaves the current facing unchanged.
            if (_input.GetAxisRaw("Horizontal") > 0)
                _character.Face(Character.FacingDirections.Right);
            else if (_input.GetAxisRaw("Horizontal") < 0)
                _character.Face(Character.FacingDirections.Left);
        }

        IEnumerator RecheckIfIsAttacking()
        {
            yield return new WaitForSeconds(recheckTime);
            ExitAttackState();
        }

        void ExitAttackState()
        {
            // While casting, the state is left as it is.
            if (_character.casting)
                return;

            _character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        }


        void PlayAttackFX(int attackIndex)
        {
            // The owner plays the feedbacks at once with isOwner true, then asks the server to
            // relay the step to the other clients.
            PlayOnAttackFX(attackIndex, true);
            CmdPlayOnAttackFX(attackIndex);
        }


        void PlayOnAttackFX(int attackIndex, bool isOwner)
        {
            // Indices outside 0..2 play nothing, and a missing feedback reference is skipped.
            switch (attackIndex)
            {
                case 0:
                    OnAttack1?.PlayFeedbacks(isOwner);
                    break;
                case 1:
                    OnAttack2?.PlayFeedbacks(isOwner);
                    break;
                case 2:
                    OnAttack3?.PlayFeedbacks(isOwner);
                    break;
            }

        }

        [Command]
        public void CmdPlayOnAttackFX(int attackIndex)
        {
            RpcPlayOnAttackFx(attackIndex);
        }

        [ClientRpc]
        public void RpcPlayOnAttackFx(int attackIndex)
        {
            // The owner ignores the relay because it already played these feedbacks locally.
            if (hasAuthority) return;
            PlayOnAttackFX(attackIndex, false);
        }


        /// <summary>
        /// Left empty so the base class's input handling does not run; input is read in
        /// ProcessAbility instead.
        /// </summary>
        protected override void HandleInput()
        {

        }

        public override void UpdateAnimator()
        {

        }
    }
}
