using UnityEngine;

namespace Dravirel.RPG
{
    /// <summary>
    /// What a HurtDamager hits: the player's Hurtbox, a mob's or a building's. It carries the
    /// health, armor, level and knockback the damage is computed against, and takes statuses.
    /// </summary>
    public interface IHurtBox
    {
        string Id { get; }
        bool IsImmune { get; }
        /// <summary>
        /// True on the side that applies damage and statuses to this hurtbox.
        /// </summary>
        bool IsOwner { get; }
        bool IsDead { get; }
        GameObject GameObject { get; }
        IHealth Health { get; }
        float Level { get; }
        float Armor { get; }
        float MagicArmor { get; }
        HurtBoxType Type { get; }
        /// <summary>
        /// Null when the owner is not pushed back.
        /// </summary>
        PXKnockback Knockback { get; }

        void AddPoison(float value, float timing);
        void AddBurning(float value, float timing);
        void AddSlow(float value, float timing);
        void AddStun(float timing);
        /// <summary>
        /// Runs after the damage of a hit is applied.
        /// </summary>
        void InternalDamageHandle();
    }
}
