using System.IO;
using System.Linq;
using Dravirel.Inventory;
using Dravirel.Scripts;
using Dravirel.UI;
using Dravirel.UI.Controllers;
using Dravirel.UI.Inventory;
using Dravirel.UI.Navigation;
using Dravirel.UI.Visualizers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The inventory's part of the world scene: the inventory menu (bag, accessories and equipment stacks, money
/// and stat texts, sort), the shortcut bar of the HUD, the drag-and-drop hand, and the affixes that items roll
/// (Assets/Data/affixes.tsv).</summary>
public static class WorldInventory
{
    /// <summary>The UI layer: the stacks' drop areas, which only the drag-and-drop hand looks for.</summary>
    const int UiLayer = 5;

    public static void Build(GameObject prefabs)
    {
        var canvas = GameObject.Find("Canvas");
        Affixes();
        Perks(prefabs, canvas);
        EpicChest(prefabs);
        Hand(canvas);
        Shortcuts(canvas);

        // The inventory menu that the Inventory action opens.
        var panel = Object.FindObjectOfType<GameMenusController>().gameMenus.Find(m => m.id == "inventory").UIPrefab;
        var ui = panel.AddComponent<UIController_Inventory>();
        ui.mainInventoryObject = panel;
        ui.saver = Object.FindObjectOfType<Saver>();
        var equipment = WorldScene.Obj("Equipment", panel);
        var slots = new[] { "weapon", "armor", "helmet", "fishingRod", "pickaxe", "trinket" };
        for (int i = 0; i < slots.Length; i++) typeof(UIController_Inventory).GetField(slots[i]).SetValue(ui, Cell(slots[i], equipment, i, -2));
        ui.accessoriesGrid = WorldScene.Obj("Accessories", panel);
        for (int i = 0; i < PlayerInventory.accessoriesSize; i++) Cell("Accessory" + i, ui.accessoriesGrid, i, 8);
        ui.itemGrid = WorldScene.Obj("Items", panel);
        for (int i = 0; i < PlayerInventory.inventorySize; i++) Cell("Item" + i, ui.itemGrid, i % 6, i / 6);
        foreach (var field in typeof(UIController_Inventory).GetFields().Where(f => f.FieldType == typeof(TextMeshProUGUI)))
            field.SetValue(ui, WorldScene.Obj(field.Name, panel).AddComponent<TextMeshProUGUI>());
        ui.healthPotionCD = WorldScene.Obj("HealthPotionCD", panel);
        ui.manaPotionCD = WorldScene.Obj("ManaPotionCD", panel);
        var sort = WorldScene.Obj("Sort", panel).AddComponent<Button>();
        sort.onClick.AddListener(ui.Sort);
    }

    /// <summary>A stack laid out in its grid (screen pixels, 60 apart) with the drop area the hand finds.</summary>
    static UIStack Cell(string name, GameObject grid, int column, int row)
    {
        var stack = WorldItems.Stack(name, grid);
        stack.transform.position = new Vector3(400 + 60 * column, 900 - 60 * row, 0);
        stack.gameObject.layer = UiLayer;
        var area = stack.gameObject.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(50, 50);
        return stack;
    }

    /// <summary>The drag-and-drop hand: it follows the mouse through a camera whose world units are screen pixels,
    /// and finds the stack under it.</summary>
    static void Hand(GameObject canvas)
    {
        var camera = WorldScene.Obj("UICamera").AddComponent<Camera>();
        camera.orthographicSize = Screen.height / 2f;
        camera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -10);
        var hand = WorldScene.Obj("DragNDrop", canvas);
        var drag = hand.AddComponent<DragNDrop>();
        drag.camera = camera;
        drag.cursors = ScriptableObject.CreateInstance<CursorDatabase>();
        drag.cursors.normal = new Texture2D(1, 1);
        drag.cursors.dragging = new Texture2D(1, 1);
        drag.sensor = hand.AddComponent<SensorToolkit.RangeSensor2D>();
        drag.sensor.SensorRange = 20;
        drag.sensor.DetectsOnLayers = 1 << UiLayer;
        drag.itemSprite = WorldScene.Obj("Item", hand).AddComponent<Image>();
        drag.fade = hand.AddComponent<CanvasGroup>();
    }

    /// <summary>The HUD's shortcut bar: four slots, each used by its action (Shortcut1..4) or by right-click.</summary>
    static void Shortcuts(GameObject canvas)
    {
        var bar = WorldScene.Obj("Shortcuts", canvas);
        var ui = bar.AddComponent<UIController_Shortcut>();
        for (int i = 1; i <= 4; i++)
        {
            var go = WorldScene.Obj("Shortcut" + i, bar);
            var slot = go.AddComponent<Visualizer_Shortcut>();
            slot.action = "Shortcut" + i;
            slot.icon = WorldScene.Obj("Icon", go).AddComponent<Image>();
            slot.amountText = WorldScene.Obj("Amount", go).AddComponent<TextMeshProUGUI>();
            slot.fade = go.AddComponent<CanvasGroup>();
            go.AddComponent<Button>();
            var doozy = go.AddComponent<Doozy.Engine.UI.UIButton>();
            doozy.OnRightClick.OnTrigger.Event.AddListener(slot.RightClickInvoker);
            doozy.OnPointerEnter.OnTrigger.Event.AddListener(slot.OnMouseEnterInvoker);
            doozy.OnPointerExit.OnTrigger.Event.AddListener(slot.OnMouseExitInvoker);
            ui.shortcuts.Add(slot);
        }
    }

    /// <summary>The affixes items roll: id, name, prefix or suffix, weapons only, lowest tier, and an attribute passive
    /// (stat and value) that runs while the item is worn.</summary>
    static void Affixes()
    {
        var database = Object.FindObjectOfType<AffixDatabase>();
        // Out of 10000: every item made rolls an affix from the table.
        database.chanceToGainAffix = 0;
        foreach (var f in File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "affixes.tsv")).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')))
        {
            var affix = ScriptableObject.CreateInstance<Affix>();
            affix.name = affix.id = f[0];
            affix.defaultName = f[1];
            affix.isPrefix = f[2] == "prefix";
            affix.isWeaponOnly = f[3] == "true";
            affix.minTier = int.Parse(f[4]);
            var passive = ScriptableObject.CreateInstance<Dravirel.Passives.AttributePassive>();
            passive.id = f[0];
            passive.stat = (Dravirel.Passives.StatType)System.Enum.Parse(typeof(Dravirel.Passives.StatType), f[5]);
            passive.value = float.Parse(f[6], System.Globalization.CultureInfo.InvariantCulture);
            affix.passives.Add(passive);
            database.affixes.Add(affix);
        }
    }

    /// <summary>The perks a point buys (Assets/Data/perks.tsv: id, title, stat, value), the perk window of the profile
    /// page (six perks on offer, the hero's perks, the details of the selected one, the points) and the HUD's points
    /// notices.</summary>
    static void Perks(GameObject prefabs, GameObject canvas)
    {
        var database = Object.FindObjectOfType<Dravirel.Perks.PerkDatabase>();
        foreach (var f in File.ReadAllLines(Path.Combine(Application.dataPath, "Data", "perks.tsv")).Skip(1).Where(l => l.Trim().Length > 0).Select(l => l.Split('\t')))
        {
            var perk = WorldScene.Prefab(prefabs, f[0]).AddComponent<Dravirel.Perks.AttributePerk>();
            perk.id = f[0];
            perk.defaultTitle = f[1];
            perk.stat = (Dravirel.Passives.StatType)System.Enum.Parse(typeof(Dravirel.Passives.StatType), f[2]);
            perk.value = float.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture);
            database.perkPrefabs.Add(perk.gameObject);
        }

        var page = Object.FindObjectOfType<GameMenusController>().gameMenus.Find(m => m.id == "profile").UIPrefab;
        var root = WorldScene.Obj("Perks", page);
        var ui = root.AddComponent<UIController_Perk>();
        ui.perkGrid = WorldScene.Obj("Mine", root);
        for (int i = 0; i < 12; i++)
        {
            var mine = Selectable("Perk" + i, ui.perkGrid).AddComponent<Visualizer_Perk>();
            mine.sprite = WorldScene.Obj("Icon", mine.gameObject).AddComponent<Image>();
            mine.fade = mine.gameObject.AddComponent<CanvasGroup>();
            mine.amount = WorldScene.Obj("Amount", mine.gameObject).AddComponent<TextMeshProUGUI>();
            mine.rarities = Marks(mine.gameObject);
        }
        var offer = WorldScene.Obj("Offer", root);
        for (int i = 0; i < 6; i++)
        {
            var cold = Selectable("Perk" + i, offer).AddComponent<Visualizer_ColdPerk>();
            cold.sprite = WorldScene.Obj("Icon", cold.gameObject).AddComponent<Image>();
            cold.rarities = Marks(cold.gameObject);
            cold.GetComponent<Doozy.Engine.UI.UIButton>().OnRightClick.OnTrigger.Event.AddListener(cold.RightClickInvoker);
            ui.getPerks.Add(cold);
        }
        ui.perkSprite = WorldScene.Obj("Icon", root).AddComponent<Image>();
        ui.perkFade = ui.perkSprite.gameObject.AddComponent<CanvasGroup>();
        foreach (var name in new[] { "perkName", "perkRarity", "perkDescription", "currentPoints" })
            typeof(UIController_Perk).GetField(name).SetValue(ui, WorldScene.Obj(name, root).AddComponent<TextMeshProUGUI>());

        var points = WorldScene.Obj("Points", canvas).AddComponent<UIController_Points>();
        points.talentPoints = WorldScene.Obj("TalentPoints", points.gameObject);
        points.perksPoints = WorldScene.Obj("PerkPoints", points.gameObject);
        points.questDone = WorldScene.Obj("QuestDone", points.gameObject);
        foreach (var notice in new[] { points.talentPoints, points.perksPoints, points.questDone }) notice.SetActive(false);
    }

    /// <summary>A cell that a click selects (as Unity's event system selects a clicked selectable) and that a Doozy
    /// button right-clicks.</summary>
    static GameObject Selectable(string name, GameObject parent)
    {
        var go = WorldScene.Obj(name, parent);
        var button = go.AddComponent<Button>();
        go.AddComponent<Doozy.Engine.UI.UIButton>().OnClick.OnTrigger.Event.AddListener(button.Select);
        return go;
    }

    static System.Collections.Generic.List<GameObject> Marks(GameObject parent)
        => Enumerable.Range(1, 5).Select(i => WorldScene.Obj("Rarity" + i, parent)).ToList();

    /// <summary>The forest's epic chest: a loot bag with iron ore that the room puts by its spawn point when it
    /// spawns; E opens it in the loot window.</summary>
    static void EpicChest(GameObject prefabs)
    {
        Object.FindObjectOfType<Dravirel.Helpers.GodSpawner>().epicChest = Object.FindObjectOfType<Dravirel.UI.RPG.CombatUIConfig>().LootPrefab;
        var room = prefabs.transform.Find("Room forest").GetComponent<Dravirel.Rooms.RoomData>();
        room.epicChestNode = WorldScene.Obj("EpicChest", room.gameObject);
        room.epicChestNode.transform.localPosition = room.spawnPoints[0].transform.localPosition + new Vector3(1, 0, 0);
        room.epicChestLoot.Add(new Dravirel.Economy.LootSet { item = PlayerInventoryData("iron_ore"), minAmount = 2, maxAmount = 2, chance = 100 });
    }

    static Dravirel.Item.Scriptable.Item PlayerInventoryData(string id)
        => Object.FindObjectOfType<Dravirel.Database>().items.First(i => i.ID == id);
}
