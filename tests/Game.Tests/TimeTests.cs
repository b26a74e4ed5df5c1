using Dravirel.Time;
using Xunit;

namespace Game.Tests
{
    public class TimeTests
    {
        [Fact]
        public void J37_SetNightAndSetDayChangeThePhase()
        {
            World.Open();
            LineReader.Run("SetDay");
            Assert.True(TimeCounter.Instance.IsDay);

            LineReader.Run("SetNight");
            Assert.True(TimeCounter.Instance.IsDay);
            // 17.9 is six game minutes before 18:00; the clock runs on.
            LineReader.Run(":wait 8");
            Assert.True(TimeCounter.Instance.IsNight);
            Assert.False(TimeCounter.Instance.isDay);

            LineReader.Run("SetDay");
            LineReader.Run(":wait 2");
            Assert.True(TimeCounter.Instance.IsDay);
            Assert.True(TimeCounter.Instance.isDay);
        }
    }
}
