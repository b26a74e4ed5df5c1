/*
 * Tests of room travel, portals, the unstucker, dungeon runs and the map. Each test opens a fresh
 * world with World.Open, drives the game through typed lines passed to LineReader.Run, and then
 * checks shared singletons such as Passport, RoomManager and RoomClusterManager. Lines starting
 * with a colon press keys, click, move an axis or let time pass; the other lines are game
 * commands. Game time moves only through ":wait" lines, so each assert sees the state after the
 * seconds waited so far. The singletons are shared, and the assembly attribute in Setup.cs makes
 * the tests run one at a time.
 */
using System.Linq;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.UI.Controllers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoomTests
    {
        /// <summary>
        /// The hero is the Passport singleton's transform; tests move it directly and read its
        /// position.
        /// </summary>
        static Transform Hero => Passport.Instance.transform;
        /// <summary>
        /// Looks a room up by id, so tests can read its isLoaded flag, spawn points and portals.
        /// </summary>
        static RoomData Room(string id) => RoomManager.Instance.FindRoomById(id);

        [Fact]
        public void J35_TravelMovesTheHeroToTheRoomsSpawnPoint()
        {
            World.Open();
            // A fresh world starts in the tutorial, and the other tests count on that starting
            // room.
            Assert.True(Room("tutorial").isLoaded);
            Assert.Equal("tutorial", Passport.Instance.whereIam);

            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            // Only x is compared; after 2 s the hero stands on the city's first spawn point and
            // traveling is cleared again.
            Assert.Equal(Room("city").spawnPoints[0].transform.position.x, Hero.position.x);
            Assert.Equal("city", Passport.Instance.whereIam);
            Assert.False(Passport.Instance.traveling);
        }

        [Fact]
        public void TravelToAnUnknownRoomLeavesTheHeroWhereItIs()
        {
            World.Open();
            var before = Hero.position;
            // An unknown id must leave the position, the current room and the traveling flag as
            // they were.
            LineReader.Run("Travel nowhere");
            LineReader.Run(":wait 2");
            Assert.Equal(before, Hero.position);
            Assert.False(Passport.Instance.traveling);
            Assert.Equal("tutorial", Passport.Instance.whereIam);
        }

        [Fact]
        public void APortalTakesTheHeroToItsRoomAndTheRoomLeftUnloads()
        {
            World.Open();
            var exit = Room("tutorial").portals[0];
            // Standing on a room portal is enough to travel; the summoned portals below also need
            // the interaction key.
            Hero.position = exit.transform.position;
            LineReader.Run(":wait 2");
            Assert.Equal("city", Passport.Instance.whereIam);
            Assert.Equal(Room("city").spawnPoints[0].transform.position.x, Hero.position.x);

            // The server keeps the room its players stand in: the tutorial unloads on the next trip.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            // The tutorial is still loaded after the portal trip and unloads only after this
            // second travel.
            Assert.False(Room("tutorial").isLoaded);
            Assert.True(Room("city").isLoaded);
        }

        [Fact]
        public void ASummonedPortalLeadsToTheCityAndTheCityPortalBackToWhereItWasOpened()
        {
            World.Open();
            var tutorialSpawn = Room("tutorial").spawnPoints[0].transform.position;
            // The network portal is made 4.9 s after the host starts.
            LineReader.Run(":wait 1");
            LineReader.Run("OpenPortal");
            LineReader.Run(":wait 2");
            // The summoned portal records the room it was opened in and stands at the hero's x,
            // which is the tutorial spawn.
            Assert.Equal("tutorial", NetworkPortal.Instance.fromRoom);
            Assert.Equal(tutorialSpawn.x, NetworkPortal.Instance.transform.position.x);

            // Both portals want the interaction key.
            LineReader.Run(":wait 1");
            Assert.Equal("tutorial", Passport.Instance.whereIam);
            // The hero is still at the tutorial spawn, where the summoned portal stands.
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 2");
            Assert.Equal("city", Passport.Instance.whereIam);

            var cityPortal = Room("city").portals[0];
            Hero.position = cityPortal.transform.position;
            LineReader.Run(":wait 1");
            Assert.Equal("city", Passport.Instance.whereIam);
            LineReader.Run(":press Interaction");
            LineReader.Run(":wait 3");
            Assert.Equal("tutorial", Passport.Instance.whereIam);
            // The last argument is the precision, so the x only has to match to one decimal place.
            Assert.Equal(tutorialSpawn.x, Hero.position.x, 1);
        }

        [Fact]
        public void TheUnstuckerSendsAHeroBuriedInTheGroundBackToTheRoomsEntry()
        {
            World.Open();
            var spawn = Room("tutorial").spawnPoints[0].transform.position;
            // The hero is put 10 units right of the spawn, and a 4 by 4 box on the ground layer is
            // placed around him to bury him.
            Hero.position = spawn + new Vector3(10f, 0f, 0f);
            var rock = new GameObject("Rock") { layer = WorldRooms.GroundLayer };
            rock.transform.position = Hero.position;
            rock.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);

            LineReader.Run(":wait 4");
            // After 4 s he has not moved yet, but by 6 s he is back at the spawn's x.
            Assert.Equal(spawn.x + 10f, Hero.position.x);
            LineReader.Run(":wait 2");
            Assert.Equal(spawn.x, Hero.position.x);
        }
    
        /// <summary>
        /// Evaluated again on each access, so it always lists the mobs currently in the scene.
        /// </summary>
        static EnemyStats[] DungeonMobs => Object.FindObjectsOfType<DungeonMobController>().Select(m => m.GetComponent<EnemyStats>()).ToArray();

        [Fact]
        public void J36_TheDungeonPickedInItsWindowTakesTheHeroInAndTheMobsHeKillsRaiseTheGate()
        {
            // Level 50 is above every tier's recommended level, so any tier can be picked.
            World.Open(c => c.currentLevel = 50);
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            // At the dungeon's entrance the interaction opens its window, set on the normal tier; Start picks it.
            LineReader.Run(":axis Horizontal 1 1");
            LineReader.Run(":press Interaction");
            var window = GameObject.Find("Canvas/Dungeon/Window");
            Assert.True(window.activeSelf);
            Assert.Equal("witch", UIController_Dungeon.Instance.currentId);
            // It reads each tier's recommended level and gear tier, and shows the normal run's loots.
            var picker = UIController_Dungeon.Instance;
            LineReader.Run(":wait 0.1");
            Assert.Equal(new[] { "Level 12 / Tier 1", "Level 15 / Tier 1", "Level 20 / Tier 1" },
                new[] { picker.normalRecommendation, picker.heroicRecommendation, picker.mythicRecommendation }.Select(t => t.text));
            // There are four loot slots. A shown slot (alpha above zero) gives its item id and a
            // hidden slot gives null, so the normal run shows two loots.
            Assert.Equal(new[] { "wooden_sword", "leather_armor", null, null }, picker.loots.Select(l => l.fade.alpha > 0 ? l.item.ID : null));
            LineReader.Run(":click Canvas/Dungeon/Window/Start");
            var clusters = RoomClusterManager.Instance;
            Assert.True(clusters.currentCluster.IsNormal);
            Assert.False(window.activeSelf);
            // The entry opens after a 20 second countdown.
            LineReader.Run(":wait 22");
            Assert.Equal("w1", Passport.Instance.whereIam);
            var dungeon = DungeonManager.Instance.dungeons.Single(d => d.RoomID == "w1");
            Assert.True(dungeon.roomData.dungeonInProgress);
            // There are seven mobs, each at the normal tier's recommended level of 12.
            Assert.Equal(7, DungeonMobs.Length);
            Assert.All(DungeonMobs, m => Assert.Equal(12, m.currentLevel));
            Assert.False(dungeon.gate.unlocked);

            // The hero walks up to the mobs and strikes them down.
            Fight.Clear<DungeonMobController>(7);
            LineReader.Run(":wait 1");
            // Seven kills bring the progress to 105, and the gate unlocks.
            Assert.Equal(105f, dungeon.currentProgress);
            Assert.True(dungeon.gate.unlocked);
            // On the way the checkpoint moved the room's entry from where the placed room began to the checkpoint.
            Assert.Equal(dungeon.transform.position.x, dungeon.defaultPosition.x);
            Assert.Equal(dungeon.transform.Find("Content/Checkpoint").position.x, dungeon.entryPoint.position.x);
        }

        [Fact]
        public void J36_AMythicRunPickedInTheWindowSpendsAKeyRunsTheClockAndItsAffixesRaiseTheMobs()
        {
            // A world whose witch key is at rank 3.
            World.Open(c => c.currentLevel = 50, w => w.witchDungeonKey = 3);
            var clusters = RoomClusterManager.Instance;

            // Key 3 picks mythic level 4 in the window, which shows that level's two affixes.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            LineReader.Run(":axis Horizontal 1 1");
            LineReader.Run(":press Interaction");
            LineReader.Run(":toggle Canvas/Dungeon/Window/Mythic");
            var picker = UIController_Dungeon.Instance;
            // Key rank 3 gives mythic level 4, one above the key.
            Assert.Equal(4, picker.currentLevel);
            Assert.Equal(new[] { "fortified", "tyrannical" }, picker.affixes.Take(2).Select(a => a.affix.id));
            Assert.Equal("The mobs have 30% more health.", picker.description.text);
            LineReader.Run(":click Canvas/Dungeon/Window/Start");
            Assert.True(clusters.currentCluster.IsMythic);
            // Starting the mythic run spends one key, taking the rank from 3 to 2.
            Assert.Equal(2, clusters.GetKey("witch"));
            LineReader.Run(":wait 22");
            Assert.Equal("w1", Passport.Instance.whereIam);
            Assert.True(clusters.n_isRunningMythic);
            // 8 minutes on the clock, shown in the room and running; more than 4 left is worth two keys.
            var clock = Object.FindObjectOfType<UIController_Mythic>();
            string time = clock.timer.text;
            LineReader.Run(":wait 1.5");
            Assert.Equal(1f, clock.fade.alpha);
            // A changed text after 1.5 s shows the clock is counting.
            Assert.NotEqual(time, clock.timer.text);
            Assert.Equal(2, clusters.ShouldIncreaseKeyTimes());
            Assert.True(clusters.clock.isRunning);
            // The mobs come at the mythic level, with the affixes' health and attack.
            Assert.All(DungeonMobs, m => Assert.Equal(12 + 4 * 2, m.currentLevel));
            Assert.All(DungeonMobs, m => Assert.Equal(20f, m.GetComponent<Dravirel.RPG.StatsModifier>().attackTotalModifier));

            // A heroic run spends no key; an unknown dungeon starts nothing.
            LineReader.Run("StartDungeon witch 1");
            Assert.True(clusters.currentCluster.IsHeroic);
            Assert.Equal(2, clusters.GetKey("witch"));
            LineReader.Run("StartDungeon nowhere 0");
            // The unknown id leaves the witch cluster selected.
            Assert.Equal("witch", clusters.currentCluster.id);
        }
    
        [Fact]
        public void J35_TheMapOpensWithTheHerosMarkOnTheRoomItIsIn()
        {
            World.Open();
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            LineReader.Run(":press Map");
            // The short wait lets the map menu open before it is checked.
            LineReader.Run(":wait 0.1");
            Assert.Equal("map", Dravirel.UI.Navigation.GameMenusController.Instance.currentMenu?.id);
            // The hero's mark is placed under the city node of the map, the room he travelled to.
            Assert.NotNull(GameObject.Find("UI/Menus/Map/city/Player/Hero"));
        }
    }
}
