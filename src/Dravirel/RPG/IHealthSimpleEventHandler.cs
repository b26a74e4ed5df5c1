namespace Dravirel.RPG
{
    /// <summary>
    /// Raised without arguments when a health takes damage.
    /// </summary>
    public delegate void IHealthSimpleEventHandler();
}
