using System;

namespace Project.Framework.Crafting
{
    /// <summary>
    /// What a recipe makes: the item and how many of it one craft gives.
    /// </summary>
    [Serializable]
    public class RecipeOutput
    {
        public Dravirel.Item.Scriptable.Item item;
        public int amount = 1;
    }
}
