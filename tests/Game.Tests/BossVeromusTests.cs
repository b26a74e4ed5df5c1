using System.Linq;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossVeromusTests
    {
        [Fact]
        public void J20_TheCastleOpensAfterTheFiveBossesVeromusPurgesTheHeroAndHisDeathEndsTheDungeon()
        {
            // A hero whose save holds the kills of the five other bosses: the way to the castle is open.
            World.Open(c =>
            {
                c.currentLevel = 20;
                ES3.Save(NoyahSave.AchievementKey, new AchievementMetadata { killCuca = true, killIceBoss = true, killHellBoss = true, killJungleBoss = true, killKraken = true });
            });
            LineReader.Run(":wait 0.1");
            Assert.False(Object.FindObjectOfType<VeromusDungeonBlocker>().blocker.activeSelf);

            LineReader.Run("StartDungeon castle 0");
            LineReader.Run(":wait 22");
            Assert.Equal("vr", Passport.Instance.whereIam);
            var boss = Veromus.Instance;
            Assert.NotNull(boss);
            Assert.Equal(GameObject.FindWithTag("VE_Right").transform.position.x, boss.transform.position.x, 1);

            // After the global cooldown his first skill is the Purge, whose area falls on the hero.
            var hero = Stats.Instance.GetComponent<Health>();
            float before = hero.Current;
            for (int i = 0; i < 40 && hero.Current >= before; i++) LineReader.Run(":wait 0.1");
            Assert.True(hero.Current < before);

            // The hero follows him from anchor to anchor and strikes until he falls.
            var health = boss.GetComponent<EnemyHealth>();
            Fight.Strike(() => boss, health, 300);
            Assert.True(health.isDead);
            LineReader.Run(":wait 3");
            // His death sets the achievement, ends the dungeon and counts the hero out of the castle.
            Assert.True(NoyahSave.Instance.achievementStats.killVerommus);
            Assert.Null(RoomClusterManager.Instance.currentCluster);
            Assert.InRange(RoomClusterManager.Instance.exitCounter, 1, 20);
        }
    }
}
