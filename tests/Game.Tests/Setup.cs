using System;
using System.IO;
using Xunit;

// The engine stand-in keeps one scene per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    static class Sandbox
    {
        /// <summary>Points the game's save folder at a new temporary folder.</summary>
        public static string NewDataDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            return dir;
        }
    }
}
