using Dravirel.Familiars;
using Xunit;

namespace Game.Tests
{
    public class FamiliarTests
    {
        [Fact]
        public void J16_AnEquippedFamiliarIsSpawnedAndShareTheHerosXP()
        {
            World.Open();
            LineReader.Run("EquipFamiliar nothing");
            Assert.Null(FamiliarOwner.Instance.currentFamiliar);

            LineReader.Run("AddFamiliar owl");
            Assert.True(FamiliarBag.Instance.IsFamiliarUnlocked("owl"));
            LineReader.Run("EquipFamiliar owl");
            var owl = FamiliarOwner.Instance.currentFamiliar;
            Assert.Equal("owl", owl.id);
            Assert.NotEqual(0u, owl.netId);

            LineReader.Run("AddXP 30");
            LineReader.Run(":wait 0.5");
            Assert.Equal(30, owl.currentXp);
            Assert.Equal(30, FamiliarBag.Instance.GetFamiliar("owl").currentXp);
        }
    }
}
