/*
 * Opens a level-50 save and starts the ocean dungeon with LineReader commands. It checks the
 * Kraken's spawn, its four tentacles, and a cast that lowers the hero's normalized health. It then
 * checks that blows aimed at the nearest tentacle wear down the Kraken rather than the tentacle,
 * and that its death records killKraken and ends the dungeon.
 */
using System.Linq;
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
            var save = World.Open(c => c.currentLevel = 50);
            LineReader.Run("StartDungeon ocean 0");
            LineReader.Run(":wait 22");
            Assert.Equal("od1", Passport.Instance.whereIam);
            var kraken = Object.FindObjectOfType<Kraken>();
            Assert.NotNull(kraken);
            // Only x is compared, to one decimal place.
            Assert.Equal(GameObject.FindWithTag("KrakenSpawn").transform.position.x, kraken.transform.position.x, 1);
            var health = kraken.GetComponent<EnemyHealth>();
            // The Kraken is expected at level 20 even though the save was opened at level 50.
            Assert.Equal(20, kraken.GetComponent<EnemyStats>().currentLevel);

            // Four tentacles rise; after the global cooldown the Kraken casts chaos bubbles that home on the hero.
            var hero = Stats.Instance.GetComponent<Health>();
            float heroHp = hero.Normalized;
            LineReader.Run(":wait 1");
            Assert.Equal(4, Object.FindObjectsOfType<KrakenTentacle>().Length);
            bool cast = false;
            // Up to 120 polls of 0.1 s each, about 12 s. The loop stops as soon as the hero's
            // health falls below its starting fraction. cast is OR-ed, so a cast seen at any poll
            // counts.
            for (int i = 0; i < 120 && hero.Normalized >= heroHp; i++)
            {
                LineReader.Run(":wait 0.1");
                cast |= kraken.casting;
            }
            Assert.True(cast);
            Assert.True(hero.Normalized < heroHp);

            // The hero's blows on the nearest tentacle go to the Kraken, until it dies: the dungeon ends and the kill is recorded.
            var tentacle = Fight.Nearest<KrakenTentacle>().GetComponent<EnemyHealth>();
            Fight.Strike(Fight.Nearest<KrakenTentacle>, health, 40, health._current - 1);
            // Full health on the tentacle, together with lost health on the Kraken, shows that the
            // blows were passed on to the Kraken.
            Assert.True(health._current < health.Max && tentacle._current == tentacle.Max);
            Fight.Strike(Fight.Nearest<KrakenTentacle>, health, 200);
            Assert.True(health.isDead);
            Assert.True(save.achievementStats.killKraken);
            LineReader.Run(":wait 3");
            Assert.Null(RoomClusterManager.Instance.currentCluster);
        }
    }
}
