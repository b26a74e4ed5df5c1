/*
 * Keeps one status object per player stat on the player this client has authority over, and
 * exposes it through the static Instance. Start builds the nine statuses. Update calls Evaluate on
 * each of them every frame. Fortify and Weak pass a stat enum through GetStatus to reach the
 * matching status. Fortify also plays the shared buff sound and, unless told not to, a pooled
 * particle chosen by PlayParticle. The status fields are assigned only on the instance with
 * authority, so callers go through Instance.
 */
using Lean.Pool;
using Mirror;
using Dravirel.Helpers;
using System;
using UnityEngine;

namespace Dravirel.RPG
{
    public class PlayerStatsStatus : NetworkBehaviour
    {
        /// <summary>
        /// Assigned in Start, and only by the object with authority; a later authoritative Start
        /// would overwrite it.
        /// </summary>
        public static PlayerStatsStatus Instance;

        public IStatStatus ArmorStatus;
        public IStatStatus MagicArmorStatus;
        public IStatStatus AttackStatus;
        public IStatStatus MagicAttackStatus;
        public IStatStatus CriticalStatus;
        public IStatStatus HealthStatus;
        public IStatStatus ManaStatus;
        public IStatStatus CDRStatus;
        public IStatStatus AttackSpeed;

        /// <summary>
        /// These flags read the status objects directly, so Start must have run on this same
        /// instance first.
        /// </summary>
        public bool IsArmorFortified => ArmorStatus.IsFortifing;
        public bool IsMagicArmorFortified => MagicArmorStatus.IsFortifing;
        public bool IsAttackFortified => AttackStatus.IsFortifing;
        public bool IsMagicAttackFortified => MagicAttackStatus.IsFortifing;
        public bool IsCriticalFortified => CriticalStatus.IsFortifing;
        public bool IsHealthFortified => HealthStatus.IsFortifing;
        public bool IsManaFortified => ManaStatus.IsFortifing;

        public bool IsArmorWeakened => ArmorStatus.IsWeaking;
        public bool IsMagicArmorWeakened => MagicArmorStatus.IsWeaking;
        public bool IsAttackWeakened => AttackStatus.IsWeaking;
        public bool IsMagicAttackWeakened => MagicAttackStatus.IsWeaking;
        public bool IsCriticalWeakened => CriticalStatus.IsWeaking;
        public bool IsHealthWeakened => HealthStatus.IsWeaking;
        public bool IsManaWeakened => ManaStatus.IsWeaking;

        private void Start()
        {
            // This guard keeps Instance and the statuses on the locally controlled player; other
            // instances of this behaviour keep their fields null.
            if (!hasAuthority) return;
            Instance = this;

            // The first argument becomes the prefix of the modifier names, e.g. "Armor" gives
            // "ArmorFortify" and "ArmorWeak". Each prefix must differ per stat to keep the
            // modifiers apart.
            ArmorStatus = new StatStatus("Armor", PlayerStat.Armor);
            MagicArmorStatus = new StatStatus("MArmor", PlayerStat.MagicArmor);
            AttackStatus = new StatStatus("Attack", PlayerStat.Attack);
            MagicAttackStatus = new StatStatus("MAttack", PlayerStat.MagicAttack);
            CriticalStatus = new StatStatus("Crit", PlayerStat.Critical);
            HealthStatus = new HealthStatus();
            ManaStatus = new ManaStatus();
            CDRStatus = new StatStatus("CDR", PlayerStat.CDR);
            AttackSpeed = new StatStatus("AttackSpeed", PlayerStat.AttackSpeed);
        }

        public void Update()
        {
            // Same guard as Start; without it these Evaluate calls would run on instances whose
            // fields were never set.
            if (!hasAuthority) return;

            ArmorStatus.Evaluate();
            MagicArmorStatus.Evaluate();
            AttackStatus.Evaluate();
            MagicAttackStatus.Evaluate();
            CriticalStatus.Evaluate();
            HealthStatus.Evaluate();
            ManaStatus.Evaluate();
            CDRStatus.Evaluate();
            AttackSpeed.Evaluate();
        }

        /// <summary>
        /// Applies the buff to the matching status, then plays the buff sound on every call;
        /// showParticle only controls the particle. For a StatStatus, a new fortify replaces the
        /// earlier one on that stat rather than stacking.
        /// </summary>
        public void Fortify(PlayerStat stat, float amount, float timing, AttributeType kind,
            bool showParticle = true)
        {
            GetStatus(stat).Fortify(amount, timing, kind);
            StatusConfigs.Instance.buffSound.Play();

            if (showParticle) PlayParticle(stat);
        }

        /// <summary>
        /// Unlike Fortify, this plays no sound or particle. It passes the positive amount on, and
        /// StatStatus negates it itself.
        /// </summary>
        public void Weak(PlayerStat stat, float amount, float timing, AttributeType kind)
        {
            GetStatus(stat).Weak(amount, timing, kind);
        }

        public void SpawnParticle(GameObject prefab)
        {
            // The spawned object is placed at this player's position and handed back to the pool
            // after 5 seconds.
            GameObject particle = LeanPool.Spawn(prefab);
            particle.transform.position = transform.position;
            LeanPool.Despawn(particle, 5);
        }
        
        public void PlayParticle(PlayerStat type)
        {
            // Maps each stat to its fortify particle from StatusConfigs; a stat value outside
            // these nine cases throws.
            switch (type)
            {
                case PlayerStat.Armor:
                    SpawnParticle(StatusConfigs.Instance.fortifyArmorParticle);
                    break;
                case PlayerStat.MagicArmor:
                    SpawnParticle(StatusConfigs.Instance.fortifyMagicArmorParticle);
                    break;
                case PlayerStat.Attack:
                    SpawnParticle(StatusConfigs.Instance.fortifyAttackParticle);
                    break;
                case PlayerStat.MagicAttack:
                    SpawnParticle(StatusConfigs.Instance.fortifyMagicAttackParticle);
                    break;
                case PlayerStat.Critical:
                    SpawnParticle(StatusConfigs.Instance.fortifyCriticalParticle);
                    break;
                case PlayerStat.Health:
                    SpawnParticle(StatusConfigs.Instance.fortifyHPParticle);
                    break;
                case PlayerStat.Mana:
                    SpawnParticle(StatusConfigs.Instance.fortifyManaParticle);
                    break;
                case PlayerStat.CDR:
                    SpawnParticle(StatusConfigs.Instance.fortifyCDRParticle);
                    break;
                case PlayerStat.AttackSpeed:
                    SpawnParticle(StatusConfigs.Instance.fortifyAttackSpeedParticle);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// This single lookup is shared by Fortify and Weak. An unknown value throws here, before
        /// Fortify plays any sound or particle.
        /// </summary>
        IStatStatus GetStatus(PlayerStat type)
        {
            switch (type)
            {
                case PlayerStat.Armor:
                    return ArmorStatus;
                case PlayerStat.MagicArmor:
                    return MagicArmorStatus;
                case PlayerStat.Attack:
                    return AttackStatus;
                case PlayerStat.MagicAttack:
                    return MagicAttackStatus;
                case PlayerStat.Critical:
                    return CriticalStatus;
                case PlayerStat.Mana:
                    return ManaStatus;
                case PlayerStat.Health:
                    return HealthStatus;
                case PlayerStat.CDR:
                    return CDRStatus;
                case PlayerStat.AttackSpeed:
                    return AttackSpeed;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
