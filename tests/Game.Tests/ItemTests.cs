using Dravirel.Economy;
using Dravirel.Framework;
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
    
        [Fact]
        public void J27_StorageTakesItemsSellsTiersAndIsSavedWithTheHero()
        {
            var save = World.Open();
            string world = save.currentWorld.persistentName, hero = save.currentCharacter.persistentName;
            LineReader.Run("AddItem wood 10");
            var storage = UIController_Storage.Instance;

            storage.itemStacks.Find(s => s.item == Slot("wood")).RightClickInvoker();
            Assert.Null(Slot("wood"));
            Assert.Equal(10, storage.storageTier[0].storageStacks[0].item.amount);
            Assert.Equal(10, PlayerInventory.Instance.GeneralHas(PlayerInventory.Instance.GetItemInDatabase("wood")));

            // Tiers are bought in order: 10000 for the first button, 30000 for the second; a bought one switches.
            LineReader.Run("AddMoney 40000");
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Equal(0, storage.tier);
            LineReader.Run(":click Canvas/Storage/TierButton0");
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Equal(2, storage.tier);
            Assert.Equal(0, Wallet.Instance.money);
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Same(storage.storageTier[1], storage.currentTier);

            // Saved with the hero (saves wait 30 s after the start) and loaded back on the next start.
            LineReader.Run(":wait 30");
            Object.FindObjectOfType<Saver>().Save();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.World);
            var again = new GameObject("NoyahSave").AddComponent<NoyahSave>();
            again.LoadWorld();
            again.LoadCharacters();
            again.SetCurrentWorld(world);
            again.SetCharacterWorld(hero);
            EngineHost.RunSeconds(7.5f);

            Assert.Equal(2, UIController_Storage.Instance.tier);
            Assert.Equal("wood", UIController_Storage.Instance.storageTier[0].storageStacks[0].item.instance.item.ID);
            Assert.Equal(10, UIController_Storage.Instance.storageTier[0].storageStacks[0].item.amount);
        }
    }
}
