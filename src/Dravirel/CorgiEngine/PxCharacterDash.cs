using Mirror;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using Dravirel.MONNetwork.Core;
using Rewired;
using System.Collections;
using UnityEngine;

namespace Dravirel.CorgiEngine
{
    using Time = UnityEngine.Time;
    /// <summary>
    /// Add this component to a Character and it'll be able to dash.
    /// It'll need an input to trigger it, either from your Character ability, or from another script.
    /// To trigger it, just call its StartDash() method
    /// </summary>
    public class PXCharacterDash : CharacterAbility
    {
        [Tooltip("if this is true, forces will be reset on dash exit (killing inertia)")]
        public bool ResetForcesOnExit;

        [Header("Dash")]
        [Tooltip("the duration of dash (in seconds)")]
        public float DashDistance = 3f;
        [Tooltip("the force of the dash")]
        public float DashForce = 40f;
        protected float _cooldownTimeStamp;
        protected float _startTime;
        protected Vector3 _initialPosition;
        protected Vector2 _dashDirection;
        protected float _distanceTraveled;

        [Header("Cooldown")]
        [Tooltip("the duration of the cooldown between 2 dashes (in seconds)")]
        public float DashCooldown = 1f;

        protected float _slopeAngleSave;
        protected IEnumerator _dashCoroutine;
        protected bool _shouldKeepDashing = true;
        protected bool _dashEndedNaturally = true;
        protected const string _dashingAnimationParameterName = "Dashing";

        [Header("FX")]
        public MMFeedbacks DashFeedbackRight;
        public MMFeedbacks DashFeedbackLeft;

        private NoyahID _noyahId;
        private Player _input;
        private CharacterJump _jump;
        /// <summary>
        /// 0.05 s is long enough that pressing dash and jump together does not also fire a jump.
        /// </summary>
        private float timeToTurnOnJump = 0.05f;

        /// <summary>
        /// On Initialization, we grab the components and the input player we need
        /// </summary>
        protected override void Initialization()
        {
            base.Initialization();
            _noyahId = GetComponent<NoyahID>();
            _input = ReInput.players.GetPlayer(0);
            _jump = GetComponent<CharacterJump>();
        }

        public override void ProcessAbility()
        {
            if (!hasAuthority) return;

            base.ProcessAbility();

            if (_input.GetButtonDown("Dash"))
            {
                StartDash();
            }
        }

        // Manual method to fix the pressing button problem with dash and double jump at the same time
        private void TurnOffJump()
        {
            _jump.AbilityPermitted = false;

            Invoke("TurnOnJump", timeToTurnOnJump);
        }

        private void TurnOnJump()
        {
            _jump.AbilityPermitted = true;
        }

        /// <summary>
        /// When the player presses the action button and the character ability checks pass, we start our dash
        /// </summary>
        public virtual void StartDash()
        {
            if (!hasAuthority) return;

            // The message is sent before the permission and cooldown checks, so listeners hear
            // every dash press, including refused ones.
            com.ootii.Messages.MessageDispatcher.SendMessage(gameObject, _noyahId.GetID(), "StartDash", null, 0);
            // if the ability is not permitted or not authorized to run, we do nothing and exit
            if (!AbilityPermitted
                || (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
                || (_movement.CurrentState == CharacterStates.MovementStates.Crouching)
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal)
                || (_movement.CurrentState == CharacterStates.MovementStates.LedgeHanging)
                || (_movement.CurrentState == CharacterStates.MovementStates.Gripping))
            {
                return;
            }

            // if we've enabled a cooldown and still inside it, we do nothing and exit
            if (_cooldownTimeStamp > Time.time) return;

            // we initiate our dash
            InitiateDash();
        }

        /// <summary>
        /// Sets the initial state of the ability and starts the dash
        /// </summary>
        public virtual void InitiateDash()
        {
            if (!hasAuthority) return;

            // we start our dash
            _movement.ChangeState(CharacterStates.MovementStates.Dashing);

            // feedbacks
            PlayAbilityStartFeedbacks();
            PlayDashFeedbacks(_character.IsFacingRight);
            // Played locally right away and then relayed; the RPC skips the owner so it does not
            // play twice.
            CmdPlayDashFeedbacks(_character.IsFacingRight);

            _startTime = Time.time;
            _initialPosition = transform.position;
            _distanceTraveled = 0f;
            _shouldKeepDashing = true;
            _cooldownTimeStamp = Time.time + DashCooldown;
            _slopeAngleSave = _controller.Parameters.MaximumSlopeAngle;
            // Slope angle is set to 0 for the dash so the character does not walk up slopes;
            // StopDash restores the saved value.
            _controller.Parameters.MaximumSlopeAngle = 0;
            ComputeDashDirection();
            // Clears vertical speed so a dash started in midair stays level.
            _controller.SetVerticalForce(0f);
            _dashCoroutine = Dash();
            StartCoroutine(_dashCoroutine);
        }

        public void PlayDashFeedbacks(bool facingRight)
        {
            if (facingRight)
                DashFeedbackRight?.PlayFeedbacks();
            else
                DashFeedbackLeft?.PlayFeedbacks();
        }

        [Command]
        public void CmdPlayDashFeedbacks(bool facingRight)
        {
            RpcPlayDashFeedbacks(facingRight);
        }

        [ClientRpc]
        public void RpcPlayDashFeedbacks(bool facingRight)
        {
            if (!hasAuthority)
                PlayDashFeedbacks(facingRight);
        }

        /// <summary>
        /// Determines the dash direction
        /// </summary>
        protected virtual void ComputeDashDirection()
        {
            if (!hasAuthority) return;

            _dashDirection = _character.IsFacingRight ? Vector2.right : Vector2.left;
        }

        /// <summary>
        /// Coroutine automatically started by the ability's initial state if it passes all checks
        /// </summary>
        protected virtual IEnumerator Dash()
        {
            if (!AbilityPermitted
                || (_condition.CurrentState != CharacterStates.CharacterConditions.Normal))
            {
                // Coroutine exits at once if the ability or condition changed between InitiateDash
                // and the first frame; in that case StopDash is not called here.
                yield break;
            }

            // Distance is straight-line from the start point, so with DashDistance 3 the dash ends
            // after moving 3 units, hitting a wall, touching level bounds, or when another ability
            // changes state.
            while (_distanceTraveled < DashDistance
                    && _shouldKeepDashing
                    && !_controller.State.TouchingLevelBounds
                    && (_movement.CurrentState == CharacterStates.MovementStates.Dashing))
            {
                _distanceTraveled = Vector3.Distance(_initialPosition, this.transform.position);

                // Collisions in the dash direction
                if (_controller.State.IsCollidingLeft && (_dashDirection.x < 0) ||
                    _controller.State.IsCollidingRight && (_dashDirection.x > 0) ||
                    _controller.State.IsCollidingAbove && (_dashDirection.y > 0) ||
                    _controller.State.IsCollidingBelow && (_dashDirection.y < 0))
                {
                    _shouldKeepDashing = false;
                    _controller.SetForce(Vector2.zero);
                }
                else
                {
                    // Gravity is turned off every frame because other abilities can turn it back
                    // on during the dash.
                    _controller.GravityActive(false);
                    _controller.SetHorizontalForce(_dashDirection.x * DashForce);
                }
                yield return null;
            }

            StopDash();
        }

        /// <summary>
        /// Resets parameters on dash end
        /// </summary>
        public virtual void StopDash()
        {
            if (!hasAuthority) return;

            StopCoroutine(_dashCoroutine);
            // Default parameters are written too, so a later reset to defaults does not bring back
            // the 0 slope angle.
            _controller.DefaultParameters.MaximumSlopeAngle = _slopeAngleSave;
            _controller.Parameters.MaximumSlopeAngle = _slopeAngleSave;
            _controller.GravityActive(true);
            _dashEndedNaturally = true;
            if (ResetForcesOnExit) { _controller.SetHorizontalForce(0f); }

            StopStartFeedbacks();
            PlayAbilityStopFeedbacks();

            // State is changed only if still Dashing, so a state set by another ability during the
            // dash is kept.
            if (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
            {
                if (_controller.State.IsGrounded)
                {
                    _movement.ChangeState(CharacterStates.MovementStates.Idle);
                }
                else
                {
                    _movement.RestorePreviousState();
                }
            }
        }

        /// <summary>
        /// Updates the dashing animator parameter
        /// </summary>
        public override void UpdateAnimator()
        {
            if (!hasAuthority) return;

            _animator.SetBool(_dashingAnimationParameterName, _movement.CurrentState == CharacterStates.MovementStates.Dashing);
        }
    }
}
