using System.Linq;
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

            LineReader.Run(":press Inventory");
            LineReader.Run(":wait 0.1");
            LineReader.Run(":hover UI/Menus/Inventory/Items/Item0");
            // The sword rolled the Bear suffix when it was made: it is named, after its attack line.
            Assert.Contains("Wooden Sword of the Bear +10", Tooltip_Item.Instance.itemName.text);
            Assert.Contains(sword.Attack + "</color> Attack Power", Tooltip_Item.Instance.attributeText[0].text);
            Assert.Contains("Legendary", Tooltip_Item.Instance.itemRarity.text);
            Assert.Equal("Weapon", Tooltip_Item.Instance.itemType.text);
            Assert.Equal("80", Tooltip_Item.Instance.cooperText.text);

            // Hovered again, the rows come back from the pool in the same order: the attack first.
            LineReader.Run(":hover UI/Menus/Inventory");
            LineReader.Run(":hover UI/Menus/Inventory/Items/Item0");
            var rows = Tooltip_Item.Instance.attributeText[0].transform.parent;
            Assert.Contains("Attack Power", rows.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        }
    
        const string Bag = "UI/Menus/Inventory/Items/Item";

        [Fact]
        public void J22_AnItemIsEquippedAndUnequippedTheBagSortedAndTwoStacksSwapped()
        {
            World.Open();
            foreach (var line in new[] { "AddItem wood 5", "AddItem wooden_sword", ":press Inventory", ":wait 0.1" }) LineReader.Run(line);
            float attack = Stats.Instance.attack.Current;
            var inventory = PlayerInventory.Instance;

            // Right-click wears the sword (its attack is added) and right-click on the weapon slot takes it off.
            LineReader.Run(":rclick " + Bag + "1");
            Assert.Equal("wooden_sword", inventory.weapon.instance.item.ID);
            Assert.Equal(attack + inventory.weapon.Attack, Stats.Instance.attack.Current);
            LineReader.Run("");
            Assert.Equal(Stats.Instance.attack.Current.ToString("0.#"), GameObject.Find("UI/Menus/Inventory/Stat_attack").GetComponent<TMPro.TextMeshProUGUI>().text);
            LineReader.Run(":rclick UI/Menus/Inventory/Equipment/weapon");
            Assert.True(inventory.weapon.IsEmpty);
            Assert.Equal(attack, Stats.Instance.attack.Current);

            // Dragged onto slot 5, the wood moves there; Sort packs the bag again (the sword before the wood).
            LineReader.Run(":drag " + Bag + "0 " + Bag + "5");
            Assert.Equal("wood", inventory.items[5].instance.item.ID);
            Assert.True(inventory.items[0].IsEmpty);
            LineReader.Run(":click UI/Menus/Inventory/Sort");
            Assert.Equal(new[] { "wooden_sword", "wood" }, inventory.items.Take(2).Select(s => s.instance.item.ID));
            Assert.True(inventory.items[5].IsEmpty);
        }

        [Fact]
        public void J26_AtTheVendorAnItemIsSoldAtEightyPercentAndAnotherBoughtWithEnoughMoney()
        {
            World.Open();
            LineReader.Run("AddItem health_potion 5");
            Stations.Open("Vendor");
            Assert.Equal("vendor", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu.id);

            // A right-click sells one potion (price 50) at 80 %.
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Vendor/Items", "health_potion"));
            Assert.Equal(40, Wallet.Instance.money);
            Assert.Equal(4, Stations.Count("health_potion"));

            // The armour (80) is refused with 40, bought with 140.
            LineReader.Run(":rclick Canvas/Vendor/Store/Offer1");
            Assert.True(Stations.ChatSays("Not enough gold"));
            Assert.Equal(0, Stations.Count("leather_armor"));
            LineReader.Run("AddMoney 100");
            LineReader.Run(":rclick Canvas/Vendor/Store/Offer1");
            Assert.Equal(1, Stations.Count("leather_armor"));
            Assert.Equal(60, Wallet.Instance.money);
        }
    
        [Fact]
        public void J27_StorageAndStashTakeItemsAndGiveThemBackStorageSellsTiersAndIsSavedWithTheHero()
        {
            var save = World.Open();
            string world = save.currentWorld.persistentName, hero = save.currentCharacter.persistentName;
            LineReader.Run("AddItem wood 10");
            LineReader.Run("AddItem iron_ore 4");
            var storage = UIController_Storage.Instance;
            // Away from its station the storage's screen is hidden: a right-click on it reaches nothing.
            Assert.Null(GameObject.Find("Canvas/Storage"));
            LineReader.Run(":rclick Canvas/Storage/Items/Item0");
            Assert.Equal(10, Stations.Count("wood"));
            Stations.Open("Storage");
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Storage/Items", "wood"));
            Assert.Null(Slot("wood"));
            Assert.Equal(10, storage.storageTier[0].storageStacks[0].item.amount);
            Assert.Equal(10, PlayerInventory.Instance.GeneralHas(PlayerInventory.Instance.GetItemInDatabase("wood")));

            // Tiers are bought in order at their price: 10000 for the first button (refused with 5000), 30000 for the
            // second; a bought one switches.
            LineReader.Run("AddMoney 5000");
            LineReader.Run(":click Canvas/Storage/TierButton0");
            Assert.Equal((0, 5000), (storage.tier, Wallet.Instance.money));
            LineReader.Run("AddMoney 35000");
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Equal(0, storage.tier);
            LineReader.Run(":click Canvas/Storage/TierButton0");
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Equal(2, storage.tier);
            Assert.Equal(0, Wallet.Instance.money);
            LineReader.Run(":click Canvas/Storage/TierButton1");
            Assert.Same(storage.storageTier[1], storage.currentTier);

            // The stash (Cancel, then its station) takes the ore and gives it back; its next tier (30000) is refused with 29999.
            LineReader.Run(":press Cancel");
            Stations.Open("Stash");
            LineReader.Run("AddMoney 29999");
            LineReader.Run(":click Canvas/Stash/TierButton1");
            Assert.Equal((1, 29999), (UIController_Stash.Instance.tier, Wallet.Instance.money));
            LineReader.Run(":rclick " + Stations.Stack("Canvas/Stash/Items", "iron_ore"));
            Assert.Equal(0, Stations.Count("iron_ore"));
            Assert.Equal(4, UIController_Stash.Instance.stashTier[0].stashStacks[0].item.amount);
            LineReader.Run(":rclick Canvas/Stash/Tier0/Slot0");
            Assert.Equal(4, Stations.Count("iron_ore"));
            Assert.True(UIController_Stash.Instance.stashTier[0].stashStacks[0].item.IsEmpty);

            // Saved with the hero at the end of a travel (saves wait 30 s after the start) and loaded back on the next start.
            LineReader.Run(":wait 30");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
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
    
        static int Count(string id)
        {
            int n = 0;
            foreach (var s in PlayerInventory.Instance.items) if (!s.IsEmpty && s.instance.item.ID == id) n += s.amount;
            return n;
        }

        [Fact]
        public void J24_ASlainSlimesDropIsPickedUpAndTheForestChestIsTakenWithGetAllAndNoticed()
        {
            // The loot windows of earlier worlds in this process keep listening (they never unsubscribe).
            com.ootii.Messages.MessageDispatcher.ClearListeners();
            World.Open();

            // A slime beside the hero, struck until it dies: its drop (a wooden sword) falls, comes to him and is taken.
            LineReader.Run("Spawn slime 1 1 1");
            for (int i = 0; i < 40 && Object.FindObjectsOfType<Dravirel.RPG.Enemies.EnemyHealth>().Length > 0; i++)
            {
                LineReader.Run(":press Attack");
                LineReader.Run(":wait 0.3");
            }
            LineReader.Run(":wait 4");
            Assert.Equal(1, Count("wooden_sword"));

            // In the forest, the epic chest by the arrival point: E opens the loot window, Get All takes the ore.
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 1");
            LineReader.Run(":key E");
            var window = Object.FindObjectsOfType<LootWindow>(true)[0];
            Assert.True(window.isOpen);
            Assert.Single(window.stacks);
            LineReader.Run(":click Canvas/LootWindow/GetAll");
            Assert.Equal(2 + (int)Mathf.Floor(2 * ItemStackFactory.Rate), Count("iron_ore"));
            // The pickup notice of the HUD tells the ore taken.
            Assert.Contains(Dravirel.UI.Inventory.InventoryNotificator.Instance.notifications, n => n.item.item.ID == "iron_ore" && n.text.text.Length > 0);
            LineReader.Run("");
            Assert.False(LootHandler.Instance.HasLoot);
        }
    }
}
