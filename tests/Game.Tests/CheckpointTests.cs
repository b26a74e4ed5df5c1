/*
 * Three scenario tests run through LineReader commands. The first completes the tutorial and
 * checks that death then leads to the city. The second checks that a shortened day reaches
 * midnight with the lanterns lit and the global power raised. The third checks the forest's moving
 * platform and its appearing block.
 */
using Dravirel.MONNetwork;
using Dravirel.PowerSystem;
using Dravirel.Rooms;
using Dravirel.Time;
using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CheckpointTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test and disposes it afterwards. This reset of
        /// Rewired.ReInput therefore runs after every test here, clearing input such as the axis
        /// held in the first test.
        /// </summary>
        public void Dispose() => Rewired.ReInput.Reset();

        [Fact]
        public void J35_PassingTheTutorialsCheckpointCompletesItSoDeathLeadsToTheCity()
        {
            World.Open();
            Assert.False(MONPlayerLoad.Instance.tutorialCompleted);
            // Holding Horizontal at 1 must carry the hero past the checkpoint, since
            // tutorialCompleted is false before this line and true after it.
            LineReader.Run(":axis Horizontal 1 4");
            Assert.True(MONPlayerLoad.Instance.tutorialCompleted);
            LineReader.Run("RemoveHP 100000");
            LineReader.Run(":wait 3");
            Assert.Equal("city", Passport.Instance.whereIam);
        }

        [Fact]
        public void J37_EachDayRaisesTheEnemiesPowerAndTheCityLanternsShowAtNight()
        {
            World.Open();
            LineReader.Run("SetDay");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            var lantern = Object.FindObjectOfType<ScenarioHider>().GetComponent<SpriteRenderer>();
            Assert.False(lantern.enabled);
            // With the day shortened, the 8 s wait is expected to reach hour 0, where the
            // lantern's SpriteRenderer must be enabled.
            LineReader.Run("SetDayDuration 0.48");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 8");
            Assert.True(lantern.enabled);
            Assert.Equal(0, Object.FindObjectOfType<TimeListener>().currentHour.Hours);
            // Day 1 adds 2% / (1 + e^(1/13) / 200) to 100; the first tier is 25% above it.
            var power = Object.FindObjectOfType<GlobalPower>();
            // e^(1/13) ≈ 1.0800, so the divisor is about 1.0054 and the rise is 2 / 1.0054 ≈
            // 1.989. Tier 1 is then about 101.989 × 1.25 ≈ 127.49, and both values are checked to
            // two decimals.
            Assert.Equal(101.989f, power.globalPower, 2);
            Assert.Equal(power.globalPower * 1.25f, power.powerTier1, 2);
        }

        [Fact]
        public void J35_TheForestSpawnsItsMovingPlatformAndAppearingBlock()
        {
            World.Open();
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 1");
            var platform = Object.FindObjectOfType<MovingPlatform>().transform;
            float x = platform.position.x;
            LineReader.Run(":wait 2");
            // The platform is expected to move 2 units along x during the 2 s wait, checked to one
            // decimal place.
            Assert.Equal(x + 2f, platform.position.x, 1);
            // Unlike the platform check, this is an exact float comparison: the block must sit
            // exactly 20 units right of the forest room.
            Assert.Equal(RoomManager.Instance.FindRoomById("forest").transform.position.x + 20f, Object.FindObjectOfType<AppearDisappear>().transform.position.x);
        }
    }
}
