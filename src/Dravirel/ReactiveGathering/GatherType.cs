/*
 * Defines the gather kinds; lowercase wood is an alias with the same value as Wood.
 */
namespace Dravirel.ReactiveGathering
{
    public enum GatherType
    {
        Wood, Ore, wood = Wood
    }
}
