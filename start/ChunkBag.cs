using Dravirel.Inventory;
using Dravirel.UI;
using Dravirel.UI.Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The chunk world's bag on the older inventory (the Inventory that chests and crafting fill): its grid of
/// item slots that the reactive grid manager fills from the inventory, each framed on hover or focus; the state holder
/// with the descriptor of the selected item; the chest, weapon and helmet slots, each with its unequip part; the
/// interactor that equips, uses and unequips on Confirm and the prompt that names that action. The money viewer that
/// the hero's slots look up by its tag, and the character panel's stat texts.</summary>
public static class ChunkBag
{
    public static void Build(GameObject ui, EventSystem events, InventoryManipulator manipulator)
    {
        var money = WorldScene.Obj("Money", ui);
        money.tag = "MoneyViewer";
        var viewer = money.AddComponent<Dravirel.Economy.UI.MoneyViewer>();
        for (int i = 0; i < 3; i++) viewer.moneyFields[i] = Text("Coin" + i, money);
        ui.GetComponent<UIProvider>().moneyViewer = viewer;

        var window = WorldScene.Obj("BagWindow", ui);
        var gridObj = WorldScene.Obj("Items", window);
        var holder = gridObj.AddComponent<InventoryGridStateHolder>();
        holder._eventSystem = events;
        var grid = gridObj.AddComponent<ItemGridItemSlotProvider>();
        for (int i = 0; i < 12; i++) grid.itemSlots.Add(Selectable("Slot" + i, gridObj, holder));
        manipulator.inventory.slotProvider = grid;
        var reactive = gridObj.AddComponent<ReactiveItemGridManager>();
        reactive.grid = grid;
        reactive.inventory = manipulator.inventory;

        holder.descriptor = WorldScene.Obj("Descriptor", window).AddComponent<ItemDescriptor>();
        holder.descriptor.itemGrid = holder;
        holder.descriptor.itemSlot = ChunkCrafting.Slot<ItemSlot>("Item", holder.descriptor.gameObject);
        foreach (var name in new[] { "itemName", "itemType", "itemRarity", "itemDescription" })
            WorldScene.Set(holder.descriptor, name, WorldScene.Obj(name, holder.descriptor.gameObject).AddComponent<Text>());

        var equipment = WorldScene.Obj("Equipment", window);
        var interactor = window.AddComponent<InventoryInteractor>();
        interactor.itemGridStateHolder = holder;
        WorldScene.Set(interactor, "_inventoryManipulator", manipulator);
        foreach (var part in new[] { "chest", "weapon", "helmet" })
        {
            var slot = Selectable(part, equipment, holder);
            slot.equipmentSlot = true;
            // UnequipSlot is internal to the game's assembly: added by its type name.
            var unequip = slot.gameObject.AddComponent(typeof(ItemSlot).Assembly.GetType("Dravirel.Framework.UI.Inventory.UnequipSlot"));
            WorldScene.Set(unequip, "itemSlot", slot);
            WorldScene.Set(unequip, "inventoryManipulator", manipulator);
            WorldScene.Set(interactor, "_" + part, slot);
        }

        var prompt = WorldScene.Obj("Action", window).AddComponent<InventoryButtonContentChanger>();
        prompt.itemGridStateHolder = holder;
        prompt.text = Text("Label", prompt.gameObject);
        prompt.icon = WorldScene.Obj("Icon", prompt.gameObject).AddComponent<Image>();
    }

    /// <summary>The character panel's stats (hp, mana, attacks, armours, cooldown, speeds, critical, fishing and
    /// gathering power), written by Unit2Inventory from the hero's unit.</summary>
    public static void Stats(GameObject panel)
    {
        var stats = panel.AddComponent<Unit2Inventory>();
        foreach (var field in typeof(Unit2Inventory).GetFields())
            field.SetValue(stats, Text(field.Name, panel));
    }

    /// <summary>The hero's bag window's action labels (equip, unequip, use, drop, favourite, unfavourite, drop 10),
    /// shown for the focused slot by UIItemActionLabel; after the window's children that the bag reads by position.</summary>
    public static void Actions(GameObject window)
    {
        var labels = WorldScene.Obj("Actions", window).AddComponent<Dravirel.Item.UI.UIItemActionLabel>();
        foreach (var field in typeof(Dravirel.Item.UI.UIItemActionLabel).GetFields())
            field.SetValue(labels, WorldScene.Obj(field.Name, labels.gameObject));
    }

    /// <summary>The chest window's grid keeps the focused slot, each slot framed while focused: Confirm takes that one.</summary>
    public static void Selectors(ItemGridItemSlotProvider grid, EventSystem events)
    {
        var holder = grid.gameObject.AddComponent<ItemGridStateHolder>();
        holder._eventSystem = events;
        foreach (var slot in grid.itemSlots) Selector(slot, holder);
    }

    static ItemSlot Selectable(string name, GameObject parent, ItemGridStateHolder holder)
        => Selector(ChunkCrafting.Slot<ItemSlot>(name, parent), holder);

    /// <summary>An item slot framed by its selector while hovered or focused, reporting to the grid's holder.</summary>
    static ItemSlot Selector(ItemSlot slot, ItemGridStateHolder holder)
    {
        var selector = slot.gameObject.AddComponent<ItemSlotSelector>();
        selector.selector = WorldScene.Obj("Selector", slot.gameObject);
        selector._itemGridStateHolder = holder;
        return slot;
    }

    static TextMeshProUGUI Text(string name, GameObject parent) => WorldScene.Obj(name, parent).AddComponent<TextMeshProUGUI>();
}
