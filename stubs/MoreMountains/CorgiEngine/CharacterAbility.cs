// Stand-in for MoreMountains.CorgiEngine: CharacterAbility, a networked part of a Character run by it each frame (input, process, animator), with its start/stop feedbacks.
using Mirror;
using MoreMountains.Feedbacks;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// An ability base that, unlike Corgi Engine's, is a Mirror NetworkBehaviour, so Ready and the
    /// input it reads depend on the netIdentity it adds when missing.
    /// </summary>
    public class CharacterAbility : NetworkBehaviour
    {
        public bool AbilityPermitted = true;
        public MMFeedbacks AbilityStartFeedbacks;
        public MMFeedbacks AbilityStopFeedbacks;

        protected Character _character;
        protected CorgiController _controller;
        protected Animator _animator;
        protected CharacterHorizontalMovement _characterHorizontalMovement;
        protected MMStateMachine<CharacterStates.MovementStates> _movement;
        protected MMStateMachine<CharacterStates.CharacterConditions> _condition;
        protected float _horizontalInput;
        protected float _verticalInput;
        protected bool _abilityInitialized;

        internal bool Ready => _abilityInitialized && isActiveAndEnabled;

        protected virtual void Start() => Initialization();

        protected virtual void Initialization()
        {
            _character = GetComponent<Character>();
            _controller = GetComponent<CorgiController>();
            _characterHorizontalMovement = GetComponent<CharacterHorizontalMovement>();
            _animator = _character != null ? _character._animator : GetComponentInChildren<Animator>();
            if (_character != null)
            {
                _movement = _character.MovementState;
                _condition = _character.ConditionState;
            }
            _abilityInitialized = true;
        }

        /// Reads the player's axes (only on the client that owns this character), then the ability's own input.
        public virtual void EarlyProcessAbility()
        {
            if (!hasAuthority) return;
            // the character the local player drives is the one that answers Instance
            if (_character != null) Character.Instance = _character;
            if (_controller != null) CorgiController.Instance = _controller;
            // Axes come from Rewired's first player here, and only when hasAuthority holds, where
            // Corgi Engine reads them through its own InputManager.
            var player = Rewired.ReInput.players.GetPlayer(0);
            _horizontalInput = player.GetAxisRaw("Horizontal");
            _verticalInput = player.GetAxisRaw("Vertical");
            HandleInput();
        }

        protected virtual void HandleInput() { }
        public virtual void ProcessAbility() { }
        public virtual void LateProcessAbility() { }
        public virtual void UpdateAnimator() { }

        public virtual void PlayAbilityStartFeedbacks() => AbilityStartFeedbacks?.PlayFeedbacks();
        public virtual void StopStartFeedbacks() => AbilityStartFeedbacks?.StopFeedbacks();
        public virtual void PlayAbilityStopFeedbacks() => AbilityStopFeedbacks?.PlayFeedbacks();
    }
}
