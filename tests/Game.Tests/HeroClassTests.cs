using Dravirel.Framework;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Xunit;

namespace Game.Tests
{
    public class HeroClassTests
    {
        static EnemyHealth Dummy()
        {
            LineReader.Run("Spawn CombatDummy 1");
            return UnityEngine.Object.FindObjectOfType<EnemyHealth>();
        }

        [Fact]
        public void J3_EachClassPickedIsTheWorldsHeroAndHitsWithItsOwnAttack()
        {
            // The first step of each class's attack: a hit box's 10 (Ninn's projectile's 10) or an arrow's 20 at half the
            // attack, plus the hero's attack of 10.
            var first = new System.Collections.Generic.Dictionary<SelectedCharacter.Characters, float> {
                [SelectedCharacter.Characters.Vylat] = 20, [SelectedCharacter.Characters.Lance] = 25, [SelectedCharacter.Characters.Ninn] = 20,
                [SelectedCharacter.Characters.Rhys] = 20, [SelectedCharacter.Characters.Allure] = 20 };
            foreach (var picked in first.Keys)
            {
                World.Open(c => c.hero = picked);
                Assert.Equal(picked.ToString(), Hero.Instance.heroes.ToString());
                var dummy = Dummy();
                float hp = dummy._current;
                LineReader.Run(":press Attack");
                LineReader.Run(":wait 0.5");
                Assert.Equal(first[picked], hp - dummy._current);
            }
        }

        [Fact]
        public void J9_LancesChargedShotHitsHarderThanAQuickOne()
        {
            World.Open(c => c.hero = SelectedCharacter.Characters.Lance);
            var dummy = Dummy();
            float hp = dummy._current;
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.5");
            float quick = hp - dummy._current;
            hp = dummy._current;
            LineReader.Run(":hold Attack 0.5");
            LineReader.Run(":wait 0.5");
            // Held past 0.35 s the arrow is charged: 60 and half the attack, against the quick arrow's 20 and half.
            Assert.Equal(25, quick);
            Assert.Equal(65, hp - dummy._current);
        }
    }
}
