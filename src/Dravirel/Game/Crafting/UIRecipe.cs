/*
 * Button for one recipe in the crafting list. Load shows the output sprite and runs Verify, which
 * marks the recipe uncraftable if any input needs more than the inventory holds; Show pushes the
 * recipe, its slots and that flag into the shared Crafting object. Clean empties the button and
 * shows the uncraftable overlay.
 */
using Dravirel.Crafting;
using Dravirel.Item;
using Dravirel.Singletons;
using UnityEngine;
using UnityEngine.UI;
using Project.Framework.Crafting;

namespace Dravirel.Game.Crafting
{
    using Inventory = Dravirel.Item.Inventory;
    
public class UIRecipe : MonoBehaviour
{
    public Image image;
    public Project.Framework.Crafting.Recipe recipe;
    public GameObject uncraftable;
    public bool craftable = false;
    private GameObject ingredients;
    private Dravirel.Crafting.Crafting crafting;
    private Inventory inventory;

    public void Start()
    {
        ingredients = GameObject.Find("IngredientsContent");
        crafting = AccessUtility.crafting;
        inventory = AccessUtility.inventory;
        // A button that has no recipe at Start counts as craftable.
        if (recipe == null)
        {
            craftable = true;
        }
    }

    public void Show()
    {
        // Needs Start to have run first, since crafting is only fetched there.
        crafting.LoadSlots(recipe);
        crafting.recipe = recipe;
        crafting.craftable = craftable;
    }

    public void Load(Project.Framework.Crafting.Recipe recipe)
    {
        this.recipe = recipe;
        image.gameObject.SetActive(true);
        image.sprite = recipe.output.item.sprite;
        Verify();
        if (!craftable)
        {
            uncraftable.SetActive(true);
        }
    }

    public void Clean()
    {
        this.recipe = null;
        image.gameObject.SetActive(false);
        image.sprite = null;
        uncraftable.SetActive(true);
    }


    public void Verify()
    {
        // Starts from craftable with the overlay hidden; any input that falls short sets the flag
        // back, e.g. 4 needed with 3 held, and Load then shows the overlay.
        craftable = true;
        uncraftable.SetActive(false);
        if (inventory == null)
        {
            // Looks the inventory up here as well, in case Load runs before Start has set it.
            inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
        }
        // The loop doesn't stop at the first short input, but one is enough to leave craftable
        // false.
        foreach (RecipeInput input in this.recipe.input)
        {
            if (input.amount > inventory.Search(input.item))
            {
                craftable = false;
            }
        }
    }
}
}
