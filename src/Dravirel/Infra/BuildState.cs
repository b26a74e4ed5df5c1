namespace Dravirel.Infra
{
    /// <summary>
    /// The test runner's summary: green when all passed, yellow while any is pending, red when
    /// any failed.
    /// </summary>
    public enum BuildState
    {
        Green,
        Yellow,
        Red
    }
}
