namespace Dravirel.RPG
{
    /// <summary>
    /// Called by a burning stack when it ticks and when it ends.
    /// </summary>
    public delegate void BurningStackHandler(BurningStack stack);
}
