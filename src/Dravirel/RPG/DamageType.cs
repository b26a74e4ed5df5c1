namespace Dravirel.RPG
{
    /// <summary>
    /// Which armor and attack stat a hit uses. Mirror sends it as an int.
    /// Physical and Magical are older names some callers still use for the same two kinds.
    /// </summary>
    public enum DamageType
    {
        Physic,
        Magic,
        None,
        Physical = Physic,
        Magical = Magic
    }
}
