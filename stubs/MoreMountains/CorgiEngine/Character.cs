// Stand-in for MoreMountains.CorgiEngine: Character, the hub that runs its abilities each frame and keeps its states, facing and cast flags, and gives the animator its Grounded parameter.
using System.Linq;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class Character : MonoBehaviour
    {
        public enum FacingDirections { Left, Right }

        /// the local player's character: the first made live, then the one the local player drives
        public static Character Instance;

        public FacingDirections InitialFacingDirection = FacingDirections.Right;
        public Animator _animator;
        public MMStateMachine<CharacterStates.MovementStates> MovementState;
        public MMStateMachine<CharacterStates.CharacterConditions> ConditionState;

        public bool IsFacingRight { get; protected set; } = true;
        public bool casting;
        public bool stunned;

        protected CorgiController _controller;
        protected CharacterStates.CharacterConditions _conditionBeforeFreeze;

        protected virtual void Awake()
        {
            if (Instance == null) Instance = this;
            MovementState = new MMStateMachine<CharacterStates.MovementStates>(gameObject);
            ConditionState = new MMStateMachine<CharacterStates.CharacterConditions>(gameObject);
            MovementState.ChangeState(CharacterStates.MovementStates.Idle);
            ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);
            _controller = GetComponent<CorgiController>();
            if (_animator == null) _animator = GetComponentInChildren<Animator>();
            IsFacingRight = transform.localScale.x >= 0f;
            Face(InitialFacingDirection);
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// Each frame: input, then the abilities' early, main and late passes, the states the controller gives, then animators.
        protected virtual void Update()
        {
            // Abilities are gathered with GetComponents on every frame here, whereas Corgi
            // Engine's Character caches its ability list once when it initializes.
            var abilities = GetComponents<CharacterAbility>();
            foreach (var a in abilities) if (a.Ready) a.EarlyProcessAbility();
            foreach (var a in abilities) if (a.Ready) a.ProcessAbility();
            foreach (var a in abilities) if (a.Ready) a.LateProcessAbility();
            UpdateStatesFromController();
            if (_controller != null && _animator != null && _animator.parameters.Any(p => p.name == "Grounded")) _animator.SetBool("Grounded", _controller.State.IsGrounded);
            foreach (var a in abilities) if (a.Ready) a.UpdateAnimator();
        }

        protected virtual void UpdateStatesFromController()
        {
            if (_controller == null) return;
            var state = MovementState.CurrentState;
            if (!_controller.State.IsGrounded && _controller.Speed.y < 0f &&
                (state == CharacterStates.MovementStates.Idle || state == CharacterStates.MovementStates.Walking ||
                 state == CharacterStates.MovementStates.Jumping || state == CharacterStates.MovementStates.DoubleJumping))
                MovementState.ChangeState(CharacterStates.MovementStates.Falling);
            else if (_controller.State.JustGotGrounded && state == CharacterStates.MovementStates.Falling)
                MovementState.ChangeState(CharacterStates.MovementStates.Idle);
        }

        public virtual void Face(FacingDirections direction)
        {
            bool right = direction == FacingDirections.Right;
            var scale = transform.localScale;
            scale.x = Mathf.Abs(scale.x) * (right ? 1f : -1f);
            transform.localScale = scale;
            IsFacingRight = right;
        }


        /// Stops the character where it stands: no forces, no gravity, condition Frozen until UnFreeze.
        public virtual void Freeze()
        {
            if (ConditionState.CurrentState != CharacterStates.CharacterConditions.Frozen)
                _conditionBeforeFreeze = ConditionState.CurrentState;
            if (_controller != null)
            {
                _controller.SetForce(Vector2.zero);
                _controller.GravityActive(false);
            }
            ConditionState.ChangeState(CharacterStates.CharacterConditions.Frozen);
        }

        public virtual void UnFreeze()
        {
            if (ConditionState.CurrentState != CharacterStates.CharacterConditions.Frozen) return;
            if (_controller != null) _controller.GravityActive(true);
            ConditionState.ChangeState(_conditionBeforeFreeze);
        }

        public virtual void StartCast() => casting = true;
        public virtual void EndCast() => casting = false;
    }
}
