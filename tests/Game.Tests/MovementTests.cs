using MoreMountains.CorgiEngine;
using Xunit;

namespace Game.Tests
{
    public class MovementTests
    {
        [Fact]
        public void J8_TheHeroRunsJumpsTwiceAndDashesByInput()
        {
            World.Open();
            var hero = Character.Instance;
            var start = hero.transform.position;
            Assert.True(CorgiController.Instance.State.IsGrounded);

            LineReader.Run(":axis Horizontal 1 1");
            Assert.Equal(start.x + 6, hero.transform.position.x, 1);
            LineReader.Run(":axis Horizontal -1 0.5");
            Assert.False(hero.IsFacingRight);

            // Two jumps in the air, a third one is refused until the hero lands.
            LineReader.Run(":press Jump");
            LineReader.Run(":wait 0.2");
            LineReader.Run(":press Jump");
            Assert.Equal(CharacterStates.MovementStates.DoubleJumping, hero.MovementState.CurrentState);
            LineReader.Run(":wait 0.1");
            float speed = CorgiController.Instance.Speed.y;
            LineReader.Run(":press Jump");
            Assert.True(CorgiController.Instance.Speed.y < speed);
            LineReader.Run(":wait 2");
            Assert.True(CorgiController.Instance.State.IsGrounded);

            // The dash carries the hero its distance the way it faces; a second one waits for the cooldown.
            float x = hero.transform.position.x;
            LineReader.Run(":press Dash");
            Assert.Equal(CharacterStates.MovementStates.Dashing, hero.MovementState.CurrentState);
            LineReader.Run(":wait 0.5");
            Assert.True(hero.transform.position.x <= x - 3);
            x = hero.transform.position.x;
            LineReader.Run(":press Dash");
            LineReader.Run(":wait 0.5");
            Assert.Equal(x, hero.transform.position.x, 3);
        }
    }
}
