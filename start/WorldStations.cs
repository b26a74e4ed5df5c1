using System.Collections.Generic;
using System.Linq;
using Dravirel.Sensors;
using Dravirel.UI.Controllers;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.Vendor;
using Project.Framework.Crafting;
using SensorToolkit;
using UnityEngine;
using UnityEngine.UI;
using Item = Dravirel.Item.Scriptable.Item;

/// <summary>The city's stations that the hero opens with Interaction: each a trigger tagged for its menu (the vendor
/// with its stock of Assets/Data/vendor.tsv, storage, stash, anvil, furnace, mill, table, enchanting), and the
/// screens the items' builder leaves: stash, mill, table, reforge and refine.</summary>
public static class WorldStations
{
    /// <summary>The stations' tags and their places in the city (the hero arrives at 0; the reach is 1.5).</summary>
    static readonly (string tag, float x)[] Places =
        { ("Vendor", 3f), ("Storage", -20f), ("Stash", 9f), ("Anvil", -4f), ("Smelter", -8f), ("Grinder", -12f), ("Table", -16f), ("Enchant", 10.5f) };

    static readonly List<Dravirel.Item.ItemType> Gear = new List<Dravirel.Item.ItemType>
        { Dravirel.Item.ItemType.Weapons, Dravirel.Item.ItemType.Armors, Dravirel.Item.ItemType.Helmets, Dravirel.Item.ItemType.Accessories };

    public static void Build(WorldData data, GameObject canvas, GlobalRecipeDatabase recipes)
    {
        var rooms = Object.FindObjectOfType<Dravirel.Rooms.RoomManager>();
        float cityX = rooms.worldContainer.position.x + rooms.physicalDistanceBetweenEachRoom * (rooms.roomList.rooms.FindIndex(r => r.id == "city") + 1);
        Item Find(string id) => data.items.items.First(i => i.ID == id);
        var stations = new Dictionary<string, GameObject> { ["Smelter"] = Object.FindObjectOfType<Dravirel.Tables.Furnace>().gameObject };
        foreach (var (tag, x) in Places)
        {
            var go = stations.TryGetValue(tag, out var found) ? found : stations[tag] = WorldScene.Obj(tag);
            go.tag = tag;
            go.transform.position = new Vector3(cityX + x, 0f, 0f);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        var vendor = stations["Vendor"].AddComponent<VendorList>();
        vendor.list = ScriptableObject.CreateInstance<SellList>();
        vendor.list.items = WorldData.Table("vendor.tsv").Select(r => Find(r["item"])).ToList();

        WorldItems.Menu("stash", "Stash", BuildStash(canvas));
        var mill = stations["Grinder"].AddComponent<Dravirel.Tables.Mill>();
        mill.recipes = ScriptableObject.CreateInstance<GlobalRecipeDatabase>();
        mill.recipes.recipes = recipes.recipes.FindAll(r => r.type == Categories.Mill);
        mill.fuelDuration = 10f;
        mill.tierPrices = new[] { 0, 5000, 10000, 20000, 40000 };
        var millScreen = WorldScene.Obj("MillUI", canvas);
        Screen(millScreen, WorldItems.Controller<UIController_Mill>(canvas), "millToggle", new List<Item> { Find("wood") }, mill.recipes);
        WorldItems.Menu("mill", "Grinder", millScreen);
        WorldItems.Menu("table", "Table", BuildTable(canvas, Find("wood"), recipes));
        WorldItems.Menu("reforge", "Reforge", BuildReforge(canvas, data));
        WorldItems.Menu("refine", "Refine", BuildRefine(canvas));
        // The anvil's window picks the station's category as it opens (a persistent listener of the menu).
        var menus = Object.FindObjectOfType<GameMenusController>();
        var crafting = menus.interactionMenus.First(m => m.id == "crafting");
        crafting.OnEnable.AddListener(Object.FindObjectOfType<UIController_Crafting>().CheckTable);
    }

    /// <summary>The hero's reach also finds the stations.</summary>
    public static void Hero(GameObject hero)
    {
        var sensor = (RangeSensor2D)hero.GetComponent<InteractionDetector>().sensor;
        sensor.AllowedTags = sensor.AllowedTags.Concat(Places.Select(p => p.tag)).ToArray();
    }

    /// <summary>A furnace-like screen (furnace, mill): fuel slot and bar, on/off toggle, the inventory's fuels and
    /// reagents, five tiers of five reagent slots (the first open, the others behind their locked buttons that buy
    /// the tier), seven outputs.</summary>
    internal static void Screen(GameObject root, MonoBehaviour ui, string toggle, List<Item> fuels, GlobalRecipeDatabase recipes)
    {
        void Set(string field, object value) => WorldScene.Set(ui, field, value);
        Set("fuel", WorldItems.Stack("Fuel", root));
        Set("fuelBar", WorldScene.Obj("FuelBar", root).AddComponent<Image>());
        Set(toggle, WorldScene.Obj("Toggle", root).AddComponent<Toggle>());
        Set("onGroup", WorldScene.Obj("On", root));
        Set("offGroup", WorldScene.Obj("Off", root));
        var items = WorldScene.Obj("Items", root);
        Set("itemGrid", items);
        for (int i = 0; i < Dravirel.Inventory.PlayerInventory.inventorySize; i++) WorldItems.Stack("Item" + i, items);
        var unlocked = new List<GameObject>();
        var locked = new List<GameObject>();
        for (int t = 0; t < 5; t++)
        {
            var group = WorldScene.Obj("Tier" + t, root);
            for (int i = 0; i < 5; i++) WorldItems.Stack("Reagent" + i, group);
            group.SetActive(t == 0);
            unlocked.Add(group);
            if (t == 0) continue;
            int tier = t;
            var buy = WorldScene.Obj("Locked" + t, root).AddComponent<Button>();
            // The inspector's listener: the screen's BuyTier (furnace or mill) with that tier.
            buy.onClick.AddListener(() => ui.GetType().GetMethod("BuyTier").Invoke(ui, new object[] { tier }));
            locked.Add(buy.gameObject);
        }
        Set("unlockedTierGrid", unlocked);
        Set("lockedTierGrid", locked);
        var outputs = WorldScene.Obj("Outputs", root);
        Set("outputGrid", outputs);
        for (int i = 0; i < 7; i++) WorldItems.Stack("Output" + i, outputs);
        Set("fuels", fuels);
        Set("reagents", recipes.recipes.SelectMany(r => r.input.Select(i => i.item)).ToList());
    }

    /// <summary>The stash: the inventory column and three tiers of 18 slots with their buttons.</summary>
    static GameObject BuildStash(GameObject canvas)
    {
        var root = WorldScene.Obj("Stash", canvas);
        var stash = WorldItems.Controller<UIController_Stash>(canvas);
        stash.change = stash.buy = WorldItems.Blank;
        stash.itemStacks = Stacks("Item", WorldScene.Obj("Items", root), Dravirel.Inventory.PlayerInventory.inventorySize);
        for (int t = 0; t < 3; t++)
        {
            var tier = new StashTier { stash = WorldScene.Obj("Tier" + t, root) };
            tier.stash.SetActive(false);
            tier.stashStacks = Stacks("Slot", tier.stash, 18);
            stash.stashTier.Add(tier);
            stash.buttons.Add(WorldItems.TierButton(root, t));
        }
        return root;
    }

    /// <summary>The cooking table: the inventory's fuels and foods, five inputs with their bars, five outputs, the
    /// fuel slot and bar, the on/off button, a locked tier's button, and the single-input recipes of food.</summary>
    static GameObject BuildTable(GameObject canvas, Item fuel, GlobalRecipeDatabase all)
    {
        var root = WorldScene.Obj("TableUI", canvas);
        var table = WorldItems.Controller<UIController_Table>(canvas);
        table.name = "Table";
        table.itemStacks = Stacks("Item", WorldScene.Obj("Items", root), Dravirel.Inventory.PlayerInventory.inventorySize);
        table.inputStacks = Stacks("Input", WorldScene.Obj("Inputs", root), 5);
        table.inputProgressBar = table.inputStacks.Select(s => WorldScene.Obj("Progress", s.gameObject).AddComponent<Image>()).ToList();
        table.outputStacks = Stacks("Output", WorldScene.Obj("Outputs", root), 5);
        table.lockedTierButton.Add(WorldScene.Obj("LockedTier", root).AddComponent<Button>());
        table.lockedTierButton[0].onClick.AddListener(() => table.BuyTier(2));
        table.fuel = WorldItems.Stack("Fuel", root);
        table.fuelBar = WorldScene.Obj("FuelBar", root).AddComponent<Image>();
        table.furnaceToggle = WorldScene.Obj("Toggle", root).AddComponent<Button>();
        table.onGroup = WorldScene.Obj("On", root);
        table.offGroup = WorldScene.Obj("Off", root);
        table.recipes = ScriptableObject.CreateInstance<GlobalRecipeDatabase>();
        table.recipes.recipes = all.recipes.FindAll(r => r.type == Categories.CookingFood && r.input.Count == 1);
        table.fuels = new List<Item> { fuel };
        table.reagents = table.recipes.recipes.Select(r => r.input[0].item).ToList();
        table.fuelDuration = 10f;
        return root;
    }

    /// <summary>Reforging: the gear and stone list, the stone and equipment slots, the affixes' texts, the three
    /// stones by tier (1-4, 5-7, 8-10).</summary>
    static GameObject BuildReforge(GameObject canvas, WorldData data)
    {
        var root = WorldScene.Obj("Reforge", canvas);
        var reforge = WorldItems.Controller<UIController_Reforge>(canvas);
        reforge.itemGrid = WorldScene.Obj("Items", root);
        reforge.itemStacks = Stacks("Item", reforge.itemGrid, Dravirel.Inventory.PlayerInventory.inventorySize);
        reforge.stone = WorldItems.Stack("Stone", root);
        reforge.equipment = WorldItems.Stack("Equipment", root);
        reforge.reforgeButton = WorldScene.Obj("ReforgeButton", root).AddComponent<Button>();
        Texts(reforge, root, "goldItemsText", "silverItemsText", "cooperItemsText", "priceText", "prefixName", "suffixName");
        reforge.prefixText = Enumerable.Range(0, 3).Select(i => WorldItems.Text("Prefix" + i, root)).ToList();
        reforge.suffixText = Enumerable.Range(0, 3).Select(i => WorldItems.Text("Suffix" + i, root)).ToList();
        reforge.animation = WorldScene.Obj("FX", root);
        reforge.animation.SetActive(false);
        reforge.itemTypes = Gear;
        reforge.stones = new[] { "green-enchant", "blue-enchant", "purple-enchant" }.Select(id => data.items.items.First(i => i.ID == id)).ToList();
        return root;
    }

    /// <summary>Refining: the gear list, the item to refine, five offered items with their glows (a colour per
    /// rarity), chance, price and money texts.</summary>
    static GameObject BuildRefine(GameObject canvas)
    {
        var root = WorldScene.Obj("Refine", canvas);
        var refine = WorldItems.Controller<UIController_Refine>(canvas);
        refine.itemStacks = Stacks("Item", WorldScene.Obj("Items", root), Dravirel.Inventory.PlayerInventory.inventorySize);
        refine.outputStack = WorldItems.Stack("Output", root);
        refine.inputStacks = Stacks("Input", WorldScene.Obj("Inputs", root), 5);
        refine.animations = refine.inputStacks.Select(s => WorldScene.Obj("Glow", s.gameObject).AddComponent<Image>()).ToList();
        refine.colors = Enumerable.Range(0, 6).Select(i => Color.white).ToList();
        Texts(refine, root, "chanceText", "priceText", "goldItemsText", "silverItemsText", "cooperItemsText");
        refine.successText = WorldScene.Obj("Success", root);
        refine.failText = WorldScene.Obj("Fail", root);
        refine.refineButton = WorldScene.Obj("RefineButton", root).AddComponent<Button>();
        refine.saver = Object.FindObjectOfType<Saver>();
        refine.itemTypes = Gear;
        return root;
    }

    static List<UIStack> Stacks(string name, GameObject parent, int count)
        => Enumerable.Range(0, count).Select(i => WorldItems.Stack(name + i, parent)).ToList();

    static void Texts(MonoBehaviour ui, GameObject root, params string[] names)
    {
        foreach (var name in names) WorldScene.Set(ui, name, WorldItems.Text(name, root));
    }
}
