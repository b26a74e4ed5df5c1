/*
 * Defines the spawn phases Day, Nigth and Both, numbered 0 to 2.
 */
namespace Dravirel.Scriptable
{
    public enum DayPhaseSpawn
    {
        Day, Nigth, Both
    }
}
