using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravirel.Economy;
using Dravirel.Items;
using Dravirel.UI.Controllers;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.UI.RPG;
using Dravirel.UI.Tooltips;
using Dravirel.UI.Visualizers;
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Item = Dravirel.Item.Scriptable.Item;

/// <summary>The items' part of the world scene: the balancing, the item tooltip, storage, vendor and crafting
/// screens with the recipes of Assets/Data/recipes.tsv, as Unity's loader would build them.</summary>
public static class WorldItems
{
    internal static readonly Sprite Blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    public static void Build(WorldData data, GameObject prefabs)
    {
        var canvas = GameObject.Find("Canvas") ?? WorldScene.Obj("Canvas");
        Shared(canvas);

        // Stats of items: one balance tree with the default curves (tier 1 -> 10, tier 10 -> 100), Common x1 to
        // Corrupted x2 by rarity.
        var balancing = WorldScene.Obj("ItemBalancing").AddComponent<ItemBalancing>();
        balancing.balanceTrees.Add(new ItemBalanceTree { id = "default", rarityMultiplier = AnimationCurve.Linear(0, 1, 5, 2) });
        balancing.mythicMultiplier = AnimationCurve.Linear(1, 1.1f, 10, 2f);

        BuildTooltip(canvas);
        Menu("storage", "Storage", BuildStorage(canvas));
        Menu("vendor", "Vendor", BuildVendor(canvas));
        var craftingScreen = BuildCrafting(canvas, data);
        var crafting = Object.FindObjectOfType<UIController_Crafting>().database;
        Menu("crafting", "Anvil", craftingScreen);
        BuildLoot(canvas, prefabs);
        Menu("enchant", "Enchant", BuildEnchant(canvas, data));
        Menu("disenchant", "Disenchant", BuildDisenchant(canvas));
        Menu("furnace", "Smelter", BuildFurnace(canvas, data, crafting));
        WorldStations.Build(data, canvas, crafting);
    }

    /// <summary>The city's furnace (its furnace recipes, a fuel burning 10 s, tiers of five reagent slots) and its
    /// screen: fuel slot and bar, on/off toggle, the inventory's ores and fuels, 25 reagent slots, 7 outputs.</summary>
    static GameObject BuildFurnace(GameObject canvas, WorldData data, GlobalRecipeDatabase all)
    {
        var table = WorldScene.Obj("Furnace");
        table.tag = "Smelter";
        var furnace = table.AddComponent<Dravirel.Tables.Furnace>();
        furnace.recipes = ScriptableObject.CreateInstance<GlobalRecipeDatabase>();
        furnace.recipes.recipes = all.recipes.FindAll(r => r.type == Categories.Furnace);
        furnace.fuelDuration = 10f;
        furnace.tierPrices = new[] { 0, 5000, 10000, 20000, 40000 };

        var root = WorldScene.Obj("FurnaceUI", canvas);
        WorldStations.Screen(root, Controller<UIController_Furnace>(canvas), "furnaceToggle", data.items.items.FindAll(i => i.ID == "wood"), furnace.recipes);
        return root;
    }

    static readonly List<Dravirel.Item.ItemType> Gear = new List<Dravirel.Item.ItemType>
        { Dravirel.Item.ItemType.Weapons, Dravirel.Item.ItemType.Armors, Dravirel.Item.ItemType.Helmets, Dravirel.Item.ItemType.Accessories };

    /// <summary>Enchanting: the gear list, the stone and equipment slots, the three stones with their success
    /// multipliers, the texts and the XP a new power level gives.</summary>
    static GameObject BuildEnchant(GameObject canvas, WorldData data)
    {
        var root = WorldScene.Obj("Enchant", canvas);
        var enchant = Controller<UIController_Enchantment>(canvas);
        var list = WorldScene.Obj("Items", root);
        for (int i = 0; i < Dravirel.Inventory.PlayerInventory.inventorySize; i++) enchant.itemStacks.Add(Stack("Item" + i, list));
        enchant.stone = Stack("Stone", root);
        enchant.equipment = Stack("Equipment", root);
        foreach (var (id, chance) in new[] { ("green-enchant", 1f), ("blue-enchant", 1.5f), ("purple-enchant", 2f) })
        {
            var animation = WorldScene.Obj(id + " FX", root);
            animation.SetActive(false);
            enchant.stones.Add(new EnchantStone { item = data.items.items.First(i => i.ID == id), animation = animation, chanceMultiplier = chance });
        }
        foreach (var name in new[] { "statusGainText", "levelsAtRiskText", "chanceText", "priceText", "goldItemsText", "silverItemsText", "cooperItemsText" })
            typeof(UIController_Enchantment).GetField(name).SetValue(enchant, Text(name, root));
        enchant.successText = WorldScene.Obj("Success", root);
        enchant.failText = WorldScene.Obj("Fail", root);
        enchant.enchantButton = WorldScene.Obj("EnchantButton", root).AddComponent<Button>();
        enchant.itemTypes = Gear;
        enchant.itemXp = AnimationCurve.Linear(1, 20, 25, 500);
        return root;
    }

    /// <summary>Disenchanting: the gear list, six input slots, the three enchant outputs and the button.</summary>
    static GameObject BuildDisenchant(GameObject canvas)
    {
        var root = WorldScene.Obj("Disenchant", canvas);
        var disenchant = Controller<UIController_Disenchantment>(canvas);
        disenchant.itemGrid = WorldScene.Obj("Items", root);
        for (int i = 0; i < Dravirel.Inventory.PlayerInventory.inventorySize; i++) disenchant.itemStacks.Add(Stack("Item" + i, disenchant.itemGrid));
        disenchant.inputGrid = WorldScene.Obj("Inputs", root);
        for (int i = 0; i < 6; i++) disenchant.inputStacks.Add(Stack("Input" + i, disenchant.inputGrid));
        disenchant.greenStack = Stack("Green", root);
        disenchant.blueStack = Stack("Blue", root);
        disenchant.purpleStack = Stack("Purple", root);
        disenchant.disenchantButton = WorldScene.Obj("DisenchantButton", root).AddComponent<Button>();
        disenchant.itemTypes = Gear;
        return root;
    }

    /// <summary>The hero's part: the loot finder that opens the loot window with E when bags are near.</summary>
    public static void BuildHero(GameObject hero)
    {
        var finder = hero.AddComponent<LootFinder>();
        WorldScene.Set(finder, "_sensor", WorldScene.Obj("LootSensor", hero).AddComponent<SensorToolkit.RangeSensor2D>());
    }

    public const int GroundLayer = 8, LootLayer = 15;

    /// <summary>Loot: the dropped item and the loot bag that the game throws, and the loot window with Get All.</summary>
    static void BuildLoot(GameObject canvas, GameObject prefabs)
    {
        var config = Object.FindObjectOfType<CombatUIConfig>() ?? WorldScene.Obj("CombatUIConfig").AddComponent<CombatUIConfig>();
        if (config.ItemEntity == null) config.ItemEntity = ItemEntityPrefab(prefabs);
        if (config.LootPrefab == null) config.LootPrefab = LootBagPrefab(prefabs);

        var root = WorldScene.Obj("LootWindow", canvas);
        var window = root.AddComponent<LootWindow>();
        window.getAllButton = WorldScene.Obj("GetAll", root).AddComponent<Button>();
        window.stackContainer = WorldScene.Obj("Stacks", root);
        var view = WorldScene.Prefab(prefabs, "LootStack");
        var stack = view.AddComponent<LootWindowStackView>();
        stack.itemBtn = view.AddComponent<Button>();
        stack.icon = WorldScene.Obj("Icon", view).AddComponent<Image>();
        stack.itemName = Text("Name", view);
        stack.itemAmount = Text("Amount", view);
        stack.rarities = Enumerable.Range(0, 5).Select(i => WorldScene.Obj("Rarity" + i, view)).ToList();
        window.stackPrefab = view;
    }

    /// <summary>A dropped item: body and ground sensor, and its pickup area as the first child.</summary>
    static GameObject ItemEntityPrefab(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "ItemEntity");
        var area = WorldScene.Obj("Area", go);
        var trigger = area.AddComponent<CircleCollider2D>();
        trigger.isTrigger = true;
        trigger.radius = 1f;
        area.AddComponent<Dravirel.Misc.LootEntityArea>();
        var ground = go.AddComponent<SensorToolkit.RangeSensor2D>();
        ground.SensorRange = 0.6f;
        // The ground: the rooms' floors (Default layer, or Ground), never the item itself.
        ground.DetectsOnLayers = 1 | 1 << GroundLayer;
        ground.IgnoreList.Add(go);
        ground.IgnoreList.Add(area);
        var entity = go.AddComponent<Project.Framework.Items.ItemEntity>();
        WorldScene.Set(entity, "_spriteRenderer", go.AddComponent<SpriteRenderer>());
        WorldScene.Set(entity, "_collider", go.AddComponent<CircleCollider2D>());
        WorldScene.Set(entity, "_rb2d", go.AddComponent<Rigidbody2D>());
        entity.X = new Dravirel.Scriptable.MinMaxRange { min = -150, max = 150 };
        entity.Y = new Dravirel.Scriptable.MinMaxRange { min = 200, max = 400 };
        return go;
    }

    /// <summary>A loot bag: body, the sensor that finds the hero, a look per rarity Common..Legendary.</summary>
    static GameObject LootBagPrefab(GameObject prefabs)
    {
        var go = WorldScene.Prefab(prefabs, "LootBag");
        // Its own layer, that rests on the floors but blocks neither the heroes nor the enemies.
        go.layer = LootLayer;
        Physics2D.IgnoreLayerCollision(LootLayer, WorldEnemies.PlayerLayer);
        Physics2D.IgnoreLayerCollision(LootLayer, WorldEnemies.EnemyLayer);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        var sensor = WorldScene.Obj("Sensor", go).AddComponent<SensorToolkit.RangeSensor2D>();
        sensor.SensorRange = 2f;
        var bag = go.AddComponent<LootBag>();
        WorldScene.Set(bag, "_sensor", sensor);
        foreach (var rarity in new[] { "Common", "Uncommon", "Rare", "Epic", "Legendary" })
        {
            var look = WorldScene.Obj(rarity, go);
            look.AddComponent<Animator>();
            look.SetActive(false);
            bag.bags.Add(look);
        }
        bag.currentBag = bag.bags[0];
        return go;
    }

    /// <summary>Registers a screen with the menus controller as an interaction menu of that id; it starts hidden.</summary>
    internal static GameObject Menu(string id, string tag, GameObject screen)
    {
        var menus = Object.FindObjectOfType<GameMenusController>();
        if (menus.interactionMenus == null) menus.interactionMenus = new List<InteractionMenu>();
        menus.interactionMenus.Add(new InteractionMenu { id = id, tag = tag, UIPrefab = screen });
        screen.SetActive(false);
        return screen;
    }

    /// <summary>A station screen's controller, on the canvas's Controllers object that stays active: it wakes with the
    /// scene (the storage counts for crafting, the quests hook enchanting) while its screen starts hidden.</summary>
    internal static T Controller<T>(GameObject canvas) where T : Component
        => (canvas.transform.Find("Controllers")?.gameObject ?? WorldScene.Obj("Controllers", canvas)).AddComponent<T>();

    /// <summary>Scene objects the screens need and that other parts may already have made. (The menus controller's
    /// frame also reads ConsoleStun, which is left out: it ends every stun of the hero each frame.)</summary>
    static void Shared(GameObject canvas)
    {
        if (Object.FindObjectOfType<UISoundDatabase>() == null)
        {
            var sounds = WorldScene.Obj("UISoundDatabase").AddComponent<UISoundDatabase>();
            foreach (var field in typeof(UISoundDatabase).GetFields())
                if (field.FieldType == typeof(AudioSource))
                    field.SetValue(sounds, WorldScene.Obj(field.Name, sounds.gameObject).AddComponent<AudioSource>());
        }
        if (Object.FindObjectOfType<GameMenusController>() == null)
        {
            var menus = WorldScene.Obj("GameMenus", canvas).AddComponent<GameMenusController>();
            menus.gameMenus = new List<GameMenu>();
            menus.interactionMenus = new List<InteractionMenu>();
        }
    }

    static void BuildTooltip(GameObject canvas)
    {
        var container = WorldScene.Obj("Tooltips", canvas);
        container.AddComponent<RectTransform>();
        var box = WorldScene.Obj("ItemTooltip", container);
        box.AddComponent<RectTransform>();
        var tip = container.AddComponent<Tooltip_Item>();
        tip.tooltipContainer = container;
        tip.tooltipObject = box;
        tip.infoContainer = WorldScene.Obj("Info", box);
        tip.descriptionContainer = WorldScene.Obj("Description", box);
        tip.attributePrefab = Text("Attribute", WorldScene.Obj("(TooltipPrefabs)", container));
        tip.attributePrefab.transform.parent.gameObject.SetActive(false);
        tip.attributeText = new List<TextMeshProUGUI>();
        foreach (var name in new[] { "itemName", "itemType", "itemTier", "itemMythic", "itemCorruption", "itemRarity", "lvlNeeded", "goldText", "silverText", "cooperText" })
            typeof(Tooltip_Item).GetField(name).SetValue(tip, Text(name, box));
        tip.itemDescription = Text("itemDescription", tip.descriptionContainer);
    }

    /// <summary>Storage: the inventory column and three tiers of 18 slots, the first free, the others bought.</summary>
    static GameObject BuildStorage(GameObject canvas)
    {
        var root = WorldScene.Obj("Storage", canvas);
        var storage = Controller<UIController_Storage>(canvas);
        storage.change = storage.buy = Blank;
        var items = WorldScene.Obj("Items", root);
        for (int i = 0; i < Dravirel.Inventory.PlayerInventory.inventorySize; i++) storage.itemStacks.Add(Stack("Item" + i, items));
        for (int t = 0; t < 3; t++)
        {
            var tier = new StorageTier { storage = WorldScene.Obj("Tier" + t, root) };
            tier.storage.SetActive(false);
            for (int i = 0; i < 18; i++) tier.storageStacks.Add(Stack("Slot" + i, tier.storage));
            storage.storageTier.Add(tier);
            storage.buttons.Add(TierButton(root, t));
        }
        return root;
    }

    /// <summary>A tier's button of the storage and the stash: its image, the current mark and the price mark.</summary>
    internal static StorageButton TierButton(GameObject root, int t)
    {
        var button = WorldScene.Obj("TierButton" + t, root);
        return new StorageButton
        {
            button = button.AddComponent<Button>(),
            image = button.AddComponent<Image>(),
            current = WorldScene.Obj("Current", button).AddComponent<Image>(),
            gold = WorldScene.Obj("Gold", button),
        };
    }

    static GameObject BuildVendor(GameObject canvas)
    {
        var root = WorldScene.Obj("Vendor", canvas);
        var vendor = root.AddComponent<UIController_Vendor>();
        vendor.itemGrid = WorldScene.Obj("Items", root);
        for (int i = 0; i < Dravirel.Inventory.PlayerInventory.inventorySize; i++) Stack("Item" + i, vendor.itemGrid);
        vendor.storeGrid = WorldScene.Obj("Store", root);
        for (int i = 0; i < 12; i++) Stack("Offer" + i, vendor.storeGrid);
        vendor.amount = NumberBox(root);
        foreach (var name in new[] { "goldStoreText", "silverStoreText", "cooperStoreText", "goldItemsText", "silverItemsText", "cooperItemsText" })
            typeof(UIController_Vendor).GetField(name).SetValue(vendor, Text(name, root));
        return root;
    }

    /// <summary>Crafting: a button per category, recipe and reagent slots, six output stacks with their bars.</summary>
    static GameObject BuildCrafting(GameObject canvas, WorldData data)
    {
        var root = WorldScene.Obj("Crafting", canvas);
        var crafting = Controller<UIController_Crafting>(canvas);
        var categories = WorldScene.Obj("Categories", root);
        foreach (var field in typeof(UIController_Crafting).GetFields().Where(f => f.FieldType == typeof(Button) && f.Name != "craft"))
            field.SetValue(crafting, WorldScene.Obj(field.Name, categories).AddComponent<Button>());
        crafting.saver = Object.FindObjectOfType<Saver>();
        crafting.database = Recipes(data);
        var recipes = WorldScene.Obj("Recipes", root);
        for (int i = 0; i < 12; i++)
        {
            var go = WorldScene.Obj("Recipe" + i, recipes);
            var slot = go.AddComponent<Recipe_Slot>();
            slot.icon = WorldScene.Obj("Icon", go).AddComponent<Image>();
            slot.blocked = WorldScene.Obj("Blocked", go);
            go.AddComponent<Button>();
            slot.uIButton = go.AddComponent<Doozy.Engine.UI.UIButton>();
            slot.uIButton.OnClick.OnTrigger.Event.AddListener(slot.OnSelectedInvoker);
            slot.uIButton.OnRightClick.OnTrigger.Event.AddListener(slot.OnRightClickInvoker);
            slot.uIButton.OnPointerEnter.OnTrigger.Event.AddListener(slot.OnMouseEnterInvoker);
            slot.uIButton.OnPointerExit.OnTrigger.Event.AddListener(slot.OnMouseExitInvoker);
            crafting.recipeSlots.Add(slot);
        }
        var reagents = WorldScene.Obj("Reagents", root);
        for (int i = 0; i < 4; i++)
        {
            var go = WorldScene.Obj("Reagent" + i, reagents);
            var slot = go.AddComponent<Reagent_Slot>();
            slot.input = new RecipeInput();
            slot.icon = WorldScene.Obj("Icon", go).AddComponent<Image>();
            slot.required = Text("Required", go);
            slot.current = Text("Current", go);
            crafting.reagentSlots.Add(slot);
        }
        var outputs = WorldScene.Obj("Outputs", root);
        for (int i = 0; i < 6; i++)
        {
            var stack = Stack("Output" + i, outputs);
            stack.sell = stack.drag = false;
            crafting.outputStacks.Add(stack);
            crafting.progressBars.Add(WorldScene.Obj("Progress", stack.gameObject).AddComponent<Image>());
            var icon = WorldScene.Obj("Background", stack.gameObject);
            icon.SetActive(false);
            crafting.backgroundIcons.Add(icon.AddComponent<Image>());
        }
        crafting.craft = WorldScene.Obj("Craft", root).AddComponent<Button>();
        crafting.numberBox = NumberBox(root);
        return root;
    }

    /// <summary>The recipes: title, category, seconds, output item and amount, inputs as id:amount pairs.</summary>
    internal static GlobalRecipeDatabase Recipes(WorldData data)
    {
        var db = ScriptableObject.CreateInstance<GlobalRecipeDatabase>();
        Item Find(string id) => data.items.items.FirstOrDefault(i => i.ID == id) ?? throw new InvalidDataException("No item " + id);
        var lines = File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "recipes.tsv")).Where(l => l.Trim().Length > 0).Skip(1);
        foreach (var cells in lines.Select(l => l.Split('\t')))
        {
            var recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = recipe.title = recipe.defaultTitle = cells[0];
            recipe.type = (Categories)System.Enum.Parse(typeof(Categories), cells[1]);
            recipe.time = int.Parse(cells[2]);
            recipe.output = new RecipeOutput { item = Find(cells[3]), amount = int.Parse(cells[4]) };
            recipe.input = cells[5].Split(',').Select(p => p.Split(':'))
                .Select(p => new RecipeInput { item = Find(p[0]), amount = int.Parse(p[1]) }).ToList();
            db.recipes.Add(recipe);
        }
        return db;
    }

    /// <summary>One inventory cell: icon, overlay, button, fade, amount and power texts, a mark per rarity above Common.
    /// Its Doozy button is wired as the prefab's inspector wires it: click selects, right-click, double-click,
    /// long click (drag), pointer enter/exit to the stack's invokers, and three action buttons.</summary>
    internal static UIStack Stack(string name, GameObject parent)
    {
        var go = WorldScene.Obj(name, parent);
        var stack = go.AddComponent<UIStack>();
        stack.button = go.AddComponent<Button>();
        var doozy = go.AddComponent<Doozy.Engine.UI.UIButton>();
        doozy.OnClick.OnTrigger.Event.AddListener(stack.OnSelectInvoker);
        doozy.OnRightClick.OnTrigger.Event.AddListener(stack.RightClickInvoker);
        doozy.OnDoubleClick.OnTrigger.Event.AddListener(stack.DoubleClickedInvoker);
        doozy.OnLongClick.OnTrigger.Event.AddListener(stack.OnHoldInvoker);
        doozy.OnPointerEnter.OnTrigger.Event.AddListener(stack.OnMouseEnterInvoker);
        doozy.OnPointerExit.OnTrigger.Event.AddListener(stack.OnMouseExitInvoker);
        WorldScene.Obj("ActionOne", go).AddComponent<Button>().onClick.AddListener(stack.OnActionOneInvoker);
        WorldScene.Obj("ActionTwo", go).AddComponent<Button>().onClick.AddListener(stack.OnActionTwoInvoker);
        WorldScene.Obj("ActionThree", go).AddComponent<Button>().onClick.AddListener(stack.OnActionThreeInvoker);
        stack.sprite = WorldScene.Obj("Sprite", go).AddComponent<Image>();
        stack.overlay = WorldScene.Obj("Overlay", go).AddComponent<Image>();
        stack.fade = go.AddComponent<CanvasGroup>();
        stack.amount = Text("Amount", go);
        stack.power = Text("Power", go);
        stack.rarities = Enumerable.Range(1, 5).Select(i => WorldScene.Obj("Rarity" + i, go)).ToList();
        stack.favorite = WorldScene.Obj("Favorite", go);
        return stack;
    }

    static UW1.NumberBox NumberBox(GameObject parent)
    {
        var go = WorldScene.Obj("Amount", parent);
        var box = go.AddComponent<UW1.NumberBox>();
        box.inputField = WorldScene.Obj("Input", go).AddComponent<TMP_InputField>();
        box.increase = WorldScene.Obj("Increase", go).AddComponent<Button>();
        box.decrease = WorldScene.Obj("Decrease", go).AddComponent<Button>();
        box.increase.onClick.AddListener(() => box.Increase(1));
        box.decrease.onClick.AddListener(() => box.Decrease(1));
        box.increaseLimit = 99;
        box.decreaseLimit = 1;
        return box;
    }

    internal static TextMeshProUGUI Text(string name, GameObject parent) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
