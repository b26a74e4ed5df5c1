using System.Collections.Generic;
using System.Linq;
using Dravirel.Familiars;
using Dravirel.Inventory;
using Dravirel.Item;
using Dravirel.Relics;
using Dravirel.RPG;
using Dravirel.UI.Controllers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuffTests
    {
        static Unit Target => GameObject.Find("BuffTarget").GetComponent<Unit>();

        [Fact]
        public void J14_APotionsBuffHealsOverTimeShowsInThePanelAndEnds()
        {
            World.Open();
            LineReader.Run("RemoveHP 100");
            LineReader.Run("AddItem regeneration_potion");
            // The potion's heals (50, scaled by spirit), told apart from the hero's own regeneration.
            float tick = 50 * Stats.Instance.spirit.Current / 100f;
            var heals = new List<float>();
            Health.Instance.OnTakeHeal += (value, type, crit) => heals.Add(value);
            int PotionHeals() => heals.Count(h => h == tick);

            PlayerInventory.Instance.Consume(GlobalItemManager.Get("regeneration_potion"), 1);
            LineReader.Run(":wait 0.1");
            Assert.Contains(BuffManager.Instance.buffs, b => b.id == "regeneration");
            Assert.Equal(0, PlayerInventory.Instance.Has(GlobalItemManager.Get("regeneration_potion")));
            var icon = Object.FindObjectOfType<UIController_Buffs>().uIBuffs.Single();
            Assert.Equal("Regeneration", icon.buffName.text);
            Assert.Equal("4 s", icon.time.text);

            // One heal a second for 5 seconds, then the buff and its icon are gone.
            LineReader.Run(":wait 2");
            Assert.Equal(2, PotionHeals());
            LineReader.Run(":wait 3.5");
            Assert.Empty(BuffManager.Instance.buffs);
            Assert.Empty(Object.FindObjectOfType<UIController_Buffs>().uIBuffs);
            Assert.Equal(5, PotionHeals());
            LineReader.Run(":wait 2");
            Assert.Equal(5, PotionHeals());
        }

        [Fact]
        public void J14_BuffsOfTheSameArchetypeReplaceEachOtherAndTheirStatComesOff()
        {
            World.Open();
            float attack = Stats.Instance.attack.Current;
            LineReader.Run("AddItem might_potion 2");
            var might = GlobalItemManager.Get("might_potion");

            PlayerInventory.Instance.Consume(might, 1);
            PlayerInventory.Instance.Consume(might, 1);
            LineReader.Run(":wait 0.1");
            Assert.Single(BuffManager.Instance.buffs);
            Assert.Equal(attack + 15, Stats.Instance.attack.Current);

            BuffManager.Instance.BuffRemove("might");
            Assert.Empty(BuffManager.Instance.buffs);
            Assert.Equal(attack, Stats.Instance.attack.Current);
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
        public void J15_ARelicPickedUpRaisesHealthAndIsLostOnDeath()
        {
            World.Open();
            float max = Health.Instance.Max;
            var relic = GameObject.Find("RelicLoot");

            relic.transform.position = Health.Instance.transform.position;
            LineReader.Run(":wait 0.1");
            Assert.True(relic.GetComponent<RelicLoot>().picked);
            Assert.Equal(1, Relics.Instance.relics.Single().Amount);
            Assert.Equal(max + 25, Health.Instance.Max);

            LineReader.Run("RemoveHP 100000");
            LineReader.Run(":wait 3");
            Assert.Empty(Relics.Instance.relics);
            Assert.Equal(max, Health.Instance.Max);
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
    }
}
