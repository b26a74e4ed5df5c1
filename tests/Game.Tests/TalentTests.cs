using System.Linq;
using Dravirel.Framework;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using Xunit;

namespace Game.Tests
{
    public class TalentTests
    {
        const string Window = ":rclick UI/Talents/Talent";

        /// <summary>Opens (or closes) the talent window; its cells find their talents in the frames after it opens.</summary>
        static void Toggle()
        {
            LineReader.Run(":press Talents");
            LineReader.Run(":wait 0.1");
        }

        /// <summary>A world whose hero, Rhys, spends a point on Heaven Shield in the window, then closes it.</summary>
        static HeavenShield LearnHeavenShield()
        {
            World.Open(c => c.hero = SelectedCharacter.Characters.Rhys);
            var shield = TalentTree.Instance.talents.OfType<HeavenShield>().Single();
            Toggle();
            LineReader.Run(Window + shield.id);
            Toggle();
            return shield;
        }

        [Fact]
        public void J10_APointSpentInTheWindowRaisesATalentAndResetGivesThreePointsALevelBack()
        {
            World.Open(c => c.currentLevel = 4);
            var spring = TalentTree.Instance.talents.Find(t => t is Spring);
            int points = TalentManager.Instance.currentPoints;

            Toggle();
            LineReader.Run(Window + spring.id);
            Assert.Equal(1, spring.currentLevel);
            Assert.Equal(points - 1, TalentManager.Instance.currentPoints);

            LineReader.Run("reset-talents");
            Assert.Equal(0, spring.currentLevel);
            Assert.Equal(12, TalentManager.Instance.currentPoints);
        }

        [Fact]
        public void J10_HeavenShieldCastOnInputCostsManaShieldsTheHeroAndWaitsForItsCooldown()
        {
            var shield = LearnHeavenShield();
            Assert.Equal(1, shield.currentLevel);
            float mana = Mana.Instance.Current;
            float hp = Health.Instance.Current;

            LineReader.Run(":press Skill1");
            Assert.Equal(mana - shield.manaCost, Mana.Instance.Current, 3);
            LineReader.Run(":wait 2");
            LineReader.Run("RemoveHP 50");
            Assert.Equal(hp, Health.Instance.Current, 3);

            // Still cooling down: a second press neither casts nor costs.
            mana = Mana.Instance.Current;
            LineReader.Run(":press Skill1");
            Assert.Equal(mana, Mana.Instance.Current, 3);

            // The area is gone: blows land again. Resetting gives every point back.
            LineReader.Run(":wait 3");
            LineReader.Run("RemoveHP 50");
            Assert.Equal(hp - 50, Health.Instance.Current, 3);

            // Divine Star, thrown at a dummy 8 units ahead, splits on it: its split stars hurt the dummy and the one flying
            // back heals the hero as it passes.
            var star = TalentTree.Instance.talents.OfType<DivineStar>().Single();
            Toggle();
            LineReader.Run(Window + star.id);
            Toggle();
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectsOfType<EnemyHealth>().Single(e => e.name.StartsWith("CombatDummy"));
            LineReader.Run(":axis Horizontal -1 1");
            LineReader.Run(":axis Horizontal 1 0.05");
            LineReader.Run(":press Skill4");
            LineReader.Run(":wait 1");
            Assert.True(dummy._current < dummy.Max);
            Assert.Equal(Health.Instance.Max, Health.Instance.Current, 3);

            // Back by the dummy, Judgment's area hurts and marks it, then Consecration's burns it.
            var judgment = TalentTree.Instance.talents.OfType<Judgment>().Single();
            var consecration = TalentTree.Instance.talents.OfType<Consecration>().Single();
            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            Toggle();
            LineReader.Run(Window + judgment.id);
            LineReader.Run(Window + consecration.id);
            Toggle();
            LineReader.Run(":axis Horizontal 1 1");
            LineReader.Run("AddMana 200");
            var errors = new System.Collections.Generic.List<string>();
            System.Action<UnityEngine.LogType, string> listen = (type, text) => { if (text.Contains("null prefab")) errors.Add(text); };
            UnityEngine.Debug.Logged += listen;
            foreach (var input in new[] { "Skill3", "Skill2" })
            {
                float left = dummy._current;
                LineReader.Run(":press " + input);
                LineReader.Run(":wait 3.5");
                Assert.True(dummy._current < left);
            }
            UnityEngine.Debug.Logged -= listen;
            // Each hit on the marked dummy shows the holy heal's effect.
            Assert.True(dummy.GetComponent<StatsModifier>().hasJudgment);
            Assert.Empty(errors);
            LineReader.Run("reset-talents");
            Assert.Equal(0, shield.currentLevel);
            Assert.Equal(Level.Instance.current * 3, TalentManager.Instance.currentPoints);
        }

        [Fact]
        public void J10_VylatsSoulStealAndDrainHopeHurtTheDummyCostManaAndRefuseASecondCastWhileCooling()
        {
            World.Open();
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<EnemyHealth>();
            var steal = TalentTree.Instance.talents.OfType<SoulSteal>().Single();
            var drain = TalentTree.Instance.talents.OfType<DrainHope>().Single();
            Toggle();
            LineReader.Run(Window + steal.id);
            LineReader.Run(Window + drain.id);
            // Selected, Soul Steal shows its name and its description with its rank's numbers.
            LineReader.Run(":click UI/Talents/Talent" + steal.id);
            LineReader.Run(":wait 0.1");
            var details = Dravirel.UI.Controllers.UIController_Talents.Instance;
            Assert.Equal("Soul Steal", details.name.text);
            Assert.Equal($"Rushes forward, dealing <color=#E6811F>150</color> + (<color=#8649E9>{steal.spellPowerPercentage:0.#}% Spell Power</color>) area damage, applying Blood Plague.", details.description.text);
            Toggle();
            float x = Hero.Instance.transform.position.x;

            foreach (var (input, cost) in new[] { ("Skill2", drain.manaCost), ("Skill1", steal.manaCost) })
            {
                float mana = Mana.Instance.Current, hp = dummy._current;
                LineReader.Run(":press " + input);
                Assert.Equal(mana - cost, Mana.Instance.Current, 3);
                LineReader.Run(":wait 1");
                Assert.True(dummy._current < hp);
                mana = Mana.Instance.Current;
                LineReader.Run(":press " + input);
                Assert.Equal(mana, Mana.Instance.Current, 3);
            }
            // Soul Steal rushed its distance within its second.
            Assert.Equal(x + steal.distance, Hero.Instance.transform.position.x, 1);
            Assert.True(steal.GetCooldown() > 0 && drain.GetCooldown() > 0);

            // Desilusion's blood shield takes a fatal blow and, a second later, heals its percentage of max health.
            var desilusion = TalentTree.Instance.talents.OfType<Desilusion>().Single();
            Toggle();
            LineReader.Run(Window + desilusion.id);
            Toggle();
            LineReader.Run("RemoveHP " + (Health.Instance.Current - 10));
            LineReader.Run("RemoveHP 9999");
            Assert.Equal(10, Health.Instance.Current);
            LineReader.Run(":wait 1.1");
            Assert.Equal(10 + Health.Instance.Max * desilusion.hpRestoredPercentage / 100, Health.Instance.Current, 0);
        }

        [Fact]
        public void J10_AlluresBurningRushDashesThroughTheDummyAndHurtsIt()
        {
            World.Open(c => c.hero = SelectedCharacter.Characters.Allure);
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<EnemyHealth>();
            var rush = TalentTree.Instance.talents.OfType<BurningRush>().Single();
            Toggle();
            LineReader.Run(Window + rush.id);
            Toggle();
            float mana = Mana.Instance.Current, hp = dummy._current, x = Hero.Instance.transform.position.x;

            // After its wind-up the hero rushes its distance forward, through the dummy 2 units ahead, and its box burns it.
            LineReader.Run(":press Skill5");
            Assert.Equal(mana - rush.manaCost, Mana.Instance.Current, 3);
            LineReader.Run(":wait 1.5");
            Assert.Equal(x + rush.distance, Hero.Instance.transform.position.x, 2);
            Assert.True(dummy._current < hp);
            Assert.False(rush.hitbox.gameObject.activeSelf);

            // Combustion's area, cast there, burns the dummy behind the hero.
            var combustion = TalentTree.Instance.talents.OfType<Combustion>().Single();
            Toggle();
            LineReader.Run(Window + combustion.id);
            Toggle();
            hp = dummy._current;
            LineReader.Run(":press Skill3");
            LineReader.Run(":wait 0.5");
            Assert.True(dummy._current < hp);

            // Maximized (rank 15, forty-five points), Twin Dragons cast among three slimes kills them and its cooldown drops
            // to 2 s. Its first cast wakes its box, whose Awake drops the kill counter injected before it: the second counts.
            var dragons = TalentTree.Instance.talents.OfType<TwinDragons>().Single();
            LineReader.Run("AddXP 200000");
            LineReader.Run(":wait 1");
            Toggle();
            for (int i = 0; i < 15; i++) LineReader.Run(Window + dragons.id);
            Toggle();
            LineReader.Run(":press Skill4");
            LineReader.Run(":wait 10");
            LineReader.Run("Spawn slime 3 1");
            LineReader.Run(":axis Horizontal 1 0.6");
            mana = Mana.Instance.Current;
            LineReader.Run(":press Skill4");
            Assert.Equal(mana - dragons.manaCost, Mana.Instance.Current, 3);
            LineReader.Run(":wait 3");
            Assert.InRange(dragons.RemainTime, 0, 2);
        }

        [Fact]
        public void J10_TalentPointsRunOutAndEveryThirdRankCostsMore()
        {
            World.Open(c => c.hero = SelectedCharacter.Characters.Rhys);
            var shield = TalentTree.Instance.talents.OfType<HeavenShield>().Single();
            Toggle();
            for (int i = 0; i < 4; i++) LineReader.Run(Window + shield.id);
            Assert.Equal(3, shield.currentLevel);

            // A level up gives three points; rank 4 costs two of them, rank 5 two more.
            LineReader.Run("AddXP " + Level.Instance.XPToNextLevel);
            LineReader.Run(":wait 0.1");
            LineReader.Run(Window + shield.id);
            Assert.Equal(1, TalentManager.Instance.currentPoints);
            LineReader.Run(Window + shield.id);
            Assert.Equal(4, shield.currentLevel);
        }

        [Fact]
        public void J10_ACastWithoutEnoughManaIsRefused()
        {
            var shield = LearnHeavenShield();
            Assert.Equal(1, shield.currentLevel);
            LineReader.Run("RemoveMana " + (int)(Mana.Instance.Current - shield.manaCost + 1));
            float mana = Mana.Instance.Current;

            LineReader.Run(":press Skill1");
            Assert.Equal(mana, Mana.Instance.Current, 3);
            Assert.False(Stats.Instance.protectedByHeavenShield);
        }

        [Fact]
        public void J10_IndestructibleSpiritLearnedAgainAfterAResetRaisesMaxHealthAgain()
        {
            World.Open(c => c.hero = SelectedCharacter.Characters.Rhys);
            var spirit = TalentTree.Instance.talents.OfType<IndestructibleSpirit>().Single();
            float max = Health.Instance.Max;
            Toggle();
            LineReader.Run(Window + spirit.id);
            LineReader.Run(":wait 0.1");
            float raised = Health.Instance.Max;
            Assert.True(raised > max);

            // Reset takes the bonus away; the same rank learned again gives it back.
            LineReader.Run("reset-talents");
            LineReader.Run(":wait 0.1");
            Assert.Equal(max, Health.Instance.Max, 3);
            LineReader.Run(Window + spirit.id);
            LineReader.Run(":wait 0.1");
            Assert.Equal(raised, Health.Instance.Max, 3);
        }
    }
}
