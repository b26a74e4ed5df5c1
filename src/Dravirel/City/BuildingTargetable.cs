/*
 * Presents a building as a target, reading current, maximum and normalized health live from
 * BuildingHealth and the id from Lot, with zero move speed and constant armor and level.
 */
using DebuggingEssentials;
using UnityEngine;
using Dravirel.Buildings;
using Dravirel.RPG;

namespace Dravirel.City
{
    public class BuildingTargetable : MonoBehaviour, ITarget
    {
        public event ITargetEventHandler OnDamageApplied;

        private BuildingHealth _health;
        private Lot _lot;
        public GameObject Target => gameObject;
        public float CurrentHealth => _health.currentHp;
        public float MoveSpeed => 0;
        public float MaxHealth => _health.maxHp;
        public float NormalizedHealth => _health.Normalized;
        public PXKnockback Knockback => null;

        // Start is called before the first frame update
        void Start()
        {
            // Cached in Start, so any target query made before then meets null references.
            _health = GetComponent<BuildingHealth>();
            _lot = GetComponent<Lot>();
        }

        public string GetID()
        {
            return _lot.id;
        }

        public float GetMagicArmor()
        {
            return 30f;
        }

        public float GetArmor()
        {
            return 30f;
        }
        
        public void ThrowOnDamageApplied(DamageResult result, Hitbox hitbox)
        {
        }

        public bool IsDead()
        {
            // Dead here means health at or below zero, unlike BuildingHurtbox, which waits for the
            // lot to lose its building.
            return _health.currentHp <= 0;
        }
        
        public int GetLevel()
        {
            return 20;
        }
    }
}
