/*
 * Runs a boss with three attacks on the server and mirrors their effects on clients. Start places
 * the boss at the IceBossSpawnPoint object on every instance, but only the server hooks death and
 * starts IA. After spawnDelay, IA loops: it heals while no player is sensed, waits, starts an
 * attack coroutine, waits for it to end, then pauses. Each attack that completes replaces
 * _possibleStates with the other two attacks. Projectiles and spikes reach clients through
 * ClientRpcs, and death triggers client effects, mythic rewards and the end of the dungeon.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using Mirror;

using MEC;

using SensorToolkit;

using UnityEngine;

using Dravirel.Helpers;

using Dravirel.Invasion;

using Dravirel.Misc;

using Dravirel.RPG;
using Dravirel.RPG.Enemies;

using MoreMountains.Feedbacks;

namespace Dravirel.Rooms.Dungeons.Bosses
{
    using Time = UnityEngine.Time;
	public class IceBossScript : NetworkBehaviour
	{
		[HeaderAttribute("General")]
		public Vector2 spawnPosition;
		/// <summary>
		/// Its detections count as a player being present; IA attacks only while it sees something.
		/// </summary>
		public RangeSensor2D player;
		public string deathFeedback;

		[HeaderAttribute("Parameters")]
		public float spawnDelay = 3f;
		public float delayBetweenStates = 3f;

		[HeaderAttribute("States", order = 0)]
		[HeaderAttribute("Bouncing", order = 1)]
		public string bouncingCast;
		public float bouncingStartDelay = 0.5f;
		public string bouncingEnd;
		public int maxBounces = 10;
		public float bouncingTimeLimit = 10f;
		public float bounceVelocity = 1000f;
		public float returnTime = 5f;
		/// <summary>
		/// Bounce converts this arc in degrees to arc steps; 120 gives round(120*24/360) = 8.
		/// </summary>
		public float possibleArcDegree = 120f;

		public string bounceFeedback;
		public string bounceLHFeedback;
		/// <summary>
		/// One ray sensor per side; during Bounce a detection flips the velocity component on that
		/// sensor's axis.
		/// </summary>
		public SensorToolkit.RaySensor2D Up;
		public SensorToolkit.RaySensor2D Down;
		public SensorToolkit.RaySensor2D Left;
		public SensorToolkit.RaySensor2D Right;
		/// <summary>
		/// Any detection here ends the bounce loop at its next check.
		/// </summary>
		public SensorToolkit.RangeSensor2D Check;
		/// <summary>
		/// Divisor for the angle step in ShootAllDirections; 24 gives 15 degrees between shots.
		/// </summary>
		public float bounceBulletsAmount = 24f;
		public float lowHealthPercentage = 40f;

		/// <summary>
		/// True when health is at or below lowHealthPercentage of max; for example 350 of 1000
		/// gives 35, which is at or below 40.
		/// </summary>
		private bool lowHp
		{
			get
			{
				return _health._current * 100f / _health.Max <= lowHealthPercentage;
			}
		}

		[HeaderAttribute("Spiking")]
		public string spikingCast;
		public string spikingEnd;

		/// <summary>
		/// SpikeFunction reads this list in pairs, indexing i and i+1, so it needs an even count.
		/// </summary>
		public List<GameObject> spikes = new List<GameObject>();

		public float startSpikeDelay = 2f;
		public float delayBetweenSpikes = 0.1f;
		public float spikeDuration = 1.5f;
		public string spikeFeedback;

		[HeaderAttribute("Shooting")]
		public string shootingCast;
		public string shootingEnd;
		public int bulletAmount = 24;
		public float delayToStartShooting = 0.5f;
		public float delayBetweenBullets = 0.5f;
		public float bulletVelocity = 1000f;
		public float bulletDuration = 7f;
	
		public string bulletFeedback;
		public GameObject bullet;
		public Transform bulletSpawnPoint;

		private enum States
		{
			Bouncing,
			Spiking,
			Shooting
		}
		
		/// <summary>
		/// Candidates for ChooseBehaviour: all three at start, then the two set by whichever attack
		/// last completed.
		/// </summary>
		private List<States> _possibleStates = new List<States>();
		/// <summary>
		/// Handle of the attack coroutine in progress; IA polls it while waiting and kills it on
		/// death.
		/// </summary>
		private CoroutineHandle _currentState;
		private Rigidbody2D _rigidBody;
		private EnemyHealth _health;
		private EnemyStats _stats;
		private Animator _animator;
		private PXFeedbackPlayer _feedback;

		[HeaderAttribute("Death Feedback")]
		public GameObject deathFeedbackPrefab;

		private void Start()
		{
			_rigidBody = GetComponent<Rigidbody2D>();
			_health = GetComponent<EnemyHealth>();
			_stats = GetComponent<EnemyStats>();
			_animator = GetComponent<Animator>();
			_feedback = GetComponent<PXFeedbackPlayer>();

			spawnPosition = GameObject.FindWithTag("IceBossSpawnPoint").transform.position;

			transform.position = spawnPosition;

			_possibleStates.Add(States.Bouncing);
			_possibleStates.Add(States.Spiking);
			_possibleStates.Add(States.Shooting);

			// Clients stop here. The death handler and attack logic run only on the server, which
			// drives clients through the Rpc methods.
			if (!isServer) return;

			if (isServer) _health.OnDeath += HealthOnOnDeath;

			Timing.RunCoroutine(IA());
		}

		[ClientRpc]
		public void RpcDeathFX()
		{
			if (NoyahSave.Instance != null)
				NoyahSave.Instance.achievementStats.killIceBoss = true;

			if (deathFeedbackPrefab != null)
			{
				GameObject instantiated = Instantiate(deathFeedbackPrefab, transform.position, Quaternion.identity);
				Destroy(instantiated, 5f);
				instantiated.GetComponent<MMFeedbacks>().PlayFeedbacks(true);
			}
		}

		/// <summary>
		/// Death handler, subscribed on the server only. It sends death effects to clients and, if
		/// a cluster is active, ends the dungeon. In a mythic cluster it first grants the
		/// achievement and raises the cluster's key.
		/// </summary>
		private void HealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
		{
			RpcDeathFX();
			if (RoomClusterManager.Instance.currentCluster != null)
			{
				if (RoomClusterManager.Instance.currentCluster.IsMythic)
				{
					// The achievement call is wrapped so that a failure is logged and the key and
					// EndDungeon steps still run.
					try
					{
						InvasionManager.Instance.KillBossOnMythicAchievement("defeat_galmannik");
					}
					catch (Exception e)
					{
						Debug.LogError(e);
					}

					string clusterID = RoomClusterManager.Instance.currentCluster.id;
					int keyTimes = RoomClusterManager.Instance.ShouldIncreaseKeyTimes();
					// A nonzero keyTimes yields keyTimes + 1 IncreaseKey calls in all; for example
					// 2 gives one call before the loop and two inside it.
					if (keyTimes != 0)
					{
						RoomClusterManager.Instance.IncreaseKey(clusterID);
						for (int i = 0; i < keyTimes; i++)
							RoomClusterManager.Instance.IncreaseKey(clusterID);
					}
				}

				RoomClusterManager.Instance.EndDungeon();
			}
		}

		private void ChooseBehaviour()
		{
			// Draws an index into _possibleStates with PXDice.Range, starts the matching coroutine
			// and stores its handle for IA to wait on.
			switch (_possibleStates[PXDice.Range(0, _possibleStates.Count)])
			{
				case States.Bouncing:
					_currentState = Timing.RunCoroutine(Bounce());
					break;
				case States.Spiking:
					_currentState = Timing.RunCoroutine(Spike());
					break;
				case States.Shooting:
					_currentState = Timing.RunCoroutine(Shoot());
					break;
				default:
					break;
			}
		}

		private IEnumerator<float> IA()
		{
			yield return Timing.WaitForSeconds(spawnDelay);

			while (!_health.isDead)
			{
				// With no player in range the boss adds 10000 health and checks again next frame
				// without attacking.
				if (player.DetectedObjects.Count == 0)
				{
					_health.Add(10000f);
					yield return 0f;
					continue;
				}
				
				// A fixed 3 seconds precede each attack, in addition to delayBetweenStates after
				// it.
				yield return Timing.WaitForSeconds(3f);
				
				ChooseBehaviour();
				
				// Polls every frame until the attack ends; death breaks out of the wait at once.
				while (_currentState.IsRunning && !_health.isDead)
					yield return 0f;
				
				if (_health.isDead) break;
				
				yield return Timing.WaitForSeconds(delayBetweenStates);
			}
			
			// Reached once health reports dead; the running attack is killed so it stops moving or
			// firing.
			_feedback.PlayFeedback(deathFeedback);
			
			Timing.KillCoroutines(_currentState);
		}

		private IEnumerator<float> Bounce()
		{
			#region Start

			_feedback.PlayFeedback(bouncingCast);
			
			yield return Timing.WaitForSeconds(bouncingStartDelay);

			_animator.SetBool("Attack1", true);

            // With the default 120 degrees this gives 8 steps, so the pick starts at -4 with an
            // upper bound of 5 given to PXDice.Range. The pick minus 6, times 2π/64, is the launch
            // angle in radians.
            int arcSteps = Mathf.RoundToInt(possibleArcDegree * 24f / 360f);
            float rad = (PXDice.Range(-arcSteps / 2, arcSteps / 2 + 1) - 6f) * 2f * Mathf.PI / 64f;

            float velocityMag = bounceVelocity;
            float x = Mathf.Cos(-rad) * velocityMag;
            float y = Mathf.Sin(-rad) * velocityMag;

            // Scaled by the fixed timestep, so with bounceVelocity 1000 and a step of 0.02 the
            // launch speed is 20 units per second.
            Vector2 velocity = new Vector3(x * Time.fixedDeltaTime, y * Time.fixedDeltaTime);
            
           _rigidBody.velocity = velocity;

            #endregion

            #region CollisionPhysics

            int counter = 0;
            float timer = 0;
            // A sensor in this list cannot flip the velocity again. An axis's entries are cleared
            // only when a sensor on that axis makes the frame's first contact, so steady contact
            // with one wall does not flip the direction back and forth.
            List<RaySensor2D> last = new List<RaySensor2D>();
            // Marks the frame's first contact; only that contact clears entries and counts a
            // bounce, so hitting two sides in one frame counts once.
            bool colide = false;
            
            // Stops after maxBounces counted bounces, after bouncingTimeLimit seconds of
            // accumulated frame time, or when Check detects anything.
            while (counter < maxBounces && timer < bouncingTimeLimit && Check.DetectedObjects.Count == 0)
            {
	            Vector2 temp = _rigidBody.velocity;

	            if (Up.DetectedObjects.Count > 0 && !last.Contains(Up))
	            {
		            temp = new Vector2(temp.x, -temp.y);
		            if (!colide)
		            {
			            last.Remove(Up);
			            last.Remove(Down);
			            colide = true;
			            counter++;
		            }

		            last.Add(Up);
		            _feedback.PlayFeedback(bounceFeedback);
	            }

	            if (Down.DetectedObjects.Count > 0 && !last.Contains(Down))
	            {
		            temp = new Vector2(temp.x, -temp.y);
		            if (!colide)
		            {
			            last.Remove(Up);
			            last.Remove(Down);
			            colide = true;
			            counter++;
		            }

		            last.Add(Down);
		            _feedback.PlayFeedback(bounceFeedback);
	            }

	            if (Left.DetectedObjects.Count > 0 && !last.Contains(Left))
	            {
		            temp = new Vector2(-temp.x, temp.y);

		            if (!colide)
		            {
			            last.Remove(Left);
			            last.Remove(Right);
			            colide = true;
			            counter++;
		            }
		            last.Add(Left);
		            _feedback.PlayFeedback(bounceFeedback);
	            }

	            if (Right.DetectedObjects.Count > 0 && !last.Contains(Right))
	            {
		            temp = new Vector2(-temp.x, temp.y);

		            if (!colide)
		            {
			            last.Remove(Left);
			            last.Remove(Right);
			            colide = true;
			            counter++;
		            }
		            last.Add(Right);
		            _feedback.PlayFeedback(bounceFeedback);
	            }

	            // At low health, every frame with a counted bounce also fires a full ring of
	            // bullets.
	            if (colide && lowHp)
	            {
		            ShootAllDirections();
		            _feedback.PlayFeedback(bounceLHFeedback);
	            }
	            colide = false;


	            _rigidBody.velocity = temp;
	            timer += Time.deltaTime;
	            yield return 0f;
            }

            #endregion

            #region End

            _rigidBody.velocity = Vector2.zero;
            // Glides back to spawnPosition over returnTime; the wait ends when the tween completes
            // or is killed, and the position is then set exactly.
            Tween tween = transform.DOMove(spawnPosition, returnTime);
            while (tween.IsComplete() != true && tween.IsActive())
	            yield return 0F;
            transform.position = spawnPosition;

            _rigidBody.velocity = Vector2.zero;

            _animator.SetBool("Attack1", false);
            _possibleStates = new List<States>()
            {
            States.Spiking,
            States.Shooting,
            };
            _feedback.PlayFeedback(bouncingEnd);
            #endregion
        }

        public void ShootAllDirections()
        {
            // Fires bulletAmount shots with an angle step of 2π/bounceBulletsAmount, so with both
            // at 24 the shots form a full circle 15 degrees apart. For i = 0, rad is -π/2, which
            // gives velocity (0, bulletVelocity) straight up and rotation 90.
            for (int i = 0; i < bulletAmount; i++)
            {
                _feedback.PlayFeedback(bulletFeedback);
                float rad = (i - 6f) * 2f * Mathf.PI / bounceBulletsAmount;
                float velocityMag = bulletVelocity;
                float x = Mathf.Cos(-rad) * velocityMag;
                float y = Mathf.Sin(-rad) * velocityMag;

                Vector2 velocity1 = new Vector3(x, y);
                RpcInvokeProjectile(bulletSpawnPoint.position, -i * 360f / bounceBulletsAmount + 90f, velocity1);
            }
        }
		
		private IEnumerator<float> Spike()
		{
			_feedback.PlayFeedback(spikingCast);
			_animator.SetBool("Attack2", true);
			
			yield return Timing.WaitForSeconds(startSpikeDelay);
			
			// Clients run their own copy of the spike sequence; the server runs it here and waits
			// for it to finish before ending the attack.
			RpcPlaySpikeOnClient();
			CoroutineHandle routine = Timing.RunCoroutine(SpikeFunction());

			// Resumes once the server's sequence has raised its last pair; spikes from that pair
			// may still be up, since each DisableSpike runs on its own.
			yield return Timing.WaitUntilFalse(() => routine.IsRunning);

			_animator.SetBool("Attack2", false);

			_possibleStates = new List<States>()
			{
				States.Bouncing,
				States.Shooting,
			};
			_feedback.PlayFeedback(spikingEnd);
		}

		[ClientRpc]
		public void RpcPlaySpikeOnClient()
		{
			// The host already runs the sequence in Spike, so only clients without a server start
			// it here.
			if (isServer) return;
			
			Timing.RunCoroutine(SpikeFunction());
		}

		private IEnumerator<float> SpikeFunction()
		{
			// Raises spikes two at a time with delayBetweenSpikes between pairs, and each spike is
			// lowered spikeDuration later by its own coroutine. For example, 10 spikes at 0.1 s
			// take about 0.5 s to raise.
			for (int i = 0; i < spikes.Count; i += 2)
			{
				_feedback.PlayFeedback(spikeFeedback);
				spikes[i].SetActive(true);
				spikes[i + 1].SetActive(true);

				Timing.RunCoroutine(DisableSpike(spikes[i]));
				Timing.RunCoroutine(DisableSpike(spikes[i + 1]));

				yield return Timing.WaitForSeconds(delayBetweenSpikes);
			}
		}

		private IEnumerator<float> DisableSpike(GameObject spike)
		{
			yield return Timing.WaitForSeconds(spikeDuration);
			spike.SetActive(false);
		}

		private IEnumerator<float> Shoot()
		{
			// Without a prefab the attack ends at once, leaving _possibleStates unchanged, and IA
			// moves on.
			if (bullet == null)
			{
				Debug.LogError("Esqueceu de colocar o prefab da bullet");
				yield break;
			}

			_feedback.PlayFeedback(shootingCast);
			_animator.SetBool("Attack3", true);

			yield return Timing.WaitForSeconds(delayToStartShooting);
			
			// Each step fires two opposite bullets. With 24 bullets the step is 15 degrees: i = 1
			// gives velocity and rotation at 75 degrees, and its twin at -105. With 0.5 s between
			// steps, firing lasts about 12 s.
			for (int i = 0; i < bulletAmount; i++)
			{
				_feedback.PlayFeedback(bulletFeedback);
				float rad = (i - 6f) * 2f * Mathf.PI / bulletAmount;
				float velocityMag = bulletVelocity;
				float x = Mathf.Cos(-rad) * velocityMag;
				float y = Mathf.Sin(-rad) * velocityMag;

				Vector2 velocity1 = new Vector3(x, y);
				Vector2 velocity2 = new Vector3(-x, -y);

				RpcInvokeProjectile(bulletSpawnPoint.position, -i * 360f / bulletAmount + 90f, velocity1);
				RpcInvokeProjectile(bulletSpawnPoint.position, -i * 360f / bulletAmount - 90f, velocity2);

				yield return Timing.WaitForSeconds(delayBetweenBullets);
			}

			_animator.SetBool("Attack3", false);
			_possibleStates = new List<States>()
			{
				States.Bouncing,
				States.Spiking,
			};
			_feedback.PlayFeedback(shootingEnd);
		}

		[ClientRpc]
		public void RpcInvokeProjectile(Vector3 point, float rotation, Vector3 velocity)
		{
			try
			{
				GameObject projectileGo = Lean.Pool.LeanPool.Spawn(bullet, point, Quaternion.identity, null);


				projectileGo.transform.rotation = Quaternion.Euler(0, 0, rotation);
				ProjectileController projectile = projectileGo.GetComponent<ProjectileController>();
				projectile.Shoot(velocity);
				projectile.timeAlive = bulletDuration;
				projectileGo.GetComponent<HurtDamager>()._stats = _stats;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}
}
