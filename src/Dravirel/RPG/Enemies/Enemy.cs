/*
 * Presents an enemy as a target by exposing its health, speed, armour, level and ID from sibling
 * components, and passes damage notifications on to listeners. On death it records the enemy in
 * the bestiary achievement once per translation id. Awake caches components and subscribes to the
 * health component's death event. Start then fills the public references and, on clients, makes
 * the rigidbody kinematic.
 */
using Mirror;
using DDebug;
using Dravirel.MONNetwork.Core;
using Rewired;
using UnityEngine;

namespace Dravirel.RPG.Enemies
{
	public class Enemy : NetworkBehaviour, ITarget
	{
		[Header("Enemy Name")]
		public string defaultName;
		public string translationId;

		[Header("=====")]
		public NoyahID noyahID;
		public Archetypes archetypes;
		public EnemyStats stats;
		public EnemyHealth health;

		public string EnemyName { get => defaultName; }

		public bool triggersBestiaryAcv = true;

		public event ITargetEventHandler OnDamageApplied;

		public GameObject Target { get => gameObject; }
		/// <summary>
		/// CurrentHealth reads the local value, while MaxHealth and NormalizedHealth read the
		/// networked ones.
		/// </summary>
		public float CurrentHealth { get => health._current; }
		public float MoveSpeed { get => stats.MoveSpeed; }
		public float MaxHealth { get => health._networkedMax; }
		public float NormalizedHealth { get => health._networkedNormalized; }

		public PXKnockback Knockback { get => _knockback; }

		// Cached
		private PXKnockback _knockback;
		private Rigidbody2D _rb2d;
		private EnemyHealth _enemyHealth;

		public string GetID()
		{
			return noyahID.GetID();
		}

		public float GetArmor()
		{
			return stats.Armor;
		}

		public float GetMagicArmor()
		{
			return stats.MagicArmor;
		}

		private void Awake()
		{
			_knockback = GetComponent<PXKnockback>();
			_enemyHealth = GetComponent<EnemyHealth>();
			_enemyHealth.OnDeath += EnemyHealthOnOnDeath;
		}

		void Start()
		{
			noyahID = GetComponent<NoyahID>();
			archetypes = GetComponent<Archetypes>();
			stats = GetComponent<EnemyStats>();
			health = GetComponent<EnemyHealth>();

			_rb2d = GetComponent<Rigidbody2D>();

			// Only the server simulates physics. Clients set their copy kinematic so forces and
			// gravity do not move it.
			if (!isServer)
				_rb2d.isKinematic = true;
		}

		/// <summary>
		/// Raises OnDamageApplied with the result and hitbox, and does nothing when no listener is
		/// subscribed.
		/// </summary>
		public void ThrowOnDamageApplied(DamageResult result, Hitbox hitbox)
		{
			OnDamageApplied?.Invoke(result, hitbox);
		}

		public bool IsDead()
		{
			// Anything below 1 counts as dead, so an enemy with 0.6 health left is already dead.
			return health._current < 1;
		}

		public int GetLevel()
		{
			return stats.currentLevel;
		}
		
		
		private void EnemyHealthOnOnDeath(float normalized, float amount, float max, float normalizedshell)
		{
			// Steam must be initialised and a save must be loaded. The ContainsKey check means
			// each translationId adds bestiary progress only once, however many times that enemy
			// dies.
			if (triggersBestiaryAcv && 
			    SteamManager.Initialized && 
			    NoyahSave.Instance != null && 
			    !NoyahSave.Instance.achievementStats.bestiary.ContainsKey(translationId))
			{
				NoyahSave.Instance.achievementStats.bestiary.Add(translationId, true);
				NoyahAchievements.Instance.IncrementProgressStat("bestiary", 1);
			}
		}
	}
}
