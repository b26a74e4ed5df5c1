/*
 * Gives the authoritative character an attack that can only start just after a dash begins. A
 * "StartDash" message addressed to this character's NoyahID opens a short input window, and the
 * regular melee combo is switched off while it is open. Pressing Attack in that window pushes the
 * character horizontally and enters the dash-attack movement state. After exitTime the character
 * returns to idle. The animation trigger and effects play locally and are relayed through the
 * server to the other clients.
 */
using System.Collections;
using System.Collections.Generic;
using com.ootii.Messages;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.Game;
using QFSW.QC;
using Rewired;
using UnityEngine;


namespace Dravirel.MONRPG.Combat {
    using Character = MoreMountains.CorgiEngine.Character;
    using Time = UnityEngine.Time;
    public class CharacterDashMeleeAttack : CharacterAbility {
        public float extraSpeed = 2f;
        public float exitTime = 0.3f;
        
        public bool inputWindowOpen;
        public bool dashAttacking;
        CharacterDash _dash;
        private float lastAttack;
        private Player _input;
        [Header("Combo Feedbacks")]
        public MMFeedbacks OnAttack1;
        private NoyahID _noyahId;
        private CharacterMeleeCombo _meleeCombo;

        protected override void Initialization() {
            base.Initialization();
            _input = ReInput.players.GetPlayer(0);
            _noyahId = GetComponent<NoyahID>();
            _dash = GetComponent<CharacterDash>();
            _meleeCombo = GetComponent<CharacterMeleeCombo>();
            // The listener is keyed on this character's NoyahID value, so only StartDash messages
            // for this character open the window; OnDestroy removes it with the same key and ID.
            MessageDispatcher.AddListener("StartDash", _noyahId.GetID(), OnDashStart);
        }

        void OnDestroy() {
            // Compared by reference: the NoyahID may be destroyed before this component.
            if (ReferenceEquals(_noyahId, null)) {
                return;
            }
            MessageDispatcher.RemoveListener("StartDash", _noyahId.GetID(), OnDashStart);
        }

        private void OnDashStart(IMessage message) {
            // Restarting by name means a new dash during the delay restarts the 0.01 s wait
            // instead of running a second one.
            StopCoroutine("OpenInputWindow");
            StartCoroutine("OpenInputWindow");
        }

        /// <summary>
        /// A dash at 5.00 s opens the window at about 5.01 s, and CloseInputWindow closes it at
        /// about 5.26 s, turning the melee combo back on.
        /// </summary>
        private IEnumerator OpenInputWindow() {
            yield return new WaitForSeconds(0.01f);
            inputWindowOpen = true;
            _meleeCombo.AbilityPermitted = false;
            StopCoroutine("CloseInputWindow");
            StartCoroutine("CloseInputWindow");
        }
        
        private IEnumerator CloseInputWindow() {
            yield return new WaitForSeconds(0.25f);
            inputWindowOpen = false;
            _meleeCombo.AbilityPermitted = true;
        }
        
        public override void ProcessAbility() {
            if (!hasAuthority) {
                return;
            }
            // Outside the window nothing runs, including base.ProcessAbility.
            if ( !inputWindowOpen ) {
                return;
            }
            base.ProcessAbility();
            
            // dashAttacking blocks a new attack until ExitAttackState clears it, so
            // RecheckIfIsAttacking, which is started without a StopCoroutine, is never pending
            // twice.
            if (AbilityPermitted && _input.GetButtonDown("Attack") && !dashAttacking) {
                lastAttack = Time.time;
                EnterAttackState();
                PlayAttackAnimation();
            }
        }

        private void PlayAttackAnimation() {
            _animator.SetTrigger("DashAtk");
            PlayAttackFX(0);
        }
        
        private void EnterAttackState() {
            // This ends the window early; the still-pending CloseInputWindow later sets the same
            // two values again.
            inputWindowOpen = false;
            dashAttacking = true;
            _meleeCombo.AbilityPermitted = true;
            StartCoroutine("RecheckIfIsAttacking");
            // The force scales with the raw axis: extraSpeed 2 and axis −1 give −2, and an axis of
            // 0 adds no force.
            _controller.AddHorizontalForce( extraSpeed * _input.GetAxisRaw("Horizontal") );
            _character.MovementState.ChangeState(CharacterStates.MovementStates.DashAttacking);
        }

        private void AttackFlip() {
            if (_input.GetAxisRaw("Horizontal") > 0f) {
                _character.Face(Character.FacingDirections.Right);
            } else if (_input.GetAxisRaw("Horizontal") < 0f) {
                _character.Face(Character.FacingDirections.Left);
            }
        }
        
        IEnumerator RecheckIfIsAttacking() {
            // With exitTime 0.3, an attack at 5.10 s returns the state to Idle at about 5.40 s.
            yield return new WaitForSeconds(exitTime);
            ExitAttackState();
        }

        private void ExitAttackState() {
            dashAttacking = false;
            _character.MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        }

        private void PlayAttackFX(int attackIndex) {
            PlayOnAttackFX(attackIndex, true);
            // The owner plays with isOwner true at once; the command relays the index to the other
            // clients.
            CmdPlayOnAttackFX(attackIndex);
        }

        private void PlayOnAttackFX(int attackIndex, bool isOwner) {
            switch (attackIndex) {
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
            // The owner already played these effects locally, so it skips them here.
            if (hasAuthority) {
                return;
            }
            PlayOnAttackFX(attackIndex, false);
        }

        public override void UpdateAnimator() {
            // ySpeed is forced to 0 only while dashAttacking; otherwise this method leaves the
            // animator untouched.
            if (dashAttacking) {
                _animator.SetFloat("ySpeed", 0f);
            }
        }
    }
}
