using UnityEngine;

namespace Game.Tests
{
    /// <summary>The world scene opened behind the licence check, as the menu's "host" leaves it.</summary>
    static class World
    {
        /// <summary>Opens MONWorld and runs until the host has started (3 s) and the hero has loaded (3.5 s more).</summary>
        public static void Open()
        {
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.World);
            EngineHost.RunSeconds(7.5f);
        }
    }
}
