using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The combat, effect and buff parts, one test a group.</summary>
    public class CombatPartsTests
    {
        [Fact]
        public void J10_TheChunkHerosBoltFliesOffAndRisingSunLiftsHimAndBurnsTheThorns()
        {
            ChunkTests.OpenWorld();
            var hero = GameObject.FindGameObjectWithTag("Player");
            var thorns = GameObject.Find("Thorns").GetComponent<Unit>();
            Assert.NotNull(GameObject.Find("IngameCanvas/MobHealthBar(Clone)"));

            // Skill1: the bolt leaves the launch point flying east (the unit's facing, from its mover), hits the thorns
            // there for 20 and is gone after its 3 s.
            LineReader.Run(":press Skill1");
            LineReader.Run(":wait 0.5");
            Assert.True(GameObject.Find("SunBolt(Clone)").GetComponent<Rigidbody2D>().velocity.x > 0);
            LineReader.Run(":wait 3");
            Assert.Null(GameObject.Find("SunBolt(Clone)"));
            Assert.Equal(980f, thorns.currentHp);

            // Into the thorns: hit, the hero is on the invincible layer for his 2 s of immunity.
            LineReader.Run(":axis Horizontal 1 0.3");
            LineReader.Run(":wait 0.5");
            Assert.Equal(30, hero.layer);
            LineReader.Run(":wait 2");
            Assert.Equal(0, hero.layer);

            // Skill2 there: the hero rises while casting, the sun's area burns the thorns for 30 with a flare and one of
            // its sounds, and he falls back.
            LineReader.Run(":press Skill2");
            LineReader.Run(":wait 0.4");
            Assert.True(hero.transform.position.y > 0.5f);
            LineReader.Run(":wait 0.2");
            Assert.Equal((950f, 950f), (thorns.currentHp, thorns.GetComponent<Dravirel.Combat.Damageable>().currentHealthPoints));
            Assert.True(thorns.GetComponentInChildren<ParticleSystem>().isPlaying);
            var area = GameObject.Find("RisingSunArea(Clone)");
            Assert.True(area.GetComponent<ParticleSystem>().isPlaying);
            Assert.StartsWith("Burn", area.GetComponent<AudioSource>().clip.name);
            LineReader.Run(":wait 1.5");
            Assert.Equal(-0.5f, hero.transform.position.y, 1);
        }

        [Fact]
        public void J14_AHealPotionShowsItsEffectOnTheHeroAndAShellsBlowSilencesHisHitVoice()
        {
            World.Open();
            foreach (var line in new[] { "RemoveHP 100", "AddItem health_potion", ":press Inventory", ":wait 0.1", ":rclick UI/Menus/Inventory/Items/Item0" })
                LineReader.Run(line);
            var fxer = GameObject.Find("BuffFXer").GetComponent<AudioSource>();
            Assert.Equal(("Heal", true), (fxer.clip.name, fxer.isPlaying));
            Assert.NotNull(Dravirel.RPG.Health.Instance.transform.Find("HealFX(Clone)"));

            var voice = Dravirel.RPG.Health.Instance.transform.Find("VoiceHit").gameObject;
            LineReader.Run("AddShell 50 10");
            LineReader.Run("RemoveHP 10");
            Assert.Equal((false, 0f), (voice.activeSelf, voice.GetComponent<AudioSource>().volume));
            LineReader.Run(":wait 1.1");
            Assert.Equal((true, 0.8f), (voice.activeSelf, voice.GetComponent<AudioSource>().volume));
        }
    }
}
