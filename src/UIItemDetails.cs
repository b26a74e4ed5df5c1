/*
 * Fills an item detail panel for whatever the EventSystem has selected: an inventory Slot, a
 * recipe's output or a crafting slot's item. Load writes the description, the name in rarity
 * colour, tier, category, sprite and a price split into gold, silver and copper. It calls a Stats
 * overload that compares the item with the equipped item of the same type and feeds twelve UIStat
 * rows in a fixed order. Clean resets every field to placeholders when the selection holds no
 * item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System;

using Dravirel.Item;
using Dravirel.Item.UI;
using Dravirel.Item.Scriptable;
using Dravirel.Game.Crafting;
using TordeVel.Internationalization;

public class UIItemDetails : MonoBehaviour
{
    [Header("Item Details")]
    public Image image;
    public TextMeshProUGUI name;
    public TextMeshProUGUI description;
    public TextMeshProUGUI tier;
    public TextMeshProUGUI rarity;
    public TextMeshProUGUI category;

    [Header("Price")]
    public Image copper;
    public Image silver;
    public Image gold;
    public TextMeshProUGUI copperQuantity;
    public TextMeshProUGUI silverQuantity;
    public TextMeshProUGUI goldQuantity;
   
    [Header("Stats")]
    public List<UIStat> stats;

    /// <summary>
    /// Found by the "Inventory" tag in Start; both Stats overloads read it, so Load can only run
    /// after Start.
    /// </summary>
    private Inventory inventory;

    private void Start() {
        inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
    }

    public void Load() {
        Item item = null;
        ItemEntity itemEntity = null;
        GameObject newSelected = EventSystem.current.currentSelectedGameObject;
        
        // Only the Slot branch sets itemEntity, so only inventory items get rarity colour and a
        // power-scaled price.
        if(newSelected.GetComponent<Slot>() != null) {
            Slot slot = newSelected.GetComponent<Slot>();
            if(slot.item == null) {
                Clean();
                return;
            }

            item = slot.item.data;
            itemEntity = slot.item;
            this.Stats(itemEntity);
        }else if(newSelected.GetComponent<UIRecipe>() != null) {
            if(newSelected.GetComponent<UIRecipe>().recipe == null) {
                Clean();
                return;
            }
            
            item = newSelected.GetComponent<UIRecipe>().recipe.output.item;
            this.Stats(item);
        } else if(newSelected.GetComponent<CraftingSlot>() != null) {
            if(newSelected.GetComponent<CraftingSlot>().item == null) {
                Clean();
                return;
            }
            
            item = newSelected.GetComponent<CraftingSlot>().item;
            this.Stats(item);
        }

        try{
            // Any exception from the lookup is swallowed, and the description then keeps its
            // previous text.
            description.text = InternationalizationManager.GetString(item.key, 1);            
        }catch(Exception e) {}
        
        // Default colour, used unless a Slot entity with Uncommon or higher rarity is shown.
        // Without an entity, the rarity label is not rewritten.
        string rarityColor = "#D4C1B0";
        if(rarity != null && itemEntity != null) {
            switch(itemEntity.rarity) {
                case Rarity.Uncommon: rarityColor = "#3CAD3A"; break;
                case Rarity.Rare: rarityColor = "#0084D2"; break;
                case Rarity.Epic: rarityColor = "#9C3DF0"; break;
                case Rarity.Legendary: rarityColor = "#FEB00A"; break;
            }
            // The rarity enum name in lower case is the localisation key; for example Rarity.Epic
            // looks up "epic".
            this.rarity.text = "<color=" + rarityColor + ">" + InternationalizationManager.GetString(itemEntity.rarity.ToString().ToLower()) + "</color>";
        }

        name.text = "<color=" + rarityColor + ">" + InternationalizationManager.GetString(item.key) + "</color>";

        // An empty lookup leaves only the colour tags, so the name falls back to defaultTitle
        // without colour.
        if(name.text.Equals("<color=" + rarityColor + "></color>")) {
            name.text = item.defaultTitle;
        }

        if(tier != null) {
            tier.text = "Tier " + item.tier;
        }

        // The item type enum name in lower case is the localisation key; for example
        // ItemType.Weapons looks up "weapons".
        category.text = InternationalizationManager.GetString(item.type.ToString().ToLower());
        image.sprite = item.sprite;
        image.gameObject.SetActive(true);

        // The price block only runs when a copper label is assigned.
        if(copperQuantity != null) {
            int power = 1;
            if(itemEntity != null) {
                power = 1 + itemEntity.power;
            }
            // Price is base price times (1 + power) times 0.8, truncated; for example a base of
            // 15000 with power 2 gives 15000 * 3 * 0.8 = 36000.
            int price = (int)(item.price * power * 0.8f);

            copper.gameObject.SetActive(true);
            silver.gameObject.SetActive(true);
            gold.gameObject.SetActive(true);

            // One gold is 10000 and one silver is 100. Tracing 36000: 3.6 floors to 3 gold,
            // leaving 6000; 60 silver, leaving 0 copper.
            float currencyPrice = price/10000f;
            if(currencyPrice > 0) {
                int gold = (int) Mathf.Floor(currencyPrice);
                price -= 10000 * gold;
                goldQuantity.text = gold.ToString();
            }

            currencyPrice = price/100f;
            if(currencyPrice > 0) {
                int silver = (int) Mathf.Floor(currencyPrice);
                price -= 100 * silver;
                silverQuantity.text = silver.ToString();
            }
            copperQuantity.text = price.ToString();
        }
    }

    /// <summary>
    /// Compares an inventory entity's own stat values against the equipped item's base data, which
    /// is looked up by type. Types without an equipment slot zero every row and return.
    /// </summary>
    public void Stats(ItemEntity item) {
        ItemEntity equipedItem = null;
        bool merge = false;

        switch(item.data.type) {
            case ItemType.Accessories:
                // With exactly eight children, the first slot's item is the comparison. Any other
                // count searches for a slot holding an item with the same ID, and equipedItem
                // stays null if none matches.
                if(inventory.acessoriesGrid.transform.childCount == 8) {
                    equipedItem = inventory.acessoriesGrid.transform.GetChild(0).GetComponent<Slot>().item;
                }else {
                    foreach(Transform child in inventory.acessoriesGrid.transform) {
                        Slot s = child.GetComponent<Slot>();
                        if(s.item != null) {
                            if(s.item.data.ID == item.data.ID) {
                                equipedItem = s.item;
                                break;
                            }
                        }
                    }
                }
                break;
            case ItemType.Armors:
                equipedItem = inventory.chest.GetComponent<Slot>().item;
                break;
            case ItemType.Helmets:
                equipedItem = inventory.helmet.GetComponent<Slot>().item;
                break;
            case ItemType.Weapons:
                equipedItem = inventory.weapon.GetComponent<Slot>().item;
                break;
            default: 
                foreach(UIStat stat in stats) {
                    stat.Define(0, 0, false);
                }
                return;
        }

        // With nothing equipped, every row compares against 0. Row order is fixed, so stats needs
        // at least twelve entries in this order, and only attack speed uses the divide-by-100
        // display.
        if(merge || equipedItem == null) {
            stats[0].Define(0, item.hp, false);
            stats[1].Define(0, item.mana, false);
            stats[2].Define(0, item.physicAttack, false);
            stats[3].Define(0, item.magicAttack, false);
            stats[4].Define(0, item.armor, false);
            stats[5].Define(0, item.magicArmor, false);
            stats[6].Define(0, item.cooldownReduction, false);
            stats[7].Define(0, item.attackSpeed, true);
            stats[8].Define(0, item.moveSpeed, false);
            stats[9].Define(0, item.critical, false);
            stats[10].Define(0, item.fishingPower, false);
            stats[11].Define(0, item.gatheringPower, false);
        } else {
            stats[0].Define(equipedItem.data.hp, item.hp, false);
            stats[1].Define(equipedItem.data.mana, item.mana, false);
            stats[2].Define(equipedItem.data.physicAttack, item.physicAttack, false);
            stats[3].Define(equipedItem.data.magicAttack, item.magicAttack, false);
            stats[4].Define(equipedItem.data.armor, item.armor, false);
            stats[5].Define(equipedItem.data.magicArmor, item.magicArmor, false);
            stats[6].Define(equipedItem.data.cooldownReduction, item.cooldownReduction, false);
            stats[7].Define(equipedItem.data.attackSpeed, item.attackSpeed, true);
            stats[8].Define(equipedItem.data.moveSpeed, item.moveSpeed, false);
            stats[9].Define(equipedItem.data.critical, item.critical, false);
            stats[10].Define(equipedItem.data.fishingPower, item.fishingPower, false);
            stats[11].Define(equipedItem.data.gatheringPower, item.gatheringPower, false);
        }
    }

    /// <summary>
    /// Same comparison as the ItemEntity overload, but for recipe and crafting items, using the
    /// plain Item's values and matching accessories by item.ID.
    /// </summary>
    public void Stats(Item item) {
        ItemEntity equipedItem = null;
        bool merge = false;

        switch(item.type) {
            case ItemType.Accessories:
                if(inventory.acessoriesGrid.transform.childCount == 8) {
                    equipedItem = inventory.acessoriesGrid.transform.GetChild(0).GetComponent<Slot>().item;
                }
                else {
                    foreach(Transform child in inventory.acessoriesGrid.transform) {
                        Slot s = child.GetComponent<Slot>();
                        if(s.item != null) {
                            if(s.item.data.ID == item.ID) {
                                equipedItem = s.item;
                                break;
                            }
                        }
                    }
                }
                break;
            case ItemType.Armors:
                equipedItem = inventory.chest.GetComponent<Slot>().item;
                break;
            case ItemType.Helmets:
                equipedItem = inventory.helmet.GetComponent<Slot>().item;
                break;
            case ItemType.Weapons:
                equipedItem = inventory.weapon.GetComponent<Slot>().item;
                break;
            default: 
                foreach(UIStat stat in stats) {
                    stat.Define(0, 0, false);
                }
                return;
        }

        if(merge || equipedItem == null) {
            stats[0].Define(0, item.hp, false);
            stats[1].Define(0, item.mana, false);
            stats[2].Define(0, item.physicAttack, false);
            stats[3].Define(0, item.magicAttack, false);
            stats[4].Define(0, item.armor, false);
            stats[5].Define(0, item.magicArmor, false);
            stats[6].Define(0, item.cooldownReduction, false);
            stats[7].Define(0, item.attackSpeed, true);
            stats[8].Define(0, item.moveSpeed, false);
            stats[9].Define(0, item.critical, false);
            stats[10].Define(0, item.fishingPower, false);
            stats[11].Define(0, item.gatheringPower, false);
        }else {
            stats[0].Define(equipedItem.data.hp, item.hp, false);
            stats[1].Define(equipedItem.data.mana, item.mana, false);
            stats[2].Define(equipedItem.data.physicAttack, item.physicAttack, false);
            stats[3].Define(equipedItem.data.magicAttack, item.magicAttack, false);
            stats[4].Define(equipedItem.data.armor, item.armor, false);
            stats[5].Define(equipedItem.data.magicArmor, item.magicArmor, false);
            stats[6].Define(equipedItem.data.cooldownReduction, item.cooldownReduction, false);
            stats[7].Define(equipedItem.data.attackSpeed, item.attackSpeed, true);
            stats[8].Define(equipedItem.data.moveSpeed, item.moveSpeed, false);
            stats[9].Define(equipedItem.data.critical, item.critical, false);
            stats[10].Define(equipedItem.data.fishingPower, item.fishingPower, false);
            stats[11].Define(equipedItem.data.gatheringPower, item.gatheringPower, false);
        }
    }

    /// <summary>
    /// Shows placeholders, hides the icon and coin images, and zeroes every stat row, which UIStat
    /// then dims.
    /// </summary>
    public void Clean() {
        this.name.text = "--";
        this.description.text = "--";
        this.category.text = "--";
        
        if(this.tier != null) {
            this.tier.text = "";
        }
        
        if(this.rarity != null) {
            this.rarity.text = "<color=#D4C1B0>--</color>";
        }

        this.image.sprite = null;
        this.image.gameObject.SetActive(false);

        foreach(UIStat stat in stats) {
            stat.Define(0, 0, false);
        }

        copper.gameObject.SetActive(false);
        silver.gameObject.SetActive(false);
        gold.gameObject.SetActive(false);

        copperQuantity.text = "";
        silverQuantity.text = "";
        goldQuantity.text = "";
    }
}
