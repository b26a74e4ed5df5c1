/*
 * Drives the world console through LineReader.Run and checks its effects. A valid command changes
 * the wallet, unknown commands and unparsable arguments are answered in the log, and FumarCigarin
 * halves the tutorial spikes' damage. Log lines are gathered by subscribing to Debug.Logged, and
 * the handler is removed in finally so later tests stop collecting.
 */
using System.Collections.Generic;
using Dravirel.Economy;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void J5_WorldConsoleRunsCommandsAndAnswersUnknownOnesAndBadArguments()
        {
            World.Open();
            var lines = new List<string>();
            System.Action<LogType, string> listen = (type, text) => lines.Add(text);
            Debug.Logged += listen;
            try
            {
                int before = Wallet.Instance.money;
                LineReader.Run("AddMoney 100");
                Assert.Equal(before + 100, Wallet.Instance.money);

                LineReader.Run("NoSuchCommand 1");
                Assert.Contains(lines, l => l.Contains("Unknown command") && l.Contains("NoSuchCommand"));

                LineReader.Run("AddMoney lots");
                Assert.Contains(lines, l => l.Contains("Invalid argument") && l.Contains("lots"));
                // The refused "lots" call must leave the money where the valid call put it, at
                // before + 100.
                Assert.Equal(before + 100, Wallet.Instance.money);
            }
            finally { Debug.Logged -= listen; }
        }
    
        [Fact]
        public void J5_FumarCigarinHalvesWhatTheTutorialsSpikesTake()
        {
            World.Open();
            var hp = Dravirel.RPG.Health.Instance;
            LineReader.Run("Travel tutorial");
            LineReader.Run(":wait 2");
            // Walking into the spikes takes a tenth of the health.
            LineReader.Run(":axis Horizontal 1 1.2");
            Assert.Equal(hp.Max * 0.9f, hp.Current, 0);
            LineReader.Run("FumarCigarin");
            LineReader.Run(":wait 0.1");
            float before = hp.Current;
            // Five more hits in 4 s (one each 0.8 s), each now a twentieth.
            LineReader.Run(":wait 4");
            // Each later hit takes 5% of the maximum, so five hits take 25%. The 20 to 30% range
            // leaves room for a hit landing just inside or just outside the 4 s.
            Assert.InRange(before - hp.Current, hp.Max * 0.2f, hp.Max * 0.3f);
        }
}
}
