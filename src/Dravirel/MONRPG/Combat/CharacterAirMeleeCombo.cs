/*
 * Fires alternating airborne attacks from an InputBuffer action: when airborne, permitted, not
 * casting or stunned, and not on a ladder or wall, dashing, crouching or crawling, a stored action
 * fires an attack once bufferCooldown has passed. Each attack restarts a 0.25 s air-attack delay
 * on the shared CharacterHorizontalMovement instance, restarts the ground melee timer, enters
 * AirAttacking and sends "OnStartAirAttacking" and "StopGather". It then sets the "Attack1" or
 * "Attack2" trigger by combo count, plays the matching feedback locally and through a Mirror
 * Command and ClientRpc, and consumes a buffer charge. After recheckTime the horizontal force is
 * zeroed and the state drops to Idle or Falling. Failing the gate clears the buffer, which resets
 * the combo.
 */
using System.Collections;
using com.ootii.Messages;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Mirror;
using MoreMountains.InventoryEngine;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Dravirel.MONRPG.Combat
{
    using Time = UnityEngine.Time;
    public class CharacterAirMeleeCombo : CharacterAbility
    {
        #region FIELDS

        /// <summary>
        /// Set in Initialization, so it points at the last instance initialized.
        /// </summary>
        public static CharacterAirMeleeCombo instance;

        private InputBuffer _buffer;
        private float lastAttack;

 

        [Header("Buffer")]
        public float bufferCooldown = 0.1f;
        public float recheckTime = 0.15f;
        public float dropTime;
        public string actionButton;
        private Player _input;
        
        [Header("Status")]
        public int comboCount = 0;

        [Header("Combo Feedbacks")]
        public MMFeedbacks OnAttack1;
        public MMFeedbacks OnAttack1Hits;
        public MMFeedbacks OnAttack2;
        public MMFeedbacks OnAttack2Hits;
        private NoyahID _noyahId;
        private CharacterTimerManager _timerManager;

        #endregion

        #region METHODS

        protected override void Initialization()
        {
            instance = this;
            base.Initialization();
            _input = ReInput.players.GetPlayer(0);
            _buffer = new InputBuffer(dropTime, _input, actionButton, 2);
            _buffer.OnClearBuffer += ResetCombo;
            _noyahId = GetComponent<NoyahID>();
            _timerManager = GetComponent<CharacterTimerManager>();
        }

        /// <summary>
        /// Returns one line per gate condition used by ProcessAbility, each ending in a newline,
        /// for on-screen inspection.
        /// </summary>
        public string GetDebugString()
        {
            return $"IsCasting: {_character.casting}\n" +
                   $"Permitted: {AbilityPermitted}\n" +
                   $"Grounded: {_controller.State.IsGrounded}\n" +
                   $"LadderClimbing: {_character.MovementState.CurrentState == CharacterStates.MovementStates.LadderClimbing}\n" +
                   $"WallClinging: {_character.MovementState.CurrentState == CharacterStates.MovementStates.WallClinging}\n" +
                   $"WallJumping: {_character.MovementState.CurrentState == CharacterStates.MovementStates.WallJumping}\n" +
                   $"Dashing: {_character.MovementState.CurrentState == CharacterStates.MovementStates.Dashing}\n" +
                   $"Crouching: {_character.MovementState.CurrentState == CharacterStates.MovementStates.Crouching}\n" +
                   $"Crawling: {_character.MovementState.CurrentState == CharacterStates.MovementStates.Crawling}\n";
        }

        public override void ProcessAbility()
        {
            if (!hasAuthority) return;
            base.ProcessAbility();
            _buffer.Buffer();

            // Unlike the lance combo, WallJumping is not excluded here, so a wall jump can be
            // attacked out of.
            if (!_character.casting &&
                !_character.stunned &&
                AbilityPermitted &&
                !_controller.State.IsGrounded &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Crouching &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Crawling
               )
            {
                // Uses the buffered action, so a press made shortly before the gate opens can
                // still fire, subject to the buffer's dropTime.
                if (_buffer.HasAction && Time.time > lastAttack + bufferCooldown)
                {
                    lastAttack = Time.time;
                    EnterAttackState();
                    // The animation is chosen before the count advances: the first attack plays
                    // Attack1 with effect 0 and the count becomes 1, then the next plays Attack2
                    // with effect 1 and the count wraps to 0.
                    PlayAttackAnimation();
                    IncrementComboCount();
                    _buffer.ConsumeCharge();
                }
            }
            else
            {
                // Clearing also sets comboCount to 0 through the OnClearBuffer subscription, so
                // the next attack opens with Attack1.
                _buffer.ClearBuffer();
            }

            if (_character.casting)
            {
                // Drops any pending attack triggers while casting so they cannot play once the
                // cast ends.
                _animator.ResetTrigger("Attack1");
                _animator.ResetTrigger("Attack2");
            }
        }

        private void IncrementComboCount()
        {
            comboCount++;
            if (comboCount > 1)
            {
                comboCount = 0;
            }
        }

        private void ResetCombo()
        {
            comboCount = 0;
        }

        private void PlayAttackAnimation()
        {
            // Only 0 and 1 occur, because IncrementComboCount wraps at 2 and ResetCombo sets 0.
            switch(comboCount)
            {
                case 0:
                    _animator.SetTrigger("Attack1");
                    PlayAttackFX(comboCount);
                    break;
                case 1:
                    _animator.SetTrigger("Attack2");
                    PlayAttackFX(comboCount);
                    break;
            }
        }

        private void EnterAttackState()
        {
            // Clearing before starting restarts the 0.25 s window on each attack instead of
            // letting an older one finish.
            CharacterHorizontalMovement.Instance._airAttackDelay.ClearTimer();
            CharacterHorizontalMovement.Instance._airAttackDelay.StartTimer(0.25f);
            StopCoroutine("RecheckIfIsAttacking");
            // Restarting the coroutine means the exit comes recheckTime after the latest attack.
            StartCoroutine("RecheckIfIsAttacking");
            _timerManager.GroundMeleeTimer.ClearTimer();
            _timerManager.GroundMeleeTimer.StartTimer();
            AttackFlip();
            _character.MovementState.ChangeState(CharacterStates.MovementStates.AirAttacking);
            MessageDispatcher.SendMessage(gameObject, _noyahId.GetID(), "OnStartAirAttacking");
            // Sent without a sender object, unlike the start and end messages.
            MessageDispatcher.SendMessage("StopGather");
        }


        private void AttackFlip()
        {
            // Faces the held horizontal direction; an axis of exactly 0 keeps the current facing.
            if (_input.GetAxisRaw("Horizontal") > 0)
            {
                _character.Face(MoreMountains.CorgiEngine.Character.FacingDirections.Right);
            }
            else if (_input.GetAxisRaw("Horizontal") < 0)
            {
                _character.Face(MoreMountains.CorgiEngine.Character.FacingDirections.Left);
            }
        }

        private IEnumerator RecheckIfIsAttacking()
        {
            yield return new WaitForSeconds(recheckTime);
            ExitAttackState();
        }

        private void ExitAttackState()
        {
            // Zeroes horizontal force on exit, then chooses Idle if grounded and Falling
            // otherwise.
            _controller.SetHorizontalForce(0);
            if (_controller.State.IsGrounded)
            {
                _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
            }
            else
            {
                _character.MovementState.ChangeState(CharacterStates.MovementStates.Falling);
            }

            MessageDispatcher.SendMessage(gameObject, _noyahId.GetID(), "OnEndAirAttacking");
        }

        private void PlayAttackFX(int attackIndex)
        {
            // Plays locally as owner first, then asks the server to relay the effect to the other
            // clients.
            PlayOnAttackFX(attackIndex, true);
            CmdPlayOnAttackFX(attackIndex);
        }

        private void PlayOnAttackFX(int attackIndex, bool isOwner)
        {
            // Index 0 plays OnAttack1 and 1 plays OnAttack2; unassigned feedbacks are skipped by
            // the null check.
            switch (attackIndex)
            {
                case 0:
                    OnAttack1?.PlayFeedbacks(isOwner);
                    break;
                case 1:
                    OnAttack2?.PlayFeedbacks(isOwner);
                    break;
            }
        }

        [Command]
        public void CmdPlayOnAttackFX(int attackIndex)
        {
            // Runs on the server and forwards the index to every client.
            RpcPlayOnAttackFx(attackIndex);
        }

        [ClientRpc]
        public void RpcPlayOnAttackFx(int attackIndex)
        {
            // The authority client already played the effect locally, so only the other clients
            // play it here.
            if (hasAuthority) return;
            PlayOnAttackFX(attackIndex, false);
        }

        #endregion
    }
}
