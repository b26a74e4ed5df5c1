namespace Dravirel.Events
{
    /// <summary>
    /// What an event does when it begins and when it ends.
    /// </summary>
    public interface IEventBehaviour
    {
        void Begin();
        void End();
    }
}
