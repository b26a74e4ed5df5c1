/*
 * Runs ladder climbing for a character each frame, reading the raw vertical axis of the first
 * Rewired player. Trigger callbacks fill the shared state: _pxLadder while inside a "Ladder"
 * trigger, ladderDownPoint and climbDownPoint while inside a "LadderDownPoint" trigger, and a
 * "ClimbUpPoint" trigger starts the climb-out. Mounting from the top and leaving at the top are
 * DOTween moves with gravity and collisions off, and their OnComplete callbacks hand off to
 * StartClimbing or GetOffTheLadder. While a tween runs, climbingIn and climbingOut block the other
 * transition and normal climbing. Every dismount starts a 0.25 s cooldown through canClimbNow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Dravirel.Character;
using Dravirel.MONRPG.Combat;
using Rewired;
using UnityEngine;

namespace Dravirel.CorgiEngine
{
    using Time = UnityEngine.Time;
    public class PXCharacterLadder : CharacterAbility
    {
        public float LadderClimbingSpeed = 2f;
        public bool isLadderClimbing;
        /// <summary>
        /// Holds the sign of the vertical axis while climbing (-1, 0 or 1), and is reset to 0 on
        /// mount and dismount.
        /// </summary>
        public int currentLadderClimbingSpeed;
        public bool canClimbNow = true;

        private bool LadderColliding
        {
            // _pxLadder is set by entering a "Ladder" trigger or by ClimbingIn, and is cleared
            // only when a "Ladder" trigger is left.
            get { return _pxLadder != null; }
        }

        private Player _player;
        private PXLadder _pxLadder;
        [SerializeField] private Transform ladderDownPoint;
        [SerializeField] private Transform climbDownPoint;
        [SerializeField] private Transform climbOutPoint;
        private float verticalAxis;
        public bool climbingIn;
        public bool climbingOut;

        protected override void Initialization()
        {
            base.Initialization();
            _player = ReInput.players.GetPlayer(0);
        }

        public override void ProcessAbility()
        {
            if (!hasAuthority) return;
            base.ProcessAbility();
            HandleLadderClimbing();
        }

        protected virtual void HandleLadderClimbing()
        {
            verticalAxis = ReInput.players.GetPlayer(0).GetAxisRaw("Vertical");

            // Any of these states returns before all ladder logic, including the dismount checks,
            // so a climber caught in one of them stays in its current state until the state
            // clears.
            if (_character.stunned
                || !AbilityPermitted // if the ability is not permitted
                || CharacterTimerManager.Instance.DashTimer.Waiting
                || _movement.CurrentState == CharacterStates.MovementStates.AirAttacking
                || _movement.CurrentState == CharacterStates.MovementStates.DashAttacking
                || _movement.CurrentState == CharacterStates.MovementStates.CrouchAttacking
                || _movement.CurrentState == CharacterStates.MovementStates.Attacking
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal &&
                    _condition.CurrentState != CharacterStates.CharacterConditions.ControlledMovement))
            {
                return;
            }

            if (LadderColliding)
            {
                // Landing while climbing dismounts first; GetOffTheLadder sets canClimbNow to
                // false right away, so the start check below fails on that same frame even with up
                // held.
                if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing &&
                    _controller.State.IsGrounded)
                {
                    GetOffTheLadder();
                }

                // Needs a deliberate push: an axis of 0.5 does nothing, 0.7 mounts. Gliding and
                // jetpacking cannot grab the ladder.
                if (verticalAxis > 0.6f
                    && canClimbNow
                    && _movement.CurrentState != CharacterStates.MovementStates.LadderClimbing
                    && _movement.CurrentState != CharacterStates.MovementStates.Gliding
                    && _movement.CurrentState != CharacterStates.MovementStates.Jetpacking
                   )
                {
                    StartClimbing();
                }

                if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing && !climbingIn &&
                    !climbingOut)
                {
                    // On every climbing frame, the jump ability's last-grounded time is set to now
                    // and its jumps left are set to 2.
                    GetComponent<CharacterJump>()._lastTimeGrounded = Time.time;
                    GetComponent<CharacterJump>().NumberOfJumpsLeft = 2;
                    Climbing();
                }
            }
            else
            {
                // Outside any ladder trigger a climber is dismounted; otherwise the character may
                // start a climb down from the top.
                if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
                {
                    GetOffTheLadder();
                }
                else
                {
                    ClimbingIn();
                }
            }
        }

        void ClimbingIn()
        {
            // Any negative axis counts, with no threshold, and both points must already be known
            // from a "LadderDownPoint" trigger.
            if (verticalAxis < 0 && ladderDownPoint != null && climbDownPoint != null && climbingOut == false)
            {
                // Taking the ladder from the down point's parent also makes LadderColliding true
                // on later frames, which lets Climbing run once the tween ends.
                _pxLadder = ladderDownPoint.parent.GetComponent<PXLadder>();
                if (_pxLadder != null)
                {
                    // Gravity, collisions and the frozen character are turned off so the tween
                    // alone moves the transform.
                    _controller.GravityActive(false);
                    _controller.CollisionsOff();
                    _character.Freeze();
                    climbingIn = true;


                    // Over 0.5 s the character moves to the ladder's x and the climb-down point's
                    // y, keeping its z.
                    transform.DOMove(
                            new Vector3(_pxLadder.transform.position.x, climbDownPoint.position.y, transform.position.z),
                            0.5f)
                        .OnComplete(OnClimbingInEnd);

                    _animator.Play("climbing_in");
                }
            }
        }

        /// <summary>
        /// Unfreezes the character, then StartClimbing turns collisions back on and snaps the
        /// character to the ladder's x.
        /// </summary>
        void OnClimbingInEnd()
        {
            _character.UnFreeze();
            climbingIn = false;
            StartClimbing();
        }

        void ClimbingOut()
        {
            // Runs only while climbing and not mid climb-in; the trigger caller has already
            // excluded a running climb-out.
            if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing && climbingIn == false)
            {
                climbingOut = true;
                _controller.GravityActive(false);
                _controller.CollisionsOff();
                _character.Freeze();
                // Only y is tweened, over 0.4 s, to the down point's height, so x stays on the
                // ladder.
                transform.DOMoveY(
                        ladderDownPoint.position.y, 0.4f)
                    .OnComplete(OnClimbingOutEnd);
                _animator.Play("climbing_out");
            }
        }

        void OnClimbingOutEnd()
        {
            _character.UnFreeze();
            climbingOut = false;
            GetOffTheLadder();
        }

        /// <summary>
        /// Needs _pxLadder to be set because the ladder's x is read here; the y is kept.
        /// </summary>
        public virtual void StartClimbing()
        {
            SetClimbingState();
            _controller.CollisionsOn();
            _controller.SetTransformPosition(new Vector2(_pxLadder.transform.position.x, _controller.transform.position.y));

        }

        /// <summary>
        /// Zeroing both forces with gravity off leaves the character hanging still until Climbing
        /// applies input.
        /// </summary>
        protected virtual void SetClimbingState()
        {
            climbingIn = false;
            climbingOut = false;
            isLadderClimbing = true;
            _movement.ChangeState(CharacterStates.MovementStates.LadderClimbing);
            _condition.ChangeState(CharacterStates.CharacterConditions.ControlledMovement);
            currentLadderClimbingSpeed = 0;
            _controller.SetHorizontalForce(0);
            _controller.SetVerticalForce(0);
            _controller.GravityActive(false);
        }

        public override void UpdateAnimator()
        {
            _character._animator.SetBool("LadderClimbing",
                _movement.CurrentState == CharacterStates.MovementStates.LadderClimbing);
            if (_movement.CurrentState == CharacterStates.MovementStates.LadderClimbing)
            {
                // Passes -1, 0 or 1 from _verticalInput.
                _character._animator.SetInteger("LadderClimbingSpeedY", Math.Sign(_verticalInput));
            }
            else
            {
                _character._animator.SetInteger("LadderClimbingSpeedY", 0);
            }

            // During a climb-in or climb-out tween both parameters are forced off, leaving the
            // clip started with Play in control.
            if (climbingIn || climbingOut)
            {
                _character._animator.SetBool("LadderClimbing", false);
                _character._animator.SetInteger("LadderClimbingSpeedY", 0);
            }
        }

        public void GetOffTheLadder()
        {
            if (!hasAuthority) return;
            // Stopping before starting makes repeated dismounts restart the 0.25 s window instead
            // of running several copies.
            StopCoroutine("CooldownRoutine");
            StartCoroutine("CooldownRoutine");
            isLadderClimbing = false;
            climbingIn = false;
            climbingOut = false;
            _condition.ChangeState(CharacterStates.CharacterConditions.Normal);
            _movement.ChangeState(CharacterStates.MovementStates.Idle);
            currentLadderClimbingSpeed = 0;
            _controller.GravityActive(true);
            _controller.CollisionsOn();
            PlayAbilityStopFeedbacks();
            if (_characterHorizontalMovement != null)
            {
                _characterHorizontalMovement.ResetHorizontalSpeed();
            }
        }

        /// <summary>
        /// Runs synchronously up to the wait, so canClimbNow is false as soon as StartCoroutine
        /// returns.
        /// </summary>
        public IEnumerator CooldownRoutine()
        {
            canClimbNow = false;
            yield return new WaitForSeconds(0.25f);
            canClimbNow = true;
        }

        protected virtual void Climbing()
        {
            isLadderClimbing = true;
            _controller.GravityActive(false);
            // For example, with full up input 1 and speed 2, the vertical force is 2; with no
            // input it is 0, so the character holds position.
            _controller.SetVerticalForce(_verticalInput * LadderClimbingSpeed);
            currentLadderClimbingSpeed = Math.Sign(verticalAxis);
        }


        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!hasAuthority) return;
            if (other.CompareTag("Ladder"))
            {
                _pxLadder = other.GetComponent<PXLadder>();
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (!hasAuthority) return;
            if (other.CompareTag("LadderDownPoint"))
            {
                // The first down point touched is kept until an exit clears it; climbDownPoint
                // comes from that point's parent ladder.
                if (ladderDownPoint == null)
                {
                    ladderDownPoint = other.transform;
                    climbDownPoint = other.transform.parent.GetComponent<PXLadder>().climbDownPoint;
                }
            }

            // Fires every physics step while overlapping, but ClimbingOut acts only while
            // climbing; ladderDownPoint is replaced by the parent ladder's down point to give the
            // tween target.
            if (other.CompareTag("ClimbUpPoint") && climbingOut == false && climbingIn == false)
            {
                ladderDownPoint = other.transform.parent.GetComponent<PXLadder>().ladderDownPoint;
                if (ladderDownPoint != null)
                {
                    ClimbingOut();
                }
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (!hasAuthority) return;
            if (other.CompareTag("Ladder"))
            {
                _pxLadder = null;
            }

            // Leaving either point clears both references, which stops ClimbingIn from firing.
            if (other.CompareTag("LadderDownPoint") || other.CompareTag("ClimbUpPoint"))
            {
                ladderDownPoint = null;
                climbDownPoint = null;
            }
        }
    }
}
