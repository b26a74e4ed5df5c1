using System.Collections.Generic;
using System.Linq;
using Dravirel.Familiars;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Relics;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using Dravirel.UI.RPG;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuffTests
    {
        static Unit Target => GameObject.Find("BuffTarget").GetComponent<Unit>();

        const string Bag = "UI/Menus/Inventory/Items/Item";

        [Fact]
        public void J14_PotionsDrunkFromTheBagAndAShortcutHealShowTheirBuffAndEnd()
        {
            World.Open();
            foreach (var line in new[] { "RemoveHP 100", "AddItem health_potion 2", "AddItem regeneration_potion", ":press Inventory", ":wait 0.1" })
                LineReader.Run(line);

            // The health potion, right-clicked in the bag, heals; the second is refused while its cooldown runs.
            float hp = Health.Instance.Current;
            LineReader.Run(":rclick " + Bag + "0");
            LineReader.Run(":rclick " + Bag + "0");
            Assert.True(Health.Instance.Current > hp);
            Assert.Equal(1, PlayerInventory.Instance.Has(GlobalItemManager.Get("health_potion")));

            // The regeneration potion goes on the shortcut bar (its third action) and is drunk by its key once the
            // inventory is closed: 50 a second (scaled by spirit) for 5 seconds, told apart from the hero's regeneration.
            float tick = 50 * Stats.Instance.spirit.Current / 100f;
            var heals = new List<float>();
            Health.Instance.OnTakeHeal += (value, type, crit) => heals.Add(value);
            int PotionHeals() => heals.Count(h => h == tick);
            LineReader.Run(":click " + Bag + "1/ActionThree");
            LineReader.Run(":press Inventory");
            LineReader.Run(":key Alpha1");
            LineReader.Run(":wait 0.1");
            Assert.Contains(BuffManager.Instance.buffs, b => b.id == "regeneration");
            Assert.Equal(0, PlayerInventory.Instance.Has(GlobalItemManager.Get("regeneration_potion")));
            var icon = Object.FindObjectOfType<UIController_Buffs>().uIBuffs.Single();
            Assert.Equal("Regeneration", icon.buffName.text);
            Assert.Equal("4 s", icon.time.text);

            LineReader.Run(":wait 2");
            Assert.Equal(2, PotionHeals());
            LineReader.Run(":wait 3.5");
            Assert.Empty(BuffManager.Instance.buffs);
            Assert.Empty(Object.FindObjectOfType<UIController_Buffs>().uIBuffs);
            Assert.Equal(5, PotionHeals());
            LineReader.Run(":wait 2");
            Assert.Equal(5, PotionHeals());

            // The mana potion: 20 at once and 15 a second over its buff (beside the hero's 10 every 5 seconds); its cooldown
            // shows in the bag and refuses a second one.
            foreach (var line in new[] { "RemoveMana 500", "AddItem mana_potion 2", ":press Inventory", ":wait 0.1" })
                LineReader.Run(line);
            string mana = Bag + PlayerInventory.Instance.items.FindIndex(s => !s.IsEmpty && s.instance.item.ID == "mana_potion");
            LineReader.Run(":rclick " + mana);
            LineReader.Run(":rclick " + mana);
            Assert.Equal(35, Mana.Instance.Current);
            Assert.Equal(1, PlayerInventory.Instance.Has(GlobalItemManager.Get("mana_potion")));
            Assert.True(GameObject.Find("UI/Menus/Inventory/ManaPotionCD").activeSelf);
            LineReader.Run(":wait 4.5");
            Assert.Contains(BuffManager.Instance.buffs, b => b.id == "mana-flow");
            Assert.InRange(Mana.Instance.Current, 35 + 4 * 15, 35 + 4 * 15 + 10);
            LineReader.Run(":wait 1");
            Assert.Empty(BuffManager.Instance.buffs);
            Assert.True(GameObject.Find("UI/Menus/Inventory/ManaPotionCD").activeSelf);
        }

        [Fact]
        public void J14_BuffsOfTheSameArchetypeReplaceEachOther()
        {
            World.Open();
            float attack = Stats.Instance.attack.Current;
            foreach (var line in new[] { "AddItem might_potion 2", ":press Inventory", ":wait 0.1", ":rclick " + Bag + "0", ":rclick " + Bag + "0", ":wait 0.1" })
                LineReader.Run(line);
            Assert.Single(BuffManager.Instance.buffs);
            Assert.Equal(attack + 15, Stats.Instance.attack.Current);
        }

        [Fact]
        public void J14_EffectsOfABuffActOnTheUnitUntilItExpires()
        {
            World.Open();
            var unit = Target;

            // Damage over time: a tick on arrival, then one a second for 4 seconds.
            unit.ApplyItemBuff("venom");
            LineReader.Run(":wait 5");
            Assert.Equal(1000 - 4 * 30, unit.currentHp);
            Assert.Empty(unit.buffs);

            // Stun holds the unit while it lasts; fortify and weak change a stat and give it back.
            unit.ApplyItemBuff("shock");
            unit.ApplyItemBuff("war-cry");
            unit.ApplyItemBuff("sunder");
            LineReader.Run(":wait 0.1");
            Assert.True(unit.paralized);
            Assert.Equal(70, unit.physicAttack);
            Assert.Equal(10, unit.armor);
            LineReader.Run(":wait 5.5");
            Assert.False(unit.paralized);
            Assert.Equal(50, unit.physicAttack);
            Assert.Equal(20, unit.armor);

            // A second sunder replaces the first, whose cut is given back.
            unit.ApplyItemBuff("sunder");
            unit.ApplyItemBuff("sunder");
            Assert.Equal(10, unit.armor);
            LineReader.Run(":wait 5.5");
            Assert.Equal(20, unit.armor);
        }

        [Fact]
        public void J14_AHitWakesASleepingUnitAndLeavesTheSkillsPoisonOnIt()
        {
            World.Open();
            var unit = Target;
            var caster = GameObject.Find("BuffCaster").GetComponent<Unit>();
            unit.ApplyItemBuff("lullaby");
            LineReader.Run(":wait 0.1");
            Assert.True(unit.paralized);

            // 40 less a fifth of the armor, then the poison's first tick.
            caster.ApplyDamage("venom-strike", true, caster.identity, unit.identity);
            Assert.False(unit.paralized);
            Assert.Equal(1000 - 36 - 30, unit.currentHp);
            Assert.Contains(unit.buffs, b => b.data.ID == "venom" && b.origin == caster);

            // A second hit's poison replaces the first: one tick a second.
            caster.ApplyDamage("venom-strike", true, caster.identity, unit.identity);
            Assert.Single(unit.buffs, b => b.data.ID == "venom");
            LineReader.Run(":wait 1.05");
            Assert.Equal(1000 - 2 * 36 - 3 * 30, unit.currentHp);
        }

        [Fact]
        public void J14_AOneShotDrainActsOnceAndUnknownBuffsAreIgnored()
        {
            World.Open();
            var unit = Target;

            // The unit drains itself: 50 mana lost, 40% of it back.
            unit.ApplyItemBuff("siphon");
            LineReader.Run(":wait 1");
            Assert.Equal(200 - 50 + 20, unit.currentMana);
            Assert.Empty(unit.buffs);

            unit.ApplyItemBuff("no-such-buff");
            Assert.Empty(unit.buffs);
        }

        [Fact]
        public void J15_AddPerkStacksItsStatAndUnknownPerksAreRefused()
        {
            World.Open();
            float armor = Stats.Instance.armor.Current;

            LineReader.Run("AddPerk armor");
            Assert.Equal(armor + 10, Stats.Instance.armor.Current);
            LineReader.Run("AddPerk armor");
            Assert.Equal(armor + 20, Stats.Instance.armor.Current);
            Assert.Equal(2, Relics.Instance.perks.Single().amount);

            LineReader.Run("AddPerk nothing");
            Assert.Single(Relics.Instance.perks);
        }

        [Fact]
        public void J15_ALevelsPointBuysAPerkInThePerkWindowAndNoneWithoutPoints()
        {
            World.Open();
            const string offer = "UI/Menus/Profile/Perks/Offer/Perk";
            // The profile opens without an error while the perk window fills its cells.
            int errors = 0;
            System.Action<LogType, string> count = (type, text) => { if (type == LogType.Exception) errors++; };
            Debug.Logged += count;
            foreach (var line in new[] { "AddXP 500", ":press Profile", ":wait 3" }) LineReader.Run(line);
            Debug.Logged -= count;
            Assert.Equal(0, errors);
            int points = Dravirel.Perks.PerkDatabase.Instance.currentPoints;
            float armor = Stats.Instance.armor.Current;
            Assert.True(points > 0);
            Assert.True(GameObject.Find("Canvas/Points/PerkPoints").activeSelf);

            // The fifth perk on offer (armor +5): selected, it shows its details; right-clicked, it is bought.
            LineReader.Run(":click " + offer + "4");
            LineReader.Run("");
            Assert.Equal("Toughness", GameObject.Find("UI/Menus/Profile/Perks/perkName").GetComponent<TMPro.TextMeshProUGUI>().text);
            for (int i = 0; i < points; i++) LineReader.Run(":rclick " + offer + "4");
            Assert.Equal(armor + 5 * points, Stats.Instance.armor.Current);
            LineReader.Run("");
            Assert.Null(GameObject.Find("Canvas/Points/PerkPoints"));

            // With no point left, the perk is refused.
            LineReader.Run(":rclick " + offer + "4");
            Assert.Equal(armor + 5 * points, Stats.Instance.armor.Current);
            Assert.Equal(points, Relics.Instance.perks.Single().amount);
        }

        [Fact]
        public void J15_ARelicPickedUpRaisesHealthAndIsLostOnDeath()
        {
            World.Open();
            float max = Health.Instance.Max;
            var relic = GameObject.Find("RelicLoot");

            // It lies at the city's west end: the hero walks onto it.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            LineReader.Run(":axis Horizontal -1 4.5");
            Assert.True(relic.GetComponent<RelicLoot>().picked);
            Assert.Equal(1, Relics.Instance.relics.Single().Amount);
            Assert.Equal(max + 25, Health.Instance.Max);

            LineReader.Run("RemoveHP 100000");
            LineReader.Run(":wait 3");
            Assert.Empty(Relics.Instance.relics);
            Assert.Equal(max, Health.Instance.Max);
            var lost = GameObject.Find("UI/Menus/Death/Relic0").GetComponent<TMPro.TextMeshProUGUI>();
            Assert.Equal("-1", lost.text);

            // A second death, once the immunity is over, loses no relic.
            LineReader.Run(":wait 6");
            LineReader.Run("RemoveHP 100000");
            LineReader.Run(":wait 3");
            Assert.Equal("-0", lost.text);
        }

        [Fact]
        public void J15_AnAffixPassiveOfAnEquippedItemRaisesItsStatUntilUnequipped()
        {
            World.Open();
            foreach (var line in new[] { "AddItem leather_armor", ":press Inventory", ":wait 0.1" }) LineReader.Run(line);
            // Items roll their affix when made: the armour has the Bear suffix (armor +8 while worn).
            var bag = PlayerInventory.Instance.items[0];
            Assert.Equal("bear", bag.instance.suffix.id);
            float armor = Stats.Instance.armor.Current, worn = bag.Armor;

            LineReader.Run(":rclick " + Bag + "0");
            Assert.Equal(armor + worn + 8, Stats.Instance.armor.Current);
            LineReader.Run(":rclick UI/Menus/Inventory/Equipment/armor");
            Assert.Equal(armor, Stats.Instance.armor.Current);
        }

        [Fact]
        public void J16_EquipFamiliarSpawnsItAndItsSkillSpeedsTheHero()
        {
            World.Open();
            LineReader.Run("EquipFamiliar wisp");
            LineReader.Run(":wait 0.1");

            Assert.True(FamiliarBag.Instance.IsFamiliarUnlocked("wisp"));
            var familiar = FamiliarOwner.Instance.currentFamiliar;
            Assert.Equal("wisp", familiar.id);
            Assert.False(Stats.Instance.moveSpeed.HasModifier("wisp"));

            // The skill comes every 5 seconds and lasts a few.
            LineReader.Run(":wait 5");
            Assert.True(Stats.Instance.moveSpeed.HasModifier("wisp"));
            LineReader.Run(":wait 3.5");
            Assert.False(Stats.Instance.moveSpeed.HasModifier("wisp"));
        }

        [Fact]
        public void J16_TheFamiliarShootsAnEnemyInItsSensorsRange()
        {
            World.Open();
            LineReader.Run("EquipFamiliar wisp");
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = Object.FindObjectOfType<Dravirel.RPG.Enemies.EnemyHealth>();
            float hp = dummy._current;

            // It shoots every 3 s what its sensor sees: its bolt's 10 and the attack at the level's bonus.
            LineReader.Run(":wait 4");
            Assert.True(dummy._current < hp);
        }

        [Fact]
        public void J16_AFamiliarCardRightClickedInTheWindowIsEquippedAndUnequipped()
        {
            World.Open();
            LineReader.Run("AddFamiliar wisp");
            LineReader.Run(":press Familiars");
            LineReader.Run(":wait 0.1");
            LineReader.Run(":rclick UI/Familiars/List/FamiliarCard(Clone)");
            Assert.Equal("wisp", FamiliarOwner.Instance.equippedFamiliarId);
            LineReader.Run(":rclick UI/Familiars/List/FamiliarCard(Clone)");
            Assert.True(string.IsNullOrEmpty(FamiliarOwner.Instance.equippedFamiliarId));
        }

        [Fact]
        public void J16_TheEquippedFamiliarSharesTheHerosXPAndLevelsUp()
        {
            World.Open();
            LineReader.Run("EquipFamiliar wisp");
            var familiar = FamiliarOwner.Instance.currentFamiliar;
            Assert.Equal(100, familiar.levelXp);

            // A level's worth: one level up, the XP starts again and the bag keeps both.
            LineReader.Run("AddXP 100");
            LineReader.Run("AddXP 20");
            LineReader.Run(":wait 0.5");
            Assert.Equal(1, familiar.currentLevel);
            Assert.Equal(20, familiar.currentXp);
            var state = FamiliarBag.Instance.GetFamiliar("wisp");
            Assert.Equal(1, state.level);
            Assert.Equal(20, state.currentXp);
        }

        [Fact]
        public void J16_UnknownFamiliarsAreNeitherUnlockedNorEquipped()
        {
            World.Open();
            LineReader.Run("AddFamiliar dragon");
            Assert.False(FamiliarBag.Instance.IsFamiliarUnlocked("dragon"));

            // An owned but locked familiar cannot be equipped either.
            FamiliarOwner.Instance.EquipFamiliar("wisp");
            Assert.Null(FamiliarOwner.Instance.currentFamiliar);
            LineReader.Run("EquipFamiliar dragon");
            Assert.Null(FamiliarOwner.Instance.currentFamiliar);
        }
    
        static string Shown(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        [Fact]
        public void J46_TheHudShowsHealthManaDamageLevelAndPickups()
        {
            World.Open();
            Assert.Equal(Health.Instance.Max.ToString(), Shown("Canvas/HPMP/HP"));
            Assert.Equal(Mana.Instance.Max.ToString(), Shown("Canvas/HPMP/MP"));
            Assert.Equal(1f, GameObject.Find("Canvas/HPMP/HPBar").GetComponent<Image>().fillAmount);

            // A hit: the numbers and bar drop, a popup shows the damage, the hero's own bar appears.
            LineReader.Run("RemoveHP 60");
            LineReader.Run(":wait 0.3");
            Assert.Equal((Health.Instance.Max - 60).ToString(), Shown("Canvas/HPMP/HP"));
            float fill = Mathf.RoundToInt(Health.Instance.Normalized) / 100f;
            Assert.Equal(fill, GameObject.Find("Canvas/HPMP/HPBar").GetComponent<Image>().fillAmount);
            var ingame = GameObject.Find("IngameCanvas").transform;
            Assert.Contains(ingame.GetComponentsInChildren<DamagePopup>(), p => p.text.text == "60");
            var bar = ingame.GetComponentsInChildren<FloatingHealthBar>().Single();
            Assert.Equal(fill, bar.mainBar.fillAmount);

            // XP: the level's XP line, then a level up with its popup.
            LineReader.Run("AddXP 10");
            LineReader.Run(":wait 0.6");
            Assert.Equal("1", Shown("Canvas/Leveling/Level"));
            Assert.Equal("10/" + Level.Instance.XPToNextLevel + " XP", Shown("Canvas/Leveling/XP"));
            LineReader.Run("AddXP " + (Level.Instance.XPToNextLevel - 10));
            LineReader.Run(":wait 0.1");
            Assert.Equal("2", Shown("Canvas/Leveling/Level"));
            Assert.Contains(ingame.GetComponentsInChildren<DamagePopup>(), p => p.name.StartsWith("LevelUpPopup"));
            // At the level manager's cap (a level a frame) the level UI shows MAX and the cap.
            LineReader.Run("AddXP 100000000");
            LineReader.Run(":wait 1.5");
            Assert.Equal(("MAX", "50"), (Shown("Canvas/Leveling/XP"), Shown("Canvas/Leveling/Level")));
            // A pickup from the ground: a notice of what was gained.
            PlayerInventory.Instance.AddItemByItemInstance(new ItemInstance(GlobalItemManager.Get("wood"), Rarity.Common), 3);
            LineReader.Run(":wait 0.1");
            Assert.Contains(GameObject.Find("Canvas/Notifications").GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "x3 Wood");
        }
    }
}
