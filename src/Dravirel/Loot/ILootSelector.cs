using System.Collections.Generic;
using Dravirel.Items;

namespace Dravirel.Loot
{
    /// <summary>
    /// Rolls which items, and how many, a loot gets.
    /// </summary>
    public interface ILootSelector
    {
        List<ItemCollection> SelectLoot();
    }
}
