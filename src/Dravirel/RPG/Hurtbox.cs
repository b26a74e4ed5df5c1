/*
 * Player-side receiver of damage: implements IHurtBox so HurtDamager can read the player's armor,
 * level, health and immunity and can push statuses and knockback into it. Only the instance with
 * authority sets itself as Instance, creates the tolerance timer and reads Health and PXKnockback.
 * InternalDamageHandle opens a 0.8 s tolerance window and relays the hit through a Command and
 * ClientRpc, so OnTakeDamage fires on every client. On trigger stay, the same timer also gates
 * contact hits this player deals to objects on enemy layers through IHurt.
 */
using System;
using com.ootii.Messages;
using Mirror;
using Dravirel.Helpers;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using UnityEngine;

namespace Dravirel.RPG
{
    public class Hurtbox : NetworkBehaviour, IHurtBox
    {
        public delegate void HurtboxEventHandler();

        public static Hurtbox Instance;

        public bool disabled;
        
        public LayerMask whatIsEnemy;
        private PXTimer hurtToleranceTimer;

        private PXKnockback _knockback;
        [SerializeField] private Animator _animator;
        private Health _playerHealth;

        private IHealth _health;
        private Mana _mana;
        private Stats _stats;
        public event HurtboxEventHandler OnTakeDamage;

        public string Id => GetComponent<NoyahID>().GetID();
        /// <summary>
        /// Immune while the global Immunity flag is set or the 0.8 s tolerance timer is waiting
        /// after a hit.
        /// </summary>
        public bool IsImmune => Immunity.Instance.immune || hurtToleranceTimer.Waiting;
        public bool IsOwner => hasAuthority;
        public bool IsDead => _playerHealth.nCurrent <= 0f;
        public GameObject GameObject => gameObject;
        /// <summary>
        /// Resolved lazily and cached on first access.
        /// </summary>
        public IHealth Health
        {
            get
            {
                if (_health == null)
                {
                    _health = GetComponent<IHealth>();
                }
                return _health;
            }
        }

        public Mana Mana
        {
            get
            {
                if (_mana == null)
                {
                    _mana = GetComponent<Mana>();
                }
                return _mana;
            }
        }

        public Stats Stats
        {
            get
            {
                if (_stats == null)
                {
                    _stats = GetComponent<Stats>();
                }
                return _stats;
            }
        }

        /// <summary>
        /// Level and both armors come from the local player's singletons, whichever Hurtbox
        /// instance is asked.
        /// </summary>
        public float Level => Dravirel.RPG.Level.Instance.current;
        public float Armor => Dravirel.RPG.Stats.Instance.armor.Current;
        public float MagicArmor => Dravirel.RPG.Stats.Instance.magicArmor.Current;
        public HurtBoxType Type => HurtBoxType.Player;
        public PXKnockback Knockback => _knockback;

        public void AddPoison(float value, float timing)
        {
            PlayerDHMOT.Instance.AddPoison(value, timing);
        }

        public void AddBurning(float value, float timing)
        {
            PlayerDHMOT.Instance.AddBurning(value, timing);
        }

        public void AddStun(float timing)
        {
            Swift.Instance.AddStun(timing);
        }

        public void InternalDamageHandle()
        {
            // Starts the 0.8 s window that IsImmune and ComputeDamage both respect.
            hurtToleranceTimer.StartTimer(0.8f);
            CmdTakeDamage();
        }
        
        [Command]
        public void CmdTakeDamage()
        {
            RpcTakeDamage();
        }
        
        [ClientRpc]
        public void RpcTakeDamage()
        {
            OnTakeDamage?.Invoke();
        }

        private void Start()
        {
            if (!hasAuthority)
            {
                return;
            }
            // Only the controlled player becomes Instance; non-authority copies leave the timer
            // and component references unset.
            Instance = this;
            hurtToleranceTimer = new PXTimer();
            _playerHealth =  GetComponent<Health>();
            _knockback = GetComponent<PXKnockback>();
        }

        public void LateUpdate()
        {
            if (hasAuthority)
            {
                // The animator's Damage flag mirrors whether the player is currently being knocked
                // back.
                _animator.SetBool("Damage", _knockback.knockbacking);
            }
        }

        public void AddSlow(float value, float timing)
        {
           
        }

        public void ApplyMagicalDamage(float damage)
        {
            if (Immunity.Instance.immune)
            {
                return;
            }
            // Checks only the global immunity flag and skips the hurt-tolerance window.
            Dravirel.RPG.Health.Instance.Remove(damage, DamageType.Magic);
        }

        private void Update()
        {
            if (!hasAuthority)
            {
                return;
            }
            // The tolerance timer advances only here, once per frame on the authority instance.
            hurtToleranceTimer.Evaluate();
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            ComputeDamage(other.gameObject);
        }

        public void ComputeDamage(GameObject target)
        {
            if (!hasAuthority)
            {
                return;
            }
            
            if (Immunity.Instance.immune)
            {
                return;
            }

            if (disabled)
            {
                return;
            }

            // Contacts are ignored while the tolerance timer is waiting or still running.
            if (hurtToleranceTimer.Waiting || hurtToleranceTimer.isRunning)
            {
                return;
            }

            // True when the target's layer bit is already in the mask; e.g. mask 0b1010 with layer
            // 1 gives 0b1010 | 0b10 = 0b1010.
            if ((whatIsEnemy | (1 << target.layer)) == whatIsEnemy)
            {
                IHurt hurt = target.GetComponent<IHurt>();
                if (hurt != null)
                {
                    hurt.Hurt();
                    // Starts the tolerance window after a contact hit, so contact damage is also
                    // limited to once per 0.8 s.
                    hurtToleranceTimer.StartTimer(0.8f);
                }
            }
        }
    }
}
