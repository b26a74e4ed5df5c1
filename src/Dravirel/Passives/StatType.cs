namespace Dravirel.Passives
{
    /// <summary>
    /// The player stat an attribute passive or perk changes.
    /// </summary>
    public enum StatType
    {
        Health,
        Mana,
        Armor,
        MagicArmor,
        Attack_power,
        Spell_power,
        Move_speed,
        Attack_speed,
        Critical,
        Cooldown_Reduction,
        Fishing_Power,
        Gathering_Power,
        Health_Regeneration,
        Mana_Regeneration,
        Spirit,
        Drain,
        Retaliation
    }
}
