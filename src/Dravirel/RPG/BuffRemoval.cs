namespace Dravirel.RPG
{
    /// <summary>
    /// Called when a buff is removed, to take back what it gave.
    /// </summary>
    public delegate void BuffRemoval();
}
