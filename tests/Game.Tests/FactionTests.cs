using System.Collections.Generic;
using System.Linq;
using Dravirel.Factions;
using Dravirel.Singletons;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The factions stand in the chunk world, whose Unit hero carries the biome events their attacks set.</summary>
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

        /// <summary>The chunk world, its clock running (the server starts it 5 s after it has started).</summary>
        static void Open()
        {
            ChunkTests.OpenWorld();
            LineReader.Run(":wait 5");
        }

        [Fact]
        public void J42_FromTheSixthDayTheFactionsBuildEachTurnSavesTheCountsTheBagShowsThemAndAtFiveAFactionAttacksThroughItsPortalsUnderItsEvent()
        {
            // A saved world whose orcs own 4 buildings.
            ChunkFactionTests.OpenSaved(orcs: 4);
            LineReader.Run(":wait 5");
            var file = new ES3Settings { path = "Factions.es3" };
            LineReader.Run("SetDayTo 6");
            for (int i = 0; i < 2; i++) TurnTwice();
            Assert.Equal(4, Buildings);

            // From the sixth day every faction rolls each turn and the turn saves the counts; a faction's fifth building sends it
            // (most likely the orcs').
            LineReader.Run("SetDayTo 8");
            FactionManager attacker = null;
            for (int i = 0; i < 20 && attacker == null; i++)
            {
                TurnTwice();
                var saved = ES3.Load<Dictionary<FactionKind, int>>("camps", file);
                Assert.All(Builders, f => Assert.Equal(f.currentBuildings, saved[f.type]));
                attacker = Builders.FirstOrDefault(f => f.invasionActive);
            }
            Assert.True(attacker.InvasionObject.activeSelf);
            // The turn after the attack may have begun a new building.
            Assert.InRange(attacker.currentBuildings, 0, 1);
            Assert.All(Builders.Where(f => f != attacker), f => Assert.False(f.InvasionObject.activeSelf));
            // The biome's event of the faction's key, its music after the fade.
            LineReader.Run(":wait 6");
            Assert.Equal(attacker.eventKey, AccessUtility.eventManager.actualEvent.eventKey);
            Assert.Equal("invasion", AccessUtility.MistsOfNoyah.GetComponent<BiomeAmbient>().musicSource.clip.name);

            LineReader.Run(":press Inventory");
            LineReader.Run(":wait 0.1");
            string Count(string faction) => GameObject.Find("HUD/InventoryWindow/Character/Factions/" + faction).GetComponent<TextMeshProUGUI>().text;
            Assert.Equal((Director.Orcs.currentBuildings.ToString(), Director.Locust.currentBuildings.ToString()), (Count("Orcs"), Count("Locust")));
        }

        [Fact]
        public void J42_OnTheSeventhEveningTheChaosAttacksAndTheHeroStrikingDownItsPortalsEndsIt()
        {
            Open();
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
            var events = AccessUtility.eventManager;
            Assert.True(Director.Chaos.invasionActive && Director.Chaos.InvasionObject.activeSelf);
            Assert.Equal("chaos", events.actualEvent.eventKey);
            Assert.All(Builders, f => Assert.False(f.InvasionObject.activeSelf));

            // Within the chaos's hour, the hero walks to each portal and strikes it down with his sword.
            var portals = Director.Chaos.InvasionObject.GetComponent<InvasionManager>().portals;
            foreach (var portal in portals)
            {
                LineReader.Run(":wait 1");
                ChunkWalk.To(portal.transform.position.x - 3f);
                for (int i = 0; i < 16 && Director.Chaos.invasionActive && portal.currentHp > 0; i++)
                {
                    LineReader.Run(":press Attack");
                    LineReader.Run(":wait 0.2");
                }
            }
            // The attack ends and does not start again for the rest of its hour.
            LineReader.Run(":wait 1");
            Assert.Equal(18, AccessUtility.timeCounter.currentHour.Hours);
            Assert.False(Director.Chaos.invasionActive || Director.Chaos.InvasionObject.activeSelf);
            Assert.Equal("none", events.actualEvent.eventKey);
            // Whole again for the next attack.
            Assert.All(portals, p => Assert.True(p.currentHp == p.hp && !p.dead && !p.immune));
        }
    }
}
