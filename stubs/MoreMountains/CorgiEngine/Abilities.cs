// Stand-in for MoreMountains.CorgiEngine: the Character abilities the game finds or drives: walking, jumping, crouching, dashing.
using System.Collections;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// Walks by the horizontal axis: sets the controller's horizontal force and faces the way it goes.
    public class CharacterHorizontalMovement : CharacterAbility
    {
        /// the local player's horizontal movement
        public static CharacterHorizontalMovement Instance;

        public float WalkSpeed = 6f;
        public float MovementSpeed = 6f;
        /// set by the game's attacks: no walking while true
        public bool DissalowedToMove;
        public AbilityTimer _airAttackDelay = new AbilityTimer();
        public AbilityTimer _attackDashCooldown = new AbilityTimer();
        public AbilityTimer _afterAttackTimer = new AbilityTimer();

        protected float _horizontalMovement;
        protected bool _moveSetThisFrame;

        protected override void Initialization()
        {
            base.Initialization();
            MovementSpeed = WalkSpeed;
            if (hasAuthority && (Instance == null || Instance == this)) Instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// Sets the movement for this frame, in place of the axis.
        public void SetHorizontalMove(float value)
        {
            _horizontalMovement = value;
            _moveSetThisFrame = true;
        }

        public virtual void ResetHorizontalSpeed() => MovementSpeed = WalkSpeed;

        protected override void HandleInput()
        {
            Instance = this;
            if (!_moveSetThisFrame) _horizontalMovement = _horizontalInput;
        }

        public override void ProcessAbility()
        {
            bool set = _moveSetThisFrame;
            _moveSetThisFrame = false;
            if (!AbilityPermitted || DissalowedToMove || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) return;
            var state = _movement.CurrentState;
            if (state == CharacterStates.MovementStates.Dashing || state == CharacterStates.MovementStates.Attacking ||
                state == CharacterStates.MovementStates.DashAttacking || state == CharacterStates.MovementStates.CrouchAttacking)
                return;
            if (!hasAuthority && !set) return;

            // Input below 0.1 gives no motion, and any other value becomes the horizontal force at
            // once. Corgi's own ability eases toward the target speed through its acceleration
            // settings instead.
            float move = Mathf.Abs(_horizontalMovement) < 0.1f ? 0f : _horizontalMovement;
            if (move > 0f) _character.Face(Character.FacingDirections.Right);
            else if (move < 0f) _character.Face(Character.FacingDirections.Left);
            _controller.SetHorizontalForce(move * MovementSpeed);

            if (_controller.State.IsGrounded)
            {
                if (move != 0f && state == CharacterStates.MovementStates.Idle) _movement.ChangeState(CharacterStates.MovementStates.Walking);
                else if (move == 0f && state == CharacterStates.MovementStates.Walking) _movement.ChangeState(CharacterStates.MovementStates.Idle);
            }
        }

        /// Corgi's animator parameter for this ability: "Walking" while the character walks.
        public override void UpdateAnimator() => _animator?.SetBool("Walking", _movement.CurrentState == CharacterStates.MovementStates.Walking);
    }

    /// Jumps on the "Jump" action, up to NumberOfJumps times before touching ground again.
    public class CharacterJump : CharacterAbility
    {
        public int NumberOfJumps = 2;
        public float JumpHeight = 3f;
        public int NumberOfJumpsLeft;
        public float _lastTimeGrounded;

        protected override void Initialization()
        {
            base.Initialization();
            NumberOfJumpsLeft = NumberOfJumps;
        }

        protected override void HandleInput()
        {
            // The stub polls the Jump button of Rewired player 0 directly, where Corgi's
            // CharacterJump reads the button from its InputManager.
            if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Jump")) JumpStart();
        }

        public virtual void JumpStart()
        {
            if (!AbilityPermitted || NumberOfJumpsLeft <= 0 || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) return;
            var state = _movement.CurrentState;
            if (state == CharacterStates.MovementStates.Dashing || state == CharacterStates.MovementStates.Attacking ||
                state == CharacterStates.MovementStates.LadderClimbing) return;
            bool first = NumberOfJumpsLeft == NumberOfJumps;
            NumberOfJumpsLeft--;
            _controller.SetVerticalForce(Mathf.Sqrt(2f * JumpHeight * Mathf.Abs(_controller.Parameters.Gravity)));
            _movement.ChangeState(first ? CharacterStates.MovementStates.Jumping : CharacterStates.MovementStates.DoubleJumping);
            PlayAbilityStartFeedbacks();
        }

        public override void ProcessAbility()
        {
            if (_controller.State.IsGrounded && _controller.Speed.y <= 0f)
            {
                _lastTimeGrounded = Time.time;
                NumberOfJumpsLeft = NumberOfJumps;
                var state = _movement.CurrentState;
                if (state == CharacterStates.MovementStates.Jumping || state == CharacterStates.MovementStates.DoubleJumping)
                    _movement.ChangeState(CharacterStates.MovementStates.Idle);
            }
        }
    }

    /// Crouches while the vertical axis is held down on the ground.
    public class CharacterCrouch : CharacterAbility
    {
        protected override void HandleInput()
        {
            if (_verticalInput < -0.1f && _controller.State.IsGrounded) Crouch();
            else if (_movement.CurrentState == CharacterStates.MovementStates.Crouching)
                _movement.ChangeState(CharacterStates.MovementStates.Idle);
        }

        /// <summary>
        /// The stub only changes the state and stops horizontal force. Corgi's crouch can also
        /// shrink the collider and switch to a crawl speed.
        /// </summary>
        public virtual void Crouch()
        {
            if (!AbilityPermitted || _condition.CurrentState != CharacterStates.CharacterConditions.Normal || !_controller.State.IsGrounded) return;
            if (_movement.CurrentState != CharacterStates.MovementStates.Crouching)
            {
                _movement.ChangeState(CharacterStates.MovementStates.Crouching);
                _controller.SetHorizontalForce(0f);
                PlayAbilityStartFeedbacks();
            }
        }
    }

    /// Dashes DashDistance in the facing direction at DashForce when StartDash is called, then waits DashCooldown.
    public class CharacterDash : CharacterAbility
    {
        public float DashDistance = 3f;
        public float DashForce = 40f;
        public float DashCooldown = 1f;

        protected float _cooldownTimeStamp;

        public virtual void StartDash()
        {
            if (!AbilityPermitted || _cooldownTimeStamp > Time.time || _condition.CurrentState != CharacterStates.CharacterConditions.Normal) return;
            if (_movement.CurrentState == CharacterStates.MovementStates.Dashing) return;
            _cooldownTimeStamp = Time.time + DashCooldown;
            _movement.ChangeState(CharacterStates.MovementStates.Dashing);
            PlayAbilityStartFeedbacks();
            StartCoroutine(Dash(_character.IsFacingRight ? 1f : -1f, transform.position));
        }

        protected virtual IEnumerator Dash(float direction, Vector3 start)
        {
            _controller.SetVerticalForce(0f);
            while (Vector3.Distance(start, transform.position) < DashDistance && _movement.CurrentState == CharacterStates.MovementStates.Dashing &&
                   !(direction < 0f ? _controller.State.IsCollidingLeft : _controller.State.IsCollidingRight))
            {
                _controller.GravityActive(false);
                _controller.SetHorizontalForce(direction * DashForce);
                yield return null;
            }
            _controller.GravityActive(true);
            _controller.SetHorizontalForce(0f);
            if (_movement.CurrentState == CharacterStates.MovementStates.Dashing)
                _movement.ChangeState(_controller.State.IsGrounded ? CharacterStates.MovementStates.Idle : CharacterStates.MovementStates.Falling);
            PlayAbilityStopFeedbacks();
        }
    }
}
