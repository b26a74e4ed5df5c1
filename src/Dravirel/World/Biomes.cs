/*
 * Numbers biomes explicitly from Beach = 1 to DarkForest = 6, with World = 99 set apart; no member
 * is 0, so a default Biomes value has no name.
 */
namespace Dravirel.World
{
    public enum Biomes
    {
        Beach = 1,
        Forest = 2,
        Jungle = 3,
        Desert = 4,
        Snow = 5,
        DarkForest = 6,

        World = 99
    }
}
