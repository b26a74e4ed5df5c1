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
        // The mobs: the city's NPCs are Enemy targets too (their brains read one).
        static Enemy[] Enemies() => Object.FindObjectsOfType<Enemy>().Where(e => e.GetComponent<NPCController>() == null).ToArray();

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
        public void J19_AKillPaysTheMobsXPAndGoldByLevelDropsItsLootAndCountsForQuests()
        {
            // A fresh process: the worlds of earlier tests leave their combat exchange listening, and each would pay.
            com.ootii.Messages.MessageDispatcher.ClearListeners();
            World.Open();
            LineReader.Run("Spawn slime 1 5 1");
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
                for (int i = 0; i < 40 && !slime.health.isDead; i++) { LineReader.Run(":press Attack"); LineReader.Run(":wait 0.3"); }
                LineReader.Run(":wait 0.5");

                // The rates add nothing on a first day: the tables' gold and XP arrive as they are.
                Assert.Equal(money + reward.Gold, Wallet.Instance.money);
                Assert.Equal(xp + reward.XP, Level.Instance.currentXp);
                Assert.Equal(new[] { "Slime" }, kills);
                // The loot falls beside the hero, who may pick it up at once.
                Assert.True(Object.FindObjectsOfType<Project.Framework.Items.ItemEntity>().Any(e => e.id == "wooden_sword")
                    || Dravirel.Inventory.PlayerInventory.Instance.Has(Dravirel.Item.GlobalItemManager.Get("wooden_sword")) > 0);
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

            // The distance despawner removes the mobs once the hero has walked beyond their despawn distance.
            LineReader.Run(":axis Horizontal -1 3");
            LineReader.Run(":wait 8");
            Assert.All(first, e => Assert.True(e == null));
            Assert.NotEmpty(Enemies());

            // A room no hero stands in is unloaded with its mobs at the next travel.
            LineReader.Run("Travel city");
            LineReader.Run(":wait 0.5");
            LineReader.Run("Travel tutorial");
            LineReader.Run(":wait 0.5");
            Assert.Empty(Enemies());

            // The wolves of f1 (units of the behaviour machine) turn on the hero; when he leaves, each goes back to its roaming.
            LineReader.Run("Travel f1");
            LineReader.Run(":wait 3.5");
            var wolves = Enemies().Select(e => e.GetComponent<TordeVel.AI.Behaviours.BehaviourMachine>()).ToArray();
            Assert.NotEmpty(wolves);
            Assert.Contains(wolves, w => w.GetComponent<TordeVel.AI.Agro>().target == Stats.Instance.gameObject);
            LineReader.Run("Travel city");
            LineReader.Run(":wait 0.5");
            Assert.All(wolves, w => Assert.Same(w.onDefault, w.behaviour));

            // A unit spawned beside him in the city is kept while he stays, and its despawner removes it once he is far.
            LineReader.Run("Spawn bandit 1 1 6");
            LineReader.Run(":wait 6");
            var bandit = Enemies().Single(e => e.name.StartsWith("Bandit")).GetComponent<Dravirel.Spawn.Despawner>();
            Assert.False(bandit.despawned);
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 5.5");
            Assert.True(bandit.despawned);
            Assert.All(wolves, w => Assert.True(w == null));
        }

        [Fact]
        public void J19_HarderDifficultiesRaiseMobLevelsHealthAndRewards()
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
        }
    }
}
