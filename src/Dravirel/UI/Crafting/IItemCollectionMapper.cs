/*
 * Declares converting a scriptable Item and an amount into an ItemCollection.
 */
using Dravirel.Scriptable;

namespace Dravirel.UI.Crafting
{
    public interface IItemCollectionMapper
    {
        Dravirel.Items.ItemCollection Map(Dravirel.Scriptable.Item item, int amount);
    }
}
