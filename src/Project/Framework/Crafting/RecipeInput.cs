using System;

namespace Project.Framework.Crafting
{
    /// <summary>
    /// One ingredient of a recipe: the item and how many of it one craft uses.
    /// </summary>
    [Serializable]
    public class RecipeInput
    {
        public Dravirel.Item.Scriptable.Item item;
        public int amount;
    }
}
