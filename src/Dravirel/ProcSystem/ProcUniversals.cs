namespace Dravirel.ProcSystem
{
    /// <summary>
    /// The cast points a ProcContainer gives its procs.
    /// </summary>
    public enum ProcUniversals
    {
        Up,
        Down,
        Front,
        Back,
        Middle
    }
}
