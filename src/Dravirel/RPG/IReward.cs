namespace Dravirel.RPG
{
    /// <summary>
    /// What a mob gives on death.
    /// </summary>
    public interface IReward
    {
        int XP { get; }
        int Gold { get; }
    }
}
