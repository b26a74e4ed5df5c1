using System.Linq;
using Dravirel.Misc;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossHellTests
    {
        [Fact]
        public void J20_TheHellBossGrowsArmsThatShootTheHeroTheirHitsHurtHimAndHisDeathEndsTheDungeon()
        {
            var save = World.Open(c => c.currentLevel = 20);
            LineReader.Run("StartDungeon hell 0");
            LineReader.Run(":wait 22");
            Assert.Equal("hd1", Passport.Instance.whereIam);
            var boss = Object.FindObjectsOfType<HellBossScript>().Single();
            var health = boss.GetComponent<EnemyHealth>();
            Assert.Equal(20, boss.GetComponent<EnemyStats>().currentLevel);
            Assert.Equal(GameObject.Find("HB Spawn Position").transform.position, boss.transform.position);

            // After his intro two arms grow beside him and shoot at the hero they see.
            LineReader.Run(":wait 2");
            var arms = Object.FindObjectsOfType<HellBossArm>();
            Assert.Equal(2, arms.Length);
            for (int i = 0; i < 50 && Object.FindObjectsOfType<ProjectileController>().Length == 0; i++) LineReader.Run(":wait 0.1");
            Assert.NotEmpty(Object.FindObjectsOfType<ProjectileController>());
            Assert.False(boss.GetComponent<Collider2D>().enabled);

            // Every blow of the hero on an arm is his; with both arms dead his own body opens to blows.
            float full = health._current;
            for (int i = 0; i < 300 && !boss.bothDeadNetwork; i++) Fight.Strike(Fight.Nearest<HellBossArm>, health, 1);
            Assert.True(health._current < full && !health.isDead);
            Assert.True(boss.bothDeadNetwork);
            Assert.True(boss.GetComponent<Collider2D>().enabled);

            // His death ends the dungeon and marks the achievement.
            Fight.Strike(() => boss, health, 200);
            LineReader.Run(":wait 3");
            Assert.True(health.isDead);
            Assert.True(save.achievementStats.killHellBoss);
            Assert.Null(RoomClusterManager.Instance.currentCluster);
        }
    }
}
