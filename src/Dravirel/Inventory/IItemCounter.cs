using System.Collections.Generic;
using Dravirel.Items;

namespace Dravirel.Inventory
{
    /// <summary>
    /// Counts how many of an item a set of collections holds.
    /// </summary>
    public interface IItemCounter
    {
        int Count(Scriptable.Item item, List<ItemCollection> collection);
    }
}
