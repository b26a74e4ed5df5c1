using Dravirel.RPG;
using Xunit;

namespace Game.Tests
{
    public class PerkTests
    {
        [Fact]
        public void J15_AddPerkRaisesMaxHPAndStacksAndAnUnknownPerkChangesNothing()
        {
            World.Open();
            float max = Health.Instance.Max;

            LineReader.Run("AddPerk vitality");
            Assert.Equal(max + 10, Health.Instance.Max);
            LineReader.Run("AddPerk vitality");
            Assert.Equal(max + 20, Health.Instance.Max);
            Assert.Single(Dravirel.Relics.Relics.Instance.perks);

            LineReader.Run("AddPerk nothing");
            Assert.Equal(max + 20, Health.Instance.Max);
        }
    }
}
