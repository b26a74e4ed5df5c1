namespace Dravirel.Buff
{
    /// <summary>
    /// Kind of a Buff asset. It is kept on the asset, but no code reads a value of it yet.
    /// </summary>
    public enum BuffType
    {
    }
}
