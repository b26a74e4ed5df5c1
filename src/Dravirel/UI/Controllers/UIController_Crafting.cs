/*
 * Drives the crafting window. Category buttons fill recipe slots from the recipe database, and
 * picking a recipe copies its inputs into the reagent slots. Each frame the quantity box and craft
 * button are limited by how many times the player's inventory covers every input. Pressing craft
 * starts one or more MEC coroutines that each claim a free output stack, take the inputs for each
 * unit, fill a progress bar, record first-time craft stats and put the result into the stack.
 * Running coroutines share output stacks through their locked flag, and right-clicking an output
 * moves its items to the inventory and awards crafting XP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MEC;
using Mirror;
using Dravirel.UI.Inventory;
using Project.Framework.Crafting;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Items;
using Dravirel.Economy;

using Dravirel.UI.Visualizers;
using Ludiq;
using Dravirel.Scripts;
using Dravirel.UI.Navigation;
using Dravirel.Sensors;

namespace Dravirel.UI.Controllers
{
    using NumberBox = UW1.NumberBox;
  public class UIController_Crafting : MonoBehaviour
  {
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started.
    /// </summary>
    public static UIController_Crafting Instance;
    [Header("Categories")]
    public Button misc; public Button accessories; public Button weapons; public Button armorRobe; public Button armorLight; public Button armorHeavy;
    public Button helmetRobe; public Button helmetLight; public Button helmetHeavy; public Button recovery; public Button buff; public Button flasks;
    public Button food; public Button drink; public Button furnace; public Button mill; public Button blueprints;
    [Header("Scene")]
    public Saver saver;
    [Header("Crafting")]
    public List<Recipe_Slot> recipeSlots = new List<Recipe_Slot>();
    /// <summary>
    /// Needs at least as many entries as the recipe with the most inputs, because SetRecipe fills
    /// them by index.
    /// </summary>
    public List<Reagent_Slot> reagentSlots = new List<Reagent_Slot>();
    /// <summary>
    /// outputStacks, progressBars and backgroundIcons are parallel lists: Craft looks up the bar
    /// and icon at the output stack's index, so all three need matching order and length.
    /// </summary>
    public List<UIStack> outputStacks = new List<UIStack>();
    public List<Image> progressBars = new List<Image>();
    public List<Image> backgroundIcons = new List<Image>();
    public Button craft;
    public NumberBox numberBox;
    [Header("Database")]
    public GlobalRecipeDatabase database;
    /// <summary>
    /// Null until the first SetRecipe call; Update skips its work while it is null, and StartCraft
    /// dereferences it.
    /// </summary>
    public Recipe currentRecipe;
    private PlayerInventory inventory {get {return PlayerInventory.Instance;}}
    private void Start()
    {
      Instance = this;
      foreach (Recipe_Slot slot in recipeSlots) { slot.OnSelected.AddListener(SetRecipe); }
      foreach (UIStack stack in outputStacks) { stack.RightClicked.AddListener(OutputRightClickBehaviour); }
      craft.onClick.AddListener(StartCraft);
      misc.onClick.AddListener(() => SetCategory(Categories.Misc));
      accessories.onClick.AddListener(() => SetCategory(Categories.Accessories));
      weapons.onClick.AddListener(() => SetCategory(Categories.Weapon));
      armorRobe.onClick.AddListener(() => SetCategory(Categories.ArmorRobe));
      armorLight.onClick.AddListener(() => SetCategory(Categories.ArmorLight));
      armorHeavy.onClick.AddListener(() => SetCategory(Categories.ArmorHeavy));
      helmetRobe.onClick.AddListener(() => SetCategory(Categories.HelmetRobe));
      helmetLight.onClick.AddListener(() => SetCategory(Categories.HelmetLight));
      helmetHeavy.onClick.AddListener(() => SetCategory(Categories.HelmetHeavy));
      recovery.onClick.AddListener(() => SetCategory(Categories.PotionRecovery));
      buff.onClick.AddListener(() => SetCategory(Categories.PotionBuff));
      flasks.onClick.AddListener(() => SetCategory(Categories.PotionFlasks));
      food.onClick.AddListener(() => SetCategory(Categories.CookingFood));
      drink.onClick.AddListener(() => SetCategory(Categories.CookingDrink));
      furnace.onClick.AddListener(() => SetCategory(Categories.Furnace));
      mill.onClick.AddListener(() => SetCategory(Categories.Mill));
      blueprints.onClick.AddListener(() => SetCategory(Categories.Blueprint));
      // Setup that depends on other singletons is left to Load, which waits until they exist.
      Timing.RunCoroutine(Load());
    }
    private IEnumerator<float> Load()
    {
      // SetCategory reads inventory counts, so it can only run once the inventory singleton
      // exists.
      while(PlayerInventory.Instance == null) { yield return 0; }
      SetCategory(Categories.Misc);
      while(GameMenusController.Instance == null) { yield return 0; }
      // Closing a menu only empties the reagent slots; currentRecipe stays selected.
      GameMenusController.Instance.uiClosed += Disable;
    }
    private void Disable(string obj){ Clear(); }
    private void Update()
    {
      if (currentRecipe != null)
      {
        // The possible craft count is the smallest floor(held / needed) over all inputs. Holding
        // 10 of an input that needs 3 and 5 of one that needs 2 gives min(3, 2) = 2. A recipe with
        // no inputs leaves it at int.MaxValue.
        int maxRecipeAmount = int.MaxValue;
        foreach (RecipeInput input in currentRecipe.input)
        {
          int maxAvailable = Mathf.FloorToInt((float)inventory.GeneralHas(input.item) / input.amount);
          if (maxAvailable < maxRecipeAmount) { maxRecipeAmount = maxAvailable; }
        }
        // With nothing craftable the box is pinned to 0, and StartCraft later resets the box to
        // that 0 through decreaseLimit.
        if (maxRecipeAmount == 0)
        {
          numberBox.increaseLimit = 0;
          numberBox.decreaseLimit = 0;
          numberBox.value = 0;
          craft.interactable = false;
        }
        else
        {
          numberBox.increaseLimit = maxRecipeAmount;
          numberBox.decreaseLimit = 1;
          craft.interactable = true;
        }
      }
    }
    public void Clear()
    {
      // Only the reagent display is reset; currentRecipe and the number box limits are left as
      // they are.
      foreach (Reagent_Slot reagent in reagentSlots) { reagent.input = new RecipeInput(); }
    }
    public void GetAll()
    {
      foreach (UIStack stack in outputStacks) { OutputRightClickBehaviour(stack.item); }
    }
    public void SetRecipe(Recipe recipe)
    {
      // Selecting the current recipe again is ignored, so the chosen quantity is kept.
      if(currentRecipe != null) { if (currentRecipe == recipe) { return; } }
      // All slots are emptied first so that inputs from a previous recipe with more inputs don't
      // stay visible.
      foreach (Reagent_Slot reagentSlot in reagentSlots) { reagentSlot.input = new RecipeInput(); }
      for(int i = 0; i < recipe.input.Count; i++) { reagentSlots[i].input = recipe.input[i]; }
      currentRecipe = recipe;
      // The quantity starts at 1, and the next Update sets its limits from the inventory.
      numberBox.value = 1;
    }
    public void CheckTable()
    {
      if (InteractionDetector.Instance.target != null)
      {
        // The interaction target's tag picks the opening category and its sound. An unknown tag,
        // or no target at all, opens Misc with no sound.
        switch (InteractionDetector.Instance.target.tag)
        {
          case "Anvil":
            SetCategory(Categories.ArmorLight);
            UISoundDatabase.Instance.openAnvil.Play();
            break;
          case "Cooking":
            SetCategory(Categories.CookingFood);
            UISoundDatabase.Instance.openCooking.Play();
            break;
          case "Alchemy":
            SetCategory(Categories.PotionRecovery);
            UISoundDatabase.Instance.openAlchemy.Play();
            break;
          case "Furnace":
            SetCategory(Categories.Furnace);
            UISoundDatabase.Instance.openFurnace.Play();
            break;
          case "Mill":
            SetCategory(Categories.Mill);
            UISoundDatabase.Instance.openMill.Play();
            break;
          default:
            SetCategory(Categories.Misc);
            break;
        }
      }
      else
      {
        SetCategory(Categories.Misc);
      }
    }
    private void SetCategory(Categories category)
    {
      List<Recipe> currentRecipes = database.recipes.FindAll(r => r.type == category);
      // Each craftable recipe is moved to the front. After RemoveAt(i) and Insert(0), the element
      // now at i was already checked, so every recipe is checked once. Craftable recipes end up in
      // reverse order: [A, B, C] with A and C craftable becomes [C, A, B].
      for(int i = 0; i < currentRecipes.Count; i++)
      {
        Recipe recipe = currentRecipes[i];
        bool canCraft = true;
        foreach (RecipeInput input in recipe.input) { if (inventory.GeneralHas(input.item) < input.amount) { canCraft = false; break; } }
        if (canCraft) { currentRecipes.RemoveAt(i); currentRecipes.Insert(0, recipe); }
      }
      // All slots are hidden and cleared before the first Count are filled, so slots left over
      // from a larger category don't keep old recipes.
      foreach (Recipe_Slot recipeSlot in recipeSlots) { recipeSlot.recipe = null; recipeSlot.gameObject.SetActive(false); }
      for (int i = 0; i < currentRecipes.Count; i++) { recipeSlots[i].recipe = currentRecipes[i]; recipeSlots[i].gameObject.SetActive(true); }
    }
    public void OutputRightClickBehaviour(ItemStack item)
    {
      // Nothing happens for an empty stack, or when the inventory reports no room for this item.
      if(item.IsEmpty || inventory.IsFull(item.instance.item)) { return; }
      int itemTier = item.instance.item.tier;
      // XP is based on the amount AddItem returns, not on the stack size.
      int amount = inventory.AddItem(item);
      if(amount > 0)
      {
        // The curve value is truncated before it is multiplied: 12.7 at this tier with 4 items
        // moved gives 12 * 4 = 48 XP.
        int xpGained = amount * (int)ItemBalancing.Instance.xpCraftingPerTier.Evaluate(itemTier);
        Level.Instance.AddXP(xpGained);
        InventoryNotificator.Instance.NotifyXP(xpGained);
      }
    }
    public void StartCraft()
    {
      UISoundDatabase.Instance.openAnvil.Play();
      // Non-stackable output needs one output stack per item, so up to six single-item coroutines
      // run side by side, and quantities above six are cut to six. Stackable output is crafted by
      // one coroutine into one stack.
      if(!currentRecipe.output.item.stackable)
      {
        float loopAmount = numberBox.value > 6 ? 6 : numberBox.value;
        for(int i = 0; i < loopAmount; i++) { Timing.RunCoroutine(Craft(currentRecipe, 1)); }
        
      }
      else
      {
        Timing.RunCoroutine(Craft(currentRecipe, numberBox.value));
      }
      // The box goes back to its lower limit, which is 1 when something is craftable and 0
      // otherwise.
      numberBox.value = numberBox.decreaseLimit;
    }
    public IEnumerator<float> Craft(Recipe recipe, int amount)
    {
      // A quantity of 0 ends the coroutine before it claims a stack.
      if (amount == 0) { yield break; }
      UIStack currentStack = FindEmpty();
      // Waits one frame at a time until some output stack is empty and unlocked, so extra
      // coroutines queue behind busy slots.
      while (currentStack == null) { yield return 0; currentStack = FindEmpty(); }
      Image bgIcon = backgroundIcons[outputStacks.IndexOf(currentStack)];
      bgIcon.gameObject.SetActive(true);
      bgIcon.sprite = recipe.output.item.sprite;
      Image progressBar = progressBars[outputStacks.IndexOf(currentStack)];

      while (amount > 0)
      {
        // Inputs are checked again for every unit because the inventory can change between units.
        // When an input is short, the slot's bar, lock and icon are reset, and any units already
        // made stay in the stack.
        foreach (RecipeInput input in recipe.input)
        {
          if (inventory.GeneralHas(input.item) < input.amount) { progressBar.fillAmount = 0; currentStack.item.locked = false; bgIcon.gameObject.SetActive(false); yield break; }
        }
        foreach (RecipeInput input in recipe.input)
        {
          // Inputs are removed before the timer runs, so each unit's inputs are spent when that
          // unit starts.
          inventory.GeneralRemove(input.item, input.amount);
        }
        // Locking the still-empty stack stops FindEmpty in other coroutines from claiming it
        // during the first unit. maxFade is set to 0.5 while the unit is in progress and back to 1
        // after it.
        if (currentStack.item.IsEmpty) { currentStack.item.locked = true; currentStack.maxFade = 0.5f; }
        float timer = 0;
        progressBar.fillAmount = 0;
        // The bar advances in 0.1 s steps, so a recipe time of 1 fills in about ten steps of 0.1.
        while (timer < recipe.time)
        {
          yield return Timing.WaitForSeconds(.1f);
          timer += .1f;
          progressBar.fillAmount = timer / recipe.time;
        }
        // Craft stats are recorded only when a save and Steam are both available. Each output
        // counts in one category, tested in the order blueprint, food, drink, potion, tier 10. Any
        // exception is logged, so the craft still completes.
        if (NoyahSave.Instance != null && SteamManager.Initialized)
        {
          try
          {
            var item = recipe.output.item;
            if (item != null)
            {
              if (item.isBlueprint)
              {
                this.HandleCraftAchievement(item.ID, "blueprint", ref NoyahSave.Instance.achievementStats.blueprints);
              }
              else if (recipe.type == Categories.CookingFood)
              {
                this.HandleCraftAchievement(item.ID, "food", ref NoyahSave.Instance.achievementStats.foods);
              }
              else if (recipe.type == Categories.CookingDrink)
              {
                this.HandleCraftAchievement(item.ID, "drink", ref NoyahSave.Instance.achievementStats.drinks);
              }
              else if (recipe.type == Categories.PotionBuff || recipe.type == Categories.PotionFlasks || recipe.type == Categories.PotionRecovery)
              {
                this.HandleCraftAchievement(item.ID, "potions", ref NoyahSave.Instance.achievementStats.potions);
              }
              else if (item.tier == 10)
              {
                this.HandleCraftAchievement(item.ID, "tier10", ref NoyahSave.Instance.achievementStats.tier10);
              }
            }
          }
          catch (Exception ex)
          {
            Debug.LogError(ex);
          }
        }
        if (currentStack.item.IsEmpty)
        {
          // The first unit creates the item. Gear types get a rolled rarity plus a prefix and
          // suffix, taken from the weapon pools when the item is a weapon. Other and Consumable
          // items are Common. Both cases save the game. Later units only raise the stack's amount.
          bool isWeapon = recipe.output.item.type == ItemType.Weapons;
          switch (recipe.output.item.type)
          {
            case ItemType.Weapons:
            case ItemType.Armors:
            case ItemType.Helmets:
            case ItemType.Accessories:
            case ItemType.Builders:
            case ItemType.Blueprints:
              currentStack.item.Put(new ItemInstance(recipe.output.item, LootHandler.GetRarity(), AffixDatabase.Instance.GetPrefix(isWeapon), AffixDatabase.Instance.GetSuffix(isWeapon)), 1);
              saver.Save();
              break;
            case ItemType.Other:
            case ItemType.Consumable:
              currentStack.item.Put(new ItemInstance(recipe.output.item, Rarity.Common), 1);
              saver.Save();
              break;
          }
        }
        else
        {
          currentStack.item.amount++;
        }
        currentStack.maxFade = 1;
        amount--;
      }
      // Normal completion releases the lock, so FindEmpty can hand out this stack again once it
      // has been emptied.
      progressBar.fillAmount = 0;
      currentStack.item.locked = false;
      bgIcon.gameObject.SetActive(false);
    }

    public void HandleCraftAchievement(string id, string statId, ref Dictionary<string, bool> dict)
    {
      // Each item ID counts only once per stat. The first craft adds the ID to the dictionary and
      // raises the achievement stat by 1; later crafts of the same item do nothing.
      if (!dict.ContainsKey(id))
      {
        dict.Add(id, true);
        NoyahAchievements.Instance.IncrementProgressStat(statId, 1);
      }
    }
    public UIStack FindEmpty()
    {
      // Returns the first output stack in list order that is empty and not claimed by a running
      // Craft, or null if there is none.
      foreach(UIStack stack in outputStacks) { if (stack.item.IsEmpty && !stack.item.locked) { return stack; } }
      return null;
    }
  }
}
