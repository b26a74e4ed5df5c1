/*
 * Builds the crafting window at runtime: it creates child objects through WorldScene.Obj, adds
 * components and wires their fields to one another directly. Build runs top to bottom in the order
 * the wiring needs. The grid and its slot provider come before the recipe collection and
 * categories that use them, the ingredients populator before each category, the queue before its
 * agent, and the agent before the craft button controller and counter. Slot<T> builds the shared
 * slot look and sets the slot's fields by name through WorldScene.Set.
 */
using System.Collections.Generic;
using System.Linq;
using Dravirel.Crafting;
using Dravirel.UI;
using Dravirel.UI.Crafting;
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The chunk world's crafting window, on the older inventory: a button per category of Assets/Data/recipes.tsv
/// (the collection's list holds every recipe: its filter keeps the list as it is), the recipe grid whose recipe a click picks, the ingredient slots, the
/// counter and its time, the craft button, and the queue of three craft slots that the craft agent fills.</summary>
public static class ChunkCrafting
{
    /// <summary>
    /// Recipes come from WorldData through WorldItems.Recipes. The events system is shared by the
    /// grid, the category selector, the navigator and the click guard, and the manipulator's
    /// inventory feeds both the queue and the agent.
    /// </summary>
    public static void Build(GameObject ui, EventSystem events, Dravirel.Inventory.InventoryManipulator manipulator)
    {
        var data = WorldData.Load();
        var all = WorldItems.Recipes(data).recipes;
        var window = Obj("CraftingWindow", ui);
        window.AddComponent<RecipesRepository>().recipes = all;

        // The recipe grid: slots that hold a recipe, picked by a click, framed while selected.
        var gridObj = Obj("Recipes", window);
        var grid = gridObj.AddComponent<RecipeGridStateHolder>();
        grid._eventSystem = events;
        var slots = gridObj.AddComponent<ItemGridItemSlotProvider>();
        // Six recipe slots, each created inactive; each slot's RecipeSelectable and
        // RecipeSlotSelector both point at the one grid state holder.
        for (int i = 0; i < 6; i++)
        {
            var slot = Slot<ItemSlot>("Recipe" + i, gridObj);
            slot.gameObject.AddComponent<RecipeHolder>();
            slot.gameObject.AddComponent<RecipeSelectable>().recipeGrid = grid;
            var selector = slot.gameObject.AddComponent<RecipeSlotSelector>();
            selector.selector = Obj("Selector", slot.gameObject);
            selector._itemGridStateHolder = grid;
            slot.gameObject.SetActive(false);
            slots.itemSlots.Add(slot);
        }
        var collection = window.AddComponent<RecipeCollection>();
        collection.repository = window.GetComponent<RecipesRepository>();
        // A copy of the full list, so the collection's list and the repository's are separate List
        // objects holding the same recipes.
        collection.filteredRecipes = new List<Recipe>(all);
        collection.itemGridProvider = slots;

        // The ingredients of the selected recipe.
        var ingredients = Obj("Ingredients", window);
        var provider = ingredients.AddComponent<RecipeSlotsProvider>();
        for (int i = 0; i < 4; i++)
        {
            // Four ingredient slots, each with an OnInventory child that carries a legacy Text.
            var slot = Slot<RecipeSlot>("Ingredient" + i, ingredients);
            slot.itemAmountOnInventory = Obj("OnInventory", slot.gameObject);
            slot.itemAmountOnInventory.AddComponent<Text>();
        }
        var populator = ingredients.AddComponent<IngredientsPopulator>();
        populator.provider = provider;
        populator.stateHolder = grid;

        // The categories, each with its recipes (the inspector's filtered list) and its selection marks.
        var categories = Obj("Categories", window);
        var selectorOf = categories.AddComponent<CategoriesSelector>();
        selectorOf.recipes = collection;
        selectorOf.categoryNameText = Text("Name", window);
        selectorOf.slotProvider = slots;
        selectorOf.gridStateHolder = grid;
        selectorOf.eventSystem = events;
        selectorOf.descriptor = Obj("Descriptor", window).AddComponent<Dravirel.UI.Inventory.ItemDescriptor>();
        selectorOf.descriptor.itemSlot = Slot<ItemSlot>("Item", selectorOf.descriptor.gameObject);
        // Each descriptor field is set by name to a Text on a child object of the same name.
        foreach (var name in new[] { "itemName", "itemType", "itemRarity", "itemDescription" })
            WorldScene.Set(selectorOf.descriptor, name, Obj(name, selectorOf.descriptor.gameObject).AddComponent<Text>());
        // One category per distinct recipe type, in the order the types first appear in the list:
        // types A, B, A give two categories, A and then B.
        foreach (var group in all.GroupBy(r => r.type))
        {
            var go = Obj(group.Key.ToString(), categories);
            var button = go.AddComponent<Button>();
            button.image = go.AddComponent<Image>();
            var category = go.AddComponent<CategoryController>();
            category.icon = Obj("Icon", go).AddComponent<Image>();
            category.title = Text("Title", go);
            category.selectedBorder = Obj("Border", go);
            category.selectedBorder.AddComponent<Image>();
            // The Category asset is made in memory here and titled with the type's name.
            category.category = ScriptableObject.CreateInstance<Dravirel.Scriptable.Categories.Category>();
            category.category.title = group.Key.ToString();
            category.slotProvider = slots;
            category.ingredientsPopulator = populator;
            button.onClick.AddListener(category.DefineSelection);
            go.AddComponent<CategorySelectable>().selector = Obj("Hover", go);
            Obj("Sub", go).AddComponent<SubCategoryController>();
        }
        var navigator = categories.AddComponent<CategoryNavigator>();
        navigator.eventSystem = events;
        // Needs at least one recipe: with none, Categories has no child and GetChild(0) throws.
        navigator.first = categories.transform.GetChild(0).gameObject;
        var prevent = window.AddComponent<UICraftingNavigationPreventClick>();
        prevent.eventSystem = events;
        prevent._itemGridStateHolder = grid;
        prevent._categoriesSelector = selectorOf;

        // The queue and the agent that fills it.
        var queue = Obj("Queue", window).AddComponent<CraftingQueue>();
        queue.inventoryManipulator = manipulator;
        queue.inventory = manipulator.inventory;
        // Three craft slots, each paired with an empty Craftable and a Progress image child.
        for (int i = 0; i < 3; i++)
        {
            var slot = Slot<CraftableSlot>("Craft" + i, queue.gameObject);
            slot.progress = Obj("Progress", slot.gameObject).AddComponent<Image>();
            queue.crafts.Add(new CraftableContainer { info = new Craftable(), slot = slot });
        }
        var agent = queue.gameObject.AddComponent<CraftAgent>();
        agent.queue = queue;
        agent.inventory = manipulator.inventory;

        // The craft button with its counter and time.
        var craft = Obj("Craft", window);
        var craftButton = craft.AddComponent<Button>();
        var controller = craft.AddComponent<CraftButtonController>();
        controller.grid = grid;
        controller.craftAgent = agent;
        var look = craft.AddComponent<CraftingButton>();
        look._grid = grid;
        look.text = Text("Label", craft);
        var counter = Obj("Counter", window).AddComponent<CraftingCounter>();
        counter.plus = Obj("Plus", counter.gameObject).AddComponent<Button>();
        counter.less = Obj("Less", counter.gameObject).AddComponent<Button>();
        counter.countText = Text("Count", counter.gameObject);
        // The counter points at the controller here, and the controller points back at the counter
        // a few lines below, so both links exist before any click.
        counter.craftButton = controller;
        counter.timer = Text("Time", counter.gameObject).gameObject.AddComponent<CraftTimer>();
        counter.plus.onClick.AddListener(counter.Add);
        counter.less.onClick.AddListener(counter.Decrease);
        controller.counter = counter;
        // The craft button adds through the controller; the counter's plus and minus buttons call
        // Add and Decrease.
        craftButton.onClick.AddListener(controller.Add);
    }

    /// <summary>A slot of the older inventory's look: icon, amount text, rarity frames.</summary>
    internal static T Slot<T>(string name, GameObject parent) where T : Component
    {
        // The icon, amount and rarity children are built first; then T is added and given them by
        // field name.
        var go = Obj(name, parent);
        var icon = Obj("Icon", go);
        icon.AddComponent<Image>();
        var amount = Obj("Amount", go);
        amount.AddComponent<Text>();
        var rarities = Obj("Rarities", go);
        // r runs from 1 through 5, giving five frames named Rarity1 to Rarity5.
        for (int r = 1; r <= 5; r++) Obj("Rarity" + r, rarities).AddComponent<Image>();
        var slot = go.AddComponent<T>();
        WorldScene.Set(slot, "itemImage", icon);
        WorldScene.Set(slot, "itemAmount", amount);
        WorldScene.Set(slot, "itemRaritiesContainer", rarities);
        return slot;
    }

    static TextMeshProUGUI Text(string name, GameObject parent) => Obj(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Every object in the window goes through WorldScene.Obj with its parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent) => WorldScene.Obj(name, parent);
}
