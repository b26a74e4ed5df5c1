namespace Dravirel.Quests
{
    /// <summary>
    /// One goal of a quest; Check updates Finished and StatsToString gives its progress.
    /// </summary>
    public interface IObjective
    {
        string Title { get; set; }
        bool Finished { get; set; }
        void Check();
        void Conclude();
        void Cancel();
        string StatsToString();
    }
}
