using System;

namespace Dravirel.Item
{
    /// <summary>
    /// An item and an amount that the inventory adds to itself on Start, for trying things out.
    /// </summary>
    [Serializable]
    public class TestItens
    {
        public Scriptable.Item item;
        public int amount = 1;
    }
}
