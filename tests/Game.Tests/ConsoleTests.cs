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
                Assert.Equal(before + 100, Wallet.Instance.money);
            }
            finally { Debug.Logged -= listen; }
        }
    }
}
