using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Xunit;

namespace Game.Tests
{
    public class TalentTests
    {
        [Fact]
        public void J10_APointRaisesATalentAndResetGivesThreePointsALevelBack()
        {
            World.Open(c => c.currentLevel = 4);
            var spring = TalentTree.Instance.talents.Find(t => t is Spring);
            int points = TalentManager.Instance.currentPoints;

            Assert.True(TalentManager.Instance.AddPoint(spring));
            Assert.Equal(1, spring.currentLevel);
            Assert.Equal(points - 1, TalentManager.Instance.currentPoints);

            LineReader.Run("reset-talents");
            Assert.Equal(0, spring.currentLevel);
            Assert.Equal(12, TalentManager.Instance.currentPoints);
        }
    }
}
