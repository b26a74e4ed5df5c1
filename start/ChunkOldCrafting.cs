using System.Collections.Generic;
using Dravirel.Game.Crafting;
using Dravirel.Navigation;
using Project.Framework.Crafting;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The chunk world's older crafting screen, the HUD's tab after the bag (MenuRight from the bag opens it): the
/// category list (a button per category, the station categories in folding groups, each locked unless the hero's unit
/// stands in its station's area), the recipes of the chosen category (marked when the bag lacks their inputs), the
/// ingredient slots, the item details with their twelve stats, the quantity and three output slots with their bars.
/// A recipe submitted while focused shows its ingredients and details and starts its craft.</summary>
public static class ChunkOldCrafting
{
    static readonly (string name, int category, string station)[] Leaves =
    {
        ("Misc", 0, ""), ("Accessories", 1, "Anvil"),
        ("Weapons", -1, "Anvil"), ("Weapon", 2, ""),
        ("Armors", -1, "Anvil"), ("ArmorRobe", 3, ""), ("ArmorLight", 4, ""), ("ArmorHeavy", 5, ""),
        ("Helmets", -1, "Anvil"), ("HelmetRobe", 6, ""), ("HelmetLight", 7, ""), ("HelmetHeavy", 8, ""),
        ("Potions", -1, "Alchemy"), ("PotionRecovery", 9, ""), ("PotionBuff", 10, ""), ("PotionFlasks", 11, ""),
        ("Cooking", -1, "Cooking"), ("CookingFood", 12, ""), ("CookingDrink", 13, ""),
        ("Farm", 14, "Farm"), ("Mill", 15, "Mill"), ("Furnace", 16, "Furnace"),
    };

    public static void Build(GameObject hud, TabController tabs)
    {
        var window = Obj("CraftingWindow", hud);
        window.SetActive(false);
        window.tag = "Crafting";
        var crafting = window.AddComponent<Dravirel.Crafting.Crafting>();
        var selector = window.AddComponent<CategorySelector>();
        selector.globalRecipeDatabase = WorldItems.Recipes(WorldData.Load());
        selector.name = Text("Category", window);

        // The categories: the station groups fold under their headers (a header opens its group).
        var categories = Obj("Categories", window);
        categories.AddComponent<RectTransform>();
        crafting.categories = categories;
        selector.navigationList = new List<Button>();
        GameObject group = null;
        foreach (var (name, category, station) in Leaves)
        {
            bool header = category < 0;
            var parent = header || station != "" || group == null ? categories : group;
            var go = Obj(name, parent);
            var button = go.AddComponent<Button>();
            var dynamic = go.AddComponent<DynamicCategorie>();
            dynamic.CategorySelector = selector;
            dynamic.uiCategory = station;
            if (station != "") dynamic.locker = Obj("Lock", go);
            if (header)
            {
                group = dynamic.children = Obj(name + "Group", categories);
                group.SetActive(false);
                button.onClick.AddListener(dynamic.Open);
            }
            else
            {
                if (station != "") group = null;
                button.onClick.AddListener(() => selector.Load(category));
            }
            selector.navigationList.Add(button);
        }

        // The ingredients, the details and the outputs that a recipe fills.
        crafting.ingredients = Obj("Ingredients", window);
        for (int i = 0; i < 4; i++)
        {
            var slot = Obj("Ingredient" + i, crafting.ingredients).AddComponent<CraftingSlot>();
            slot.required = Text("Required", slot.gameObject);
            slot.amount = Text("Amount", slot.gameObject);
            slot.image = Obj("Icon", slot.gameObject).AddComponent<Image>();
        }
        crafting.uiItemDetails = Details(window);
        crafting.quantity = Obj("Quantity", window).AddComponent<TMP_InputField>();
        crafting.quantity.text = "1";
        crafting.outputGrid = Obj("Outputs", window);
        for (int i = 0; i < 3; i++)
        {
            var slot = ChunkScene.ItemSlot("Output" + i, crafting.outputGrid);
            // The loading bar is the slot's fifth child.
            var bar = Obj("LoadingBar", slot.gameObject).AddComponent<Image>();
            bar.transform.SetSiblingIndex(4);
        }

        // The recipes of the category shown; submitting the focused one crafts it.
        selector.parent = Obj("Recipes", window);
        for (int i = 0; i < 6; i++)
        {
            var go = Obj("Recipe" + i, selector.parent);
            var recipe = go.AddComponent<UIRecipe>();
            recipe.image = Obj("Icon", go).AddComponent<Image>();
            recipe.uncraftable = Obj("Uncraftable", go);
            var button = go.AddComponent<Button>();
            button.onClick.AddListener(recipe.Show);
            button.onClick.AddListener(crafting.uiItemDetails.Load);
            button.onClick.AddListener(crafting.Craft);
        }

        tabs.category = selector;
        tabs.tabs.Add(new Tab { obj = window, tabID = 1, type = "Crafting", firstSelected = selector.parent.transform.GetChild(0).gameObject });
    }

    /// <summary>The item details: icon, name, description, tier, category, the price in coins and the twelve
    /// stats (hp, mana, attacks, armours, cooldown, speeds, critical, fishing and gathering), shown without comparison.</summary>
    static UIItemDetails Details(GameObject window)
    {
        var details = Obj("Details", window).AddComponent<UIItemDetails>();
        details.image = Obj("Icon", details.gameObject).AddComponent<Image>();
        // No rarity label: a recipe's output has no rolled rarity.
        (details.name, details.description, details.tier, details.category) =
            (Text("Name", details.gameObject), Text("Description", details.gameObject), Text("Tier", details.gameObject), Text("Type", details.gameObject));
        (details.copper, details.silver, details.gold) = (Coin("Copper", details), Coin("Silver", details), Coin("Gold", details));
        (details.copperQuantity, details.silverQuantity, details.goldQuantity) =
            (Text("Amount", details.copper.gameObject), Text("Amount", details.silver.gameObject), Text("Amount", details.gold.gameObject));
        var stats = Obj("Stats", details.gameObject);
        details.stats = new List<UIStat>();
        foreach (var name in new[] { "Hp", "Mana", "PhysicAttack", "MagicAttack", "Armor", "MagicArmor", "Cooldown", "AttackSpeed", "MoveSpeed", "Critical", "FishingPower", "GatheringPower" })
        {
            var stat = Obj(name, stats).AddComponent<UIStat>();
            stat.crafting = true;
            stat.actual = Text("Value", stat.gameObject);
            stat.after = Text("After", stat.gameObject);
            stat.increase = Obj("Increase", stat.gameObject);
            stat.decrease = Obj("Decrease", stat.gameObject);
            stat.statusIcon = Obj("Icon", stat.gameObject).AddComponent<Image>();
            details.stats.Add(stat);
        }
        return details;
    }

    static Image Coin(string name, UIItemDetails details) => Obj(name, details.gameObject).AddComponent<Image>();

    static TextMeshProUGUI Text(string name, GameObject parent) => Obj(name, parent).AddComponent<TextMeshProUGUI>();

    static GameObject Obj(string name, GameObject parent) => WorldScene.Obj(name, parent);
}
