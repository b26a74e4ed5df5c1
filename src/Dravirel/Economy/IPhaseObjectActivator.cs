namespace Dravirel.Economy
{
    /// <summary>
    /// Shows the objects of the current gathering phase and hides those of the previous one.
    /// </summary>
    public interface IPhaseObjectActivator
    {
        PhaseProvider PhaseProvider { get; set; }
        PhaseStateProvider PhaseStateProvider { get; set; }
        void ActivateCurrentPhaseObject();
    }
}
