/*
 * Drives hero status effects, the proc meter and the ground combo through LineReader commands,
 * with timed waits between them. The checks read the Stats, Health, Swift, PlayerDHMOT and
 * ProcManager singletons, plus a spawned CombatDummy's EnemyHealth. Later checks depend on the
 * waits that came before, so the order of steps within each test matters.
 */
using System.Linq;
using Dravirel.RPG;
using Dravirel.RPG.Talents;
using Xunit;

namespace Game.Tests
{
    public class CombatTests
    {
        [Fact]
        public void J13_StatusCommandsSlowStunFortifyAndBurnTheHeroUntilTheyRunOut()
        {
            World.Open();
            var swift = Swift.Instance;
            float speed = Stats.Instance.moveSpeed.Current;
            float maxHp = Health.Instance.Max;

            LineReader.Run("AddSlow 50 2");
            LineReader.Run("AddStun 1");
            LineReader.Run("FortifyHP 20 2");
            // A slow of 50 halves moveSpeed, and a fortify of 20 multiplies Max by 1.2. Both last
            // 2 s, while the stun lasts 1 s.
            Assert.Equal(speed / 2, Stats.Instance.moveSpeed.Current, 3);
            Assert.True(swift.isStunned && swift.Paralyzed);
            Assert.Equal(maxHp * 1.2f, Health.Instance.Max, 3);

            // At 1.5 s only the stun has ended. The next 1 s wait takes the total to 2.5 s, past
            // the 2 s slow and fortify, so both values must be back to their start.
            LineReader.Run(":wait 1.5");
            Assert.False(swift.isStunned);
            LineReader.Run(":wait 1");
            Assert.Equal(speed, Stats.Instance.moveSpeed.Current, 3);
            Assert.Equal(maxHp, Health.Instance.Max, 3);

            // Burning hurts once a second while it lasts: three magic hits in 3.5 s.
            float burnt = 0;
            // Only Magic damage is summed, so any other damage taken in the window is left out.
            // The handler stays subscribed for the rest of the test.
            Health.Instance.OnTakeDamage += (value, type, critical) => burnt += type == DamageType.Magic ? value : 0;
            float hp = Health.Instance.Current;
            LineReader.Run("AddBurning 10 3.5");
            Assert.True(PlayerDHMOT.Instance.isBurning);
            LineReader.Run(":wait 5");
            Assert.False(PlayerDHMOT.Instance.isBurning);
            // 30 is three ticks of 10, at 1, 2 and 3 s. A fourth tick would need the burn to last
            // 4 s.
            Assert.Equal(30, burnt);
            Assert.True(Health.Instance.Current < hp - 25);
        }

        [Fact]
        public void J17_ProcLoadFillsToAFullMeterAndDrainsAfterLeavingBattle()
        {
            World.Open();
            var procs = ProcManager.Instance;
            // At 10 per trigger, as the combo test's 30 after three hits shows, twelve calls would
            // reach 120. The expected 100 therefore shows that the meter stops at its cap.
            for (int i = 0; i < 12; i++) LineReader.Run("AddProcLoad");
            Assert.Equal(100, procs.procLoad, 3);

            // Castable only by the talent of the equipped trinket (none here).
            Assert.False(procs.CanCast("Inferno"));

            // The meter holds for 10 s after the last trigger, then loses 0.1 every 0.1 s.
            LineReader.Run(":wait 9.5");
            Assert.Equal(100, procs.procLoad, 3);
            LineReader.Run(":wait 5.5");
            // The total time is 15 s: 10 s of hold, then 5 s of draining 0.1 per 0.1 s, losing 5
            // to reach about 95. The range allows for one tick either way.
            Assert.InRange(procs.procLoad, 94, 96);
        }

        [Fact]
        public void J9_TheGroundComboHitsASpawnedEnemyOncePerAttack()
        {
            World.Open();
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<Dravirel.RPG.Enemies.EnemyHealth>();

            // Each press lands its step's hit: the hit box's damage plus the hero's attack (10 at level 1).
            var dealt = new System.Collections.Generic.List<float>();
            foreach (var wait in new[] { 0.3f, 0.3f, 0.6f })
            {
                float hp = dummy._current;
                LineReader.Run(":press Attack");
                // InvariantCulture keeps the decimal point, so the command reads "0.3" and not
                // "0,3" under a comma-decimal locale.
                LineReader.Run(":wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
                dealt.Add(hp - dummy._current);
            }
            // Subtracting the hero's 10 from each hit gives hit boxes of 10, 20 and 30.
            Assert.Equal(new float[] { 20, 30, 40 }, dealt);
            Assert.True(UnityEngine.GameObject.Find("Swing3").GetComponent<UnityEngine.AudioSource>().isPlaying);
            // Three landed hits of 10 proc load each.
            Assert.Equal(30, ProcManager.Instance.procLoad, 3);
        }

        [Fact]
        public void J13_ColdStacksSlowTwiceThenFreezeAndThawTogether()
        {
            World.Open();
            float speed = Stats.Instance.moveSpeed.Current;
            LineReader.Run("AddCold 5");
            Assert.Equal(speed * 0.8f, Stats.Instance.moveSpeed.Current, 3);
            LineReader.Run("AddCold 5");
            // Each stack takes 20% of the base speed, giving 0.8 and then 0.6. Compounding 0.8
            // twice would instead give 0.64.
            Assert.Equal(speed * 0.6f, Stats.Instance.moveSpeed.Current, 3);

            // The third stack is deep cold: a 3 s stun in place of the slow; a fourth is ignored.
            LineReader.Run("AddCold 5");
            LineReader.Run("AddCold 5");
            Assert.True(Swift.Instance.IsDeepCold);
            Assert.Equal(speed, Stats.Instance.moveSpeed.Current, 3);

            // 3.2 s covers the 3 s deep-cold stun with a small margin. Afterwards cold and stun
            // must both be clear, and a fresh stack starts the slow again at 0.8.
            LineReader.Run(":wait 3.2");
            Assert.False(Swift.Instance.isCold || Swift.Instance.isStunned);
            LineReader.Run("AddCold 5");
            Assert.Equal(speed * 0.8f, Stats.Instance.moveSpeed.Current, 3);
        }

        [Fact]
        public void J9_AStunnedHeroCannotAttack()
        {
            World.Open();
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<Dravirel.RPG.Enemies.EnemyHealth>();
            float hp = dummy._current;

            LineReader.Run("AddStun 2");
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 1");
            // The 1 s wait ends inside the 2 s stun, so the press must land no hit. With no hit,
            // the proc meter also stays at 0.
            Assert.Equal(hp, dummy._current);
            Assert.Equal(0, ProcManager.Instance.procLoad, 3);
        }


        [Fact]
        public void J17_WithAFullMeterTheProcComboFiresTheTrinketsProc()
        {
            World.Open(c => c.trinket = new ItemState { id = "fire_trinket", amount = 1 });
            LineReader.Run("Spawn CombatDummy 1");
            var dummy = UnityEngine.Object.FindObjectOfType<Dravirel.RPG.Enemies.EnemyHealth>();
            // Ten triggers of 10 fill the meter to 100.
            for (int i = 0; i < 10; i++) LineReader.Run("AddProcLoad");
            float hp = dummy._current;

            // Up, forward, attack within 0.4 s of each other: the meter is spent on the fire bolt.
            LineReader.Run(":axis Vertical 1 0.1");
            LineReader.Run(":axis Horizontal 1 0.1");
            LineReader.Run(":press Attack");
            // Checked straight after the press, before any wait, so the meter must be spent by the
            // attack input itself.
            Assert.Equal(0, ProcManager.Instance.procLoad, 3);
            LineReader.Run(":wait 1");
            // More than 20 damage must reach the dummy within 1 s of the press.
            Assert.True(dummy._current < hp - 20);
        }
    }
}
