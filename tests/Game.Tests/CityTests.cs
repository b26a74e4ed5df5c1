using System.Collections.Generic;
using System.Linq;
using Dravirel.Corruption;
using Dravirel.Events;
using Dravirel.Invasion;
using Dravirel.Rooms;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CityTests
    {
        /// <summary>The world, once the host has loaded the saved corruption (4.8 s after it starts).</summary>
        static void Open()
        {
            World.Open();
            LineReader.Run(":wait 1");
        }

        static FXShower Shower(string name) => GameObject.Find(name).GetComponent<FXShower>();
        static bool Showering(string name) => Shower(name).GetComponent<ParticleSystem>().isPlaying;

        [Fact]
        public void J38_SrainStartsTheRainShowerAndPrainStopsIt()
        {
            Open();
            Assert.False(Showering("RainShower"));
            LineReader.Run("srain");
            LineReader.Run(":wait 1");
            Assert.True(InvasionManager.Instance.raining);
            Assert.True(Showering("RainShower"));
            Assert.True(Shower("RainShower")._source.isPlaying);
            Assert.True(Shower("RainShower").thunderStormObject.activeSelf);
            Assert.False(Showering("SnowShower"));
            // Rain hides the sun and moon in the room the hero stands in.
            Assert.True(RoomManager.Instance.FindRoomById(Passport.Instance.whereIam).hideCelestialBodies);

            LineReader.Run("prain");
            // The last drops live 5 s.
            LineReader.Run(":wait 6");
            Assert.False(InvasionManager.Instance.raining);
            Assert.False(Showering("RainShower"));
            Assert.False(Shower("RainShower").thunderStormObject.activeSelf);
        }

        [Fact]
        public void TheEventDirectorRollsRainAndItsParticlesHideInRoomsWithoutRain()
        {
            Open();
            var rain = EventDirector.Instance.rain.particle;
            Assert.Equal(EventType.Rain, EventDirector.Instance.currentEvent);
            Assert.True(rain.particles[0].isPlaying);

            RoomManager.Instance.FindRoomById("city").hideRain = true;
            LineReader.Run("Travel city");
            LineReader.Run(":wait 6");
            Assert.True(rain.hideInRoom);
            Assert.False(rain.particles[0].isPlaying);
        }

        [Fact]
        public void J39_AddCorruptionRaisesTheLevelUpToTheTop()
        {
            Open();
            var lines = new List<string>();
            System.Action<LogType, string> listen = (type, text) => lines.Add(text);
            Debug.Logged += listen;
            try
            {
                Assert.Equal(0, CorruptionManager.Instance.CurrentLevel);
                LineReader.Run("AddCorruption 2000");
                Assert.Equal(2, CorruptionManager.Instance.CurrentLevel);
                LineReader.Run("ShowCorruptionInfo");
                Assert.Contains(lines, l => l.Contains("Current Corruption Level 2"));

                LineReader.Run("AddCorruption 99999");
                LineReader.Run(":wait 0.1");
                Assert.Equal(CorruptionManager.Instance.totalCorruptionAmount, CorruptionManager.Instance.currentCorruption);
                Assert.Equal(5, CorruptionManager.Instance.CurrentLevel);
                Assert.Equal("5000/5000", GameObject.Find("Canvas/Corruption/Amount").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.True(GameObject.Find("Canvas/Corruption/Level5").activeSelf);

                // The sources: the day's corruption and each hero's.
                LineReader.Run("ShowCorruptionSources");
                Assert.Contains(lines, l => l.Contains("Daily Corruption " + CorruptionManager.Instance.dailyCorruption));
                Assert.Contains(lines, l => l.Contains(Dravirel.RPG.Stats.Instance.name + " 0"));
            }
            finally { Debug.Logged -= listen; }
        }

        [Fact]
        public void CorruptionGrowsOnceADayByTheDaysAmount()
        {
            Open();
            LineReader.Run("SetDayTo 12");
            LineReader.Run(":wait 0.1");
            float before = CorruptionManager.Instance.currentCorruption;
            LineReader.Run(":wait 10");
            // Day 12 of the normal difficulty's curve adds 300, at the first 10-second tick of the day.
            Assert.Equal(before + 300f, CorruptionManager.Instance.currentCorruption);
            // The day's later ticks add nothing.
            LineReader.Run(":wait 10");
            Assert.Equal(before + 300f, CorruptionManager.Instance.currentCorruption);
        }

        static int Invaders => Object.FindObjectsOfType<InvasionMark>().Length;

        static TMPro.TextMeshProUGUI InvasionHP => GameObject.Find("Canvas/Invasion/HP").GetComponent<TMPro.TextMeshProUGUI>();

        /// <summary>The seventh night with corruption (level 1): the invasion starts and its first waves come.</summary>
        static InvasionManager Invasion()
        {
            LineReader.Run("SetDayTo 7");
            LineReader.Run("AddCorruption 1000");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 8");
            Assert.True(InvasionManager.Instance.invasionInProgress);
            return InvasionManager.Instance;
        }

        [Fact]
        public void J40_TheSeventhNightBringsWavesAroundTheCityAndDawnEndsItLost()
        {
            Open();
            var invasion = Invasion();
            Assert.Equal(3000f, invasion.HP);
            Assert.Equal(4, Invaders);
            float city = RoomManager.Instance.FindRoomById("city").transform.position.x;
            // They come from both sides, towards the crystal (20 west of the city's middle).
            Assert.All(Object.FindObjectsOfType<InvasionMark>(), m => Assert.InRange(m.transform.position.x, city - 21, city + 15));
            var bar = InvasionHP;
            Assert.Equal("3000 HP", bar.text);
            // A wave every 10 seconds while fewer than 10 are charged (by 15 s the second, before the invaders break the crystal).
            LineReader.Run(":wait 15");
            Assert.Equal(8, Invaders);

            // Dawn ends it unwon (the NPCs' kills may have taken their shares), its bar hidden, and no second one comes that day.
            LineReader.Run("SetDay");
            LineReader.Run(":wait 2");
            Assert.False(invasion.invasionInProgress);
            Assert.True(invasion.AnyInvasionIsFinishedToday);
            Assert.InRange(invasion.currentHP, 1f, 3000f);
            Assert.False(bar.gameObject.activeSelf);
            LineReader.Run("SetNight");
            LineReader.Run(":wait 1");
            Assert.False(invasion.invasionInProgress);
        }

        [Fact]
        public void J40_TheHeroWinsTheInvasionByKillingItsInvaders()
        {
            World.Open(c => c.currentLevel = 50);
            LineReader.Run("Travel city");
            LineReader.Run(":wait 2");
            var invasion = Invasion();
            // Each invader the hero kills takes its share (500) from the invasion's HP; waves follow every 10 s.
            Fight.Clear<InvasionMark>(1);
            Assert.True(invasion.currentHP <= 2500f && invasion.invasionInProgress);
            for (int i = 0; i < 20 && invasion.invasionInProgress; i++)
            {
                Fight.Clear<InvasionMark>(12);
                LineReader.Run(":wait 1");
            }
            LineReader.Run(":wait 0.1");
            Assert.False(invasion.invasionInProgress);
            Assert.True(invasion.currentHP < 1);
            Assert.True(invasion.AnyInvasionIsFinishedToday);
            // The standing crystal gives the chest of the corruption's level.
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.parent == null && t.name.StartsWith("CrystalChest1"));
        }

        [Fact]
        public void J39_ARiftOpensInTheForestAtNightAtTheCorruptionLevel()
        {
            // The engine's dice from a known seed: the corruption's roll (60%) opens a rift.
            Open();
            Random.InitState(2);
            LineReader.Run("AddCorruption 2000");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 25");
            var rift = Object.FindObjectOfType<Rift>();
            Assert.Equal("forest", CorruptionManager.Instance.currentRift);
            Assert.True(rift.isVisible && rift.area.enabled);
            Assert.Equal(2, rift.riftLevel);
        }
    }
}
