using Dravirel.Framework;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.RPG.Talents;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class TalentTreeTests
    {
        [Fact]
        public void J10_NinnsOwnTreeLearnedInTheWindowHydroBlastHitsAndFeedsItsPassives()
        {
            World.Open(c => { c.hero = SelectedCharacter.Characters.Ninn; c.currentLevel = 5; });
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<EnemyHealth>();
            LineReader.Run("Spawn CombatDummy 1 1 2");
            var beside = UnityEngine.Object.FindObjectsOfType<EnemyHealth>().Single(e => e.name.StartsWith("CombatDummy") && e != dummy);
            LineReader.Run(":press Talents");
            LineReader.Run(":wait 0.1");
            // Hydro Blast, Water Elemental, Well Spring and Aquatic Obsession: Ninn's cells 2, 4, 6 and 7.
            foreach (var id in new[] { 2, 4, 6, 7 }) LineReader.Run(":rclick UI/Talents/Talent" + id);
            LineReader.Run(":press Talents");
            float mana = Mana.Instance.Current, magic = Stats.Instance.magicAttack.Current, hp = dummy._current;

            // The cast costs its mana, charges Well Spring once, stacks Aquatic Obsession's 5% spell power, the orb hits, and
            // its explosion hurts the dummy 2 units behind.
            LineReader.Run(":press Skill1");
            Assert.Equal(mana - HydroBlast.Instance.manaCost, Mana.Instance.Current, 3);
            LineReader.Run(":wait 2");
            Assert.Equal(1, WellSpring.Instance.counter);
            Assert.Equal(magic * 1.05f, Stats.Instance.magicAttack.Current, 3);
            Assert.True(dummy._current < hp && beside._current < beside.Max);

            // Away from the dummy, by an orc, the water elemental comes to her side, taunts the orc and strikes it down.
            LineReader.Run(":axis Horizontal -1 2");
            LineReader.Run("Spawn orc_melee 1 1 4");
            var orc = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.name.StartsWith("Orc"));
            LineReader.Run(":press Skill3");
            LineReader.Run(":wait 1.5");
            var summon = WaterElemental.Instance.currentSummon;
            Assert.Equal(Dravirel.MONNetwork.Core.NoyahID.Instance.GetID(), summon.GetComponent<SummonManager>().owner);
            Assert.Equal(summon, orc.GetComponent<Dravirel.TALSAREL.AIBrain>().target);
            LineReader.Run(":wait 4");
            Assert.True(orc == null && summon != null);
        }
    }
}
