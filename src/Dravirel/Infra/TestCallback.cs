namespace Dravirel.Infra
{
    /// <summary>
    /// Reports the result of the test registered at index, with a message.
    /// </summary>
    public delegate void TestCallback(int index, TestResult result, string msg);
}
