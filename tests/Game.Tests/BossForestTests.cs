using Dravirel.Boss;
using Dravirel.Economy;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.Rooms;
using Dravirel.TALSAREL;
using Dravirel.TALSAREL.Brains;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BossForestTests
    {
        [Fact]
        public void J20_StartBossFightBringsTheForestBossToTheForestWhereItChasesStrikesAndDiesByTheHerosBlows()
        {
            World.Open(c => c.currentLevel = 50);
            LineReader.Run("Travel forest");
            LineReader.Run(":wait 2");
            LineReader.Run("StartBossFight forest");
            var boss = BossManager.Instance.currentBossInstance;
            Assert.True(BossManager.Instance.bossFightHappening);
            Assert.Equal(BossType.ForestBoss, BossManager.Instance.currentBoss);
            Assert.Equal(RoomManager.Instance.FindRoomById("forest").transform.position.x + 12, boss.transform.position.x, 1);

            var brain = boss.GetComponent<AIForestBoss>();
            LineReader.Run(":wait 2");
            Assert.Same(Stats.Instance.gameObject, brain.target);
            var seen = new System.Collections.Generic.HashSet<TALSARELState>();
            for (int i = 0; i < 80 && !seen.Contains(TALSARELState.Attacking) && !seen.Contains(TALSARELState.Boomeranging); i++)
            {
                LineReader.Run(":wait 0.1");
                seen.Add(brain.CurrentState);
            }
            // It closes in and strikes: a smash near the hero, or its axe thrown from further off.
            Assert.Contains(TALSARELState.Chasing, seen);
            Assert.True(seen.Contains(TALSARELState.Attacking) || seen.Contains(TALSARELState.Boomeranging));

            // Stepped back out of its reach (5 to 10 away), the hero draws its axe: the axe flies out past him, hurts him
            // and comes back to its hands.
            GameObject axe = null;
            bool hurt = false;
            for (int i = 0; i < 600 && !(hurt && brain.hasAxeInHands); i++)
            {
                StrikeSlimes();
                float dx = boss.transform.position.x - Stats.Instance.transform.position.x;
                if (Mathf.Abs(dx) < 7f) LineReader.Run($":axis Horizontal {-Mathf.Sign(dx)} 0.1");
                LineReader.Run(":wait 0.1");
                if (axe == null && (axe = brain.boomerangInstance) != null)
                    axe.GetComponent<HurtDamager>().OnHurtPlayer += t => hurt |= t == Stats.Instance.gameObject;
            }
            Assert.NotNull(axe);
            Assert.True(hurt);
            Assert.True(brain.hasAxeInHands);
            Assert.Null(brain.boomerangInstance);

            // The hero's blows kill it: the fight ends and pays the hero.
            int money = Wallet.Instance.money;
            var health = boss.GetComponent<EnemyHealth>();
            for (int i = 0; i < 20 && !health.isDead; i++)
            {
                StrikeSlimes();
                Fight.Strike(() => boss.transform, health, 10);
            }
            LineReader.Run(":wait 0.5");
            Assert.Equal(TALSARELState.Death, brain.CurrentState);
            Assert.False(BossManager.Instance.bossFightHappening);
            Assert.True(boss == null);
            Assert.True(Wallet.Instance.money > money);

            // A new fight ends the old one: one boss at a time.
            LineReader.Run("StartBossFight forest");
            LineReader.Run("StartBossFight forest");
            LineReader.Run(":wait 0.1");
            Assert.Single(Object.FindObjectsOfType<AIForestBoss>());
        }

        /// <summary>The forest's slimes hurt the hero too, each hit leaving him a moment immune (the axe then passes
        /// him harmless) and knocked back (the boss then keeps out of his reach): he strikes down those at hand.</summary>
        static void StrikeSlimes()
        {
            for (int i = 0; i < 3; i++)
                if (Fight.Nearest<AISlime>() is Component slime && Mathf.Abs(slime.transform.position.x - Stats.Instance.transform.position.x) < 3f)
                    Fight.Strike(() => slime, slime.GetComponent<EnemyHealth>(), 6);
        }
    }
}
