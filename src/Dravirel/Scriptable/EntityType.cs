/*
 * Lists scriptable entity kinds, with None as the last member at value 5.
 */
namespace Dravirel.Scriptable
{
    public enum EntityType
    {
        Tree, Ore, Herb, Chest, PowerUp, None
    }
}
