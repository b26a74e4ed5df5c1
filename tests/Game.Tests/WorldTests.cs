/*
 * Opens the world in a set state and runs console commands to check corruption, rain and travel.
 * World.Open takes a callback that sets fields of the world data, here seeding corruption at 1500.
 * Travel is checked with a known room and then an unknown id.
 */
using Dravirel.Corruption;
using Dravirel.Invasion;
using Dravirel.Rooms;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        [Fact]
        public void J39_TheSavedCorruptionIsLoadedAndAddCorruptionRaisesTheLevel()
        {
            World.Open(null, w => w.corruption = 1500);
            // Loaded 4.8 s after the host starts; the daily corruption is summed every 10 s.
            LineReader.Run(":wait 1");
            float loaded = CorruptionManager.Instance.currentCorruption;
            // The range leaves room for daily corruption added during the wait: 1500 plus up to
            // 200.
            Assert.InRange(loaded, 1500f, 1700f);
            Assert.Equal(1, CorruptionManager.Instance.CurrentLevel);

            LineReader.Run("AddCorruption 1000");

            Assert.Equal(loaded + 1000, CorruptionManager.Instance.currentCorruption);
            // A loaded value of 1500 to 1700 is level 1; adding 1000 gives 2500 to 2700, which is
            // level 2.
            Assert.Equal(2, CorruptionManager.Instance.CurrentLevel);
        }

        [Fact]
        public void J38_RainStartsAndStopsByConsole()
        {
            World.Open();
            LineReader.Run("srain");
            Assert.True(InvasionManager.Instance.raining);
            LineReader.Run("prain");
            Assert.False(InvasionManager.Instance.raining);
        }

        [Fact]
        public void J35_TravelMovesTheHeroToTheRoomsSpawnPoint()
        {
            World.Open();
            var city = RoomManager.Instance.FindRoomById("city");
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");

            Assert.False(Passport.Instance.traveling);
            Assert.Contains(city, RoomManager.Instance.roomsLoaded);
            // Only the x position is compared with the room's first spawn point.
            Assert.Equal(city.spawnPoints[0].transform.position.x, Passport.Instance.transform.position.x);

            // An unknown room id must leave the hero not traveling and still at the city's spawn
            // point.
            LineReader.Run("Travel nowhere");
            LineReader.Run(":wait 1");
            Assert.False(Passport.Instance.traveling);
            Assert.Equal(city.spawnPoints[0].transform.position.x, Passport.Instance.transform.position.x);
        }
    }
}
