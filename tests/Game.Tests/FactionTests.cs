using System.Linq;
using Dravirel.Factions;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FactionTests
    {
        static FactionsDirector Director => AccessUtility.factionsDirector;
        static FactionManager[] Builders => new[] { Director.Orcs, Director.Nomads, Director.IceTrolls, Director.Tikis, Director.Locust };
        static int Buildings => Builders.Sum(f => f.currentBuildings);

        /// <summary>Evening, then morning: two turns of day and night (SetNight sets 17:54; night falls at 18:00).</summary>
        static void TurnTwice()
        {
            LineReader.Run("SetNight");
            LineReader.Run(":wait 6.5");
            LineReader.Run("SetDay");
            LineReader.Run(":wait 0.3");
        }

        [Fact]
        public void J42_FromTheSixthDayTheFactionsBuildAsDayAndNightTurnTheProfileCountsThemAndTheCountsSurviveARestart()
        {
            World.Open();
            LineReader.Run("SetDayTo 6");
            for (int i = 0; i < 5; i++) TurnTwice();
            Assert.Equal(0, Buildings);

            LineReader.Run("SetDayTo 8");
            for (int i = 0; i < 10 && Buildings == 0; i++) TurnTwice();
            Assert.InRange(Buildings, 1, 20);
            // The chaos never builds: it only comes on the seventh evening.
            Assert.Equal(0, Director.Chaos.currentBuildings);

            LineReader.Run(":press Profile");
            LineReader.Run(":wait 0.1");
            var counts = Object.FindObjectOfType<FactionUI>();
            Assert.Equal(Director.Orcs.currentBuildings.ToString(), counts.orcBuildings.text);
            Assert.Equal(Director.Locust.currentBuildings.ToString(), counts.locustBuildings.text);

            // A brand-new world beside it starts with no camps; the first world, opened again, has its own.
            var before = Builders.Select(f => f.currentBuildings).ToArray();
            World.Open(restart: true, pick: 1);
            Assert.Equal(0, Buildings);
            World.Open(restart: true);
            Assert.Equal(before, Builders.Select(f => f.currentBuildings).ToArray());
        }

        [Fact]
        public void AFactionThatReachesFiveBuildingsSpendsThemOnAnAttackThroughItsPortals()
        {
            World.Open();
            LineReader.Run("SetDayTo 8");
            FactionManager attacker = null;
            for (int i = 0; i < 20 && attacker == null; i++)
            {
                TurnTwice();
                attacker = Builders.FirstOrDefault(f => f.invasionActive);
            }
            Assert.NotNull(attacker);
            Assert.True(attacker.InvasionObject.activeSelf);
            // The turn after the attack may have begun a new building.
            Assert.InRange(attacker.currentBuildings, 0, 1);
            Assert.All(Builders.Where(f => f != attacker), f => Assert.InRange(f.currentBuildings, 0, 4));
        }

        [Fact]
        public void J42_OnTheSeventhEveningTheChaosAttacksThroughItsPortals()
        {
            World.Open();
            LineReader.Run("SetDayTo 6");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 6.5");
            Assert.False(Director.Chaos.invasionActive);

            LineReader.Run("SetDay");
            LineReader.Run("SetDayTo 7");
            LineReader.Run(":wait 0.5");
            Assert.False(Director.Chaos.invasionActive);
            LineReader.Run("SetNight");
            LineReader.Run(":wait 6.5");
            Assert.True(Director.Chaos.invasionActive);
            Assert.True(Director.Chaos.InvasionObject.activeSelf);
            Assert.Equal(0, Director.Chaos.currentBuildings);
            Assert.All(Builders, f => Assert.False(f.InvasionObject.activeSelf));
        }
    }
}
