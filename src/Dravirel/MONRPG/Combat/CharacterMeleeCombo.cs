/*
 * Runs a three-hit grounded melee combo for the locally owned character. Each frame ProcessAbility
 * lets an InputBuffer collect presses of actionButton; when the status and movement checks pass
 * and a charge is buffered, it enters the Attacking state, fires the Attack1–3 trigger matching
 * comboCount, advances the count and spends a charge. Messages addressed to this character's
 * NoyahID drive per-hit impulses, hit-freeze and dash cancels. AnimationWatchers and a delayed
 * recheck return the character to Idle once the animator leaves atk_1–atk_3. Any buffer clear
 * resets the combo to its first hit, and attack effects are relayed to other clients through a
 * Mirror Command and ClientRpc.
 */
#pragma warning disable 109, 114, 219, 429, 162

using MoreMountains.Feedbacks;
using Dravirel.Helpers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using Mirror;
using MoreMountains.CorgiEngine;
using Dravirel.Utils;
using Dravirel.RPG;
using Rewired;
using Dravirel.MONNetwork.Core;

namespace Dravirel.MONRPG.Combat
{
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class CharacterMeleeCombo : CharacterAbility
    {
        [HeaderAttribute("Buffer")]
        public float bufferCooldown = 0.1f;
        /// <summary>
        /// Seconds RecheckIfIsAttacking waits before confirming that the animator really left the
        /// attack states.
        /// </summary>
        public float recheckTime = 0.15f;
        /// <summary>
        /// Impulse strength per hit, indexed 0–2 by OnAttackImpulse1–3; it needs at least three
        /// entries.
        /// </summary>
        public float[] forces = new float[] { 0.25f, 0.8f, 2f };
        /// <summary>
        /// Value passed to Swift.Instance.AddStun when the first hit starts and on its impulse
        /// message.
        /// </summary>
        public float attack1Stun = 1.5f;
        /// <summary>
        /// Length in seconds of the hit-freeze started by Freeze.
        /// </summary>
        public float timing = 0.2f;

        /// <summary>
        /// Holds up to three buffered presses; its clear event resets comboCount.
        /// </summary>
        InputBuffer _buffer;
        float lastAttack;
        /// <summary>
        /// Seconds after the last press before the buffer drops its charges; read once, at
        /// Initialization.
        /// </summary>
        public float dropTime;

        /// <summary>
        /// Rewired action name polled by the buffer for attack presses.
        /// </summary>
        public string actionButton;
        Rewired.Player _input;

        /// <summary>
        /// Index of the next hit to play: 0, 1 or 2, wrapping back to 0 after the third hit.
        /// </summary>
        [HeaderAttribute("Status")]
        public int comboCount;

        [HeaderAttribute("Combo Feedbacks")]
        public MMFeedbacks OnAttack1;
        public MMFeedbacks OnAttack1Hits;
        public MMFeedbacks OnAttack2;
        public MMFeedbacks OnAttack2Hits;
        public MMFeedbacks OnAttack3;
        public MMFeedbacks OnAttack3Hits;

        /// <summary>
        /// Watchers for atk_1, atk_2 and atk_3 on the animator; they are polled in
        /// LateProcessAbility.
        /// </summary>
        AnimationWatcher[] watchers;

        [HeaderAttribute("Force")]
        PXTimer flipTimer;

        NoyahID _noyahID;
        CharacterTimerManager _timerManager;

        [HeaderAttribute("Freeze")]
        public bool freezed;
        /// <summary>
        /// Message name that starts a hit-freeze through Freeze; it is also used to unregister it
        /// in OnDestroy.
        /// </summary>
        public string trigger;

        /// <summary>
        /// Runs for `timing` seconds during a hit-freeze; ExitFreeze is hooked to both its end and
        /// its clear.
        /// </summary>
        PXTimer freezeTimer;

        /// <summary>
        /// Optional animator that receives the ExtraAtk trigger; a null value is tolerated.
        /// </summary>
        public Animator attackSpeedAnimator;

        /// <summary>
        /// Kept in a field because a lambda must be removed with the same delegate instance it was
        /// added with.
        /// </summary>
        MessageHandler _onStartDash;

        #region Initialization

        protected override void Initialization()
        {
            base.Initialization();
            _input = ReInput.players.GetPlayer(0);
            // The buffer reads the same player-0 input and is capped at three charges, one per
            // combo hit.
            _buffer = new InputBuffer(dropTime, _input, actionButton, 3);
            _buffer.OnClearBuffer += ResetCombo;
            _noyahID = GetComponent<NoyahID>();
            _timerManager = GetComponent<CharacterTimerManager>();
            // atk_1 entry zeroes horizontal force and adds stun. Leaving any attack state runs
            // OnExitAtk.
            watchers = new AnimationWatcher[]
            {
                new AnimationWatcher(_animator, "atk_1", OnEnterAtk1, OnExitAtk),
                new AnimationWatcher(_animator, "atk_2", null, OnExitAtk),
                new AnimationWatcher(_animator, "atk_3", null, OnExitAtk)
            };

            // Every listener is keyed by this character's NoyahID, so only messages for this
            // character reach it.
            MessageDispatcher.AddListener("MeleeCombo1Impulse", _noyahID.GetID(), OnAttackImpulse1);
            MessageDispatcher.AddListener("MeleeCombo2Impulse", _noyahID.GetID(), OnAttackImpulse2);
            MessageDispatcher.AddListener("MeleeCombo3Impulse", _noyahID.GetID(), OnAttackImpulse3);
            // A dash cancels the combo: clearing the buffer resets comboCount, and pending attack
            // triggers are reset so a queued hit doesn't play after the dash.
            _onStartDash = message =>
            {
                _buffer.ClearBuffer();
                _animator.ResetTrigger("Attack1");
                _animator.ResetTrigger("Attack2");
                _animator.ResetTrigger("Attack3");
            };
            MessageDispatcher.AddListener("StartDash", _noyahID.GetID(), _onStartDash);

            MessageDispatcher.AddListener(trigger, _noyahID.GetID(), Freeze);

            freezeTimer = new PXTimer();
            flipTimer = new PXTimer();
        }

        void OnDestroy()
        {
            // Compared by reference: the NoyahID may be destroyed before this component, and its id
            // is still readable then.
            if (ReferenceEquals(_noyahID, null))
                return;

            MessageDispatcher.RemoveListener("MeleeCombo1Impulse", _noyahID.GetID(), OnAttackImpulse1);
            MessageDispatcher.RemoveListener("MeleeCombo2Impulse", _noyahID.GetID(), OnAttackImpulse2);
            MessageDispatcher.RemoveListener("MeleeCombo3Impulse", _noyahID.GetID(), OnAttackImpulse3);
            if (_onStartDash != null)
                MessageDispatcher.RemoveListener("StartDash", _noyahID.GetID(), _onStartDash);
            MessageDispatcher.RemoveListener(trigger, _noyahID.GetID(), Freeze);
        }

        #endregion

        #region Animation Events

        /// <summary>
        /// Pauses the animator and keeps the buffer from timing out for `timing` seconds. Repeated
        /// messages while frozen don't restart the freeze.
        /// </summary>
        void Freeze(IMessage message)
        {
            if (!hasAuthority)
            {
                return;
            }

            if (!freezed)
            {
                freezeTimer.StartTimer(timing);
                // Subscribed at each freeze and removed in ExitFreeze, so the handler is attached
                // once per freeze.
                freezeTimer.OnTimerEnd += ExitFreeze;
                freezeTimer.OnTimerClear += ExitFreeze;
                _buffer.Freeze();
                freezed = true;
                _animator.speed = 0;
            }
        }

        void ExitFreeze()
        {
            if (!hasAuthority)
            {
                return;
            }

            if (freezed)
            {
                freezeTimer.OnTimerEnd -= ExitFreeze;
                freezeTimer.OnTimerClear -= ExitFreeze;
                freezed = false;
                _buffer.Unfreeze();
                // Speed returns to 1, not to the attack-speed value set in EnterAttackState.
                _animator.speed = 1;
            }
        }

        void OnEnterAtk1()
        {
            if (!hasAuthority)
            {
                return;
            }

            _controller.SetHorizontalForce(0);
            Swift.Instance.AddStun(attack1Stun);
        }

        void OnExitAtk()
        {
            if (!hasAuthority)
            {
                return;
            }

            _controller.SetHorizontalForce(0);

            // Animator speed is only reset while the character is still in the Attacking state.
            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
            {
                return;
            }

            _animator.speed = 1;
        }

        /// <summary>
        /// Impulse for hit one, sent as a message: an active dash cooldown or a non-attacking state
        /// zeroes force instead. Otherwise it pushes the character along the raw horizontal input.
        /// </summary>
        void OnAttackImpulse1(IMessage message)
        {
            if (CharacterHorizontalMovement.Instance._attackDashCooldown.Waiting)
            {
                _controller.SetHorizontalForce(0);
                return;
            }

            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
            {
                CorgiController.Instance.SetHorizontalForce(0);
                return;
            }

            float horizontalDirection = _input.GetAxisRaw("Horizontal");
            // Mathf.Sign returns 1 for 0, but the Abs check below skips the push when there is no
            // input; an axis of -0.6 gives -1 times forces[0] = -0.25.
            int horizontalSign = (int)Mathf.Sign(horizontalDirection);


            Swift.Instance.AddStun(attack1Stun);

            if (Mathf.Abs(horizontalDirection) > 0 && !CharacterHorizontalMovement.Instance._airAttackDelay.Waiting)
            {
                _controller.AddHorizontalForce(forces[0] * horizontalSign);
            }
        }

        void OnAttackImpulse2(IMessage message)
        {
            if (CharacterHorizontalMovement.Instance._attackDashCooldown.Waiting)
            {
                _controller.SetHorizontalForce(0);
                return;
            }

            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
            {
                CorgiController.Instance.SetHorizontalForce(0);
                return;
            }

            float horizontalDirection = _input.GetAxisRaw("Horizontal");
            int horizontalSign = (int)Mathf.Sign(horizontalDirection);

            if (Mathf.Abs(horizontalDirection) > 0 && !CharacterHorizontalMovement.Instance._airAttackDelay.Waiting)
            {
                // For example, an axis of 0.3 gives sign 1 and adds forces[1] = 0.8.
                _controller.AddHorizontalForce(forces[1] * horizontalSign);
            }
        }

        void OnAttackImpulse3(IMessage message)
        {
            if (CharacterHorizontalMovement.Instance._attackDashCooldown.Waiting)
            {
                _controller.SetHorizontalForce(0);
                return;
            }

            if (_character.MovementState.CurrentState != CharacterStates.MovementStates.Attacking)
            {
                CorgiController.Instance.SetHorizontalForce(0);
                return;
            }

            float horizontalDirection = _input.GetAxisRaw("Horizontal");
            int horizontalSign = (int)Mathf.Sign(horizontalDirection);

            if (Mathf.Abs(horizontalDirection) > 0 && !CharacterHorizontalMovement.Instance._airAttackDelay.Waiting)
            {
                _controller.AddHorizontalForce(forces[2] * horizontalSign);
            }
        }

        #endregion

        #region Process

        /// <summary>
        /// Runs only for the owning client. The timers are evaluated before the attack check so
        /// flipTimer.Waiting reflects this frame.
        /// </summary>
        public override void ProcessAbility()
        {
            if (!hasAuthority)
            {
                return;
            }

            base.ProcessAbility();

            freezeTimer.Evaluate();
            flipTimer.Evaluate();

            CheckIfIsAttacking();

            // The buffer is read before the gate, so a press in this frame can start an attack
            // right away.
            _buffer.Buffer();

            // Attacks start only when the character is grounded, free to act, past the
            // ground-melee timer and not climbing, clinging, jumping, dashing, crouching or
            // crawling.
            if (!_character.casting && !Swift.Instance.Paralyzed && !_character.stunned && !_timerManager.GroundMeleeTimer.Waiting && AbilityPermitted && _controller.State.IsGrounded && _character.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.Jumping && _character.MovementState.CurrentState != CharacterStates.MovementStates.DoubleJumping && _character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.Crouching && _character.MovementState.CurrentState != CharacterStates.MovementStates.Crawling
                && !CharacterHorizontalMovement.Instance._airAttackDelay.Waiting)
            {
                // With bufferCooldown 0.1, an attack at t=1.00 blocks the next until after t=1.10;
                // a freeze also blocks it.
                if (_buffer.HasAction && Time.time > lastAttack + bufferCooldown && !freezed)
                {
                    lastAttack = Time.time;
                    EnterAttackState();
                    // The animation is picked from comboCount before IncrementComboCount advances
                    // it.
                    PlayAttackAnimation();
                    IncrementComboCount();
                    _buffer.ConsumeCharge();
                }
            }
            else
            {
                // While attacking is not allowed the buffer is emptied every frame, which also
                // resets the combo to hit one.
                _buffer.ClearBuffer();
            }

            // For 0.25 s after an attack starts, the facing keeps following the horizontal input.
            if (flipTimer.Waiting && _character.MovementState.CurrentState == CharacterStates.MovementStates.Attacking)
            {
                AttackFlip();
            }

            // Pending attack triggers are cancelled while casting so they don't play once casting
            // ends.
            if (_character.casting)
            {
                _animator.ResetTrigger("Attack1");
                _animator.ResetTrigger("Attack2");
                _animator.ResetTrigger("Attack3");
            }

            if (CharacterHorizontalMovement.Instance._attackDashCooldown.Waiting && CorgiController.Instance.State.IsGrounded)
            {
                _controller.SetHorizontalForce(0);
            }
        }

        public override void LateProcessAbility()
        {
            if (!hasAuthority)
            {
                return;
            }

            base.LateProcessAbility();

            // The watchers run after ProcessAbility, so they see the animator state after this
            // frame's triggers.
            foreach (AnimationWatcher watcher in watchers)
            {
                watcher.Watch();
            }
        }

        /// <summary>
        /// Cycles 0 → 1 → 2 → 0: after the third hit (count 2) the count becomes 3, which wraps to
        /// 0.
        /// </summary>
        void IncrementComboCount()
        {
            comboCount += 1;

            if (comboCount > 2)
            {
                comboCount = 0;
            }
        }

        void ResetCombo()
        {
            comboCount = 0;
        }

        #endregion

        #region Attack Action

        /// <summary>
        /// Left empty: attack input is read through the InputBuffer in ProcessAbility.
        /// </summary>
        protected override void HandleInput() { }

        void PlayAttackAnimation()
        {
            switch (comboCount)
            {
                case 0:
                    _animator.SetTrigger("Attack1");
                    PlayAttackFX(comboCount);
                    break;

                case 1:
                    _animator.SetTrigger("Attack2");
                    PlayAttackFX(comboCount);
                    break;

                case 2:
                    _animator.SetTrigger("Attack3");
                    PlayAttackFX(comboCount);
                    break;
            }

            // Restarting the invoke leaves one pending extra-attack check, 0.2 s after the latest
            // hit.
            CancelInvoke("ShowExtraAttackAnimation");
            Invoke("ShowExtraAttackAnimation", 0.2f);
        }

        void AllowToMove()
        {
            CharacterHorizontalMovement.Instance.DissalowedToMove = false;
        }

        void ShowExtraAttackAnimation()
        {
            // The trigger is set only when PXDice.GiveMe returns true for attackSpeed / 4; an
            // attackSpeed of 120 passes 30.
            if (PXDice.GiveMe(Stats.Instance.attackSpeed.Current / 4f))
            {
                attackSpeedAnimator?.SetTrigger("ExtraAtk");
            }

        }

        #endregion

        #region FSM

        /// <summary>
        /// Restarts the after-attack timer even when a dash cooldown makes it return early. In that
        /// case the state is not changed to Attacking, though the caller still plays the trigger.
        /// </summary>
        void EnterAttackState()
        {
            CharacterHorizontalMovement.Instance._afterAttackTimer.ClearTimer();
            CharacterHorizontalMovement.Instance._afterAttackTimer.StartTimer(0.25f);

            if (CharacterHorizontalMovement.Instance._attackDashCooldown.Waiting)
            {
                _controller.SetHorizontalForce(0);
                return;
            }

            flipTimer.StartTimer(0.25f);

            // Stopped by name, which works because the coroutine is started by name; a new hit
            // cancels a pending exit from the attack state.
            StopCoroutine("RecheckIfIsAttacking");
            _animator.SetFloat("Speed", 0);
            // Attack speed is read as a percentage: 120 sets an animator speed of 1.2.
            _animator.speed = Stats.Instance.attackSpeed.Current / 100f;
            ApplyAttackImpulse();

            _character.MovementState.ChangeState(CharacterStates.MovementStates.Attacking);

            // Broadcast without a target id, so every StopGather listener receives it.
            MessageDispatcher.SendMessage("StopGather");
        }


        void ApplyAttackImpulse()
        {
            AttackFlip();
        }

        void AttackFlip()
        {
            if (_input.GetAxisRaw("Horizontal") > 0)
            {
                _character.Face(Character.FacingDirections.Right);
            }
            else if (_input.GetAxisRaw("Horizontal") < 0)
            {
                _character.Face(Character.FacingDirections.Left);
            }
        }

        /// <summary>
        /// Called each frame while attacking. It doesn't exit at once, because the animator can
        /// briefly be outside the atk states during a transition.
        /// </summary>
        void CheckIfIsAttacking()
        {
            if (_character.MovementState.CurrentState == CharacterStates.MovementStates.Attacking)
            {
                if (IsAnimatorNotAttacking())
                {
                    StartCoroutine("RecheckIfIsAttacking");
                }
            }
        }

        /// <summary>
        /// Exits only if the animator is still outside atk_1–atk_3 after recheckTime (0.15 s).
        /// </summary>
        IEnumerator RecheckIfIsAttacking()
        {
            yield return new WaitForSeconds(recheckTime);
            // we check again if we are not still attacking
            if (IsAnimatorNotAttacking())
            {
                ExitAttackState();
            }
        }

        bool IsAnimatorNotAttacking()
        {
            // Checks layer 0 only, by state name.
            AnimatorStateInfo state = _character._animator.GetCurrentAnimatorStateInfo(0);
            bool inAttackState = state.IsName("atk_1") || state.IsName("atk_2") || state.IsName("atk_3");
            return !inAttackState;
        }

        void ExitAttackState()
        {
            // While casting, the Attacking movement state is kept.
            if (_character.casting)
            {
                return;
            }

            CorgiController.Instance.SetHorizontalForce(0);
            _character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        }

        #endregion

        #region FX

        /// <summary>
        /// Plays the effect locally as owner, then asks the server to relay it to the other
        /// clients.
        /// </summary>
        void PlayAttackFX(int attackIndex)
        {
            PlayOnAttackFX(attackIndex, true);
            CmdPlayOnAttackFX(attackIndex);
        }

        void PlayOnAttackFX(int attackIndex, bool isOwner)
        {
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
            // The owner has already played the effect in PlayAttackFX, so it skips the relayed
            // call to avoid a double play.
            if (hasAuthority)
            {
                return;
            }

            PlayOnAttackFX(attackIndex, false);
        }

        #endregion

        public override void UpdateAnimator() { }
    }


    #region Input Buffer

    public class InputBuffer
    {
        public delegate void ClearBufferDelegate();

        public event ClearBufferDelegate OnClearBuffer;

        float _dropTime;
        Rewired.Player _input;
        public string buttonName;

        public bool locked;

        public int maxCharges;
        public int currentCharges;

        public bool HasAction { get { return currentCharges > 0; } set { return; } }

        public bool freezed;

        float lastActionTime;

        public InputBuffer(float dropTime, Rewired.Player input, string buttonName, int maxCharges)
        {
            this._dropTime = dropTime;
            this._input = input;
            this.buttonName = buttonName;
            this.maxCharges = maxCharges;
            currentCharges = maxCharges;
        }

        public void Buffer()
        {
            if (locked)
            {
                ClearBuffer();
                return;
            }

            if (_input.GetButtonDown(buttonName))
            {
                currentCharges += 1;
                currentCharges = Mathf.Clamp(currentCharges, 0, maxCharges);
                lastActionTime = Time.time;
            }

            if (lastActionTime + _dropTime < Time.time && !freezed)
            {
                ClearBuffer();
            }
        }

        public void ConsumeCharge()
        {
            currentCharges -= 1;
            currentCharges = Mathf.Clamp(currentCharges, 0, maxCharges);
        }

        public void ClearBuffer()
        {
            currentCharges = 0;
            lastActionTime = 0f;

            OnClearBuffer?.Invoke();
        }

        public void Lock()
        {
            locked = true;
        }

        public void Unlock()
        {
            locked = false;
        }

        public void Freeze()
        {
            freezed = true;
        }

        public void Unfreeze()
        {
            freezed = false;
        }
    }

    #endregion
}
