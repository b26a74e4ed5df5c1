/*
 * Fills an item tooltip's text fields and a pooled set of attribute lines, either from a rolled
 * item stack (Show) or from a base item definition (ShowBase). Both entry points mark the tooltip
 * active, record the target, return earlier attribute lines to LeanPool, and then choose which
 * sections to show by item type. Show uses the stack's own stats, rarity colour, affixes, power,
 * mythic level and corruption, and it discounts the price when selling. ShowBase computes stats
 * through ItemBalancing at Common rarity and blanks the rarity, corruption and mythic fields. The
 * spawned attribute lines live under infoContainer and are tracked in attributeText until the next
 * Show or ShowBase despawns them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DanielLochner.Assets.SimpleScrollSnap;
using Lean.Pool;
using TordeVel.Internationalization;
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Item.Scriptable;
using Dravirel.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Dravirel.UI.Tooltips
{
    public class Tooltip_Item : Tooltip
    {
        /// <summary>
        /// Assigned in Awake, so if several tooltips exist, the last one to wake is the one stored
        /// here.
        /// </summary>
        public static Tooltip_Item Instance;
        /// <summary>
        /// The pooled template for every stat, affix name, spacer and passive line, spawned as a
        /// child of infoContainer.
        /// </summary>
        public TMPro.TextMeshProUGUI attributePrefab;
        public GameObject infoContainer;
        public TMPro.TextMeshProUGUI itemName;
        public TMPro.TextMeshProUGUI itemType;
        public TMPro.TextMeshProUGUI itemTier;
		public TMPro.TextMeshProUGUI itemMythic;
		public TMPro.TextMeshProUGUI itemCorruption;
        public TMPro.TextMeshProUGUI itemRarity;
        public GameObject descriptionContainer;
        public TMPro.TextMeshProUGUI itemDescription;
        public TMPro.TextMeshProUGUI lvlNeeded;
        public TMPro.TextMeshProUGUI goldText;
        public TMPro.TextMeshProUGUI silverText;
        public TMPro.TextMeshProUGUI cooperText;
        /// <summary>
        /// Holds every line spawned by ShowAttributes, ShowAttributesBase and ShowPrefix, so that
        /// the next Show or ShowBase can despawn them.
        /// </summary>
        public List<TMPro.TextMeshProUGUI> attributeText;

        public void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Renders a rolled stack. When sell is true, the displayed price is 80% of the item price.
        /// </summary>
        public void Show(ItemStack item, GameObject target, bool sell = true)
        {
            // An empty stack returns before any state changes, so the previous contents and the
            // active flag stay as they were.
            if (item.IsEmpty)
            {
                return;
            }

            // The "_blocktranslate" marker is stripped only for the title lookup; the description
            // lookup further down uses the raw ID.
            string id = item.instance.item.ID.Replace("_blocktranslate", "");

            active = true;
            tooltipTarget = target;

            // Both sections are re-enabled on each call, because a previous Reagents item or an
            // empty description may have hidden them.
            infoContainer.SetActive(true);
            descriptionContainer.SetActive(true);

            // Lines are despawned before the list is cleared; clearing alone would leave the old
            // pooled lines under infoContainer.
            foreach (var attribute in attributeText)
            {
                LeanPool.Despawn(attribute);
            }
            attributeText.Clear();

            // Equipment-like types, Trinket included, get stat lines. Reagents hide both sections.
            // Consumables and any unlisted type add no stat lines.
            switch (item.instance.item.type)
            {
                case ItemType.Helmets:
                case ItemType.Armors:
                case ItemType.Weapons:
                case ItemType.Accessories:
                case ItemType.FishingRod:
                case ItemType.Pickaxe:
                case ItemType.Trinket:
                    ShowAttributes(item);
                    break;
                case ItemType.Reagents:
                    infoContainer.SetActive(false);
                    descriptionContainer.SetActive(false);
                    break;
                case ItemType.Consumables:

                    break;
            }

            // This is the colour for Common and for any rarity not matched below. It tints both
            // the rarity label and the item name.
            string rarity = "#D4C1B0";

            switch (item.instance.rarity)
            {
                case Rarity.Uncommon:
                    rarity = "#3CAD3A";
                    break;
                case Rarity.Rare:
                    rarity = "#0084D2";

                    break;
                case Rarity.Epic:
                    rarity = "#9C3DF0";

                    break;
                case Rarity.Legendary:
                    rarity = "#FEB00A";

                    break;
                case Rarity.Corrupted:
                    rarity = "#802BFF";

                    break;
            }

            // The rarity label key is the lowercased enum name; for example, Rarity.Epic looks up
            // "epic".
            itemRarity.text = $"<color={rarity}>{InternationalizationManager.GetString(item.instance.rarity.ToString().ToLower())}</color>";

            // The name is built as title, then prefix name, then suffix name, then " +power" when
            // power is positive. For example, title A, prefix B, suffix C and power 3 give "A B C
            // +3".
            string itemNameTranslated = InternationalizationManager.GetString(id, 0, item.instance.item.defaultTitle);

            if (item.instance.prefix != null)
            {
                itemNameTranslated += $" {InternationalizationManager.GetString(item.instance.prefix.id, 0, item.instance.prefix.defaultName)}";
            }

            if (item.instance.suffix != null)
            {
                itemNameTranslated += $" {InternationalizationManager.GetString(item.instance.suffix.id, 0, item.instance.suffix.defaultName)}";
            }

            if (item.instance.power > 0) itemNameTranslated += " +" + item.instance.power;

            itemName.text = $"<color={rarity}>{itemNameTranslated}</color>";

            itemType.text = InternationalizationManager.GetString(item.instance.item.type.ToString().ToLower());
            itemTier.text = "Tier " + item.instance.item.tier;

			// The mythic text is cleared first so that a previous item's value never lingers. A
			// positive value is appended with no space, so mythic 2 shows "Mythic2".
			itemMythic.text = "";
			if(item.instance.mythic > 0)
				itemMythic.text = "Mythic" + item.instance.mythic;

			// The level line turns red when the item's hasLevel flag is false.
			string lvlColor = "#D4C1B0";
            if (!item.instance.item.hasLevel) lvlColor = "#D62F2D";

            lvlNeeded.text = $"<color={lvlColor}>{InternationalizationManager.GetString("level", 0, "Level")} > {item.instance.item.lvlNeeded}</color>";
			// A corruption line is shown only for Corrupted rarity, as the item's corruption times
			// 144. For example, corruption 2 yields "+288" followed by the translated corruption
			// and day words.
			itemCorruption.text = item.instance.rarity == Rarity.Corrupted ? "+" + (item.instance.item.corruption * 144) + " " + InternationalizationManager.GetString("corruption") + "/" + InternationalizationManager.GetString("day") : "";

            // The description lookup uses index 1, while titles use index 0.
            itemDescription.text = InternationalizationManager.GetString(item.instance.item.ID, 1, item.instance.item.defaultDescription);
			// This sets the final description visibility for every type, including Reagents,
			// purely from whether the translated text is empty.
			descriptionContainer.SetActive(!itemDescription.text.Equals(String.Empty));
            
            // With sell true, price 1234 becomes 987.2, and the int cast truncates it to 987
            // before it is split.
            float pr = (float) item.instance.item.price;

            if (sell) pr *= .8f;

            // The first three entries of the split fill the gold, silver and copper texts, in that
            // order.
            int[] splitedPrice = MoneySplitter.Split((int) pr);

            goldText.text = splitedPrice[0].ToString();
            silverText.text = splitedPrice[1].ToString();
            cooperText.text = splitedPrice[2].ToString();

            // Affix blocks are appended after the stat lines, prefix first and then suffix. A null
            // affix adds nothing.
            ShowPrefix(item.instance.prefix);
            ShowPrefix(item.instance.suffix);
        }

        /// <summary>
        /// Renders a base item definition without any rolled data, and always at full price.
        /// </summary>
        public void ShowBase(Item.Scriptable.Item item, GameObject target)
        {
            // A null item returns before anything changes, leaving the previous tooltip contents
            // intact.
            if (item == null)
            {
                return;
            }
            
            string id = item.ID.Replace("_blocktranslate", "");

            active = true;
            tooltipTarget = target;

            infoContainer.SetActive(true);
            descriptionContainer.SetActive(true);

            foreach (var attribute in attributeText)
            {
                LeanPool.Despawn(attribute);
            }
            attributeText.Clear();

            // Same routing as Show, except that Trinket is not listed here, so base trinkets get
            // no stat lines.
            switch (item.type)
            {
                case ItemType.Helmets:
                case ItemType.Armors:
                case ItemType.Weapons:
                case ItemType.Accessories:
                case ItemType.FishingRod:
                case ItemType.Pickaxe:
                    ShowAttributesBase(item);
                    break;
                case ItemType.Reagents:
                    infoContainer.SetActive(false);
                    descriptionContainer.SetActive(false);
                    break;
                case ItemType.Consumables:

                    break;
            }

            // Base items always use the default colour, and no affix or power text is appended to
            // the name.
            string rarity = "#D4C1B0";
            
            string itemNameTranslated = InternationalizationManager.GetString(id, 0, item.defaultTitle);
            itemName.text = $"<color={rarity}>{itemNameTranslated}</color>";

            itemType.text = InternationalizationManager.GetString(item.type.ToString().ToLower());
            itemTier.text = "Tier " + item.tier;
			
            string lvlColor = "#D4C1B0";
            if (!item.hasLevel) lvlColor = "#D62F2D";

            lvlNeeded.text = $"<color={lvlColor}>{InternationalizationManager.GetString("level", 0, "Level")} > {item.lvlNeeded}</color>";
            // Rarity, corruption and mythic are blanked so that values from an earlier Show do not
            // remain visible.
            itemCorruption.text = "";
            itemRarity.text = "";
            itemMythic.text = "";

            itemDescription.text = InternationalizationManager.GetString(item.ID, 1, item.defaultDescription);
            
            // Unlike Show, this step can only hide the description. A Reagents item hidden above
            // stays hidden even when it has a description.
            if (itemDescription.text.Equals(String.Empty))
            {
	            descriptionContainer.SetActive(false);
            }
            
            // The raw item price is split with no sell discount.
            int[] splitedPrice = MoneySplitter.Split(item.price);

            goldText.text = splitedPrice[0].ToString();
            silverText.text = splitedPrice[1].ToString();
            cooperText.text = splitedPrice[2].ToString();
        }

        /// <summary>
        /// Adds a blank spacer, the affix name in a fixed colour, another spacer, and then one line
        /// per non-null passive description. Every spawned line is tracked in attributeText.
        /// </summary>
        public void ShowPrefix(Affix affix)
        {
            if (affix != null)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = "";
                attributeText.Add(attribute);
                
                attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#DCCAB8>{InternationalizationManager.GetString(affix.id, 0, affix.defaultName)}</color>";
                attributeText.Add(attribute);
                
                attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = "";
                attributeText.Add(attribute);
                
                foreach (var passive in affix.passives)
                {
                    if (passive != null)
                    {
                        attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                        attribute.text = $"{passive.GetDescription()}";
                        attributeText.Add(attribute);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one line per stat greater than zero, reading the stack's values; zero or negative
        /// stats add nothing. The order is health, mana, attack, spell power, armor, magic armor,
        /// cooldown reduction, attack speed, move speed, critical, fishing and gathering.
        /// </summary>
        public void ShowAttributes(ItemStack item) 
        {
            if (item.HP > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.HP}</color> {InternationalizationManager.GetString("health")}";
                attributeText.Add(attribute);
            }
            if (item.Mana > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.Mana}</color> {InternationalizationManager.GetString("mana")}";
                attributeText.Add(attribute);
            }
            if (item.Attack > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.Attack}</color> {InternationalizationManager.GetString("attack-power")}";
                attributeText.Add(attribute);
            }
            if (item.MagicAttack > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.MagicAttack}</color> {InternationalizationManager.GetString("spell-power")}";
                attributeText.Add(attribute);
            }
            if (item.Armor > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.Armor}</color> {InternationalizationManager.GetString("armor")}";
                attributeText.Add(attribute);
            }
            if (item.MagicArmor > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.MagicArmor}</color> {InternationalizationManager.GetString("magic-armor")}";
                attributeText.Add(attribute);
            }
            if (item.CooldownReduction > 0)
            {
                
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                // Cooldown reduction is shown as its value divided by 10 with a percent sign; for
                // example, 150 shows as 15%.
                attribute.text = $"<color=#AA7C55>{item.CooldownReduction / 10}%</color> {InternationalizationManager.GetString("cdr")}";
                attributeText.Add(attribute);
            }
            if (item.AttackSpeed > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.AttackSpeed}</color> {InternationalizationManager.GetString("attack-speed")}";
                attributeText.Add(attribute);
            }
            if (item.MoveSpeed > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.MoveSpeed}</color> {InternationalizationManager.GetString("move-speed")}";
                attributeText.Add(attribute);
            }
            if (item.Critical > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                // Critical is shown as its raw value followed by a percent sign, with no scaling.
                attribute.text = $"<color=#AA7C55>{item.Critical}%</color> {InternationalizationManager.GetString("critical")}";
                attributeText.Add(attribute);
            }
            if (item.FishingPower > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.FishingPower}</color> {InternationalizationManager.GetString("fishing-power")}";
                attributeText.Add(attribute);
            }
            if (item.GatheringPower > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{item.GatheringPower}</color> {InternationalizationManager.GetString("gathering-power")}";
                attributeText.Add(attribute);
            }
        }
        
        /// <summary>
        /// Produces the same stat lines as ShowAttributes in the same order, but derives each value
        /// from the item's base definition instead of a rolled stack.
        /// </summary>
        public void ShowAttributesBase(Item.Scriptable.Item item) 
        {
            // Each stat is computed by ItemBalancing from the base value, balanceId, stat kind,
            // Common rarity and the item's tier. The result is rounded up to a whole number, so
            // 12.1 becomes 13, and is then stored as a float.
            float hp = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.hp, item.balanceId, ItemStat.HP, Rarity.Common, item.tier));
            float mana = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.mana, item.balanceId, ItemStat.Mana, Rarity.Common, item.tier));
            float armor = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.armor, item.balanceId, ItemStat.Armor, Rarity.Common, item.tier));
            float mArmor = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.magicArmor, item.balanceId, ItemStat.MagicArmor, Rarity.Common, item.tier));
            float pAtk = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.physicAttack, item.balanceId, ItemStat.PhysicAttack, Rarity.Common, item.tier));
            float mAtk = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.magicAttack, item.balanceId, ItemStat.MagicAttack, Rarity.Common, item.tier));
            float spd = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.moveSpeed, item.balanceId, ItemStat.MoveSpeed, Rarity.Common, item.tier));
            float aSpd = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.attackSpeed, item.balanceId, ItemStat.AttackSpeed, Rarity.Common, item.tier));
            float cri = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.critical, item.balanceId, ItemStat.Critical, Rarity.Common, item.tier));
            float cdr = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.cooldownReduction, item.balanceId, ItemStat.CooldownReduction, Rarity.Common, item.tier));
            float fishingPW = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.fishingPower, item.balanceId, ItemStat.FishingPower, Rarity.Common, item.tier));
            float gatheringPW = Mathf.CeilToInt(ItemBalancing.Instance.GetAttributeValue(item.gatheringPower, item.balanceId, ItemStat.GatheringPower, Rarity.Common, item.tier));
            
            // As in ShowAttributes, a line is added only when the rounded value is positive.
            if (hp > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{hp}</color> {InternationalizationManager.GetString("health")}";
                attributeText.Add(attribute);
            }
            if (mana > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{mana}</color> {InternationalizationManager.GetString("mana")}";
                attributeText.Add(attribute);
            }
            if (pAtk > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{pAtk}</color> {InternationalizationManager.GetString("attack-power")}";
                attributeText.Add(attribute);
            }
            if (mAtk > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{mAtk}</color> {InternationalizationManager.GetString("spell-power")}";
                attributeText.Add(attribute);
            }
            if (armor > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{armor}</color> {InternationalizationManager.GetString("armor")}";
                attributeText.Add(attribute);
            }
            if (mArmor > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{mArmor}</color> {InternationalizationManager.GetString("magic-armor")}";
                attributeText.Add(attribute);
            }
            if (cdr > 0)
            {
                
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                // Because cdr is a float, dividing by 10 keeps the fraction; for example, 155
                // shows as 15.5%.
                attribute.text = $"<color=#AA7C55>{cdr / 10}%</color> {InternationalizationManager.GetString("cdr")}";
                attributeText.Add(attribute);
            }
            if (aSpd > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{aSpd}</color> {InternationalizationManager.GetString("attack-speed")}";
                attributeText.Add(attribute);
            }
            if (spd > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{spd}</color> {InternationalizationManager.GetString("move-speed")}";
                attributeText.Add(attribute);
            }
            if (cri > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                // Critical is shown with a percent sign and no scaling, matching the rolled-stack
                // display.
                attribute.text = $"<color=#AA7C55>{cri}%</color> {InternationalizationManager.GetString("critical")}";
                attributeText.Add(attribute);
            }
            if (fishingPW > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{fishingPW}</color> {InternationalizationManager.GetString("fishing-power")}";
                attributeText.Add(attribute);
            }
            // Gathering power is the last stat line. Base items never add affix lines after it,
            // since ShowBase does not call ShowPrefix.
            if (gatheringPW > 0)
            {
                TMPro.TextMeshProUGUI attribute = LeanPool.Spawn(attributePrefab, infoContainer.transform);
                attribute.text = $"<color=#AA7C55>{gatheringPW}</color> {InternationalizationManager.GetString("gathering-power")}";
                attributeText.Add(attribute);
            }
        }
    }
}
