using Dravirel.Items;

namespace Project.Framework.Items
{
    /// <summary>
    /// Makes an item collection.
    /// </summary>
    public interface IItemFactory
    {
        ItemCollection Create();
    }
}
