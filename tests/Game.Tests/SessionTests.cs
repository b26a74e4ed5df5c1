using Dravirel.Economy;
using Dravirel.MONNetwork;
using Dravirel.Time;
using Mirror;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SessionTests
    {
        [Fact]
        public void J3_HostStartsAndSpawnsTheHeroAsTheLocalPlayer()
        {
            Sandbox.NewDataDir();
            MenuCommunicator.Reset();
            Scenes.Open(Scenes.World);
            EngineHost.RunSeconds(2f);
            Assert.False(NetworkServer.active);

            EngineHost.RunSeconds(5.5f);

            Assert.True(NetworkServer.active);
            Assert.True(NetworkClient.active);
            var hero = NetworkClient.localPlayer;
            Assert.NotNull(hero);
            Assert.True(hero.isLocalPlayer);
            Assert.Same(hero.gameObject, MONPlayerLoad.Instance.gameObject);
            Assert.Same(hero.gameObject, Wallet.Instance.gameObject);
            Assert.True(TimeCounter.Instance.timerIsReady);
        }
    }
}
