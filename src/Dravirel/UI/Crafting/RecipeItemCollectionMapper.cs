/*
 * Wraps an item and an amount in a new ItemCollection, passing the amount as the first constructor
 * argument.
 */
using Dravirel.Items;
using Dravirel.Inventory;
using Dravirel.Scriptable;

namespace Dravirel.UI.Crafting
{
    public class RecipeItemCollectionMapper : IItemCollectionMapper
    {
        public Dravirel.Items.ItemCollection Map(Dravirel.Scriptable.Item item, int amount)
        {
            return new Dravirel.Items.ItemCollection(amount, item);
        }
    }
}
