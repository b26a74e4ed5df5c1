/*
 * Exposes a player as an ITarget for combat code. Health, Stats, Level, Mana and knockback are
 * looked up on the same object in Start. Health and level figures are read from the network-synced
 * n* fields, so they hold on every client and not only the owner. HitData bundles the details of
 * one hit on a target.
 */
using com.ootii.Messages;
using Mirror;
using Dravirel.MONNetwork.Core;
using UnityEngine;

namespace Dravirel.RPG
{
	public class Hero : NetworkBehaviour, ITarget
	{
		public Heroes heroes;
		public static Hero Instance;
		NoyahID _id;
		Health _health;
		Stats _stats;
		Level _level;
		Mana _mana;
		PXKnockback _knockback;


		public event ITargetEventHandler OnDamageApplied;

        public GameObject Target
        {
            get { return this.gameObject; }
        }

        public float CurrentHealth
        {
            get { return _health.nCurrent; }
        }

        public float MoveSpeed
		{
			get { return 0f; }
		}

        public float MaxHealth
		{
			get { return _health.nMax; }
		}

		public float NormalizedHealth
		{
			get { return _health.nNormalized; }
		}

		public PXKnockback Knockback
		{
			get { return _knockback; }
		}


		private void Start()
        {
	        // Only the owning client registers as the static Instance, but every copy caches its
	        // components.
	        if (hasAuthority) Instance = this;

	        _id = GetComponent<NoyahID>();
	        _health = GetComponent<Health>();
			_stats = GetComponent<Stats>();
			_level = GetComponent<Level>();
			_mana = GetComponent<Mana>();
			_knockback = GetComponent<PXKnockback>();
		}


		public string GetID()
		{
			return _id.GetID();
		}

		public float GetMagicArmor()
        {
			// Armor is read from Stats' backing fields rather than their modified Current values.
			return _stats._magicArmor;
        }

		public float GetArmor()
        {
			return _stats._armor;
        }

        public void ThrowOnDamageApplied(DamageResult result, Hitbox hitbox)
        {
            OnDamageApplied?.Invoke(result, hitbox);
        }

        public bool IsDead()
        {
            // Synced HP is rounded to whole numbers, so anything below 1 counts as dead.
            return _health.nCurrent < 1;
        }

		public int GetLevel()
		{
			return _level.nLevel;
		}
	}

	/// <summary>
	/// Holds the target, amount, critical flag, damage type and hitbox id of one hit, without any
	/// behaviour.
	/// </summary>
	public class HitData
	{
		public ITarget target;
		public float damage;
		public bool isCritical;
		public DamageType damageType;
		public string hitboxId;

		public HitData(ITarget target, float damage, bool isCritical, DamageType damageType, string hitboxId)
		{
			this.target = target;
			this.damage = damage;
			this.isCritical = isCritical;
			this.damageType = damageType;
			this.hitboxId = hitboxId;
		}
	}
}
