/*
 * Lets combat code hit a building through the hurtbox interface. Health comes from BuildingHealth
 * and the id from Lot, with fixed level and armor values and no mana, stats or knockback.
 */
using DebuggingEssentials;
using Mirror;
using Dravirel.RPG;
using UnityEngine;
using UnityEngine.Serialization;

namespace Dravirel.City
{
    public class BuildingHurtbox : NetworkBehaviour, IHurtBox
    {
        private IHealth _health;
        private Lot _lot;
        
        /// <summary>
        /// Looks the Lot up on every read, so it works even before Start caches _lot.
        /// </summary>
        public string Id => GetComponent<Lot>().id;

        // Start is called before the first frame update
        void Start()
        {
            _health = GetComponent<BuildingHealth>();
            _lot = GetComponent<Lot>();
        }

        public bool IsImmune
        {
            get
            {
                // A building at zero health takes no more hits; the cast relies on the
                // BuildingHealth fetched in Start.
                return ((BuildingHealth) _health).currentHp <= 0;
            }
        }

        public bool IsOwner
        {
            get
            {
                return isServer;
            }
        }
        

        /// <summary>
        /// Death follows the lot losing its building, not health, so a building at zero hp is
        /// immune but not yet dead.
        /// </summary>
        public bool IsDead => _lot.buildingType == BuildingType.None;
        public GameObject GameObject => gameObject;
        public IHealth Health => _health;
        public Mana Mana => null;
        public Stats Stats => null;
        public float Level => 20;
        public float Armor => 30;
        public float MagicArmor => 30;

        public HurtBoxType Type => HurtBoxType.NPC;

        public PXKnockback Knockback => null;

        public void AddSlow(float value, float timing)
        {
        }

        public void AddPoison(float value, float timing)
        {
        }

        public void AddBurning(float value, float timing)
        {
        }

        public void AddStun(float timing)
        {
        }

        public void InternalDamageHandle()
        {
            
        }
    }
}
