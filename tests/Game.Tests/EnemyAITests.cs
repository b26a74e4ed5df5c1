using System;
using System.Linq;
using Dravirel.AI;
using Dravirel.Economy;
using Dravirel.RPG;
using Dravirel.RPG.Enemies;
using Dravirel.TALSAREL;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Two kinds of each AI family, spawned by name; each sees the hero, closes in, hurts him, and dies
    /// under his typed attacks, paying its rewards.</summary>
    public class EnemyAITests
    {
        /// <summary>Spawns the kind 6 units right of the hero; checks that it sees him and closes in, that his HP
        /// drops, then attacks until it dies and checks the pay and that it is gone.</summary>
        static void MeetAndKill(string kind, Func<GameObject, bool> seesHero)
        {
            // The hero heals up between fights (a heal over time), then meets the next kind.
            LineReader.Run("AddHOT 100 3");
            LineReader.Run(":wait 3.5");
            LineReader.Run($"Spawn {kind} 1 1 6");
            var mob = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.GetComponent<NPCController>() == null).gameObject;
            var hero = Stats.Instance.gameObject;
            float start = mob.transform.position.x - hero.transform.position.x, hp = Health.Instance.Current;
            bool hurt = false;
            for (int i = 0; i < 40 && !(hurt && seesHero(mob)); i++, hp = Health.Instance.Current)
            {
                LineReader.Run(":wait 0.25");
                hurt |= Health.Instance.Current < hp;
            }
            Assert.True(seesHero(mob), kind + " sees the hero");
            Assert.True(hurt, kind + " hurts the hero");
            Assert.True(mob.transform.position.x - hero.transform.position.x < start - 2, kind + " closes in");

            int money = Wallet.Instance.money, xp = Level.Instance.currentXp, level = Level.Instance.current;
            var health = mob.GetComponent<EnemyHealth>();
            for (int i = 0; i < 30 && !health.isDead; i++)
            {
                // The hero turns to face it (a short step its way; mobs do not stop him, so only when he faces away), then strikes.
                int way = Math.Sign(mob.transform.position.x - hero.transform.position.x);
                if (way != 0 && (way > 0) != MoreMountains.CorgiEngine.Character.Instance.IsFacingRight) LineReader.Run($":axis Horizontal {way} 0.05");
                LineReader.Run(":press Attack");
                LineReader.Run(":wait 0.3");
            }
            Assert.True(health.isDead, kind + " dies");
            LineReader.Run(":wait 2.5");
            Assert.True(mob == null);
            Assert.True(Wallet.Instance.money > money && (Level.Instance.currentXp > xp || Level.Instance.current > level));
        }

        static bool Sees<T>(GameObject mob, Func<T, object> target) where T : Component
            => target(mob.GetComponent<T>()) as UnityEngine.Object == Stats.Instance.gameObject || target(mob.GetComponent<T>()) as UnityEngine.Object == Stats.Instance.transform;

        static bool Targets(GameObject mob) => mob.GetComponent<AIBrain>().target == Stats.Instance.gameObject;

        [Fact]
        public void J18_TalsarelBrainsSeeChaseHitAndDie()
        {
            World.Open();
            foreach (var kind in new[] { "orc_melee", "boar", "slime", "turtle", "hawk", "archer" })
                MeetAndKill(kind, Targets);
        }
    
        [Fact]
        public void J18_UtilityAIsSeeChaseHitAndDie()
        {
            World.Open();
            MeetAndKill("bandit", m => Sees<VisionService>(m, v => v.target));
            MeetAndKill("bat", m => Sees<VisionService>(m, v => v.target));
        }

        [Fact]
        public void J18_ShootingAndSummonedUtilityAIsSeeChaseHitAndDie()
        {
            World.Open();
            foreach (var kind in new[] { "gunner", "eye", "spirit", "cultist" })
                MeetAndKill(kind, m => Sees<VisionService>(m, v => v.target));
        }

        [Fact]
        public void J18_BehaviourTreesSeeChaseHitAndDie()
        {
            World.Open();
            foreach (var kind in new[] { "skeleton", "zombie", "minotaur" })
                MeetAndKill(kind, m => Sees<BehaviorDesigner.Runtime.BehaviorTree>(m, t => t.GetVariable("Target").GetValue()));
        }

        [Fact]
        public void J18_SlimerStateMachinesSeeChaseHitAndDie()
        {
            World.Open();
            foreach (var kind in new[] { "slimer", "magma_slimer" })
                MeetAndKill(kind, m => Sees<Dravirel.SMAI.AIs.Slimer>(m, s => s.targetObject));
            // Spawned beyond their sensor's reach, idle slimes jump to a random side, not straight up.
            LineReader.Run("Spawn slimer 1 1 20");
            LineReader.Run("Spawn magma_slimer 1 1 20");
            LineReader.Run(":wait 0.5");
            var idle = UnityEngine.Object.FindObjectsOfType<Dravirel.SMAI.AIs.Slimer>();
            Assert.Equal(2, idle.Length);
            foreach (var s in idle) Assert.True(s.targetObject == null && s.GetComponent<Rigidbody2D>().velocity.x != 0, s.name + " jumps sideways while idle");
        }

        [Fact]
        public void J18_BehaviourMachinesAndGroundMeleeMachinesSeeChaseHitAndDie()
        {
            World.Open();
            MeetAndKill("wolf", m => Sees<TordeVel.AI.Agro>(m, a => a.target));
            // The ground melee machine's states are internal to the game: its chase is read by name.
            MeetAndKill("goblin", m => m.GetComponents<TordeVel.AI.StateMachine.State>()
                .Any(s => s.GetType().Name == "Chasing" && (Transform)s.GetType().GetField("target").GetValue(s) == Stats.Instance.transform));
            MeetAndKill("brute", m => Sees<TordeVel.AI.Behaviours.GroundMelee>(m, g => g.target));
            // A wolf the hero runs from loses him past its aggro distance and goes back to roaming: idle is entered once.
            LineReader.Run("Spawn wolf 1 1 6");
            LineReader.Run(":wait 0.5");
            var wolf = UnityEngine.Object.FindObjectOfType<TordeVel.AI.Agro>();
            Assert.NotNull(wolf.target);
            int idles = 0;
            wolf.GetComponent<TordeVel.AI.Behaviours.Idle>().OnIdle.AddListener(() => idles++);
            for (int i = 0; i < 40 && wolf.target != null; i++) LineReader.Run(":axis Horizontal -1 0.25");
            LineReader.Run(":wait 1");
            Assert.Null(wolf.target);
            Assert.Equal(1, idles);
        }

        [Fact]
        public void J18_TheOlderCreatureAIWalksIntoTheHeroAndDies()
        {
            World.Open();
            // Its code has no sight: its data make it walk towards the hero's side.
            MeetAndKill("crawler", m => true);
            MeetAndKill("beetle", m => true);
        }
    
        [Fact]
        public void J46_AMobShowsItsHealthBarWhenHitAndLeavesItsDeathEffectWhereItDies()
        {
            World.Open();
            LineReader.Run("Spawn orc_melee 1 1 1");
            var mob = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.GetComponent<NPCController>() == null);
            LineReader.Run(":wait 1.5");
            // The mob's bar, at its pivot, shows once it is hit.
            var pivot = mob.transform.Find("HPBarPivot");
            var bar = UnityEngine.Object.FindObjectsOfType<Dravirel.UI.RPG.FloatingHealthBar>(true).Single(b => b.pivot == pivot);
            Assert.False(bar.gameObject.activeSelf);
            LineReader.Run(":press Attack");
            LineReader.Run(":wait 0.3");
            Assert.True(bar.gameObject.activeSelf);
            Assert.InRange(bar.mainBar.fillAmount, 0.01f, 0.99f);
            Assert.Equal(pivot.position, bar.transform.position);

            for (int i = 0; i < 30 && !mob.health.isDead; i++) { LineReader.Run(":press Attack"); LineReader.Run(":wait 0.3"); }
            var fx = UnityEngine.Object.FindObjectOfType<Dravirel.RPG.Misc.EnemyDeathFX>();
            Assert.True(fx.particle.isPlaying);
            Assert.InRange(fx.transform.position.x, mob.transform.position.x - 3f, mob.transform.position.x + 3f);
            Assert.False(bar.gameObject.activeSelf);
            LineReader.Run(":wait 5.5");
            Assert.False(fx.gameObject.activeSelf);
        }
    }
}
