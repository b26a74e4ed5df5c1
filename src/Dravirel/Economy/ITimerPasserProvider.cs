namespace Dravirel.Economy
{
    /// <summary>
    /// Tells, each time it is asked, whether a step of time has passed since the last step.
    /// </summary>
    public interface ITimerPasserProvider
    {
        void StartTimerPasser();
        bool TimePassed();
    }
}
