namespace Dravirel.RPG
{
    /// <summary>
    /// What a buff or buff group raises. A group with an archetype other than None replaces the
    /// active group of the same archetype.
    /// </summary>
    public enum BuffArchetype
    {
        None,
        Attack,
        MagicAttack,
        Armor,
        MagicArmor,
        Critical,
        CDR,
        GatheringPower,
        MoveSpeed,
        FishingPower,
        AttackSpeed,
        HP,
        Mana,
        ManaRegen,
        HealthRegen,
        Drain,
        Spirit,
        Retaliation,
        XP,
        Gold,
        Loot,
        WellFed,
        Hydrated
    }
}
