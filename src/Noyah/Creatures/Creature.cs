using UnityEngine;

namespace Noyah.Creatures
{
    /// <summary>
    /// Base for the heroes and enemies of the first combat system: their attributes, copied from
    /// a creature asset or worked out from a hero class.
    /// </summary>
    public abstract class Creature : MonoBehaviour
    {
        [Header("Primary Attributes")]
        public float stamina;
        public float strength;
        public float intellect;
        public float agility;

        [Header("Utility")]
        public float HP;
        public float HPRegeneration;
        public float mana;
        public float manaRegeneration;
        public float moveSpeed;

        [Header("Offensive")]
        public float attackDamage;
        public float magicDamage;
        public float critical;

        [Header("Defensive")]
        public float armor;
        public float block;

        [Header("Movement")]
        public bool imobile;
        public float hitTime;

        /// <summary>
        /// Reacts to a blow from the given side; itensity (1 to 3) picks how strong. A creature
        /// that does not react keeps this empty default.
        /// </summary>
        public virtual void Hit(Noyah.AI.BehaviourUtils.Direction direction, int itensity)
        {
        }
    }
}
