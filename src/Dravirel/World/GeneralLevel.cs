/*
 * Numbers vertical layers with Surface = 0 and Sky = 1 above it; deeper layers are negative and
 * All is 99.
 */
namespace Dravirel.World
{
    public enum GeneralLevel
    {
        All = 99,
        Sky = 1,
        Surface = 0,
        Underground = -1,
        Hell = -2,
        ChaosScape = -3
    }
}
