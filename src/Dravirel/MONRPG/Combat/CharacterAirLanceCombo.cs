/*
 * Fires an airborne attack when the first Rewired player releases "Attack" while the character is
 * airborne, permitted, not casting or stunned, and not on a ladder or wall, dashing, crouching or
 * crawling. Each attack enters AirAttacking, restarts the ground melee timer, sends
 * "OnStartAirAttacking", sets the "Attack1" trigger, advances the combo count and consumes a
 * buffer charge. After recheckTime a coroutine drops the character to Idle or Falling and sends
 * "OnEndAirAttacking". When the gate fails, the buffer is cleared, and its OnClearBuffer event
 * resets the combo. The feedback methods relay through a Mirror Command and ClientRpc so other
 * clients also play the effects.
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
    public class CharacterAirLanceCombo : CharacterAbility
    {
        #region FIELDS

        private InputBuffer _buffer;
        /// <summary>
        /// Time of the last attack; with bufferCooldown 0.1, an attack at 3.00 blocks the next
        /// until Time.time passes 3.10.
        /// </summary>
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
        private CharacterHold _hold;

        #endregion

        #region METHODS

        protected override void Initialization()
        {
            base.Initialization();
            _hold = GetComponent<CharacterHold>();
            _input = ReInput.players.GetPlayer(0);
            // The buffer is built once from the inspector values, so changes to dropTime or
            // actionButton after initialization do not reach it.
            _buffer = new InputBuffer(dropTime, _input, actionButton, 2);
            _buffer.OnClearBuffer += ResetCombo;
            _noyahId = GetComponent<NoyahID>();
            _timerManager = GetComponent<CharacterTimerManager>();
        }

        public override void ProcessAbility()
        {
            if (!hasAuthority) return;
            base.ProcessAbility();
            _buffer.Buffer();

            if (!_character.casting &&
                !_character.stunned &&
                AbilityPermitted &&
                !_controller.State.IsGrounded &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Crouching &&
                _character.MovementState.CurrentState != CharacterStates.MovementStates.Crawling
               )
            {
                // Fires on button release, not on the buffer's stored action; the buffer is only
                // fed, consumed and cleared here.
                if (_input.GetButtonUp("Attack") && Time.time > lastAttack + bufferCooldown)
                {
                    lastAttack = Time.time;
                    EnterAttackState();
                    PlayAttackAnimation();
                    IncrementComboCount();
                    _buffer.ConsumeCharge();
                }
            }
            else
            {
                // Clearing also sets comboCount to 0 through the OnClearBuffer subscription.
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

        /// <summary>
        /// Cycles 0, 1, 0: from 1 the count reaches 2, which wraps to 0.
        /// </summary>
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
            // Always sets "Attack1", whatever comboCount is.
            _animator.SetTrigger("Attack1");
        }

        private void EnterAttackState()
        {
            // Restarting the coroutine on each attack means the exit happens recheckTime after the
            // latest attack, not the first.
            StopCoroutine("RecheckIfIsAttacking");
            StartCoroutine("RecheckIfIsAttacking");
            _timerManager.GroundMeleeTimer.ClearTimer();
            _timerManager.GroundMeleeTimer.StartTimer();
            AttackFlip();
            _character.MovementState.ChangeState(CharacterStates.MovementStates.AirAttacking);
            MessageDispatcher.SendMessage(gameObject, _noyahId.GetID(), "OnStartAirAttacking");
        }


        /// <summary>
        /// Faces the held horizontal direction; an axis of exactly 0 keeps the current facing.
        /// </summary>
        private void AttackFlip()
        {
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

        /// <summary>
        /// Lands in Idle if the character touched ground during the attack window, otherwise in
        /// Falling.
        /// </summary>
        private void ExitAttackState()
        {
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
            // Index 0 plays OnAttack1 and 1 plays OnAttack2; other values and unassigned feedbacks
            // play nothing.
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
