namespace Dravirel.Combat
{
    /// <summary>
    /// Element of a skill or a buff effect. It is carried along with them, but no code reads a
    /// value of it yet.
    /// </summary>
    public enum Element
    {
    }
}
