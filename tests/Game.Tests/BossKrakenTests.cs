using System.Linq;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.Rooms.Dungeons;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossKrakenTests
    {
        [Fact]
        public void J20_TheOceanDungeonBringsTheKrakenWhoseBubblesHitTheHeroAndWhoseDeathEndsTheDungeon()
        {
            var save = World.Open();
            LineReader.Run("StartDungeon ocean 0");
            LineReader.Run(":wait 22");
            Assert.Equal("od1", Passport.Instance.whereIam);
            var kraken = Object.FindObjectOfType<Kraken>();
            Assert.NotNull(kraken);
            Assert.Equal(GameObject.FindWithTag("KrakenSpawn").transform.position.x, kraken.transform.position.x, 1);
            var health = kraken.GetComponent<EnemyHealth>();
            Assert.Equal(20, kraken.GetComponent<EnemyStats>().currentLevel);

            // Four tentacles rise; after the global cooldown the Kraken casts chaos bubbles that home on the hero.
            var hero = Stats.Instance.GetComponent<Health>();
            float heroHp = hero.Normalized;
            LineReader.Run(":wait 1");
            Assert.Equal(4, Object.FindObjectsOfType<KrakenTentacle>().Length);
            bool cast = false;
            for (int i = 0; i < 120 && hero.Normalized >= heroHp; i++)
            {
                LineReader.Run(":wait 0.1");
                cast |= kraken.casting;
            }
            Assert.True(cast);
            Assert.True(hero.Normalized < heroHp);

            // Blows on a tentacle go to the Kraken, until it dies: the dungeon ends and the kill is recorded.
            var tentacle = Object.FindObjectsOfType<KrakenTentacle>().First().GetComponent<NoyahID>().GetID();
            float before = health._current;
            CombatExchange.Instance.ApplyDamage(tentacle, 500, DamageType.Physic, false, false, 0, 1, Elements.Physic);
            Assert.Equal(before - 500, health._current, 0);
            for (int i = 0; i < 9 && !health.isDead; i++)
            {
                CombatExchange.Instance.ApplyDamage(tentacle, health.Max / 8, DamageType.Physic, false, false, 0, 1, Elements.Physic);
                LineReader.Run(":wait 0.1");
            }
            Assert.True(health.isDead);
            Assert.True(save.achievementStats.killKraken);
            LineReader.Run(":wait 3");
            Assert.Null(RoomClusterManager.Instance.currentCluster);
        }
    }
}
