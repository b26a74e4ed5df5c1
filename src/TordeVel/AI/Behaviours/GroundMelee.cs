/*
 * Runs a server-side Mirror AI for a ground enemy as a state machine over GroundState. Update
 * makes the decisions: target loss, switching to and from attack, and wander direction.
 * FixedUpdate only applies horizontal velocity. On clients Start makes the body kinematic and
 * returns, so every other method depends on server-only setup. The Unit events subscribed in Start
 * call Hitted and Death, which forward to ClientRpc methods that raise the OnHit, OnAggro and
 * OnDeath UnityEvents on each client. The Scapegoat component's On flag is turned off while
 * paralyzed, attacking or dead, and back on when wandering or chasing resumes.
 */
using UnityEngine;
using UnityEngine.Events;
using Dravirel.DefinitiveCombat;
using System;
using Mirror;
using Dravirel.Noyah;
using TordeVel.Movement;

namespace TordeVel.AI.Behaviours
{
	public class GroundMelee : NetworkBehaviour
	{
		#region Variables and Components

		private Knockback _knockback;
		private Rigidbody2D rb2d;
		private Transform _transform;
		public bool facingRight;
		public Vector2 speed;

		public float damageAnimTime = 0.5f;

		/// <summary>
		/// Start replaces this with a random value in [-margin, margin] and subtracts it from
		/// speed.x. With margin 10 and speed.x 100, move speed lands between 90 and 110.
		/// </summary>
		public float margin = 10f;

		public Transform target;

		public GroundState state = GroundState.Wandering;

		[Header("Wandering")]
		public Vector2 wanderDir = new Vector2(0, 0);
		private float lastWanderChange;
		public float timeToChangeWanderDir = 4;

		[Header("Aggro")]
		public float maxAggroDistance = 30;
		public Vector2 aggroDir = new Vector2(0, 0);
		public Vector2 aggroSpeed = new Vector2(1000, 200);
		public float aggroSpeedMultiplier = 1.3f;

		[Header("Knockback")]
		public bool disableBodyKnockback = true;
		public float time = 0.5f;
		public float magnitude = 10;
		public bool isKnockbacking = false;

		[Header("Dead")]
		public float deadTime = 1;

		private Animator _animator;
		private Unit _unit;
		[Header("Events")]
		public UnityEvent OnDeath;
		public UnityEvent OnHit;
		public UnityEvent OnAggro;

		public bool willHaveMeleeAttack = true;
		[Header("Attack")]
		public bool flipOnAttack = false;
		public bool canFlip = false;
		/// <summary>
		/// Once the target is within this distance, MeleeAttack switches the state to Attacking.
		/// </summary>
		public float idealDistance = 3f;
		public string animatorParameter;
		public bool isAnimatorParameterBoolean;
		/// <summary>
		/// Minimum number of seconds between two Attack triggers.
		/// </summary>
		public float attackFrequency = 1f;
		/// <summary>
		/// After the target leaves range, Attacking is kept until this many seconds have passed
		/// since lastAttack.
		/// </summary>
		public float turnOffAnimationTime = 1f;
		public float lastAttack = 0;

		#endregion

		#region Initializations
		public void Start()
		{

			rb2d = GetComponent<Rigidbody2D>();
			_collider2D = GetComponent<Collider2D>();

			// Clients skip caching the animator, Unit and Knockback, so any method that uses them
			// must only run on the server.
			if (!isServer)
			{
				rb2d.isKinematic = true;
				return;
			}

			_animator = GetComponent<Animator>();
			_knockback = GetComponent<Knockback>();

			_unit = GetComponent<Unit>();

			// ChooseDir works through rb2d.transform, so it can run before _transform is assigned.
			ChooseDir();

			_transform = transform;

			// These are subscribed only on the server, which is why Hitted and Death need no
			// isServer check.
			_unit.OnDead += Death;
			_unit.OnTakeDamage += Hitted;

			_scapegoat = GetComponent<Scapegoat>();
			if (_scapegoat != null)
				_scapegoat.On = true;

			margin = UnityEngine.Random.Range(-margin, margin);

			_unit.NetworkmoveSpeed = speed.x - margin;
		}

		#endregion

		#region Knockback Status

		public void Hitted()
		{
			// A hit that lands while the Damage animation is already playing does not restart the
			// timer, but RpcOnHit still fires for it. Resetting lastAttack here delays the next
			// attack by attackFrequency.
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Damage"))
			{
				_animator.SetBool("Damage", true);
				Invoke("DisableDamage", damageAnimTime);
				lastAttack = Time.time;
				_unit.Networkparalized = true;
			}
			RpcOnHit();
		}

		public void DisableDamage()
		{
			_animator.SetBool("Damage", false);
			_unit.Networkparalized = false;
		}

		#endregion

		#region Aggroing

		public void DetectTarget(GameObject target)
		{

			if (!isServer)
			{
				return;
			}

			if (state == GroundState.Dying)
			{
				return;
			}

			// The first detected target is kept, and later detections are ignored until the target
			// is cleared.
			if (this.target == null)
			{

				this.target = target.transform;
				state = GroundState.Aggroing;
				targetName = this.target.name;
				RpcOnAggro();
				if (_scapegoat != null)
				{
					_scapegoat.On = true;
				}
			}
		}

		public void Aggroing(bool fixedUpdate)
		{

			if (!isServer)
			{
				return;
			}

			if (state == GroundState.Dying)
			{
				return;
			}

			// Leash: beyond maxAggroDistance the enemy drops the target and goes back to
			// wandering.
			if (Math.Abs(Vector2.Distance(transform.position, target.position)) > maxAggroDistance)
			{
				target = null;
				state = GroundState.Wandering;
				ChooseDir();
				return;
			}

			// A positive value means the target lies to the left. That case gets scale.x = 1, the
			// same pose ChooseDir uses for moving left.
			float targetDir = _transform.position.x - target.position.x;
			if (fixedUpdate == false)
			{
				Vector3 dir = target.position - _transform.position;
				if (targetDir > 0)
				{
					Vector3 scale = transform.localScale;
					scale.x = 1;
					rb2d.transform.localScale = scale;
					facingRight = true;
				}
				else
				{
					Vector3 scale = transform.localScale;
					scale.x = -1;
					rb2d.transform.localScale = scale;
					facingRight = false;
				}
				aggroDir = dir.normalized;
			}
			else
			{
				// Only x is driven, and y is kept so gravity still acts. With aggroDir.x 1,
				// moveSpeed 100, multiplier 1.3 and fixedDeltaTime 0.02, the result is 2.6.
				rb2d.velocity = new Vector2(aggroDir.x * _unit.moveSpeed * aggroSpeedMultiplier * Time.fixedDeltaTime, rb2d.velocity.y);
			}
		}
		#endregion


		#region Wandering

		public void Wandering(bool fixedUpdate)
		{
			if (!isServer)
			{
				return;
			}

			if (state == GroundState.Dying)
			{
				return;
			}

			if (!fixedUpdate)
			{
				if (Time.time > lastWanderChange + timeToChangeWanderDir)
				{
					ChooseDir();
					lastWanderChange = Time.time;
				}
			}
			else
			{
				rb2d.velocity = new Vector2(wanderDir.x * _unit.moveSpeed * Time.fixedDeltaTime, rb2d.velocity.y);
			}
		}

		public void ChooseDir()
		{
			if (!isServer)
			{
				return;
			}

			if (state == GroundState.Dying)
			{
				return;
			}

			Vector2 tempDir;
			// The int overload returns 0 to 100, so left is chosen on 51 of the 101 values.
			float random = UnityEngine.Random.Range(0, 101);

			if (random >= 50)
			{
				tempDir = Vector2.left;
				Vector3 scale = rb2d.transform.localScale;
				scale.x = 1;
				rb2d.transform.localScale = scale;
				facingRight = true;
			}
			else
			{
				tempDir = Vector2.right;
				Vector3 scale = rb2d.transform.localScale;
				scale.x = -1;
				rb2d.transform.localScale = scale;
				facingRight = false;
			}
			wanderDir = tempDir;
		}

		#endregion

		#region Attack

		public void Flip()
		{

			// Uses the same facing rule as Aggroing, and target must be non-null when this runs.
			float targetDir = _transform.position.x - target.position.x;

			Vector3 dir = target.position - _transform.position;
			Vector3 scale;

			if (targetDir > 0)
			{
				scale = transform.localScale;
				scale.x = 1;
				rb2d.transform.localScale = scale;
				facingRight = true;
				return;
			}

			scale = transform.localScale;
			scale.x = -1;
			rb2d.transform.localScale = scale;
			facingRight = false;
			return;
		}

		#endregion



		#region Death

		/// <summary>
		/// Entering Dying makes every state method return early. Destruction then despawns the body
		/// after deadTime seconds.
		/// </summary>
		public void Death()
		{
			if (_scapegoat != null)
				_scapegoat.On = false;
			_collider2D.enabled = false;
			rb2d.isKinematic = true;
			state = GroundState.Dying;

			_animator.SetBool("Attack", false);

			_animator.SetBool("Death", true);
			Invoke("Destruction", deadTime);
			RpcOnDeath();
		}

		public void Destruction()
		{
			_unit.despawner.Despawn();
		}
		#endregion

		#region Knockback

		public void Knockback()
		{
			if (disableBodyKnockback)
				return;

			// Pushes horizontally away from the target. After normalizing only the sign of x
			// matters, and equal x gives a zero vector.
			Vector3 dir = target.position - _transform.position;

			Vector2 knockbackDir = new Vector2(-dir.x, 0);

			_knockback.ApplyKnockback(knockbackDir.normalized, time, magnitude);
		}

		public void Knockback(Vector2 targetPos)
		{
			if (disableBodyKnockback)
				return;

			Vector2 dir = targetPos - (Vector2)_transform.position;

			Vector2 knockbackDir = new Vector2(-dir.x, 0);

			_knockback.ApplyKnockback(knockbackDir.normalized, time, magnitude);
		}
		#endregion

		#region Attack
		public void Attacking()
		{
			if (_scapegoat != null)
				_scapegoat.On = false;

			if (flipOnAttack)
			{
				Flip();
			}

			// The Attack trigger fires at most once every attackFrequency seconds.
			if (lastAttack + attackFrequency < Time.time)
			{
				_animator.SetTrigger("Attack");
				lastAttack = Time.time;
			}
			// Between swings the enemy turns to face the target. With flipOnAttack it has already
			// turned above.
			if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
			{
				if (!flipOnAttack)
				{
					Flip();
				}
			}
		}

		public bool IsOnGoodDistanceOfTheTarget()
		{

			if (target == null)
			{
				return false;
			}

			return Math.Abs(Vector2.Distance(transform.position, target.position)) <= idealDistance;
		}
		#endregion

		private bool paralized = false;
		private Collider2D _collider2D;

		public string targetName;

		public void Update()
		{
			if (!isServer)
			{
				return;
			}

			// The local paralized flag records the paralysis, so the recovery branch below runs
			// once per paralysis.
			if (_unit.paralized)
			{
				if (_scapegoat != null)
				{
					_scapegoat.On = false;
					_scapegoat.checkTime = Time.time;
				}
				paralized = true;
				return;
			}

			if (paralized && !_unit.paralized)
			{
				if (state != GroundState.Attacking)
				{
					if (_scapegoat != null)
					{
						_scapegoat.On = true;
						_scapegoat.checkTime = Time.time;
					}
				}
				paralized = false;
			}

			// Any state other than Dying falls back to Wandering here, so Attacking and Aggroing
			// never run with a null target.
			if (target == null)
			{
				if (state != GroundState.Dying && state != GroundState.Wandering)
				{
					state = GroundState.Wandering;
					ChooseDir();
				}
			}

			else if (!target.gameObject.activeSelf)
			{
				if (state != GroundState.Dying)
				{
					Debug.LogWarning("BIIIIIIIIIIRLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL");
					target = null;
					state = GroundState.Wandering;
					ChooseDir();
				}
			}

			// Runs before the dispatch below, so a state change it makes takes effect in the same
			// frame.
			MeleeAttack();

			if (state == GroundState.Dying)
			{
				return;
			}

			switch (state)
			{
				case GroundState.Wandering:
					Wandering(false);
					break;
				case GroundState.Aggroing:
					Aggroing(false);
					break;
				case GroundState.Attacking:
					Attacking();
					break;
				case GroundState.Dying:
					break;
				default:
					break;
			}
		}

		public void MeleeAttack()
		{
			if (!willHaveMeleeAttack || state == GroundState.Dying) return;

			if (IsOnGoodDistanceOfTheTarget())
			{
				// The state only switches to Attacking while the animator is not already playing
				// Attack.
				if (!_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
					state = GroundState.Attacking;
			}
			else
			{
				if (state == GroundState.Attacking)
				{
					if (_scapegoat != null)
					{
						_scapegoat.On = true;
						_scapegoat.checkTime = Time.time;
					}

					// The attack state is held while the last swing is more recent than
					// turnOffAnimationTime.
					if (lastAttack + turnOffAnimationTime > Time.time)
						return;

					if (target != null)
						state = GroundState.Aggroing;
					else
						state = GroundState.Wandering;
				}
			}
		}

		private Scapegoat _scapegoat;

		public void FixedUpdate()
		{
			if (!isServer)
			{
				return;
			}

			// Dying, Attacking and paralysis all stop horizontal motion but keep vertical
			// velocity.
			if (state == GroundState.Dying || state == GroundState.Attacking)
			{
				rb2d.velocity = new Vector2(0, rb2d.velocity.y);
				_animator.SetFloat("Speed", Mathf.Abs(0));
				return;
			}

			if (_unit.paralized)
			{
				rb2d.velocity = new Vector2(0, rb2d.velocity.y);
				_animator.SetFloat("Speed", Mathf.Abs(0));
				return;
			}

			if (target == null)
			{
				if (state != GroundState.Dying && state != GroundState.Wandering)
				{
					state = GroundState.Wandering;
					ChooseDir();
				}
			}
			switch (state)
			{
				case GroundState.Wandering:
					Wandering(true);
					break;
				case GroundState.Aggroing:
					Aggroing(true);
					break;
				default:

					break;
			}

			// The Speed parameter follows the actual horizontal velocity, whichever direction it
			// points.
			_animator.SetFloat("Speed", Mathf.Abs(rb2d.velocity.x));
		}

		[ClientRpc]
		public void RpcOnHit()
		{
			OnHit?.Invoke();
		}

		[ClientRpc]
		public void RpcOnDeath()
		{
			// Repeats the server's kinematic and collider changes on each client.
			rb2d.isKinematic = true;
			_collider2D.enabled = false;
			OnDeath?.Invoke();
		}

		[ClientRpc]
		public void RpcOnAggro()
		{
			OnAggro?.Invoke();
		}
	}
}
