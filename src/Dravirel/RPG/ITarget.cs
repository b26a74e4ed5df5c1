using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// Raised with the result of a hit and the hitbox that dealt it, after the damage is applied.
    /// </summary>
    public delegate void ITargetEventHandler(DamageResult result, Hitbox hitbox);

    /// <summary>
    /// Anything that can take damage; combat code reads health, armor and knockback through this
    /// contract.
    /// </summary>
    public interface ITarget
    {
        /// <summary>
        /// Launched after the damage is applied.
        /// </summary>
        event ITargetEventHandler OnDamageApplied;

        /// <summary>
        /// The target that will receive the damage
        /// </summary>
        GameObject Target { get; }

        /// <summary>
        /// The target unique ID.
        /// </summary>
        string GetID();

        /// <summary>
        /// The target health.
        /// </summary>
        float CurrentHealth { get; }

        /// <summary>
        /// The target move speed
        /// </summary>
        float MoveSpeed { get; }

        /// <summary>
        /// The target max health.
        /// </summary>
        float MaxHealth { get; }

        /// <summary>
        /// The health value interpolated from 0 to 1.
        /// </summary>
        float NormalizedHealth { get; }

        /// <summary>
        /// The target magic armor.
        /// </summary>
        float GetMagicArmor();

        /// <summary>
        /// The target physical armor.
        /// </summary>
        float GetArmor();

        /// <summary>
        /// How the target should response to damage.
        /// </summary>
        PXKnockback Knockback { get; }

        /// <summary>
        /// Throw the damage callback.
        /// </summary>
        void ThrowOnDamageApplied(DamageResult result, Hitbox hitbox);

        /// <summary>
        /// Implementations should agree with CurrentHealth, so a target at zero health reports dead
        /// consistently.
        /// </summary>
        bool IsDead();

        /// <summary>
        /// Level is exposed so damage and balance formulas can scale against the target.
        /// </summary>
        int GetLevel();
    }
}
