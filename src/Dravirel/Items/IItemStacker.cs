using System.Collections.Generic;

namespace Dravirel.Items
{
    /// <summary>
    /// Splits an amount of one item into stacks.
    /// </summary>
    public interface IItemStacker
    {
        List<ItemCollection> StackItems(int amount, Scriptable.Item item);
    }
}
