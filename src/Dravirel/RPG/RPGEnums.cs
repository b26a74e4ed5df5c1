/*
 * Collects small RPG enums: loot bonuses, proc kinds, rain direction, paralysis, mob rarity tiers,
 * balance roles, status effects and player stats.
 */
namespace Dravirel.RPG
{
    public enum LootBonusType
    {
        Loot, Gold, XP
    }

    public enum ProcType
    {
        Bullet,
        Shield,
        AOE,
        Heal
    }

    public enum RainDirection
    {
        Horizontal,
        Vertical
    }

    public enum ParalyzeType
    {
        Stun,
        Sleep
    }

    /// <summary>
    /// The values are implicit, from Normal = 0 to Legendary = 4, so inserting or reordering
    /// members shifts any stored integers.
    /// </summary>
    public enum MobPatent
    {
        Normal,
        Rare,
        Elite,
        Exotic,
        Legendary
    }

    public enum MobBalanceType
    {
        Fighter,
        Ranged,
        Mage,
        Tanker,
        BossFighter
    }

    public enum StatusType
    {
        Stun,
        Poison,
        Burning,
        Cold,
        Slow
    }

    public enum PlayerStat
    {
        Armor,
        MagicArmor,
        Attack,
        MagicAttack,
        Critical,
        Health,
        Mana,
        CDR,
        AttackSpeed
    }
}
