/*
 * Defines how a talent parameter is classified, plus a parameterless notification delegate.
 */
namespace Dravirel.RPG.Talents
{
    public enum ParamType
    {
        Normal,
        Percentage,
        Time,
        Multiplier
    }

    public delegate void OnMaximizedHandler();
}
