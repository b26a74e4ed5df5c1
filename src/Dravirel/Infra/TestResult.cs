namespace Dravirel.Infra
{
    /// <summary>
    /// Outcome of one registered test.
    /// </summary>
    public enum TestResult
    {
        Pending,
        Success,
        Failure
    }
}
