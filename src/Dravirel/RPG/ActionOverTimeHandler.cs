namespace Dravirel.RPG
{
    /// <summary>
    /// Called on each tick of an ActionOverTime, with it.
    /// </summary>
    public delegate void ActionOverTimeHandler(ActionOverTime action);
}
