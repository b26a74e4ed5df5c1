/*
 * Serializable record of one queued craft: the recipe, the output amount to produce and the
 * crafting time.
 */
using Project.Framework.Crafting;

namespace Dravirel.Crafting
{
    [System.Serializable]
    public class Craftable
    {
        public Recipe recipe;
        public int amount;
        public float time;
    }
}
