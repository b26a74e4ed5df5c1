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

            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");

            Assert.Equal(level + 1, Level.Instance.current);
            Assert.Equal(talentPoints + 3, TalentManager.Instance.currentPoints);
        }

        [Fact]
        public void J11_RemoveHPTakesHealthFromTheHero()
        {
            World.Open();
            float max = Health.Instance.Max;
            Assert.Equal(max, Health.Instance.Current);

            LineReader.Run("RemoveHP 40");

            Assert.Equal(max - 40, Health.Instance.Current);
            Assert.False(Health.Instance.isDead);
        }

        [Fact]
        public void J25_MoneyIsAddedAndRemovedButNeverBelowZero()
        {
            World.Open();
            LineReader.Run("AddMoney 250");
            Assert.Equal(250, Wallet.Instance.money);

            Wallet.Instance.RemoveMoney(1000);
            Assert.Equal(0, Wallet.Instance.money);
        }

        [Fact]
        public void J22_AddItemPutsStackableItemsInOneSlot()
        {
            World.Open();
            LineReader.Run("AddItem wood 5");
            LineReader.Run("AddItem wood 3");

            var wood = PlayerInventory.Instance.items.FindAll(s => !s.IsEmpty && s.instance.item.ID == "wood");
            Assert.Single(wood);
            Assert.Equal(8, wood[0].amount);

            LineReader.Run("AddItem wooden_sword");
            Assert.Contains(PlayerInventory.Instance.items, s => !s.IsEmpty && s.instance.item.ID == "wooden_sword" && s.amount == 1);
        }
    }
}
