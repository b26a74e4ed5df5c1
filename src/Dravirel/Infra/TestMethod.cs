namespace Dravirel.Infra
{
    /// <summary>
    /// A test: it starts its work and reports through the callback, possibly frames later.
    /// </summary>
    public delegate void TestMethod(TestCallback callback);
}
