namespace Dravirel.Items
{
    /// <summary>
    /// The item attribute whose value ItemBalancing computes.
    /// </summary>
    public enum ItemStat
    {
        HP,
        Mana,
        Armor,
        MagicArmor,
        PhysicAttack,
        MagicAttack,
        MoveSpeed,
        AttackSpeed,
        Critical,
        CooldownReduction,
        FishingPower,
        GatheringPower
    }
}
