using System.Collections.Generic;
using System.Linq;
using Dravirel.DayCycle;
using Dravirel.Singletons;
using Dravirel.Time;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TimeTests
    {
        [Fact]
        public void J37_SetNightAndSetDayChangeThePhase()
        {
            World.Open();
            LineReader.Run("SetDay");
            Assert.True(TimeCounter.Instance.IsDay);

            LineReader.Run("SetNight");
            Assert.True(TimeCounter.Instance.IsDay);
            // 17.9 is six game minutes before 18:00; the clock runs on.
            LineReader.Run(":wait 8");
            Assert.True(TimeCounter.Instance.IsNight);
            Assert.False(TimeCounter.Instance.isDay);

            LineReader.Run("SetDay");
            LineReader.Run(":wait 2");
            Assert.True(TimeCounter.Instance.IsDay);
            Assert.True(TimeCounter.Instance.isDay);

            // StopTimer freezes the clock; StartTimer lets it run on.
            LineReader.Run("StopTimer");
            float stopped = TimeCounter.Instance.TimeInFloat;
            LineReader.Run(":wait 2");
            Assert.Equal(stopped, TimeCounter.Instance.TimeInFloat);
            LineReader.Run("StartTimer");
            LineReader.Run(":wait 1");
            Assert.True(TimeCounter.Instance.TimeInFloat > stopped);
        }
    
        [Fact]
        public void J37_AtMidnightADayPassesAndTheClockTheMoonAndTheRoomLightsFollow()
        {
            World.Open();
            LineReader.Run("Travel city");
            LineReader.Run(":wait 1");
            string Clock(string part) => GameObject.Find("TimeCounter/Sky/Clock/" + part).GetComponent<TextMeshProUGUI>().text;
            Assert.EndsWith(" 1", Clock("Day"));

            // A day of 29 s; from 17:54 the night falls, then midnight turns the clock.
            LineReader.Run("SetDayDuration 0.48");
            LineReader.Run("SetNight");
            LineReader.Run(":wait 8");
            Assert.Equal(1, DayCounter.Instance.daysPassed);
            Assert.EndsWith(" 2", Clock("Day"));
            Assert.StartsWith("00:", Clock("Time"));
            Assert.StartsWith("00:", GameObject.Find("TimeCounter/Sky/Clock/Hour").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(GameObject.Find("TimeCounter/Sky/Clock/Moon").activeSelf);
            var lights = RoomColorManager.Instance;
            Assert.False(lights.isDayLight);
            Assert.Equal(lights.currentRoom.character.night, lights.player.color);

            // The morning brought the day's lights back.
            LineReader.Run(":wait 19");
            Assert.Equal(lights.currentRoom.character.day.ToString(), lights.player.color.ToString());
        }
    
        [Fact]
        public void J37_TheChunkWorldsSkyTurnsTheMoonAt16AndAFullMoonSetsItsEventAt18UntilTheMoonTurns()
        {
            ChunkTests.OpenWorld();
            LineReader.Run(":wait 5");
            bool Moon(string name) => Object.FindObjectOfType<MoonPhases>().moons.Single(m => m.name == name).moon.activeSelf;
            Assert.True(Moon("Full"));

            // Days of 6 s: at 16:00 the moon turns to its next phase; six turns later it is full again, and at 18:00 its event is set.
            // The seed makes the rain launcher's draws repeat (no rain comes in these days to replace the event).
            Random.InitState(1);
            LineReader.Run("SetDayDuration 0.1");
            var events = AccessUtility.eventManager;
            for (int frame = 0; frame < 2000 && Moon("Full"); frame++) LineReader.Run("");
            Assert.True(Moon("LastQuarter"));
            for (int frame = 0; frame < 2000 && events.actualEventKey != "full_moon"; frame++) LineReader.Run("");
            Assert.Equal(("full_moon", 18, 5), (events.actualEvent.eventKey, TimeCounter.Instance.currentHour.Hours, DayCounter.Instance.daysPassed));
            Assert.True(Moon("Full"));
            // It stands through the night, and the moon's next turn ends it.
            LineReader.Run(":wait 1");
            Assert.Equal("full_moon", events.actualEvent.eventKey);
            for (int frame = 0; frame < 2000 && Moon("Full"); frame++) LineReader.Run("");
            LineReader.Run("");
            Assert.Equal("none", events.actualEvent.eventKey);
        }

        [Fact]
        public void J38_TheChunkWorldsBiomeEventsFollowTheDayAndTheRainLaunchersRollBringsRain()
        {
            var errors = new List<string>();
            System.Action<LogType, string> listen = (type, text) => { if (text.Contains("BiomeAmbient")) errors.Add(text); };
            Debug.Logged += listen;
            try
            {
                ChunkTests.OpenWorld();
                var events = AccessUtility.eventManager;
                var lights = AccessUtility.MistsOfNoyah.lights;
                var music = AccessUtility.MistsOfNoyah.GetComponent<BiomeAmbient>().musicSource;

                // The night falls on the hero's biome: its "none" event's night lights, and its night music after the fade.
                LineReader.Run("SetNight");
                LineReader.Run(":wait 20");
                Assert.Equal("none", events.actualEvent.eventKey);
                Assert.Equal(events.actualEvent.night.lights[0].color.ToString(), lights[0].color.ToString());
                Assert.Equal("woods_night", music.clip.name);

                // Days of 24 s: the launcher's roll each game minute (rain every 72 h on average) brings the biome's rain,
                // its particles on the camera. The seed makes the draws repeat (rain after some 1340 frames; at most 10 min).
                Random.InitState(2);
                LineReader.Run("SetDayDuration 0.4");
                for (int frame = 0; frame < 30000 && events.actualEventKey != "rain"; frame++) LineReader.Run("");
                Assert.Equal("rain", events.actualEvent.eventKey);
                Assert.NotNull(events.camera.transform.Find("Rain(Clone)"));
            }
            finally { Debug.Logged -= listen; }
            Assert.Empty(errors);
        }
    }
}
