using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The combat, effect and buff parts that join the jobs, one test a group.</summary>
    public class CombatPartsTests
    {
        [Fact]
        public void J10_TheChunkHerosBoltFliesOffAndRisingSunLiftsHimAndBurnsTheThorns()
        {
            ChunkTests.OpenWorld();
            var hero = GameObject.FindGameObjectWithTag("Player");
            var thorns = GameObject.Find("Thorns").GetComponent<Unit>();

            // Skill1: the bolt leaves the launch point flying west (the unit's facing) and is gone after its 3 s.
            LineReader.Run(":press Skill1");
            LineReader.Run(":wait 0.5");
            Assert.True(GameObject.Find("SunBolt(Clone)").GetComponent<Rigidbody2D>().velocity.x < 0);
            LineReader.Run(":wait 3");
            Assert.Null(GameObject.Find("SunBolt(Clone)"));

            // Skill2 by the thorns: the hero rises while casting, the sun's area burns the thorns for 30, he falls back.
            LineReader.Run(":axis Horizontal 1 0.3");
            LineReader.Run(":wait 2");
            LineReader.Run(":press Skill2");
            LineReader.Run(":wait 0.4");
            Assert.True(hero.transform.position.y > 0.5f);
            LineReader.Run(":wait 0.2");
            Assert.Equal(970, thorns.currentHp);
            LineReader.Run(":wait 1.5");
            Assert.Equal(-0.5f, hero.transform.position.y, 1);
        }
    }
}
