using Xunit;

namespace Game.Tests
{
    public class ProcTests
    {
        [Fact]
        public void J17_ProcLoadFillsByTriggerAndDrainsOutOfBattle()
        {
            World.Open();
            LineReader.Run("AddProcLoad");
            LineReader.Run("AddProcLoad");
            Assert.Equal(20f, ProcManager.Instance.procLoad);

            // Ten seconds after the last trigger it drains by 0.1 every 0.1 s.
            LineReader.Run(":wait 9");
            Assert.Equal(20f, ProcManager.Instance.procLoad);
            LineReader.Run(":wait 3");
            Assert.InRange(ProcManager.Instance.procLoad, 17f, 19.5f);
        }
    }
}
