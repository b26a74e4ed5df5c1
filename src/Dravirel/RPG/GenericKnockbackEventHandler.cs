namespace Dravirel.RPG
{
    /// <summary>
    /// Raised without arguments when a knockback starts.
    /// </summary>
    public delegate void GenericKnockbackEventHandler();
}
