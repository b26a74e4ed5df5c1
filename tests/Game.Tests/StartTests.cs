/*
 * Tests the first two scenes. After one step the boot scene requests a quit. The play menu's
 * HostIP trims the typed address, switches to hosting over IP rather than Steam, and asks for the
 * world scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_BootSceneQuitsAtTheLicenceCheck()
        {
            Sandbox.NewDataDir();
            Scenes.Open(Scenes.Boot);
            EngineHost.Step();
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void J2_HostIPTrimsTheAddressAndAsksForTheWorld()
        {
            Sandbox.NewDataDir();
            Scenes.Open(Scenes.Menu);
            string asked = null;
            // The callback records which scene is active when the world scene is requested.
            SceneManager.Register(Scenes.World, () => asked = SceneManager.GetActiveScene().name);
            var menu = Object.FindObjectOfType<PlayMenuController>();
            menu.GetComponentInChildren<TMP_InputField>().text = "  127.0.0.1 ";
            // The flags start as the opposite of what HostIP must set, so the asserts prove that
            // it changed them.
            MenuCommunicator.isHost = false;
            MenuCommunicator.isSteam = true;

            menu.HostIP();
            EngineHost.Step();

            Assert.Equal("127.0.0.1", MenuCommunicator.address);
            Assert.True(MenuCommunicator.isHost);
            Assert.False(MenuCommunicator.isSteam);
            Assert.Equal(Scenes.World, asked);
        }
    }
}
