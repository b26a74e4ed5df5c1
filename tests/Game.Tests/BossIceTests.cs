/*
 * Opens a level-20 save and starts the ice dungeon through LineReader command lines. It then
 * checks that an IceBossScript appears at the object tagged IceBossSpawnPoint and raises one of
 * three attack flags on its Animator. Finally it checks that striking the boss to death records
 * killIceBoss and leaves no current room cluster.
 */
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using Dravirel.Rooms.Dungeons.Bosses;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossIceTests
    {
        [Fact]
        public void J20_TheIceDungeonBringsTheIceBossWhoAttacksAndWhoseDeathEndsTheDungeon()
        {
            var save = World.Open(c => c.currentLevel = 20);
            LineReader.Run("StartDungeon ice 0");
            LineReader.Run(":wait 22");
            Assert.Equal("di1", Passport.Instance.whereIam);
            var boss = Object.FindObjectOfType<IceBossScript>();
            Assert.NotNull(boss);
            Assert.Equal(GameObject.FindWithTag("IceBossSpawnPoint").transform.position, boss.transform.position);

            // With the hero in its arena it starts one of its attacks (dash, spikes, bolts).
            var animator = boss.GetComponent<Animator>();
            var attacks = new System.Collections.Generic.HashSet<string>();
            // Up to 100 polls of 0.1 s each give the boss about 10 s to start an attack. The loop
            // ends after the first poll that sees any of the flags set.
            for (int i = 0; i < 100 && attacks.Count == 0; i++)
            {
                LineReader.Run(":wait 0.1");
                foreach (var attack in new[] { "Attack1", "Attack2", "Attack3" })
                    if (animator.GetBool(attack)) attacks.Add(attack);
            }
            Assert.NotEmpty(attacks);

            // The hero's blows kill it: its death ends the dungeon and records the kill.
            var health = boss.GetComponent<EnemyHealth>();
            Fight.Strike(() => boss, health, 200);
            Assert.True(health.isDead);
            Assert.True(save.achievementStats.killIceBoss);
            // The dungeon is expected to have closed within these 3 s, leaving currentCluster
            // null.
            LineReader.Run(":wait 3");
            Assert.Null(RoomClusterManager.Instance.currentCluster);
        }
    }
}
