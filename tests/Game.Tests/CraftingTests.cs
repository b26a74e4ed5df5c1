using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using Dravirel.UI.Visualizers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CraftingTests
    {
        static int Count(string id)
        {
            int n = 0;
            foreach (var s in PlayerInventory.Instance.items) if (!s.IsEmpty && s.instance.item.ID == id) n += s.amount;
            return n;
        }

        [Fact]
        public void J28_CraftingConsumesInputsFillsOutputsInTimeAndCollects()
        {
            World.Open();
            LineReader.Run("AddItem wood 12");
            LineReader.Run(":click Canvas/Crafting/Categories/weapons");
            var slot = GameObject.Find("Canvas/Crafting/Recipes/Recipe0").GetComponent<Recipe_Slot>();
            Assert.Equal("wooden_sword", slot.recipe.output.item.ID);
            slot.OnSelectedInvoker();
            LineReader.Run(":click Canvas/Crafting/Amount/Increase");
            LineReader.Run(":click Canvas/Crafting/Craft");

            // Two swords at 5 wood each, each in its own output stack, done after the recipe's 2 s.
            Assert.Equal(2, Count("wood"));
            var crafting = UIController_Crafting.Instance;
            Assert.True(crafting.outputStacks[0].item.IsEmpty);
            LineReader.Run(":wait 2.2");
            Assert.Equal("wooden_sword", crafting.outputStacks[0].item.instance.item.ID);
            Assert.Equal("wooden_sword", crafting.outputStacks[1].item.instance.item.ID);

            int xp = Level.Instance.currentXp;
            crafting.outputStacks[0].RightClickInvoker();
            Assert.Equal(1, Count("wooden_sword"));
            Assert.True(crafting.outputStacks[0].item.IsEmpty);
            Assert.Equal(xp + 10, Level.Instance.currentXp);
        }
    }
}
