using System.Linq;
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

        [Fact]
        public void J20_BelowTwoFifthsOfItsHealthTheForestBossStompsAndTheRocksItBringsDownHurtTheHeroUnderThem()
        {
            // A hero of level 5 strikes it down to 40% (no blow of his takes the rest), then grows to stand its blows.
            World.Open(c => c.currentLevel = 5);
            foreach (var line in new[] { "Travel forest", ":wait 2", "StartBossFight forest", ":wait 2" })
                LineReader.Run(line);
            var brain = BossManager.Instance.currentBossInstance.GetComponent<AIForestBoss>();
            var health = brain.GetComponent<EnemyHealth>();
            Fight.Strike(() => brain.transform, health, 40, health.Max * 0.4f);
            LineReader.Run("AddXP 1000000");
            var rocks = new System.Collections.Generic.HashSet<HurtDamager>();
            bool crushed = false;
            for (int i = 0; i < 400 && !crushed; i++)
            {
                foreach (var rock in Object.FindObjectsOfType<Dravirel.Misc.ProjectileController>())
                    if (rock.name.StartsWith("Rock") && rocks.Add(rock.GetComponent<HurtDamager>()))
                        rock.GetComponent<HurtDamager>().OnHurtPlayer += t => crushed |= t == Stats.Instance.gameObject;
                // He steps under a falling rock within his reach, else keeps 3 to 6 from the boss (out of its body's touch).
                float hero = Stats.Instance.transform.position.x, boss = brain.transform.position.x - hero;
                var above = rocks.FirstOrDefault(r => r.gameObject.activeSelf && r.transform.position.y > 2f && Mathf.Abs(r.transform.position.x - hero) < 2.5f);
                float dx = above != null ? above.transform.position.x - hero : Mathf.Abs(boss) < 3f ? -Mathf.Sign(boss) : Mathf.Abs(boss) > 6f ? boss : 0f;
                LineReader.Run(Mathf.Abs(dx) < 0.2f ? ":wait 0.05" : System.FormattableString.Invariant($":axis Horizontal {Mathf.Sign(dx)} {Mathf.Min(Mathf.Abs(dx) / 6f, 0.3f)}"));
            }
            Assert.True(brain.lastStomp > 0f);
            Assert.True(crushed);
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
