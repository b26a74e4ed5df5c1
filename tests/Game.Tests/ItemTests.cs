using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using Dravirel.UI.Tooltips;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        static ItemStack Slot(string id) => PlayerInventory.Instance.items.Find(s => !s.IsEmpty && s.instance.item.ID == id);

        [Fact]
        public void J23_ItemStatsGrowWithRarityAndShowInTheTooltip()
        {
            World.Open();
            LineReader.Run("AddItem wooden_sword 1 Legendary 10");
            var sword = Slot("wooden_sword");

            // Tier 1 attack 10, attribute 12 -> x2.2, Legendary (5) on the rarity curve 1..2 -> x1.8, power 10 -> +15%.
            Assert.Equal(Mathf.CeilToInt(10 * 2.2f * 1.8f * 1.15f), sword.Attack);
            Assert.Equal(0, sword.Armor);

            var target = GameObject.Find("Vendor/Items/Item0");
            Tooltip_Item.Instance.Show(sword, target);
            Assert.Contains("Wooden Sword +10", Tooltip_Item.Instance.itemName.text);
            Assert.Single(Tooltip_Item.Instance.attributeText);
            Assert.Contains(sword.Attack.ToString(), Tooltip_Item.Instance.attributeText[0].text);
            Assert.Equal("80", Tooltip_Item.Instance.cooperText.text);
        }
    
        [Fact]
        public void J26_TheVendorBuysAtEightyPercent()
        {
            World.Open();
            LineReader.Run("AddItem health_potion 5");
            LineReader.Run("AddItem wooden_sword");
            Dravirel.UI.Navigation.GameMenusController.Instance.Enable("vendor");
            LineReader.Run("");

            var vendor = GameObject.Find("Canvas/Vendor").GetComponent<UIController_Vendor>();
            var potions = vendor.itemStacks.Find(s => s.item == Slot("health_potion"));
            potions.RightClickInvoker();
            Assert.Equal(40, Wallet.Instance.money);
            Assert.Equal(4, Slot("health_potion").amount);

            potions.OnActionTwoInvoker();
            Assert.Equal(200, Wallet.Instance.money);
            Assert.Null(Slot("health_potion"));

            vendor.itemStacks.Find(s => s.item == Slot("wooden_sword")).OnActionOneInvoker();
            Assert.Equal(280, Wallet.Instance.money);
        }
    }
}
