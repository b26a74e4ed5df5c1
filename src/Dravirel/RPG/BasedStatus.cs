namespace Dravirel.RPG
{
    /// <summary>
    /// The player stat a proc's power is taken from.
    /// </summary>
    public enum BasedStatus
    {
        Hp,
        Mana,
        Attack,
        MagicAttack,
        Armor,
        MagicArmor
    }
}
