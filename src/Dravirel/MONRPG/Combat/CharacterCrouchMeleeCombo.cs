/*
 * Runs a crouching attack for the character this client has authority over. Each frame an input
 * buffer fed from actionButton is polled, and while the character is crouched and grounded a
 * buffered press starts an attack and spends one buffer charge. The attack also arms a timer that
 * returns the character to crouching. When the state test fails, ClearBuffer is called, and the
 * buffer's clear event resets the combo counter. Attack effects play locally first and are relayed
 * through the server to the other clients, which skip the owner.
 */
using System.Collections;
using System.Collections.Generic;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using Dravirel.UI;
using Dravirel.Game;
using Dravirel.Helpers;
using QFSW.QC;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.MONRPG.Combat {
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class CharacterCrouchMeleeCombo : CharacterAbility {
        [Header("Buffer")] 
        public float bufferCooldown = 0.1f;

        /// <summary>
        /// Built in Initialization from the values of dropTime, the player and actionButton at that
        /// moment, so later edits to those fields do not change this buffer.
        /// </summary>
        private InputBuffer _buffer;

        private float lastAttack;

        public float recheckTime = 0.15f;

        public float dropTime;

        public string actionButton;
        private Player _input;
        [Header("Status")]
        public int comboCount;

        [Header("Combo Feedbacks")] 
        public MMFeedbacks OnAttack1;
        public MMFeedbacks OnAttack1Hits;

        private NoyahID _noyahId;
        private CharacterCrouch _crouch;
        
        protected override void Initialization() {
            base.Initialization();
            _input = ReInput.players.GetPlayer(0);
            _buffer = new InputBuffer(dropTime, _input, actionButton, 1);
            // Every time the buffer raises its clear event, the combo count goes back to zero.
            _buffer.OnClearBuffer += ResetCombo;
            _noyahId = GetComponent<NoyahID>();
            _crouch = GetComponent<CharacterCrouch>();
        }

        public override void ProcessAbility() {
            // Only the authoritative instance reads input and drives the attack; other copies skip
            // even the base processing.
            if (!hasAuthority) {
                return;
            }
            base.ProcessAbility();
            // Polled before the state test, so it runs every frame whether or not an attack can
            // start.
            _buffer.Buffer();

            if (AbilityPermitted
                && _character.MovementState.CurrentState == CharacterStates.MovementStates.Crouching
                && _controller.State.IsGrounded
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.LadderClimbing
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallClinging
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.WallJumping
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.Dashing
                && _character.MovementState.CurrentState != CharacterStates.MovementStates.Crawling) {
                // Needs both a buffered action and the cooldown: with bufferCooldown 0.1 and an
                // attack at 2.00 s, the next one is taken only once Time.time passes 2.10 s.
                if (_buffer.HasAction && Time.time > lastAttack + bufferCooldown) {
                    lastAttack = Time.time;
                    EnterAttackState();
                    PlayAttackAnimation();
                    IncrementComboCount();
                    _buffer.ConsumeCharge();
                }
            } else {
                _buffer.ClearBuffer();
            }
        }


        private void IncrementComboCount() {
            // The count is raised and then set to 0 whenever it is positive, so from 0 it goes to
            // 1 and straight back to 0.
            comboCount++;
            if (comboCount > 0) {
                comboCount = 0;
            }
        }

        private void ResetCombo() {
            comboCount = 0;
        }

        private void PlayAttackAnimation() {
        }

        private void EnterAttackState() {
            // StopCoroutine by name stops only coroutines started with that same string, so this
            // restarts the timer: with recheckTime 0.15 and attacks at 1.00 s and 1.10 s,
            // ExitAttackState runs at about 1.25 s.
            StopCoroutine("RecheckIfIsAttacking");
            StartCoroutine("RecheckIfIsAttacking");
            _crouch.Crouch();
            // With the horizontal axis at exactly 0 neither branch runs and the facing is kept.
            AttackFlip();
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Crouching);
        }

        private void AttackFlip() {
            if (_input.GetAxisRaw("Horizontal") > 0f) {
                _character.Face(Character.FacingDirections.Right);
            } else if (_input.GetAxisRaw("Horizontal") < 0f) {
                _character.Face(Character.FacingDirections.Left);
            }
        }

        IEnumerator RecheckIfIsAttacking() {
            yield return new WaitForSeconds(recheckTime);
            ExitAttackState();
        }

        private void ExitAttackState() {
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Crouching);
            _crouch.Crouch();
        }

        private void PlayAttackFX(int attackIndex) {
            // The owner plays with isOwner true at once, then asks the server to pass the index on
            // to the other clients.
            PlayOnAttackFX(attackIndex, true);
            CmdPlayOnAttackFX(attackIndex);
        }

        private void PlayOnAttackFX(int attackIndex, bool isOwner) {
            switch (attackIndex) {
                // Only index 0 maps to a feedback; any other index plays nothing.
                case 0:
                    OnAttack1?.PlayFeedbacks(isOwner);
                    break;
            }
        }

        [Command]
        public void CmdPlayOnAttackFX(int attackIndex) {
            RpcPlayOnAttackFx(attackIndex);
        }

        [ClientRpc]
        public void RpcPlayOnAttackFx(int attackIndex) {
            // The owner already played these effects in PlayAttackFX, so it returns here to avoid
            // playing them twice.
            if (hasAuthority) {
                return;
            }
            PlayOnAttackFX(attackIndex, false);
        }

        #region Unused Reaper Methods
        protected override void HandleInput() {
        }

        public override void UpdateAnimator() {
        }

        #endregion
    }
}
