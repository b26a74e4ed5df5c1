using System.Linq;
using Dravirel.Boss;
using Dravirel.Economy;
using Dravirel.MONNetwork.Core;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        static Enemy[] Enemies() => Object.FindObjectsOfType<Enemy>();

        [Fact]
        public void J21_SpawnPutsMobsOfTheCatalogueBesideTheHeroAtTheLevelAsked()
        {
            World.Open();
            LineReader.Run("Spawn slime 2 3");
            LineReader.Run(":wait 0.1");

            var slimes = Enemies();
            Assert.Equal(2, slimes.Length);
            var hero = Stats.Instance.transform.position.x;
            Assert.All(slimes, s => Assert.InRange(s.transform.position.x, hero + 1, hero + 5));
            // Level 3 stats and health come from the difficulty's fighter table at that level.
            var table = Difficulty.Instance.current.fighter;
            Assert.All(slimes, s => Assert.Equal(3, s.stats.currentLevel));
            Assert.All(slimes, s => Assert.Equal(table.GetHealth(3, MobPatent.Normal), s.health.Max, 3));
            Assert.All(slimes, s => Assert.Equal(s.health.Max, s.health._current));
            Assert.All(slimes, s => Assert.Equal(table.GetAttack(3, MobPatent.Normal), s.stats._attack, 3));

            LineReader.Run("Spawn nosuchmob 1");
            Assert.Equal(2, Enemies().Length);
        }

        [Fact]
        public void J18_ASlimeSeesTheHeroChasesAndHitsHimThenTakesHitsAndDies()
        {
            World.Open();
            LineReader.Run("Spawn slime 1 0 6");
            var slime = Enemies().Single();
            var brain = slime.GetComponent<AIBrain>();
            float start = slime.transform.position.x;

            LineReader.Run(":wait 1.5");
            Assert.Same(Stats.Instance.gameObject, brain.target);
            Assert.Equal(TALSARELState.Chasing, brain.CurrentState);
            Assert.False(brain.IsFacingRight);
            Assert.True(slime.transform.position.x < start - 2);

            // It reaches the hero and its body box hurts him.
            float hp = Health.Instance.Current;
            for (int i = 0; i < 20 && Health.Instance.Current == hp; i++) LineReader.Run(":wait 0.5");
            Assert.True(Health.Instance.Current < hp);

            // A blow with knockback: it loses HP and reels; a lethal one kills it and it goes away.
            var id = slime.GetComponent<NoyahID>().GetID();
            float before = slime.health._current;
            CombatExchange.Instance.ApplyDamage(id, 50, DamageType.Physic, false, true, 10, 1, Elements.Physic);
            Assert.Equal(before - 50, slime.health._current);
            LineReader.Run(":wait 0.1");
            Assert.Equal(TALSARELState.TakingDamage, brain.CurrentState);

            CombatExchange.Instance.ApplyDamage(id, 1000, DamageType.Physic, false, false, 0, 1, Elements.Physic);
            LineReader.Run(":wait 0.1");
            Assert.True(slime.health.isDead);
            LineReader.Run(":wait 2.5");
            Assert.Empty(Enemies());
        }

        [Fact]
        public void J19_AKillPaysTheMobsXPAndGoldByLevelDropsItsLootAndCountsForQuests()
        {
            // A fresh process: the worlds of earlier tests leave their combat exchange listening, and each would pay.
            com.ootii.Messages.MessageDispatcher.ClearListeners();
            World.Open();
            LineReader.Run("Spawn slime 1 5 6");
            var slime = Enemies().Single();
            var reward = slime.GetComponent<EnemyReward>();
            var preset = Difficulty.Instance.current;
            Assert.Equal((int)(preset.xpBonus * preset.fighter.GetXP(5, MobPatent.Normal)), reward.XP);
            Assert.Equal((int)(preset.goldBonus * preset.fighter.GetGold(5, MobPatent.Normal)), reward.Gold);

            var kills = new System.Collections.Generic.List<string>();
            com.ootii.Messages.MessageHandler listen = m => kills.Add((string)m.Data);
            com.ootii.Messages.MessageDispatcher.AddListener("QuestMobDeath", listen);
            try
            {
                int money = Wallet.Instance.money, level = Level.Instance.current, xp = Level.Instance.currentXp;
                int gold = reward.Gold + (int)Mathf.Floor(reward.Gold * Wallet.Instance.Rate);
                CombatExchange.Instance.ApplyDamage(slime.GetComponent<NoyahID>().GetID(), 10000, DamageType.Physic, false, false, 0, 1, Elements.Physic);
                LineReader.Run(":wait 0.5");

                Assert.Equal(money + gold, Wallet.Instance.money);
                Assert.True(Level.Instance.current > level || Level.Instance.currentXp > xp);
                Assert.Equal(new[] { "Slime" }, kills);
                Assert.Contains(Object.FindObjectsOfType<Project.Framework.Items.ItemEntity>(), e => e.id == "wooden_sword");
            }
            finally { com.ootii.Messages.MessageDispatcher.RemoveListener("QuestMobDeath", listen); }
        }

        [Fact]
        public void J21_ARoomFillsWithItsMobsOnItsCardsDespawnsTheFarOnesAndClearsWhenLeft()
        {
            World.Open();
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 0.5");
            var room = Object.FindObjectsOfType<Dravirel.Rooms.RoomData>().Single(r => r.id == "forest");
            var card = room.GetComponentInChildren<Dravirel.SpawnSystem.SpawnCard>().transform.position;
            var first = Enemies();
            Assert.InRange(first.Length, 1, room.maxMobs);
            Assert.Equal(first.Length, room.CurrentSpawnedMobs);
            Assert.All(first, e => Assert.Contains(Archetype.Slime, e.GetComponent<Archetypes>().archetypes));
            Assert.Contains(first, e => Mathf.Abs(e.transform.position.x - card.x) < 1f);

            // Each new mob is moved onto the card after its spawn particle; the room never holds more than its maximum.
            LineReader.Run(":wait 3");
            Assert.All(Enemies(), e => Assert.InRange(e.transform.position.x, card.x - 20, card.x + 20));
            Assert.InRange(Enemies().Length, 1, room.maxMobs);

            // The distance despawner removes a mob that strays beyond the despawn distance of every hero.
            var stray = first[0];
            stray.transform.position = Stats.Instance.transform.position + new Vector3(60, 0, 0);
            LineReader.Run(":wait 8");
            Assert.True(stray == null);
            Assert.NotEmpty(Enemies());

            // A room no hero stands in is unloaded with its mobs at the next travel.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 0.5");
            LineReader.Run("Travel tutorial");
            LineReader.Run(":wait 0.5");
            Assert.Empty(Enemies());
        }

        [Fact]
        public void J19_HarderDifficultiesRaiseMobLevelsAndRewardsAndShellsTakeBlowsFirst()
        {
            World.Open();
            LineReader.Run("Spawn slime 1");
            var normal = Enemies().Single();
            LineReader.Run(":wait 0.1");

            Difficulty.Instance.SetDifficulty(Difficulties.Nightmare);
            var nightmare = Difficulty.Instance.current;
            LineReader.Run("Spawn slime 1");
            LineReader.Run(":wait 0.1");
            var hard = Enemies().Single(e => e != normal);

            Assert.Equal(normal.stats.currentLevel + nightmare.mobBonusLevels, hard.stats.currentLevel);
            Assert.Equal(nightmare.fighter.GetHealth(hard.stats.currentLevel, MobPatent.Normal), hard.health.Max, 3);
            Assert.True(hard.health.Max > normal.health.Max);
            Assert.Equal((int)(nightmare.xpBonus * nightmare.fighter.GetXP(hard.stats.currentLevel, MobPatent.Normal)), hard.GetComponent<EnemyReward>().XP);

            // A shell takes a blow before the health does; what the shell cannot hold goes through.
            hard.health.AddSH(30);
            hard.health.RemoveHP(20, DamageType.Physic);
            Assert.Equal(Mathf.RoundToInt(hard.health.Max), hard.health._current);
            hard.health.RemoveHP(25, DamageType.Physic);
            Assert.Equal(Mathf.RoundToInt(hard.health.Max - 15), hard.health._current);

            // A mob without rewards pays nothing.
            normal.GetComponent<EnemyReward>().rewardless = true;
            Assert.Equal(0, normal.GetComponent<EnemyReward>().XP);
            Assert.Equal(0, normal.GetComponent<EnemyReward>().Gold);
        }
    }
}
