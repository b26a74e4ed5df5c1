namespace Dravirel.Passives
{
    /// <summary>
    /// What a weapon-hit passive restores on each hit: health, or else mana.
    /// </summary>
    public enum WeaponHitPassiveTypes
    {
        Health_Regen,
        Mana_Regen
    }
}
