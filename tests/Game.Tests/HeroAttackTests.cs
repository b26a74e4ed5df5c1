using Dravirel.RPG.Enemies;
using Xunit;

namespace Game.Tests
{
    public class HeroAttackTests
    {
        [Fact]
        public void J9_AFighterStrikesOutOfAJumpAndOutOfADash()
        {
            World.Open();
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<EnemyHealth>();

            // In the air Attack swings the air combo's first blow: its box's 15 and the hero's attack (10).
            float hp = dummy._current;
            LineReader.Run(":press Jump");
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 1.5");
            Assert.Equal(25, hp - dummy._current);

            // Attack just after a dash starts is the dash strike (25 and 10).
            hp = dummy._current;
            LineReader.Run(":press Dash");
            LineReader.Run(":wait 0.01");
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.5");
            Assert.Equal(35, hp - dummy._current);
        }
    }
}
