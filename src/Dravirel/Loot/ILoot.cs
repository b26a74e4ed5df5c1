using System.Collections.Generic;
using Dravirel.Items;

namespace Dravirel.Loot
{
    /// <summary>
    /// Holds the loot that a provider gives it.
    /// </summary>
    public interface ILoot
    {
        void SetLoot(List<ItemCollection> loot);
    }
}
