/*
 * Each test opens a fresh world with World.Open, then drives the game only through typed lines
 * sent to LineReader: commands add items, XP and money, Stations.Open brings up a station's
 * window, and click, right-click, press and toggle lines act on named UI paths. Timed steps rely
 * on ":wait" lines long enough for a recipe, burn or smelt to finish. Results are read back from
 * the bag (through Count or Stations.Count), from the station controllers' stacks, from the wallet
 * and from the hero's XP. Steps inside a test build on each other, so their order matters.
 */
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
        /// <summary>
        /// Adds up the amounts of every matching bag stack, so an item split over several stacks
        /// counts as one total; it gives 0 when nothing matches.
        /// </summary>
        static int Count(string id)
        {
            int n = 0;
            // The IsEmpty test comes first, so the && never reads the instance of an empty slot.
            foreach (var s in PlayerInventory.Instance.items) if (!s.IsEmpty && s.instance.item.ID == id) n += s.amount;
            return n;
        }

        [Fact]
        public void J28_AtTheAnvilARecipeTakesItsInputsItsOutputIsCollectedAfterItsTimeAndMissingInputsAreRefused()
        {
            World.Open();
            // Twelve wood covers two swords at 5 each and leaves 2, which is too few for a third
            // and sets up the refused craft at the end.
            LineReader.Run("AddItem wood 12");
            Stations.Open("Anvil");
            Assert.Equal("crafting", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu.id);
            LineReader.Run(":click Canvas/Crafting/Categories/weapons");
            LineReader.Run(":click Canvas/Crafting/Recipes/Recipe0");
            var crafting = UIController_Crafting.Instance;
            Assert.Equal("wooden_sword", crafting.currentRecipe.output.item.ID);
            // Increase raises the craft amount to 2, which is why two swords are made.
            LineReader.Run(":click Canvas/Crafting/Amount/Increase");
            LineReader.Run(":click Canvas/Crafting/Craft");

            // Two swords at 5 wood each, each in its own output stack, done after the recipe's 2 s.
            Assert.Equal(2, Count("wood"));
            // Right after Craft nothing has finished yet, so the first output stack is still
            // empty.
            Assert.True(crafting.outputStacks[0].item.IsEmpty);
            LineReader.Run(":wait 2.2");
            Assert.Equal("wooden_sword", crafting.outputStacks[1].item.instance.item.ID);
            // XP is read before collecting, so the assert below measures only what collecting one
            // sword gives.
            int xp = Level.Instance.currentXp;
            // Right-clicking Output0 moves its sword into the bag, giving exactly one sword, an
            // empty first stack and 10 XP.
            LineReader.Run(":rclick Canvas/Crafting/Outputs/Output0");
            Assert.Equal(1, Count("wooden_sword"));
            Assert.True(crafting.outputStacks[0].item.IsEmpty);
            Assert.Equal(xp + 10, Level.Instance.currentXp);

            // With 2 wood left the craft button is shut: nothing is taken, nothing made.
            LineReader.Run(":click Canvas/Crafting/Craft");
            // This waits longer than the recipe's 2 s, so a craft that had started would have
            // finished and landed in an output stack.
            LineReader.Run(":wait 2.2");
            Assert.Equal(2, Count("wood"));
            Assert.True(crafting.outputStacks[0].item.IsEmpty);
        }
    
        static ItemStack Slot(string id) => PlayerInventory.Instance.items.Find(s => !s.IsEmpty && s.instance.item.ID == id);

        [Fact]
        public void J30_AnItemIsEnchantedDisenchantedReforgedAndRefinedAndRefiningWithoutGoldIsRefused()
        {
            World.Open();
            // The sword's Rare rarity sets the disenchanting yield checked further down.
            LineReader.Run("AddItem wooden_sword 1 Rare");
            LineReader.Run("AddItem green-enchant 1");
            Stations.Open("Enchant");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Enchant/Items", "wooden_sword"));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Enchant/Items", "green-enchant"));

            // At power 0 the green stone always holds (chance x1) and costs nothing, though it is the last one; it takes 2.4 s.
            int xp = Level.Instance.currentXp;
            // Enchanting takes 2.4 s, so the 2.5 s wait just covers it.
            LineReader.Run(":click Canvas/Enchant/EnchantButton");
            LineReader.Run(":wait 2.5");
            // The sword's power rises from 0 to 1. Enchanting gives 20 XP, and the stone slot
            // empties because its only stone was used.
            Assert.Equal(1, UIController_Enchantment.Instance.equipment.item.instance.power);
            Assert.Equal(xp + 20, Level.Instance.currentXp);
            Assert.True(UIController_Enchantment.Instance.stone.item.IsEmpty);

            // MenuRight: the disenchanting window (the stone and sword come back); a tier-1 Rare sword gives 1 + 2^2 green stones.
            LineReader.Run(":press MenuRight");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Disenchant/Items", "wooden_sword"));
            LineReader.Run(":click Canvas/Disenchant/DisenchantButton");
            LineReader.Run(":rclick Canvas/Disenchant/Green");
            Assert.Equal(5, Stations.Count("green-enchant"));
            Assert.Equal(0, Stations.Count("wooden_sword"));

            // Reforging (level 5 opens the Keen prefix) rolls both affixes for 100 and a green stone.
            LineReader.Run(":press MenuRight");
            // The 20000 XP reaches the level the Keen prefix needs. The 100 money is the whole
            // reforge price, which is why the wallet is back to 0 afterwards.
            LineReader.Run("AddXP 20000");
            LineReader.Run("AddMoney 100");
            // These six Uncommon swords serve both this reforge and the six-sword refine that
            // follows.
            LineReader.Run("AddItem wooden_sword 6 Uncommon");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Reforge/Items", "wooden_sword"));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Reforge/Items", "green-enchant"));
            LineReader.Run(":click Canvas/Reforge/ReforgeButton");
            LineReader.Run(":wait 3");
            var sword = UIController_Reforge.Instance.equipment.item.instance;
            Assert.Equal("keen", sword.prefix.id);
            Assert.Equal("bear", sword.suffix.id);
            Assert.Equal(0, Dravirel.Economy.Wallet.Instance.money);
            // One stone is spent on the reforge, so 4 are left in the stone slot.
            Assert.Equal(4, UIController_Reforge.Instance.stone.item.amount);

            // Refining an Uncommon sword with five others (0.2 each) is sure; its 10000 are refused without the gold.
            LineReader.Run(":press MenuRight");
            // Each right-click moves one sword, six in all: the sword being refined plus five
            // others, at 5 × 0.2 = 1.0.
            for (int i = 0; i < 6; i++) LineReader.Run(":rclick " + Stations.Stack("Canvas/Refine/Items", "wooden_sword"));
            LineReader.Run(":click Canvas/Refine/RefineButton");
            // The wallet is at 0 after the reforge, so this first try is refused with a chat
            // message.
            Assert.True(Stations.ChatSays("Not enough gold"));
            // Exactly the refining price is added, so the wallet ends at 0 again.
            LineReader.Run("AddMoney 10000");
            LineReader.Run(":click Canvas/Refine/RefineButton");
            LineReader.Run(":wait 2.5");
            // Refining raises the sword from Uncommon to Rare.
            Assert.Equal(Dravirel.Item.Rarity.Rare, UIController_Refine.Instance.outputStack.item.instance.rarity);
            Assert.Equal(0, Stations.Count("wooden_sword"));
            Assert.Equal(0, Dravirel.Economy.Wallet.Instance.money);
        }
    
        [Fact]
        public void J29_TheFurnaceOpensItsWindowBurnsFuelAndSmeltsEachOreIntoABar()
        {
            World.Open();
            LineReader.Run("AddItem iron_ore 3");
            LineReader.Run("AddItem wood 2");
            // The furnace window is not in the scene until its station is opened.
            Assert.Null(GameObject.Find("Canvas/FurnaceUI"));
            Stations.Open("Smelter");
            Assert.Equal("furnace", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu.id);
            var furnace = Dravirel.Tables.Furnace.Instance;
            // The split action deals reagents alone: the wood, a fuel, stays in the bag.
            LineReader.Run(":click " + Stations.Stack("Canvas/FurnaceUI/Items", "wood") + "/ActionOne");
            Assert.All(furnace.reagents, r => Assert.True(r.stack.IsEmpty));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/FurnaceUI/Items", "wood"));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/FurnaceUI/Items", "iron_ore"));
            // Right-clicks place the wood in the fuel slot and all three ores in the first reagent
            // slot.
            Assert.Equal(2, furnace.fuel.amount);
            Assert.Equal(3, furnace.reagents[0].stack.amount);
            // Slot 5 is the first of the second tier's five slots, and that tier starts locked.
            Assert.True(furnace.reagents[5].locked);

            // On: a wood burns 10 s, an ore takes 4 s.
            LineReader.Run(":toggle Canvas/FurnaceUI/Toggle");
            LineReader.Run(":wait 0.5");
            // Half a second after lighting, one wood has already been taken for burning, so the
            // fuel goes from 2 to 1.
            Assert.Equal(1, furnace.fuel.amount);
            LineReader.Run(":wait 9");
            // All three ores come out as bars in the first output within the first wood's 10 s
            // burn.
            Assert.Equal("iron_bar", furnace.output[0].instance.item.ID);
            Assert.Equal(3, furnace.output[0].amount);
            LineReader.Run(":rclick Canvas/FurnaceUI/Outputs/Output0");
            Assert.Equal(3, Count("iron_bar"));

            // The second tier's button buys its five slots for more than 5000: refused with 100, bought with 5100.
            LineReader.Run("AddMoney 100");
            LineReader.Run(":click Canvas/FurnaceUI/Locked1");
            Assert.True(furnace.reagents[5].locked);
            LineReader.Run("AddMoney 5000");
            LineReader.Run(":click Canvas/FurnaceUI/Locked1");
            Assert.False(furnace.reagents[5].locked);
            Assert.Equal(100, Dravirel.Economy.Wallet.Instance.money);
            // Buying the tier shows its Tier1 group in the window.
            Assert.NotNull(GameObject.Find("Canvas/FurnaceUI/Tier1"));
        }

        [Fact]
        public void J29_TheMillGrindsAndTheTableCooksOnTheirFuel()
        {
            World.Open();
            LineReader.Run("AddItem barley 2");
            LineReader.Run("AddItem raw_meat 2");
            LineReader.Run("AddItem wood 2");
            Stations.Open("Grinder");
            Assert.Equal("mill", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu.id);
            LineReader.Run(":rclick " + Stations.Stack("Canvas/MillUI/Items", "barley"));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/MillUI/Items", "wood"));
            LineReader.Run(":toggle Canvas/MillUI/Toggle");
            // Four and a half seconds are enough to grind both barley into 2 flour, which are then
            // collected.
            LineReader.Run(":wait 4.5");
            LineReader.Run(":rclick Canvas/MillUI/Outputs/Output0");
            Assert.Equal(2, Count("flour"));
            // 5001 money is enough to buy the mill's second tier, so its slot 5 unlocks.
            LineReader.Run("AddMoney 5001");
            LineReader.Run(":click Canvas/MillUI/Locked1");
            Assert.False(Object.FindObjectOfType<Dravirel.Tables.Mill>().reagents[5].locked);

            // The table: its button lights it only with fuel; one meat after the other cooks in the recipe's 3 s.
            LineReader.Run(":press Cancel");
            Stations.Open("Table");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/TableUI/Items", "raw_meat"));
            var on = Object.FindObjectOfType<UIController_Table>().onGroup;
            LineReader.Run(":click Canvas/TableUI/Toggle");
            // With no fuel in place, the toggle leaves the table unlit.
            Assert.False(on.activeSelf);
            LineReader.Run("AddItem wood 1");
            LineReader.Run(":click " + Stations.Stack("Canvas/TableUI/Items", "wood") + "/ActionOne");
            // The split action keeps fuel out of the reagent inputs, so no input holds wood.
            Assert.DoesNotContain(Object.FindObjectOfType<UIController_Table>().inputStacks, s => !s.item.IsEmpty && s.item.instance.item.ID == "wood");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/TableUI/Items", "wood"));
            LineReader.Run(":click Canvas/TableUI/Toggle");
            // The 6.5 s covers two meats at 3 s each, cooked one after the other.
            LineReader.Run(":wait 6.5");
            Assert.True(on.activeSelf);
            LineReader.Run(":rclick Canvas/TableUI/Outputs/Output0");
            Assert.Equal(2, Count("cooked_meat"));
        }

        [Fact]
        public void J29_AStackThatOnlyPartlyFitsTheTablesInputsKeepsJustWhatDidNotFit()
        {
            World.Open();
            LineReader.Run("AddItem raw_meat 10");
            Stations.Open("Table");
            // The first 10 meat go into the table's first input.
            LineReader.Run(":rclick " + Stations.Stack("Canvas/TableUI/Items", "raw_meat"));

            // Five stacks of 99 more: the five inputs hold 495, so 10 of the last stack stay in the bag.
            LineReader.Run("AddItem raw_meat 495");
            // 10 + 495 = 505 meat are offered but the five inputs hold only 495, so 10 stay in the
            // bag.
            for (int i = 0; i < 5; i++) LineReader.Run(":rclick " + Stations.Stack("Canvas/TableUI/Items", "raw_meat"));
            Assert.Equal(10, Count("raw_meat"));
        }
    }
}
