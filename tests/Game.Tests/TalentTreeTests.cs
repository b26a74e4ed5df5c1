using Dravirel.Framework;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Xunit;

namespace Game.Tests
{
    public class TalentTreeTests
    {
        [Fact]
        public void J10_NinnsOwnTreeLearnedInTheWindowHydroBlastHitsAndFeedsItsPassives()
        {
            World.Open(c => { c.hero = SelectedCharacter.Characters.Ninn; c.currentLevel = 5; });
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<EnemyHealth>();
            LineReader.Run(":press Talents");
            LineReader.Run(":wait 0.1");
            // Hydro Blast, Well Spring and Aquatic Obsession: Ninn's cells 2, 6 and 7.
            foreach (var id in new[] { 2, 6, 7 }) LineReader.Run(":rclick UI/Talents/Talent" + id);
            LineReader.Run(":press Talents");
            float mana = Mana.Instance.Current, magic = Stats.Instance.magicAttack.Current, hp = dummy._current;

            // The cast costs its mana, charges Well Spring once, stacks Aquatic Obsession's 5% spell power, and the orb hits.
            LineReader.Run(":press Skill1");
            Assert.Equal(mana - HydroBlast.Instance.manaCost, Mana.Instance.Current, 3);
            LineReader.Run(":wait 2");
            Assert.Equal(1, WellSpring.Instance.counter);
            Assert.Equal(magic * 1.05f, Stats.Instance.magicAttack.Current, 3);
            Assert.True(dummy._current < hp);
        }
    }
}
