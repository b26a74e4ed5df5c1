using Dravirel.Combat;
using Dravirel.Combat.Hero;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The chunk world's other heroes, picked on the selection screen, each with its own Mirror-era kit.</summary>
    public class ChunkHeroKitTests
    {
        [Fact]
        public void LancesBowShootsAnArrowOnATapAndItsFullArrowOnAHeldAttack()
        {
            ChunkTests.OpenWorld(hero: "Lance");
            var thorns = GameObject.Find("Thorns").GetComponent<Damageable>();
            float hp = thorns.currentHealthPoints;

            // A tap: the quick arrow flies east to the thorns and hurts them for the skill "arrow"'s 20.
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.1");
            Assert.True(GameObject.Find("Arrow(Clone)").GetComponent<Rigidbody2D>().velocity.x > 0);
            LineReader.Run(":wait 2");
            Assert.Null(GameObject.Find("Arrow(Clone)"));
            Assert.Equal(hp - 20, thorns.currentHealthPoints);

            // Held past the charge's 0.35 s: the quick arrow on the press, and on the release the full arrow.
            LineReader.Run(":hold Attack 0.5");
            LineReader.Run("");
            Assert.NotNull(GameObject.Find("FullArrow(Clone)"));
            LineReader.Run(":wait 2");
            Assert.Null(GameObject.Find("FullArrow(Clone)"));
            Assert.Equal(hp - 60, thorns.currentHealthPoints);
        }

        [Fact]
        public void VylatSwingsTheOlderComboAndCastsHerBoltOnSkill3()
        {
            ChunkTests.OpenWorld(hero: "Vylat");
            var melee = Dravirel.Framework.SelectedCharacter.conn.identity.GetComponent<HeroMeleeCombat>();
            var thorns = GameObject.Find("Thorns").GetComponent<Damageable>();

            // In the thorns, Attack: the combo's first swing (its counter moves to the second); its clip takes the sword out,
            // whose hit on the thorns freezes the swing.
            LineReader.Run(":axis Horizontal 1 0.3");
            LineReader.Run(":wait 1");
            LineReader.Run(":press Attack");
            Assert.Equal((true, 2), (melee.isAttacking, melee.combos));
            LineReader.Run(":wait 0.15");
            Assert.True(melee.freezed);

            // Skill3: after its 0.2 s wind-up the skill's event launches her bolt, which hits them for its 15.
            float hp = thorns.currentHealthPoints;
            LineReader.Run(":press Skill3");
            Assert.True(melee.castingSkills);
            LineReader.Run(":wait 0.5");
            Assert.Equal(hp - 15, thorns.currentHealthPoints);
        }
    }
}
