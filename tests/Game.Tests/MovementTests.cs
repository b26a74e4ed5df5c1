using System.Linq;
using MoreMountains.CorgiEngine;
using UnityEngine;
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

            // Running on the grass floor plays its footsteps.
            var steps = hero.GetComponent<Dravirel.Character.Movement.Footsteps>().source;
            LineReader.Run(":axis Horizontal 1 1");
            Assert.Equal(start.x + 6, hero.transform.position.x, 1);
            Assert.Equal("GrassStep", steps.clip?.name);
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

            // A mob's body does not stop the hero: he runs his whole way through where it stood.
            LineReader.Run("Spawn orc_melee 1 1 3");
            LineReader.Run(":wait 1");
            x = hero.transform.position.x;
            float orc = Object.FindObjectsOfType<Dravirel.RPG.Enemies.Enemy>().Single(e => e.name.StartsWith("Orc")).transform.position.x;
            Assert.InRange(orc - x, 1.5f, 4f);
            LineReader.Run(":axis Horizontal 1 1.5");
            Assert.Equal(x + 9, hero.transform.position.x, 1);
        }

        [Fact]
        public void J8_TheHeroClimbsALadderAndGetsOffAtTheFloor()
        {
            World.Open();
            var hero = Character.Instance;
            var start = hero.transform.position;
            float hp = Dravirel.RPG.Health.Instance.Current;
            LineReader.Run(":axis Horizontal 1 0.6");
            LineReader.Run(":axis Vertical 1 1");
            Assert.Equal(CharacterStates.MovementStates.LadderClimbing, hero.MovementState.CurrentState);
            Assert.Equal(start.x + 4, hero.transform.position.x, 3);
            Assert.True(hero.transform.position.y > start.y + 1.5f);
            // The tutorial's ladder stands clear of its spikes.
            Assert.Equal(hp, Dravirel.RPG.Health.Instance.Current);

            // Climbing down ends on the floor (where holding down crouches).
            LineReader.Run(":axis Vertical -1 2");
            Assert.Equal(CharacterStates.MovementStates.Crouching, hero.MovementState.CurrentState);
            Assert.True(CorgiController.Instance.State.IsGrounded);
        }

        [Fact]
        public void J8_UnderWaterTheAirMeterRunsDownAndChokesTheHero()
        {
            World.Open();
            var liquids = Dravirel.MONGeneral.Movement.LiquidController.Instance;
            var meter = UnityEngine.Object.FindObjectOfType<Dravirel.UI.AirUI>(true);
            float hp = Dravirel.RPG.Health.Instance.Current;

            // The pool lies left of the spawn point: the hero walks in, slowed, and the meter shows.
            LineReader.Run(":axis Horizontal -1 2.2");
            Assert.True(liquids.inWater && meter.gameObject.activeSelf);
            Assert.True(Dravirel.RPG.Stats.Instance.moveSpeed.HasModifier("Water"));
            LineReader.Run(":wait 5");
            Assert.InRange(meter.main.fillAmount, 0.2f, 0.6f);

            // Out of air, each 1.25 s costs 5% of the health.
            LineReader.Run(":wait 6");
            Assert.True(Dravirel.RPG.Health.Instance.Current < hp);
            LineReader.Run(":axis Horizontal 1 2");
            Assert.False(liquids.inWater || meter.gameObject.activeSelf);
            Assert.Equal(liquids.maxAir, liquids.currentAir);
        }
    }
}
