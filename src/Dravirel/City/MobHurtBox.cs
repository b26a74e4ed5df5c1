/*
 * Lets combat code hit an enemy through the hurtbox interface, using components cached in Start.
 * Enemy health handles damage and death, enemy stats give level and armor, and there are an id
 * component, knockback, stun and a stats modifier. Burning runs only on the server as a coroutine
 * that deals magic damage every half second until its timer ends, and a new burn replaces a
 * running one. Slow and stun pass to their components and do nothing when those components are
 * missing.
 */
using System.Collections;
using DebuggingEssentials;
using MoreMountains.InventoryEngine;
using UnityEngine;
using Mirror;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.UI.RPG;
using Lean.Pool;
using UniRx;
using UnityEngine.AI;

namespace Dravirel.City
{
    public class MobHurtBox : NetworkBehaviour, IHurtBox
    {
        public HurtBoxType type;

        private EnemyStats _stats;
        private NoyahID _noyahId;
        private EnemyHealth _health;
        private PXKnockback _knockback;
        private Stun _stun;
        private StatsModifier _statsModifier;

        public bool burning;
        /// <summary>
        /// Handle of the running burn, kept so that the next AddBurning can stop it.
        /// </summary>
        private Coroutine _burningRoutine;
        
        // Start is called before the first frame update
        void Start()
        {
            _stun = GetComponent<Stun>();
            _health = GetComponent<EnemyHealth>();
            _noyahId = GetComponent<NoyahID>();
            _stats = GetComponent<EnemyStats>();
            _knockback = GetComponent<PXKnockback>();
            _statsModifier = GetComponent<StatsModifier>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public string Id
        {
            get
            {
                if (_noyahId != null)
                {
                    return _noyahId.GetID();
                }

                // Fixed fallback id used when the object has no NoyahID.
                return "xupeta";
            }
        }

        public bool IsImmune => false;

        public bool IsOwner
        {
            get
            {
                return isServer;
            }
        }

        public bool IsDead => _health._current <= 0;
        public GameObject GameObject => gameObject;
        public IHealth Health => _health;
        public Mana Mana => null;
        public Stats Stats => null;
        /// <summary>
        /// These need an EnemyStats on the object; without one they throw.
        /// </summary>
        public float Level => _stats.currentLevel;
        public float Armor => _stats._armor;
        public float MagicArmor => _stats._magicArmor;

        public HurtBoxType Type => type;

        public PXKnockback Knockback => _knockback;

        public void AddPoison(float value, float timing)
        {
        }

        

        /// <summary>
        /// The first tick lands at once, before any wait, and then one lands every half second
        /// while the timer is waiting.
        /// </summary>
        IEnumerator Burning(float damage, float timing)
        {
            burning = true;

            PXTimer _timer = new PXTimer();
            _timer.StartTimer(timing);

            while (_timer.Waiting)
            {
                Debug.Log("FOGIN!");
                _health.RemoveHP(damage, DamageType.Magic, false);
                yield return new WaitForSeconds(.5f);
            }

            // Cleared only when the loop ends; a replacing burn sets it again at once, so it stays
            // true across a swap.
            burning = false;
        }
        
        public void AddBurning(float value, float timing)
        {
            // Server only, so each tick is applied once rather than on every client.
            if (isServer)
            {
                // Stop the burn already running, if any, so a new burn replaces it.
                if (_burningRoutine != null) StopCoroutine(_burningRoutine);
                _burningRoutine = StartCoroutine(Burning(value, timing));
            }
        }

        public void AddSlow(float value, float timing)
        {
            if (_statsModifier != null)
            {
                _statsModifier.AddMoveSpeedModifier("projectile", -value, timing, false);
            }
        }

        public void AddStun(float timing)
        {
            if (_stun != null)
            {
                _stun.AddParalyze(ParalyzeType.Stun, timing);
            }
        }
        
        public void InternalDamageHandle()
        {
        }

    }
}
