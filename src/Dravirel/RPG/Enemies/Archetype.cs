/*
 * Defines the enemy category and death-particle enums, plus two callback signatures: one takes no
 * arguments, and one takes the damage amount.
 */
using Dravirel.World.Entities;

namespace Dravirel.RPG.Enemies
{
    public enum Archetype
    {
        Humanoid, Beast, Insect, Undead, Slime, Aquatic, Demon, Structure, Fly, Charger, Ranged
    }

    public delegate void AttackPlayerDelegate();
    /// <summary>
    /// The damage amount is passed as a float.
    /// </summary>
    public delegate void EnemyHealthBaseDelegate(float damage);

    public enum DeathParticleType
    {
        Normal,

        ForestSlime,
        BloodSlime,
        BlueSlime,
        CorruptedSlime,
        FireSlime,
        IceSlime,
        KingSlime,
        PinkSlime,
        SandSlime,

        LargeMob,
        TitanicMob,

        SummonBomber,
        SummonWaterElemental
    }
}
