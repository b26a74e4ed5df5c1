/*
 * Checks the hero's level, stats, health and death, and the wallet and bag commands, each on a
 * fresh world driven from the console. Talent points on level-up, stat log lines, heals over time,
 * damage, the death penalty after immunity and item stacking are read back from the game's
 * singletons.
 */
using Dravirel.Economy;
using Dravirel.Inventory;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Xunit;

namespace Game.Tests
{
    public class HeroTests
    {
        [Fact]
        public void J12_AddXPRaisesTheLevelAndGivesPoints()
        {
            World.Open();
            int level = Level.Instance.current;
            int talentPoints = TalentManager.Instance.currentPoints;

            // Adding exactly the XP still needed reaches the next level, and the 0.1 s wait comes
            // before the check that 3 talent points were added.
            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");

            Assert.Equal(level + 1, Level.Instance.current);
            Assert.Equal(talentPoints + 3, TalentManager.Instance.currentPoints);
        }

        [Fact]
        public void J12_ShowStatsNamesEachStatAndHealsAreWhole()
        {
            World.Open();
            var logged = new System.Collections.Generic.List<string>();
            System.Action<UnityEngine.LogType, string> listen = (type, text) => logged.Add(text);
            UnityEngine.Debug.Logged += listen;
            try { LineReader.Run("ShowStats"); }
            finally { UnityEngine.Debug.Logged -= listen; }
            // ShowStats writes one log entry per stat, 10 in all, each opening with its name and
            // base value; none may have an empty name.
            Assert.Equal(10, logged.Count);
            Assert.Contains(logged, l => l.StartsWith(" Name: Attack\n Base: 10\n"));
            Assert.DoesNotContain(logged, l => l.StartsWith(" Name: \n"));

            // Spirit is 100%: a heal over time heals its full amount each tick.
            var heals = new System.Collections.Generic.List<float>();
            Health.Instance.OnTakeHeal += (value, type, critical) => heals.Add(value);
            LineReader.Run("AddHOT 12 3");
            LineReader.Run(":wait 1.1");
            // Within 1.1 s at least one tick of the heal over time arrives as the full 12.
            Assert.Contains(12f, heals);
        }

        [Fact]
        public void J11_RemoveHPTakesHealthFromTheHero()
        {
            World.Open();
            float max = Health.Instance.Max;
            Assert.Equal(max, Health.Instance.Current);

            LineReader.Run("RemoveHP 40");

            // 40 damage lowers health from full by exactly 40, and the hero stays alive.
            Assert.Equal(max - 40, Health.Instance.Current);
            Assert.False(Health.Instance.isDead);
        }

        [Fact]
        public void J11_DeathBringsTheHeroBackImmuneAndCostsXPAndMoney()
        {
            World.Open();
            LineReader.Run("AddMoney 1000");
            LineReader.Run("AddXP 40");

            LineReader.Run("RemoveHP 100000");
            Assert.True(Health.Instance.isDead);
            // Death sets immunity at once; within 3 s the hero is back at full health and still
            // immune.
            Assert.True(Immunity.Instance.immune);

            LineReader.Run(":wait 3");
            Assert.False(Health.Instance.isDead);
            Assert.Equal(Health.Instance.Max, Health.Instance.Current);
            Assert.True(Immunity.Instance.immune);

            // The 8 s immunity ends with the penalty: 15% of the level's XP and of the money.
            LineReader.Run(":wait 6");
            Assert.False(Immunity.Instance.immune);
            // 15% of 40 XP is 6, leaving 34; 15% of 1000 money is 150, leaving 850.
            Assert.Equal(34, Level.Instance.currentXp);
            Assert.Equal(850, Wallet.Instance.money);
        }

        [Fact]
        public void J25_AddMoneyPutsMoneyInTheWallet()
        {
            World.Open();
            LineReader.Run("AddMoney 250");
            // A new world starts the wallet at 0, so it holds exactly the 250 added.
            Assert.Equal(250, Wallet.Instance.money);
        }

        [Fact]
        public void J22_AddItemPutsStackableItemsInOneSlot()
        {
            World.Open();
            LineReader.Run("AddItem wood 5");
            LineReader.Run("AddItem wood 3");

            var wood = PlayerInventory.Instance.items.FindAll(s => !s.IsEmpty && s.instance.item.ID == "wood");
            Assert.Single(wood);
            // Both adds join one slot of 8, while the sword lands in a slot of its own with amount
            // 1.
            Assert.Equal(8, wood[0].amount);

            LineReader.Run("AddItem wooden_sword");
            Assert.Contains(PlayerInventory.Instance.items, s => !s.IsEmpty && s.instance.item.ID == "wooden_sword" && s.amount == 1);
        }
    }
}
