/*
 * Runs an enemy's AI on the server only: clients just make the Rigidbody2D kinematic and stop
 * there. On the server, Start caches components and calls Initialize, which initializes every
 * PXState component on the object. Update, FixedUpdate and LateUpdate then pass through those
 * states in turn unless the brain is Frozen or not Active. A target is taken from the vision
 * sensor while not blind, and vision is then switched off. A repeating interval drops the target
 * once it is gone, beyond memoryDistance or dead, and turns vision back on. State changes raise
 * OnExitState and OnEnterState.
 */
namespace Dravirel.TALSAREL
{
	using Dravirel.RPG.Enemies;
	using Dravirel.Helpers;
	using Dravirel.RPG;
	using Mirror;
	using SensorToolkit;
	using System.Linq;
	using UnityEngine;
	
	public class AIBrain : NetworkBehaviour 
	{
		[Header("State")]
		public TALSARELState CurrentState;
		TALSARELState _defaultState;

		public bool Frozen;
		public bool Active;

		[Header("Face")]
		public FacingDirections defaultFacingDirection;
		public bool canFlip = true;
		/// <summary>
		/// Scaling by this vector mirrors only the X axis, so applying it twice restores the
		/// original scale.
		/// </summary>
		Vector3 modelFlipValue = new Vector3(-1, 1, 1);
		public ITarget _entity;
		public bool IsFacingRight;

		[Header("Target")]
		[HideInInspector]
		public Transform targetTransform;
		[HideInInspector]
		public ITarget targetStats;
		public GameObject target;
		public float memoryDistance = 30;

		[Header("Sensor")]
		public bool neverGoBlind;
		public Sensor vision;
		public bool isBlind;
		
		[Header("Ground Check")]
		public LayerMask whatIsGround;
		private Collider2D[] tempGroundCheckArray = new Collider2D[2];
		public Transform groundCheck;
		public float groundCheckRadius = 0.25f;
		private bool _isGrounded;
		/// <summary>
		/// GameObject uses Unity's overloaded null comparison, so a destroyed target also counts as
		/// no target.
		/// </summary>
		public bool HasTarget => target != null;
		
		public virtual bool HasGroundCheck => false;
		/// <summary>
		/// Stays false unless a subclass overrides HasGroundCheck, whatever GroundCheck last
		/// stored.
		/// </summary>
		public bool IsGrounded => HasGroundCheck && _isGrounded;

		float _intervalToCheckIfTargetIsValid = 1;
		PXInterval _validTargetInterval;

		PXState[] _states;

		[HideInInspector]
		public Transform _transform;
		[HideInInspector]
		public Animator _animator;
		[HideInInspector]
		public Collider2D _collider;
		[HideInInspector]
		public Rigidbody2D _rb2d;

		public float moveSpeedMultiplier = 1;

		public bool randomSpeed = true;

		[Header("Debug")]
		public bool checkFrameTime;
		PXFrameTime _frameTime;

		[Header("AutoKnockback")]
		public bool hasAutoKnockback;
		public float knockForce = 10;

		[Header("Damage")]
		public bool fixedDamageTime = true;
		public float damageTime = 0.4f;

		public EnemyHealth enemyHealth;
		public StatsModifier statsModifier;

		/// <summary>
		/// _entity is only assigned on the server in Start. For example, an entity speed of 5 with
		/// a multiplier of 1.05 gives 5.25.
		/// </summary>
		public virtual float MoveSpeed => _entity.MoveSpeed * moveSpeedMultiplier;

		public virtual void Start()
		{
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (!isServer)
			{
				// A kinematic body is not moved by local physics on a client. The early return
				// below leaves every other field unset on clients.
				body.bodyType = RigidbodyType2D.Kinematic;
			}
			if (!isServer)
				return;

			if (hasAutoKnockback)
			{
				GetComponent<EnemyStats>().OnAttackPlayer += BodyBoxOnOnHurt;
			}

			if (randomSpeed)
            {
				// Rolled once per spawn between 90% and 110% of the configured value, so a value
				// of 1 is drawn from the range 0.9 to 1.1.
				moveSpeedMultiplier = PXDice.Range(moveSpeedMultiplier * .9f, moveSpeedMultiplier * 1.1f);
            }

			_entity = GetComponent<ITarget>();
			
			Initialize();

			_frameTime = new PXFrameTime();

			enemyHealth = GetComponent<EnemyHealth>();
			statsModifier = GetComponent<StatsModifier>();
		}

		private void BodyBoxOnOnHurt()
		{
			if (hasAutoKnockback)
			{
				// Pushes against the facing direction: facing right gives -1.
				GetComponent<PXKnockback>().ApplyKnockback(IsFacingRight ? -1 : 1, knockForce);
			}
		}

		public event AIBrainEventHandler OnEnterState;
		public virtual void SetStateAsDefault()
		{
			CurrentState = _defaultState;
			OnEnterState?.Invoke(CurrentState, this);
		}

		/// <summary>
		/// Also records the state as the default that SetStateAsDefault, SetDefaultState, Freeze
		/// and Unfreeze return to.
		/// </summary>
		public virtual void SetStartState(TALSARELState state)
		{

			CurrentState = state;
			_defaultState = CurrentState;

			OnEnterState?.Invoke(CurrentState, this);
		}

		public event AIBrainEventHandler OnExitState;
		/// <summary>
		/// Does nothing, and raises no events, when the state is already current. ForceChangeState
		/// raises both events even then.
		/// </summary>
		public virtual void ChangeState(TALSARELState state)
		{
			if (state != CurrentState)
			{
				OnExitState?.Invoke(CurrentState, this);
				CurrentState = state;
				OnEnterState?.Invoke(CurrentState, this);
			}
		}

		public virtual void ForceChangeState(TALSARELState state)
		{
			OnExitState?.Invoke(CurrentState, this);
			CurrentState = state;
			OnEnterState?.Invoke(CurrentState, this);
		}

		protected virtual void Initialize()
		{
			if (!isServer) return;

			Frozen = false;
			Active = true;

			// The order GetComponents returns here is the order in which states are processed
			// every frame.
			_states = GetComponents<PXState>();

			foreach (var state in _states)
			{
				state.Initialize(this);
			}

			_transform = GetComponent<Transform>();
			_animator = GetComponent<Animator>();
			_collider = GetComponent<Collider2D>();
			_rb2d = GetComponent<Rigidbody2D>();
			vision.OnDetected.AddListener(OnDetectTarget);

			_validTargetInterval = new PXInterval(_intervalToCheckIfTargetIsValid);
			_validTargetInterval.OnInterval += CheckTargetIntegrity;

			FlipOnStart();
		}

		void FlipOnStart()
		{
			// IsFacingRight is set to the default first, so Face finds it already matching and
			// does not flip. The model's authored scale is taken to face the default direction.
			IsFacingRight = (defaultFacingDirection == FacingDirections.Right);
			Face(defaultFacingDirection);
		}

		public virtual void Update()
		{
			if (!isServer) return;

			// Runs before ProcessStates' Frozen check, so target checks continue while the brain
			// is frozen.
			_validTargetInterval.Evaluate();

			_frameTime.Start();
			ProcessStates();

			// Drops a target whose tag is no longer in the sensor's allowed tags.
			if (vision.EnableTagFilter && HasTarget)
			{
				if (!vision.AllowedTags.Contains(target.tag))
				{
					Retarget();
				}	
			}
			
			if (checkFrameTime)
				Debug.Log(_frameTime.EndAndGetMSAsString());
		}

		public void FixedUpdate()
		{
			if (!isServer) return;

			GroundCheck();
			FixedProcessStates();
		}

		public void GroundCheck()
		{
			if (!HasGroundCheck)
			{
				return;
			}
			// Only whether the count is above zero matters, so the two-slot buffer is enough.
			if (Physics2D.OverlapCircleNonAlloc(groundCheck.position, groundCheckRadius, tempGroundCheckArray, whatIsGround) > 0)
			{
				_isGrounded = true;
			}
			else
			{
				_isGrounded = false;
			}
		}

		public void LateUpdate()
		{
			if (!isServer) return;

			LateProcessStates();
		}

		protected virtual void ProcessStates()
		{
			if (Frozen || !Active) return;

			foreach (var state in _states)
			{
				state.ProcessState();
				state.UpdateAnimator();
			}
		}

		protected virtual void FixedProcessStates()
		{
			if (Frozen || !Active) return;

			foreach (var state in _states)
			{
				state.FixedProcessState();
			}
		}

		protected virtual void LateProcessStates()
		{
			if (Frozen || !Active) return;

			foreach (var state in _states)
			{
				state.LateProcessState();
			}
		}

		protected virtual void OnDetectTarget(GameObject target, Sensor sensor)
		{
			// While blind or already targeting, further detections are ignored.
			if (!HasTarget && !isBlind)
				SetTarget(target);
		}

		public void SetTarget(GameObject target)
		{
			ITarget stats = target.GetComponent<ITarget>();
			if (stats != null)
			{
				if (!stats.IsDead())
				{
					this.target = target;
					this.targetTransform = target.transform;
					this.targetStats = stats;
					// Vision goes off unless neverGoBlind is set. The interval is stopped and
					// started again so the first check comes a full period after locking on.
					GoBlind();

					_validTargetInterval.StopInterval();
					_validTargetInterval.StartInterval();
				}
			}
		}

		protected virtual void Retarget()
		{
			Untarget();
		}

		protected virtual void CheckTargetIntegrity()
		{

			if (target == null)
			{
				Untarget();
				return;
			}

			// With memoryDistance 30, a target 31 units away is forgotten.
			if (Mathf.Abs(Vector3.Distance(_transform.position, targetTransform.position)) > memoryDistance)
			{
				Untarget();
				return;
			}

			if (targetStats.IsDead())
			{
				Untarget();
			}
		}

		public virtual void GoBlind()
		{
			if (neverGoBlind) return;

			vision.enabled = false;
			vision.gameObject.SetActive(false);
			isBlind = true;
		}

		public virtual void GoWatch()
		{
			if (neverGoBlind) return;

			vision.gameObject.SetActive(true);
			vision.enabled = true;
			isBlind = false;
		}

		void ForgetTarget()
		{
			targetTransform = null;
			target = null;
			targetStats = null;
		}

		void Untarget()
		{
			ForgetTarget();
			_validTargetInterval.StopInterval();

			// Turns vision back on so OnDetectTarget can pick a new target.
			if (isBlind)
				GoWatch();
		}

		public virtual void Freeze(bool freezeAnimator = true)
		{
			if (!isServer) return;

			Frozen = true;

			if (freezeAnimator)
				_animator.speed = 0;

			// If the current state is already the default, ChangeState raises no state events, but
			// OnFreeze still fires.
			ChangeState(_defaultState);
			OnFreeze?.Invoke(CurrentState, this);
		}

		public event AIBrainEventHandler OnFreeze;
		public virtual void Unfreeze()
		{
			if (!isServer) return;

			Frozen = false;
			// Animator speed is reset to 1 whatever it was before Freeze.
			_animator.speed = 1;

			ChangeState(_defaultState);
		}

		public virtual void SetDefaultState()
		{
			ChangeState(_defaultState);
		}


		public virtual void Face(FacingDirections facingDirection)
		{
			if (!isServer) return;

			if (!canFlip) return;
			{
				if (facingDirection == FacingDirections.Right)
				{
					if (!IsFacingRight)
					{
						Flip();
					}
				}
				else
				{
					if (IsFacingRight)
					{
						Flip();
					}
				}
			}
		}

		public virtual void Flip()
		{
			if (!isServer) return;

			if (!canFlip) return;
			
			// Flips the whole transform, children included, and toggles IsFacingRight to match.
			_transform.localScale = Vector3.Scale(_transform.localScale, modelFlipValue);
			IsFacingRight = !IsFacingRight;
		}
	}
}
