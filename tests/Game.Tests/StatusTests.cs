using Dravirel.RPG;
using Xunit;

namespace Game.Tests
{
    public class StatusTests
    {
        [Fact]
        public void J13_BurningHurtsOverTimeAndFortifyRaisesMaxHPForAWhile()
        {
            World.Open();
            float max = Health.Instance.Max;

            LineReader.Run("AddBurning 5 3");
            LineReader.Run(":wait 4");
            Assert.True(Health.Instance.Current < max);

            LineReader.Run("FortifyHP 10 2");
            Assert.Equal(max * 1.1f, Health.Instance.Max, 0);
            LineReader.Run(":wait 3");
            Assert.Equal(max, Health.Instance.Max);
        }
    }
}
