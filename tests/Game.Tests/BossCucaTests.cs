using System.Linq;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossCucaTests
    {
        [Fact]
        public void J20_CucaWaitsPastTheWitchGateTeleportsDrainsTheHeroAndHerDeathEndsTheDungeon()
        {
            var save = World.Open(c => c.currentLevel = 20);
            LineReader.Run("StartDungeon witch 0");
            LineReader.Run(":wait 22");
            Assert.Equal("w1", Passport.Instance.whereIam);
            Assert.Empty(Object.FindObjectsOfType<CucaScript>());

            // The way on, through the witchlings and past the gate: the boss room, where she appears at her spawn point A.
            Fight.Clear<DungeonMobController>(7);
            LineReader.Run(":axis Horizontal 1 5");
            LineReader.Run(":wait 1");
            Assert.Equal("w2", Passport.Instance.whereIam);
            var cuca = Object.FindObjectsOfType<CucaScript>().Single();
            var health = cuca.GetComponent<EnemyHealth>();
            Assert.Equal(20, cuca.GetComponent<EnemyStats>().currentLevel);
            var a = GameObject.FindGameObjectsWithTag("WitchSpawnA").Single().transform.position;
            var b = GameObject.FindGameObjectsWithTag("WitchSpawnB").Single().transform.position;
            Assert.Equal(a.x, cuca.transform.position.x, 1);

            // She teleports to B first, then her spells hurt the hero.
            LineReader.Run(":wait 6");
            Assert.Equal(b.x, cuca.transform.position.x, 1);
            var hero = Stats.Instance.GetComponent<Health>();
            for (int i = 0; i < 200 && hero.Normalized >= 100f; i++) LineReader.Run(":wait 0.1");
            Assert.True(hero.Normalized < 100f);

            // Her death ends the dungeon and marks the achievement.
            Fight.Strike(() => cuca, health, 300);
            LineReader.Run(":wait 3");
            Assert.True(health.isDead);
            Assert.True(save.achievementStats.killCuca);
            Assert.Null(RoomClusterManager.Instance.currentCluster);
        }
    }
}
